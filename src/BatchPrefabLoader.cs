/*
 * Loads a list of prefab paths synchronously through ResourceMgr, makes an inactive copy of each
 * one and keeps the copies in an array that lines up with the input paths. LoadPrefabs only runs
 * from UNLOAD, sets LOADED and then calls its callback. Unload destroys the copies and returns to
 * UNLOAD, so the same loader can load another batch. FindGameObject looks up a copy by name, and
 * only while LOADED.
 */
using System;
using UnityEngine;

/// <summary>
/// 批量预置体加载器
/// </summary>
public class BatchPrefabLoader
{
    public enum BatchLoaderState
    {
        UNLOAD,
        LOADING,
        LOADED,
    }

    System.Action onComplete;
    BatchLoaderState loaderState;
    GameObject[] prefabs;
    int index;

    public BatchPrefabLoader()
    {
        loaderState = BatchLoaderState.UNLOAD;
    }

    /// <summary>
    /// Returns without calling onComplete when ress is null or a batch is already held, so Unload
    /// must come first before another load. An empty or unresolved path leaves null at its index,
    /// which keeps prefabs[i] matched to ress[i].
    /// </summary>
    public void LoadPrefabs(string[] ress, System.Action<GameObject[]> onComplete)
    {
        if (ress == null || loaderState != BatchLoaderState.UNLOAD)
            return;

        prefabs = new GameObject[ress.Length];
        index = 0;
        for (int i = 0; i < ress.Length; i++)
        {
            if (!string.IsNullOrEmpty(ress[i]))
            {
                GameObject prefab = ResourceMgr.Instance.LoadPrefab(ress[i], ResourceCacheType.rctRefAdd);
                if (prefab == null)
                    continue;
                prefabs[i] = UnityEngine.Object.Instantiate(prefab);
                // Instantiate gives the clone Unity's "(Clone)" suffix. Copying the prefab's name
                // lets FindGameObject match on the asset name.
                prefabs[i].name = prefab.name;
                prefabs[i].SetActive(false);
                // The source prefab is passed to DestroyObject once its inactive copy exists, and
                // only the copies are kept.
                ResourceMgr.Instance.DestroyObject(prefab, false);
            }
        }
        // The callback gets the array even when some entries are null.
        loaderState = BatchLoaderState.LOADED;
        onComplete(prefabs);
    }

    public void Unload(bool isNow)
    {
        if (prefabs != null)
        {
            for (int i = 0; i < prefabs.Length; i++)
            {
                if (prefabs[i] != null)
                {
                    ResourceMgr.Instance.DestroyObject(prefabs[i], false);
                }
            }
        }
        prefabs = null;
        loaderState = BatchLoaderState.UNLOAD;
    }

    /// <summary>
    /// Returns the first non-null copy whose name equals name. It returns null for an empty name,
    /// when no batch is held, or in any state other than LOADED. If the same path appears twice,
    /// only the copy at the lower index can be found.
    /// </summary>
    public GameObject FindGameObject(string name)
    {
        if (prefabs == null || string.IsNullOrEmpty(name) || loaderState != BatchLoaderState.LOADED)
            return null;

        for (int i = 0; i < prefabs.Length; i++)
        {
            if (prefabs[i] != null && prefabs[i].name == name)
                return prefabs[i];
        }

        return null;
    }

    public BatchLoaderState LoaderState
    {
        get { return loaderState; }
    }

    public System.Action OnComplete
    {
        get { return onComplete; }
        set { onComplete = value; }
    }

    public GameObject[] Prefabs
    {
        get { return prefabs; }
    }
}
