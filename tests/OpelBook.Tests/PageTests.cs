/*
 * Tests the UI pages against the Lua script loaded from files. StartGame builds the launch scene,
 * lets the script register the pages and open the home page, and defines Spy and Take in Lua. Spy
 * swaps page-table functions for recorders, and Take hands their calls back to C# as one string.
 * Tests move focus with Focus or Key, advance frames for tweens and delays, and read positions,
 * scales and each cell's "hot" marker by path under UICanvas. Later tests cover the reader's
 * opening delay and button fade, covers and sounds read from files under WritePath, and
 * SoundManager's lookup rules.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace OpelBook.Tests
{
    // The pages' focus controllers, the reader's controls, covers and sounds.
    public class PageTests : World
    {
        /// <summary>
        /// The strip's anchored x follows the focused book. Each book cell is named by its book id,
        /// and its button child has the same name.
        /// </summary>
        const string Strip = "MainsPage/Center/BookSelect/moveRoot";
        const string Books = Strip + "/booksGridRoot/booksGrid/";
        const string Themes = "BookPicksPage/ThemeTab/ThemeGrid/";
        const string Row = "BookPicksPage/BookTab/Mash/BookRectMove";
        const string History = "HistroyReadPage/histroyRead_BookTab/mask/bookRectMove";
        /// <summary>
        /// One helper is used throughout a test to create and remove pages and to load and clear
        /// covers.
        /// </summary>
        readonly LuaUIHelper ui = new LuaUIHelper();

        // The start on the file path: the script registers the pages and opens the home page on its first book.
        // Spy(table, functions...) stands for the script's page tables; Take() hands over the calls they got.
        void StartGame()
        {
            OpelBookContext.LuaFileByAB = false;
            BuildLaunchScene();
            // Two frames let the script register the pages and focus the home page before the Lua
            // helpers are defined.
            Frames(2);
            // Each recorder writes "table.function" followed by its arguments. A texture argument
            // is written as its name plus its width, so a cover named image with width 1 appears
            // as "image1". Take returns the joined records and clears them.
            Lua.DoString(@"Seen = {}
function Spy(t, ...)
  _G[t] = _G[t] or {}
  for _, f in ipairs({...}) do
    _G[t][f] = function(...)
      local s = t .. '.' .. f
      for _, v in ipairs({...}) do s = s .. ' ' .. (type(v) == 'userdata' and v.name .. v.width or tostring(v)) end
      Seen[#Seen + 1] = s
    end
  end
end
function Take() local s = table.concat(Seen, ';'); Seen = {}; return s end");
        }

        static void Spy(string table, params string[] fns)
        {
            // The table name comes first, followed by the function names, matching Spy's vararg
            // list in Lua.
            LuaManager.Instance.CallFunction("Spy", new object[] { table }.Concat(fns).ToArray());
        }

        static string Seen() { return (string)LuaManager.Instance.CallFunction("Take")[0]; }
        static GameObject Go(string path) { return GameObject.Find("UICanvas").transform.Find(path).gameObject; }
        static void Focus(string path) { EventSystem.current.SetSelectedGameObject(Go(path)); }
        static GameObject Selected { get { return EventSystem.current.currentSelectedGameObject; } }
        /// <summary>
        /// A cell counts as lit when its "hot" child is active.
        /// </summary>
        static bool Lit(string cell) { return Go(cell + "/hot").activeSelf; }
        static float Scale(string path) { return Go(path).transform.localScale.x; }
        static float X(string path) { return Go(path).GetComponent<RectTransform>().anchoredPosition.x; }

        void Put(string assetPath, byte[] bytes)
        {
            // Files go under WritePath, with their folders created first, where the cover and
            // theme loaders read them.
            string file = Path.Combine(WritePath, assetPath);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, bytes);
        }

        void PutCovers(params int[] ids)
        {
            foreach (int id in ids)
            {
                // The image width is id % 100, so the cover for 100001 has width 1 and the one for
                // 100002 has width 2; a one-byte sound goes with each.
                Put("resources/bookfm/@" + id + "/image.png", Png(id % 100));
                Put("resources/bookfm/@" + id + "/sound.mp3", new byte[] { 1 });
            }
        }

        static AudioClip Cover(int id) { return Singleton<BookFMLoader>.Instance.FindBookFMInfoById(id).Clip; }

        static AudioClip[] Playing()
        {
            // Only sources on the SoundManager object that are playing right now count, so a
            // one-shot sound on another object is not listed.
            return SoundManager.Instance.gameObject.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip).ToArray();
        }

        [Fact]
        public void HomeStripFollowsFocusAndNavigationLeadsBackToTheLastBook()
        {
            StartGame();
            // The game starts with focus on the first book, and 20 frames let the strip settle at
            // -320.
            Assert.Same(Go(Books + "100001/100001"), Selected);
            Frames(20);
            Assert.Equal(-320f, X(Strip));
            Assert.True(Lit(Books + "100001"));
            Key(KeyCode.DownArrow);
            Assert.Same(Go("MainsPage/Down/BookTab/Study/btn_Study"), Selected);
            Key(KeyCode.LeftArrow);
            Assert.Same(Go("MainsPage/Down/BookTab/DoMe/btn_DoMe"), Selected);

            Focus(Books + "200001/200001");
            Frames(20);
            // Focus on 200001 moves the strip to -960 and moves the marker there. The focused cell
            // is scaled to 1 and the one it left to 0.95.
            Assert.Equal(-960f, X(Strip));
            Assert.True(Lit(Books + "200001"));
            Assert.False(Lit(Books + "100001"));
            Assert.Equal(0.95f, Scale(Books + "100001"), 3);
            Assert.Equal(1f, Scale(Books + "200001"), 3);

            Focus("MainsPage/Down/BookTab/DoMe/btn_DoMe");
            Frames(20);
            // Focus on a bottom tab leaves the strip where it was, and Up returns to the last
            // focused book, 200001, rather than the first.
            Assert.Equal(-960f, X(Strip));
            Assert.True(Lit("MainsPage/Down/BookTab/DoMe"));
            Key(KeyCode.UpArrow);
            Assert.Same(Go(Books + "200001/200001"), Selected);
        }

        [Fact]
        public void HomeNavigationAroundThePlayerAndTabs()
        {
            StartGame();
            Focus("MainsPage/Center/BackRead/btn_BackRead");
            Frames(1);
            Focus(Strip + "/bookPlayerRoot/btn_bookPlayer");
            Frames(20);
            // The player button brings the strip to 0, and Left from it leads to BackRead.
            Assert.Equal(0f, X(Strip));
            Key(KeyCode.LeftArrow);
            Assert.Same(Go("MainsPage/Center/BackRead/btn_BackRead"), Selected);

            // A focused bottom tab hides its own image until focus leaves it.
            var study = Go("MainsPage/Down/BookTab/Study/btn_Study");
            EventSystem.current.SetSelectedGameObject(study);
            Frames(1);
            Assert.False(study.GetComponent<Image>().enabled);
            Focus(Strip + "/headRecommendRoot/recommend_three/btn_recommend_three");
            Frames(1);
            Assert.True(study.GetComponent<Image>().enabled);
            // Down from the recommend button leads to the bottom tab.
            Key(KeyCode.DownArrow);
            Assert.Same(study, Selected);
        }

        [Fact]
        public void BookPicksThemeChangeReloadsBooksAndScrollsTheRow()
        {
            StartGame();
            Spy("BookPicksCtrl", "UpdateBigThemeTip", "UpdateThemeBook", "UpdateNavigation", "UpdateThemeTip", "UpdateThemeTipCover");
            Put("resources/themefm/@102/tip.png", Png(2));
            ui.CreateUI("BookPicks", false);
            Focus(Themes + "101/101");
            // Init on the first theme selects and lights it and lifts its title to -85.
            BookPicksCtrl_LuaCommunication.Instance.Init(Go(Themes + "101/101"));
            Assert.True(Lit(Themes + "101") && Go(Themes + "101/select").activeSelf);
            Assert.Equal(-85f, Go(Themes + "101/title").GetComponent<RectTransform>().anchoredPosition.y);

            Focus(Themes + "102/102");
            // After the change the five functions are called in order with theme 102. The tip
            // cover is the width-2 file named tip, so it appears as "tip2". The old theme's title
            // drops back to -75.
            Frames(40);
            Assert.Equal("BookPicksCtrl.UpdateBigThemeTip 102;BookPicksCtrl.UpdateThemeBook 102;BookPicksCtrl.UpdateNavigation 102;"
                + "BookPicksCtrl.UpdateThemeTip 102;BookPicksCtrl.UpdateThemeTipCover tip2", Seen());
            Assert.False(Lit(Themes + "101") || Go(Themes + "101/select").activeSelf);
            Assert.True(Lit(Themes + "102") && Go(Themes + "102/select").activeSelf);
            Assert.Equal(-75f, Go(Themes + "101/title").GetComponent<RectTransform>().anchoredPosition.y);
            Assert.Equal(-85f, Go(Themes + "102/title").GetComponent<RectTransform>().anchoredPosition.y);
            Key(KeyCode.UpArrow);
            // Up from a theme leads to the first book in the row.
            Assert.Same(Go(Row + "/BookGrid/100001/100001"), Selected);

            Focus(Row + "/BookGrid/200001/200001");
            Frames(20);
            Assert.Equal(-440f, X(Row));
            Assert.True(Lit(Row + "/BookGrid/200001"));
            Assert.False(Lit(Themes + "102"));
            Assert.Equal(1.15f, Scale(Row + "/BookGrid/200001"), 3);
            Assert.Equal(1f, Scale(Themes + "102"), 3);
            // A book taking focus takes the marker from the theme and scales to 1.15, but calls
            // none of the spied functions: no theme reload happens.
            Assert.Equal("", Seen());
        }

        [Fact]
        public void BookPicksRowPositionsCountActiveBooks()
        {
            StartGame();
            Spy("BookPicksCtrl", "UpdateThemeBook");
            ui.CreateUI("BookPicks", false);
            Focus(Themes + "101/101");
            BookPicksCtrl_LuaCommunication.Instance.Init(Go(Themes + "101/101"));
            Frames(2);
            // Init alone does not reload the theme's books.
            Assert.Equal("", Seen());

            string grid = Row + "/BookGrid/";
            // The scroll depends on the focused book's position among the row's active books:
            // 200002 scrolls to -666.6, while 100003 and 100002, near the start, stay at 0.
            var cases = new[] { ("200002", -666.6), ("100003", 0), ("100002", 0) };
            foreach (var (book, x) in cases)
            {
                Focus(grid + book + "/" + book);
                Frames(20);
                Assert.Equal(x, X(Row), 1);
            }
            Assert.Equal(1f, Scale(grid + "200002"), 3);
            Assert.Equal(1f, Scale(grid + "100003"), 3);

            // Hidden books leave the count: 6 shown, the 4th of them near the end; then 5 shown, no scrolling.
            Go(grid + "100001").SetActive(false);
            Go(grid + "100002").SetActive(false);
            Focus(grid + "200002/200002");
            Frames(20);
            Assert.Equal(-226.6, X(Row), 1);
            Go(grid + "100003").SetActive(false);
            Focus(grid + "200003/200003");
            Frames(20);
            // With 100003 also hidden, five books remain and the row stays at 0.
            Assert.Equal(0, X(Row), 1);
        }

        [Fact]
        public void HistoryRowScrollsAndHighlights()
        {
            StartGame();
            ui.CreateUI("HistroyRead", false);
            HistroyReadCtrl_LuaCommunication.Instance.Init();
            Focus(History + "/bookGrid/100001/100001");
            // Ten frames are enough for the highlight and the 1.15 scale to appear on the first
            // focused book.
            Frames(10);
            Assert.True(Lit(History + "/bookGrid/100001"));
            Assert.Equal(1.15f, Scale(History + "/bookGrid/100001"), 3);

            Focus(History + "/bookGrid/200001/200001");
            Frames(20);
            Assert.Equal(-600f, X(History));
            // A scrolled row is left-aligned; the short-row case below switches to centred.
            Assert.Equal(TextAnchor.MiddleLeft, Go(History + "/bookGrid").GetComponent<GridLayoutGroup>().childAlignment);
            Assert.True(Lit(History + "/bookGrid/200001"));
            Assert.False(Lit(History + "/bookGrid/100001"));
            Assert.Equal(1f, Scale(History + "/bookGrid/100001"), 3);

            // Made again and focused on the same book, the row is laid out again.
            ui.RemoveUI("HistroyRead");
            // One frame lets the old page go away before the new one is created under the same
            // path.
            Frames(1);
            ui.CreateUI("HistroyRead", false);
            HistroyReadCtrl_LuaCommunication.Instance.Init();
            Focus(History + "/bookGrid/200001/200001");
            Frames(20);
            Assert.Equal(-600f, X(History));
        }

        [Fact]
        public void HistoryRowEndAndShortRows()
        {
            StartGame();
            ui.CreateUI("HistroyRead", false);
            HistroyReadCtrl_LuaCommunication.Instance.Init();
            Focus(History + "/bookGrid/200004/200004");
            Frames(20);
            // The last book brings the row to its end position of -909.
            Assert.Equal(-909, X(History), 1);

            // Fewer than six books, hidden or not, are centred without scrolling.
            for (int i = 0; i < 3; i++) Object.DestroyImmediate(Go(History + "/bookGrid").transform.GetChild(0).gameObject);
            Focus(History + "/bookGrid/200003/200003");
            Frames(20);
            Assert.Equal(0, X(History), 1);
            Assert.Equal(TextAnchor.MiddleCenter, Go(History + "/bookGrid").GetComponent<GridLayoutGroup>().childAlignment);
        }

        [Fact]
        public void PlayTipShopAndTipPagesFollowFocus()
        {
            StartGame();
            ui.CreateUI("InteractivePlay", false);
            InteractivePlayCtrl_LuaCommunication.Instance.Init();
            Focus("InteractivePlayPage/books/200001/200001");
            Frames(10);
            // The tip is hidden while a book has focus and shown once the play button has focus.
            // Scale follows focus between the two.
            Assert.False(Go("InteractivePlayPage/InteractivePlayTip").activeSelf);
            Assert.Equal(1.15f, Scale("InteractivePlayPage/books/200001"), 3);
            Focus("InteractivePlayPage/InteractivePlay/btn_InteractivePlay");
            Frames(10);
            Assert.True(Go("InteractivePlayPage/InteractivePlayTip").activeSelf);
            Assert.Equal(1.15f, Scale("InteractivePlayPage/InteractivePlay"), 3);
            Assert.Equal(1f, Scale("InteractivePlayPage/books/200001"), 3);

            ui.CreateUI("Shop", false);
            ShopCtrl_LuaCommunication.Instance.Init();
            Focus("ShopPage/card_1/btn_card_1");
            Frames(1);
            Assert.True(Lit("ShopPage/card_1"));
            Focus("ShopPage/card_3/btn_card_3");
            Frames(1);
            Assert.True(Lit("ShopPage/card_3"));
            Assert.False(Lit("ShopPage/card_1"));
            // Buttons made from one prefab share a name; the marker still moves.
            var twin = Go("ShopPage/card_2/btn_card_2");
            twin.name = "btn_card_3";
            EventSystem.current.SetSelectedGameObject(twin);
            Frames(1);
            // card_2 lights up even though its button now carries card_3's name, and card_3 goes
            // dark, so the marker follows the selected object rather than its name.
            Assert.True(Lit("ShopPage/card_2"));
            Assert.False(Lit("ShopPage/card_3"));

            ui.CreateUI("GeneralTip", false);
            GeneralTipCtrl_LuaCommunication.Instance.Init();
            Focus("GeneralTipPage/Sure/btn_Sure");
            Frames(10);
            Focus("GeneralTipPage/Cancel/btn_Cancel");
            Frames(10);
            Assert.Equal(1f, Scale("GeneralTipPage/Sure"), 3);
            Assert.Equal(1.15f, Scale("GeneralTipPage/Cancel"), 3);
            // Opening the tip page scales its own buttons by focus and leaves the shop's marker on
            // card_2.
            Assert.True(Lit("ShopPage/card_2"));
        }

        [Fact]
        public void ReaderStartsAfterTheOpeningAndFadesItsButtons()
        {
            StartGame();
            Spy("BookReadCtrl", "StartReadBook");
            ui.CreateUI("BookRead", false);
            var ctrl = BookReadCtrl_LuaCommunication.Instance;
            ctrl.Init();
            Frames(30);
            // StartReadBook is not called in the first 30 frames. It is called by frame 36, and
            // only once, as the empty result 10 frames later shows.
            Assert.Equal("", Seen());
            Frames(6);
            Assert.Equal("BookReadCtrl.StartReadBook", Seen());
            Frames(10);
            Assert.Equal("", Seen());

            var next = Go("BookReadPage/NextBut").GetComponent<Image>();
            ctrl.Trigger();
            // After Trigger the buttons are fully shown at 80 frames; by 110 frames isTrigger is
            // false and both have faded to alpha 0.
            Frames(80);
            Assert.True(ctrl.isTrigger());
            Assert.Equal(1f, next.color.a);
            Frames(30);
            Assert.False(ctrl.isTrigger());
            Assert.Equal(0f, Go("BookReadPage/PreviousBut").GetComponent<Image>().color.a);
            Assert.Equal(0f, next.color.a);
        }

        [Fact]
        public void ReaderTriggerAgainRestartsTheWait()
        {
            StartGame();
            ui.CreateUI("BookRead", false);
            var ctrl = BookReadCtrl_LuaCommunication.Instance;
            ctrl.Init();
            var next = Go("BookReadPage/NextBut").GetComponent<Image>();
            ctrl.Trigger();
            Frames(110);
            // Frame trace: a Trigger at 110 shows the buttons again 10 frames later. A third
            // Trigger at 170 keeps them shown 45 frames on, and they are gone 105 frames after it,
            // so each Trigger restarts the whole wait.
            ctrl.Trigger();
            Frames(10);
            Assert.Equal(1f, next.color.a);
            Frames(50);
            ctrl.Trigger();
            Frames(45);
            Assert.True(ctrl.isTrigger());
            Assert.Equal(1f, next.color.a);
            Frames(60);
            Assert.False(ctrl.isTrigger());
            Assert.Equal(0f, next.color.a);
        }

        [Fact]
        public void CoversReachTheScriptAndClearReleasesThem()
        {
            StartGame();
            Spy("BookPicksCtrl", "UpdateBookCover", "UpdateThemeCover", "UpdateThemeTipCover");
            PutCovers(100001, 100002);
            // Theme image widths are the length of each name: default 7, select 6, hot 3 and tip
            // 3.
            foreach (string n in new[] { "default", "select", "hot", "tip" }) Put("resources/themefm/@101/" + n + ".png", Png(n.Length));
            ui.LoadBookFM("BookPicks", new[] { 100001, 200002 });
            ui.LoadThemeFM("BookPicks", new[] { 101 });
            ui.LoadThemeTipFM("BookPicks", 101);
            Frames(5);
            // The book covers are reported first, then the tip, then the theme with its images as
            // default, hot, select. Book 200002 is expected to show the width-2 cover stored under
            // @100002.
            Assert.Equal("BookPicksCtrl.UpdateBookCover 100001 image1;BookPicksCtrl.UpdateBookCover 200002 image2;"
                + "BookPicksCtrl.UpdateThemeTipCover tip3;BookPicksCtrl.UpdateThemeCover 101 default7 hot3 select6", Seen());

            Texture2D book = ui.GetBookFM(200002), tip = (Texture2D)ResourceMgr.Instance.LoadTexture("resources/themefm/@101/tip.png", ResourceCacheType.rctNone);
            // ClearCache releases neither the covers nor the tip. The book-cover clear releases
            // book textures and clips but leaves the theme tip. Only the theme clear releases the
            // tip.
            ui.ClearCache();
            Frames(1);
            Assert.True(book != null && tip != null && Cover(100002) != null);
            ui.ClearBookFMLoadAssetsMemoray();
            Frames(1);
            Assert.True(book == null && Cover(100002) == null && tip != null);
            ui.ClearThemeFMLoadAssetsMemoray();
            Frames(1);
            Assert.True(tip == null);
        }

        [Fact]
        public void CoverRulesMissingNoThemeAndReload()
        {
            StartGame();
            Spy("HistroyReadCtrl", "UpdateBookCover", "UpdateThemeTipCover");
            PutCovers(100001, 100003);
            ui.LoadBookFM("HistroyRead", new[] { 200001, 100009 });
            ui.LoadThemeTipFM("HistroyRead", 0);
            Frames(3);
            // 100009 has no files and is left out without error, and a theme tip id of 0 reports
            // nothing.
            Assert.Equal("HistroyReadCtrl.UpdateBookCover 200001 image1", Seen());
            // 200003 was never requested, yet a cover comes back from the files under @100003.
            Assert.Equal(3, ui.GetBookFM(200003).width);

            var first = ui.GetBookFM(100001);
            ui.ClearBookFMLoadAssetsMemoray();
            ui.LoadBookFM("HistroyRead", new[] { 100001 });
            Frames(3);
            Assert.Equal("HistroyReadCtrl.UpdateBookCover 100001 image1", Seen());
            // After the clear, loading again gives a fresh texture, and the earlier one compares
            // equal to null.
            Assert.True(first == null && ui.GetBookFM(100001) != null);
        }

        [Fact]
        public void CoverSoundCancelledByANewFocusAndStoppedOffBooks()
        {
            StartGame();
            PutCovers(100001, 100002);
            ui.CreateUI("InteractivePlay", false);
            InteractivePlayCtrl_LuaCommunication.Instance.Init();
            ui.LoadBookFM("InteractivePlay", new[] { 200001, 200002 });
            Focus("InteractivePlayPage/InteractivePlay/btn_InteractivePlay");
            Frames(3);
            Focus("InteractivePlayPage/books/200001/200001");
            Frames(15);
            Focus("InteractivePlayPage/books/200002/200002");
            // Focus moved away within 15 frames, so nothing from 200001 plays. The delay restarts
            // for 200002: nothing is heard 20 frames later, and its cover sound is playing by
            // frame 32.
            Frames(20);
            Assert.Empty(Playing());
            Frames(12);
            Assert.Equal(new[] { Cover(100002) }, Playing());
            Focus("InteractivePlayPage/InteractivePlay/btn_InteractivePlay");
            Frames(1);
            // Moving off the books stops the sound at once, and it does not come back in the next
            // 40 frames.
            Assert.Empty(Playing());
            Frames(40);
            Assert.Empty(Playing());
        }

        [Fact]
        public void UiSoundsByNameClipTemporaryPauseAndStop()
        {
            StartGame();
            Key(KeyCode.Return);
            // The Return key plays the click sound on a SoundManager source.
            Assert.Equal(new[] { "click" }, Playing().Select(c => c.name));
            var voice = (AudioClip)AssetFiles.Read("voice.mp3", new byte[] { 1 });
            SoundManager.Instance.PlaySound("v", voice);
            SoundManager.Instance.PlayTmpSound("cut");
            Assert.Equal(new[] { "click", "voice" }, Playing().Select(c => c.name));
            // The temporary sound plays on a separate "One shot audio" object, so Playing lists
            // only click and voice.
            Assert.NotNull(GameObject.Find("One shot audio"));

            SoundManager.Instance.PauseSound("voice");
            SoundManager.Instance.StopSound("click");
            // Pause works by the clip's name and Stop by the sound's name; both leave nothing
            // playing.
            Assert.Empty(Playing());
            // Found by the name it was played under as well as by its clip's name.
            SoundManager.Instance.PlaySound("v", voice);
            SoundManager.Instance.PauseSound("v");
            Assert.Empty(Playing());
            Frames(10);
            // Within ten frames the temporary sound's object is gone.
            Assert.Null(GameObject.Find("One shot audio"));
        }

        [Fact]
        public void UiSoundsRules()
        {
            StartGame();
            SoundManager.Instance.PlaySound("none");
            // An unknown name plays nothing.
            Assert.Empty(Playing());
            for (int i = 0; i < 6; i++) SoundManager.Instance.PlaySound("turn");
            // Six plays under one name run at the same time on separate sources, and all have
            // finished within ten frames.
            Assert.Equal(6, Playing().Length);
            Frames(10);
            Assert.Empty(Playing());
            SoundManager.Instance.PlaySound("again", (AudioClip)AssetFiles.Read("again.wav", new byte[] { 1 }));
            SoundManager.Instance.PlaySound("again", (AudioClip)AssetFiles.Read("gong.wav", new byte[] { 1 }));
            SoundManager.Instance.PlaySound("again");
            // Playing a name with a new clip replaces the clip under that name. The first source
            // keeps playing "again", the second plays gong, and a play with no clip reuses gong.
            Assert.Equal(new[] { "again", "gong", "gong" }, Playing().Select(c => c.name));
        }
    }
}
