using UnityEngine;

/// <summary>
/// 绘本加载器
/// </summary>
public class BookLoader
{
    int bookId;
    int bookNum;
    int bookPageIndex;

    public BookLoader()
    {

    }

    /// <summary>
    /// 加载绘本，获取绘本信息
    /// </summary>
    public void LoadBook(int bookId, int bookNum)
    {
        if (bookNum <= 0)
            return;

        this.bookId = bookId;
        this.bookNum = bookNum;
        bookPageIndex = 0;
        LoadBookPage(bookId, bookNum, bookPageIndex);
    }

    public void LoadBookPage(int bookId, int bookNum, int bookPageIndex)
    {
        // Also stops the chain once every page has been visited.
        if (bookPageIndex >= bookNum)
            return;

        this.bookId = bookId;
        this.bookNum = bookNum;
        for (int i = bookPageIndex; i < bookNum; i++)
        {
            BookCardInfo bookCardInfo = FindBookCardInfo(i);
            if (bookCardInfo != null && bookCardInfo.State == BookCardState.NOT_LOAD)
            {
                // Pages already loading or loaded are skipped, and the next search starts after
                // the page just requested.
                this.bookPageIndex = i + 1;
                bookCardInfo.Load((bool isDone) =>
                {
                    LoadBookPage(bookId, bookNum, this.bookPageIndex);
                });
                break;
            }
        }
    }

    public void LoadBookPage(int bookPageIndex)
    {
        if (bookPageIndex >= bookNum)
            return;

        BookCardInfo bookCardInfo = FindBookCardInfo(bookPageIndex);
        if (bookCardInfo != null)
        {
            // Requests one page out of order without a callback, so it does not continue the
            // chain.
            if (bookCardInfo.State != BookCardState.LOADED)
                bookCardInfo.Load(null);
        }
    }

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
