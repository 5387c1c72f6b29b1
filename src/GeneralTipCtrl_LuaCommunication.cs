/*
 * While the GeneralTip page is active, enlarges the parent of the EventSystem's selected object to
 * 1.15 and returns the previous one to 1.0 over 0.2 seconds whenever the selection changes by
 * name.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class GeneralTipCtrl_LuaCommunication : SingetonMono<GeneralTipCtrl_LuaCommunication>
{
    private GameObject curSelectTarget;
    private GameObject histroySelectTargetHot;

    public void Init()
    {
        this.name = "[GeneralTipCtrl_LuaCommunication]";
    }

    public void Update()
    {
        if (SingetonMono<UIManager>.Instance.GetActiveUICtrl().Name != "GeneralTip")
        {
            return;
        }
        curSelectTarget = EventSystem.current.currentSelectedGameObject;
        if (curSelectTarget == null)
        {
            return;
        }
        UpdateCurSelectTargetHot();
    }

    public void UpdateCurSelectTargetHot()
    {
        // The first selection seen has no predecessor, so it is only enlarged.
        if (histroySelectTargetHot == null)
        {
            histroySelectTargetHot = curSelectTarget;
            histroySelectTargetHot.transform.parent.DOScale(1.15f, 0.2f);
            return;
        }   
        if (histroySelectTargetHot.name != curSelectTarget.name)
        {
            histroySelectTargetHot.transform.parent.DOScale(1.0f, 0.2f);
            curSelectTarget.transform.parent.DOScale(1.15f, 0.2f);

            histroySelectTargetHot = curSelectTarget;
        }
    }
}
