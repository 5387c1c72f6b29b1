/*
 * Fetches an operations layout and a recommendation ranking from the server, downloads their
 * images to disk, and stores the result in PlayerPrefs for later reads. OperateLoader runs these
 * as stages in SendOperateBooks: request and parse the JSON, download queued images one at a time,
 * write them to files, then save entries and ranking before the version number. The end of each
 * stage is recorded in state, so calling SendOperateBooks again resumes from the last finished
 * stage instead of fetching again. OperateLocalLoader reads the saved entries back, falls back to
 * ten built-in entries when nothing is stored, and loads a texture for each image path into a
 * lookup list.
 */
using System;
using System.Collections.Generic;
using PelreZa.HttpNetWork;
using UnityEngine;

public class OperateLoader
{
    /// <summary>
    /// Only LOAD_DATA_END, LOAD_IMG_END and SAVE_LOCAL_END make SendOperateBooks resume. Every
    /// other value, LOAD_COMPLETE included, starts a new request.
    /// </summary>
    public enum OperateState
    {
        NONE,
        LOAD_DATA_END,
        LOAD_IMG,
        LOAD_IMG_END,
        SAVE_LOCAL_END,
        LOAD_COMPLETE,
    }

    /// <summary>
    /// Replaced on each SendOperateBooks call. It is invoked with false when the server version
    /// equals the stored one, and with true once SaveData finishes.
    /// </summary>
    private Action<bool> onCallback;

    /// <summary>
    /// Starts as the stored version and is overwritten by the server's version once the data
    /// differs. It is written back only in SaveData.
    /// </summary>
    private int version;

    private OperateState state;

    private List<OperateInfo> operateInfos;
    /// <summary>
    /// Every image to download, in the order entries were parsed. LoadImgInfos, IsAllLoaded,
    /// SaveLocal and FindPathByUrl all walk this list.
    /// </summary>
    private List<ImgInfo> imgInfos = new List<ImgInfo>();
    /// <summary>
    /// Replaced only when subdata parses fully with at least one row. Otherwise SaveData stores the
    /// earlier value, which starts out empty.
    /// </summary>
    private RecommendData recommendData = new RecommendData();

    /// <summary>
    /// 运营文件前缀
    /// </summary>
    static string PREFIX = "operate_";

