/*
 * Prepares a Lua state for the scripts. It installs LuaFileLoader as the shared script reader,
 * then stores each C# type the scripts use as a Lua global under its own name. Bind must run on a
 * state before any script on it refers to these globals.
 */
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
        // The reader is set first, on the shared LuaFileUtils.Instance, so any script read after
        // this, in any state, goes through LuaFileLoader's bundle-or-folder choice.
        LuaFileUtils.Instance = new LuaFileLoader();
        // The string is the name scripts look up. Each entry here uses the C# type's own name, so
        // scripts write GameObject just as C# does.
        L["GameObject"] = typeof(GameObject);
        L["Transform"] = typeof(Transform);
        L["Time"] = typeof(Time);
        L["Texture2D"] = typeof(Texture2D);
        L["AudioClip"] = typeof(AudioClip);
        L["AudioSource"] = typeof(AudioSource);
        L["EventSystem"] = typeof(EventSystem);
        // These names must match the scripts letter for letter, spelling included. Renaming a C#
        // class without keeping the string breaks every script that uses the old global.
        L["MainsCtrl_LuaCommunication"] = typeof(MainsCtrl_LuaCommunication);
        L["BookPicksCtrl_LuaCommunication"] = typeof(BookPicksCtrl_LuaCommunication);
        L["HistroyReadCtrl_LuaCommunication"] = typeof(HistroyReadCtrl_LuaCommunication);
        L["GeneralTipCtrl_LuaCommunication"] = typeof(GeneralTipCtrl_LuaCommunication);
        L["InteractivePlayCtrl_LuaCommunication"] = typeof(InteractivePlayCtrl_LuaCommunication);
        L["ShopCtrl_LuaCommunication"] = typeof(ShopCtrl_LuaCommunication);
        L["BookReadCtrl_LuaCommunication"] = typeof(BookReadCtrl_LuaCommunication);
        L["AnimBookReadCtrl_LuaCommunication"] = typeof(AnimBookReadCtrl_LuaCommunication);
        L["LuaUIHelper"] = typeof(LuaUIHelper);
        L["LuaHttpHelper"] = typeof(LuaHttpHelper);
        L["LuaOperateHelper"] = typeof(LuaOperateHelper);
        L["LuaSceneHelper"] = typeof(LuaSceneHelper);
        L["LuaUtil"] = typeof(LuaUtil);
        L["GameFacde"] = typeof(GameFacde);
        L["BookManager"] = typeof(BookManager);
        L["BatchPrefabLoader"] = typeof(BatchPrefabLoader);
        L["PoolContext"] = typeof(PoolContext);
        L["GameObjectPoolInfo"] = typeof(GameObjectPoolInfo);
        L["BookBoxCtrl"] = typeof(BookBoxCtrl);
        L["SoundManager"] = typeof(SoundManager);
        L["BookSoundCtrl"] = typeof(BookSoundCtrl);
        L["SerializeHelper"] = typeof(SerializeHelper);
        L["UrlManager"] = typeof(UrlManager);
        L["ToolKit"] = typeof(ToolKit);
        L["UmengDataHelper"] = typeof(UmengDataHelper);
        L["ValvobexAccountManager"] = typeof(ValvobexAccountManager);
        L["testlua"] = typeof(testlua);
    }
}
