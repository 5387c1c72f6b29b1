/*
 * Drives UI pages on the file path: LuaUIHelper calls go to UIManager, which calls the Lua
 * controller tables. After the launch scene is up, a script defines GeneralTipCtrl and ShopCtrl.
 * Their handlers append "Page.Method:arg" to a shared list, and TakeCalls empties it, so each
 * assertion sees only the calls made since the previous one. One test walks a page through create,
 * keys, close, reopen, remove and create again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace OpelBook.Tests
{
    // Screens: pages through LuaUIHelper -> UIManager -> LuaUICtrl, with script tables that write down their calls.
    public class ScreenTests : World
    {
        /// <summary>
        /// Each handler records its argument as is when it is a string, otherwise its name field.
        /// So OnCreate records the page object's name and OnClick the clicked object's name.
        /// </summary>
        const string Script = @"
Calls = {}
local function ctrl(name)
  local t = {}
  for _, m in ipairs({ 'OnCreate', 'OnOpen', 'OnClose', 'OnRemove', 'OnBack', 'OnClick', 'OnArrow' }) do
    t[m] = function(a) Calls[#Calls + 1] = name .. '.' .. m .. ((type(a) == 'string' and ':' .. a) or (a and ':' .. a.name) or '') end
  end
  return t
end
GeneralTipCtrl = ctrl('GeneralTip')
ShopCtrl = ctrl('Shop')
function TakeCalls() local s = table.concat(Calls, ' ') Calls = {} return s end";

        static string Calls()
        {
            // Draining the list means the expected strings below hold only the calls since the
            // last Calls().
            return (string)LuaUtil.CallMethod("_G", "TakeCalls")[0];
        }

        static bool Playing(string clip)
        {
            // Passes when any AudioSource on SoundManager is playing the named clip.
            return GameObject.Find("SoundManager").GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip.name == clip);
        }

        static void Click(GameObject go)
        {
            // Calls the listener directly, so it only works on objects that the UI code has given
            // a UIEventListener.
            go.GetComponent<UIEventListener>().OnPointerClick(new PointerEventData(EventSystem.current));
        }

        [Fact]
        public void PagesCreateOpenCloseRemoveAndTakeKeys()
        {
            OpelBookContext.LuaFileByAB = false;
            BuildLaunchScene();
            Assert.True(RunUntil(() => GameObject.Find("UICanvas/MainsPage") != null, 5));
            Lua.DoString(Script);
            var ui = new LuaUIHelper();
            var mgr = SingetonMono<UIManager>.Instance;
            var tip = mgr.FindUICtrl("GeneralTip");
            // GeneralTip is already registered, and adding it again with layer 9 leaves its layer
            // at 5.
            ui.AddUICtrl("GeneralTip", 9);
            Assert.Equal(5, tip.Layer);

            // One async create at a time; a sync create does not wait.
            ui.CreateUI("Shop", true);
            ui.CreateUI("BookPicks", true);
            // BookPicks stays IDLE while Shop loads.
            Assert.Equal(UIState.LOADING, mgr.FindUICtrl("Shop").UIState);
            Assert.Equal(UIState.IDLE, mgr.FindUICtrl("BookPicks").UIState);
            // A sync create builds its page at once, ahead of Shop's async page, which only
            // appears after a frame. The OnCreate calls follow that order.
            ui.CreateUI("GeneralTip", false);
            var page = GameObject.Find("UICanvas/GeneralTipPage");
            Assert.NotNull(page);
            Assert.Null(GameObject.Find("UICanvas/ShopPage"));
            Frames(1);
            Assert.NotNull(GameObject.Find("UICanvas/ShopPage"));
            Assert.Equal("GeneralTip.OnCreate:GeneralTipPage Shop.OnCreate:ShopPage", Calls());

            // Keys go to the open page of the highest layer, with their sounds.
            var sure = page.transform.Find("Sure/btn_Sure").gameObject;
            // Return clicks the selected button, UpArrow arrives as OnArrow:Up, and Escape calls
            // OnBack. Each key also plays its sound.
            EventSystem.current.SetSelectedGameObject(sure);
            Key(KeyCode.Return);
            Assert.True(Playing("click"));
            Key(KeyCode.UpArrow);
            Assert.True(Playing("cut"));
            Key(KeyCode.Escape);
            Click(page.transform.Find("Cancel/btn_Cancel").gameObject);
            var extra = new GameObject("extra");
            extra.transform.SetParent(page.transform);
            ui.AddButClick("GeneralTip", extra);
            Click(extra);
            var other = new GameObject("other");
            // An unknown controller name adds no listener.
            ui.AddButClick("Unknown", other);
            Assert.Null(other.GetComponent<UIEventListener>());
            Assert.Equal("GeneralTip.OnClick:btn_Sure GeneralTip.OnArrow:Up GeneralTip.OnBack GeneralTip.OnClick:btn_Cancel GeneralTip.OnClick:extra", Calls());

            // Closed, the page lets the keys through; opened again it takes them back.
            ui.CloseUI("GeneralTip");
            Assert.False(page.activeSelf);
            // While GeneralTip is closed, the arrow reaches Shop instead.
            Key(KeyCode.LeftArrow);
            ui.OpenUI("GeneralTip");
            Assert.True(page.activeSelf);
            Key(KeyCode.DownArrow);
            Assert.Equal("GeneralTip.OnClose Shop.OnArrow:Left GeneralTip.OnOpen GeneralTip.OnArrow:Down", Calls());

            // Removed after a close, the view goes and the page can be created again.
            ui.CloseUI("GeneralTip");
            // A second close records OnClose again before OnRemove. After a frame the page is
            // destroyed, which Unity's == null shows, and the controller is back to IDLE.
            ui.RemoveUI("GeneralTip");
            Frames(1);
            Assert.True(page == null);
            Assert.Equal(UIState.IDLE, tip.UIState);
            Assert.Equal("GeneralTip.OnClose GeneralTip.OnClose GeneralTip.OnRemove", Calls());
            ui.CreateUI("GeneralTip", false);
            Assert.NotNull(GameObject.Find("UICanvas/GeneralTipPage"));
            Assert.Equal("GeneralTip.OnCreate:GeneralTipPage", Calls());
        }
    }
}
