// Stand-in for the vendored framework's resource manager: assets read from the write path or StreamingAssets, a folder is a bundle.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Utils
{
    public class FilePathMgr : Singleton<FilePathMgr>
    {
        private string madePath;

        // Hot-updated files: a folder under Application.persistentDataPath.
        public string WritePath
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "res");
                if (path != madePath)
                {
                    Directory.CreateDirectory(path);
                    madePath = path;
                }
                return path;
            }
        }

        // The content folders, first match wins: hot-updated files, then the shipped ones.
        public string[] Roots
        {
            get { return new[] { WritePath, Application.streamingAssetsPath }; }
        }

        // The file behind an asset path: the write path's copy first, then StreamingAssets; null when neither has it.
        public string FindFile(string assetPath)
        {
            foreach (string root in Roots)
            {
                string file = Path.Combine(root, assetPath);
                if (File.Exists(file))
                {
                    return file;
                }
            }
            return null;
        }
    }
}

public class AssetInfo
{
    private readonly List<string> subFiles;

    public AssetInfo(List<string> subFiles)
    {
        this.subFiles = subFiles;
    }

    public IEnumerator<string> GetSubFilesIter()
    {
        return subFiles.GetEnumerator();
    }
}

public class AssetLoader
{
    // Bundle (folder) path -> asset paths inside it.
    private readonly Dictionary<string, List<string>> bundles = new Dictionary<string, List<string>>();

    public void Index(IEnumerable<string> roots)
    {
        bundles.Clear();
        foreach (string root in roots)
        {
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
            {
                continue;
            }
            foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                string assetPath = Path.GetRelativePath(root, file).Replace('\\', '/').ToLower();
                List<string> files;
                if (!bundles.TryGetValue(BundleOf(assetPath), out files))
                {
                    bundles[BundleOf(assetPath)] = files = new List<string>();
                }
                if (!files.Contains(assetPath))
                {
                    files.Add(assetPath);
                }
            }
        }
        foreach (List<string> files in bundles.Values)
        {
            files.Sort(StringComparer.Ordinal);
        }
    }

    public int Count
    {
        get { return bundles.Count; }
    }

    public AssetInfo FindAssetInfo(string path)
    {
        List<string> files;
        if (string.IsNullOrEmpty(path) || !bundles.TryGetValue(BundleOf(path.ToLower()), out files) || !files.Contains(path.ToLower()))
        {
            return null;
        }
        return new AssetInfo(files);
    }

    private static string BundleOf(string assetPath)
    {
        int i = assetPath.LastIndexOf('/');
        return i < 0 ? string.Empty : assetPath.Substring(0, i);
    }
}

public class AssetCacheManager : Singleton<AssetCacheManager>
{
    private class Entry
    {
        public string Path;
        public Object Asset;
        public int RefCount;
    }

    private readonly Dictionary<string, Entry> byPath = new Dictionary<string, Entry>();
    private readonly Dictionary<Object, Entry> byAsset = new Dictionary<Object, Entry>(ReferenceEqualityComparer.Instance);

    public Object Find(string path, ResourceCacheType cacheType)
    {
        Entry entry;
        if (!byPath.TryGetValue(path, out entry))
        {
            return null;
        }
        if (entry.Asset == null)
        {
            byPath.Remove(path);
            byAsset.Remove(entry.Asset);
            return null;
        }
        AddRef(entry, cacheType);
        return entry.Asset;
    }

    public void Add(string path, Object asset, ResourceCacheType cacheType)
    {
        if (asset == null || cacheType == ResourceCacheType.rctNone)
        {
            return;
        }
        Entry entry = new Entry { Path = path, Asset = asset };
        byPath[path] = entry;
        byAsset[asset] = entry;
        AddRef(entry, cacheType);
    }

    private static void AddRef(Entry entry, ResourceCacheType cacheType)
    {
        if (cacheType == ResourceCacheType.rctRefAdd)
        {
            entry.RefCount++;
        }
    }

    // Drops one reference (all of them when compulsive); false when obj is not a cached asset.
    public bool Release(Object obj, bool compulsive)
    {
        Entry entry;
        if (ReferenceEquals(obj, null) || !byAsset.TryGetValue(obj, out entry))
        {
            return false;
        }
        entry.RefCount = compulsive ? 0 : Math.Max(0, entry.RefCount - 1);
        return true;
    }

