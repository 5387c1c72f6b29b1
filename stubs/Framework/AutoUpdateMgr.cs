// Stand-in for the vendored framework's AutoUpdateMgr: hot update of changed files from a server folder into the write path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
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
            new Thread(() => Work(id, url ?? string.Empty, timeOut * 1000, Math.Max(1024, bufSize), writePath, paths))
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

        private void Work(int id, string url, int timeOutMs, int bufSize, string writePath, Utils.FilePathMgr paths)
        {
            string baseUrl = url.EndsWith("/") ? url : url + "/";
            int code;
            SendState(id, AutoUpdateState.auCheckVersionReq);
            byte[] version = Get(baseUrl + "version.txt", timeOutMs, bufSize, null, out code);
            if (version == null)
            {
                SendError(id, AutoUpdateErrorType.auError_NoGetVersion, code);
                return;
            }
            SendState(id, AutoUpdateState.auGetResListReq);
            byte[] list = Get(baseUrl + "fileList.txt", timeOutMs, bufSize, null, out code);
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
                if (parts.Length < 3 || parts[0].Contains(".."))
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
                long before = done;
                byte[] data = Get(baseUrl + file[0], timeOutMs, bufSize, n =>
                {
                    done += n;
                    downProcess = Math.Min(1f, (float)done / total);
                }, out code);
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
                File.WriteAllBytes(target + ".tmp", data);
                File.Move(target + ".tmp", target, true);
                long size;
                long.TryParse(file[1], out size);
                done = before + Math.Max(1, size);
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

        // GET of a whole body; null with the HTTP status (or -1) on failure, time-out or a non-2xx answer.
        private static byte[] Get(string url, int timeOutMs, int bufSize, Action<int> onRead, out int code)
        {
            code = -1;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Timeout = timeOutMs;
                req.ReadWriteTimeout = timeOutMs;
                req.Proxy = null;
                using (HttpWebResponse rep = (HttpWebResponse)req.GetResponse())
                using (Stream stream = rep.GetResponseStream())
                using (MemoryStream body = new MemoryStream())
                {
                    code = (int)rep.StatusCode;
                    if (code < 200 || code > 299)
                    {
                        return null;
                    }
                    byte[] buf = new byte[bufSize];
                    int n;
                    while ((n = stream.Read(buf, 0, buf.Length)) > 0)
                    {
                        body.Write(buf, 0, n);
                        if (onRead != null)
                        {
                            onRead(n);
                        }
                    }
                    return body.ToArray();
                }
            }
            catch (Exception e)
            {
                HttpWebResponse rep = (e as WebException)?.Response as HttpWebResponse;
                if (rep != null)
                {
                    code = (int)rep.StatusCode;
                }
                return null;
            }
        }
    }
}
