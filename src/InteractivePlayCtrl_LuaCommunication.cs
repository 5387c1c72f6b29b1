/*
 * While the InteractivePlay page is active, each frame highlights the EventSystem's selected item
 * by enlarging its parent to 1.15 and shrinking the previous one back to 1.0. Each change of
 * selection also plays a cover sound. The interactive-play tip is shown only while the button
 * named btn_InteractivePlay is selected. Init must find the tip first; without it the tip logic
 * does nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractivePlayCtrl_LuaCommunication : SingetonMono<InteractivePlayCtrl_LuaCommunication>
{
    private GameObject curSelectTarget;
    private GameObject histroySelectTargetHot;
    private GameObject interactivePlayTip;

    public void Init()
    {
        this.name = "[InteractivePlayCtrl_LuaCommunication]";
        interactivePlayTip = GameObject.Find("UICanvas/InteractivePlayPage/InteractivePlayTip");
    }

    public void Update()
    {
        if (SingetonMono<UIManager>.Instance.GetActiveUICtrl().Name != "InteractivePlay")
        {
            return;
        }
        curSelectTarget = EventSystem.current.currentSelectedGameObject;
        if (curSelectTarget == null)
        {
            return;
        }

        UpdateCurSelectTargetHot();
        ShowInteractivePlayTip();
    }

    public void UpdateCurSelectTargetHot()
    {
        // The first selection has no predecessor, so it is only enlarged, without a sound.
        if (histroySelectTargetHot == null)
        {
            histroySelectTargetHot = curSelectTarget;
            histroySelectTargetHot.transform.parent.DOScale(1.15f, 0.2f);
            return;
        }
        if (histroySelectTargetHot.name != curSelectTarget.name)
        {
            BookSoundCtrl.PlayCoverSound(curSelectTarget.name);

            histroySelectTargetHot.transform.parent.DOScale(1.0f, 0.2f);
            curSelectTarget.transform.parent.DOScale(1.15f, 0.2f);

            histroySelectTargetHot = curSelectTarget;
        }
    }

    public void ShowInteractivePlayTip()
    {
        // With no selection or no tip, the tip keeps whatever state it had.
        if (EventSystem.current.currentSelectedGameObject != null&&interactivePlayTip!=null)
        {
            if (EventSystem.current.currentSelectedGameObject.name == "btn_InteractivePlay")
            {
                interactivePlayTip.SetActive(true);
            }
            else
            {
                interactivePlayTip.SetActive(false);
            }
        }
    }
}
