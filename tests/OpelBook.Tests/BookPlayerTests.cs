using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

namespace OpelBook.Tests
{
    /// <summary>The paged, animated and home-page book players, and the rules they rest on.</summary>
    public class BookPlayerTests : World
    {
        const int Book = 7;
        GameObject root;

        // A page view: narration of the given length, the bookmark panel and two children the scripts animate.
        static string PageView(int n, float narration)
        {
            return n + " RectTransform AudioSource:" + narration + "\n" + n + "/MarkPanel RectTransform\n"
                + n + "/Cat RectTransform Animator:idle=1,jump=0.5 inactive\n" + n + "/Dog RectTransform Animation inactive\n";
        }

        // Page bundles as the book server holds them: a zip whose entry is the page view.
        void ServePage(int n, float narration = 1)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            using (var w = new StreamWriter(zip.CreateEntry("assets/resources/book/" + Book + "/" + n + ".prefab").Open()))
                w.Write(PageView(n, narration));
            WriteData("1920x1080/assets_resources_book_" + Book + "_" + n + ".prefab.assets", ms.ToArray());
        }

        void WriteLocal(string assetPath, string text)
        {
            string file = Path.Combine(WritePath, assetPath);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }

        // The real start on the file path (pages registered, Mains created, address lists fetched from the server),
        // then the given script tables; calls the scripts receive are logged in order.
        void Launch(string lua)
        {
            StartServer();
            OpelBookContext.LuaFileByAB = false;
            BuildLaunchScene();
            Assert.True(RunUntil(() => UrlManager.Instance.BookResUrl == Url + "/"));
            Lua.DoString("rec = '' function log(s) rec = rec .. s .. ';' end function getrec() return rec end "
                + "BookReadEndCtrl = {} function BookReadEndCtrl.Open(id) log('end' .. id) end " + lua);
        }

        static string Rec()
        {
            return (string)LuaManager.Instance.CallFunction("getrec")[0];
        }

        // The reading page made as the scripts make it; the pages' root is its BookRoot.
        void Open(string page)
        {
            new LuaUIHelper().CreateUI(page, false);
            root = GameObject.Find("UICanvas/" + page + "Page/BookRoot");
        }

        // A page of the book wherever it is (under the root or inside a curl), null when not instantiated.
        BookCardPlayer Page(int n)
        {
            return root.GetComponentsInChildren<BookCardPlayer>(true).FirstOrDefault(p => p.name == n.ToString());
        }

        bool Playing(int n)
        {
            var p = Page(n);
            return p != null && p.transform.parent == root.transform && p.GetComponent<AudioSource>().isPlaying;
        }

        string[] Pages()
        {
            return root.GetComponentsInChildren<BookCardPlayer>(true).Select(p => p.name).OrderBy(s => s).ToArray();
        }

        int[] Downloads()
        {
            return Server.Requests.Where(h => h.Path.StartsWith("/1920x1080/")).Select(h => int.Parse(h.Path.Split('_').Last().Split('.')[0])).ToArray();
        }

        void Seconds(float s)
        {
            Frames((int)(s * 30));
        }

        [Fact]
        public void PagedBook_DownloadsInOrder_TurnsWithCurl_OpensEndPage()
        {
            for (int i = 0; i < 3; i++) ServePage(i);
            Launch("");
            Open("BookRead");
            BookManager.Instance.StaticBook.Start(root, Book, 3);

            Assert.True(RunUntil(() => Playing(0)));
            // The loader runs ahead: while the first page plays, every page has been fetched, one after another.
            Assert.Equal(new[] { 0, 1, 2 }, Downloads());
            Assert.True(RunUntil(() => Page(1) != null && Page(1).transform.parent.name == "new_bg"));
            var curl = Page(1).transform.parent.parent.parent.parent;
            Assert.True(curl.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("BookCur_Right"));
            Assert.Equal(Page(0).transform, curl.GetChild(0));
            Assert.False(Page(1).GetComponent<AudioSource>().isPlaying);
            Assert.True(RunUntil(() => Playing(1)));
            Assert.False(Page(0).gameObject.activeSelf);
            Assert.True(RunUntil(() => Rec().Contains("end")));
            Assert.Equal("end7;", Rec());
            Assert.Equal(BookPlayer.BookPlayerState.PLAY_END, BookManager.Instance.StaticBook.GetBookPlayerState());
            Frames(1);
            Assert.Empty(Pages());

            // Stopped during a turn: the turn is dropped, the curl goes and the book stays ended.
            var book = BookManager.Instance.StaticBook;
            book.Start(root, Book, 3);
            Assert.True(RunUntil(() => Page(1) != null && Page(1).transform.parent.name == "new_bg"));
            book.Stop();
            Seconds(1.5f);
            Assert.Equal(BookPlayer.BookPlayerState.PLAY_END, book.GetBookPlayerState());
            Assert.False(book.BookCurIng);
            Assert.Equal(0, root.transform.childCount);
        }

