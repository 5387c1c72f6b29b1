// Stand-in for the vendored framework's AutoUpdateMgr: hot update of changed files from a server folder into the write path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using NsHttpClient;
using UnityEngine;

namespace AutoUpdate
{
    public class AutoUpdateMgr : Singleton<AutoUpdateMgr>
    {
        public Action<AutoUpdateState> OnStateChanged;
        public Action<AutoUpdateErrorType, int> OnError;

        private readonly Queue<Action> events = new Queue<Action>();
        private int run;
        private volatile float downProcess;

        public AutoUpdateState State { get; private set; }

        public float DownProcess
        {
            get { return downProcess; }
        }

        // Reads url/version.txt and url/fileList.txt ("asset path, size, md5" a line) and downloads into the
        // write path every file whose local copy differs. timeOut is in seconds, bufSize the read buffer.
        public void StartAutoUpdate(string url, int timeOut, int bufSize)
        {
            int id;
            lock (events)
            {
                id = ++run;
                events.Clear();
            }
            downProcess = 0;
            Utils.FilePathMgr paths = Utils.FilePathMgr.Instance;
            string writePath = paths.WritePath;
            new Thread(() => Work(id, url ?? string.Empty, timeOut, Math.Max(1024, bufSize), writePath, paths))
            {
                IsBackground = true,
                Name = "AutoUpdate"
            }.Start();
        }

        // Called each frame on the main thread: hands out the states and errors the update thread reached.
        public void Update()
        {
            while (true)
            {
                Action a;
                lock (events)
                {
                    if (events.Count == 0)
                    {
                        return;
                    }
                    a = events.Dequeue();
                }
                a();
            }
        }

        private bool Send(int id, Action a)
        {
            lock (events)
            {
                if (id != run)
                {
                    return false;
                }
                events.Enqueue(a);
                return true;
            }
        }

        private bool SendState(int id, AutoUpdateState state)
        {
            return Send(id, () =>
            {
                State = state;
                if (OnStateChanged != null)
                {
                    OnStateChanged(state);
                }
            });
        }

        private void SendError(int id, AutoUpdateErrorType error, int code)
        {
            Send(id, () =>
            {
                if (OnError != null)
                {
                    OnError(error, code);
                }
            });
        }

        private void Work(int id, string url, int timeOut, int bufSize, string writePath, Utils.FilePathMgr paths)
        {
            string baseUrl = url.EndsWith("/") ? url : url + "/";
            int code;
            SendState(id, AutoUpdateState.auCheckVersionReq);
            byte[] version = Get(baseUrl + "version.txt", timeOut, bufSize, out code);
            if (version == null)
            {
                SendError(id, AutoUpdateErrorType.auError_NoGetVersion, code);
                return;
            }
            SendState(id, AutoUpdateState.auGetResListReq);
            byte[] list = Get(baseUrl + "fileList.txt", timeOut, bufSize, out code);
            if (list == null)
            {
                SendError(id, AutoUpdateErrorType.auError_NoGetFileList, code);
                return;
            }

            // Files whose copy in use (the write path's, else StreamingAssets') has another md5.
            List<string[]> changed = new List<string[]>();
            long total = 0;
            foreach (string line in System.Text.Encoding.UTF8.GetString(list).Split('\n'))
            {
                string[] parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 3)
                {
                    continue;
                }
                if (!string.Equals(Md5(paths.FindFile(parts[0])), parts[2], StringComparison.OrdinalIgnoreCase))
                {
                    long size;
                    long.TryParse(parts[1], out size);
                    total += Math.Max(1, size);
                    changed.Add(parts);
                }
            }

            if (!SendState(id, AutoUpdateState.auUpdateFileProcess))
            {
                return;
            }
            long done = 0;
            foreach (string[] file in changed)
            {
                byte[] data = Get(baseUrl + file[0], timeOut, bufSize, out code);
                if (id != run)
                {
                    return;
                }
                if (data == null || !string.Equals(Md5(data), file[2], StringComparison.OrdinalIgnoreCase))
                {
                    SendError(id, AutoUpdateErrorType.auError_FileDown, data == null ? code : -2);
                    return;
                }
                string target = Path.Combine(writePath, file[0]);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.WriteAllBytes(target, data);
                long size;
                long.TryParse(file[1], out size);
                done += Math.Max(1, size);
                downProcess = Math.Min(1f, (float)done / total);
            }
            File.WriteAllBytes(Path.Combine(writePath, "version.txt"), version);
            SendState(id, AutoUpdateState.auFinished);
            SendState(id, AutoUpdateState.auEnd);
        }

        private static string Md5(string file)
        {
            return File.Exists(file) ? Md5(File.ReadAllBytes(file)) : null;
        }

        private static string Md5(byte[] data)
        {
            return Convert.ToHexString(MD5.HashData(data)).ToLower();
        }

        // GET of a whole body through HttpHelper, waited for on the update thread; null with the listener's
        // end status on failure, time-out or a non-2xx answer.
        private static byte[] Get(string url, int timeOut, int bufSize, out int code)
        {
            FileResponse response = new FileResponse(bufSize);
            HttpHelper.OpenUrl(url, response, null, null, timeOut);
            response.Ended.Wait();
            code = (int)response.Status;
            return response.Status == HttpListenerStatus.hsDone ? response.Body : null;
        }

        private class FileResponse : HttpClientResponse
        {
            public readonly ManualResetEventSlim Ended = new ManualResetEventSlim();

            public FileResponse(int bufSize) : base(bufSize)
            {
            }

            public byte[] Body
            {
                get { return Bytes; }
            }

            public override void OnEnd()
            {
                base.OnEnd();
                Ended.Set();
            }
        }
    }
}
