/*
 * Wraps PlayerPrefs storage for the reader: per-book read counts kept as one JSON array, the last
 * book read, per-book progress under a key per book, a history record, an operation version and an
 * eye-protection flag. JSON goes through Unity's JsonUtility, which is why the nested classes are
 * marked Serializable and hold public fields. Most setters call PlayerPrefs.Save straight away;
 * SetBookReadNumber does not, so its write waits for the next save.
 */
using UnityEngine;

public class SerializeHelper :Singleton<SerializeHelper>{

    /// <summary>
    /// Prefix for per-book progress keys, e.g. book 12 is stored under "book.12".
    /// </summary>
    const string SERIALIZE_BOOK = "book.";
    const string SERIALIZE_OPERATE_VERSION = "operate.version";
    const string SERIALIZE_OLD_OPERATE_VERSION = "old.operate.version";
    const string SERIALIZE_PROTECT_COLOR = "serialize.protect.color";
    const string SERIALIZE_HISTROYBOOKDATA = "HistroyReadBookData";
    const string SERIALIZE_LASTTIMEREADBOOK = "lastTimeReadBook";
    const string SERIALIZE_BOOKREADNUMBER = "bookReadNumber";
    
    /// <summary>
    /// 获取书本阅读次数
    /// </summary>
    public BookReadNumberData GetBookReadNumber()
    {
        // With no stored record an empty set is returned, not null.
        if (!PlayerPrefs.HasKey(SERIALIZE_BOOKREADNUMBER))
            return new BookReadNumberData();
        return JsonUtility.FromJson<BookReadNumberData>(PlayerPrefs.GetString(SERIALIZE_BOOKREADNUMBER));
    }

    /// <summary>
    /// 设置书本阅读次数
    /// </summary>
    /// <param name="bookId"></param>
    public void SetBookReadNumber(int bookId)
    {
        // The whole record is read, changed in memory and written back as one JSON string.
        BookReadNumberData _bookReadNumberData = PlayerPrefs.HasKey(SERIALIZE_BOOKREADNUMBER) ?
            JsonUtility.FromJson<BookReadNumberData>(PlayerPrefs.GetString(SERIALIZE_BOOKREADNUMBER)) : new BookReadNumberData();
        BookReadNumberInfo _bookReadNumberInfo = null;

        // Linear search by bookID; the first match gets its count raised.
        for (int i = 0; i < _bookReadNumberData.bookReadData.Length; i++)
        {
            if (_bookReadNumberData.bookReadData[i].bookID == bookId)
            {
                _bookReadNumberInfo = _bookReadNumberData.bookReadData[i];
                break;
            }
        }

        if (_bookReadNumberInfo != null)
        {
            _bookReadNumberInfo.readCount++;
        }
        else
        {
            // Arrays cannot grow, so a copy one longer is built: e.g. entries [3:5, 7:1] plus new
            // book 9 give [3:5, 7:1, 9:1].
            BookReadNumberInfo[] _grownBookReadData = new BookReadNumberInfo[_bookReadNumberData.bookReadData.Length + 1];
            _bookReadNumberData.bookReadData.CopyTo(_grownBookReadData, 0);
            _grownBookReadData[_grownBookReadData.Length - 1] = new BookReadNumberInfo(bookId, 1);
            _bookReadNumberData.bookReadData = _grownBookReadData;
        }
        PlayerPrefs.SetString(SERIALIZE_BOOKREADNUMBER, JsonUtility.ToJson(_bookReadNumberData));
    }

    [System.Serializable]
    public class BookReadNumberData
    {
        /// <summary>
        /// Starts empty so a fresh record has Length 0 rather than null and the search loop can run
        /// on it.
        /// </summary>
        public BookReadNumberInfo[] bookReadData = new BookReadNumberInfo[0];
    }
    [System.Serializable]
    public class BookReadNumberInfo
    {
        public int bookID = 0;
        public int readCount = 0;

        public BookReadNumberInfo(int bookID, int readCount)
        {
            this.bookID = bookID;
            this.readCount = readCount;
        }
    }

