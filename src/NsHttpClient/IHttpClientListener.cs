/*
 * Callback contract for an HTTP request: start, an HttpWebResponse on success, an int status on
 * error, then close and end, with read-only Status and IsEnd queries.
 */
using System.Net;

namespace NsHttpClient
{
    public interface IHttpClientListener
    {
        void OnStart();
        void OnClose();
        void OnError(int status);
        void OnResponse(HttpWebResponse rep);
        void OnEnd();

        HttpListenerStatus Status
        {
            get;
        }

        bool IsEnd
        {
            get;
        }
    }
}
