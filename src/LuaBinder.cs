using LuaInterface;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Registers with a Lua state the C# classes the scripts reach by name, and the script reader.
/// </summary>
public static class LuaBinder
{
    public static void Bind(LuaState L)
    {
        LuaFileUtils.Instance = new LuaFileLoader();
        L["GameObject"] = typeof(GameObject);
        L["EventSystem"] = typeof(EventSystem);
        L["LuaUIHelper"] = typeof(LuaUIHelper);
        L["MainsCtrl_LuaCommunication"] = typeof(MainsCtrl_LuaCommunication);
        L["testlua"] = typeof(testlua);
    }
}
