/// <summary>
/// Resource cache kinds with explicit values 0, 1 and 2.
/// </summary>
public enum ResourceCacheType
{
    rctNone = 0,
    rctTemp = 1,
    rctRefAdd = 2,
}
