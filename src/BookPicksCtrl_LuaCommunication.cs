/*
 * Drives focus feedback on the book-picks page, which has a theme tab and a scrolling row of
 * books. Each frame while that page is active, Update passes the EventSystem's selected object to
 * three handlers. A theme selection asks Lua to reload that theme's books, tips and navigation.
 * Any change of selection moves the hot marker and scale from the old item to the new one, and a
 * book selection scrolls the row so the focused book stays in view. Theme and book handlers expect
 * numeric object names and ignore everything else. Init must run first, since it finds the grids
 * and sets the starting hot theme.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class BookPicksCtrl_LuaCommunication : SingetonMono<BookPicksCtrl_LuaCommunication>
{
    private GameObject curSelectTarget;
    private GameObject histroySelectTargetHot;
    private GameObject histroyUpdateTheme;
    private GameObject histroyUpdateBook;

    private GridLayoutGroup bookGrid;
    private GridLayoutGroup themeGrid;

    private float everyOneBookMovePos;
    private RectTransform moveRect;

    /// <summary>
    /// One-based slot where the focused book is held while scrolling; minScrollCount is the number
    /// of active books below which the row stays at 0.
    /// </summary>
    private int focusSlot=3;
    private int minScrollCount=6;

    public void Init(GameObject curTheme)
    {
        this.name = "[BookPicksCtrl_LuaCommunication]";
        bookGrid = GameObject.Find("UICanvas/BookPicksPage/BookTab/Mash/BookRectMove/BookGrid").GetComponent<GridLayoutGroup>();
        themeGrid = GameObject.Find("UICanvas/BookPicksPage/ThemeTab/ThemeGrid").GetComponent<GridLayoutGroup>();

        // Width of one scroll step, one cell plus its gap; e.g. a 200-wide cell with 20 spacing
        // gives 220 per book.
        everyOneBookMovePos = bookGrid.cellSize.x + bookGrid.spacing.x;

        moveRect = GameObject.Find("UICanvas/BookPicksPage/BookTab/Mash/BookRectMove").GetComponent<RectTransform>();

        histroySelectTargetHot = curTheme;
        histroySelectTargetHot.transform.parent.FindChild("hot").gameObject.SetActive(true);
        histroySelectTargetHot.transform.parent.FindChild("select").gameObject.SetActive(true);

        // Lowering the title to -85 marks the theme as selected; UpdateCurSelectTargetHot puts it
        // back to -75 when another theme takes over.
        histroySelectTargetHot.transform.parent.FindChild("title").GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f,-85.0f);
    }

    public void Update()
    {
        if (SingetonMono<UIManager>.Instance.GetActiveUICtrl().Name != "BookPicks")
        {
            return;
        }

    	curSelectTarget = EventSystem.current.currentSelectedGameObject;
        if (curSelectTarget == null)
        {
            return;
        }
    	
    	UpdateTargetThemeBook (curSelectTarget);
    	UpdateCurSelectTargetHot (curSelectTarget);
    	UpdateBookTabRectPos (curSelectTarget);
    }
 
    public void UpdateTargetThemeBook(GameObject theme)
    {
        try
        {
            // A non-numeric name throws here and the empty catch ends the method, so only objects
            // named by number are treated as themes.
            int themeId = Int32.Parse(theme.name);
            if(histroyUpdateTheme == null)
            {
                // Before any theme has been handled, the first theme cell's button is taken as the
                // last theme, so reselecting it does nothing.
                histroyUpdateTheme = themeGrid.transform.GetChild(0).GetComponentInChildren<Button>().gameObject;
            }
            // Only ids from 100 to 1000 count as themes; book ids start at 100000 and so fall out
            // here, as does reselecting the current theme.
            if(themeId>1000||themeId<100||Int32.Parse(histroyUpdateTheme.name)==themeId)
            {
                return;
            }

            // Returns the book row to its start with a one-second bounce before the new theme's
            // books are loaded.
            moveRect.DOAnchorPosX(0, 1).SetEase(Ease.OutBounce);

            LuaUtil.CallMethod("BookPicksCtrl", "UpdateBigThemeTip", themeId);

            LuaUtil.CallMethod("BookPicksCtrl", "UpdateThemeBook", themeId);
            LuaUtil.CallMethod("BookPicksCtrl", "UpdateNavigation", themeId);

            LuaUtil.CallMethod("BookPicksCtrl", "UpdateThemeTip", themeId);
            Singleton<ThemeFMLoader>.Instance.LoadThemeTipFM("BookPicks", themeId);

            // Remembered so the same theme isn't reloaded on every frame it stays selected.
            histroyUpdateTheme = theme;
        }
        catch (Exception)
        {
        }
    }
   
    public void RefreshBookGridAlignment(int num)
    {
        // The int maps straight onto TextAnchor, e.g. 0 is UpperLeft, 4 MiddleCenter and 8
        // LowerRight.
        bookGrid.childAlignment = (TextAnchor)num;   
    }

    public void UpdateCurSelectTargetHot(GameObject target)
    {
        // Compared by name, so the body runs once per change of selection rather than every frame.
        if (histroySelectTargetHot.name != target.name)
        {
            // The select marker and title offset move across only when both the old and new items
            // are inside ThemeTab.
            if(IsThemeTabParent(histroySelectTargetHot.transform)&&IsThemeTabParent(curSelectTarget.transform))
            {
                histroySelectTargetHot.transform.parent.FindChild("select").gameObject.SetActive(false);
                histroySelectTargetHot.transform.parent.FindChild("title").GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f,-75.0f);
                curSelectTarget.transform.parent.FindChild("select").gameObject.SetActive(true);
                curSelectTarget.transform.parent.FindChild("title").GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f,-85.0f);
            }
             

            BookSoundCtrl.PlayCoverSound(target.name);

            // set hot
            histroySelectTargetHot.transform.parent.FindChild("hot").gameObject.SetActive(false);
            // Only book cells scale, 1.0 for the old and 1.15 for the new over 0.2 seconds; theme
            // cells just swap the hot marker.
            if(IsBookTabParent(histroySelectTargetHot.transform))
            {
                histroySelectTargetHot.transform.parent.DOScale(1.0f, 0.2f);
            }
            else if(IsThemeTabParent(histroySelectTargetHot.transform))
            {
            }
            target.transform.parent.FindChild("hot").gameObject.SetActive(true);
            if(IsBookTabParent(target.transform))
            {
                target.transform.parent.DOScale(1.15f, 0.2f);
            }
            else if(IsThemeTabParent(target.transform))
            {
            }

            histroySelectTargetHot = target;
        }
    }

    public bool IsThemeTabParent(Transform target)
    {
        // Walks up from the parent, not the object itself, until an ancestor named ThemeTab is
        // found or the root is passed.
        Transform temp=target;
        while(true)
        {
            temp=temp.parent;
            if(temp==null)
            {
                return false;
            }
            if(temp.name=="ThemeTab")
            {
                return true;
            }
        }
    }

    public bool IsBookTabParent(Transform target)
    {
        Transform temp=target;
        while(true)
        {
            temp=temp.parent;
            if(temp==null)
            {
                return false;
            }
            if(temp.name=="BookTab")
            {
                return true;
            }
        }
    }

    public void UpdateBookTabRectPos(GameObject book)
    {
        try
        {
            int bookId = Int32.Parse(book.name);
            if(histroyUpdateBook == null)
            {
                // Before any book has been handled, the first active cell's button is taken as the
                // last book.
                for(int i=0;i<bookGrid.transform.childCount;i++)
                {
                    if(bookGrid.transform.GetChild(i).gameObject.activeSelf)
                    {
                        histroyUpdateBook = bookGrid.transform.GetChild(i).GetComponentInChildren<Button>().gameObject;
                        break;
                    }
                }
            }
            // Names below 100000 are not books, and reselecting the current book does nothing.
            if (bookId < 100000 ||(Int32.Parse(histroyUpdateBook.name)==bookId))
            {
                return ;
            }

            for (int i = 0; i < bookGrid.transform.childCount; i++)
            {
                GameObject childTemp = bookGrid.transform.GetChild(i).gameObject;
                if (childTemp.name == book.name)
                {
                    // 设置上隔壁的导航
                    LuaUtil.BuildNavigation(histroyUpdateTheme,childTemp.transform.FindChild(childTemp.name).gameObject,1);
                    // 设置位置
                    float scrollSteps = 0;
                    // Only active cells are counted, both for the total and for the index before
                    // this book, because hidden cells take no place in the row.
                    int activeNum=0;
                    for(int j=0;j<bookGrid.transform.childCount;j++)
                    {
                        if(bookGrid.transform.GetChild(j).gameObject.activeSelf)
                        {
                            activeNum++;
                        }
                    }
                    // With fewer than six active books the row stays at 0.
                    if(activeNum<minScrollCount)
                    {
                        scrollSteps = 0;
                    }
                    else
                    {
                        int activeIndex=0;
                        for(int n=0;n<i;n++)
                        {
                            if(bookGrid.transform.GetChild(n).gameObject.activeSelf)
                            {
                                activeIndex++;
                            }
                        }
                        // Near the end the row stops at a fixed offset; e.g. with 8 active books,
                        // scrollSteps is 8 - 5 + 0.03 = 3.03. Otherwise the focus is held in the third
                        // slot: index 5 gives 5 + 1 - 3 = 3, and indices below 3 give 0.
                        if (activeNum < (activeIndex+1 + focusSlot))
                        {
                            scrollSteps = (activeNum - (focusSlot*2-1))+0.03f;
                        }
                        else
                        {
                            scrollSteps=activeIndex>=3?(activeIndex+1-focusSlot):0;
                        }
                    }

                    // Negative x shifts the row left; e.g. 3.03 steps at 220 each moves it to
                    // about -666.6 over 0.5 seconds.
                    moveRect.DOAnchorPosX(-everyOneBookMovePos * scrollSteps, 0.5f);
                    histroyUpdateBook = book;
                    break;
                }
            }
        }
        catch (Exception)
        {
        }
    }
}
