// Stand-in for the vendored framework's TimerMgr and Timer (timers advanced by the game's own frame ticks).
using System;
using System.Collections.Generic;

public class TimerMgr : Singleton<TimerMgr>
{
    private readonly List<Timer> timers = new List<Timer>();

    // isOnce: fires once then stops; isScale: counts Time.deltaTime (else unscaled time);
    // isWaitStart: when false the timer runs at once, without a call to Start.
    public Timer CreateTimer(bool isOnce, float timeOut, bool isScale, bool isWaitStart)
    {
        Timer timer = new Timer(isOnce, timeOut, isScale);
        if (!isWaitStart)
        {
            timer.Start();
        }
        return timer;
    }

    public void ScaleTick(float deltaTime)
    {
        Tick(deltaTime, true);
    }

    public void UnScaleTick(float deltaTime)
    {
        Tick(deltaTime, false);
    }

    internal void Add(Timer timer)
    {
        if (!timers.Contains(timer))
        {
            timers.Add(timer);
        }
    }

    internal void Remove(Timer timer)
    {
        timers.Remove(timer);
    }

    private void Tick(float deltaTime, bool isScale)
    {
        // A copy, since listeners start, stop and create timers.
        Timer[] current = timers.ToArray();
        for (int i = 0; i < current.Length; i++)
        {
            if (current[i].IsScale == isScale && timers.Contains(current[i]))
            {
                current[i].Tick(deltaTime);
            }
        }
    }
}

public class Timer
{
    private Action<Timer, float> listeners;
    private float elapsed;

    public Timer(bool isOnce, float timeOut, bool isScale = true)
    {
        IsOnce = isOnce;
        TimeOut = timeOut;
        IsScale = isScale;
    }

    public bool IsOnce { get; private set; }
    public float TimeOut { get; private set; }
    public bool IsScale { get; private set; }
    public object UserData { get; set; }

    public void AddListener(Action<Timer, float> listener)
    {
        listeners += listener;
    }

    public void Start()
    {
        elapsed = 0;
        TimerMgr.Instance.Add(this);
    }

    public void Stop()
    {
        TimerMgr.Instance.Remove(this);
    }

    public void Dispose()
    {
        Stop();
        listeners = null;
        UserData = null;
    }

    // Fires at most once a tick, handing the listeners the time gathered since the last firing.
    internal void Tick(float deltaTime)
    {
        elapsed += deltaTime;
        if (elapsed < TimeOut)
        {
            return;
        }
        float time = elapsed;
        elapsed = 0;
        if (IsOnce)
        {
            Stop();
        }
        if (listeners != null)
        {
            listeners(this, time);
        }
    }
}
