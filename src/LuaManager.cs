/*
 * Owns one LuaState: Init creates and starts it, clears the stack, registers bindings through
 * LuaBinder and runs GameFacde.lua. CallFunction, LuaGC and Close use the state directly, so Init
 * must run first. Dispose checks the stack with CheckTop and accepts a null state.
 */
using UnityEngine;
using LuaInterface;

public class LuaManager : Singleton<LuaManager> {

    private LuaState lua = null;

	//初始化
    public void Init()
    {
		lua = new LuaState();
		lua.Start();
        lua.LuaSetTop(0);
		LuaBinder.Bind(lua);
		lua.DoFile("GameFacde.lua");
    }
		
	//释放
	public void Dispose()
	{
		if (lua != null)
		{
			lua.CheckTop();
			lua.Dispose();
			lua = null;
		}
	}

	public object[] CallFunction(string funcName, params object[] args)
	{
		// A name not found in Lua yields null instead of a result array.
		LuaFunction func = lua.GetFunction(funcName, true);
		if (func != null)
		{
			return func.Call(args);
		}
		return null;
	}		
	
	public void LuaGC()
	{   
		lua.LuaGC(LuaGCOptions.LUA_GCCOLLECT,0);
	}
		
    public void Close()
    {
		lua.Dispose();
		lua = null;
    }
}
