/*
 * Resolves the base URLs for hot-update and book resources. Init asks the Lua HTTP helpers for
 * both URL lists. Replies pass through the two On...End methods, which store the list in memory
 * and also save it to PlayerPrefs as JSON. The properties load lazily: first memory, then the
 * saved JSON, then a one-element default list. On each read they pick one entry by the current
 * frame count, which spreads requests across the listed URLs.
 */
using UnityEngine;
using LitJson;
using PelreZa;

/// <summary>
/// url信息
/// </summary>
public class UrlInfo
{
    /// <summary>
    /// url地址列表
    /// </summary>
    public string[] Urls;
}
/// <summary>
/// url管理类
/// </summary>
public class UrlManager : Singleton<UrlManager>
{
    public static string Game = "OpelBook";
    public static string Hot = "package";

    /// <summary>
    /// 热更新资源url信息
    /// </summary>
    private UrlInfo hotResUrlInfo;
    /// <summary>
    /// 书资源url信息
    /// </summary>
    private UrlInfo bookResUrlInfo;

    #region 本地存储的key
    private static string Default_BookResUrl = "http://restbucket.test.vendor.example/Packet/OpelBook2/Book/";
    /// <summary>
    /// Read once, from SerializeHelper, when the class is first used.
    /// </summary>
    private static string Default_HotResUrl = Singleton<SerializeHelper>.Instance.GetResLoadUrl();
    private static string HotRes_UrlInfo = "urlmanager.hotres.urlinfo";
    private static string BookRes_UrlInfo = "urlmanager.bookres.urlinfo";
    #endregion
    public static string CHANNEL_ID="gartatia";
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // Nothing is returned here. Until a reply is stored, the properties fall back to the saved
        // list or the default list.
        LuaHttpHelper.SendHotResUrl(Game, Hot);
        LuaHttpHelper.SendBookResUrl(Game, CHANNEL_ID);
    }
    /// <summary>
    /// 热资源url地址
    /// </summary>
    /// <param name="urls"></param>
    public void OnHotResUrlEnd(string[] urls)
    {
        // A null reply is ignored, which keeps the current list. An empty array is stored, and
        // HotResUrl then returns Default_HotResUrl.
        if (urls == null)
        {
            return;
        }
        if (hotResUrlInfo == null)
        {
            hotResUrlInfo = new UrlInfo();
        }
        hotResUrlInfo.Urls = urls;
        SetHotResUrlInfo(hotResUrlInfo);
    }

    public string HotResUrl
    {
        get
        {
            if (hotResUrlInfo == null)
            {
                // The lazy load happens only once. After that, the in-memory info is reused even
                // if PlayerPrefs changes, until a new reply replaces it.
                hotResUrlInfo = GetHotResUrlInfo();
                if (hotResUrlInfo.Urls == null || hotResUrlInfo.Urls.Length <= 0)
                {
                    hotResUrlInfo = GetDefaultHotResUrlInfo();
                }
            }
            var len = hotResUrlInfo.Urls.Length;
            if (len <= 0)
            {
                return Default_HotResUrl;
            }
            // Selects a URL by frame. With 3 URLs on frame 100, 100 % 3 = 1, which gives Urls[1].
            // Calls made in the same frame get the same URL.
            var index = Time.frameCount % len;
            return hotResUrlInfo.Urls[index];
        }
    }

    public string BookResUrl
    {
        get
        {
            if (bookResUrlInfo == null)
            {
                bookResUrlInfo = GetBookResUrlInfo();
                if (bookResUrlInfo.Urls == null || bookResUrlInfo.Urls.Length <= 0)
                {
                    bookResUrlInfo = GetDefaultBookResUrlInfo();
                }
            }
            // Uses the same selection as HotResUrl. An empty stored list falls back to
            // Default_BookResUrl.
            var len = bookResUrlInfo.Urls.Length;
            if (len <= 0)
            {
                return Default_BookResUrl;
            }
            var index = Time.frameCount % len;
            return bookResUrlInfo.Urls[index];
        }
    }

    /// <summary>
    /// 设置热更新资源url信息
    /// </summary>
    /// <param name="info"></param>
    private void SetHotResUrlInfo(UrlInfo info)
    {
        if (info == null)
        {
            return;
        }
        // The info is serialized with LitJson so that the list survives restarts. PlayerPrefs.Save
        // writes it to disk right away, not at application exit.
        var json = JsonMapper.ToJson(info);
        PlayerPrefs.SetString(HotRes_UrlInfo, json);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 从本地获取热更新资源url信息
    /// </summary>
    /// <returns></returns>
    private UrlInfo GetHotResUrlInfo()
    {
        // A missing key, an empty string, or JSON that maps to null all produce the default list.
        if (!PlayerPrefs.HasKey(HotRes_UrlInfo))
        {
            return GetDefaultHotResUrlInfo();
        }
        var json = PlayerPrefs.GetString(HotRes_UrlInfo);
        if (string.IsNullOrEmpty(json))
        {
            return GetDefaultHotResUrlInfo();
        }
        var info = JsonMapper.ToObject<UrlInfo>(json);
        if (info == null)
        {
            info = GetDefaultHotResUrlInfo();
        }
        return info;
    }
    /// <summary>
    /// 获取默认热资源url信息
    /// </summary>
    /// <returns></returns>
    private UrlInfo GetDefaultHotResUrlInfo()
    {
        var info = new UrlInfo();
        info.Urls = new string[] { Default_HotResUrl };
        return info;
    }

    /// <summary>
    /// 书资源url地址
    /// </summary>
    /// <param name="urls"></param>
    public void OnBookResUrlEnd(string[] urls)
    {
        if (urls == null)
        {
            return;
        }
        if (bookResUrlInfo == null)
        {
            bookResUrlInfo = new UrlInfo();
        }
        // Overwrites the list in place, so the next BookResUrl read uses these URLs.
        bookResUrlInfo.Urls = urls;
        SetBookResUrlInfo(bookResUrlInfo);
    }
    /// <summary>
    /// 设置书资源url信息
    /// </summary>
    /// <param name="info"></param>
    private void SetBookResUrlInfo(UrlInfo info)
    {
        if (info == null)
        {
            return;
        }
        var json = JsonMapper.ToJson(info);
        PlayerPrefs.SetString(BookRes_UrlInfo, json);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 从本地获取书资源url信息
    /// </summary>
    /// <returns></returns>
    private UrlInfo GetBookResUrlInfo()
    {
        if (!PlayerPrefs.HasKey(BookRes_UrlInfo))
        {
            return GetDefaultBookResUrlInfo();
        }
        var json = PlayerPrefs.GetString(BookRes_UrlInfo);
        if (string.IsNullOrEmpty(json))
        {
            return GetDefaultBookResUrlInfo();
        }
        var info = JsonMapper.ToObject<UrlInfo>(json);
        if(info==null)
            info=GetDefaultBookResUrlInfo();
        return info;
    }
    /// <summary>
    /// 获取默认书资源地址
    /// </summary>
    /// <returns></returns>
    private UrlInfo GetDefaultBookResUrlInfo()
    {
        var info = new UrlInfo();
        info.Urls = new string[] { Default_BookResUrl };
        return info;
    }
}
