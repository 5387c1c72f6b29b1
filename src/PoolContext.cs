using UnityEngine;

/// <summary>
/// Names used as keys when registering and looking up pools in PoolManager.
/// </summary>
public class PoolContext
{
    /// <summary>
    /// AWall 特效
    /// </summary>
    public static string Name_AWall = @"effect.role.awallboom";
    /// <summary>
    /// 飘动的Cloud特效
    /// </summary>
    public static string Name_LevelCloudPart=@"level.cloud.part";
}