    public void SendOperateBooks(Action<bool> onCallback)
    {
        this.onCallback = onCallback;

        // Restarting from index 0 is enough because LoadImgInfos skips images whose state is no
        // longer NOT_LOAD.
        if (state == OperateState.LOAD_DATA_END)
        {
            imgLoadIndex = 0;
            LoadImgInfos(imgLoadIndex);
            return;
        }
        if (state == OperateState.LOAD_IMG_END)
        {
            SaveLocal();
            return;
        }
        if (state == OperateState.SAVE_LOCAL_END)
        {
            SaveData();
            return;
        }
        // A fresh request leaves state at NONE until parsing succeeds, so an unchanged or rejected
        // fetch is repeated in full on the next call.
        state = OperateState.NONE;

        version = Singleton<SerializeHelper>.Instance.GetOperateVersion();

        // The stored version goes in the query, e.g. ".../game/opelbook_books/?version=5".
        HttpRequest httpRequest = new HttpRequest(
            OpelBookContext.AppUrl + "/game/opelbook_books/?version=" + version,
            0,
            httpresultdata =>
            {
                //请求成功
                if (httpresultdata.Response.ResponseCode == 200)
                {
                    //服务器解析对象
                    List<OperateInfo> serverOperateInfos = new List<OperateInfo>();

                    //2、对json结果进行解析
                    var json = LitJson.JsonMapper.ToObject(httpresultdata.Response.Content);
                    // A non-zero code skips parsing and returns with state left at NONE, so the
                    // next call starts over.
                    if (int.Parse(json["code"].ToString()) == 0)
                    {
                        //版本号对比
                        int serverVersion = JsonDataUtil.JsonData2Int(json["version"]);
                        // Unchanged data reports false and saves nothing, and state stays NONE.
                        if (serverVersion == version)
                        {
                            if (this.onCallback != null)
                            {
                                this.onCallback(false);
                            }
                            return;
                        }
                        version = serverVersion;
                        string writePath = Singleton<Utils.FilePathMgr>.Instance.WritePath + "/" + PREFIX;
                        //解析推荐位前5个书排行(如果服务器没有，会报错，则前端不更新)
                        try
                        {
                            var serverTop5Books = json["subdata"];
                            if (serverTop5Books != null && serverTop5Books.Count > 0)
                            {
                                // Rows are collected in a separate object, so a failure partway
                                // through leaves recommendData untouched.
                                RecommendData tempData = new RecommendData();
                                for (int i = 0; i < json["subdata"].Count; i++)
                                {
                                    var element = json["subdata"][i];
                                    // Each row needs category, type, bookid and order. A value
                                    // that int.Parse cannot read throws and drops the whole
                                    // ranking update.
                                    RecommendInfo info = new RecommendInfo(
                                        int.Parse(element["category"].ToString()),
                                        int.Parse(element["type"].ToString()),
                                        int.Parse(element["bookid"].ToString()),
                                        int.Parse(element["order"].ToString()));
                                    tempData.recommendInfos.Add(info);
                                    Debug.LogError(json["subdata"][i].ToJson());
                                }
                                recommendData = tempData;
                            }
                        }
                        catch (Exception)
                        {
                            Debug.Log("运营推荐位排行不存在");
                        }

                        //解析推荐位数据(如果服务器没有，会报错，则前端不更新)
                        try
                        {
                            var serverOperateData = json["data"];
                            // Unlike the ranking, entries are appended before their fields are
                            // filled. An exception partway keeps the entries already added, the
                            // last one possibly half filled, along with the images they queued.
                            if (serverOperateData != null && serverOperateData.Count > 0)
                            {
                                for (int i = 0; i < serverOperateData.Count; i++)
                                {
                                    if (serverOperateData[i] != null)
                                    {
                                        OperateInfo data = new OperateInfo();
                                        serverOperateInfos.Add(data);

                                        //排序索引
                                        data.Order = JsonDataUtil.JsonData2Int(serverOperateData[i]["order"]);
                                        data.Type = JsonDataUtil.JsonData2Int(serverOperateData[i]["type"]);
                                        data.Someid = JsonDataUtil.JsonData2Int(serverOperateData[i]["someid"]);
                                        data.Desc = JsonDataUtil.JsonData2Str(serverOperateData[i]["desc"]);
                                        //图片
                                        data.Icon = JsonDataUtil.JsonData2Str(serverOperateData[i]["icon"]);
                                        data.IconPath = writePath + data.Order + "_icon.png";
                                        imgInfos.Add(new ImgInfo(data.Icon, data.IconPath));

                                        // SP_BOOK entries have only an icon; background,
                                        // selected image and books stay unset.
                                        if (data.Type == (int)OperateInfo.OperateType.SP_BOOK)
                                        {
                                            continue;
                                        }

                                        data.BgImg = JsonDataUtil.JsonData2Str(serverOperateData[i]["bgimg"]);
                                        data.BgImgPath = writePath + data.Order + "_bgimg.png";
                                        data.SelectImg = JsonDataUtil.JsonData2Str(serverOperateData[i]["selectimg"]);
                                        data.SelectImgPath = writePath + data.Order + "_selectimg.png";
                                        imgInfos.Add(new ImgInfo(data.BgImg, data.BgImgPath));
                                        imgInfos.Add(new ImgInfo(data.SelectImg, data.SelectImgPath));

                                        //解析书籍
                                        data.BookInfos = new List<OperateBookInfo>();
                                        var books = serverOperateData[i]["books"];
                                        if (books != null)
                                        {
                                            LitJson.JsonData pos = null;
                                            LitJson.JsonData nav = null;
                                            for (int j = 0; j < books.Count; j++)
                                            {
                                                if (books[j] != null)
                                                {

                                                    OperateBookInfo bookInfo = new OperateBookInfo();
                                                    bookInfo.BookId = JsonDataUtil.JsonData2Int(books[j]["bookid"]);

                                                    bookInfo.Img = JsonDataUtil.JsonData2Str(books[j]["img"]);
                                                    // j is the position in the JSON array, so a null
                                                    // book leaves a gap in the file numbering.
                                                    bookInfo.ImgPath = writePath + data.Order + "_img_" + j + ".png";
                                                    imgInfos.Add(new ImgInfo(bookInfo.Img, bookInfo.ImgPath));

                                                    pos = books[j]["pos"];
                                                    // Positions and nav values are copied only when
                                                    // exactly four are given. Otherwise the book keeps
                                                    // its arrays as constructed.
                                                    if (pos != null && pos.Count == 4)
                                                    {
                                                        for (int k = 0; k < pos.Count; k++)
                                                        {
                                                            bookInfo.Poss[k] = JsonDataUtil.JsonData2Float(pos[k]);
                                                        }
                                                    }
                                                    nav = books[j]["nav"];
                                                    if (nav != null && nav.Count == 4)
                                                    {
                                                        for (int k = 0; k < nav.Count; k++)
                                                        {
                                                            bookInfo.Navs[k] = JsonDataUtil.JsonData2Int(nav[k]);
                                                        }
                                                    }

                                                    data.BookInfos.Add(bookInfo);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            Debug.Log("运营推荐位数据不存在");
                        }
                    }
                    else
                        return;
                    // Reached on a 200 response with code 0; other answers never call the
                    // callback.
                    state = OperateState.LOAD_DATA_END;

                    //操作待加载的列表
                    operateInfos = serverOperateInfos;
                    imgLoadIndex = 0;
                    // If nothing in imgInfos is NOT_LOAD with a URL, no download starts and the
                    // pipeline stops here with state at LOAD_DATA_END.
                    LoadImgInfos(imgLoadIndex);
                }
            },
            true);
        httpRequest.DoProcess();
    }

    /// <summary>
    /// The position LoadImgInfos scans from next. It moves past each entry as soon as that entry is
    /// examined, so a completion resumes after it.
    /// </summary>
    int imgLoadIndex;
    /// <summary>
    /// Starts the download of the next image still in NOT_LOAD, and continues from its completion
    /// callback instead of recursing over the list. The index argument goes unused; the
    /// imgLoadIndex field drives it.
    /// </summary>
    void LoadImgInfos(int index)
    {
        if (imgInfos == null)
        {
            return;
        }

        //C#的循环递归可能会导致栈溢出
        for (int i = imgLoadIndex; i < imgInfos.Count; i++)
        {
            // Trace with three images where the second has no URL: the first call starts image 0
            // and sets the index to 1. Its completion skips image 1 (index 2) and starts image 2
            // (index 3). That completion finds all loaded and calls SaveLocal.
            imgLoadIndex = i + 1;
            if (imgInfos[i] != null && !string.IsNullOrEmpty(imgInfos[i].Url) && imgInfos[i].State == ImgInfo.ImgState.NOT_LOAD)
            {
                imgLoadIndex = i + 1;
                // isDone is not read. A failed image keeps IsAllLoaded false and the scan moves
                // on. Once the scan reaches the end with nothing to start, the chain stops, and
                // state stays LOAD_DATA_END so the next SendOperateBooks call rescans from 0.
                imgInfos[i].Load(isDone =>
                {
                    if (IsAllLoaded())
                    {
                        // Set before SaveLocal, so a write error leaves the next call resuming at
                        // SaveLocal.
                        state = OperateState.LOAD_IMG_END;
                        SaveLocal();
                    }
                    else
                    {
                        LoadImgInfos(imgLoadIndex);
                    }
                });
                break;
            }
        }
    }

    /// <summary>
    /// An empty list reports false, so a layout with no images never goes on to SaveLocal. Entries
    /// with no address are never downloaded and do not count.
    /// </summary>
    bool IsAllLoaded()
    {
        if (imgInfos == null || imgInfos.Count <= 0)
        {
            return false;
        }

        bool isAllLoaded = true;
        for (int i = 0; i < imgInfos.Count; i++)
        {
            if (imgInfos[i] != null && !string.IsNullOrEmpty(imgInfos[i].Url) && imgInfos[i].State != ImgInfo.ImgState.LOADED)
            {
                isAllLoaded = false;
                break;
            }
        }

        return isAllLoaded;
    }

    /// <summary>
    /// Writes each downloaded buffer to its path, replacing any existing file. Entries without a
    /// path or a buffer are skipped.
    /// </summary>
    void SaveLocal()
    {
        if (imgInfos == null || imgInfos.Count == 0)
        {
            return;
        }

        for (int i = 0; i < imgInfos.Count; i++)
        {
            if (string.IsNullOrEmpty(imgInfos[i].Path) || imgInfos[i].Buff == null)
            {
                continue;
            }
            System.IO.File.WriteAllBytes(imgInfos[i].Path, imgInfos[i].Buff);
        }

        // Recorded before SaveData, so an error there makes the next call repeat only SaveData.
        state = OperateState.SAVE_LOCAL_END;
        SaveData();
    }

    /// <summary>
    /// If this stops after the PlayerPrefs records but before the version is stored, the next
    /// request still sends the old version and the server data is fetched again.
    /// </summary>
    void SaveData()
    {
        OperateLocalLoader.SetOperateInfo(operateInfos);
        OperateLocalLoader.SaveRecommendInfos(recommendData);

        //先存local，再存serialized
        Singleton<SerializeHelper>.Instance.SetOperateVersion(version);

        state = OperateState.LOAD_COMPLETE;

        if (onCallback != null)
        {
            onCallback(true);
        }
    }

    /// <summary>
    /// Returns the local path of the first entry whose URL matches exactly, or null when none
    /// matches.
    /// </summary>
    public string FindPathByUrl(string url)
    {
        if (imgInfos == null || string.IsNullOrEmpty(url))
        {
            return null;
        }

        string path = null;
        for (int i = 0; i < imgInfos.Count; i++)
        {
            if (imgInfos[i] != null && imgInfos[i].Url == url)
            {
                path = imgInfos[i].Path;
                break;
            }
        }
        return path;
    }
}


/// <summary>
/// JsonUtility-serializable saved form of a book. Img holds the local file path rather than the
/// download URL.
/// </summary>
[System.Serializable]
public class OperateLocalBookInfo
{
    public int BookId;
    public string Img;
    public float[] Poss = new float[4];
    public int[] Navs = new int[4];
}

/// <summary>
/// Saved form of one entry. After SetOperateInfo the image fields hold local file paths. In the
/// built-in defaults, Icon holds a resource path.
/// </summary>
[System.Serializable]
public class OperateLocalInfo
{
    //1Banner排序 2VIP展示 3二级页推荐 4推荐三个大图
    public int Order;
    public int Type;

    //跳转逻辑
    public int Someid;
    //文案
    public string Desc;

    //图标
    public string Icon;
    //推荐位背景
    public string BgImg;
    //推荐位选中背景
    public string SelectImg;

    //书籍列表
    public List<OperateLocalBookInfo> BookInfos = new List<OperateLocalBookInfo>();
}

/// <summary>
/// Pairs an image path, kept in the field named Url, with the texture LoadImg made from it.
/// FindTex2D looks entries up by that string.
/// </summary>
public class ImgLocalInfo
{
    public string Url;
    public Texture2D Tex2D;

    public ImgLocalInfo(string url)
    {
        Url = url;
    }
}


/// <summary>
/// Wrapper object, because JsonUtility serializes objects rather than a bare top-level list.
/// </summary>
public class OperateJsonInfo
{
    public List<OperateLocalInfo> OperateInfos;
}

public class OperateLocalLoader
{
    /// <summary>
    /// Read from SerializeHelper on each load. LoadImg uses it to choose between resource loading
    /// and file reading.
    /// </summary>
    private int version;
    private List<OperateLocalInfo> operateInfos;
    private List<ImgLocalInfo> imgInfos = new List<ImgLocalInfo>();

    /// <summary>
    /// PlayerPrefs keys shared by the static save methods and the instance readers.
    /// </summary>
    static string OPERATE_INFOS = "OperateLoader.OperateInfos";
    static string OPERATE_RECOMMEND = "OperateLoader.RecommendInfos";

    public void Load()
    {
        LoadData();
    }

    
    /// <summary>
    /// Images are gathered in the same order and with the same SP_BOOK rule as the downloader,
    /// then loaded synchronously.
    /// </summary>
    void LoadData()
    {
        version = Singleton<SerializeHelper>.Instance.GetOperateVersion();
        // Returns the stored list, or the defaults when the key is absent. It is null only when
        // the stored JSON yields no list, and then the previously loaded data is kept.
        var operateInfos = GetOperateInfo();
        if (operateInfos == null)
        {
            return;
        }

        // Clear empties the old field list and the texture list. The new list lives in a local
        // variable of the same name and is assigned to the field afterwards.
        Clear();
        
        List<OperateLocalBookInfo> bookInfos = null;
        for (int i = 0; i < operateInfos.Count; i++)
        {
            if (operateInfos[i] == null)
            {
                continue;
            }

            imgInfos.Add(new ImgLocalInfo(operateInfos[i].Icon));

            if (operateInfos[i].Type == (int)OperateInfo.OperateType.SP_BOOK)
            {
                continue;
            }

            imgInfos.Add(new ImgLocalInfo(operateInfos[i].BgImg));
            imgInfos.Add(new ImgLocalInfo(operateInfos[i].SelectImg));

            bookInfos = operateInfos[i].BookInfos;
            for (int j = 0; j < bookInfos.Count; j++)
            {
                if (bookInfos[j] != null)
                {
                    imgInfos.Add(new ImgLocalInfo(bookInfos[j].Img));
                }
            }
        }

        this.operateInfos = operateInfos;

        for (int i = 0; i < imgInfos.Count; i++)
        {
            // Textures are loaded synchronously, in list order, before Load returns.
            LoadImg(imgInfos[i]);
        }
    }

    void Clear()
    {
        if (operateInfos != null)
        {
            operateInfos.Clear();
            operateInfos = null;
        }
        if (imgInfos != null)
        {
            imgInfos.Clear();
        }
    }

    void LoadImg(ImgLocalInfo localInfo)
    {
        if (localInfo == null || string.IsNullOrEmpty(localInfo.Url))
        {
            return;
        }
        // With a stored version of -1, the string goes to ResourceMgr as a resource path, the same
        // form as the built-in icon paths. Any other version reads it as a file on disk.
        if (version == -1)
        {
            localInfo.Tex2D = Singleton<ResourceMgr>.Instance.LoadTexture(localInfo.Url, ResourceCacheType.rctRefAdd) as Texture2D;
            return;
        }
        // Reads the whole file that SaveLocal wrote into one buffer.
        System.IO.FileStream fileStream = System.IO.File.OpenRead(localInfo.Url);
        Int32 length = 0;
        length = (Int32)fileStream.Length;
        byte[] buffer = new byte[length];
        fileStream.Read(buffer, 0, length);
        fileStream.Close();

        // The 100x100 size is a placeholder. LoadImage replaces it with the decoded image's own
        // dimensions.
        Texture2D tex = new Texture2D(100, 100);
        tex.LoadImage(buffer);
        localInfo.Tex2D = tex;
    }

    public List<OperateLocalInfo> GetOperateInfo()
    {
        if (!PlayerPrefs.HasKey(OPERATE_INFOS))
        {
            return GetDefaultOperateInfos();
        }
        string operateInfoJson = PlayerPrefs.GetString(OPERATE_INFOS);
        OperateJsonInfo jsonInfo = JsonUtility.FromJson<OperateJsonInfo>(operateInfoJson);
        return jsonInfo.OperateInfos;
    }

    public List<RecommendInfo> GetRecommendData()
    {
        if (!PlayerPrefs.HasKey(OPERATE_RECOMMEND))
        {
            // With no stored ranking, the list of a fresh RecommendData is returned.
            return new RecommendData().recommendInfos;
        }
        return JsonUtility.FromJson<RecommendData>(PlayerPrefs.GetString(OPERATE_RECOMMEND)).recommendInfos;
    }

    /// <summary>
    /// Converts downloaded entries to their saved form, swapping each image URL for the local path
    /// SaveLocal wrote, and stores all of them as one JSON string.
    /// </summary>
    public static void SetOperateInfo(List<OperateInfo> operateInfos)
    {
        if (operateInfos == null)
        {
            return;
        }

        List<OperateLocalInfo> localOperateInfos = new List<OperateLocalInfo>();

        OperateLocalInfo info = null;
        OperateLocalBookInfo bInfo = null;
        List<OperateBookInfo> bookInfos = null;

        for (int i = 0; i < operateInfos.Count; i++)
        {
            if (operateInfos[i] == null)
            {
                continue;
            }

            info = new OperateLocalInfo();
            info.Order = operateInfos[i].Order;
            info.Type = operateInfos[i].Type;
            info.Someid = operateInfos[i].Someid;
            info.Desc = operateInfos[i].Desc;

            info.Icon = operateInfos[i].IconPath;
            info.BgImg = operateInfos[i].BgImgPath;
            info.SelectImg = operateInfos[i].SelectImgPath;
            info.BookInfos = new List<OperateLocalBookInfo>();

            bookInfos = operateInfos[i].BookInfos;
            for (int j = 0; j < bookInfos.Count; j++)
            {
                if (bookInfos[j] == null)
                {
                    continue;
                }
                bInfo = new OperateLocalBookInfo();
                bInfo.BookId = bookInfos[j].BookId;
                bInfo.Img = bookInfos[j].ImgPath;
                bInfo.Navs = bookInfos[j].Navs;
                // Arrays are assigned by reference, so both objects share the same Navs and Poss
                // until serialization.
                bInfo.Poss = bookInfos[j].Poss;
                info.BookInfos.Add(bInfo);
            }

            localOperateInfos.Add(info);
        }

        OperateJsonInfo jsonInfo = new OperateJsonInfo();
        jsonInfo.OperateInfos = localOperateInfos;

        UnityEngine.PlayerPrefs.SetString(OPERATE_INFOS, UnityEngine.JsonUtility.ToJson(jsonInfo));
        UnityEngine.PlayerPrefs.Save();
    }

    public static void SaveRecommendInfos(RecommendData data)
    {
        if (data == null)
        {
            return;
        }
        UnityEngine.PlayerPrefs.SetString(OPERATE_RECOMMEND, JsonUtility.ToJson(data));
        UnityEngine.PlayerPrefs.Save();
    }

    /// <summary>
    /// Ten SP_BOOK entries with Order 0 to 9, an empty description, and icons at
    /// resources/operate/icon_&lt;Order&gt;.png. As SP_BOOK they carry no background, selected
    /// image or books.
    /// </summary>
    List<OperateLocalInfo> GetDefaultOperateInfos()
    {
        List<OperateLocalInfo> list = new List<OperateLocalInfo>();
        OperateLocalInfo info = new OperateLocalInfo();
        info.Order = 0;
        info.Type = (int)OperateInfo.OperateType.SP_BOOK;
        info.Someid = 200026;
        info.Desc = string.Empty;
        info.Icon = "resources/operate/icon_0.png";
        list.Add(info);

        info = new OperateLocalInfo();
        info.Order = 1;
        info.Type = (int)OperateInfo.OperateType.SP_BOOK;
        info.Someid = 200014;
        info.Desc = string.Empty;
        info.Icon = "resources/operate/icon_1.png";
        list.Add(info);

        info = new OperateLocalInfo();
        info.Order = 2;
        info.Type = (int)OperateInfo.OperateType.SP_BOOK;
        info.Someid = 200001;
        info.Desc = string.Empty;
        info.Icon = "resources/operate/icon_2.png";
        list.Add(info);

        info = new OperateLocalInfo();
        info.Order = 3;
        info.Type = (int)OperateInfo.OperateType.SP_BOOK;
        info.Someid = 100022;
        info.Desc = string.Empty;
        info.Icon = "resources/operate/icon_3.png";
        list.Add(info);

        info = new OperateLocalInfo();
        info.Order = 4;
        info.Type = (int)OperateInfo.OperateType.SP_BOOK;
        info.Someid = 100044;
        info.Desc = string.Empty;
        info.Icon = "resources/operate/icon_4.png";
        list.Add(info);

        info = new OperateLocalInfo();
        info.Order = 5;
        info.Type = (int)OperateInfo.OperateType.SP_BOOK;
        info.Someid = 100056;
        info.Desc = string.Empty;
        info.Icon = "resources/operate/icon_5.png";
        list.Add(info);

        info = new OperateLocalInfo();
        info.Order = 6;
        info.Type = (int)OperateInfo.OperateType.SP_BOOK;
        info.Someid = 100049;
        info.Desc = string.Empty;
        info.Icon = "resources/operate/icon_6.png";
        list.Add(info);

        info = new OperateLocalInfo();
        info.Order = 7;
        info.Type = (int)OperateInfo.OperateType.SP_BOOK;
        info.Someid = 100045;
        info.Desc = string.Empty;
        info.Icon = "resources/operate/icon_7.png";
        list.Add(info);

        info = new OperateLocalInfo();
        info.Order = 8;
        info.Type = (int)OperateInfo.OperateType.SP_BOOK;
        info.Someid = 100035;
        info.Desc = string.Empty;
        info.Icon = "resources/operate/icon_8.png";
        list.Add(info);

        info = new OperateLocalInfo();
        info.Order = 9;
        info.Type = (int)OperateInfo.OperateType.SP_BOOK;
        info.Someid = 100060;
        info.Desc = string.Empty;
        info.Icon = "resources/operate/icon_9.png";
        list.Add(info);
        return list;
    }

    /// <summary>
    /// Looks up a loaded texture by the path string stored in an entry's Icon, BgImg, SelectImg or
    /// Img. Returns null when the string is absent or has no texture.
    /// </summary>
    public Texture2D FindTex2D(string url)
    {
        if (imgInfos == null || string.IsNullOrEmpty(url))
        {
            return null;
        }

        Texture2D tex2D = null;
        for (int i = 0; i < imgInfos.Count; i++)
        {
            if (imgInfos[i] != null && imgInfos[i].Url == url)
            {
                tex2D = imgInfos[i].Tex2D;
                break;
            }
        }
        return tex2D;
    }
}
