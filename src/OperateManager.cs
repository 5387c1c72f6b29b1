/*
 * Keeps operation data current by pairing a downloader with a local cache reader. Init first
 * reloads the local cache and then asks the downloader for operation books. When that request
 * succeeds, the cache is reloaded again and the Lua HttpAgent is notified, so Lua can read the
 * updated data through the getters. A failed request leaves the previous cache in place and
 * notifies no one.
 */
using UnityEngine;
using System.Collections.Generic;
using PelreZa.Network;
using PelreZa.System;
using PelreZa;

/// <summary>
/// 运营信息管理类
/// </summary>
public class OperateManager : Singleton<OperateManager>
{
    /// <summary>
    /// 下载实例
    /// </summary>
    private OperateLoader loader;
    /// <summary>
    /// 本地AB包实例
    /// </summary>
    private OperateLocalLoader localLoader;

    public OperateManager()
    {
        loader = new OperateLoader();
        localLoader = new OperateLocalLoader();
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {        
        //刷本地AB包缓存
        localLoader.Load();
        // This runs after the first cache load, so the getters return local data while the request
        // is still pending.
        SendOperateBooks();
    }
    
    /// <summary>
    /// 请求运营信息
    /// </summary>
    public void SendOperateBooks()
    {
        loader.SendOperateBooks(OnOperateBooksEnd);        
    }

    private void OnOperateBooksEnd(bool isDone)
    {
        if (isDone)
        {
            //刷新本地AB包缓存
            localLoader.Load();
            Debug.Log("OperateManager - OnOperateBooksEnd:  获取运营信息成功!");
            // This is called only after the cache reload above, so any query Lua makes in response
            // already sees the new data.
            LuaUtil.CallMethod(@"HttpAgent", "OnOperateBooksEnd");
        }
    }

    public List<OperateLocalInfo> GetOperateInfos()
    {
        if(localLoader==null)return null;
        return this.localLoader.GetOperateInfo();
    }

    public List<RecommendInfo> GetOperateRecommendInfos()
    {
        if(localLoader==null)return null;
        return this.localLoader.GetRecommendData();
    }

    /// <summary>
    /// 获取运营图片
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    public Texture2D FindTex2D(string url)
    {
        if (localLoader == null) return null;
        return this.localLoader.FindTex2D(url);
    }

}
