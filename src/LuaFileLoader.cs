using LuaInterface;

/// <summary>
/// Script reader for the Lua state: from the Lua bundle through LuaLoader when
/// OpelBookContext.LuaFileByAB is set, else from the Lua/ folder.
/// </summary>
public class LuaFileLoader : LuaFileUtils
{
    public override byte[] ReadFile(string fileName)
    {
        if (OpelBookContext.LuaFileByAB)
        {
            return LuaLoader.Instance.LoadLuaBytesByName(fileName);
        }
        return base.ReadFile(fileName);
    }
}
