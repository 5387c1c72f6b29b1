using System;
using System.IO;
using System.Reflection;
using System.Threading;
using OpelBook.Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OpelBook.Tests
{
    /// <summary>
    /// One fresh engine world per test: its own folders, PlayerPrefs and (on request) the servers' stand-in.
    /// </summary>
    public abstract class World : IDisposable
    {
        protected readonly string Root = Path.Combine(Path.GetTempPath(), "opelbook-" + Guid.NewGuid().ToString("N"));
        protected readonly string Data;
        protected OpelBookServer Server;
        protected string Url;

        protected World()
        {
            Data = Path.Combine(Root, "server");
            Directory.CreateDirectory(Data);
            Application.persistentDataPath = Path.Combine(Root, "persist");
            Engine.Reset();
            OpelBookContext.LuaFileByAB = true;
            OpelBookContext.AppUrl = OpelBookContext.OpelBookUrl = "http://127.0.0.1:9";
            typeof(PelreTec.SDK.Pay.ValvobexPayManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        protected string WritePath { get { return Utils.FilePathMgr.Instance.WritePath; } }

        /// <summary>The running Lua state, where a test defines the script tables beyond GameFacde.lua.</summary>
        protected static LuaInterface.LuaState Lua
        {
            get { return (LuaInterface.LuaState)typeof(LuaManager).GetField("lua", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LuaManager.Instance); }
        }

        /// <summary>The servers' stand-in on this machine, with the code pointed at it.</summary>
        protected string StartServer()
        {
            Server = new OpelBookServer(Data);
            Url = Server.Start();
            OpelBookContext.AppUrl = Url;
            OpelBookContext.OpelBookUrl = Url;
            return Url;
        }

        /// <summary>The launch scene's objects, as the host makes them.</summary>
        protected void BuildLaunchScene()
        {
            OpelBook.Example.LaunchScene.Build();
        }

        protected void Frames(int count, float deltaTime = 1f / 30)
        {
            for (int i = 0; i < count; i++) Engine.Step(deltaTime);
        }

        /// <summary>Steps frames (letting real time pass for HTTP) until the condition holds; false on time-out.</summary>
        protected bool RunUntil(Func<bool> done, float seconds = 20, float deltaTime = 1f / 30)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.UtcNow > end) return false;
                Engine.Step(deltaTime);
                Thread.Sleep(2);
            }
            return true;
        }

        protected void Key(KeyCode key)
        {
            Engine.PressKey(key);
            Engine.Step();
        }

        /// <summary>A PNG header of the given width (the width tells the test's images apart).</summary>
        protected static byte[] Png(int width)
        {
            var d = new byte[24];
            new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(d, 0);
            d[19] = (byte)width;
            d[23] = 1;
            return d;
        }

        protected void WriteData(string path, string text)
        {
            WriteData(path, System.Text.Encoding.UTF8.GetBytes(text));
        }

        protected void WriteData(string path, byte[] bytes)
        {
            string file = Path.Combine(Data, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, bytes);
        }

        public virtual void Dispose()
        {
            if (Server != null) Server.Stop();
            Engine.Reset();
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
