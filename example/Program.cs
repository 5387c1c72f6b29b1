/*
 * Runs the app without a screen. It starts a local server on a fixed port unless --server names
 * one, points both app URLs at it, builds the launch scene, then loops until Engine.QuitRequested.
 * A background thread queues console lines. Each pass of the loop drains that queue, turning key
 * words into Engine.PressKey, "screen" into a printout of the UI tree and "quit" into
 * Application.Quit. It then steps the engine by the real time passed since the last pass.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace OpelBook.Example
{
    /// <summary>
    /// The host: starts the servers' stand-in (or uses --server URL), builds the launch scene and steps
    /// frames in real time. Typed lines: up, down, left, right, ok, back, home, screen, quit.
    /// </summary>
    public static class Program
    {
        // One port on every run, so the address list the app stored in an earlier run still reaches the server.
        const int ServerPort = 8642;

        public static int Main(string[] args)
        {
            string url = null;
            // The bound i + 1 < Length keeps the value read in range. A trailing --server with no
            // value is ignored, and a later --server overrides an earlier one.
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--server") url = args[i + 1];
            }
            OpelBook.Server.OpelBookServer server = null;
            if (url == null)
            {
                string data = Path.Combine(AppContext.BaseDirectory, "ServerData");
                Directory.CreateDirectory(data);
                server = new OpelBook.Server.OpelBookServer(data);
                // The server is stopped after the loop only when it was started here.
                url = server.Start(ServerPort);
            }
            Console.WriteLine("server " + url);
            OpelBookContext.AppUrl = url;
            OpelBookContext.OpelBookUrl = url;
            LaunchScene.Build();

            var lines = new ConcurrentQueue<string>();
            // When input ends, "quit" is queued so a closed console ends the run. As a background
            // thread, the reader does not keep the process alive.
            new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Enqueue(l.Trim()); lines.Enqueue("quit"); }) { IsBackground = true }.Start();
            var clock = Stopwatch.StartNew();
            double last = 0;
            while (!Engine.QuitRequested)
            {
                while (lines.TryDequeue(out var line))
                {
                    // The inner loop does not stop at "quit", so lines queued after it are still
                    // handled in this pass.
                    if (line == "quit") Application.Quit();
                    else if (line == "screen") Print();
                    else if (Key(line) != KeyCode.None) Engine.PressKey(Key(line));
                    else if (line.Length > 0) Console.WriteLine("keys: up down left right ok back home; screen; quit");
                }
                // The delta is the real time since the previous step, e.g. about 0.016 after a 15
                // ms sleep plus work. The first step gets the time since the clock started.
                double now = clock.Elapsed.TotalSeconds;
                Engine.Step((float)(now - last));
                last = now;
                // Paces the loop at roughly one pass per 15 ms plus the step's own time, instead
                // of spinning.
                Thread.Sleep(15);
            }
            if (server != null) server.Stop();
            return 0;
        }

        static KeyCode Key(string line)
        {
            // An unknown word gives KeyCode.None, which the loop treats as "not a key".
            switch (line)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "ok": return KeyCode.Return;
                case "back": return KeyCode.Escape;
                case "home": return KeyCode.Home;
                default: return KeyCode.None;
            }
        }

        // The object tree under UICanvas: active flags, moved positions, texts, slider values and the selected object.
        static void Print()
        {
            var canvas = GameObject.Find("UICanvas");
            if (canvas != null) Print(canvas.transform, 0);
        }

        static void Print(Transform t, int depth)
        {
            var go = t.gameObject;
            // Indents two spaces per level. "(inactive)" reflects only the object's own flag, not
            // a hidden parent.
            string line = new string(' ', depth * 2) + go.name + (go.activeSelf ? "" : " (inactive)");
            var rect = t as RectTransform;
            // Only a RectTransform away from the origin prints a position, e.g. " @120,0".
            if (rect != null && rect.anchoredPosition != Vector2.zero) line += " @" + rect.anchoredPosition.x + "," + rect.anchoredPosition.y;
            var text = go.GetComponent<Text>();
            if (text != null) line += " \"" + text.text + "\"";
            var slider = go.GetComponent<Slider>();
            if (slider != null) line += " slider=" + slider.value;
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == go) line += "  <- selected";
            Console.WriteLine(line);
            // Children are printed depth-first in sibling order.
            for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1);
        }
    }
}
