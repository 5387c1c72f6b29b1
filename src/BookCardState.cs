using UnityEngine;

/// <summary>
/// Load state of one book card: not loaded, loading, loaded, or failed.
/// </summary>
public enum BookCardState
{
    NOT_LOAD,	//  未加载
    LOADING,	// 正在加载
    LOADED,		//  已加载
    LOAD_FAIL,	//  加载失败
}
