namespace LuaInterface
{
    /// <summary>
    /// Zero is not listed because it means the thread is OK.
    /// </summary>
    public enum LuaThreadStatus  /* thread status; 0 is OK */
    {
	    LUA_YIELD = 1,
	    LUA_ERRRUN = 2,
	    LUA_ERRSYNTAX = 3,
	    LUA_ERRMEM = 4,
	    LUA_ERRERR = 5,
    }
}
