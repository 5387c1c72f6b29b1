/*
 * Sends HTTP requests through one shared HttpClient and hands each result back on Unity's main
 * thread. DoProcess ensures the dispatcher exists, then runs Send on the thread pool. Send fills
 * Response and queues the request on that dispatcher, whose Update calls Finish to run the
 * callback. Head and Param must be set before DoProcess, since Send reads them on the worker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace PelreZa.HttpNetWork
{
    public class HttpParam
    {
        public string Value;

        public HttpParam(string value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// One HTTP request, sent on a worker by DoProcess. Its reply goes to the callback on the main thread, from the
    /// Update of the dispatcher HttpNetWorkInitailizer.Init makes, with postToMainThread or without.
    /// GET parameters go in the query; POST parameters are sent as JSON when Head's Content-Type says json,
    /// otherwise as a url-encoded form. A request that fails to connect answers ResponseCode 0 and the error text.
    /// </summary>
    public class HttpRequest
    {
        public enum Function
        {
            GET,
            POST,
        }

        public enum METHOND
        {
            GET,
            POST,
        }

        /// <summary>
        /// A single client serves every request. A reply that takes over 15 seconds throws, and the
        /// catch reports it as code 0.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        public Dictionary<string, string> Head = new Dictionary<string, string>();
        public Dictionary<string, HttpParam> Param;
        public HttpResponse Response = new HttpResponse();

        readonly string url;
        readonly bool post;
        readonly Action<HttpRequest> onDone;
        HttpNetWorkDispatcher dispatcher;

        public HttpRequest(string url, int function, Action<HttpRequest> onDone, bool postToMainThread)
        {
            this.url = url;
            // Only 1 (Function.POST) means POST. Any other int, e.g. 5, sends a GET.
            this.post = function == (int)Function.POST;
            this.onDone = onDone;
        }

        /// <summary>
        /// METHOND.POST also casts to 1, so both constructors choose the same method.
        /// </summary>
        public HttpRequest(string url, METHOND method, Action<HttpRequest> onDone, bool postToMainThread)
            : this(url, (int)method, onDone, postToMainThread)
        {
        }

        public void DoProcess()
        {
            dispatcher = HttpNetWorkInitailizer.Init();
            Task.Run(Send);
        }

        async Task Send()
        {
            try
            {
                // A null HttpParam sends an empty value, e.g. {id: "7", name: null} gives
                // id=7&name=.
                var fields = Param == null ? new Dictionary<string, string>() : Param.ToDictionary(p => p.Key, p => p.Value == null ? "" : p.Value.Value);
                // Keys and values are percent-encoded, e.g. a space becomes %20 and "&" becomes
                // %26, so values cannot break the pairs apart.
                string query = string.Join("&", fields.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
                var head = Head ?? new Dictionary<string, string>();
                // The header name is matched in any letter case, and the first match found is
                // used.
                string type = head.Where(h => string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)).Select(h => h.Value).FirstOrDefault();
                string target = url;
                if (!post && query.Length > 0)
                {
                    target += (target.Contains("?") ? "&" : "?") + query;
                }
                var message = new HttpRequestMessage(post ? HttpMethod.Post : HttpMethod.Get, target);
                if (post)
                {
                    // "json" anywhere in the type counts, e.g. "application/json; charset=utf-8".
                    // The fields then go as a flat JSON object of strings such as {"id":"7"}.
                    bool json = type != null && type.Contains("json");
                    message.Content = new StringContent(json ? JsonSerializer.Serialize(fields) : query, Encoding.UTF8);
                    // This replaces StringContent's default text/plain type. An unparsable
                    // Content-Type throws here and ends as code 0.
                    message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(type ?? "application/x-www-form-urlencoded");
                }
                foreach (var h in head)
                {
                    // Content-Type is skipped because request headers take no content headers. It
                    // travels on Content instead, so a GET does not send it at all.
                    if (!string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                using (var reply = await client.SendAsync(message))
                {
                    // A non-success status such as 404 is kept with its body. Only a failure to
                    // get any reply gives 0.
                    Response.ResponseCode = (int)reply.StatusCode;
                    // Headers from the reply and its content are joined as "Name: v1,v2" lines
                    // separated by newlines.
                    Response.Head = string.Join("\n", reply.Headers.Concat(reply.Content.Headers).Select(h => h.Key + ": " + string.Join(",", h.Value)));
                    Response.Content = await reply.Content.ReadAsStringAsync();
                }
            }
            catch (Exception e)
            {
                Response.ResponseCode = 0;
                Response.Content = e.Message;
            }
            // The request is queued after success or failure alike. The dispatcher was saved by
            // DoProcess, so Send must not run without it.
            dispatcher.Done.Enqueue(this);
        }

        /// <summary>Runs the callback on the main thread.</summary>
        internal void Finish()
        {
            if (onDone == null)
            {
                return;
            }
            try
            {
                onDone(this);
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so one failing callback does not stop
                // Update from draining the rest of the queue.
                Debug.LogException(e);
            }
        }
    }
}
