/*
 * Gives pay and network tests a launched game through the file path, together with a Lua probe
 * that records the script functions the C# calls. ServerWorld.Launch starts the server and scene
 * and then installs the probe. Its helpers read the probe's call string, count server hits, parse
 * posted JSON and snapshot analytics events. ServerTests checks the statistics posts and their
 * analytics events, a pay test scene, and an HTTP sample scene driven by arrow keys.
 */
using System;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace OpelBook.Tests
{
    /// <summary>Started through the file path (LaunchHelper, GameFacde.Start), with the script calls the C# makes recorded in Lua.</summary>
    public abstract class ServerWorld : World
    {
        /// <summary>
        /// rec returns a wrapper that appends "name(args);" to calls, joining table arguments with
        /// spaces and dropping nil ones. It keeps the arguments in last for ProbeArg and calls orig
        /// when one is given. The assignments into MainsCtrl and CtrlManager need those tables to
        /// exist, so the probe runs only after launch.
        /// </summary>
        const string Probe = @"
calls = ''
local function rec(name, orig)
  return function(...)
    local t = {}
    for i = 1, select('#', ...) do
      local v = select(i, ...)
      if type(v) == 'table' then v = table.concat(v, ' ') end
      if v ~= nil then t[#t + 1] = tostring(v) end
    end
    calls = calls .. name .. '(' .. table.concat(t, ',') .. ');'
    last = {...}
    if orig then return orig(...) end
  end
end
HttpAgent = { OnOperateBooksEnd = rec('OnOperateBooksEnd'), OnBookRecordEnd = rec('OnBookRecordEnd') }
ShopCtrl = { SetFirstPayStatus = rec('SetFirstPayStatus'), Open = rec('Open') }
MainsCtrl.InitLimitTime = rec('InitLimitTime')
MainsCtrl.ReFreshLimitTime = rec('ReFreshLimitTime')
CtrlManager.Remove = rec('Remove', CtrlManager.Remove)
function ProbeCalls() return calls end
function ProbeArg(i) return last[i] end";

        protected void Launch()
        {
            StartServer();
            OpelBookContext.LuaFileByAB = false;
            BuildLaunchScene();
            // One frame lets the launch define the script tables the probe assigns into.
            Frames(1);
            Lua.DoString(Probe);
        }


        /// <summary>
        /// Unlike ScreenTests, the string is never drained: it holds every call since Launch.
        /// </summary>
        protected string Calls { get { return (string)LuaManager.Instance.CallFunction("ProbeCalls")[0]; } }

        /// <summary>
        /// Substring matching lets "InitLimitTime" match a call with any arguments. The default
        /// wait is up to 20 seconds.
        /// </summary>
        protected bool Wait(string call, float seconds = 20) { return RunUntil(() => Calls.Contains(call), seconds); }

        protected int Hits(string path) { return Server.Requests.Count(h => h.Path == path); }

        protected static ValvobexAccountManager Account { get { return Singleton<ValvobexAccountManager>.Instance; } }

        protected static JsonData Body(string json) { return JsonMapper.ToObject(json); }

        protected static string Mac { get { return PelreZa.Network.NetworkBase.GetFirstMACAddress(); } }

        protected static string[] Events()
        {
            // The copy is made under the list's lock, so the array is a whole snapshot.
            lock (Umeng.Analytics.Events) return Umeng.Analytics.Events.Select(e => e.ToString()).ToArray();
        }
    }

    public class ServerTests : ServerWorld
    {
        [Fact]
        public void Statistics_PostedWithMacAndGivenToAnalytics()
        {
            Launch();
            LuaHttpHelper.SendEyeMode(1);
            LuaHttpHelper.SendAccessVisits(2);
            LuaHttpHelper.SendStayTime(3, 40);
            LuaHttpHelper.SendOrderState("OB7", 2);
            LuaHttpHelper.SendBuyFrom(4);
            ToolKit.Instance.StartTime(5);
            Frames(29, 0.1f);
            ToolKit.Instance.StopTime();
            // Six /tongji/ posts: one for each of the five sends above, plus the ToolKit timer's
            // stay time.
            Assert.True(RunUntil(() => Server.Requests.Count(h => h.Path.StartsWith("/tongji/")) == 6));

            var eye = Body(Server.Posted("/tongji/eye_protect").Single());
            Assert.Equal(Mac, (string)eye["mac"]);
            Assert.Equal(1, (int)eye["state"]);
            Assert.Equal(2, (int)Body(Server.Posted("/tongji/access_visits").Single())["type"]);
            Assert.Equal(4, (int)Body(Server.Posted("/tongji/buy_from").Single())["type"]);
            var order = Body(Server.Posted("/tongji/order").Single());
            Assert.Equal("OB7", (string)order["no"]);
            Assert.Equal(2, (int)order["state"]);
            // ToolKit's 2.9 s go out as 2 whole seconds.
            var stay = Server.Posted("/tongji/staytime").Select(Body).OrderBy(b => (int)b["type"]).ToArray();
            // Ordering by type gives the direct send 3 with 40 seconds first, then the timer 5.
            Assert.Equal(new[] { "3:40", "5:2" }, stay.Select(b => (int)b["type"] + ":" + (int)b["time"]));
            // Every stay-time and order body carries the MAC.
            Assert.All(Server.Posted("/tongji/staytime").Concat(Server.Posted("/tongji/order")), b => Assert.Equal(Mac, (string)Body(b)["mac"]));

            UmengDataHelper.SendEyeProject(1);
            UmengDataHelper.SendAccess_Visits(2);
            UmengDataHelper.SendBuy_from(4);
            UmengDataHelper.SendOrder(2);
            UmengDataHelper.SendBuyPrice(15);
            // Only the last five events are compared, because the sends above added events of
            // their own. SendBuyPrice(15) shows as Pay(15, 28, 15).
            Assert.Equal(new[] { "Event(eye_protect, 1)", "Event(access_visits, 2)", "Event(buy_from, 4)", "Event(order, 2)", "Pay(15, 28, 15)" },
                Events().Skip(Events().Length - 5));
        }

        static Text NewText(string name) { return new GameObject(name).AddComponent<Text>(); }

        [Fact]
        public void PayTestScene_LocalPayShownAndServerPaySignsIn()
        {
            StartServer();
            OperationDataHelper.Init("YOUR_APP_ID", "YOUR_APP_ID");
            new GameObject("ValvobexPayRoot", typeof(PelreTec.SDK.Pay.ValvobexPayRootComponent));
            var scene = new GameObject("TestPay").AddComponent<TestPayScripts>();
            scene.txt = NewText("txt");
            scene.logintxt = NewText("login");
            Frames(1);

            // Only the first payment is set to answer paid: the arrow's pay shows back 1, and the
            // mouse press's later pay shows back 0.
            AndroidSide.GartaTiaAdapter.SetNextPaid();
            Key(KeyCode.LeftArrow);
            Assert.True(RunUntil(() => scene.txt.text.Contains("支付成功:{\"back\":\"1\"}")));
            Engine.PressMouseButton(0);
            Assert.True(RunUntil(() => scene.txt.text.Contains("{\"back\":\"0\"}")));

            // Server pay needs the bridge's sign-in first; it stops there, before the fixed pay address.
            Key(KeyCode.RightArrow);
            // The bridge's login posts the local user name, yet the server check still reports not
            // signed in.
            Assert.True(RunUntil(() => scene.logintxt.text.Contains("\"username\":\"" + Environment.UserName + "\"")));
            Assert.False(PelreTec.SDK.Pay.ValvobexPayServerRequestManagerTest.isLoginValvobexServer());
        }

        [Fact]
        public void HttpTestScene_ArrowsPickOkSendsAndShowsAnswer()
        {
            var sample = new GameObject("HttpSample").AddComponent<PelreZa.HttpNetWork.HttpSample>();
            sample.HelpMsgText = NewText("help");
            sample.RecvText = NewText("recv");
            Frames(1);
            // Left from the first entry wraps to the last, two Rights pass the first to reach the
            // second, and the Left below returns to the first.
            Assert.EndsWith("current url:www.baidu.com\n", sample.HelpMsgText.text);
            Key(KeyCode.LeftArrow);
            Assert.EndsWith("current url:https://www.example.com/\n", sample.HelpMsgText.text);
            Key(KeyCode.RightArrow);
            Key(KeyCode.RightArrow);
            Assert.EndsWith("current url:https://game-test.studio.example/game/login\n", sample.HelpMsgText.text);
            Assert.Equal("", sample.RecvText.text);

            // Only the first entry can be sent without reaching an outside host: it has no scheme, so the
            // request fails before any connection and its error is shown.
            Key(KeyCode.LeftArrow);
            Key(KeyCode.Return);
            Assert.True(RunUntil(() => sample.RecvText.text.StartsWith("Code:0")));
            // The text holds more than the code line, so an error message follows it.
            Assert.True(sample.RecvText.text.Length > "Code:0\n\n".Length);
        }
    }
}
