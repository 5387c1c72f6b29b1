/*
 * Holds a static byte array, initially null, tagged LuaByteBuffer for Lua binding.
 */
using LuaInterface;

public static class TestProtol
{
    [LuaByteBuffer]
    public static byte[] data = null;
}
