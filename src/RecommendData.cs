/*
 * Serializable holders for a list of recommendation entries, each with a category, type, book id
 * and order. The constructor starts with an empty list, so recommendInfos is not null after
 * construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RecommendData
{
	public List<RecommendInfo> recommendInfos;

	public RecommendData()
	{
		this.recommendInfos = new List<RecommendInfo>();
	}
}

[Serializable]
public class RecommendInfo
{
    public int category;
    public int type;
	public int bookId;
	public int order;

	public RecommendInfo(int catergory, int type, int bookId, int order)
	{
        this.category = catergory;
		this.type = type;
		this.bookId = bookId;
		this.order = order;
	}
}
