/*
 * Downloads a book card's asset bundle bytes over HTTP and turns them into a prefab when asked.
 * BookCardManager keeps one BookCardInfo per (book id, card id) pair and creates it on first
 * lookup. A BookCardInfo moves from NOT_LOAD to LOADING to LOADED through Load and the HTTP
 * callback, and retries after a closed or failed request. LoadPrefab then builds the AssetBundle
 * from the held bytes, either at once or through polling Timers. UnloadPrefab releases the bundle
 * but keeps the bytes, while Clear also drops the bytes and returns to NOT_LOAD, so the next Load
 * downloads again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NsHttpClient;
using ICSharpCode.SharpZipLib.Zip;

public class BookCardInfo
{
    public BookCardState State;
    public int BookId;
    /// <summary>
    /// 卡片版本
    /// </summary>
    public int CardID;
    string cardUrl;
    /// <summary>
    /// Downloaded bundle bytes. They are kept through UnloadPrefab and are cleared only by Clear or
    /// by a Load that starts a download.
    /// </summary>
    byte[] buff;
    GameObject prefab;
    AssetBundle bundle;

    Action<bool> onLoadEnd;
    int failTime;
    public bool isLoadingBookCard;
    private string resolution = "1920x1080";

    public BookCardInfo(int bookId, int cardId)
    {
        this.BookId = bookId;
        this.CardID = cardId;
    }

    /// <summary>
    /// 下载卡片资源
    /// </summary>
    public void Load(Action<bool> onLoadEnd)
    {
        // The callback is replaced on every call, even during a download, so only the latest
        // caller hears the result. In LOADING or LOADED state nothing new starts, and in LOADED
        // state the stored callback is never invoked.
        this.onLoadEnd = onLoadEnd;
        if (State == BookCardState.NOT_LOAD)
        {
            buff = null;
            failTime = 0;
            State = BookCardState.LOADING;

            // Kept in a field so retries request the same address.
            cardUrl = GetUrl(CardID);
            HttpHelper.OpenUrl(cardUrl, new HttpClientBookCardResponse(16384), OnHttpEnd, OnHttpProcess, 12f);
        }
    }

    void OnHttpEnd(HttpClient client, HttpListenerStatus status)
    {
        // A response that arrives after Clear has reset the state to NOT_LOAD is ignored.
        if (State != BookCardState.LOADING)
        {
            return;
        }
        if (status == HttpListenerStatus.hsDone)
        {
            HttpClientBookCardResponse response = client.Listener as HttpClientBookCardResponse;
            if (response != null)
            {
                buff = response.GetBuff();
            }

            // The callback runs while State is still LOADING, so a LoadPrefab call made inside it
            // returns null. State becomes LOADED only afterwards.
            if (onLoadEnd != null)
            {
                onLoadEnd(true);
            }
            State = BookCardState.LOADED;
        }
        else if (status == HttpListenerStatus.hsClosed || status == HttpListenerStatus.hsError)
        {
            // failTime counts retries, not attempts. If TryLoadTime were 2, failures at failTime 0
            // and 1 would each start another request, and the third failure would report false:
            // three requests in all.
            if (failTime < OpelBookContext.TryLoadTime)
            {
                HttpHelper.OpenUrl(cardUrl, new HttpClientBookCardResponse(16384), OnHttpEnd, OnHttpProcess, 5f);
                failTime++;
            }
            else
            {
                if (onLoadEnd != null)
                {
                    onLoadEnd(false);
                }
                // Going back to NOT_LOAD lets a later Load start over, with buff cleared and
                // failTime reset.
                State = BookCardState.NOT_LOAD;
            }
        }
    }
    /// <summary>
    /// 加载中的进度
    /// </summary>
    /// <param name="client"></param>
    void OnHttpProcess(HttpClient client)
    {
    }

    public GameObject LoadPrefab(bool isAsync = true)
    {
        // Returns null until the bytes are downloaded and State is LOADED. After that, an already
        // built prefab is returned without touching the bundle again.
        if (buff == null || State != BookCardState.LOADED)
        {
            return null;
        }
        if (prefab == null)
        {
            if (false == isAsync)
            {
                // The synchronous path builds the bundle and loads the asset named by CardID as
                // text (e.g. "3") within this call.
                bundle = AssetBundle.LoadFromMemory(buff);
                prefab = bundle.LoadAsset<GameObject>(CardID.ToString());
            }
            else if (false == isLoadingBookCard)
            {
                // This flag stops a second async load from starting. The starting call, and any
                // call made before the Timers finish, returns null, so callers must call again
                // later to get the prefab.
                isLoadingBookCard = true;
                var bundleCreateRequest = AssetBundle.LoadFromMemoryAsync(buff);
                Timer createBundleTimer = new Timer(false, 0.5f, true);
                // The outer Timer waits for the bundle and then hands off to an inner Timer that
                // waits for the asset. Each Timer disposes itself once its request is done.
                createBundleTimer.AddListener((_, _) =>
                {
                    if (bundleCreateRequest != null && bundleCreateRequest.isDone)
                    {
                        bundle = bundleCreateRequest.assetBundle;
                        var bundleRequest = bundle.LoadAssetAsync<GameObject>(CardID.ToString());
                        Timer requestBundleTimer = new Timer(false, 0.5f, true);
                        requestBundleTimer.AddListener((_, _) =>
                        {
                            if (bundleRequest != null && bundleRequest.isDone)
                            {
                                prefab = bundleRequest.asset as GameObject;
                                requestBundleTimer.Dispose();
                                requestBundleTimer = null;
                                isLoadingBookCard = false;
                            }
                            else if (null == bundleRequest)
                            {
                                requestBundleTimer.Dispose();
                                requestBundleTimer = null;
                                isLoadingBookCard = false;
                            }
                        });
                        requestBundleTimer.Start();
                        createBundleTimer.Dispose();
                        createBundleTimer = null;
                    }
                    else if (null == bundleCreateRequest)
                    {
                        createBundleTimer.Dispose();
                        createBundleTimer = null;
                        isLoadingBookCard = false;
                    }
                });
                createBundleTimer.Start();
            }
        }

        return prefab;
    }

    public void UnloadPrefab()
    {
        if (bundle != null)
        {
            // Unload(true) also destroys objects loaded from the bundle, so the prefab reference
            // is dropped with it. buff stays, so LoadPrefab can rebuild without a download.
            bundle.Unload(true);
            bundle = null;
            prefab = null;
        }
    }

    public void Clear()
    {
        UnloadPrefab();
        buff = null;
        State = BookCardState.NOT_LOAD;
    }

    string GetUrl(int cardIndex)
    {
        // For example, BookId 12 and card 3 give BookResUrl +
        // "1920x1080/assets_resources_book_12_3.prefab.assets".
        return Singleton<UrlManager>.Instance.BookResUrl + resolution + "/" + GetABName(cardIndex);
    }

    string GetABName(int cardIndex)
    {
        return "assets_resources_book_" + BookId + "_" + cardIndex + ".prefab.assets";
    }
}

public class BookCardManager : Singleton<BookCardManager>
{
    /// <summary>
    /// Searched linearly. While entries are added only through FindBookCardInfo, each (BookId,
    /// CardID) pair appears at most once.
    /// </summary>
    IList<BookCardInfo> abInfos = new List<BookCardInfo>();

    public void RemoveBookCardInfo(int bookId, int index)
    {
        var info = FindBookCardInfo(bookId, index);
        if (info != null)
        {
            info.UnloadPrefab();
            abInfos.Remove(info);
        }
    }

    public void RemoveAll()
    {
        List<BookCardInfo> list = new List<BookCardInfo>();
        for (int i = 0; i < abInfos.Count; i++)
        {
            // Entries in the middle of an async prefab load stay in the list and keep their
            // bundle. Matches are collected first so the list is not changed while it is being
            // scanned.
            if (abInfos[i] != null && !abInfos[i].isLoadingBookCard)
            {
                list.Add(abInfos[i]);
                abInfos[i].UnloadPrefab();
            }
        }

        for (int i = 0; i < list.Count; i++)
        {
            abInfos.Remove(list[i]);
        }
    }

    /// <summary>
    /// 查找card信息，没有则创建
    /// </summary>
    /// <param name="bookId"></param>
    /// <param name="index"></param>
    public BookCardInfo FindBookCardInfo(int bookId, int index)
    {
        // Negative ids return null without creating an entry. Any other pair is created on a miss,
        // so valid ids never return null.
        if (bookId < 0 || index < 0)
        {
            return null;
        }
        if (abInfos == null)
        {
            abInfos = new List<BookCardInfo>();
        }

        BookCardInfo info = null;
        for (int i = 0; i < abInfos.Count; i++)
        {
            if (abInfos[i] != null && abInfos[i].BookId == bookId && abInfos[i].CardID == index)
            {
                info = abInfos[i];
                break;
            }
        }

        if (info == null)
        {
            info = new BookCardInfo(bookId, index);
            abInfos.Add(info);
        }

        return info;
    }
}
