/*
 * Lets Lua manage UI controllers through GameFacde's UI manager and forwards cover loading, card
 * removal and cache clearing to their managers. AddUICtrl creates, names, initializes and
 * registers a LuaUICtrl; AddButClick attaches a button only to a LuaUICtrl already registered
 * under the name. Null or empty names, null arrays and a theme id of 0 are ignored.
 */
using UnityEngine;

public class LuaUIHelper
{
	public void AddUICtrl(string name, int layer)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		// A name already held by a LuaUICtrl returns here; no match, or a match of another
		// controller type, goes on to create one.
		if (Singleton<GameFacde>.Instance.UI.FindUICtrl(name) is LuaUICtrl)
		{
			return;
		}
		LuaUICtrl luaUICtrl = new LuaUICtrl();
		luaUICtrl.Name = name;
		luaUICtrl.Layer = layer;
		// Name and Layer are set before Init so initialization sees them.
		luaUICtrl.Init();
		Singleton<GameFacde>.Instance.UI.AddUICtrl(luaUICtrl);
	}

	public void CreateUI(string name, bool isAsync)
	{
		Singleton<GameFacde>.Instance.UI.CreateUICtrl(name, isAsync);
	}

	public void OpenUI(string name)
	{
		Singleton<GameFacde>.Instance.UI.OpenUICtrl(name);
	}

	public void CloseUI(string name)
	{
		Singleton<GameFacde>.Instance.UI.CloseUICtrl(name);
	}

	public void RemoveUI(string name)
	{
		Singleton<GameFacde>.Instance.UI.RemoveUICtrl(name);
	}

	public void AddButClick(string name, GameObject go)
	{
		if (string.IsNullOrEmpty(name) || go == null)
		{
			return;
		}
		LuaUICtrl luaUICtrl = Singleton<GameFacde>.Instance.UI.FindUICtrl(name) as LuaUICtrl;
		if (luaUICtrl == null)
		{
			return;
		}
		luaUICtrl.AddButClick(go);
	}

	public void LoadBookFM(string pageName, int[] bookIds)
	{
		if (string.IsNullOrEmpty(pageName) || bookIds == null)
		{
			return;
		}
		Singleton<BookFMLoader>.Instance.LoadBookFM(pageName, bookIds);
	}

	public Texture2D GetBookFM(int bookId)
	{
		// Unlike the page overload, this single-id call returns the texture directly.
		return Singleton<BookFMLoader>.Instance.LoadBookFM(bookId);
	}

	public void LoadThemeFM(string pageName, int[] themeIds)
	{
		if (string.IsNullOrEmpty(pageName) || themeIds == null)
		{
			return;
		}
		Singleton<ThemeFMLoader>.Instance.LoadThemeFM(pageName, themeIds);
	}

	public void LoadThemeTipFM(string pageName, int themeId)
	{
		// A themeId of 0 counts as no theme, so nothing is loaded.
		if (string.IsNullOrEmpty(pageName) || themeId == 0)
		{
			return;
		}
		Singleton<ThemeFMLoader>.Instance.LoadThemeTipFM(pageName, themeId);
	}

	public void ClearBookFMLoadAssetsMemoray()
	{
		Singleton<BookFMLoader>.Instance.Clear();
	}

	public void ClearThemeFMLoadAssetsMemoray()
	{
		Singleton<ThemeFMLoader>.Instance.Clear();
	}

	public bool IsExistCreateing()
	{
		return SingetonMono<UIManager>.Instance.IsExistCreateing();
	}

	public void BookCardRemoveAll()
	{
		Singleton<BookCardManager>.Instance.RemoveAll();
	}

	public void ClearCache()
	{
        Singleton<AssetCacheManager>.Instance.ClearUnUsed(false);
	}
}
