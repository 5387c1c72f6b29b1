/*
 * Lazily creates one each of three book players, each on the first read of its property. Update
 * forwards the per-frame call only to players that already exist, so a player starts getting
 * updates once something has accessed it.
 */
using UnityEngine;

public class BookManager : Singleton<BookManager>
{
    BookPlayer staticBook;
    AnimiBookPlayer animiBook;
    MainBookPlayer mainBook;

    public void Update()
    {
        if (staticBook != null)
        {
            staticBook.Update();
        }
        if (animiBook != null)
        {
            animiBook.Update();
        }
        if (mainBook != null)
        {
            mainBook.Update();
        }
    }

    public BookPlayer StaticBook
    {
        get
        {
            if (staticBook == null)
            {
                staticBook = new BookPlayer();
            }
            return staticBook;
        }
    }

    public AnimiBookPlayer AnimiBook
    {
        get
        {
            if (animiBook == null)
            {
                animiBook = new AnimiBookPlayer();
            }
            return animiBook;
        }
    }
    public MainBookPlayer MainBook
    {
        get
        {
            if (mainBook == null)
            {
                mainBook = new MainBookPlayer();
            }
            return mainBook;
        }
    }
}
