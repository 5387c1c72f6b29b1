// Stand-in for Unity's AssetBundle: a zip whose entries are assets at their asset paths.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Func<byte[]>> entries = new Dictionary<string, Func<byte[]>>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        AssetBundle() { }

        /// <summary>
        /// Reads a zip archive, not Unity's bundle format: directory entries are skipped and each
        /// file's bytes are kept under its path with forward slashes.
        /// </summary>
        static AssetBundle FromZip(byte[] zip)
        {
            var bundle = new AssetBundle();
            using (var archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
                foreach (var e in archive.Entries)
                {
                    if (e.FullName.EndsWith("/")) continue;
                    var ms = new MemoryStream();
                    using (var s = e.Open()) s.CopyTo(ms);
                    var bytes = ms.ToArray();
                    bundle.entries[e.FullName.Replace('\\', '/')] = () => bytes;
                }
            return bundle;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try { return FromZip(binary); }
            catch (Exception e) when (e is InvalidDataException || e is ArgumentNullException)
            {
                Debug.LogError("AssetBundle.LoadFromMemory: the data is not an asset bundle (" + e.Message + ")");
                return null;
            }
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            var request = new AssetBundleCreateRequest();
            Engine.Post(() => { request.assetBundle = LoadFromMemory(binary); request.SetDone(); });
            return request;
        }

        // By asset path (with or without extension) or by file name without extension, case ignored.
        public Object LoadAsset(string name, Type type)
        {
            if (destroyed || string.IsNullOrEmpty(name)) return null;
            foreach (var pair in entries)
            {
                var path = pair.Key;
                var bare = Path.ChangeExtension(path, null);
                if (!Same(path, name) && !Same(bare, name) && !Same(Path.GetFileName(bare), name)) continue;
                if (!loaded.TryGetValue(path, out var asset) || asset == null) loaded[path] = asset = AssetFiles.Read(path, pair.Value());
                if (type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            var request = new AssetBundleRequest();
            Engine.Post(() => { request.asset = LoadAsset(name, typeof(T)); request.SetDone(); });
            return request;
        }

        static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

        // With true, every asset loaded from the bundle is destroyed too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var asset in loaded.Values) if (asset != null) DestroyImmediate(asset);
            loaded.Clear();
            entries.Clear();
            DestroyImmediate(this);
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
