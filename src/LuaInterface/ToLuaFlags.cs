/*
 * Single-bit flag values, so INDEX_ERROR and USE_INT64 can be combined with bitwise OR.
 */
using UnityEngine;

namespace LuaInterface
{
    public static class ToLuaFlags
    {
        public const int INDEX_ERROR = 1;
        public const int USE_INT64 = 2;
    }
}
