/*
 * Drives focus behaviour on the Mains page each frame from the EventSystem's selected object. Init
 * caches scene objects by fixed hierarchy paths and takes the current selection as the first
 * highlight, so it must run after the page is built and a button is selected. While the active UI
 * is named "Mains", Update scrolls the book strip to the focused book, rewires navigation through
 * LuaUtil when focus crosses between the strip and the surrounding buttons, and moves the "hot"
 * marker and scale to the new selection. Each step keeps its own last-seen target and reacts only
 * when the selection changes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainsCtrl_LuaCommunication : SingetonMono<MainsCtrl_LuaCommunication>
{
    /// <summary>
    /// Direction codes handed to LuaUtil.BuildNavigation.
    /// </summary>
    const int NAV_UP = 1;
    const int NAV_DOWN = 2;
    const int NAV_LEFT = 3;
    const int NAV_RIGHT = 4;

    /// <summary>
    /// Last target the strip was scrolled to; compared by name, not by object.
    /// </summary>
    GameObject histroySelectTarget;
    GameObject curSelectTarget;

    RectTransform moveRect;
    /// <summary>
    /// Width of one grid step, cell width plus spacing, e.g. 300 + 20 = 320.
    /// </summary>
    float gridEveryMoveX;
    GridLayoutGroup grid;

    /// <summary>
    /// Previous selection as seen by the navigation step; null until the first frame with a
    /// selection.
    /// </summary>
    GameObject histroySelectNavTarget;

    /// <summary>
    /// Button whose parent currently shows its "hot" child at full scale.
    /// </summary>
    GameObject histroySelectTargetHot;
    /// <summary>
    /// Image of a BookTab button that is hidden while that button is selected and shown again when
    /// focus moves on.
    /// </summary>
    Image histroySelectTargetThemeDefault;

    GameObject btn_BackRead;
    GameObject btn_HistroyReads;
    GameObject btn_eyeOff;
    GameObject btn_DoMe;
    GameObject btn_Study;
    GameObject btn_UpEye;
    GameObject btn_bookPlayer;
    GameObject btn_recommend_second;
    GameObject btn_recommend_three;

    public void Init()
    {
        name = "[MainsCtrl_LuaCommunication]";

        moveRect = GameObject.Find("UICanvas/MainsPage/Center/BookSelect/moveRoot").GetComponent<RectTransform>();
        grid = GameObject.Find("UICanvas/MainsPage/Center/BookSelect/moveRoot/booksGridRoot/booksGrid").GetComponent<GridLayoutGroup>();
        gridEveryMoveX = grid.cellSize.x + (grid.spacing.x);

        btn_BackRead = GameObject.Find("UICanvas/MainsPage/Center/BackRead/btn_BackRead");
        btn_HistroyReads = GameObject.Find("UICanvas/MainsPage/Center/HistroyReads/btn_HistroyReads");
        btn_eyeOff = GameObject.Find("UICanvas/MainsPage/Up/Eye/btn_eyeOff");
        btn_DoMe = GameObject.Find("UICanvas/MainsPage/Down/BookTab/DoMe/btn_DoMe");
        btn_Study = GameObject.Find("UICanvas/MainsPage/Down/BookTab/Study/btn_Study");
        btn_UpEye = GameObject.Find("UICanvas/MainsPage/Down/BookTab/UpEye/btn_UpEye");
        btn_bookPlayer = GameObject.Find("UICanvas/MainsPage/Center/BookSelect/moveRoot/bookPlayerRoot/btn_bookPlayer");
        btn_recommend_second = GameObject.Find("UICanvas/MainsPage/Center/BookSelect/moveRoot/headRecommendRoot/recommend_second/btn_recommend_second");
        btn_recommend_three = GameObject.Find("UICanvas/MainsPage/Center/BookSelect/moveRoot/headRecommendRoot/recommend_three/btn_recommend_three");
        // Requires a selected object whose parent has a child named "hot".
        histroySelectTargetHot = EventSystem.current.currentSelectedGameObject;
        histroySelectTargetHot.transform.parent.FindChild("hot").gameObject.SetActive(true);
    }

    public void Update()
    {
        if (SingetonMono<UIManager>.Instance.GetActiveUICtrl().Name != "Mains")
        {
            return;
        }

        curSelectTarget = EventSystem.current.currentSelectedGameObject;
        if (curSelectTarget == null)
        {
            return;
        }

        // All three steps read the same curSelectTarget, each comparing it against its own
        // remembered target.
        UpdateBookSelectPos();
        UpdateBookSelectPanelNavigation();
        UpdateCurSelectBtnHot();
    }

    void UpdateCurSelectBtnHot()
    {
        // Nothing to do when the highlighted button is already the selection.
        if (curSelectTarget == null || histroySelectTargetHot == curSelectTarget)
        {
            return;
        }

        // The Image hidden for the previous tab button is restored before a new one may be hidden.
        if (histroySelectTargetThemeDefault != null)
        {
            histroySelectTargetThemeDefault.enabled = true;
        }
        // Buttons under BookTab hide their own Image while selected, leaving the "hot" child to
        // show the selection.
        if (IsThemeTarget())
        {
            histroySelectTargetThemeDefault = curSelectTarget.GetComponent<Image>();
            histroySelectTargetThemeDefault.enabled = false;
        }
        // The old parent shrinks to 0.95 over 0.2 s and loses its hot child; the new parent grows
        // back to 1 and gains it.
        histroySelectTargetHot.transform.parent.DOScale(0.95f, 0.2f);
        histroySelectTargetHot.transform.parent.FindChild("hot").gameObject.SetActive(false);

        histroySelectTargetHot = curSelectTarget;
        histroySelectTargetHot.transform.parent.DOScale(1f, 0.2f);
        histroySelectTargetHot.transform.parent.FindChild("hot").gameObject.SetActive(true);
    }

    void UpdateBookSelectPos()
    {
        // A different object with the same name as the last target does not trigger a scroll.
        if (curSelectTarget == null || (histroySelectTarget != null && histroySelectTarget.name == curSelectTarget.name))
        {
            return;
        }

        try
        {
            // offset counts grid steps to scroll: 0 for the first recommendation and the book
            // player, child index + 1 for a book, and it stays 1 when a book's id is not found in
            // the grid.
            int offset = 1;
            if (curSelectTarget.name == "btn_recommend_first" || curSelectTarget.name == "btn_bookPlayer")
            {
                offset = 0;
            }
            else
            {
                // Book buttons are named by their id; any other name makes Parse throw, and the
                // empty catch then skips the scroll and leaves histroySelectTarget as it was.
                // Matching on bookId.ToString() means a name like "007" parses to 7 and matches
                // only a child named "7".
                int bookId = int.Parse(curSelectTarget.name);
                for (int i = 0; i < grid.transform.childCount; i++)
                {
                    if (grid.transform.GetChild(i).name == bookId.ToString())
                    {
                        offset = i + 1;
                        break;
                    }
                }
            }

            // For example, a book at child index 2 gives offset 3; with a step of 320 the strip
            // moves to x = -960.
            moveRect.DOAnchorPosX(-offset * gridEveryMoveX, 0.5f);

            // Recorded only after the scroll has been started.
            histroySelectTarget = curSelectTarget;
        }
        catch (System.Exception)
        {

        }
    }

    void UpdateBookSelectPanelNavigation()
    {
        // The first call only records the selection, so nothing is rewired until focus moves.
        if (histroySelectNavTarget == null)
        {
            histroySelectNavTarget = curSelectTarget;
        }
        if (curSelectTarget == null || curSelectTarget == histroySelectNavTarget)
        {
            return;
        }

        // When focus leaves the strip for one of the six surrounding buttons, each of them is
        // pointed at the book just left, so moving back into the strip returns to that book.
        if (IsUpdateBookSelectPanelNavigation_Inside())
        {
            LuaUtil.BuildNavigation(btn_BackRead, histroySelectNavTarget, NAV_RIGHT);
            LuaUtil.BuildNavigation(btn_HistroyReads, histroySelectNavTarget, NAV_RIGHT);
            LuaUtil.BuildNavigation(btn_eyeOff, histroySelectNavTarget, NAV_DOWN);
            LuaUtil.BuildNavigation(btn_DoMe, histroySelectNavTarget, NAV_UP);
            LuaUtil.BuildNavigation(btn_Study, histroySelectNavTarget, NAV_UP);
            LuaUtil.BuildNavigation(btn_UpEye, histroySelectNavTarget, NAV_UP);
        }
        UpdateBookSelectPanelNavigation_Outer();

        // Updated after both rewiring checks, which compare against the previous value.
        histroySelectNavTarget = curSelectTarget;
    }


    private bool IsUpdateBookSelectPanelNavigation_Inside()
    {
        // Walks up the previous selection's parents; true only when an ancestor is named
        // "BookSelect" and the new selection is one of the six outer buttons.
        Transform tra = histroySelectNavTarget.transform;
        while (true)
        {
            tra = tra.transform.parent;
            if (tra == null)
            {
                break;
            }
            else if (tra.name == "BookSelect")
            {
                if (curSelectTarget.name == "btn_eyeOff" ||
                    curSelectTarget.name == "btn_BackRead" ||
                    curSelectTarget.name == "btn_HistroyReads" ||
                    curSelectTarget.name == "btn_DoMe" ||
                    curSelectTarget.name == "btn_Study" ||
                    curSelectTarget.name == "btn_UpEye")
                {
                    return true;
                }
                break;
            }
        }
        return false;
    }

    private void UpdateBookSelectPanelNavigation_Outer()
    {
        // From a bottom tab to the player or a header recommendation, all three top-row items
        // point down to that tab; from BackRead or HistroyReads to the player, the player's left
        // points back to the button just left.
        if (histroySelectNavTarget.name == "btn_DoMe" ||
            histroySelectNavTarget.name == "btn_Study" ||
            histroySelectNavTarget.name == "btn_UpEye")
        {
            if (curSelectTarget.name == "btn_bookPlayer" ||
                curSelectTarget.name == "btn_recommend_second" ||
                curSelectTarget.name == "btn_recommend_three")
            {
                LuaUtil.BuildNavigation(btn_bookPlayer, histroySelectNavTarget, NAV_DOWN);
                LuaUtil.BuildNavigation(btn_recommend_second, histroySelectNavTarget, NAV_DOWN);
                LuaUtil.BuildNavigation(btn_recommend_three, histroySelectNavTarget, NAV_DOWN);
            }
        }
        else if (histroySelectNavTarget.name == "btn_BackRead" ||
                 histroySelectNavTarget.name == "btn_HistroyReads")
        {
            if (curSelectTarget.name == "btn_bookPlayer")
            {
                LuaUtil.BuildNavigation(curSelectTarget, histroySelectNavTarget, NAV_LEFT);
            }
        }
    }

    private bool IsThemeTarget()
    {
        // Starts from the parent, not the object itself; true on the first ancestor named
        // "BookTab", false at the root.
        Transform tra = curSelectTarget.transform;
        while (true)
        {
            tra = tra.parent;
            if (tra == null)
            {
                return false;
            }
            else if (tra.name == "BookTab")
            {
                return true;
            }
        }
    }
}
