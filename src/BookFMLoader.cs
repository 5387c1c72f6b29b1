/*
 * Fetches a cover texture and a sound clip for each book id from a per-book resource folder, and
 * reports the texture through a callback. BookFMLoader keeps one BookFMInfo per folder id and
 * creates it the first time that id is looked up. Ids below 200000 are used as given, and larger
 * ones have 100000 subtracted. The batch callback adds the 100000 back before passing the cover to
 * the Lua controller named after the page. The texture can also be loaded synchronously by id, and
 * Clear releases the loaded assets of every info.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BookFMInfo
{

    public enum BookCardState
    {
        NOT_LOAD,
        LOADING,
        LOADED,
        LOAD_FAIL,
    }

    public BookCardState State;
    public int ID;
    public float Process;
    public Texture2D Tex2D;
    public AudioClip Clip;
    Action<int, Texture2D> onLoaded;
    string url;
    int failTime;

    public BookFMInfo(int id)
    {
        ID = id;
        State = BookCardState.NOT_LOAD;
        Tex2D = null;
        Clip = null;
    }

    /// <summary>
    /// When both the texture and the clip are already held, this finishes at once with LOADED and
    /// the cached texture. Otherwise it starts both asynchronous loads. State and the callback
    /// follow only the texture load, so LOADED can be reported while Clip is still null.
    /// </summary>
    public void LoadBookFM(string url, Action<int, Texture2D> onLoaded)
    {
        State = BookCardState.LOADING;
        if (Tex2D != null && Clip != null)
        {
            State = BookCardState.LOADED;
            if (onLoaded != null)
                onLoaded(ID, Tex2D);
        }
        else
        {
            ResourceMgr.Instance.LoadTextureAsync(url + "image.png", (float progress, bool isDone, Texture tex2D) =>
            {
                // Any call with isDone false sets LOAD_FAIL. A later call with isDone true still
                // overwrites that with LOADED and calls back.
                if (isDone)
                {
                    State = BookCardState.LOADED;
                    Tex2D = tex2D as Texture2D;
                    if (onLoaded != null)
                        onLoaded(ID, Tex2D);
                }
                else
                {
                    State = BookCardState.LOAD_FAIL;
                }
            }, ResourceCacheType.rctRefAdd, 0);

            ResourceMgr.Instance.LoadAudioClipAsync(url + "sound.mp3", (float progress, bool isDone, AudioClip clip) =>
            {
                if (isDone)
                {
                    Clip = clip;
                }
            }, ResourceCacheType.rctRefAdd, 0);
        }
    }

    /// <summary>
    /// Returns the held texture, loading image.png synchronously from the given folder only when
    /// none is held yet. State is left unchanged.
    /// </summary>
    public Texture2D GetBookFMTex(string url)
    {
        if(Tex2D == null)
        {
            Tex2D = ResourceMgr.Instance.LoadTexture(url + "image.png", ResourceCacheType.rctRefAdd) as Texture2D;
        }
        return Tex2D;
    }

    /// <summary>
    /// Assets are destroyed only in LOADED. A LOADING or LOAD_FAIL info just resets to NOT_LOAD.
    /// </summary>
    public void Clear()
    {
        if (State == BookCardState.LOADED)
        {
            ResourceMgr.Instance.DestroyObject(Tex2D, true);
            ResourceMgr.Instance.DestroyObject(Clip, true);
            AssetCacheManager.Instance.ClearUnUsed(false);
        }
        State = BookCardState.NOT_LOAD;
    }
}

public class BookFMLoader : Singleton<BookFMLoader>
{
    string url = "http://cdn.example/Packet/OpelBook/BookFM/";
    string pageName;
    IList<BookFMInfo> bookFMInfos = new List<BookFMInfo>();

    /// <summary>
    /// A null bookIds does nothing. pageName is stored in a field that the callback reads when it
    /// fires, so a later call changes the target controller for loads still pending. Example:
    /// 100005 is below 200000 and is kept. 300005 becomes folder id 200005, and the callback turns
    /// 200005 back into 300005 for UpdateBookCover. Only non-null textures reach Lua.
    /// </summary>
    public void LoadBookFM(string pageName, int[] bookIds)
    {
        if (bookIds == null)
            return;

        this.pageName = pageName;
        for (int i = 0; i < bookIds.Length; i++)
        {
            bool isStatic = bookIds[i] < 200000 ? true : false;
            int bookId = isStatic ? bookIds[i] : bookIds[i] - 100000;
            BookFMInfo bookFMInfo = FindBookFMInfoById(bookId);
            if (bookFMInfo != null)
            {
                // GetUrl gives a lowercased folder such as resources/bookfm/@200005/, to which
                // image.png and sound.mp3 are appended.
                string url = GetUrl(bookId);
                bookFMInfo.LoadBookFM(url, (int loadBookId, Texture2D tex2D) =>
                    {
                        if (tex2D != null)
                        {
                            LuaUtil.CallMethod(this.pageName + "Ctrl", "UpdateBookCover", isStatic ? loadBookId : (loadBookId + 100000), tex2D);
                        }
                    });
            }
        }
    }

    /// <summary>
    /// Uses the same id mapping as the batch call. FindBookFMInfoById creates a missing info, so
    /// the lookup never yields null here.
    /// </summary>
    public Texture2D LoadBookFM(int bookId)
    {
        bool isStatic = bookId < 200000 ? true : false;
        bookId = isStatic ? bookId : bookId - 100000;
        string url = GetUrl(bookId);
        return FindBookFMInfoById(bookId).GetBookFMTex(url);
    }

    string GetUrl(int bookId)
    {
        return ("resources/BookFM/@" + bookId + "/").ToLower();
    }

    public void Clear()
    {
        for (int i = 0; i < bookFMInfos.Count; i++)
        {
            if (bookFMInfos[i] != null)
                bookFMInfos[i].Clear();
        }
    }

    /// <summary>
    /// Linear search by ID. When nothing matches, a new NOT_LOAD info is appended and returned, so
    /// the result is never null. Clear resets entries but never removes them from the list.
    /// </summary>
    public BookFMInfo FindBookFMInfoById(int bookId)
    {
        BookFMInfo ret = null;
        for (int i = 0; i < bookFMInfos.Count; i++)
        {
            if (bookFMInfos[i] != null)
            {
                if (bookFMInfos[i].ID == bookId)
                {
                    ret = bookFMInfos[i];
                    break;
                }
            }
        }
        if (ret == null)
        {
            ret = new BookFMInfo(bookId);
            bookFMInfos.Add(ret);
        }
        return ret;
    }
}
