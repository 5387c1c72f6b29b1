// Stand-in for ToLua's LuaFileUtils: finds and reads script files for LuaState.DoFile.
using System;
using System.IO;

namespace LuaInterface
{
    public class LuaFileUtils
    {
        static LuaFileUtils instance;

        public static LuaFileUtils Instance
        {
            get { return instance ?? (instance = new LuaFileUtils()); }
            set { instance = value; }
        }

        // Searches Lua/ in the output folder; "a.lua" and "a" name the same file.
        public virtual byte[] ReadFile(string fileName)
        {
            if (!fileName.EndsWith(".lua"))
            {
                fileName += ".lua";
            }
            string path = Path.Combine(AppContext.BaseDirectory, "Lua", fileName);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }
    }
}
