/*
 * Runs HTTP requests with Unity's WWW class as coroutines and keeps each pending request in a list
 * until it finishes. WWWManager creates a WWWInfo, starts its coroutine on itself and registers
 * it. The coroutine waits for the download, reports success or failure to the callback, and then
 * removes itself from the manager. Success means the error string is null or empty; the WWW object
 * is passed either way so that the caller can read the response or the error. The manager also
 * exposes a MAC address that is looked up lazily and cached.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PelreZa;
using PelreZa.Network;

/// <summary>
/// www信息
/// Holds one request; it removes itself from WWWManager once its callback has run.
/// </summary>
public class WWWInfo
{
    private string url;
    private WWW www;
    private WWWForm form;
    private Action<bool, WWW> onCallback;

    /// <summary>
    /// Only form requests get a WWWForm. Without one, the AddField overloads do nothing.
    /// </summary>
    public WWWInfo(bool isForm = false)
    {
        if (isForm)
            this.form = new WWWForm();
    }

    public IEnumerator LoadByGet(string url, Action<bool, WWW> onCallback)
    {
        this.url = url;
        this.onCallback = onCallback;
        www = new WWW(url);
        // Suspends until the download completes or fails. WWWManager runs this coroutine.
        yield return www;
        if (this.onCallback != null)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                onCallback(true, www);
            }
            else
            {
                onCallback(false, www);
            }
        }
        // This runs after the callback, so the request stays registered while the callback
        // executes.
        SingetonMono<WWWManager>.Instance.Remove(this);
    }

    public void AddField(string key, string value)
    {
        // Null or empty keys, and null or empty string values, are skipped.
        if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value) || this.form == null)
            return;
        form.AddField(key, value);
    }

    public void AddField(string key, int value)
    {
        if (string.IsNullOrEmpty(key) || this.form == null)
            return;
        form.AddField(key, value);
    }

    public IEnumerator LoadByFormJson(string url,Action<bool, WWW> onCallback,byte[] json)
    {
        this.url = url;
        this.onCallback = onCallback;
        // Passing a byte body makes WWW send a POST request with these bytes as the raw body.
        www = new WWW(url,json);
        yield return www;
        if (this.onCallback != null)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                onCallback(true, www);
            }
            else
            {
                onCallback(false, www);
            }
        }
        SingetonMono<WWWManager>.Instance.Remove(this);
    }
}
/// <summary>
/// WWW管理器
/// </summary>
public class WWWManager : SingetonMono<WWWManager>
{
    /// <summary>
    /// WWW信息列表
    /// </summary>
    private IList<WWWInfo> wwwInfos=new List<WWWInfo>();
    /// <summary>
    /// MAC地址
    /// </summary>
    private string macAddress = string.Empty;
    public string MACAddress
    {
        get {
            // Looked up again while the result is empty; any other result is kept.
            if (this.macAddress == string.Empty)
            {
                this.macAddress = NetworkBase.GetFirstMACAddress();
            }
           return this.macAddress;
        }
    }
    public void Start()
    {
        name = "[WWWManager]";
    }

    /// <summary>
    /// 发送get请求
    /// </summary>
    /// <param name="url"></param>
    /// <param name="onCallback"></param>
    public void LoadByGet(string url, Action<bool, WWW> onCallback)
    {
        WWWInfo info = new WWWInfo(false);
        // StartCoroutine runs up to the first yield immediately, and the coroutine resumes only in
        // a later frame, so AddInfo here runs before the coroutine can reach its Remove.
        this.StartCoroutine(info.LoadByGet(url, onCallback));
        AddInfo(info);
    }

    public void LoadByFormJson(string url, Action<bool, WWW> onCallback,string json)
    {
        WWWInfo info = new WWWInfo(true);
        // The JSON text is encoded as UTF-8 before it is sent as the request body.
        this.StartCoroutine(info.LoadByFormJson(url, onCallback, System.Text.Encoding.UTF8.GetBytes(json)));
        AddInfo(info);
    }
    /// <summary>
    /// 添加WWW信息
    /// </summary>
    /// <param name="info"></param>
    public void AddInfo(WWWInfo info)
    {
        if (info != null)
        {
            wwwInfos.Add(info);
        }
    }
    /// <summary>
    /// 移除WWW信息
    /// </summary>
    /// <param name="info"></param>
    public void Remove(WWWInfo info)
    {
        if (info != null)
        {
            // Removes by reference. An info that is not in the list is ignored.
            wwwInfos.Remove(info);
        }
    }
}
