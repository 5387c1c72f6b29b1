using UnityEngine;

public class OpelBookContext
{
    /// <summary>
    /// 尝试加载数量
    /// </summary>
    public static int TryLoadTime = 5;
    /// <summary>
    /// UI模块路径
    /// </summary>
    public static string ResUiPath = @"resources/ui/";
    /// <summary>
    /// lua是否使用ab包
    /// </summary>
    public static bool LuaFileByAB = Application.platform == RuntimePlatform.Android;
    /// <summary>
    /// lua标签文件
    /// </summary>
    public static string LuaTagFile = @"resources/@lua/_lua/tolua.bytes";
    /// <summary>
    /// 是否允许交互
    /// </summary>
    public static bool IsInteract = true;
    /// <summary>
    /// 应用Url
    /// </summary>
    public static string AppUrl = @"http://app.vendor.example";
    /// <summary>
    /// OpelBook Url
    /// </summary>
    public static string OpelBookUrl = @"https://opelbook.vendor.example";
}
