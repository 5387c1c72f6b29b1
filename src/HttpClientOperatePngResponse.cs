using NsHttpClient;

/// <summary>
/// Download listener for one promotion image; the body is the PNG file written to the write path.
/// </summary>
public class HttpClientOperatePngResponse : HttpClientResponse
{
    public HttpClientOperatePngResponse(int bufSize) : base(bufSize)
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
