/*
 * Loads a book's pages one after another through BookCardManager's per-page infos. LoadBook starts
 * at page 0. Each page load, when it completes, calls LoadBookPage again from the page after it,
 * so pages load one at a time in order and any page not in NOT_LOAD is skipped. A single page can
 * also be requested directly.
 */
using UnityEngine;

/// <summary>
/// 绘本加载器
/// </summary>
public class BookLoader
{
    int bookId;
    int pageCount;
    int bookPageIndex;

    public BookLoader()
    {

    }

    /// <summary>
    /// 加载绘本，获取绘本信息
    /// </summary>
    public void LoadBook(int bookId, int pageCount)
    {
        if (pageCount <= 0)
            return;

        this.bookId = bookId;
        this.pageCount = pageCount;
        bookPageIndex = 0;
        LoadBookPage(bookId, pageCount, bookPageIndex);
    }

    /// <summary>
    /// Scans from bookPageIndex for the first page still in NOT_LOAD. It stores the index after
    /// that page in the field, starts that page's load and stops. The callback resumes from the
    /// stored index whether or not isDone is true. Example with 3 pages and page 0 already loaded:
    /// page 1 loads, then the callback scans from 2. The chain ends when the start index reaches
    /// pageCount or no NOT_LOAD page is left.
    /// </summary>
    public void LoadBookPage(int bookId, int pageCount, int bookPageIndex)
    {
        if (bookPageIndex >= pageCount)
            return;

        this.bookId = bookId;
        this.pageCount = pageCount;
        for (int i = bookPageIndex; i < pageCount; i++)
        {
            BookCardInfo bookCardInfo = FindBookCardInfo(i);
            if (bookCardInfo != null && bookCardInfo.State == BookCardState.NOT_LOAD)
            {
                this.bookPageIndex = i + 1;
                bookCardInfo.Load((bool isDone) =>
                {
                    LoadBookPage(bookId, pageCount, this.bookPageIndex);
                });
                break;
            }
        }
    }

    /// <summary>
    /// Uses the bookId and pageCount stored by the last sequential call. It starts a load unless
    /// the page is LOADED, and passes no callback, so it does not continue the sequence.
    /// </summary>
    public void LoadBookPage(int bookPageIndex)
    {
        if (bookPageIndex >= pageCount)
            return;

        BookCardInfo bookCardInfo = FindBookCardInfo(bookPageIndex);
        if (bookCardInfo != null)
        {
            if (bookCardInfo.State != BookCardState.LOADED)
                bookCardInfo.Load(null);
        }
    }

    /// <summary>
    /// A negative index yields null without asking the manager.
    /// </summary>
    public BookCardInfo FindBookCardInfo(int index)
    {
        if (index < 0)
            return null;
        return BookCardManager.Instance.FindBookCardInfo(bookId, index);
    }

    public void Clear()
    {

    }

    public int BookId
    {
        get { return bookId; }
    }
}
