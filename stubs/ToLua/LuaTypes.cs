// Stand-in for ToLua's small types: GC options, the byte-buffer marker attribute and the debug-hook record.
using System;

namespace LuaInterface
{
    public enum LuaGCOptions
    {
        LUA_GCCOLLECT = 2,
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class LuaByteBufferAttribute : Attribute
    {
    }

    public struct Lua_Debug
    {
    }
}
