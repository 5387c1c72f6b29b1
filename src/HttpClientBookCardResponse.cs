using NsHttpClient;

/// <summary>
/// Download listener for one book page bundle; the whole body is kept for AssetBundle.LoadFromMemory.
/// </summary>
public class HttpClientBookCardResponse : HttpClientResponse
{
    public HttpClientBookCardResponse(int bufSize) : base(bufSize)
    {
    }

    /// <summary>
    /// The bytes received, or null unless the download finished.
    /// </summary>
    public byte[] GetBuff()
    {
        return Status == HttpListenerStatus.hsDone ? Bytes : null;
    }
}
