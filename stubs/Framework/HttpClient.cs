// Stand-in for the vendored framework's NsHttpClient (HttpHelper, HttpClient, HttpClientResponse): GET on a background thread, answers on the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;

namespace NsHttpClient
{
    public static class HttpHelper
    {
        private static readonly LinkedList<IThreadMsg> msgs = new LinkedList<IThreadMsg>();
        private static readonly List<HttpClient> clients = new List<HttpClient>();
        private static int generation;

        static HttpHelper()
        {
            Engine.Resetting += () =>
            {
                lock (msgs)
                {
                    generation++;
                    msgs.Clear();
                }
                OnAppExit();
            };
        }

        public static HttpClient OpenUrl<T>(string url, T listener, Action<HttpClient, HttpListenerStatus> onEnd,
            Action<HttpClient> onProcess, float timeOut = 5f) where T : IHttpClientListener
        {
            HttpClient client;
            lock (msgs)
            {
                client = new HttpClient(url, listener, onEnd, onProcess, timeOut, generation);
            }
            lock (clients)
            {
                clients.Add(client);
            }
            new Thread(client.Run) { IsBackground = true, Name = "HttpClient" }.Start();
            return client;
        }

        // Aborts every request still running; their listeners end closed.
        public static void OnAppExit()
        {
            HttpClient[] running;
            lock (clients)
            {
                running = clients.ToArray();
                clients.Clear();
            }
            foreach (HttpClient client in running)
            {
                client.Close();
            }
        }

        internal static void Done(HttpClient client)
        {
            lock (clients)
            {
                clients.Remove(client);
            }
        }

        // From any thread: queued, then run on the main thread at the start of the next frame.
        internal static void SendMsg(IThreadMsg msg, int gen)
        {
            lock (msgs)
            {
                if (gen != generation)
                {
                    return;
                }
                msgs.AddLast(msg.ListNode);
            }
            Engine.Post(DrainMsgs);
        }

        private static void DrainMsgs()
        {
            while (true)
            {
                IThreadMsg msg;
                lock (msgs)
                {
                    if (msgs.First == null)
                    {
                        return;
                    }
                    msg = msgs.First.Value;
                    msgs.RemoveFirst();
                }
                try
                {
                    msg.DoCallMsg();
                }
                finally
                {
                    msg.Release();
                }
            }
        }
    }

    internal class HttpThreadMsg : IThreadMsg
    {
        private Action call;

        public HttpThreadMsg(Action call)
        {
            this.call = call;
            ListNode = new LinkedListNode<IThreadMsg>(this);
        }

        public LinkedListNode<IThreadMsg> ListNode { get; private set; }

        public void DoCallMsg()
        {
            if (call != null)
            {
                call();
            }
        }

        public void Release()
        {
            call = null;
        }
    }

    public class HttpClient
    {
        private readonly Action<HttpClient, HttpListenerStatus> onEnd;
        private readonly Action<HttpClient> onProcess;
        private readonly int timeOutMs;
        private readonly int gen;
        private HttpWebRequest request;
        private volatile bool closed;

        internal HttpClient(string url, IHttpClientListener listener, Action<HttpClient, HttpListenerStatus> onEnd,
            Action<HttpClient> onProcess, float timeOut, int gen)
        {
            Url = url;
            Listener = listener;
            this.onEnd = onEnd;
            this.onProcess = onProcess;
            timeOutMs = Math.Max(1, (int)(timeOut * 1000));
            this.gen = gen;
        }

        public string Url { get; private set; }
        public IHttpClientListener Listener { get; private set; }

        public void Close()
        {
            closed = true;
            HttpWebRequest req = request;
            if (req != null)
            {
                req.Abort();
            }
        }

        internal void Run()
        {
            Listener.OnStart();
            HttpClientResponse response = Listener as HttpClientResponse;
            if (response != null && onProcess != null)
            {
                response.OnRead = () => HttpHelper.SendMsg(new HttpThreadMsg(() => onProcess(this)), gen);
            }
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(Url);
                req.Timeout = timeOutMs;
                req.ReadWriteTimeout = timeOutMs;
                req.Proxy = null;
                request = req;
                if (closed)
                {
                    throw new WebException("closed", WebExceptionStatus.RequestCanceled);
                }
                using (HttpWebResponse rep = (HttpWebResponse)req.GetResponse())
                {
                    Listener.OnResponse(rep);
                }
            }
            catch (Exception e)
            {
                HttpWebResponse rep = (e as WebException)?.Response as HttpWebResponse;
                if (closed)
                {
                    Listener.OnClose();
                }
                else
                {
                    Listener.OnError(rep != null ? (int)rep.StatusCode : -1);
                }
            }
            Listener.OnEnd();
            HttpHelper.Done(this);
            HttpHelper.SendMsg(new HttpThreadMsg(() =>
            {
                if (onEnd != null)
                {
                    onEnd(this, Listener.Status);
                }
            }), gen);
        }
    }

    // Collects the body of a 2xx answer; anything else ends in hsError.
    public class HttpClientResponse : IHttpClientListener
    {
        private readonly int bufSize;
        private readonly MemoryStream body = new MemoryStream();
        private volatile HttpListenerStatus status = HttpListenerStatus.hsWating;
        private volatile bool isEnd;

        internal Action OnRead;

        public HttpClientResponse(int bufSize)
        {
            this.bufSize = Math.Max(1024, bufSize);
        }

        public HttpListenerStatus Status
        {
            get { return status; }
        }

        public bool IsEnd
        {
            get { return isEnd; }
        }

        protected byte[] Bytes
        {
            get { lock (body) return body.ToArray(); }
        }

        public virtual void OnStart()
        {
            status = HttpListenerStatus.hsDoing;
        }

        public virtual void OnResponse(HttpWebResponse rep)
        {
            int code = (int)rep.StatusCode;
            if (code < 200 || code > 299)
            {
                OnError(code);
                return;
            }
            byte[] buf = new byte[bufSize];
            using (Stream stream = rep.GetResponseStream())
            {
                int n;
                while ((n = stream.Read(buf, 0, buf.Length)) > 0)
                {
                    lock (body)
                    {
                        body.Write(buf, 0, n);
                    }
                    if (OnRead != null)
                    {
                        OnRead();
                    }
                }
            }
            status = HttpListenerStatus.hsDone;
        }

        public virtual void OnError(int status)
        {
            this.status = HttpListenerStatus.hsError;
        }

        public virtual void OnClose()
        {
            status = HttpListenerStatus.hsClosed;
        }

        public virtual void OnEnd()
        {
            isEnd = true;
        }
    }
}
