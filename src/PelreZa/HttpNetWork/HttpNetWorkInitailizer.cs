using System.Collections.Concurrent;
using UnityEngine;

namespace PelreZa.HttpNetWork
{
    /// <summary>
    /// Init makes (once per scene set, again after the object is gone) the object whose Update hands the replies
    /// of requests to their callbacks on the main thread; a reply that comes after its object is gone is dropped.
    /// </summary>
    public static class HttpNetWorkInitailizer
    {
        static HttpNetWorkDispatcher dispatcher;

        public static HttpNetWorkDispatcher Init()
        {
            if (dispatcher == null)
            {
                var go = new GameObject("[HttpNetWork]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                dispatcher = go.AddComponent<HttpNetWorkDispatcher>();
            }
            return dispatcher;
        }
    }

    public class HttpNetWorkDispatcher : MonoBehaviour
    {
        internal readonly ConcurrentQueue<HttpRequest> Done = new ConcurrentQueue<HttpRequest>();

        void Update()
        {
            HttpRequest request;
            while (Done.TryDequeue(out request))
            {
                request.Finish();
            }
        }
    }
}
