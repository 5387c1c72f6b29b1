using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Book entry of an operation slot; Poss and Navs each have four entries per book.
/// </summary>
public class OperateBookInfo
{
    public Int32 BookId;
    public String Img;
    public String ImgPath;
    public Single[] Poss = new Single[4];
    public Int32[] Navs = new Int32[4];
}

/// <summary>
/// Operation slot description holding the books it shows.
/// </summary>
public class OperateInfo
{
    public Int32 Order;
    public Int32 Type;
    public Int32 Someid;
    public String Desc;
    public String Icon;
    public String IconPath;
    public String BgImg;
    public String BgImgPath;
    public String SelectImg;
    public String SelectImgPath;
    public List<OperateBookInfo> BookInfos = new List<OperateBookInfo>();

    /// <summary>
    /// Slot kinds by Type; any other value is a slot with background, selected image and books.
    /// </summary>
    public enum OperateType
    {
        SP_BOOK = 1,    // icon-only book slot
    }
}
