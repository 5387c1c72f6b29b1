/*
 * Pools Unity GameObjects by name so that effects can be reused instead of being instantiated each
 * time. PoolManager keeps one GameObjectPoolInfo per unique name. InitGameObject must run after
 * the infos are added and before any get, because it loads each prefab into Body, and new
 * instances are cloned from Body. Each info tracks its instances with an in-use flag: a get takes
 * a free instance or clones a new one, a recycle clears the flag and parks the object inactive
 * under PoolManager.PoolRoot, and Clear destroys the instances. Instances are matched by
 * reference, so callers must return the same object under the same pool name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelreZa;

/// <summary>
/// GameObject 池目标
/// </summary>
public class GameObjectPoolTarget
{
    /// <summary>
    /// 是否在使用
    /// </summary>
    public bool IsUse;
    /// <summary>
    /// 游戏物体
    /// </summary>
    public GameObject GO;
    public GameObjectPoolTarget(bool isUse, GameObject go)
    {
        IsUse = isUse;
        GO = go;
    }
}
/// <summary>
/// GameObject 池信息
/// </summary>
public class GameObjectPoolInfo
{
    public string Name;
    /// <summary>
    /// 资源路径
    /// </summary>
    public string Res;
    /// <summary>
    /// 预制体
    /// </summary>
    public GameObject Body;
    /// <summary>
    /// 池子
    /// </summary>
    public IList<GameObjectPoolTarget> Pool;

    /// <summary>
    /// Body starts null and is filled by PoolManager.InitGameObject. The list starts empty and
    /// grows only in CreateGameObject.
    /// </summary>
    public GameObjectPoolInfo(string name, string res)
    {
        Name = name;
        Res = res;
        Body = null;
        Pool = new List<GameObjectPoolTarget>();
    }

    /// <summary>
    /// 获取游戏物体
    /// </summary>
    /// <returns></returns>
    public GameObject GetGameObject()
    {
        GameObject go = null;
        // This is a linear scan for the first free slot. For example, with slots [used, free,
        // free] it takes index 1 and marks it used, so the next call takes index 2.
        for (int i = 0; i < Pool.Count; i++)
        {
            if (Pool[i] != null && !Pool[i].IsUse)
            {
                go = Pool[i].GO;
                Pool[i].IsUse = true;
                break;
            }
        }
        // No free slot was found, so a new instance is cloned; it is added to the pool already
        // marked in use.
        if (go == null)
        {
            go = CreateGameObject();
        }
        // Recycled objects are inactive, so the object is reactivated whether it was reused or
        // newly created.
        go.SetActive(true);
        go.transform.Rotate(Vector3.up, 0, Space.Self);
        return go;
    }
    /// <summary>
    /// 创建游戏物体
    /// </summary>
    /// <returns></returns>
    private GameObject CreateGameObject()
    {
        // The clone is renamed to the pool name, which replaces the "(Clone)" suffix that Unity
        // adds.
        var go = GameObject.Instantiate(Body);
        go.name = Name;
        // The slot is added with IsUse set to true because the object goes straight to the caller.
        this.Pool.Add(new GameObjectPoolTarget(true, go));
        return go;
    }
    /// <summary>
    /// 回收游戏物体
    /// </summary>
    /// <param name="go"></param>
    public void Recycle(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Matching is by reference, and the scan continues after a match, so every slot holding
        // this object is released. An object that did not come from this pool is ignored.
        for (int i = 0; i < Pool.Count; i++)
        {
            if (Pool[i] != null && Pool[i].GO == go)
            {
                Pool[i].IsUse = false;
                // Parenting the object under PoolRoot detaches it from whatever the caller had
                // attached it to.
                Pool[i].GO.transform.SetParent(Singleton<PoolManager>.Instance.PoolRoot);
                Pool[i].GO.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 回收自己的全部
    /// </summary>
    public void RecycleAll()
    {
        // Unlike Recycle, this also resets the local position to zero under PoolRoot. Destroyed
        // objects are passed over, as in Clear.
        for (int i = 0; i < Pool.Count; i++)
        {
            if (Pool[i] != null && Pool[i].GO != null)
            {
                Pool[i].IsUse = false;
                Pool[i].GO.transform.SetParent(Singleton<PoolManager>.Instance.PoolRoot);
                Pool[i].GO.transform.localPosition = Vector3.zero;
                Pool[i].GO.SetActive(false);
            }
        }
    }

    public void Clear()
    {
        // Destroyed objects are skipped. The list is then emptied, so later gets clone fresh
        // instances from Body.
        for (int i = 0; i < Pool.Count; i++)
        {
            if (Pool[i] != null && Pool[i].GO != null)
            {
                GameObject.Destroy(Pool[i].GO);
            }
        }
        Pool.Clear();
    }
}
/// <summary>
/// 系统对象池
/// GameObject
/// </summary>
public class PoolManager : Singleton<PoolManager>
{
    /// <summary>
    /// 回收池子的根节点
    /// </summary>
    public Transform PoolRoot;
    /// <summary>
    /// GameObject池信息
    /// </summary>
    private IList<GameObjectPoolInfo> poolGameObjectInfos = new List<GameObjectPoolInfo>();
    /// <summary>
    /// 资源处理进度
    /// </summary>
    private System.Action<float, bool> onComplete;

    /// <summary>
    /// Loads the prefab for each valid info and reports progress as share * i. With 4 pools, the
    /// callback receives 0, 0.25, 0.5 and 0.75, then a final (1, true). Infos that lack a name or
    /// resource path are skipped and get no report. With no infos, the method returns before it
    /// calls the callback at all.
    /// </summary>
    public void InitGameObject(System.Action<float, bool> onComplete)
    {
        if (poolGameObjectInfos == null || poolGameObjectInfos.Count <= 0)
        {
            return;
        }
        var share = 1.0f / poolGameObjectInfos.Count;
        for (int i = 0; i < poolGameObjectInfos.Count; i++)
        {
            if (poolGameObjectInfos[i] != null && !string.IsNullOrEmpty(poolGameObjectInfos[i].Name) && !string.IsNullOrEmpty(poolGameObjectInfos[i].Res))
            {
                poolGameObjectInfos[i].Body = Singleton<ResourceMgr>.Instance.LoadPrefab(poolGameObjectInfos[i].Res, ResourceCacheType.rctRefAdd);
                if (onComplete != null)
                {
                    onComplete(share * i, false);
                }
            }
        }
        if (onComplete != null)
        {
            onComplete(1, true);
        }
    }

    /// <summary>
    /// 添加一个GameObject池信息
    /// </summary>
    /// <param name="poolInfo"></param>
    public void AddGameObjectPoolInfo(GameObjectPoolInfo poolInfo)
    {
        if (poolInfo == null)
        {
            return;
        }
        // Names are unique. An info whose name is already registered is dropped without notice, so
        // the first registration's resource path stays in effect.
        if (!IsGameObjectExist(poolInfo.Name))
        {
            poolGameObjectInfos.Add(poolInfo);
        }
    }

    /// <summary>
    /// 是否存在池子
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public bool IsGameObjectExist(string name)
    {
        // A null or empty name never counts as existing. As a result, infos with such names are
        // still added by AddGameObjectPoolInfo, but FindGameObjectPoolInfo never returns them.
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }
        for (int i = 0; i < poolGameObjectInfos.Count; i++)
        {
            if (poolGameObjectInfos[i] != null)
            {
                if (poolGameObjectInfos[i].Name == name)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 查找游戏物体池子信息
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObjectPoolInfo FindGameObjectPoolInfo(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        // Returns the first info whose name matches exactly, using case-sensitive ordinal
        // comparison.
        for (int i = 0; i < poolGameObjectInfos.Count; i++)
        {
            if (poolGameObjectInfos[i] != null)
            {
                if (poolGameObjectInfos[i].Name == name)
                {
                    return poolGameObjectInfos[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 获取游戏物体
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject GetGameObject(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        // Returns null when the name is unknown. Otherwise the pool hands out a free instance or a
        // new one.
        var info = FindGameObjectPoolInfo(name);
        if (info == null)
        {
            return null;
        }
        return info.GetGameObject();
    }

    /// <summary>
    /// 回收游戏物体
    /// </summary>
    /// <param name="name"></param>
    /// <param name="go"></param>
    public void RecycleGameObject(string name, GameObject go)
    {
        if (string.IsNullOrEmpty(name) || go == null)
        {
            return;
        }
        // An object recycled under the wrong name is not found in that pool, so it stays active
        // where it is.
        var info = FindGameObjectPoolInfo(name);
        if (info != null)
        {
            info.Recycle(go);
        }
    }

    /// <summary>
    /// 回收指定池子内的所有游戏物体
    /// </summary>
    /// <param name="name"></param>
    public void RecycleGameObjectAll(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        // RecycleAll keeps the instances for reuse, while ClearGameObjectAll destroys them.
        var info = FindGameObjectPoolInfo(name);
        if (info != null)
        {
            info.RecycleAll();
        }
    }

    /// <summary>
    /// 清空池子内的所有游戏物体
    /// </summary>
    /// <param name="name"></param>
    public void ClearGameObjectAll(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        // After this clear, the pool is still registered, and the next get clones a fresh instance
        // from Body.
        var info = FindGameObjectPoolInfo(name);
        if (info != null)
        {
            info.Clear();
        }
    }
}