    /// <summary>
    /// 获取上一次阅读的书本
    /// </summary>
    public int LastTimeReadBook
    {
        get
        {
            // Returns 0 when nothing is stored, so 0 also stands for no last book.
            if (!PlayerPrefs.HasKey(SERIALIZE_LASTTIMEREADBOOK))
                return 0;
            return PlayerPrefs.GetInt(SERIALIZE_LASTTIMEREADBOOK);
        }
        set
        {
            PlayerPrefs.SetInt(SERIALIZE_LASTTIMEREADBOOK,value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 设置书的阅读进度
    /// </summary>
    /// <param name="bookId"></param>
    /// <param name="percent"></param>
    public void SetBookReaded(int bookId,int percent)
    {
        PlayerPrefs.SetInt(SERIALIZE_BOOK + bookId, percent);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 获取书的阅读进度
    /// </summary>
    /// <param name="bookId"></param>
    /// <returns></returns>
    public int GetBookReaded( int bookId )
    {
        // Reading a missing key first stores 0 and saves, so every queried book ends up with a
        // stored entry.
        string _key = SERIALIZE_BOOK + bookId;
        if(!PlayerPrefs.HasKey(_key))
        {
            SetBookReaded(bookId, 0);
        }

        return PlayerPrefs.GetInt(_key);
    }

    /// <summary>
    /// 历史阅读的数据包
    /// </summary>
    [System.Serializable]
    public class HistroyReadBookData
    {
        public int[] bookIds;
        public int readBookCount;
        public int readCount;
        public int over;
    }

    /// <summary>
    /// 存储历史阅读的书本数据
    /// </summary>
    /// <param name="bookIds">书本ID</param>
    /// <param name="bookCount">没阅读过的书本数量</param>
    /// <param name="readCount">历史阅读的书本数量</param>
    /// <param name="over">下一次开始随机阅读的进度</param>
    public void SetHistroyReadBookData( int[] bookIds,int bookCount,int readCount,int over )
    {
        HistroyReadBookData _historyReadBook = new HistroyReadBookData();
        _historyReadBook.bookIds = bookIds;
        // The bookCount argument is stored in readBookCount; the field and parameter names differ.
        _historyReadBook.readBookCount = bookCount;
        _historyReadBook.readCount = readCount;
        _historyReadBook.over = over;
        
        PlayerPrefs.SetString(SERIALIZE_HISTROYBOOKDATA, JsonUtility.ToJson(_historyReadBook));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 获取历史阅读存储的书本数据
    /// </summary>
    public HistroyReadBookData GetHistroyReadBookData()
    {
        // Returns null when nothing was stored, unlike GetBookReadNumber, so callers must check.
        HistroyReadBookData _historyReadBook = null;
        if( PlayerPrefs.HasKey(SERIALIZE_HISTROYBOOKDATA))
        {
            _historyReadBook = JsonUtility.FromJson<HistroyReadBookData>(PlayerPrefs.GetString(SERIALIZE_HISTROYBOOKDATA));
        }

        return _historyReadBook;
    }

    public string GetResLoadUrl()
    {
        return "http://restbucket.test.example/Packet/OpelBook2.1/Package/Android/";
    }

    public int GetOperateVersion()
    {
        // -1 marks that no version was stored, keeping it distinct from version 0.
        if (!PlayerPrefs.HasKey(SERIALIZE_OPERATE_VERSION))
        {
            return -1;
        }
        return PlayerPrefs.GetInt(SERIALIZE_OPERATE_VERSION);
    }

    public void SetOperateVersion( int version )
    {
        PlayerPrefs.SetInt(SERIALIZE_OPERATE_VERSION, version);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 是否进入护眼模式
    /// </summary>
    /// <returns></returns>
    public bool IsProtectColor()
    {
        if (!PlayerPrefs.HasKey(SERIALIZE_PROTECT_COLOR))
        {
            return false;
        }
        // Any nonzero stored value counts as on.
        int _isProtect = PlayerPrefs.GetInt(SERIALIZE_PROTECT_COLOR);
        if (_isProtect == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 设置是否护眼
    /// </summary>
    /// <param name="isProtectColor"></param>
    public void SetProtectColor( bool isProtectColor )
    {
        if (isProtectColor)
        {
            // Stored as 1 or 0, since PlayerPrefs has no bool type.
            PlayerPrefs.SetInt(SERIALIZE_PROTECT_COLOR, 1);
        }
        else
        {
            PlayerPrefs.SetInt(SERIALIZE_PROTECT_COLOR, 0);
        }

        PlayerPrefs.Save();
    }
}
