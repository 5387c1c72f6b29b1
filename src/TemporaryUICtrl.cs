using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TemporaryUICtrl : MonoBehaviour {

    public Slider Slider;
    AsyncOperation async;

    // Use this for initialization
    void Start () {
        StartCoroutine(loadScene());
    }

    IEnumerator loadScene()
    {
        async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(LuaSceneHelper.LoadSceneName);
        yield return async;
    }

    // Update is called once per frame
    void Update () {
        if (Slider == null)
            return;

        // Progress runs 0 to 1, so 0.45 shows as 45; the slider's range must be 0 to 100.
        int percent = (int)(async.progress * 100);
        Slider.value = percent;
    }
}