    // Unloads cached assets nobody references (with isAll also those still referenced).
    public void ClearUnUsed(bool isAll)
    {
        List<Entry> unused = new List<Entry>();
        foreach (Entry entry in byPath.Values)
        {
            if (isAll || entry.RefCount <= 0)
            {
                unused.Add(entry);
            }
        }
        foreach (Entry entry in unused)
        {
            byPath.Remove(entry.Path);
            byAsset.Remove(entry.Asset);
            if (entry.Asset != null)
            {
                Object.Destroy(entry.Asset);
            }
        }
    }

    // Forgets every cached asset without destroying it, so the next load reads the files again.
    public void Forget()
    {
        byPath.Clear();
        byAsset.Clear();
    }
}

public class ResourceMgr : Singleton<ResourceMgr>
{
    private readonly AssetLoader assetLoader = new AssetLoader();

    public AssetLoader AssetLoader
    {
        get { return assetLoader; }
    }

    // Indexes both content folders; the answer comes on the next frame.
    public void LoadConfigs(Action<bool> onEnd)
    {
        assetLoader.Index(Utils.FilePathMgr.Instance.Roots);
        bool ok = assetLoader.Count > 0;
        Engine.Post(() =>
        {
            if (onEnd != null)
            {
                onEnd(ok);
            }
        });
    }

    public void AutoUpdateClear()
    {
        AssetCacheManager.Instance.Forget();
    }

    public byte[] LoadBytes(string path, ResourceCacheType cacheType)
    {
        string file = Utils.FilePathMgr.Instance.FindFile(path.ToLower());
        return file == null ? null : File.ReadAllBytes(file);
    }

    public string LoadText(string path, ResourceCacheType cacheType)
    {
        string file = Utils.FilePathMgr.Instance.FindFile(path.ToLower());
        return file == null ? null : File.ReadAllText(file);
    }

    public GameObject LoadPrefab(string path, ResourceCacheType cacheType)
    {
        return LoadObject(path, cacheType) as GameObject;
    }

    public Texture LoadTexture(string path, ResourceCacheType cacheType)
    {
        return LoadObject(path, cacheType) as Texture;
    }

    public void LoadPrefabAsync(string path, Action<float, bool, GameObject> onProcess, ResourceCacheType cacheType, int priority)
    {
        LoadAsync(path, onProcess, cacheType);
    }

    public void LoadTextureAsync(string path, Action<float, bool, Texture> onProcess, ResourceCacheType cacheType, int priority)
    {
        LoadAsync(path, onProcess, cacheType);
    }

    public void LoadAudioClipAsync(string path, Action<float, bool, AudioClip> onProcess, ResourceCacheType cacheType, int priority)
    {
        LoadAsync(path, onProcess, cacheType);
    }

    // A cached asset loses a reference; an instance in the scene is destroyed.
    public void DestroyObject(Object obj, bool compulsive)
    {
        if (!AssetCacheManager.Instance.Release(obj, compulsive) && obj != null && obj is GameObject)
        {
            Object.Destroy(obj);
        }
    }

    // Answered on a later frame: (1, true, asset) when found, (0, false, null) when not.
    private void LoadAsync<T>(string path, Action<float, bool, T> onProcess, ResourceCacheType cacheType) where T : Object
    {
        Engine.Post(() =>
        {
            T asset = LoadObject(path, cacheType) as T;
            if (onProcess != null)
            {
                onProcess(asset != null ? 1f : 0f, asset != null, asset);
            }
        });
    }

    private Object LoadObject(string path, ResourceCacheType cacheType)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        path = path.ToLower();
        Object asset = AssetCacheManager.Instance.Find(path, cacheType);
        if (asset != null)
        {
            return asset;
        }
        string file = Utils.FilePathMgr.Instance.FindFile(path);
        if (file == null)
        {
            Debug.LogWarning("ResourceMgr: no asset " + path);
            return null;
        }
        asset = AssetFiles.Read(path, File.ReadAllBytes(file));
        AssetCacheManager.Instance.Add(path, asset, cacheType);
        return asset;
    }
}
