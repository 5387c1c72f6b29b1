/*
 * A picture-book card player that plays the card's AudioSource and passes the animation sequence
 * to the Lua function AnimBookPlayer.Play. Non-interactive cards call it as soon as Play runs;
 * interactive cards call it on the first "OK" click. PlayAnimator and PlayAnimation create delayed
 * timers that activate a named child and start its animations. Stop disposes every timer still in
 * the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Carries the target transform and Animator state name in a timer's UserData; OnPlayAnimator reads
/// it back.
/// </summary>
public class AnimBookTimerInfo
{
    /// <summary>
    /// 播放动作的ui
    /// </summary>
    public Transform Tran;
    /// <summary>
    /// 动作名字
    /// </summary>
    public string AnimName;
}
public class AnimBookCardPlayer : BookCardPlayer
{
    
    //是否用户点击
    bool isClick = false;
    //是否可以交互
    bool isInteract = false;

    /// <summary>
    /// Holds the timers made by PlayAnimator and PlayAnimation; Stop disposes and clears them.
    /// </summary>
    IList<Timer> timers = new List<Timer>();

    public override void Start()
    {
        base.Start();
    }

    public override void Play(string bookId, int index, bool isInteract = true)
    {
        // Resetting isClick lets OnClick start the Lua sequence once per Play.
        isClick = false;
        this.index = index;
        this.bookId = bookId;
        this.isInteract = isInteract;
        // The AudioSource is looked up on the first Play and cached.
        if (audioSource == null)
        {
            audioSource = this.GetComponent<AudioSource>();
        }
        cardPlayerState = CardPlayerState.PLAYING;
        audioSource.Play();
        // Interactive cards wait for OnClick instead.
        if (!this.isInteract)
        {
            LuaUtil.CallMethod("AnimBookPlayer", "Play", bookId, index, this);
        }
    }

    public override CardPlayerState GetCardPlayerState()
    {
        // PLAY_END is derived, not stored: when the state is PLAYING and the audio has finished,
        // this returns PLAY_END, but the field stays PLAYING. Pause sets PAUSE, so paused audio is
        // not reported as ended.
        if (cardPlayerState == CardPlayerState.PLAYING && !audioSource.isPlaying)
        {
            return CardPlayerState.PLAY_END;
        }
        return cardPlayerState;
    }

    public override void Pause()
    {
        if (audioSource != null)
        {
            audioSource.Pause();
        }
        cardPlayerState = CardPlayerState.PAUSE;
    }

    public override void Goon()
    {
        if (audioSource != null)
        {
            audioSource.UnPause();
        }
        cardPlayerState = CardPlayerState.PLAYING;
    }

    public override void Stop()
    {
        if (audioSource != null)
        {
            audioSource.Stop();
        }
        cardPlayerState = CardPlayerState.IDLE;
        for (int i = 0; i < timers.Count; i++)
        {
            if(timers[i] != null)
            {
                                timers[i].Dispose();
                timers[i] = null;

            }
        }
        timers.Clear();
    }

    public override void OnClick(string name)
    {
        // Only the first "OK" press after Play counts, and only on an interactive card.
        if ("OK" == name && !isClick && isInteract)
        {
            isClick = true;
            LuaUtil.CallMethod("AnimBookPlayer", "Play", bookId, index, this);
        }

    }


    /// <summary>
    /// 播放帧动画
    /// </summary>
    /// <param name="time">开始播放时间</param>
    /// <param name="name">Ui名字</param>
    /// <param name="animName">动画名字</param>
    public void PlayAnimator(float time,string name, string animName)
    {
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(animName))
        {
            return;
        }
        // Names that don't resolve under this transform are ignored and schedule nothing.
        Transform tran = gameObject.transform.FindChild(name);
        if (tran == null)
        {                        
            return;
        }
       Timer timer = Singleton<TimerMgr>.Instance.CreateTimer(true, time, true, false);
       AnimBookTimerInfo info = new AnimBookTimerInfo();
       info.Tran = tran;
       info.AnimName = animName;
       // The listener gets only the timer, so the target travels in UserData.
       timer.UserData = info;
       timer.AddListener(OnPlayAnimator);
       timers.Add(timer);
    }

    private void OnPlayAnimator(Timer timer, float time)
    {
        if (timer == null || timer.UserData == null)
        {
            return;
        }
        AnimBookTimerInfo info = timer.UserData as AnimBookTimerInfo;
        if (info != null && info.Tran != null && !string.IsNullOrEmpty(info.AnimName))
        {
            // The child is activated first because GetComponentsInChildren skips inactive objects.
            // Animators under still-inactive descendants are not found.
            info.Tran.gameObject.SetActive(true);
            Animator[] animators = info.Tran.GetComponentsInChildren<Animator>();
            if (animators != null)
            {
                for (int i = 0; i < animators.Length; i++)
                {
                    if (animators[i] != null)
                    {
                        // Each Animator jumps to the state named AnimName.
                        animators[i].Play(info.AnimName);
                    }
                }
            }
        }

    }

    public void PlayAnimation(float time, string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        Transform tran = gameObject.transform.FindChild(name);
        if (tran == null)
        {
            return;
        }
        Timer timer = Singleton<TimerMgr>.Instance.CreateTimer(true, time, true, false);
        // Here the Transform itself is the UserData, not an AnimBookTimerInfo.
        timer.UserData = tran;
        timer.AddListener(OnPlayAnimation);
        timers.Add(timer);

    }

    private void OnPlayAnimation(Timer timer, float time)
    {
        if (timer == null || timer.UserData == null)
        {
            return;
        }
        Transform tran = timer.UserData as Transform;
        if (tran != null)
        {
            tran.gameObject.SetActive(true);
            Animation[] anims = tran.GetComponentsInChildren<Animation>();
            if(anims !=null)
            {
                for(int i=0;i<anims.Length;i++)
                {
                    if(anims[i] !=null)
                    {
                        // Plays each Animation component's default clip.
                        anims[i].Play();
                    }
                }
            }
        }
        // This handler disposes its own timer, unlike OnPlayAnimator. The timer stays in the
        // timers list until Stop.
        timer.Dispose();
        timer = null;
    }
}
