/*
 * Plays a book as a row of page prefabs placed 1920 units apart under a root object, keeping only
 * the current page and its two neighbours instantiated. Each page has a MainBookCardInfo that
 * loads its prefab asynchronously. MainBookPlayer.Update loads missing pages in the window,
 * destroys pages outside it, and moves on when the active card player ends. Pages advance
 * automatically or through Previous and Next. Start must run first to size the arrays and create
 * the bookmark object, which PlayCard moves onto the shown page. Finishing the last page while
 * playing stops the player and hands control to Lua's MainsCtrl.PlayBook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Load state of one page prefab of a book; tracks NOT_LOAD, LOADING and LOADED so a kept page is
/// requested only once; a page destroyed outside the three-page window goes back to NOT_LOAD.
/// </summary>
public class MainBookCardInfo
{
    public int BookId;
    public int CardID;
    public BookCardState State;
    System.Action<GameObject, int> onLoadEnd;

    public MainBookCardInfo(int bookId, int cardId)
    {
        BookId = bookId;
        CardID = cardId;
        State = BookCardState.NOT_LOAD;
    }

    /// <summary>
    /// Builds a lowercased path such as resources/book/12/3.prefab for book 12, page 3. The
    /// callback replaces any earlier one and fires once the load reports isDone.
    /// </summary>
    public void Load(System.Action<GameObject, int> onLoadEnd)
    {
        this.onLoadEnd = onLoadEnd;
        State = BookCardState.LOADING;
        string path = ("Resources/Book/" + BookId + "/" + CardID + ".prefab").ToLower();
        ResourceMgr.Instance.LoadPrefabAsync(path, OnProcess, ResourceCacheType.rctRefAdd, 0);
    }

    /// <summary>
    /// Progress calls are ignored. The state becomes LOADED even when prefab is null, and the
    /// caller's callback checks for null.
    /// </summary>
    void OnProcess(float progress, bool isDone, GameObject prefab)
    {
        if (!isDone)
            return;

        State = BookCardState.LOADED;
        if (onLoadEnd != null)
            onLoadEnd(prefab, CardID);
    }
}

public class MainBookPlayer
{
    const float SPAN_X = 1920f;

    public enum BookPlayerState
    {
        IDLE,
        PLAYING,
        PAUSE,
        PLAY_END,
    }

    GameObject rootGo;
    GameObject markGo;
    int bookId;
    bool isAuto;
    int totalNum;
    int index;
    BookCardPlayer[] bookCardPlayers;
    BookCardPlayer activeBookCardPlayer;
    IList<MainBookCardInfo> mainBookCardInfos;
    BookPlayerState bookPlayerState;

    public MainBookPlayer()
    {

    }

    /// <summary>
    /// Resets the index and auto mode, makes one MainBookCardInfo for each page 0 to totalNum-1,
    /// and instantiates the bookmark prefab synchronously. No page prefab is requested here; page
    /// loads begin on the next Update.
    /// </summary>
    public void Start(GameObject rootGo, int bookId, int totalNum)
    {
        this.rootGo = rootGo;
        this.bookId = bookId;
        this.totalNum = totalNum;

        index = 0;
        isAuto = true;
        bookPlayerState = BookPlayerState.IDLE;

        bookCardPlayers = new BookCardPlayer[totalNum];
        mainBookCardInfos = new List<MainBookCardInfo>();
        for (int i = 0; i < totalNum; i++)
            mainBookCardInfos.Add(new MainBookCardInfo(bookId, i));

        GameObject markPrefab = ResourceMgr.Instance.LoadPrefab(("Resources/BookMark/" + bookId + ".prefab").ToLower(), ResourceCacheType.rctRefAdd);
        markGo = UnityEngine.Object.Instantiate(markPrefab);
        LuaUtil.CallMethod("AnimBookReadCtrl", "UpdateCard", null);
    }

    /// <summary>
    /// Returns false for an out-of-range index or a page not yet instantiated, and the current page
    /// keeps playing. Otherwise it hides and stops the previous page. It then shifts the root left
    /// by index times SPAN_X, which cancels the page's own offset of SPAN_X times its index; for
    /// page 2 the root goes to x = -3840.
    /// </summary>
    public bool PlayCard(int index)
    {
        if (index < 0 || index >= totalNum)
            return false;
        if (bookCardPlayers[index] == null)
            return false;

        bookPlayerState = BookPlayerState.PLAYING;
        if (activeBookCardPlayer != null)
        {
            activeBookCardPlayer.gameObject.SetActive(false);
            activeBookCardPlayer.Stop();
        }

        this.index = index;
        rootGo.transform.localPosition = new Vector3(-this.index * SPAN_X, 0, 0);
        activeBookCardPlayer = bookCardPlayers[this.index];
        activeBookCardPlayer.gameObject.SetActive(true);
        activeBookCardPlayer.Play(bookId.ToString(), this.index, false);
        if (markGo != null)
        {
            // The bookmark is reparented under the page's MarkPanel child, and its local position
            // and scale are reset so it sits at that panel's origin at unit scale.
            markGo.transform.SetParent(activeBookCardPlayer.gameObject.transform.FindChild("MarkPanel"));
            markGo.transform.localPosition = Vector3.zero;
            markGo.transform.localScale = Vector3.one;
        }

        LuaUtil.CallMethod("AnimBookReadCtrl", "UpdateCard", null);

        return true;
    }

    /// <summary>
    /// PLAY_END is set before the null check, so Update stops loading pages even when nothing was
    /// playing. When a page is active, this destroys the GameObject of every instantiated page.
    /// </summary>
    public void Stop()
    {
        index = 0;
        bookPlayerState = BookPlayerState.PLAY_END;
        if (activeBookCardPlayer == null)
            return;

        activeBookCardPlayer.Stop();
        activeBookCardPlayer = null;
        if (bookCardPlayers != null)
        {
            for (int i = 0; i < bookCardPlayers.Length; i++)
            {
                if (bookCardPlayers[i] != null && bookCardPlayers[i].gameObject != null)
                {
                    ResourceMgr.Instance.DestroyObject(bookCardPlayers[i].gameObject, false);
                }
            }
        }
    }

    public void Pause()
    {
        if (activeBookCardPlayer != null)
        {
            bookPlayerState = BookPlayerState.PAUSE;
            activeBookCardPlayer.Pause();
        }
    }

    public void Goon()
    {
        if (activeBookCardPlayer != null)
        {
            bookPlayerState = BookPlayerState.PLAYING;
            activeBookCardPlayer.Goon();
        }
    }

    /// <summary>
    /// Previous at page 0 and Next at the last page do nothing. Otherwise PlayCard can still return
    /// false if the target page is not instantiated yet.
    /// </summary>
    public void Previous()
    {
        if (IsStart())
            return;
        PlayCard(index - 1);
    }

    public void Next()
    {
        if (IsEnd())
            return;
        PlayCard(index + 1);
    }

    public void Auto()
    {
        if (isAuto)
            isAuto = false;
        else
            isAuto = true;
        LuaUtil.CallMethod("AnimBookReadCtrl", "UpdateAuto", null);
    }

    /// <summary>
    /// Nothing loads or advances while paused or ended. IDLE and PLAYING both run.
    /// </summary>
    public void Update()
    {
        if (bookPlayerState == BookPlayerState.PLAY_END || bookPlayerState == BookPlayerState.PAUSE)
            return;

        UpdateBookCard();
        UpdateCardPlayer();
    }

    /// <summary>
    /// The window is index-1, index and index+1. For index 5, pages 4, 5 and 6 are kept or
    /// requested. Any other instantiated page is destroyed and its info reset to NOT_LOAD, so it
    /// loads again when the window comes back to it. A page that is LOADING, or LOADED but not
    /// instantiated, is not requested again.
    /// </summary>
    void UpdateBookCard()
    {
        if (bookCardPlayers == null || rootGo == null)
            return;

        for (int i = 0; i < bookCardPlayers.Length; i++)
        {
            if (i == index - 1 || i == index || i == index + 1)
            {
                if (bookCardPlayers[i] == null)
                {
                    MainBookCardInfo mainBookCardInfo = FindMainBookCardInfo(i);
                    if (mainBookCardInfo != null && mainBookCardInfo.State == BookCardState.NOT_LOAD)
                    {
                        // Puts the copy under the root at x = SPAN_X * cardId, scaled to 0.24 and
                        // hidden, and adds an AnimBookCardPlayer. If page 0 arrives while the
                        // player is still IDLE, playback starts at once. The source prefab is then
                        // passed to DestroyObject.
                        mainBookCardInfo.Load((prefab, cardId) =>
                        {
                            if (prefab != null)
                            {
                                GameObject go = UnityEngine.Object.Instantiate(prefab);
                                go.transform.SetParent(rootGo.transform);
                                go.name = prefab.name;
                                go.SetActive(false);
                                go.transform.localPosition = new Vector3(SPAN_X * cardId, 0, 0);
                                go.transform.localScale = Vector3.one * 0.24f;

                                bookCardPlayers[cardId] = go.AddComponent<AnimBookCardPlayer>();
                                if (index == 0 && bookPlayerState == BookPlayerState.IDLE)
                                {
                                    PlayCard(index);
                                }
                                ResourceMgr.Instance.DestroyObject(prefab, false);
                            }
                        });
                    }
                }
            }
            else
            {
                if (bookCardPlayers[i] != null)
                {
                    ResourceMgr.Instance.DestroyObject(bookCardPlayers[i].gameObject, false);
                    FindMainBookCardInfo(i).State = BookCardState.NOT_LOAD;
                }
            }
        }
    }

    /// <summary>
    /// With no active page, only page 0 is tried, so playback begins once page 0 exists. When the
    /// active page ends on the last page, a PLAYING player stops, clears the root's children and
    /// calls Lua. On any other page it advances only in auto mode. If the next page is not
    /// instantiated yet, Next fails and is tried again on each later frame.
    /// </summary>
    void UpdateCardPlayer()
    {
        if (activeBookCardPlayer == null)
        {
            if (index == 0)
                PlayCard(index);
        }
        else
        {
            if (activeBookCardPlayer.GetCardPlayerState() == BookCardPlayer.CardPlayerState.PLAY_END)
            {
                if (IsEnd())
                {
                    if (bookPlayerState == BookPlayerState.PLAYING)
                    {
                        Stop();
                        LuaUtil.ClearChild(rootGo.transform);
                        LuaUtil.CallMethod("MainsCtrl", "PlayBook", null);
                    }
                }
                else
                {
                    if (isAuto)
                        Next();
                }
            }
        }
    }

    MainBookCardInfo FindMainBookCardInfo(int cardId)
    {
        for (int i = 0; i < mainBookCardInfos.Count; i++)
        {
            if (mainBookCardInfos[i] != null && mainBookCardInfos[i].CardID == cardId)
                return mainBookCardInfos[i];
        }
        return null;
    }

    /// <summary>
    /// 是否到了首页
    /// </summary>
    public bool IsStart()
    {
        if (index <= 0)
            return true;
        return false;
    }

    /// <summary>
    /// 是否到了尾页
    /// </summary>
    public bool IsEnd()
    {
        // For totalNum 5 this is true only at index 4.
        if (index + 1 == totalNum)
            return true;
        return false;
    }

    /// <summary>
    /// 当前页签
    /// </summary>
    public int GetIndex()
    {
        return index;
    }

    /// <summary>
    /// 是否自动
    /// </summary>
    public bool IsAuto()
    {
        return isAuto;
    }

    public BookPlayerState GetBookPlayerState()
    {
        return bookPlayerState;
    }
}
