/*
 * Checks the launch on the bundle path, with a hot-update server and without one, and on the file
 * path. It also drives AutoUpdateMgr directly, UrlManager's address lists and the exit keys.
 * Publish puts files on the server, along with the version and file list that the updater reads.
 * SaveUrls stores address lists in PlayerPrefs under the keys that UrlManager reads and rotates.
 * Engine.Reset is used between phases of one test to start again with the stored values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using AutoUpdate;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace OpelBook.Tests
{
    // Start on both paths, hot update, address lists, exit.
    public class StartTests : World
    {
        const string HotKey = "urlmanager.hotres.urlinfo", BookKey = "urlmanager.bookres.urlinfo";
        const string LuaAsset = "resources/@lua/_lua/gamefacde.bytes";

        static string Shipped(string path)
        {
            // Reads a file copied beside the test binaries.
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, path));
        }

        // A hot-update folder on the server: version.txt and fileList.txt ("asset path, size, md5") with the files.
        void Publish(params (string path, string text)[] files)
        {
            var list = new StringBuilder();
            foreach (var f in files)
            {
                byte[] data = Encoding.UTF8.GetBytes(f.text);
                WriteData(f.path, data);
                // Each line is path, byte size and lowercase hex MD5 of the UTF-8 bytes, so the
                // list matches exactly what WriteData stored.
                list.Append(f.path + " " + data.Length + " " + Convert.ToHexString(MD5.HashData(data)).ToLower() + "\n");
            }
            WriteData("version.txt", "2");
            WriteData("fileList.txt", list.ToString());
        }

        static void SaveUrls(string key, params string[] urls)
        {
            // Builds {"Urls":[...]} with each address quoted; no addresses gives an empty list.
            PlayerPrefs.SetString(key, "{\"Urls\":[" + string.Join(",", urls.Select(u => "\"" + u + "\"")) + "]}");
        }

        static bool Started()
        {
            return GameObject.Find("UICanvas/MainsPage") != null;
        }

        void AssertStarted()
        {
            // A finished start has the pay root, analytics started on the gartatia channel,
            // GeneralTip registered and Mains in START.
            Assert.NotNull(GameObject.Find("ValvobexPayRoot"));
            Assert.True(Umeng.Analytics.Started);
            Assert.Equal("gartatia", Umeng.Analytics.ChannelId);
            Assert.NotNull(SingetonMono<UIManager>.Instance.FindUICtrl("GeneralTip"));
            Assert.Equal(UIState.START, SingetonMono<UIManager>.Instance.FindUICtrl("Mains").UIState);
        }

        [Fact]
        public void StartOnBundlePath()
        {
            StartServer();
            // The published GameFacde gains a Hot function, so a call to it proves the script came
            // from the update.
            Publish((LuaAsset, Shipped("Lua/GameFacde.lua") + "\nfunction GameFacde.Hot() return 'updated' end\n"),
                ("resources/@lua/_lua/animbookreadctrl.bytes", "AnimBookReadCtrl = {}"));
            SaveUrls(HotKey, Url + "/");
            BuildLaunchScene();
            var texts = new HashSet<string>();
            // The progress text is sampled on every frame until the home page appears.
            Assert.True(RunUntil(() =>
            {
                var value = GameObject.Find("UICanvas/LaunchPage/value");
                if (value != null) texts.Add(value.GetComponent<Text>().text);
                return Started();
            }));
            Assert.Contains("100%", texts);
            Assert.Equal(1f, GameObject.Find("UICanvas/LaunchPage/bar").GetComponent<Slider>().value);
            Assert.True(File.Exists(Path.Combine(WritePath, LuaAsset)));
            Assert.Equal("updated", LuaUtil.CallMethod("GameFacde", "Hot")[0]);
            Assert.Null(LuaLoader.Instance.LoadLuaBytesByName("BookReadCtrl.lua"));
            AssertStarted();
            // The start makes two /game/opelbook_url requests.
            Assert.True(RunUntil(() => Server.Requests.Count(h => h.Path == "/game/opelbook_url") == 2));
            // The launch page stays below the home page; its bar takes no focus.
            Frames(20);
            Key(KeyCode.DownArrow);
            // DownArrow lands on btn_Study, and Escape on the home page does not quit.
            Assert.Equal("btn_Study", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
            Key(KeyCode.Escape);
            Assert.False(Engine.QuitRequested);
        }

        [Fact]
        public void StartOnBundlePathWithoutUpdateServer()
        {
            SaveUrls(HotKey, "http://127.0.0.1:9/");
            BuildLaunchScene();
            int errors = 0;
            Frames(1);
            // Runs next frame right after LaunchHelper has set its handler, before any error is handed out.
            Engine.Post(() =>
            {
                var mgr = Singleton<AutoUpdateMgr>.Instance;
                var onError = mgr.OnError;
                // The wrapper counts each error and still calls LaunchHelper's handler, so the
                // launch goes on as it would.
                mgr.OnError = (t, c) => { errors++; onError(t, c); };
            });
            var percents = new HashSet<string>();
            Assert.True(RunUntil(() =>
            {
                percents.Add(GameObject.Find("UICanvas/LaunchPage/value")?.GetComponent<Text>().text ?? "");
                return Started();
            }, 60));
            // The errors number one more than TryLoadTime, yet the start completes. More than ten
            // distinct progress texts, 100% among them, show the bar kept moving.
            Assert.Equal(OpelBookContext.TryLoadTime + 1, errors);
            Assert.True(percents.Count > 10, string.Join(" ", percents));
            Assert.Contains("100%", percents);
            AssertStarted();
        }

        [Fact]
        public void StartOnFilePath()
        {
            OpelBookContext.LuaFileByAB = false;
            BuildLaunchScene();
            Assert.True(RunUntil(Started, 5));
            // On the file path no launch page remains once the home page is up.
            Assert.Null(GameObject.Find("UICanvas/LaunchPage"));
            AssertStarted();

            // The scripts reach these entry points by name, passing their functions where the C# takes delegates.
            Lua.DoString(@"ShopCtrl_LuaCommunication.Instance:Init()
LuaHttpHelper.SendBuy(1, 1)
LuaSceneHelper.LoadScene('Game')
GameFacde.Instance.Book:Update()
GameFacde.Instance.Pool:InitGameObject(function(p, done) end)
BatchPrefabLoader.New():LoadPrefabs({ 'resources/ui/shoppage.prefab' }, function(objs) loaded = objs[0].name end)
assert(loaded == 'ShopPage' and LuaSceneHelper.LoadSceneName == 'Game')");
            // The Init call from the script gave the communication object the bracketed name.
            Assert.Equal("[ShopCtrl_LuaCommunication]", ShopCtrl_LuaCommunication.Instance.name);
        }

        [Fact]
        public void HotUpdateBringsChangedFilesOnly()
        {
            StartServer();
            // Only the home page differs from the shipped copy, by an added HotMark line. The
            // launch page is published unchanged and so is not downloaded.
            string mains = Shipped("StreamingAssets/resources/ui/mainspage.prefab") + "\nMainsPage/HotMark RectTransform\n";
            Publish(("resources/ui/mainspage.prefab", mains), ("resources/ui/launchpage.prefab", Shipped("StreamingAssets/resources/ui/launchpage.prefab")));
            var mgr = Singleton<AutoUpdateMgr>.Instance;
            var states = new List<AutoUpdateState>();
            mgr.OnStateChanged = states.Add;
            mgr.StartAutoUpdate(Url, 5, 1024);
            // Update is pumped by hand here, since nothing else drives the manager.
            Assert.True(RunUntil(() => { mgr.Update(); return states.Contains(AutoUpdateState.auEnd); }));
            Assert.Equal(mains, File.ReadAllText(Path.Combine(WritePath, "resources/ui/mainspage.prefab")));
            Assert.False(File.Exists(Path.Combine(WritePath, "resources/ui/launchpage.prefab")));
            Assert.Equal(1f, mgr.DownProcess);
            // ResourceMgr loads the page from the written copy, which has HotMark.
            var page = Singleton<ResourceMgr>.Instance.LoadPrefab("resources/ui/mainspage.prefab", ResourceCacheType.rctNone);
            Assert.NotNull(page.transform.Find("HotMark"));
        }

        [Fact]
        public void AddressListsStoredRotatedAndDefaulted()
        {
            StartServer();
            WriteData("urls/OpelBook/package.txt", "http://m1.example/\nhttp://m2.example/\n");
            var urls = UrlManager.Instance;
            string hotDefault = urls.HotResUrl, bookDefault = urls.BookResUrl;
            // Before Init the hot address is the saved resource address, and the book address is a
            // fixed default.
            Assert.Equal(Singleton<SerializeHelper>.Instance.GetResLoadUrl(), hotDefault);
            Assert.EndsWith(".example/Packet/OpelBook2/Book/", bookDefault);
            urls.Init();
            Assert.True(RunUntil(() => PlayerPrefs.HasKey(HotKey) && PlayerPrefs.HasKey(BookKey)));
            // Two mirrors stored for the package: one each frame; none stored for the channel: the server's own address.
            string first = urls.HotResUrl;
            Frames(1);
            // The order is sorted because which mirror the first frame starts on is not fixed.
            Assert.Equal(new[] { "http://m1.example/", "http://m2.example/" }, new[] { first, urls.HotResUrl }.OrderBy(u => u));
            Assert.Equal(Url + "/", urls.BookResUrl);
            Assert.Contains(Url, PlayerPrefs.GetString(BookKey));

            // A stored list is read on the next start and rotated by frame.
            Engine.Reset();
            SaveUrls(HotKey, "a", "b", "c");
            SaveUrls(BookKey, "x", "y");
            urls = UrlManager.Instance;
            var hot = new List<string>();
            var book = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                Frames(1);
                hot.Add(urls.HotResUrl);
                book.Add(urls.BookResUrl);
            }
            // Each frame moves to the next entry, wrapping: a, b, c reads b, c, a and x, y reads
            // y, x, y.
            Assert.Equal(new[] { "b", "c", "a" }, hot);
            Assert.Equal(new[] { "y", "x", "y" }, book);

            // An empty reply or an empty stored list gives the defaults.
            urls.OnHotResUrlEnd(new string[0]);
            urls.OnBookResUrlEnd(null);
            Assert.Equal(hotDefault, urls.HotResUrl);
            // A null book reply leaves the stored x, y list in place.
            Assert.Contains(urls.BookResUrl, new[] { "x", "y" });
            Engine.Reset();
            SaveUrls(BookKey);
            Assert.Equal(bookDefault, UrlManager.Instance.BookResUrl);
        }

        [Fact]
        public void HomeAndLaunchPageEscapeExit()
        {
            OpelBookContext.LuaFileByAB = false;
            BuildLaunchScene();
            Assert.True(RunUntil(Started, 5));
            Key(KeyCode.Escape);
            Assert.False(Engine.QuitRequested);
            Singleton<SerializeHelper>.Instance.SetBookReadNumber(7);
            Key(KeyCode.Home);
            // Escape on the home page is ignored and Home quits. The read number set just before
            // is saved, and after the reset it shows as one entry with readCount 1.
            Assert.True(Engine.QuitRequested);

            Engine.Reset();
            Assert.Equal(1, Singleton<SerializeHelper>.Instance.GetBookReadNumber().bookReadData.Single().readCount);
            OpelBookContext.LuaFileByAB = true;
            SaveUrls(HotKey, "http://127.0.0.1:9/");
            BuildLaunchScene();
            Assert.True(RunUntil(() => GameObject.Find("UICanvas/LaunchPage") != null));
            // One frame passes on the launch page before Escape, which there does quit.
            Frames(1);
            Key(KeyCode.Escape);
            Assert.True(Engine.QuitRequested);
        }
    }
}
