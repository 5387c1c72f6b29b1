using UnityEngine;

public class UmengManager:MonoBehaviour
{
    private bool isPause=true;
    void Start()
    {
        // Kept across scene loads so later pause and quit reports still arrive.
        DontDestroyOnLoad(transform.gameObject);
        Umeng.Analytics.onResume();
    }
    /// <summary>
    /// Alternates on every call, starting with pause because isPause starts true.
    /// </summary>
    void OnApplicationPause()
    {
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume();
        }
        isPause = !isPause;
    }
    void OnApplicationQuit()
    {
        Debug.Log("Umeng:OnApplicationQuit");
        Umeng.Analytics.onKillProcess();
    }
}