        [Fact]
        public void PagedBook_RetriesFailedPages_ThenAsksAgainWhileOneIsDue()
        {
            ServePage(0, 60);
            ServePage(3);
            Launch("");
            Open("BookRead");
            var book = BookManager.Instance.StaticBook;
            book.Start(root, Book, 4);
            int tries = 1 + OpelBookContext.TryLoadTime;
            // Pages 1 and 2 fail their first try and every retry; the loader goes on to page 3.
            Assert.True(RunUntil(() => Playing(0) && Downloads().Count(n => n == 1) == tries && Downloads().Count(n => n == 2) == tries && Downloads().Contains(3)));
            Assert.Equal(new[] { 0, 3 }, Downloads().Where(n => n != 1 && n != 2));
            // Turned to while missing, page 1 gets all its tries again (game time held still, so the wait timer does
            // not ask); put on the server later, the waiting reader asks again and shows it.
            book.Next();
            Assert.True(RunUntil(() => Downloads().Count(n => n == 1) == 2 * tries, 20, 0.00001f));
            ServePage(1);
            Assert.True(RunUntil(() => Playing(1)));
        }

        [Fact]
        public void PagedBook_KeepsThreePages_AutoOff_PauseGoon_PreviousNext_End()
        {
            for (int i = 0; i < 4; i++) ServePage(i, i == 0 ? 3 : 1);
            Launch("");
            Open("BookRead");
            var book = BookManager.Instance.StaticBook;
            book.Start(root, Book, 4);
            Assert.True(RunUntil(() => Playing(0) && Page(1) != null));
            Assert.Equal(new[] { "0", "1" }, Pages());
            book.Previous();
            Assert.Equal(0, book.GetIndex());

            // Paused mid-narration, the page does not end; on Goon it plays on and the book turns.
            book.Pause();
            Assert.False(Page(0).GetComponent<AudioSource>().isPlaying);
            Seconds(6);
            Assert.Equal(0, book.GetIndex());
            Assert.Equal(root.transform, Page(1).transform.parent);
            book.Goon();
            Assert.True(Page(0).GetComponent<AudioSource>().isPlaying);
            Assert.True(RunUntil(() => Playing(1) && Page(2) != null));
            Assert.Equal(new[] { "0", "1", "2" }, Pages());

            // Auto off: a finished page stays.
            book.Auto();
            Assert.False(book.IsAuto());
            Seconds(5);
            Assert.Equal(1, book.GetIndex());

            // Next turns; a second Next during the curl is ignored. The window moves: page 0 goes, page 3 comes.
            book.Next();
            book.Next();
            Assert.True(RunUntil(() => Playing(2) && Page(3) != null));
            Assert.Equal(2, book.GetIndex());
            Frames(2);
            Assert.Equal(new[] { "1", "2", "3" }, Pages());

            // Previous turns back with the left curl, and page 0 is made again from the kept download.
            book.Previous();
            Assert.True(Page(1).transform.parent.parent.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("BookCur_Left"));
            Assert.True(RunUntil(() => Playing(1) && Page(0) != null));
            Frames(2);
            Assert.Equal(new[] { "0", "1", "2" }, Pages());
            Assert.Equal(4, Downloads().Length);

            // Auto on again: the book runs to its end, after which nothing plays.
            book.Auto();
            Assert.True(RunUntil(() => Rec().Contains("end")));
            Assert.Equal("end7;", Rec());
            Assert.False(book.PlayCard(3));
        }

