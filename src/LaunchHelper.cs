/*
 * Boots the app: keeps the screen awake, survives scene loads, then either starts the game at once
 * or, when Lua files come from asset bundles, loads configs, shows a launch page and runs a hot
 * resource update. Update callbacks drive the rest: errors retry until OpelBookContext.TryLoadTime
 * is reached and then fall back to local configs, while the auEnd state reloads configs. OnResLoad
 * then initializes OperateManager, LuaLoader, Lua and GameFacde in that order. Each frame ticks
 * GameFacde and AutoUpdateMgr and passes download progress to the launch slider.
 */
using UnityEngine;
using PelreZa.HttpNetWork;
using System;
using LitJson;
using AutoUpdate;
using UnityEngine.UI;
using LuaInterface;
using DG.Tweening;

public class LaunchHelper : MonoBehaviour {

    //界面显示
    private LaunchUICtrl launchUICtrl;
	//加载计数
	private int loadCount;
    //资源更新状态
    private AutoUpdateState autoUpdateState;

	private void Awake()
	{
		// -1 is Unity's SleepTimeout.NeverSleep, so the device screen stays on.
		Screen.sleepTimeout = -1;
		DontDestroyOnLoad(this);
	}

	private void Start (){
		// Only the bundle path shows the launch page and initializes LuaLoader; the direct path
		// starts the game with no update step.
		if (OpelBookContext.LuaFileByAB) {
            Singleton<ResourceMgr>.Instance.LoadConfigs(OnLocalResLoad);
        } else {
			Singleton<OperateManager>.Instance.Init ();
			Singleton<GameFacde>.Instance.Lua.Init ();
			Singleton<GameFacde>.Instance.Start ();
		}
	}

	//配置加载回调
	private void OnLocalResLoad(bool isDone) {
		Debug.Log("LaunchHelper - OnLocalResLoad:  isDone - " + isDone);
		if (isDone) {
            GameObject uiLaunch = Singleton<ResourceMgr>.Instance.LoadPrefab((OpelBookContext.ResUiPath + "LaunchPage.prefab").ToLower(), ResourceCacheType.rctRefAdd);
            GameObject instance = GameObject.Instantiate(uiLaunch);
            instance.name = uiLaunch.name;
            instance.SetActive(true);
            GameObject uiCanvas = GameObject.Find("UICanvas");
            if (uiCanvas != null)
            {
                // SetParent keeps the world position by default, so local position and scale are
                // reset afterwards to place the page at the canvas origin.
                instance.transform.SetParent(uiCanvas.transform);
            }
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
            // Must be set before the update starts, because OnResLoad uses launchUICtrl without a
            // null check.
            launchUICtrl = instance.AddComponent<LaunchUICtrl>();

           OnServerResLoad();
        }
    }

	private void Update () {
		Singleton<GameFacde>.Instance.Update();
		Singleton<AutoUpdateMgr>.Instance.Update();

        //更新滚动条
        UpdateLoadSlider();
    }
	 
	//更新界面
	void UpdateLoadSlider () {
        if (launchUICtrl != null)
        {
			if (autoUpdateState != AutoUpdateState.auEnd || autoUpdateState != AutoUpdateState.auFinished)
			{   
				float nodeProgress = Singleton<AutoUpdateMgr>.Instance.DownProcess;
				// Zero progress is skipped so the slider is not reset before the download reports
				// anything.
				if (nodeProgress == 0f) {
					return;
				}

				launchUICtrl.UpdateLoadSlider (nodeProgress);
			}
        }
	}
				
    private void OnServerResLoad()
    {
		Debug.Log("LaunchHelper - OnServerResLoad: ");

		// Resets the retry count that OnAutoUpdateError compares against TryLoadTime.
		loadCount = 0;
		Singleton<AutoUpdateMgr>.Instance.OnStateChanged = StateChanged;
		Singleton<AutoUpdateMgr>.Instance.OnError = OnAutoUpdateError;
        // The first attempt uses UrlManager's hot resource URL; retries use SerializeHelper's URL
        // with the same two numeric arguments.
        Singleton<AutoUpdateMgr>.Instance.StartAutoUpdate(Singleton<UrlManager>.Instance.HotResUrl, 5, 1024 * 64);
    }

    //更新错误回调
    private void OnAutoUpdateError(AutoUpdateErrorType errType, int code)
    {
        Debug.LogFormat("LaunchHelper - OnUpdateError: errType {0:D} code {1:D}", errType, code);

		// With a TryLoadTime of 3, errors one to three retry and raise loadCount to 3; the fourth
		// error finds 3 < 3 false and falls back.
		if (loadCount < OpelBookContext.TryLoadTime)
        {
            Singleton<AutoUpdateMgr>.Instance.StartAutoUpdate(Singleton<SerializeHelper>.Instance.GetResLoadUrl(), 5, 1024 * 64);
            loadCount++;
        } else {
			// The fallback clears update state and loads configs, which reaches OnResLoad just as
			// a finished update would.
			Singleton<ResourceMgr>.Instance.AutoUpdateClear();
			Singleton<ResourceMgr>.Instance.LoadConfigs(OnResLoad);
		}
    }
     
    //资源更新状态
    private void StateChanged(AutoUpdateState state)
    {
		Debug.Log("LaunchHelper - StateChanged:  state - " + state);
        autoUpdateState = state;

        // Only auEnd moves on to loading configs; auFinished just clears update data.
        if (state == AutoUpdateState.auEnd)
        {
			Singleton<ResourceMgr>.Instance.LoadConfigs(OnResLoad);
        } 
        else if(state == AutoUpdateState.auFinished)
        {
			Debug.Log ("Res Update Finished!!!");
            Singleton<ResourceMgr>.Instance.AutoUpdateClear();
        }
    }

	//资源加载
	private void OnResLoad(bool isDone)
	{
		Debug.Log ("LaunchHelper - OnResLoad:  isDone - " + isDone);
		if (isDone) 
		{
            // A slider still at 0 is tweened from 0 to 1 over two seconds with DOTween, and the
            // game starts on completion; otherwise the game starts at once.
            if (launchUICtrl.GetLoadSlider() == 0)
            {
                float progress = 0;
                DOTween.To(() => {
                    return progress;
                }, (x) => {
                    progress = x;
                }, 1, 2).OnUpdate(() => {
                    launchUICtrl.UpdateLoadSlider(progress);
                }).OnComplete(() => {
					Singleton<OperateManager>.Instance.Init();
					Singleton<LuaLoader>.Instance.Init();
					Singleton<GameFacde>.Instance.Lua.Init();
					Singleton<GameFacde>.Instance.Start();
					launchUICtrl.IsLaunch = true;
                });
            }
            else 
            {
				Singleton<OperateManager>.Instance.Init();
				Singleton<LuaLoader>.Instance.Init();
				Singleton<GameFacde>.Instance.Lua.Init();
				Singleton<GameFacde>.Instance.Start();
				launchUICtrl.IsLaunch = true;
            }
		}
	}

	private void OnDestroy()
	{
		Singleton<GameFacde>.Instance.OnDestroy ();		
	}	

    void OnApplicationQuit()
    {
        NsHttpClient.HttpHelper.OnAppExit();
    }
}
