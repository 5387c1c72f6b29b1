/*
 * Drives the history page. Each frame while HistroyRead is active, the EventSystem's selection
 * first scrolls the book row to keep that book in view. It is then marked hot with a cover sound,
 * a hot marker and a 1.15 scale, which are removed from the previous item. Init must run first,
 * since it finds the row and grid and computes one scroll step. Selected objects are expected to
 * carry numeric book ids as names; other names make the scroll handler stop silently.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HistroyReadCtrl_LuaCommunication : SingetonMono<HistroyReadCtrl_LuaCommunication>
{
    private GameObject curSelectTarget;
    private GameObject histroySelectTargetHot;

    private RectTransform moveRect;
    private GridLayoutGroup bookGrid;

    private float everyoneMovePosX;
    /// <summary>
    /// Id of the last book the row was scrolled for; 0 until the first scroll.
    /// </summary>
    private int histroyUpdateBookGridPosId;

    public void Init()
    {

        this.name = "[HistroyReadCtrl_LuaCommunication]";
        histroyUpdateBookGridPosId = 0;

        moveRect = GameObject.Find("UICanvas/HistroyReadPage/histroyRead_BookTab/mask/bookRectMove").GetComponent<RectTransform>();
        bookGrid = GameObject.Find("UICanvas/HistroyReadPage/histroyRead_BookTab/mask/bookRectMove/bookGrid").GetComponent<GridLayoutGroup>();

        everyoneMovePosX = bookGrid.cellSize.x + bookGrid.spacing.x;
    }

    public void Update()
    {
        if (SingetonMono<UIManager>.Instance.GetActiveUICtrl().Name != "HistroyRead")
        {
            return;
        }
        curSelectTarget = EventSystem.current.currentSelectedGameObject;
        if (curSelectTarget == null)
        {
            return;
        }

        UpdateBookGridPos();
        UpdateCurSelectTargetHot();
    }

    public void RefreshBookGridChildAnment(int num)
    {
        // Maps the int onto TextAnchor, e.g. 3 is MiddleLeft and 4 MiddleCenter; UpdateBookGridPos
        // overwrites it whenever it scrolls.
        bookGrid.childAlignment = (TextAnchor)num;
    }

    public void UpdateCurSelectTargetHot()
    {
        // The first selection is only marked, with no sound; later changes, compared by name, play
        // the new cover's sound and move the marker and scale across.
        if (histroySelectTargetHot == null)
        {
            histroySelectTargetHot = curSelectTarget;
            histroySelectTargetHot.transform.parent.FindChild("hot").gameObject.SetActive(true);
            histroySelectTargetHot.transform.parent.DOScale(1.15f, 0.2f);
            return;
        }
        if (histroySelectTargetHot.name != curSelectTarget.name)
        {
            BookSoundCtrl.PlayCoverSound(curSelectTarget.name);

            histroySelectTargetHot.transform.parent.FindChild("hot").gameObject.SetActive(false);
            histroySelectTargetHot.transform.parent.DOScale(1.0f, 0.2f);

            curSelectTarget.transform.parent.FindChild("hot").gameObject.SetActive(true);
            curSelectTarget.transform.parent.DOScale(1.15f, 0.2f);

            histroySelectTargetHot = curSelectTarget;
        }
    }

    public void UpdateBookGridPos()
    {
        try
        {
            // A non-numeric name throws and the empty catch ends the method, so only numeric names
            // scroll the row.
            if (histroyUpdateBookGridPosId == Int32.Parse(curSelectTarget.name))
            {
                return;
            }

            for (int i = 0; i < bookGrid.transform.childCount; i++)
            {
                if (bookGrid.transform.GetChild(i).name == curSelectTarget.name)
                {
                    // Unlike the picks page, every child counts here, active or not, and i is the
                    // raw child index.
                    int focusSlot = 3;
                    int minScrollCount = 6;
                    float scrollSteps = 0;
                    // Fewer than six books are centred with no scroll; otherwise the row is
                    // left-aligned and shifted by whole cells.
                    if (bookGrid.transform.childCount < minScrollCount)
                    {
                        scrollSteps = 0;
                        bookGrid.childAlignment = TextAnchor.MiddleCenter;
                    }
                    else
                    {
                        bookGrid.childAlignment = TextAnchor.MiddleLeft;
                        if (bookGrid.transform.childCount < (i + 1 + focusSlot))
                        {
                            // Same layout as the picks page: with 8 books near the end, scrollSteps is
                            // 3.03; elsewhere focus is held in the third slot.
                            scrollSteps = (bookGrid.transform.childCount - (focusSlot*2-1))+0.03f;
                        }
                        else
                        {
                            // E.g. i = 5 with ten books gives 5 + 1 - 3 = 3 steps.
                            scrollSteps =  i>=3?(i + 1- focusSlot):0;
                        }
                    }

                    moveRect.DOAnchorPosX(-everyoneMovePosX * scrollSteps, 0.5f);
                    // Stored only after a matching child is found, so a name missing from the grid
                    // is looked up again next frame.
                    histroyUpdateBookGridPosId=Int32.Parse(curSelectTarget.name);

                    break;
                }
            }
        }
        catch (Exception)
        {
        }
    }
}