        [Fact]
        public void AnimatedBook_BookmarkPerPage_WaitsForOk_TimedAnimations_ConfirmTip()
        {
            ServePage(0, 3);
            ServePage(1, 3);
            WriteLocal("resources/bookmark/" + Book + ".prefab", "Mark RectTransform\n");
            Launch("AnimBookPlayer = {} function AnimBookPlayer.Play(book, index, card) log('play' .. book .. '/' .. index) "
                + "card:PlayAnimator(0.5, 'Cat', 'jump') card:PlayAnimation(1, 'Dog') end");
            Open("AnimBookRead");
            AnimBookReadCtrl_LuaCommunication.Instance.Init();
            var tip = GameObject.Find("UICanvas/AnimBookReadPage/SureTip");
            var book = BookManager.Instance.AnimiBook;
            book.SetInteractState(true);
            book.Start(root, Book, 2);

            Assert.True(RunUntil(() => Playing(0)));
            Assert.Equal(1, Page(0).transform.Find("MarkPanel").childCount);
            Assert.False(tip.activeSelf);
            Frames(15);
            Assert.Equal("", Rec());
            Key(KeyCode.Return);
            Key(KeyCode.Return);
            Assert.Equal("play7/0;", Rec());
            var cat = Page(0).transform.Find("Cat");
            var dog = Page(0).transform.Find("Dog");
            Seconds(0.4f);
            Assert.False(cat.gameObject.activeSelf);
            Seconds(0.2f);
            Assert.True(cat.gameObject.activeSelf);
            Assert.True(cat.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("jump"));
            Assert.False(dog.gameObject.activeSelf);
            Seconds(0.5f);
            Assert.True(dog.gameObject.activeSelf);
            // OK came within 2 s: no tip.
            Seconds(1);
            Assert.False(tip.activeSelf);

            // The turn re-arms the tip; with no OK it shows 2 s later, and the page's script waits.
            Assert.True(RunUntil(() => Page(1) != null && Page(1).transform.parent.name == "new_bg"));
            Seconds(1.8f);
            Assert.False(tip.activeSelf);
            Seconds(0.4f);
            Assert.True(tip.activeSelf);
            Assert.True(Playing(1));
            Assert.Equal(1, Page(1).transform.Find("MarkPanel").childCount);
            Assert.True(RunUntil(() => Rec().Contains("end")));
            Assert.Equal("play7/0;end7;", Rec());
            Frames(1);
            Assert.Empty(Pages());
        }

        [Fact]
        public void HomeBook_PagesSideBySide_RootAndBookmarkFollow_PlayBookAtEnd()
        {
            for (int i = 0; i < 4; i++) WriteLocal("resources/book/" + Book + "/" + i + ".prefab", PageView(i, 1));
            WriteLocal("resources/bookmark/" + Book + ".prefab", "Mark RectTransform\n");
            Launch("function MainsCtrl.PlayBook() log('playbook') end");
            root = GameObject.Find("UICanvas/MainsPage/Center/BookSelect/moveRoot/bookPlayerRoot/bookRoot");
            var book = BookManager.Instance.MainBook;
            book.Start(root, Book, 4);

            Assert.True(RunUntil(() => Playing(0) && Page(1) != null));
            Assert.Equal(0f, root.transform.localPosition.x);
            Assert.Equal(1920f, Page(1).transform.localPosition.x);
            Assert.False(Page(1).gameObject.activeSelf);
            Assert.Equal(1, Page(0).transform.Find("MarkPanel").childCount);

            Assert.True(RunUntil(() => Playing(2)));
            Assert.Equal(-3840f, root.transform.localPosition.x);
            Assert.Equal(3840f, Page(2).transform.localPosition.x);
            Assert.Equal(0, Page(1).transform.Find("MarkPanel").childCount);
            Assert.Equal(1, Page(2).transform.Find("MarkPanel").childCount);
            Assert.False(Page(1).gameObject.activeSelf);
            Frames(2);
            Assert.Equal(new[] { "1", "2", "3" }, Pages());

            // Previous brings back the page that left the window.
            book.Previous();
            Assert.True(RunUntil(() => Playing(1) && Page(0) != null));
            Assert.True(RunUntil(() => Rec().Contains("playbook")));
            Frames(1);
            Assert.Equal(0, root.transform.childCount);
        }
    }
}
