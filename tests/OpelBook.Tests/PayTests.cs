/*
 * Checks the sign-in and purchase flows that the scripts start through LuaHttpHelper, against the
 * local test server. Each test launches through ServerWorld.Launch, starts a request and then
 * polls with Wait or RunUntil. It polls either the Lua probe's running call string or the server's
 * request log. The first request of any kind signs in instead of reaching its endpoint, and a
 * later request goes through. OpelBookContext.OpelBookUrl is switched between a dead address, a
 * refusing listener and the test server, and Account gives the token and days that sign-in stored.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LitJson;
using UnityEngine;
using Xunit;

namespace OpelBook.Tests
{
    public class PayTests : ServerWorld
    {
        [Fact]
        public void SignIn_NeededCallSignsInThenGoesThrough()
        {
            Launch();
            Assert.NotNull(GameObject.Find("ValvobexPayRoot"));
            // Not yet signed in, this request becomes a login: the probe sees InitLimitTime(0),
            // and /opelbook/record gets no hit.
            LuaHttpHelper.SendBookRecord();
            Assert.True(Wait("InitLimitTime"));
            Assert.Equal("InitLimitTime(0);", Calls);
            Assert.Equal(0, Hits("/opelbook/record"));
            // Single() also checks that the login made exactly one user on the server. The posted
            // name and the MAC match that user, and the token the server issued is the one the
            // account keeps.
            var user = Server.Users.Single();
            var login = Body(Server.Posted("/opelbook/login").Single());
            Assert.Equal(user.Name, (string)login["username"]);
            Assert.Equal(Mac, user.Mac);
            Assert.False(string.IsNullOrEmpty((string)login["token"]));
            Assert.Equal(user.Token, Account.GetGameToken());
            Assert.True(Account.IsLogin());
            Assert.Equal(0, Account.GetDays());

            // Signed in, the same request reaches its endpoint, and the login count stays at one.
            LuaHttpHelper.SendBookRecord();
            Assert.True(Wait("OnBookRecordEnd"));
            Assert.Equal(1, Hits("/opelbook/login"));
        }

        [Fact]
        public void SignIn_FailedGameLoginIsRetriedByTheNextCall()
        {
            Launch();
            OpelBookContext.OpelBookUrl = "http://127.0.0.1:9";
            LuaHttpHelper.SendBookRecord();
            // A predicate that never holds turns RunUntil into a fixed one-second run of frames.
            RunUntil(() => false, 1);
            Assert.False(Account.IsLogin());
            Assert.Equal("", Calls);

            // A server that refuses the login is asked once a call, not again and again.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string refusing = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(refusing + "/");
            listener.Start();
            int asked = 0;
            Task.Run(() =>
            {
                try
                {
                    // Every request is answered with code 1, the refusal. The count uses
                    // Interlocked because this loop runs on a pool thread while the test reads it.
                    while (true)
                    {
                        var context = listener.GetContext();
                        Interlocked.Increment(ref asked);
                        var reply = Encoding.UTF8.GetBytes("{\"code\":1}");
                        context.Response.OutputStream.Write(reply, 0, reply.Length);
                        context.Response.Close();
                    }
                }
                catch (HttpListenerException) { }
            });
            OpelBookContext.OpelBookUrl = refusing;
            LuaHttpHelper.SendBookRecord();
            Assert.True(RunUntil(() => asked > 0));
            // After the first ask, another second of frames passes, so the count of 1 shows that
            // no retry happens within one request.
            RunUntil(() => false, 1);
            listener.Stop();
            Assert.Equal(1, asked);
            Assert.False(Account.IsLogin());
            // With the working server back, the next request signs in.
            OpelBookContext.OpelBookUrl = Url;
            LuaHttpHelper.SendBookRecord();
            Assert.True(Wait("InitLimitTime(0)"));
            Assert.True(Account.IsLogin());
        }

        [Fact]
        public void ReadingRecord_SavedAndHandedToScriptsOnceSignedIn()
        {
            foreach (int book in new[] { 7, 9, 11 }) WriteData("1920x1080/assets_resources_book_" + book + "_1.prefab.assets", "x");
            Launch();
            LuaHttpHelper.SendReadBook(7);
            Assert.True(Wait("InitLimitTime"));
            Assert.Equal(0, Hits("/opelbook/read"));
            LuaHttpHelper.SendReadBook(7);
            // The first read request only signed in; each later one adds one to the user's Reads
            // on the server.
            Assert.True(RunUntil(() => Server.Users.Single().Reads == 1));
            LuaHttpHelper.SendReadBook(9);
            Assert.True(RunUntil(() => Server.Users.Single().Reads == 2));
            LuaHttpHelper.SendBookRecord();
            Assert.True(Wait("OnBookRecordEnd"));

            // The C# int array reaches the probe as an object, not a Lua table, so it prints as
            // its type name. The three numbers are the same readBookCount, readCount and over
            // values checked in the saved record below.
            Assert.EndsWith("OnBookRecordEnd(System.Int32[],1,2,0);", Calls);
            // ProbeArg(1) returns the first argument of the last recorded call: the book ids with
            // the latest read first, 9 then 7.
            Assert.Equal(new[] { 9, 7 }, (int[])LuaManager.Instance.CallFunction("ProbeArg", 1)[0]);
            var saved = Singleton<SerializeHelper>.Instance.GetHistroyReadBookData();
            Assert.Equal(new[] { 9, 7 }, saved.bookIds);
            Assert.Equal(new[] { 1, 2, 0 }, new[] { saved.readBookCount, saved.readCount, saved.over });
        }

        /// <summary>
        /// Launches, and spends a first buy on signing in, so that the next buy reaches the shop.
        /// </summary>
        void SignInThroughBuy()
        {
            Launch();
            LuaHttpHelper.SendBuy(1, 1);
            Assert.True(Wait("InitLimitTime(0)"));
            Assert.Equal(0, Hits("/opelbook/buy_card"));
        }

        [Fact]
        public void Purchase_EndsUnpaidWithoutDays()
        {
            SignInThroughBuy();
            // No paid answer is set, so the purchase ends unpaid. The order is stored with card 1,
            // price 1500 and state 2, and state 2 is reported both to /tongji/order and as an
            // analytics event.
            LuaHttpHelper.SendBuy(1, 1);
            Assert.True(RunUntil(() => Server.Posted("/tongji/order").Count == 1));
            var order = Server.Orders.Single();
            Assert.Equal(new[] { 1, 1500, 2 }, new[] { order.Card, order.Price, order.State });
            var report = Body(Server.Posted("/tongji/order")[0]);
            Assert.Equal(order.No, (string)report["no"]);
            Assert.Equal(2, (int)report["state"]);
            Assert.Contains("Event(order, 2)", Events());
            // Ten more frames pass without a pay heartbeat, and the days stay at 0.
            Frames(10);
            Assert.Equal(0, Hits("/opelbook/pay_heart"));
            Assert.Equal("InitLimitTime(0);", Calls);
            Assert.Equal(0, Account.GetDays());

            // The report is recorded only: state 1 for the unpaid order gives no days.
            LuaHttpHelper.SendOrderState(order.No, 1);
            Assert.True(RunUntil(() => Server.Orders.Single().State == 1));
            // PaidUntil stays in the past, so the reported state did not extend the account.
            Assert.True(Server.Users.Single().PaidUntil < DateTime.UtcNow);
        }

        [Fact]
        public void Purchase_PaidAnswerReportsRemovesShopAndHeartbeatBringsDays()
        {
            // Card 2 is given 365 days.
            WriteData("cards.json", "{\"2\":365}");
            SignInThroughBuy();
            // The next payment answers paid. The shop is then removed through the probe's wrapper,
            // which still calls the original Remove.
            AndroidSide.GartaTiaAdapter.SetNextPaid();
            LuaHttpHelper.SendBuy(2, 2);
            Assert.True(Wait("Remove(Shop)"));
            // The server's billing notice marks the order paid, and the heartbeat then brings the
            // 365 days to the script and to the account.
            Server.BillingNotice(Server.Orders.Single().No);
            Assert.True(Wait("ReFreshLimitTime"), Calls);
            Assert.Equal("InitLimitTime(0);Remove(Shop);ReFreshLimitTime(365);", Calls);
            var order = Server.Orders.Single();
            Assert.Equal(new[] { 2, 9800, 1 }, new[] { order.Card, order.Price, order.State });
            Assert.Contains("Event(order, 1)", Events());
            // The 9800 price reaches the pay event as 98, which is 9800 divided by 100.
            Assert.Contains("Pay(98, 28, 98)", Events());
            Assert.Equal(365, Account.GetDays());
        }

        [Fact]
        public void RechargeStatus_StatusThenShopOpenAndMinusOneOnBadReply()
        {
            Launch();
            LuaHttpHelper.SendRequestRechargeStatus();
            Assert.True(Wait("InitLimitTime"));
            Assert.Equal(0, Hits("/opelbook/recharge_status"));
            LuaHttpHelper.SendRequestRechargeStatus();
            Assert.True(Wait("Open"));
            Assert.Equal("InitLimitTime(0);SetFirstPayStatus(0);Open();", Calls);

            // A reply that is not JSON, then one that fails: -1, and the shop still opens.
            WriteData("bad/opelbook/recharge_status", "<html>");
            foreach (string root in new[] { "/bad", "/none" })
            {
                OpelBookContext.OpelBookUrl = Url + root;
                LuaHttpHelper.SendRequestRechargeStatus();
                Assert.True(RunUntil(() => Calls.EndsWith("SetFirstPayStatus(-1);Open();")));
                // Clearing the probe string is needed: otherwise the second pass would match the
                // tail that the first pass left.
                Lua.DoString("calls = ''");
            }
        }
    }
}
