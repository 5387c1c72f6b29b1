/// <summary>
/// Enums for asset compression kinds and CSV value types, plus a dependency-file count struct.
/// </summary>
public enum AssetCompressType
{
    astNone,
    astUnityZip,
    astUnityLzo,
    astZip,
}

/// <summary>
/// CSV文件字典类型
/// </summary>
public enum CSVType
{
    INT,
    BOOL,
    FLOAT,
    STRING,
    VECTOR3,
    VECTOR2,
}

public struct DependFileInfo {
    public string fileName;
    public int refCount;
}
