/*
 * Static pass-throughs that let Lua read OperateManager's operate and recommend lists and fetch a
 * texture by URL.
 */
using UnityEngine;
using System.Collections.Generic;

public class LuaOperateHelper
{
	 public static List<OperateLocalInfo> GetOperateInfos()
	{
		return Singleton<OperateManager>.Instance.GetOperateInfos();
	}

	public static List<RecommendInfo> GetRecommendInfos()
	{
		return Singleton<OperateManager>.Instance.GetOperateRecommendInfos();
	}

	public static Texture2D FindTex2D(string url)
	{
		return Singleton<OperateManager>.Instance.FindTex2D(url);
	}
}
