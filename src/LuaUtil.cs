using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers the C# side uses to reach the script layer and to wire remote-control navigation.
/// </summary>
public static class LuaUtil
{
    /// <summary>
    /// Calls table.method in the script layer; a missing function gives null.
    /// </summary>
    public static object[] CallMethod(string table, string method, params object[] args)
    {
        return LuaManager.Instance.CallFunction(table + "." + method, args);
    }

    public static void ClearChild(Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(parent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Points one explicit navigation direction of from's Selectable at to: 1 up, 2 down, 3 left, 4 right.
    /// A Selectable switched to explicit keeps its automatic neighbours in the other directions.
    /// </summary>
    public static void BuildNavigation(GameObject from, GameObject to, int direction)
    {
        Selectable select = from != null ? from.GetComponent<Selectable>() : null;
        if (select == null)
        {
            return;
        }
        Selectable target = to != null ? to.GetComponent<Selectable>() : null;
        Navigation nav = select.navigation;
        if (nav.mode != Navigation.Mode.Explicit)
        {
            nav.selectOnUp = select.FindSelectableOnUp();
            nav.selectOnDown = select.FindSelectableOnDown();
            nav.selectOnLeft = select.FindSelectableOnLeft();
            nav.selectOnRight = select.FindSelectableOnRight();
        }
        nav.mode = Navigation.Mode.Explicit;
        switch (direction)
        {
            case 1: nav.selectOnUp = target; break;
            case 2: nav.selectOnDown = target; break;
            case 3: nav.selectOnLeft = target; break;
            case 4: nav.selectOnRight = target; break;
        }
        select.navigation = nav;
    }
}
