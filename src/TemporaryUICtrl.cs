/*
 * Starts an asynchronous load of the scene named by LuaSceneHelper.LoadSceneName, then shows its
 * progress on a slider as a whole number from 0 to 100 every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TemporaryUICtrl : MonoBehaviour {

    public Slider Slider;
    AsyncOperation loadOperation;

    // Use this for initialization
    void Start () {
        StartCoroutine(loadScene());
    }

    IEnumerator loadScene()
    {
        loadOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(LuaSceneHelper.LoadSceneName);
        yield return loadOperation;
    }

    // Update is called once per frame
    void Update () {
        if (Slider == null)
            return;

        // The cast truncates, so a progress of 0.456 shows as 45. loadOperation is already set
        // here because StartCoroutine runs loadScene up to its first yield inside Start.
        int percent = (int)(loadOperation.progress * 100);
        Slider.value = percent;
    }
}
