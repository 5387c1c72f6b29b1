/*
 * Downloads one image over HTTP into a byte buffer and reports success or failure through one
 * callback. Load starts a request only from NOT_LOAD. OnHttpEnd stores the buffer when the request
 * is done. On close or error it retries up to OpelBookContext.TryLoadTime times, then falls back
 * to NOT_LOAD and reports false.
 */
using System;
using UnityEngine;
using NsHttpClient;

public class ImgInfo
{
    public enum ImgState
    {
        NOT_LOAD,
        LOADING,
        LOADED,
        LOAD_FAIL,
    }

    public ImgState State;
    public string Url;
    public string Path;
    public byte[] Buff;
    int failTime;
    private Action<Boolean> onLoadEnd;

    public ImgInfo(string url, string path)
    {
        State = ImgState.NOT_LOAD;
        Url = url;
        Path = path;
    }

    /// <summary>
    /// The callback is replaced even when a load is already running, so a pending request notifies
    /// the latest caller. An image already LOADED does not call back again. The first attempt is
    /// given 12 seconds.
    /// </summary>
    public void Load(Action<Boolean> onLoadEnd)
    {
        this.onLoadEnd = onLoadEnd;
        if (State != ImgState.NOT_LOAD)
            return;
        Buff = null;
        failTime = 0;
        State = ImgState.LOADING;
        HttpHelper.OpenUrl<HttpClientOperatePngResponse>(Url, new HttpClientOperatePngResponse(16 * 1024),
            OnHttpEnd, OnHttpProcess, 12f);
    }

    void OnHttpEnd(HttpClient client, HttpListenerStatus status)
    {
        // Results that arrive after the state has left LOADING are ignored.
        if (State != ImgState.LOADING) return;
        if (status == HttpListenerStatus.hsDone)
        {
            HttpClientOperatePngResponse resp = client.Listener as HttpClientOperatePngResponse;
            if (resp != null)
            {
                // If the listener is not a png response, Buff stays null but the state still
                // becomes LOADED.
                Buff = resp.GetBuff();
            }
            State = ImgState.LOADED;
            if (onLoadEnd != null)
                onLoadEnd(true);
        }
        else if (status == HttpListenerStatus.hsClosed || status == HttpListenerStatus.hsError)
        {
            // Example with TryLoadTime 2: the first request and two retries run, each retry
            // allowing 5 seconds, and the third failure reports false.
            if (failTime < OpelBookContext.TryLoadTime)
            {
                HttpHelper.OpenUrl<HttpClientOperatePngResponse>(Url, new HttpClientOperatePngResponse(16 * 1024),
                OnHttpEnd, OnHttpProcess, 5f);
                failTime++;
            }
            else
            {
                // The state returns to NOT_LOAD rather than LOAD_FAIL, so a later Load call starts
                // a fresh attempt.
                State = ImgState.NOT_LOAD;
                if (onLoadEnd != null)
                    onLoadEnd(false);
            }
        }
    }

    private void OnHttpProcess(HttpClient client)
    {
    }
}
