// Stands in for Unity's engine types: the player loop (Engine), Time, Input, KeyCode, Screen, Application, Debug.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // Drives the stand-in the way the player does; nothing runs on its own clock.
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<int> clicked = new HashSet<int>();

        public static bool QuitRequested { get; internal set; }
        public static event Action Resetting;

        public static void PressKey(KeyCode key) { lock (pressed) pressed.Add(key); }
        public static void PressMouseButton(int button) { lock (pressed) clicked.Add(button); }
        public static void Post(Action a) { posted.Enqueue(a); }
        public static void SendMessage(string gameObjectName, string method, string arg)
        {
            Post(() =>
            {
                var go = GameObject.Find(gameObjectName);
                if (go == null) Debug.LogError("SendMessage: no GameObject " + gameObjectName);
                else go.SendMessage(method, arg);
            });
        }
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        internal static Action SceneBuilder(string name) { return scenes.TryGetValue(name, out var b) ? b : null; }
        internal static void QueueDestroy(Object o, float at) { destroys.Add(new KeyValuePair<Object, float>(o, at)); }

        public static void Step(float deltaTime = 1f / 30)
        {
            Time.Advance(deltaTime);
            lock (pressed)
            {
                Input.Begin(pressed, clicked);
                pressed.Clear();
                clicked.Clear();
            }
            for (int n = posted.Count; n > 0 && posted.TryDequeue(out var a); n--)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            SceneManagement.SceneManager.Process();
            var list = behaviours.ToArray();
            foreach (var mb in list)
                if (!mb.started && Runs(mb)) { mb.started = true; mb.Call("Start"); }
            foreach (var mb in list)
                if (mb.started && Runs(mb)) mb.Call("Update");
            foreach (var co in coroutines.ToArray())
                if (!co.owner.destroyed && co.Ready()) co.Advance();
            foreach (var mb in list)
                if (mb.started && Runs(mb)) mb.Call("LateUpdate");
            var due = destroys.FindAll(d => d.Value <= Time.time);
            destroys.RemoveAll(d => d.Value <= Time.time);
            foreach (var d in due) if (d.Key) d.Key.DestroyNow();
            behaviours.RemoveAll(mb => mb.destroyed);
            coroutines.RemoveAll(co => co.done || co.owner.destroyed);
        }
        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.Live; }

        internal static void Quit()
        {
            QuitRequested = true;
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.InScene) mb.Call("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        // Back to a fresh start: every object gone at once, clocks, input and queues cleared.
        public static void Reset()
        {
            foreach (var g in GameObject.all.ToArray())
            {
                foreach (var c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) mb.routines.Clear(); }
                g.destroyed = true;
            }
            GameObject.all.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroys.Clear();
            while (posted.TryDequeue(out _)) { }
            lock (pressed) { pressed.Clear(); clicked.Clear(); Input.Begin(pressed, clicked); }
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            EventSystems.EventSystem.current = null;
            QuitRequested = false;
            PlayerPrefs.Load();
            Resetting?.Invoke();
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Input
    {
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<int> mouseDown = new HashSet<int>();
        internal static void Begin(HashSet<KeyCode> keys, HashSet<int> buttons)
        {
            down = new HashSet<KeyCode>(keys);
            mouseDown = new HashSet<int>(buttons);
        }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
    }

    // Unity's numeric key values.
    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278,
        Joystick1Button0 = 350, Joystick1Button1 = 351, Joystick2Button0 = 370,
    }

    public enum RuntimePlatform { Android = 11 }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = -2;
    }

    public static class Application
    {
        static string persistent;
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        // Writable; a test or the host may point it elsewhere (non-Unity setter).
        public static string persistentDataPath
        {
            get
            {
                var p = persistent ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(p);
                return p;
            }
            set { persistent = value; PlayerPrefs.Load(); }
        }
        /// <summary>
        /// Unlike Unity, the process does not end: OnApplicationQuit is sent, PlayerPrefs are saved
        /// and Engine.QuitRequested is set for the host to act on.
        /// </summary>
        public static void Quit() { Engine.Quit(); }
    }

    public static class Debug
    {
        static readonly object gate = new object();
        /// <summary>
        /// Every level goes to standard output with a text prefix, not to Unity's player log with a
        /// log type and stack trace.
        /// </summary>
        static void Write(string s) { lock (gate) Console.Out.WriteLine(s); }
        public static void Log(object message) { Write(message?.ToString() ?? "Null"); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception exception) { Write("Exception: " + exception); }
    }
}
