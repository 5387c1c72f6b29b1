/*
 * Turns Lua script names into asset paths and loads their bytes. Init rebuilds the path list from
 * the sub-files of the asset named by OpelBookContext.LuaTagFile and drops duplicates.
 * LoadLuaBytesByName strips ".lua", lowercases the name, finds the first listed path ending in it
 * and loads that path through ResourceMgr. Lookups find nothing until Init has filled the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LuaLoader : Singleton<LuaLoader>
{
	IList<string> luaFilePaths = new List<string>();

	public LuaLoader()
	{

	}

	public void Init()
	{
		luaFilePaths.Clear();
		AssetLoader assetLoader = ResourceMgr.Instance.AssetLoader;
		if (assetLoader != null)
		{
			AssetInfo assetInfo = assetLoader.FindAssetInfo(OpelBookContext.LuaTagFile);
			if (assetInfo != null)
			{
				var e = assetInfo.GetSubFilesIter();
				while (e.MoveNext())
				{
					if (e.Current != null)
					{
						AddLuaFileName(e.Current);
					}
				}
				e.Dispose();
			}
		}
	}

	void AddLuaFileName(string filePath)
	{
		if (!luaFilePaths.Contains(filePath))
		{
			luaFilePaths.Add(filePath);
		}
	}

	public string FindPathByName(string name)
	{
		for (int i = 0; i < luaFilePaths.Count; i++)
		{
			if (luaFilePaths[i] != null)
			{
				// Matching uses the path without ".bytes" and a suffix test after a "/", so the first
				// listed path ending in the whole name wins.
				string path = luaFilePaths[i].Replace(".bytes", string.Empty);
				if (!string.IsNullOrEmpty(path) && path.EndsWith("/" + name))
				{
					return luaFilePaths[i];
				}
			}
		}
		return null;
	}

	//加载Lua脚本二进制文件
	public byte[] LoadLuaBytesByName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}

		// Example: "Ui/Main.lua" becomes "ui/main" after this step and the lowercasing below,
		// which matches a listed path such as "lua/ui/main.bytes".
		if (name.EndsWith(".lua"))
		{
			name = name.Replace(".lua", string.Empty);
		}

		string path = FindPathByName(name.ToLower());
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}
		return ResourceMgr.Instance.LoadBytes(path.ToLower(), ResourceCacheType.rctRefAdd);
	}
}
