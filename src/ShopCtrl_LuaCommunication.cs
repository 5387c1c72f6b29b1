/*
 * Moves the "hot" marker on the Shop page to follow the EventSystem selection each frame while the
 * active UI is named "Shop". It remembers the last highlighted button and, when the selection
 * changes, hides the marker under the old button's parent and shows the one under the new.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopCtrl_LuaCommunication : SingetonMono<ShopCtrl_LuaCommunication>
{
    GameObject curSelectTarget;
    GameObject histroySelectTargetHot;

    public void Init()
    {
        name = "[ShopCtrl_LuaCommunication]";
    }

    public void Update()
    {
        if (SingetonMono<UIManager>.Instance.GetActiveUICtrl().Name != "Shop")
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
        // The first selection seen is only highlighted, since there is nothing to turn off.
        if (histroySelectTargetHot == null)
        {
            histroySelectTargetHot = curSelectTarget;
            histroySelectTargetHot.transform.parent.FindChild("hot").gameObject.SetActive(true);
            return;
        }

        // Compared as objects, so buttons made from one prefab, which share a name, are told apart.
        if (histroySelectTargetHot != curSelectTarget)
        {
            histroySelectTargetHot.transform.parent.FindChild("hot").gameObject.SetActive(false);
            curSelectTarget.transform.parent.FindChild("hot").gameObject.SetActive(true);
            histroySelectTargetHot = curSelectTarget;
        }
    }
}
