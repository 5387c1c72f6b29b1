/*
 * A persistent component that reports to Umeng.Analytics a resume on start, a pause or resume as
 * the app changes state, and process exit on quit.
 */
using UnityEngine;

public class UmengManager:MonoBehaviour
{
    private bool isPause=true;
    void Start()
    {
        // This keeps the object across scene loads, so pause and quit are still reported after the
        // first scene.
        DontDestroyOnLoad(transform.gameObject);
        Umeng.Analytics.onResume();
    }
    /// <summary>
    /// Reports pause or resume as the engine's pause state says.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume();
        }
        isPause = pauseStatus;
    }
    void OnApplicationQuit()
    {
        Debug.Log("Umeng:OnApplicationQuit");
        Umeng.Analytics.onKillProcess();
    }
}
