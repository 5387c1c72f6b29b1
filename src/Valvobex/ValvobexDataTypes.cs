/*
 * Plain data types for a native interface: hand positions, catch states, a native string held as
 * size plus pointer, depth and image buffer dimensions, and sync mode constants.
 */
using System;
using UnityEngine;

namespace Valvobex
{
    public struct HandInfo
    {
        public Point3D OriginHandsPos;
        public Point3D CurHandsPos;
        public Point3D ScreenPercent;
    }

    public enum CatchState
    {
        UnCatch = 0,
        /// <summary>
        /// Values are explicit and skip 1, so an int 1 cast to CatchState matches no named member.
        /// </summary>
        Catching = 2,
        Release = 3
    };

    public struct NativeRefString
    {
        public int Size;
		public IntPtr cPtr;
    }

	public struct BufferSize
	{
		public int DepthXSize;
		public int DepthYSize;
		public int DepthZSize;
		public int ImageXSize;
		public int ImageYSize;
	}
	//sync mode
	public static class SyncMode
	{
		public const int STRICT	= 0x0;
		public const int COLATION= 0x1;
		public const int IGNORE	= 0x2;
	}

}
