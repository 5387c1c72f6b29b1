/*
 * Tests the promotion layout download against the ServerWorld base, which is fed files through
 * WriteData and queried for hit counts by path. WriteLayout writes an operate.json with two slots,
 * six image paths and two recommend entries. The tests then check the saved operate version, the
 * image files copied under WritePath, the parsed slots and textures, and the OnOperateBooksEnd
 * calls recorded in Calls. The second test is one sequence: defaults, a missing image retried, the
 * completed download, an unchanged version, and a new version with an empty image path.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace OpelBook.Tests
{
    public class OperateTests : ServerWorld
    {
        void WriteLayout(int version, string desc = "b")
        {
            // The JSON is written with single quotes, which are swapped to double quotes at the
            // end. desc changes only slot 1's text, so a test can alter content without changing
            // the version. Slot 0 is type 1 with no books; slot 1 is type 2 with two books, and
            // subdata lists those books as recommend entries.
            WriteData("operate.json", ("{'version':" + version + ",'data':[" +
                "{'order':0,'type':1,'someid':100,'desc':'a','icon':'img/i0.png'}," +
                "{'order':1,'type':2,'someid':200,'desc':'" + desc + "','icon':'img/i1.png','bgimg':'img/b1.png','selectimg':'img/s1.png'," +
                "'books':[{'bookid':7,'img':'img/k0.png','pos':[1,2,3,4],'nav':[5,6,7,8]},{'bookid':9,'img':'img/k1.png','pos':[0,0,0,0],'nav':[0,0,0,0]}]}]," +
                "'subdata':[{'category':1,'type':2,'bookid':7,'order':1},{'category':1,'type':2,'bookid':9,'order':2}]}").Replace('\'', '"'));
        }

        /// <summary>
        /// These names are in the same order as the saved file names in the first test, so Png(10 +
        /// i) gives widths i0=10, i1=11, b1=12, s1=13, k0=14 and k1=15.
        /// </summary>
        static readonly string[] Images = { "i0", "i1", "b1", "s1", "k0", "k1" };

        [Fact]
        public void PromotionLayout_NewVersionIsDownloadedSavedAndReloaded()
        {
            WriteLayout(3);
            for (int i = 0; i < Images.Length; i++) WriteData("img/" + Images[i] + ".png", Png(10 + i));
            Launch();
            Assert.True(Wait("OnOperateBooksEnd"), Calls);

            Assert.Equal("OnOperateBooksEnd();", Calls);
            Assert.Equal(3, Singleton<SerializeHelper>.Instance.GetOperateVersion());
            // Saved names are "operate_" + slot order + "_" + field; book images are numbered by
            // their position in the slot's books, as in 1_img_0 and 1_img_1.
            string[] files = { "0_icon", "1_icon", "1_bgimg", "1_selectimg", "1_img_0", "1_img_1" };
            for (int i = 0; i < files.Length; i++)
                Assert.Equal(Png(10 + i), File.ReadAllBytes(Path.Combine(WritePath, "operate_" + files[i] + ".png")));
            var slots = LuaOperateHelper.GetOperateInfos();
            Assert.Equal(new[] { 1, 2 }, slots.Select(s => s.Type));
            Assert.Equal(new[] { 100, 200 }, slots.Select(s => s.Someid));
            Assert.Empty(slots[0].BookInfos);
            Assert.Equal(new[] { 7, 9 }, slots[1].BookInfos.Select(b => b.BookId));
            // pos is read as floats and nav as ints, both in file order for the first book.
            Assert.Equal(new[] { 1f, 2, 3, 4 }, slots[1].BookInfos[0].Poss);
            Assert.Equal(new[] { 5, 6, 7, 8 }, slots[1].BookInfos[0].Navs);
            Assert.Equal(new[] { 7, 9 }, LuaOperateHelper.GetRecommendInfos().Select(r => r.bookId));
            // Book 9's image is k1 (width 15) and slot 1's background is b1 (width 12), which
            // shows that each texture is tied to the right field.
            Assert.Equal(15, LuaOperateHelper.FindTex2D(slots[1].BookInfos[1].Img).width);
            Assert.Equal(12, LuaOperateHelper.FindTex2D(slots[1].BgImg).width);
        }

        [Fact]
        public void PromotionLayout_DefaultsFailedImageRetriedSameVersionKept()
        {
            Launch();
            var slots = LuaOperateHelper.GetOperateInfos();
            // Before any layout is saved there are ten default slots, ordered 0 to 9, all of type
            // SP_BOOK, with icons from resources/operate.
            Assert.Equal(Enumerable.Range(0, 10), slots.Select(s => s.Order));
            Assert.All(slots, s => Assert.Equal((int)OperateInfo.OperateType.SP_BOOK, s.Type));
            Assert.NotNull(LuaOperateHelper.FindTex2D("resources/operate/icon_9.png"));

            // No layout on the server yet (a reply with a non-zero code): the next call asks again.
            Assert.True(RunUntil(() => Hits("/game/opelbook_books") == 1));
            Frames(5);
            WriteLayout(3);
            // Every image except i1 is available, so only i1 fails.
            foreach (var name in Images.Where(n => n != "i1")) WriteData("img/" + name + ".png", Png(1));
            LuaHttpHelper.SendOperateBooks();

            // i1 is missing: tried once and TryLoadTime times more, the rest still loaded, nothing saved.
            Assert.True(RunUntil(() => Hits("/img/i1.png") == 1 + OpelBookContext.TryLoadTime && Hits("/img/k1.png") == 1));
            Frames(5);
            Assert.Equal("", Calls);
            Assert.Equal(-1, Singleton<SerializeHelper>.Instance.GetOperateVersion());
            Assert.Equal(10, LuaOperateHelper.GetOperateInfos().Count);

            // Asked again while it is still missing, it gets all its tries again.
            LuaHttpHelper.SendOperateBooks();
            // The hit count doubles, so each new send gives the failing image a fresh full set of
            // tries.
            Assert.True(RunUntil(() => Hits("/img/i1.png") == 2 * (1 + OpelBookContext.TryLoadTime)));
            Frames(5);

            // Asked again once the image is there: only it is fetched, then all is saved.
            WriteData("img/i1.png", Png(11));
            LuaHttpHelper.SendOperateBooks();
            Assert.True(Wait("OnOperateBooksEnd"));
            // On this third send only i1 is fetched; k1 still has a single hit. The version is
            // then saved as 3, and slot 1's icon is the new width-11 image.
            Assert.Equal(1, Hits("/img/k1.png"));
            Assert.Equal(3, Singleton<SerializeHelper>.Instance.GetOperateVersion());
            Assert.Equal(11, LuaOperateHelper.FindTex2D(LuaOperateHelper.GetOperateInfos()[1].Icon).width);

            // Same version on the server: asked with the saved version, nothing changes.
            WriteLayout(3, "changed");
            LuaHttpHelper.SendOperateBooks();
            Assert.True(RunUntil(() => Hits("/game/opelbook_books") == 3));
            Frames(5);
            // The request carries the saved version as "version=3". The changed desc is not
            // applied and no second end call is recorded.
            Assert.Equal("version=3", Server.Requests.Last(h => h.Path == "/game/opelbook_books").Query);
            Assert.Equal("OnOperateBooksEnd();", Calls);
            Assert.Equal("b", LuaOperateHelper.GetOperateInfos()[1].Desc);

            // A new version whose slot has no selected image: the rest is downloaded and saved.
            WriteLayout(4);
            // The layout is rewritten with selectimg emptied. Version 4 is saved and a second end
            // call is recorded, so an empty image path does not block the save.
            WriteData("operate.json", File.ReadAllText(Path.Combine(Data, "operate.json")).Replace("img/s1.png", ""));
            LuaHttpHelper.SendOperateBooks();
            Assert.True(RunUntil(() => Singleton<SerializeHelper>.Instance.GetOperateVersion() == 4));
            Assert.Equal("OnOperateBooksEnd();OnOperateBooksEnd();", Calls);
        }
    }
}
