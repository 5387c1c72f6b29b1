using System.Collections.Concurrent;
using UnityEngine;

namespace PelreZa.HttpNetWork
{
    /// <summary>
    /// Init makes (once per scene set, again after the object is gone) the object whose Update hands replies of
    /// requests made without postToMainThread to their callbacks on the main thread.
    /// </summary>
    public static class HttpNetWorkInitailizer
    {
        internal static readonly ConcurrentQueue<HttpRequest> Done = new ConcurrentQueue<HttpRequest>();
        internal static int Generation;
        static HttpNetWorkDispatcher dispatcher;

        static HttpNetWorkInitailizer()
        {
            Engine.Resetting += () =>
            {
                Generation++;
                HttpRequest stale;
                while (Done.TryDequeue(out stale))
                {
                }
            };
        }

        public static void Init()
        {
            if (dispatcher != null)
            {
                return;
            }
            var go = new GameObject("[HttpNetWork]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            dispatcher = go.AddComponent<HttpNetWorkDispatcher>();
        }
    }

    public class HttpNetWorkDispatcher : MonoBehaviour
    {
        void Update()
        {
            HttpRequest request;
            while (HttpNetWorkInitailizer.Done.TryDequeue(out request))
            {
                request.Finish();
            }
        }
    }
}
