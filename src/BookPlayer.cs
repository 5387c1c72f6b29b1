/*
 * Plays a narrated book one page at a time under a UI root, using plain BookCardPlayer pages.
 * Start resets paging and asks a BookLoader for the pages. Update runs each frame: it keeps the
 * pages near the current index instantiated, advances when the active page ends in auto mode, and
 * forwards confirm keys. PlayCard is the one path that shows a page: it waits with a polling timer
 * for a page that is not ready, and plays a curl animation on a cloned template before every turn
 * after the opening page. BookCurIng locks paging during a turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class BookPlayer
{
    private const float SPAN_X = 1920;

	public enum BookPlayerState
	{
		IDLE,
		PLAYING,
		PAUSE,
		PLAY_END
	}

	private   GameObject rootGo;
	private int bookId;
	private bool isAuto;
	private int totalNum;
	/// <summary>
	/// Current page, 0-based. UpdateBookCard keeps the pages from index - 1 to index + 1 alive.
	/// </summary>
	private int index;
	/// <summary>
	/// One slot per page, null until the page is instantiated. Unity reports a destroyed page as
	/// null, so a slot can be filled again later.
	/// </summary>
	private BookCardPlayer[] bookCardPlayers;
    private BookCardPlayer activeBookCardPlayer;

	private BookLoader bookLoader;
	private BookPlayerState bookPlayerState;
	/// <summary>
	/// Pending load-wait poll. PlayCard rejects every request while it is set.
	/// </summary>
	private Timer timer;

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

    private GameObject Clone_BookCurLeft;
    private GameObject Clone_BookCurRight;
    private GameObject Clone_tempTarget;

    private bool m_bookCurIng = false;
    /// <summary>
    /// Set by Previous (-1) and Next (0) before PlayCard reads it. With 0, PlayCard uses the right
    /// curl and the page at index - 1 is left behind. With -1, it uses the left curl and the page
    /// at index + 1.
    /// </summary>
    private int bookCurState = 0;//-1左，0右

    public void Start(GameObject rootGo, int bookId, int totalNum)
    {
        this.rootGo = rootGo;
        this.bookId = bookId;
        this.totalNum = totalNum;
        index = 0;
        isAuto = true;

        bookPlayerState = BookPlayerState.IDLE;

        // Fresh slots for this run. Pages from an earlier run were destroyed by Stop.
        bookCardPlayers = new BookCardPlayer[totalNum];
        if (bookLoader == null)
            bookLoader = new BookLoader();
        else if (bookLoader.BookId != bookId)
        {
            bookLoader.Clear();
            bookLoader = new BookLoader();
        }

        Clone_BookCurLeft =  GameObject.Find("UICanvas/BookReadPage/BookCurLeft"); ;
        Clone_BookCurRight = GameObject.Find("UICanvas/BookReadPage/BookCurRight");
 
        // Loading finishes later. UpdateBookCard instantiates each page once the loader reports it
        // LOADED.
        bookLoader.LoadBook(bookId, totalNum);
        LuaUtil.CallMethod("BookReadCtrl", "UpdateCard");
    }

    /// <summary>
    /// Returns true only when the page starts now. It returns false for an out-of-range index, a
    /// wait already pending, a stopped book, or a page not yet instantiated. In that last case the
    /// timer callback plays the page once its slot is filled.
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
            if (ctrl != null && ctrl.Name == "BookRead")
            {
                 LuaUtil.CallMethod("BookReadCtrl", "ShowLoadWait");
            }

            var cardInfo = bookLoader.FindBookCardInfo(index);
            if (cardInfo != null)
            {
                // Pages never loaded, or whose load failed, are requested again before waiting.
                if (cardInfo.State == BookCardState.LOAD_FAIL || cardInfo.State == BookCardState.NOT_LOAD)
                {
                    bookLoader.LoadBookPage(index);
                }
            }
            // The callback requests again only a page still in NOT_LOAD, and finishes once
            // UpdateBookCard has filled the slot.
            timer = new Timer(false, 0.5f);
            timer.AddListener((_, _) =>
            {
                if (cardInfo != null && cardInfo.State == BookCardState.NOT_LOAD)
                    bookLoader.LoadBookPage(index);
                if (bookCardPlayers[index] != null)
                {
                    LuaUtil.CallMethod("BookReadCtrl", "CloseLoadWait");
                    timer.Stop();
                    // timer must be null before the recursive call, or PlayCard would reject it.
                    timer = null;
                    PlayCard(index);
                }
            });
            timer.Start();

            return false;
        }

        LuaUtil.CallMethod("BookReadCtrl", "CloseLoadWait");

        if (activeBookCardPlayer != null)
        {
            activeBookCardPlayer.Stop();
        }

        // index moves now. On a turn, the new page starts playing only when the curl completes.
        this.index = index;
        activeBookCardPlayer = bookCardPlayers[this.index];

        // Only the first page of a run, reached with bookCurState 0, skips the curl. Example: Next
        // from page 4 runs the right curl with page 4 as the old page and page 5 as the new one.
        if (this.index > 0 || bookCurState!= 0)
        {
            BookCurIng = true;
            Clone_tempTarget = GameObject.Instantiate(bookCurState == 0 ? Clone_BookCurRight : Clone_BookCurLeft);
            Clone_tempTarget.transform.SetParent(rootGo.transform);
            Clone_tempTarget.transform.localPosition = Vector3.zero;
            Clone_tempTarget.transform.localScale = Vector3.one;
            Clone_tempTarget.SetActive(true);

            GameObject oldObj = bookCardPlayers[bookCurState==0 ? this.index - 1 : this.index+1].gameObject;
            oldObj.transform.SetParent(Clone_tempTarget.transform);
            // As first sibling, the old page is drawn beneath the curl's other children.
            oldObj.GetComponent<RectTransform>().SetAsFirstSibling();
            
            GameObject newObj = bookCardPlayers[this.index].gameObject;
            // The new page sits in the curl's new_bg slot, so the animation reveals it.
            newObj.transform.SetParent(Clone_tempTarget.transform.FindChild("mask/parent/new_bg"));
            newObj.SetActive(true);

            SingetonMono<BookReadCtrl_LuaCommunication>.Instance.SetDeepLocalNoMoveTarget(newObj);

            Animator anim = Clone_tempTarget.GetComponent<Animator>();
            var animName = bookCurState == 0 ? "BookCur_Right" : "BookCur_Left";
            anim.Play(animName);
            float frameTime = 0;
            // Checks the curl about once a frame. frameTime sums the times the callback receives.
            Timer animTimer = new Timer(false, Time.deltaTime);
            animTimer.AddListener((_, time) =>
            {
                frameTime += time;

                // If the curl clone is destroyed or the book stopped mid-turn, the turn is dropped,
                // the clone goes and BookCurIng is cleared so paging is not locked.
                if (anim == null || bookPlayerState == BookPlayerState.PLAY_END)
                {
                    GameObject.Destroy(Clone_tempTarget);
                    BookCurIng = false;
                    animTimer.Stop();
                    animTimer = null;
                    return;
                }
                // Reads as (the curl state is active and normalizedTime >= 0.9) or (summed time >=
                // the state's length). Example: a 0.5 s curl ends at about 0.45 s, or at 0.5 s of
                // summed time if the state name never matches.
                if (anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer." + animName) && anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f || (frameTime >= anim.GetCurrentAnimatorStateInfo(0).length))
                {
                    if (oldObj != null)
                    {
                        oldObj.transform.SetParent(rootGo.transform);
                        oldObj.transform.localPosition = Vector3.zero;
                        oldObj.transform.localEulerAngles = Vector3.zero;
                        oldObj.SetActive(false);
                    }
                    SingetonMono<BookReadCtrl_LuaCommunication>.Instance.SetDeepLocalNoMoveTarget(null);
                    newObj.transform.SetParent(rootGo.transform);
                    newObj.transform.localPosition = Vector3.zero;
                    newObj.transform.localEulerAngles = Vector3.zero;

                    // PLAYING is set only once the turn completes. UpdateCardPlayer needs it to
                    // detect the end of the book.
                    bookPlayerState = BookPlayerState.PLAYING;

                    activeBookCardPlayer.Play(bookId.ToString(), this.index);

                    GameObject.Destroy(Clone_tempTarget);
                    // The lock is cleared in the same tick the new page starts, so Previous and
                    // Next work again at once.
                    BookCurIng = false;
                    LuaUtil.CallMethod("BookReadCtrl", "UpdateCard");
                    animTimer.Stop();
                    animTimer = null;
                }
            });
            animTimer.Start();
        }
        else
        {
            // First page of a run: it is shown and started directly, without a curl and without
            // setting BookCurIng.
            bookPlayerState = BookPlayerState.PLAYING;

            activeBookCardPlayer.gameObject.SetActive(true);
            activeBookCardPlayer.Play(bookId.ToString(), this.index);

            LuaUtil.CallMethod("BookReadCtrl", "UpdateCard");
        }

        return true;
    }

    /// <summary>
    /// Resets paging and sets PLAY_END, which blocks PlayCard and Update until the next Start. The
    /// wait timer and the pages go even if no page is active yet.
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
    /// Acts only when a page is active. PAUSE makes Update return early until Goon.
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
    /// The direction is set before PlayCard reads it. It stays set even if PlayCard rejects the
    /// call.
    /// </summary>
    public void Previous()
    {
        if (IsStart() || BookCurIng)
            return;
        bookCurState = -1;
        PlayCard(index -1);
    }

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
		if ( isAuto)
			isAuto = false;
		else
			isAuto = true;
        LuaUtil.CallMethod("BookReadCtrl", "UpdateAuto");
	}

	/// <summary>
	/// Pages are instantiated before UpdateCardPlayer runs, so its PlayCard calls can find them in
	/// the same frame.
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
	/// If any listed key or raw key code is pressed this frame, "OK" is sent to the active page.
	/// </summary>
	private void UpdateInput()
	{
		if (activeBookCardPlayer == null)
			return;
		if (Input.GetKeyDown(KeyCode.Joystick1Button0) 
			|| Input.GetKeyDown(KeyCode.Joystick1Button1)
			||Input.GetKeyDown(KeyCode.KeypadEnter)
			|| Input.GetKeyDown((KeyCode)10)
			|| Input.GetKeyDown(KeyCode.Return)
			|| Input.GetKeyDown((KeyCode)23)
			|| Input.GetKeyDown((KeyCode)66)
			|| Input.GetKeyDown((KeyCode)11) 
			|| Input.GetKeyDown(KeyCode.Joystick2Button0))
		{
			activeBookCardPlayer.OnClick("OK");
		}

	}

	/// <summary>
	/// Keeps three pages alive around index. Example: at index 0, pages 0 and 1 are created once
	/// loaded. Moving to index 3 destroys page 1 and unloads its prefab. New pages start inactive
	/// until PlayCard shows them.
	/// </summary>
	private void UpdateBookCard()
	{
        if (bookCardPlayers == null || rootGo == null)
            return;

		for (int i = 0; i < bookCardPlayers.Length; i++)
		{
			if (i == index-1 || i == index || i == index+1)
			{
				if (bookCardPlayers[i] == null)
				{
					var cardInfo = bookLoader.FindBookCardInfo(i);
					if (cardInfo == null)
						continue;
					var prefab = cardInfo.LoadPrefab(true);
					if (cardInfo.State == BookCardState.LOADED && prefab != null)
					{
						var newObj = GameObject.Instantiate(prefab);
						newObj.transform.SetParent(rootGo.transform);
						newObj.name = prefab.name;
						newObj.SetActive(false);
						newObj.transform.localPosition = Vector3.zero;
						newObj.transform.localScale = Vector3.one;
						bookCardPlayers[i] = newObj.AddComponent<BookCardPlayer>();

                        // The opening page starts as soon as it is created, while the book is
                        // still IDLE.
                        if (index == 0 && i == 0 && bookPlayerState== BookPlayerState.IDLE)   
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
	/// At index 0 with no active page, PlayCard(0) is tried each frame. A pending wait timer turns
	/// the repeat calls away.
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

		// While the active page is ended, this branch runs every frame. On the last page while
		// PLAYING, the book stops and the end screen opens. Otherwise, auto mode calls Next, and
		// its repeat calls are blocked by BookCurIng or by the wait timer.
		if (activeBookCardPlayer.GetCardPlayerState() == BookCardPlayer.CardPlayerState.PLAY_END)
		{
			if (IsEnd() && bookPlayerState == BookPlayerState.PLAYING)
			{//播放结束
				Stop();
                LuaUtil.CallMethod("BookReadCtrl", "CloseLoadWait");
				LuaUtil.CallMethod("BookReadEndCtrl", "Open", bookId);
            }
			else
			{
				if (isAuto)
					Next();
			}
		}
	}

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
		if (index+1 == totalNum)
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
