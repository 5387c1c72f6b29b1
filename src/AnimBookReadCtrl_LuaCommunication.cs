/*
 * Bridges the animated book-reading page to its Lua controller. Init finds the confirmation tip
 * and starts a coroutine that calls the Lua StartReadBook once the opening animation is far enough
 * along. While the AnimBookRead page is active, Update polls an arming flag that CutYeEvent sets.
 * The next frame then builds a Timer with OpenSureTipDelaytime, and its listener shows the tip
 * unless OK was pressed in the meantime. End stops any pending timer, and LateUpdate pins an
 * optional object to the world origin.
 */
using System.Collections;
using UnityEngine;

public class AnimBookReadCtrl_LuaCommunication :SingetonMono<AnimBookReadCtrl_LuaCommunication>
{
    private GameObject sureTip;
    private static float OpenSureTipDelaytime = 2f;
    /// <summary>
    /// Set by SetOpenSureTipEvent or CutYeEvent and cleared by the first SureTipEvent that sees it,
    /// so each arming creates one timer.
    /// </summary>
    private bool isInvokeSureTipEvent;
    /// <summary>
    /// Read when the timer fires; true keeps the tip hidden.
    /// </summary>
    private bool isUserEnterOKKey;
    private Timer timer;

    public void Init()
    {
        this.name = "[AnimBookReadCtrl_LuaCommunication]";
        sureTip = GameObject.Find("UICanvas/AnimBookReadPage/SureTip");

        isInvokeSureTipEvent = false;
        isUserEnterOKKey = false;
        timer = null;

        StartCoroutine(StartReadBook());
    }

    private GameObject DeepLocalNoMoveTarget;

    /// <summary>
    /// Runs after Update and animation each frame, so any movement applied to the registered object
    /// earlier in the frame is undone.
    /// </summary>
    public void LateUpdate()
    {
        if (DeepLocalNoMoveTarget != null)
        {
            DeepLocalNoMoveTarget.transform.position = Vector3.zero;
            DeepLocalNoMoveTarget.transform.eulerAngles = Vector3.zero;
        }
    }

    public void SetDeepLocalNoMoveTarget(GameObject target)
    {
        this.DeepLocalNoMoveTarget = target;
    }

    public IEnumerator StartReadBook()
    {
        Animator anim = GameObject.Find("UICanvas/AnimBookReadPage/Obaobook").GetComponent<Animator>();

        // Polls once per frame until the base layer is in the book state and at least 77% through
        // it, then calls Lua once and ends; a missing Animator ends the loop without the call.
        while (true)
        {
            if (anim != null)
            {
                if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.77f)
                {
                    if (anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.book"))
                    {
                        LuaUtil.CallMethod("AnimBookReadCtrl", "StartReadBook", null);
                        break;
                    }
                }   
            }
            else
            {
                break;
            }
            yield return null;
        }        
    }

    public void Update()
    {
        if (SingetonMono<UIManager>.Instance.GetActiveUICtrl().Name != "AnimBookRead")
        {
            return;
        }
        SureTipEvent();
    }

    public void SureTipEvent()
    {
        if (!isInvokeSureTipEvent)
        {
            return;
        }
        // Cleared before the timer is built, so later frames don't start a second countdown for
        // the same arming.
        isInvokeSureTipEvent = false;

        timer = new Timer(true, OpenSureTipDelaytime, true);
        timer.AddListener((_, _) =>
        {
            // The flag is read when the timer fires, not when it is created, so pressing OK during
            // the delay cancels the tip.
            if (isUserEnterOKKey)
            {
                return;
            }
            sureTip.SetActive(true);
        });
        timer.Start();
    }

    public void SetOpenSureTipEvent(bool flag)
    {
        isInvokeSureTipEvent = flag;
    }

    public void SetUserIsEnterOkKey(bool flag)
    {
        isUserEnterOKKey = flag;
        // Hides the tip immediately whichever value is passed.
        CloseSureTip();
    }

    public void CloseSureTip()
    {
        if (sureTip == null)
        {
            return;
        }
        sureTip.SetActive(false);
    }

    /// <summary>
    /// Prepares for a new page: stops the old countdown so the previous tip can't appear, hides the
    /// tip, clears the OK flag and arms SureTipEvent for the next Update.
    /// </summary>
    public void CutYeEvent()
    {
        if (timer != null)
        {
            timer.Stop();
        }

        CloseSureTip();

        SetUserIsEnterOkKey(false);

        SetOpenSureTipEvent(true);
    }

    public void End()
    {
        if (timer != null)
        {
            timer.Stop();
        }
    }
}
