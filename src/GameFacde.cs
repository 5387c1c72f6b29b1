/*
 * Start runs the one-time setup in order: it creates a root object carrying the payment component,
 * initializes operation data, calls Lua's GameFacde.Init, initializes URLs and then calls Lua's
 * CtrlManager.Init. Update is a per-frame tick. It handles the Home key, advances scaled and
 * unscaled timers, updates books and forces garbage collection now and then. The properties are
 * shortcuts to the other singletons.
 */
using System;
using Valvobex;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameFacde : Singleton<GameFacde>
{
    public void Start()
    {
        new GameObject("ValvobexPayRoot", typeof(PelreTec.SDK.Pay.ValvobexPayRootComponent));
        OperationDataHelper.Init("YOUR_APP_ID", "YOUR_APP_ID");
        //反射Lua中对应的方法
        LuaUtil.CallMethod("GameFacde", "Init", null);
        UrlManager.Instance.Init();
        InitUI();
    }

    void InitUI()
    {
        LuaUtil.CallMethod("CtrlManager", "Init", null);
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Home))
            OnExitApp();
        // Scaled timers advance by Time.deltaTime, which follows Time.timeScale. Unscaled timers
        // use unscaledDeltaTime, so they keep running when the game is slowed or paused.
        Timer.ScaleTick(Time.deltaTime);
        Timer.UnScaleTick(Time.unscaledDeltaTime);
        Book.Update();
        UpdateGC();
    }

    /// <summary>
    /// GC垃圾回收
    /// </summary>
    void UpdateGC()
    {
        // Forces a full collection once every 10000 frames, which at 60 frames per second is about
        // every 2.8 minutes.
        if ((Time.frameCount % 10000) == 0)
        {
            System.GC.Collect();
        }
    }

    public void OnDestroy()
    {
        Lua.Dispose();
    }

    public void OnExitApp()
    {
        ValvobexManager.DoExit();
    }

    public BookManager Book
    {
        get { return BookManager.Instance; }
    }

    public ResourceMgr Resource
    {
        get { return ResourceMgr.Instance; }
    }

    public EventDispatch Event
    {
        get { return EventDispatch.Instance; }
    }

    public TimerMgr Timer
    {
        get { return TimerMgr.Instance; }
    }

    public PoolManager Pool
    {
        get { return PoolManager.Instance; }
    }

    public LuaManager Lua
    {
        get { return LuaManager.Instance; }
    }

    public UIManager UI
    {
        get { return SingetonMono<UIManager>.Instance; }
    }
}
