/*
 * Delegate signatures for C# functions and debug hooks that receive a native Lua state pointer;
 * the Int32 result follows the Lua C function convention of returning a count of results.
 */
using System;

namespace LuaInterface
{
    public delegate Int32 LuaCSFunction(IntPtr luaState);
    public delegate void LuaHook(IntPtr L, ref Lua_Debug ar);
}
