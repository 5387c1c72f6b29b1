// Stand-in for the game's servers (app server, book server, pay server and resource hosts) on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace OpelBook.Server
{
    /// <summary>
    /// Answers the paths the game calls from its records and from the data folder: operate.json (promotion layout
    /// with its version), cards.json (days per card, optional), urls/<game>/<channel>.txt (address list, one a line),
    /// and serves every other path as a file of the folder
    /// (version.txt, fileList.txt and hot-update files, 1920x1080/ page bundles, images) or 404.
    /// </summary>
    public class OpelBookServer
    {
        /// <summary>A signed-in user: game token, paid time, reading history.</summary>
        public class User
        {
            public string Name;
            public string Mac;
            public string Token;
            public DateTime PaidUntil;
            public List<int> History = new List<int>();
            public int Reads;
        }

        /// <summary>State: 0 issued, else as reported through /tongji/order (1 paid, 2 not paid); only the billing
        /// provider's notice makes it Paid.</summary>
        public class Order
        {
            public string No;
            public string User;
            public string Channel;
            public int Card;
            public int Price;
            public int Days;
            public int State;
            public bool Paid;
        }

        public class Hit
        {
            public string Method;
            public string Path;
            public string Query;
            public string Body;
        }

        static readonly string[] Signed = { "/opelbook/read", "/opelbook/record", "/opelbook/buy_card", "/opelbook/pay_heart", "/opelbook/recharge_status" };

        /// <summary>Days a card gives when cards.json does not name it.</summary>
        public const int DefaultCardDays = 30;

        readonly string root;
        readonly object gate = new object();
        readonly List<Hit> hits = new List<Hit>();
        readonly Dictionary<string, User> users = new Dictionary<string, User>();
        readonly List<Order> orders = new List<Order>();
        HttpListener listener;

        public string BaseUrl { get; private set; }

        public OpelBookServer(string dataFolder)
        {
            root = Path.GetFullPath(dataFolder);
        }

        public string Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = "http://127.0.0.1:" + port;
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            var l = listener;
            new Thread(() =>
            {
                while (l.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = l.GetContext(); }
                    catch (Exception) { break; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
                }
            }) { IsBackground = true, Name = "OpelBookServer" }.Start();
            return BaseUrl;
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        // ---- records the tests read (copies, taken under the lock) ----
        public List<Hit> Requests { get { lock (gate) return hits.ToList(); } }
        public List<Order> Orders { get { lock (gate) return orders.ToList(); } }
        public List<User> Users { get { lock (gate) return users.Values.ToList(); } }

        /// <summary>Bodies posted to a path, e.g. Posted("/tongji/order").</summary>
        public List<string> Posted(string path)
        {
            return Requests.Where(h => h.Method == "POST" && h.Path == path).Select(h => h.Body).ToList();
        }

        /// <summary>The billing provider's notice that an order is paid, made here only by a test's own call: the order's
        /// days are added once.</summary>
        public void BillingNotice(string no)
        {
            lock (gate)
            {
                var order = orders.Single(o => o.No == no);
                if (order.Paid) return;
                order.Paid = true;
                var user = users[order.User];
                var from = user.PaidUntil > DateTime.UtcNow ? user.PaidUntil : DateTime.UtcNow;
                user.PaidUntil = from.AddDays(order.Days);
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var res = ctx.Response;
            try
            {
                string path = req.Url.AbsolutePath;
                while (path.Contains("//")) path = path.Replace("//", "/");
                string body = req.HasEntityBody ? new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd() : "";
                var hit = new Hit { Method = req.HttpMethod, Path = path.TrimEnd('/'), Query = req.Url.Query.TrimStart('?'), Body = body };
                string reply;
                lock (gate)
                {
                    hits.Add(hit);
                    reply = Answer(hit.Path, Fields(req, body));
                }
                if (reply != null)
                {
                    Send(res, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(reply));
                    return;
                }
                string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/')));
                if (File.Exists(file))
                    Send(res, 200, ContentType(file), File.ReadAllBytes(file));
                else
                    Send(res, 404, "text/plain", Encoding.UTF8.GetBytes("not found: " + path));
            }
            catch (Exception e)
            {
                try { Send(res, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
            }
        }

        static void Send(HttpListenerResponse res, int status, string type, byte[] data)
        {
            res.StatusCode = status;
            res.ContentType = type;
            res.ContentLength64 = data.Length;
            res.OutputStream.Write(data, 0, data.Length);
            res.Close();
        }

        static string ContentType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg": return "image/jpeg";
                case ".json": return "application/json";
                case ".txt": return "text/plain";
                default: return "application/octet-stream";
            }
        }

        /// <summary>Query fields, then body fields: a JSON object or a url-encoded form.</summary>
        static Dictionary<string, string> Fields(HttpListenerRequest req, string body)
        {
            var f = new Dictionary<string, string>();
            NameValueCollection q = HttpUtility.ParseQueryString(req.Url.Query);
            foreach (string k in q.AllKeys) if (k != null) f[k] = q[k];
            string b = body.Trim();
            if (b.StartsWith("{"))
            {
                foreach (var kv in JsonNode.Parse(b).AsObject())
                    if (kv.Value != null) f[kv.Key] = kv.Value.ToString();
            }
            else if (b.Length > 0)
            {
                var form = HttpUtility.ParseQueryString(b);
                foreach (string k in form.AllKeys) if (k != null) f[k] = form[k];
            }
            return f;
        }

        static string Get(Dictionary<string, string> f, string key)
        {
            return f.TryGetValue(key, out var v) && v != null ? v : "";
        }

        static string Ok(JsonObject o = null)
        {
            o = o ?? new JsonObject();
            o.Insert(0, "code", 0);
            return o.ToJsonString();
        }

        static string Fail(int code, string msg)
        {
            return new JsonObject { ["code"] = code, ["msg"] = msg }.ToJsonString();
        }

        /// <summary>The JSON reply for a path the code calls, or null for a file of the data folder.</summary>
        string Answer(string path, Dictionary<string, string> f)
        {
            User user = null;
            string token = Get(f, "token");
            if (Signed.Contains(path))
            {
                user = users.Values.FirstOrDefault(u => u.Token == token);
                if (user == null) return Fail(401, "unknown token");
            }
            switch (path)
            {
                case "/game/opelbook_url":
                    if (Get(f, "game") == "" || Get(f, "channel") == "") return Fail(1, "game and channel wanted");
                    string list = Path.Combine(root, "urls", Get(f, "game"), Get(f, "channel") + ".txt");
                    var urls = File.Exists(list) ? File.ReadAllLines(list).Where(u => u.Trim() != "") : new[] { BaseUrl + "/" };
                    return Ok(new JsonObject { ["urls"] = new JsonArray(urls.Select(u => (JsonNode)u.Trim()).ToArray()) });
                case "/game/opelbook_books":
                    return Layout(Get(f, "version"));
                case "/tongji/eye_protect":
                case "/tongji/access_visits":
                case "/tongji/staytime":
                case "/tongji/buy_from":
                    return Get(f, "mac") == "" ? Fail(1, "mac wanted") : Ok();
                case "/tongji/order":
                    return OrderState(Get(f, "no"), Get(f, "state"));
                case "/opelbook/login":
                    return Login(Get(f, "username"), Get(f, "mac"), token);
                case "/opelbook/read":
                    if (!int.TryParse(Get(f, "bookid"), out int book)) return Fail(1, "bookid wanted");
                    user.History.Remove(book);
                    user.History.Insert(0, book);
                    user.Reads++;
                    return Ok();
                case "/opelbook/record":
                    return Record(user);
                case "/opelbook/buy_card":
                    return NewOrder(user, Get(f, "card"), Get(f, "channel"), Get(f, "price"));
                case "/opelbook/pay_heart":
                    var order = orders.FirstOrDefault(o => o.No == Get(f, "orb_order") && o.User == user.Name);
                    if (order == null) return Fail(3, "unknown order");
                    if (!order.Paid) return Fail(1, "order not paid");
                    return Ok(new JsonObject { ["days"] = Days(user) });
                case "/opelbook/recharge_status":
                    return Ok(new JsonObject { ["status"] = orders.Any(o => o.User == user.Name && o.Paid) ? 1 : 0 });
            }
            return null;
        }

        /// <summary>operate.json of the data folder: {"version":N,"data":[...],"subdata":[...]}; images given as
        /// paths of the data folder are answered as addresses on this server.</summary>
        string Layout(string asked)
        {
            string file = Path.Combine(root, "operate.json");
            if (!File.Exists(file)) return Fail(1, "no layout");
            var layout = JsonNode.Parse(File.ReadAllText(file)).AsObject();
            int version = int.Parse(layout["version"].ToString());
            var reply = new JsonObject { ["version"] = version };
            if (asked != version.ToString())
            {
                var data = layout["data"]?.DeepClone().AsArray() ?? new JsonArray();
                foreach (var slot in data.OfType<JsonObject>())
                {
                    foreach (var key in new[] { "icon", "bgimg", "selectimg" }) Address(slot, key);
                    foreach (var b in (slot["books"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()) Address(b, "img");
                }
                reply["data"] = data;
                if (layout["subdata"] != null) reply["subdata"] = layout["subdata"].DeepClone();
            }
            return Ok(reply);
        }

        void Address(JsonObject o, string key)
        {
            string v = o[key]?.ToString();
            if (!string.IsNullOrEmpty(v) && !v.Contains("://")) o[key] = BaseUrl + "/" + v.TrimStart('/');
        }

        /// <summary>A user is known by name, else by MAC; the sign-in token must be present.</summary>
        string Login(string name, string mac, string signInToken)
        {
            string key = name != "" ? name : mac;
            if (key == "" || signInToken == "") return Fail(1, "user and sign-in token wanted");
            if (!users.TryGetValue(key, out var user))
                users[key] = user = new User { Name = key, Token = Guid.NewGuid().ToString("N") };
            if (mac != "") user.Mac = mac;
            return Ok(new JsonObject { ["token"] = user.Token, ["days"] = Days(user) });
        }

        static int Days(User user)
        {
            double left = (user.PaidUntil - DateTime.UtcNow).TotalDays;
            return left > 0 ? (int)Math.Ceiling(left) : 0;
        }

        /// <summary>cards.json of the data folder maps a card id to its days: {"1":30,"2":365}.</summary>
        string NewOrder(User user, string card, string channel, string price)
        {
            if (!int.TryParse(card, out int id)) return Fail(2, "card wanted");
            int days = DefaultCardDays;
            string file = Path.Combine(root, "cards.json");
            if (File.Exists(file) && JsonNode.Parse(File.ReadAllText(file))?[card] is JsonNode d) days = (int)d;
            int.TryParse(price, out int p);
            var order = new Order
            {
                No = "OB" + DateTime.UtcNow.ToString("yyyyMMdd") + (orders.Count + 1).ToString("D6"),
                User = user.Name, Channel = channel, Card = id, Price = p, Days = days
            };
            orders.Add(order);
            return Ok(new JsonObject { ["orb_order"] = order.No });
        }

        /// <summary>The client reports the billing answer: the state is recorded only; it grants nothing.</summary>
        string OrderState(string no, string state)
        {
            var order = orders.FirstOrDefault(o => o.No == no);
            if (order == null || !int.TryParse(state, out int s)) return Fail(2, "unknown order");
            order.State = s;
            return Ok();
        }

        /// <summary>books: read ids, latest first; num: books of 1920x1080/ not read yet; count: reads sent;
        /// over: 1 once every book there has been read.</summary>
        string Record(User user)
        {
            var all = new HashSet<int>();
            string dir = Path.Combine(root, "1920x1080");
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir))
                {
                    var m = Regex.Match(Path.GetFileName(f), @"^assets_resources_book_(\d+)_\d+\.prefab\.assets$");
                    if (m.Success) all.Add(int.Parse(m.Groups[1].Value));
                }
            int unread = all.Count(id => !user.History.Contains(id));
            return Ok(new JsonObject
            {
                ["books"] = new JsonArray(user.History.Select(b => (JsonNode)b).ToArray()),
                ["num"] = unread, ["count"] = user.Reads, ["over"] = all.Count > 0 && unread == 0 ? 1 : 0
            });
        }
    }
}
