/*
 * Bridges the book-reading page to its Lua controller. Init collects the previous and next button
 * images and starts a coroutine that calls the Lua StartReadBook once the opening animation is far
 * enough along. Trigger fades those buttons in and keeps them for triggerTime seconds; calling it
 * again restarts the countdown. isTrigger reports whether they are currently meant to be shown,
 * and LateUpdate pins an optional object to the world origin.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BookReadCtrl_LuaCommunication : SingetonMono<BookReadCtrl_LuaCommunication>
{
    private static float triggerTime=3f;

    /// <summary>
    /// True from a Trigger until its countdown completes.
    /// </summary>
    private bool curTrigger;
    private Tweener tw;

    public void Init()
    {
        this.name = "[BookReadCtrl_LuaCommunication]";
        curTrigger = false;
        needUpdateColorImg=new List<Image>();
        needUpdateColorImg.Add(GameObject.Find("UICanvas/BookReadPage/PreviousBut").GetComponent<Image>());
        needUpdateColorImg.Add(GameObject.Find("UICanvas/BookReadPage/NextBut").GetComponent<Image>());

        StartCoroutine(StartReadBook());
    }

    private GameObject DeepLocalNoMoveTarget;
    private List<Image> needUpdateColorImg;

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
        Animator anim = GameObject.Find("UICanvas/BookReadPage/Obaobook").GetComponent<Animator>();
        // Polls once per frame until the base layer is in the book state and at least 77% through
        // it, then calls Lua once; a missing Animator ends the loop without the call.
        while (true)
        {
            if (anim != null)
            {
                if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.77f)
                {
                    if (anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.book"))
                    {
                        LuaUtil.CallMethod("BookReadCtrl", "StartReadBook", null);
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

    #region Background trigger

    public bool isTrigger()
    {
        return curTrigger;
    }

    public void Trigger()
  	{
  		if(tw!=null)
  		{
  			// Kill stops the old countdown without completing it, so its fade-out never runs and
  			// each new trigger extends the visible time.
  			tw.Kill();
  		}
        TriggerBtn();       
    }

    private void TriggerBtn()
    {
        if(needUpdateColorImg==null||needUpdateColorImg.Count==0)
        {
            return;
        }
        curTrigger=true;
        for(int i=0;i<needUpdateColorImg.Count;i++)
        {
            // A missing image stops the loop, leaving the remaining images unfaded.
            if(needUpdateColorImg[i]==null)
            {
                return;
            }
            needUpdateColorImg[i].DOFade(1, 0.3f);
        }

        float tmpTime = triggerTime;
        // A float tween from 3 to 0 over triggerTime serves only as a timer; on completion it
        // clears the flag and fades the buttons out over 0.3 seconds.
        tw=DOTween.To(() => tmpTime, p => tmpTime = p, 0, triggerTime).OnComplete(() => 
        {
            curTrigger = false;
            for (int i = 0; i < needUpdateColorImg.Count; i++)
            {
                if(needUpdateColorImg[i]==null)
                {
                    return;
                }
                needUpdateColorImg[i].DOFade(0, 0.3f);
            }
        });
    }

    #endregion
}
