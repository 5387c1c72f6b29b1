/*
 * Plays a narrated book one page at a time under a UI root. Start resets paging and asks a
 * BookLoader for the pages. Update runs each frame: it keeps the pages near the current index
 * instantiated, advances when the active page ends in auto mode, and passes confirm keys to that
 * page. PlayCard is the one path that shows a page: it polls with a timer for a page that is not
 * ready, and runs a page-curl animation on a cloned template before every turn after the opening
 * page. BookCurIng locks Previous and Next during a turn, and PLAY_END halts everything until
 * Start runs again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AnimiBookPlayer
{
    private const float SPAN_X = 1920;

    public enum BookPlayerState
    {
        IDLE,
        PLAYING,
        PAUSE,
        PLAY_END
    }

    private GameObject rootGo;
    private GameObject markGo;
    private int bookId;
    private bool isAuto;
    private bool isInteract;
    private int totalNum;
    /// <summary>
    /// Current page, 0-based. IsStart and IsEnd read it, and UpdateBookCard centres its window of
    /// instantiated pages on it.
    /// </summary>
    private int index;
    /// <summary>
    /// One slot per page, null until UpdateBookCard instantiates the page. Unity's equality check
    /// reports a destroyed page as null, so a slot is filled again when the window comes back to
    /// it.
    /// </summary>
    private BookCardPlayer[] bookCardPlayers;
    /// <summary>
    /// Page whose audio is playing. PlayCard stops it before replacing it, and Stop clears it.
    /// </summary>
    private BookCardPlayer activeBookCardPlayer;

    private BookLoader bookLoader;
    private BookPlayerState bookPlayerState;
    private bool firseAudioPause;
    /// <summary>
    /// Pending load-wait poll from PlayCard. While it is set, PlayCard rejects every request, so
    /// only one page is waited for at a time.
    /// </summary>
    private Timer timer;

    /// <summary>
    /// True while a page turn runs. Previous and Next return early while it is set.
    /// </summary>
    public bool BookCurIng
    {
        get
        {
            return m_bookCurIng;
        }
        set
        {
            m_bookCurIng = value;
        }
    }

    /// <summary>
    /// Curl templates found in the scene at Start. PlayCard clones one of them for each turn into
    /// Clone_tempTarget.
    /// </summary>
    private GameObject Clone_BookCurLeft;
    private GameObject Clone_BookCurRight;
    private GameObject Clone_tempTarget;

    private bool m_bookCurIng = false;
    /// <summary>
    /// Set by Previous and Next before PlayCard reads it. With 0, PlayCard uses the right curl and
    /// treats the page at index - 1 as the page being left. With -1, it uses the left curl and the
    /// page at index + 1.
    /// </summary>
    private int bookCurState = 0;//-1左，0右

    /// <summary>
    /// Resets paging to the first page with auto-advance on. The loader is reused only for the same
    /// bookId; otherwise a new loader is made so another book's pages are not mixed in.
    /// </summary>
    public void Start(GameObject rootGo, int bookId, int totalNum)
    {
        this.rootGo = rootGo;
        this.bookId = bookId;
        this.totalNum = totalNum;
        index = 0;
        isAuto = true;
        firseAudioPause = true;
        bookPlayerState = BookPlayerState.IDLE;

        // Fresh slots for this run. Pages from an earlier run were destroyed by Stop and are no
        // longer tracked here.
        bookCardPlayers = new BookCardPlayer[totalNum];
        if (bookLoader == null)
            bookLoader = new BookLoader();
        else if (bookLoader.BookId != bookId)
        {
            bookLoader.Clear();
            bookLoader = new BookLoader();
        }
        // The mark prefab is found by a lowercased path built from bookId. markGo is the template
        // that PlayCard copies onto each page it shows.
        GameObject markPrefab = Singleton<ResourceMgr>.Instance.LoadPrefab(("Resources/BookMark/" + bookId + ".prefab").ToLower(), ResourceCacheType.rctRefAdd);
        markGo = GameObject.Instantiate(markPrefab);

        Clone_BookCurLeft = GameObject.Find("UICanvas/AnimBookReadPage/BookCurLeft"); ;
        Clone_BookCurRight = GameObject.Find("UICanvas/AnimBookReadPage/BookCurRight");
 
        // Loading starts here but finishes later. UpdateBookCard instantiates each page once the
        // loader reports it LOADED.
        bookLoader.LoadBook(bookId, totalNum);
        LuaUtil.CallMethod("AnimBookReadCtrl", "UpdateCard");
    }

    public void SetInteractState(bool flag)
    {
        isInteract = flag;
    }

    /// <summary>
    /// Returns true only when the page starts now. It returns false for an index outside
    /// 0..totalNum-1, a wait already pending, a stopped book, or a page not yet instantiated. In
    /// that last case the page is waited for and played from the timer callback.
    /// </summary>
    public bool PlayCard(int index)
    {
        if (index < 0
            || index >= totalNum
            || timer != null)
            return false;

        if (bookPlayerState == BookPlayerState.PLAY_END)
            return false;

        if (bookCardPlayers[index] == null)
        {
            var ctrl = SingetonMono<UIManager>.Instance.GetActiveUICtrl();
            if (ctrl != null && ctrl.Name == "AnimBookRead")
            {
                LuaUtil.CallMethod("AnimBookReadCtrl", "ShowLoadWait");
            }

            // A page that was never loaded, or whose load failed, is requested again before the
            // wait begins.
            var cardInfo = bookLoader.FindBookCardInfo(index);
            if (cardInfo != null)
            {
                if (cardInfo.State == BookCardState.LOAD_FAIL || cardInfo.State == BookCardState.NOT_LOAD)
                {
                    bookLoader.LoadBookPage(index);
                }
            }
            // Polls until UpdateBookCard fills the slot. Inside the callback, only a page still in
            // NOT_LOAD is requested again.
            timer = new Timer(false, 0.5f);
            timer.AddListener((_, _) =>
            {
                if (cardInfo != null && cardInfo.State == BookCardState.NOT_LOAD)
                    bookLoader.LoadBookPage(index);
                if (bookCardPlayers[index] != null)
                {
                    LuaUtil.CallMethod("AnimBookReadCtrl", "CloseLoadWait");
                    timer.Stop();
                    // timer is cleared before the recursive call, because PlayCard rejects any
                    // request while timer is set.
                    timer = null;
                    PlayCard(index);
                }
            });
            timer.Start();

            return false;
        }

        LuaUtil.CallMethod("AnimBookReadCtrl", "CloseLoadWait");

        if (activeBookCardPlayer != null)
        {
            activeBookCardPlayer.Stop();
        }

        // From here the switch is committed. index moves now, although on a turn the new page only
        // starts playing once the curl finishes.
        this.index = index;
        activeBookCardPlayer = bookCardPlayers[this.index];
        // Each shown page gets its own copy of the mark under its MarkPanel child, placed at the
        // panel's origin with unit scale.
        GameObject mark = GameObject.Instantiate(markGo);
        mark.transform.SetParent(activeBookCardPlayer.gameObject.transform.FindChild("MarkPanel"));
        mark.transform.localPosition = Vector3.zero;
        mark.transform.localScale = Vector3.one;
        // Only the first page of a run, reached with bookCurState 0, skips the curl. Example: Next
        // from page 2 sets bookCurState 0 and index 3, so the right curl runs and page 2 is the
        // old page. Previous from page 3 sets -1 and index 2, so the left curl runs and page 3 is
        // the old page.
        if (this.index > 0 || bookCurState != 0)
        {
            BookCurIng = true;
            Clone_tempTarget = GameObject.Instantiate(bookCurState == 0 ? Clone_BookCurRight : Clone_BookCurLeft);
            Clone_tempTarget.transform.SetParent(rootGo.transform);
            Clone_tempTarget.transform.localPosition = Vector3.zero;
            Clone_tempTarget.transform.localScale = Vector3.one;
            Clone_tempTarget.SetActive(true);

            GameObject oldObj = bookCardPlayers[bookCurState == 0 ? this.index - 1 : this.index + 1].gameObject;
            oldObj.transform.SetParent(Clone_tempTarget.transform);
            // As first sibling, the old page is drawn beneath the curl's other children.
            oldObj.GetComponent<RectTransform>().SetAsFirstSibling();

            GameObject newObj = bookCardPlayers[this.index].gameObject;
            // The new page sits in the curl's new_bg slot, so the animation reveals it.
            newObj.transform.SetParent(Clone_tempTarget.transform.FindChild("mask/parent/new_bg"));
            newObj.SetActive(true);

            if (isInteract)
            {
                SingetonMono<AnimBookReadCtrl_LuaCommunication>.Instance.CutYeEvent();
            }

            // The new page is handed to the Lua bridge for the length of the turn and cleared when
            // the turn completes.
            SingetonMono<AnimBookReadCtrl_LuaCommunication>.Instance.SetDeepLocalNoMoveTarget(newObj);

            Animator anim = Clone_tempTarget.GetComponent<Animator>();
            var animName = bookCurState == 0 ? "BookCur_Right" : "BookCur_Left";
            anim.Play(animName);
            // Checks the curl about once a frame. frameTime sums the times the callback receives.
            Timer animTimer = new Timer(false, Time.deltaTime);
            float frameTime = 0;
            animTimer.AddListener((_, time) =>
            {
                frameTime += time;

                // The curl clone can be destroyed, or the book stopped, mid-turn. When that happens
                // the turn is dropped, the clone goes, and BookCurIng is cleared so Next and
                // Previous work again.
                if (anim == null || bookPlayerState == BookPlayerState.PLAY_END)
                {
                    GameObject.Destroy(Clone_tempTarget);
                    BookCurIng = false;
                    animTimer.Stop();
                    animTimer = null;
                    return;
                }
                // Reads as (the curl state is active and normalizedTime >= 0.9) or (summed time >=
                // the current state's length), so a turn can also end on time alone. Example: a 1
                // s curl at 60 frames per second ends near frame 54 when the state matches, or
                // after about 60 ticks if it never matches.
                if (anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer." + animName) && anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f || (frameTime >= anim.GetCurrentAnimatorStateInfo(0).length))
                {
                    if (oldObj != null)
                    {
                        oldObj.transform.SetParent(rootGo.transform);
                        oldObj.transform.localPosition = Vector3.zero;
                        oldObj.transform.localEulerAngles = Vector3.zero;

                        //强制关闭所有动画状态机
                        var animators = oldObj.GetComponentsInChildren<Animator>();
                        // Goes through every Animator under the old page, calls Play for each of
                        // its current layer-0 clips and then SetTime(0), before the page is
                        // hidden.
                        for (int i = 0; i < animators.Length; i++)
                        {
                            var clips = animators[i].GetCurrentAnimatorClipInfo(0);
                            for (int j = 0; j < clips.Length; j++)
                            {
                                animators[i].Play(clips[j].clip.name);
                                animators[i].SetTime(0);
                            }
                        }

                        // The old page is hidden, and BookCurIng cleared, only when this short
                        // delay fires. Paging therefore stays locked briefly after the new page
                        // has started.
                        Timer stopAnimTimer = new Timer(true, 0.1f);
                        stopAnimTimer.AddListener((_, _) =>
                        {
                            oldObj.SetActive(false);
                            BookCurIng = false;
                            stopAnimTimer.Dispose();
                            stopAnimTimer = null;
                        });
                        stopAnimTimer.Start();
                    }

                    SingetonMono<AnimBookReadCtrl_LuaCommunication>.Instance.SetDeepLocalNoMoveTarget(null);
                    newObj.transform.SetParent(rootGo.transform);
                    newObj.transform.localPosition = Vector3.zero;
                    newObj.transform.localEulerAngles = Vector3.zero;

                    // PLAYING is set only when the turn completes. The end-of-book check in
                    // UpdateCardPlayer requires this state.
                    bookPlayerState = BookPlayerState.PLAYING;

                    activeBookCardPlayer.Play(bookId.ToString(), this.index, isInteract);

                    // Both pages are moved back under rootGo before the clone is destroyed, so
                    // neither page is destroyed with it.
                    GameObject.Destroy(Clone_tempTarget);

                    LuaUtil.CallMethod("AnimBookReadCtrl", "UpdateCard");
                    animTimer.Stop();
                    animTimer = null;
                }
            });
            animTimer.Start();
        }
        else
        {
            // First page of a run: it is shown and started at once with no curl, and BookCurIng is
            // never set on this path.
            bookPlayerState = BookPlayerState.PLAYING;

            activeBookCardPlayer.gameObject.SetActive(true);
            activeBookCardPlayer.Play(bookId.ToString(), this.index, isInteract);

            LuaUtil.CallMethod("AnimBookReadCtrl", "UpdateCard");

            if (isInteract)
            {
                SingetonMono<AnimBookReadCtrl_LuaCommunication>.Instance.CutYeEvent();
            }
        }

        return true;
    }

    /// <summary>
    /// Ends the book. Once PLAY_END is set, PlayCard and Update do nothing until Start is called
    /// again. The mark template, the wait timer and the pages go even if no page was ever active.
    /// </summary>
    public void Stop()
    {
        index = 0;
        bookCurState = 0;
        bookPlayerState = BookPlayerState.PLAY_END;
        if (activeBookCardPlayer != null)
        {
            activeBookCardPlayer.Stop();
            activeBookCardPlayer = null;
        }

        // markGo is this run's template, and Start makes a new one.
        GameObject.Destroy(markGo);
        if (timer != null)
        {
            timer.Stop();
            timer = null;
        }

        if (bookCardPlayers != null)
        {
            for (int i = 0; i < bookCardPlayers.Length; i++)
            {
                if (bookCardPlayers[i] != null && bookCardPlayers[i].gameObject != null)
                {
                    GameObject.Destroy(bookCardPlayers[i].gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Acts only when a page is active. PAUSE makes Update return early, so no loading, advancing
    /// or input is handled until Goon.
    /// </summary>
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
    /// bookCurState is set before PlayCard, which reads it to choose the curl and the page being
    /// left. It stays set even when PlayCard rejects the request.
    /// </summary>
    public void Previous()
    {
        if (IsStart() || BookCurIng)
            return;
        bookCurState = -1;
        PlayCard(index - 1);
    }

    /// <summary>
    /// Blocked on the last page and during a turn. The end of the book is handled by
    /// UpdateCardPlayer instead.
    /// </summary>
    public void Next()
    {
        if (IsEnd() || BookCurIng)
            return;
        bookCurState = 0;
        PlayCard(index + 1);
    }

    /// <summary>
    /// Flips auto-advance, which UpdateCardPlayer reads when a page ends, and asks the Lua
    /// controller to refresh.
    /// </summary>
    public void Auto()
    {
        if (isAuto)
            isAuto = false;
        else
            isAuto = true;
        LuaUtil.CallMethod("AnimBookReadCtrl", "UpdateAuto");
    }

    /// <summary>
    /// The order matters: pages are instantiated first, so PlayCard calls in UpdateCardPlayer can
    /// find them in the same frame.
    /// </summary>
    public void Update()
    {
        if (bookPlayerState == BookPlayerState.PLAY_END
           || bookPlayerState == BookPlayerState.PAUSE)
            return;
        UpdateBookCard();
        UpdateCardPlayer();
        UpdateInput();
    }

    /// <summary>
    /// If any listed key or raw key code is pressed this frame, "OK" goes to the active page and
    /// the press is flagged on the Lua bridge.
    /// </summary>
    private void UpdateInput()
    {
        if (activeBookCardPlayer == null)
            return;
        if (Input.GetKeyDown(KeyCode.Joystick1Button0)
            || Input.GetKeyDown(KeyCode.Joystick1Button1)
            || Input.GetKeyDown(KeyCode.KeypadEnter)
            || Input.GetKeyDown((KeyCode)10)
            || Input.GetKeyDown(KeyCode.Return)
            || Input.GetKeyDown((KeyCode)23)
            || Input.GetKeyDown((KeyCode)66)
            || Input.GetKeyDown((KeyCode)11)
            || Input.GetKeyDown(KeyCode.Joystick2Button0))
        {
            activeBookCardPlayer.OnClick("OK");
            SingetonMono<AnimBookReadCtrl_LuaCommunication>.Instance.SetUserIsEnterOkKey(true);
        }

    }

    /// <summary>
    /// Keeps only index - 1, index and index + 1 instantiated. Example: with index 5 of 10, pages
    /// 4, 5 and 6 are created once they are loaded. Any other live page is destroyed and its prefab
    /// unloaded. New pages start inactive, and PlayCard activates them.
    /// </summary>
    private void UpdateBookCard()
    {
        if (bookCardPlayers == null || rootGo == null)
            return;

        for (int i = 0; i < bookCardPlayers.Length; i++)
        {
            if (i == index - 1 || i == index || i == index + 1)
            {
                if (bookCardPlayers[i] == null)
                {
                    var cardInfo = bookLoader.FindBookCardInfo(i);
                    if (cardInfo == null)
                        continue;
                    // LoadPrefab is called again each frame until the loader reports LOADED with a
                    // prefab.
                    var prefab = cardInfo.LoadPrefab(true);
                    if (cardInfo.State == BookCardState.LOADED && prefab != null)
                    {
                        var newObj = GameObject.Instantiate(prefab);
                        newObj.transform.SetParent(rootGo.transform);
                        newObj.name = prefab.name;
                        newObj.SetActive(false);
                        newObj.transform.localPosition = Vector3.zero;
                        newObj.transform.localScale = Vector3.one;
                        bookCardPlayers[i] = newObj.AddComponent<AnimBookCardPlayer>();

                        // The opening page starts as soon as it exists, without waiting for
                        // UpdateCardPlayer.
                        if (index == 0 && i == 0 && bookPlayerState == BookPlayerState.IDLE)
                            PlayCard(index);
                    }
                }
            }
            else
            {
                if (bookCardPlayers[i] != null)
                {
                    GameObject.Destroy(bookCardPlayers[i].gameObject);
                    var cardInfo = bookLoader.FindBookCardInfo(i);
                    if (cardInfo != null)
                    {
                        cardInfo.UnloadPrefab();
                    }
                }
            }
        }
    }

    /// <summary>
    /// With no active page at index 0, PlayCard(0) is tried every frame. While a wait timer is
    /// pending, these repeat calls return false at once.
    /// </summary>
    private void UpdateCardPlayer()
    {
        if (activeBookCardPlayer == null)
        {
            if (index == 0)
            {
                PlayCard(index);
            }
            return;
        }

        // Once the active page has ended, this branch runs every frame. On the last page while
        // PLAYING, the book stops and the end screen opens. Otherwise, in auto mode, Next runs.
        // Its repeat calls are turned away by BookCurIng during the turn, or by the wait timer
        // while the page loads.
        if (activeBookCardPlayer.GetCardPlayerState() == BookCardPlayer.CardPlayerState.PLAY_END)
        {
            if (IsEnd() && bookPlayerState == BookPlayerState.PLAYING)
            {//播放结束
                Stop();
                LuaUtil.CallMethod("AnimBookReadCtrl", "CloseLoadWait");
                LuaUtil.CallMethod("BookReadEndCtrl", "Open", bookId);
            }
            else
            {
                if (isAuto)
                    Next();
            }
        }
    }

    /// <summary>
    /// True at page 0 or below. Previous uses it to refuse going back.
    /// </summary>
    public bool IsStart()
    {
        if (index <= 0)
            return true;
        return false;
    }

    /// <summary>
    /// True only on the last page, for example index 9 when totalNum is 10.
    /// </summary>
    public bool IsEnd()
    {
        if (index + 1 == totalNum)
            return true;
        return false;
    }

    public int GetIndex()
    {
        return index;
    }

    public bool IsAuto()
    {
        return isAuto;
    }

    public BookPlayerState GetBookPlayerState()
    {
        return bookPlayerState;
    }
}
