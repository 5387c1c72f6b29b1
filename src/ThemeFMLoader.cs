/*
 * Loads cover textures for each theme through ResourceMgr and passes them to Lua page controllers.
 * ThemeFMInfo fetches the default, select and hot textures one after another, starting each
 * request from the previous one's completion, and caches them. It also loads a separate tip
 * texture on request. ThemeFMLoader keeps one ThemeFMInfo per theme id and forwards each result to
 * a Lua method on pageName + "Ctrl".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ThemeFMInfo
{
    Texture2D defaultTex2D;
    Texture2D selectTex2D;
    Texture2D hotTex2D;
    Texture2D coverTipTex2D;
    public int themeId;

    public ThemeFMInfo(int themeId)
    {
        this.themeId = themeId;
    }

    public void LoadThemeFM(Action<int, Texture2D, Texture2D, Texture2D> callBack)
    {
        // Only the three cover textures are checked, and the tip texture is cached on its own. The
        // callback receives them as default, hot, select, which differs from the load order.
        if (defaultTex2D != null && selectTex2D != null && hotTex2D != null)
        {
            callBack(themeId, defaultTex2D, hotTex2D, selectTex2D);
            return;
        }
        Singleton<ResourceMgr>.Instance.LoadTextureAsync(GetURL() + "default.png",
            (progress, isDone, tex) =>
            {
                // Progress calls with isDone false are ignored. If any of the three loads never
                // completes, the callback is never invoked.
                if (isDone)
                {
                    defaultTex2D = tex as Texture2D;

                    Singleton<ResourceMgr>.Instance.LoadTextureAsync(GetURL() + "select.png",
                        (selectProgress, selectDone, selectTex) =>
                        {
                            if (selectDone)
                            {
                                selectTex2D = selectTex as Texture2D;
                                Singleton<ResourceMgr>.Instance.LoadTextureAsync(GetURL() + "hot.png",
                                    (hotProgress, hotDone, hotTex) =>
                                    {
                                        if (hotDone)
                                        {
                                            hotTex2D = hotTex as Texture2D;
                                            callBack(themeId, defaultTex2D, hotTex2D, selectTex2D);
                                        }
                                    }, ResourceCacheType.rctRefAdd, 0);
                            }
                        }, ResourceCacheType.rctRefAdd, 0);
                }
            }, ResourceCacheType.rctRefAdd, 0);
    }

    public void LoadThemeTipFM(Action<Texture2D> callback)
    {
        if (coverTipTex2D != null)
        {
            callback(coverTipTex2D);
            return;
        }
        Singleton<ResourceMgr>.Instance.LoadTextureAsync(GetURL() + "tip.png",
            (progress, isDone, tex) =>
            {
                if (isDone)
                {
                    coverTipTex2D = tex as Texture2D;
                    callback(coverTipTex2D);
                }
            }, ResourceCacheType.rctRefAdd, 0);
    }

    string GetURL()
    {
        // For example, themeId 7 gives "resources/themefm/@7/". The whole path is lower-cased.
        return ("resources/ThemeFM/@" + themeId + "/").ToLower();
    }

    public void Clear()
    {
        if (defaultTex2D != null)
        {
            Singleton<ResourceMgr>.Instance.DestroyObject(defaultTex2D, compulsive: true);
        }
        if (hotTex2D != null)
        {
            Singleton<ResourceMgr>.Instance.DestroyObject(hotTex2D, compulsive: true);
        }
        if (selectTex2D != null)
        {
            Singleton<ResourceMgr>.Instance.DestroyObject(selectTex2D, compulsive: true);
        }
        if (coverTipTex2D != null)
        {
            Singleton<ResourceMgr>.Instance.DestroyObject(coverTipTex2D, compulsive: true);
        }
        Singleton<AssetCacheManager>.Instance.ClearUnUsed(false);
    }
}

public class ThemeFMLoader : Singleton<ThemeFMLoader>
{
    public string pageName;

    public List<ThemeFMInfo> themeFMInfoLis = new List<ThemeFMInfo>();
    /// <summary>
    /// pageName is a shared field read only when each callback fires, so a later call for another
    /// page sends still-pending results to that page's controller. For example, page "Home" calls
    /// UpdateThemeCover on "HomeCtrl".
    /// </summary>
    public void LoadThemeFM(string pageName, int[] themeIds)
    {
        this.pageName = pageName;
        for (int i = 0; i < themeIds.Length; i++)
        {
            var themeInfo = FindThemeFMInfo(themeIds[i]);
            themeInfo.LoadThemeFM((int themeId, Texture2D defaultTex2D, Texture2D hotTex2D, Texture2D selectTex2D) =>
            {
              
                LuaUtil.CallMethod(this.pageName + "Ctrl", "UpdateThemeCover",
                    themeId, defaultTex2D, hotTex2D, selectTex2D);
            });
        }
    }

    public void LoadThemeTipFM(string pageName, int themeId)
    {
        this.pageName = pageName;
        var themeInfo = FindThemeFMInfo(themeId);
        themeInfo.LoadThemeTipFM((Texture2D tex2D) =>
        {
            LuaUtil.CallMethod(this.pageName + "Ctrl", "UpdateThemeTipCover",
                tex2D);
        });
    }

    /// <summary>
    /// Linear search that creates and keeps a new entry on a miss, so it never returns null.
    /// </summary>
    public ThemeFMInfo FindThemeFMInfo(int themeId)
    {
        var fmInfo = themeFMInfoLis.Find(p => p.themeId == themeId);
        if (fmInfo == null)
        {
            fmInfo = new ThemeFMInfo(themeId);
            themeFMInfoLis.Add(fmInfo);
        }
        return fmInfo;
    }

    /// <summary>
    /// Releases each entry's textures through ResourceMgr but keeps the entries in the list for
    /// reuse.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < themeFMInfoLis.Count; i++)
        {
            themeFMInfoLis[i].Clear();
        }
    }
}
