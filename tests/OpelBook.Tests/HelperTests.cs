/*
 * Tests the game's shared helpers: local records kept by SerializeHelper across Engine.Reset,
 * scene changes through a Temporary loading scene, the GameObject pools, the batch prefab loader,
 * file and path utilities, MAC lookups, JSON reads, and two behaviours reached from Lua. The tests
 * share no fields; they meet only through singletons, the Lua state and the objects in the scene.
 * Any test that defines Lua globals or calls into Lua goes through StartLua first. Frames(n)
 * advances the engine before any assert that needs a destroy, a scene load or other later-frame
 * work to have happened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using PelreZa.Network;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace OpelBook.Tests
{
    /// <summary>Local records, scene change, pools and batch loading, small helpers.</summary>
    public class HelperTests : World
    {
        /// <summary>
        /// Two prefab paths shared by the pool and loader tests; the tests expect them to produce
        /// objects named GeneralTipPage and ShopPage, with children such as Sure/btn_Sure and
        /// card_1/btn_card_1.
        /// </summary>
        const string Tip = "resources/ui/generaltippage.prefab", Shop = "resources/ui/shoppage.prefab";

        /// <summary>
        /// Every record write and read in these tests goes through this one singleton, so the
        /// values seen after Engine.Reset come from what it stored.
        /// </summary>
        static SerializeHelper Records { get { return Singleton<SerializeHelper>.Instance; } }

        // A script run in the Lua state after the bundle start of Lua.
        static void StartLua(string script)
        {
            // Configs are loaded, then the loader and the manager are initialised, and only then
            // does the script run. The tests that set Lua globals or call Lua functions depend on
            // all three steps being finished first.
            ResourceMgr.Instance.LoadConfigs(null);
            LuaLoader.Instance.Init();
            LuaManager.Instance.Init();
            Lua.DoString(script);
        }

        [Fact]
        public void LocalRecords_SurviveSaveAndReload()
        {
            // Book 100012 is counted twice and 200026 once, so the counts read back are 2 and 1,
            // listed in the order the books were first counted.
            Records.SetBookReadNumber(100012);
            Records.SetBookReadNumber(200026);
            Records.SetBookReadNumber(100012);
            Records.LastTimeReadBook = 200026;
            Records.SetBookReaded(100012, 40);
            // The id list comes back unchanged, and the three numbers come back as readBookCount
            // 5, readCount 2 and over 1, in that order.
            Records.SetHistroyReadBookData(new[] { 100012, 200026 }, 5, 2, 1);
            Records.SetProtectColor(true);
            Records.SetOperateVersion(7);

            // All writes happen before the reset and all reads after it, so every assert below
            // checks a value that outlasted the reset.
            Engine.Reset();

            var counts = Records.GetBookReadNumber().bookReadData.Select(c => c.bookID + ":" + c.readCount);
            Assert.Equal(new[] { "100012:2", "200026:1" }, counts);
            Assert.Equal(200026, Records.LastTimeReadBook);
            Assert.Equal(40, Records.GetBookReaded(100012));
            var history = Records.GetHistroyReadBookData();
            Assert.Equal(new[] { 100012, 200026 }, history.bookIds);
            Assert.Equal((5, 2, 1), (history.readBookCount, history.readCount, history.over));
            Assert.True(Records.IsProtectColor());
            Assert.Equal(7, Records.GetOperateVersion());
        }

        [Fact]
        public void LocalRecords_NothingStoredGivesDefaults_UnseenBookReadsZero()
        {
            // With nothing stored the count list is empty rather than null, the history is null,
            // and the operate version is -1. OperateTests relies on that -1 to mean that no layout
            // has been saved.
            Assert.Empty(Records.GetBookReadNumber().bookReadData);
            Assert.Equal(0, Records.LastTimeReadBook);
            Assert.Null(Records.GetHistroyReadBookData());
            Assert.False(Records.IsProtectColor());
            Assert.Equal(-1, Records.GetOperateVersion());

            // Progress is kept per book: book 12's does not show under book 120.
            Records.SetBookReaded(12, 30);
            Assert.Equal(0, Records.GetBookReaded(120));
            // True followed by false must read back false after the reset, so the last write wins
            // and the flag does not stay set.
            Records.SetProtectColor(true);
            Records.SetProtectColor(false);
            Engine.Reset();
            // Progress survives the reset under book 12, and the neighbouring id 120 still reads
            // 0.
            Assert.Equal(30, Records.GetBookReaded(12));
            Assert.Equal(0, Records.GetBookReaded(120));
            Assert.False(Records.IsProtectColor());
        }

        // The unshipped Temporary scene: its loading screen (slider 0..100) stays over the scene it loads.
        static void RegisterScenes()
        {
            Engine.RegisterScene("Temporary", () =>
            {
                // The root is marked DontDestroyOnLoad so that the loading screen is still there
                // after the Game scene has loaded.
                var root = new GameObject("Temporary");
                var slider = new GameObject("Slider").AddComponent<Slider>();
                slider.maxValue = 100;
                slider.transform.SetParent(root.transform);
                // The controller gets its slider through the Slider field; the scene-change test
                // later finds it again at Temporary/Slider.
                root.AddComponent<TemporaryUICtrl>().Slider = slider;
                UnityEngine.Object.DontDestroyOnLoad(root);
            });
            // Game only creates GameRoot, the marker the tests look for to see that the scene
            // arrived.
            Engine.RegisterScene("Game", () => new GameObject("GameRoot"));
        }

        [Fact]
        public void SceneChange_GoesThroughTemporaryToTheNamedScene()
        {
            RegisterScenes();
            var old = new GameObject("OldRoot");

            // Trace: after one frame the old root is gone, Temporary is up with its slider at 0,
            // and Game is not loaded yet. After a second frame GameRoot exists and the slider
            // reads 100, so the named scene arrives one frame after Temporary.
            LuaSceneHelper.LoadScene("Game");
            Frames(1);
            var slider = GameObject.Find("Temporary/Slider").GetComponent<Slider>();
            // The comparison uses Unity's overloaded equality, under which a destroyed object
            // equals null; Assert.Null would not see that.
            Assert.True(old == null);
            Assert.Null(GameObject.Find("GameRoot"));
            Assert.Equal(0, slider.value);

            Frames(1);
            Assert.NotNull(GameObject.Find("GameRoot"));
            Assert.Equal(100, slider.value);
        }

        [Fact]
        public void SceneChange_EmptyNameChangesNothing()
        {
            RegisterScenes();
            var old = new GameObject("OldRoot");
            // The stored name is set in advance so the test can show that an empty name and a null
            // name neither start a load nor overwrite it.
            LuaSceneHelper.LoadSceneName = "Game";

            LuaSceneHelper.LoadScene("");
            LuaSceneHelper.LoadScene(null);
            // Three frames give any deferred load time to appear; the old root still being alive
            // and no Temporary object prove that nothing started.
            Frames(3);

            Assert.True(old != null);
            Assert.Null(GameObject.Find("Temporary"));
            Assert.Equal("Game", LuaSceneHelper.LoadSceneName);
        }

        [Fact]
        public void Pools_LoadHandOutRecycleAndClear()
        {
            var pools = Singleton<GameFacde>.Instance.Pool;
            // PoolRoot is set before anything is recycled, because recycled objects are parented
            // under it; the asserts below check that.
            pools.PoolRoot = new GameObject("PoolRoot").transform;
            // The pool infos are registered from Lua with GameObjectPoolInfo.New(key, path), so
            // the pool types have to be reachable from scripts.
            StartLua("local pools = GameFacde.Instance.Pool\n"
                + "pools:AddGameObjectPoolInfo(GameObjectPoolInfo.New('tip', '" + Tip + "'))\n"
                + "pools:AddGameObjectPoolInfo(GameObjectPoolInfo.New('shop', '" + Shop + "'))");
            var progress = new List<(float, bool)>();
            // Progress is reported once before loading and once after each prefab as loaded/total.
            // With two infos that gives 0, 0.5 and 1, and done is true only on the last report.
            pools.InitGameObject((p, done) => progress.Add((p, done)));
            Assert.Equal(new[] { (0f, false), (0.5f, false), (1f, true) }, progress);

            var page = new GameObject("Page").transform;
            // Two gets on one key return distinct active instances, each renamed to the key rather
            // than keeping the prefab's name.
            GameObject a = pools.GetGameObject("tip"), b = pools.GetGameObject("tip");
            Assert.NotSame(a, b);
            Assert.Equal("tip", a.name);
            Assert.True(a.activeInHierarchy);
            Assert.NotNull(a.transform.Find("Sure/btn_Sure"));
            Assert.NotNull(pools.GetGameObject("shop").transform.Find("card_1"));

            a.transform.SetParent(page);
            // Recycling moves the object back under PoolRoot and deactivates it. The next get on
            // that key hands the same instance back and activates it again.
            pools.RecycleGameObject("tip", a);
            Assert.Same(pools.PoolRoot, a.transform.parent);
            Assert.False(a.activeSelf);
            Assert.Same(a, pools.GetGameObject("tip"));
            Assert.True(a.activeSelf);

            a.transform.SetParent(page);
            a.transform.localPosition = b.transform.localPosition = new Vector3(5, 6, 0);
            // RecycleGameObjectAll takes back every instance handed out under the key, including
            // those moved under other parents, and resets their local position to zero.
            pools.RecycleGameObjectAll("tip");
            foreach (var go in new[] { a, b })
            {
                Assert.Same(pools.PoolRoot, go.transform.parent);
                Assert.False(go.activeSelf);
                Assert.Equal(Vector3.zero, go.transform.localPosition);
            }

            // Clearing destroys the instances, so after one frame both references compare equal to
            // null. The key stays registered: a later get builds a fresh, active object.
            pools.ClearGameObjectAll("tip");
            Frames(1);
            Assert.True(a == null && b == null);
            var again = pools.GetGameObject("tip");
            Assert.True(again != null && again.activeSelf);
        }

        [Fact]
        public void BatchLoader_LoadsThenFindsByNameThenUnloads()
        {
            var loader = new BatchPrefabLoader();
            GameObject[] got = null;
            // The callback receives the prefabs in the order of the paths, so got[0] is Tip and
            // got[1] is Shop.
            loader.LoadPrefabs(new[] { Tip, Shop }, p => got = p);

            // Lookup is by the loaded object's name, not by its path, and the loaded objects come
            // back inactive.
            var shop = loader.FindGameObject("ShopPage");
            Assert.NotNull(shop);
            Assert.Same(got[1], shop);
            Assert.False(shop.activeSelf);
            Assert.NotNull(shop.transform.Find("card_1/btn_card_1"));
            Assert.Same(got[0], loader.FindGameObject("GeneralTipPage"));

            // Unload(true) destroys what was loaded. After one frame the references compare equal
            // to null and the name lookup finds nothing.
            loader.Unload(true);
            Frames(1);
            Assert.True(shop == null && got[0] == null);
            Assert.Null(loader.FindGameObject("ShopPage"));
        }

        [Fact]
        public void PoolsAndBatchLoader_UnknownDuplicateForeignAndMissing()
        {
            var pools = Singleton<PoolManager>.Instance;
            bool called = false;
            // With no infos registered the callback is not called at all, not even with a progress
            // of 0.
            pools.InitGameObject((p, done) => called = true);
            Assert.False(called);

            pools.PoolRoot = new GameObject("PoolRoot").transform;
            pools.AddGameObjectPoolInfo(new GameObjectPoolInfo("tip", Tip));
            // A second info reuses the key "tip" with another path. The test then expects "tip" to
            // hand out an object, while the unregistered "shop" and the empty key give null.
            // Passing a null callback to InitGameObject is accepted.
            pools.AddGameObjectPoolInfo(new GameObjectPoolInfo("tip", Shop));
            pools.InitGameObject(null);
            Assert.NotNull(pools.GetGameObject("tip").transform.Find("tip"));
            Assert.Null(pools.GetGameObject("shop"));
            Assert.Null(pools.GetGameObject(""));

            var page = new GameObject("Page").transform;
            // This object has the key's name but was never handed out by the pool. Recycling
            // leaves its parent and active state untouched, so the pool takes back only instances
            // it created.
            var foreign = new GameObject("tip");
            foreign.transform.SetParent(page);
            pools.RecycleGameObject("tip", foreign);
            Assert.Same(page, foreign.transform.parent);
            Assert.True(foreign.activeSelf);

            // A missing path leaves its slot empty; a loaded loader ignores a second load until unloaded.
            var loader = new BatchPrefabLoader();
            GameObject[] got = null;
            // The missing first path leaves slot 0 null while the Shop prefab in slot 1 still
            // loads and can be found by name.
            loader.LoadPrefabs(new[] { "resources/ui/none.prefab", Shop }, p => got = p);
            Assert.Null(got[0]);
            Assert.Same(got[1], loader.FindGameObject("ShopPage"));
            GameObject[] second = null;
            // A second load before any unload is ignored: its callback does not run and its prefab
            // cannot be found. After Unload(false) the same call loads normally.
            loader.LoadPrefabs(new[] { Tip }, p => second = p);
            Assert.Null(second);
            Assert.Null(loader.FindGameObject("GeneralTipPage"));
            loader.Unload(false);
            loader.LoadPrefabs(new[] { Tip }, p => second = p);
            Assert.NotNull(loader.FindGameObject("GeneralTipPage"));
        }

        [Fact]
        public void FileUtil_PathsAndFolders()
        {
            string data = Application.dataPath;
            // The path is joined to dataPath with exactly one slash whether or not it starts with
            // "/", and an empty path gives dataPath itself.
            Assert.Equal(data + "/a/b.png", FileUtil.GetFullPath("/a/b.png"));
            Assert.Equal(data + "/a/b.png", FileUtil.GetFullPath("a/b.png"));
            Assert.Equal(data, FileUtil.GetFullPath(""));
            // The two conversions swap the dataPath prefix for "Assets" and back. Only the leading
            // "Assets" is replaced, so a later folder named MyAssets or a file named Assets.png is
            // kept as it is.
            Assert.Equal("Assets/a/b.png", FileUtil.Full2AssetPath(data + "/a/b.png"));
            Assert.Equal(data + "/a/b.png", FileUtil.Asset2FullPath("Assets/a/b.png"));
            Assert.Equal(data + "/MyAssets/Assets.png", FileUtil.Asset2FullPath("Assets/MyAssets/Assets.png"));

            string top = Path.Combine(Root, "x"), dir = Path.Combine(top, "y");
            FileUtil.CreateFolder(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "a.png"), "");
            File.WriteAllText(Path.Combine(dir, "b.wav"), "");
            File.WriteAllText(Path.Combine(dir, "sub", "c.png"), "");
            // The search does not go into subfolders: sub/c.png is not listed, and b.wav does not
            // match the pattern.
            Assert.Equal(new[] { "a.png" }, FileUtil.GetFileInfos(dir, "*.png").Select(f => f.Name));
            var all = FileUtil.GetFileInfos(dir, "*");
            // Names are matched without their extension, so "b" finds b.wav. "c" is not found
            // because c.png sits in the subfolder, outside the list.
            Assert.Equal("b.wav", FileUtil.FindFileInfoByName(all, "b").Name);
            Assert.Null(FileUtil.FindFileInfoByName(all, "c"));
            // A folder that does not exist gives null rather than an empty list.
            Assert.Null(FileUtil.GetFileInfos(Path.Combine(Root, "none"), "*.png"));

            FileUtil.DeleteFolder(top);
            Assert.False(Directory.Exists(top));
            // Deleting the already-removed folder a second time is expected to return quietly; if
            // it threw, the test would fail.
            FileUtil.DeleteFolder(top);
        }

        [Fact]
        public void NetworkBase_MacAddresses()
        {
            // The first address must be non-empty and must also appear among all the addresses
            // returned.
            string first = NetworkBase.GetFirstMACAddress();
            Assert.False(string.IsNullOrEmpty(first));
            Assert.Contains(first, NetworkBase.GetMACAddress());
        }

        [Fact]
        public void JsonDataUtil_NumbersTextsAndNoData()
        {
            // "e" holds an empty string and "t" holds text, so the same object covers present
            // values, empty values and a null node.
            JsonData d = JsonMapper.ToObject("{\"n\":12,\"f\":1.5,\"e\":\"\",\"t\":\"x\"}");
            Assert.Equal(12, JsonDataUtil.JsonData2Int(d["n"]));
            Assert.Equal(1.5f, JsonDataUtil.JsonData2Float(d["f"]));
            Assert.Equal("x", JsonDataUtil.JsonData2Str(d["t"]));

            // A null node and an empty string both give -1 for numbers and null for text, so
            // callers cannot tell missing data from empty data.
            Assert.Equal(-1, JsonDataUtil.JsonData2Int(null));
            Assert.Equal(-1, JsonDataUtil.JsonData2Int(d["e"]));
            Assert.Equal(-1f, JsonDataUtil.JsonData2Float(null));
            Assert.Equal(-1f, JsonDataUtil.JsonData2Float(d["e"]));
            Assert.Null(JsonDataUtil.JsonData2Str(null));
            Assert.Null(JsonDataUtil.JsonData2Str(d["e"]));
        }

        [Fact]
        public void TestLua_LogCalledFromAScript()
        {
            var output = new StringWriter();
            var was = Console.Out;
            // Console output is captured for the script's log call and restored in finally, so
            // later tests write to the real console even if the script throws.
            Console.SetOut(output);
            try
            {
                StartLua("testlua.log()");
            }
            finally
            {
                Console.SetOut(was);
            }
            Assert.Contains("lua调用unity成功", output.ToString());
            // "New Game Object" is the name Unity gives a GameObject created without one, so
            // finding it shows that the script's call also created an object.
            Assert.NotNull(GameObject.Find("New Game Object"));
        }

        [Fact]
        public void BookBoxCtrl_HandsItsBookToTheReaderByRange()
        {
            // Stub reader tables record each Open call as "<table> <id>", and Opened joins those
            // records with commas in call order, so one string shows which reader each box chose.
            StartLua(@"opened = {}
                BookReadCtrl = { Open = function(id) opened[#opened + 1] = 'BookRead ' .. id end }
                AnimBookReadCtrl = { Open = function(id) opened[#opened + 1] = 'AnimBookRead ' .. id end }
                function Opened() return table.concat(opened, ',') end");
            // A box with no BookId set is expected to open 200026. The other two show the
            // boundary: 199999 goes to BookRead and 200000 goes to AnimBookRead. The expected
            // string lists the boxes in the order they were created.
            new GameObject("box").AddComponent<BookBoxCtrl>();
            new GameObject("low").AddComponent<BookBoxCtrl>().BookId = 199999;
            new GameObject("edge").AddComponent<BookBoxCtrl>().BookId = 200000;
            Frames(1);
            Assert.Equal("AnimBookRead 200026,BookRead 199999,AnimBookRead 200000", LuaManager.Instance.CallFunction("Opened")[0]);
        }
    }
}
