// Stands in for Unity's engine types: SceneManager (scene loads through builders registered with Engine).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly List<int> requested = new List<int>();

        // The load happens on a later frame: objects not kept by DontDestroyOnLoad go, then the scene's builder runs.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            loads.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            requested.Add(Time.frameCount);
            return op;
        }

        internal static void Process()
        {
            for (int i = 0; i < loads.Count; i++)
            {
                if (requested[i] >= Time.frameCount) continue;
                var op = loads[i].Value;
                string name = loads[i].Key;
                loads.RemoveAt(i);
                requested.RemoveAt(i);
                i--;
                var build = Engine.SceneBuilder(name);
                if (build == null) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder registered"); continue; }
                foreach (var g in GameObject.all.ToArray())
                    if (g.transform.parent == null && g.InScene && !g.keepOnLoad) g.DestroyNow();
                build();
                op.SetDone();
            }
        }

        internal static void Reset() { loads.Clear(); requested.Clear(); }
    }
}
