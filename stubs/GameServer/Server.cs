// Stand-in of the game's servers (not their code): the user, master, game, payment, resource and
// announce servers of the channel, in one small HTTP server on loopback (the framework's
// HttpListener). It answers every URL of shared/survey/jobs.md section 4 from the request, the
// stored state (Model.cs) and the client's own data tables (Data.cs), in the envelopes the client
// parses: {ok, error{errorCode, errorMessage}, message}, and for game commands
// message = {result, changes, messages}.
//   Start:    dotnet run --project stubs/GameServer  (or new Server().Start(url, dataFile, stateFolder))
//   Settings: GAME_SERVER_URL (http://127.0.0.1:18080/), GAME_SERVER_DATA (the client database),
//             GAME_SERVER_STATE (the state folder), GAME_SERVER_REDEEM_CODES ("CODE=awardCode;...",
//             or the path of a JSON file {"CODE": "awardCode"}).
// Billing is never confirmed: a payment notification answers UNPAID unless the test that owns the
// Server object has called SetOrderPaid for that order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>An error reply: a code the client looks up in the error_message table.</summary>
    public sealed class Fail : Exception
    {
        public readonly int Code;
        public Fail(int code, string message) : base(message) { Code = code; }
    }

    /// <summary>The error codes this server answers, each with its row in the data's error_message table.</summary>
    public static class Err
    {
        public const int Request = 1;        // a bad or unknown request (the server could not handle it)
        public const int Login = 1000;       // user or master server: wrong name, password or session (the client logs out)
        public const int Stamina = 2001, Money = 2002, Articles = 2003; // not enough of them
        public const int NoHero = 2004;      // the player has no such hero
        public const int Locked = 2005;      // the site, chapter, summon focus or check-in day is not open
        public const int MaxLevel = 2006;    // the hero cannot reach that level
        public const int MaxRarity = 2007;   // the hero cannot advance, merge or evolve (any more)
        public const int NoSp = 2008;        // not enough SP to learn a skill
        public const int NotComplete = 2009; // the task is not complete
        public const int Claimed = 2010;     // already claimed (a mail's attachments, a task award, a redeem code, a skill)
        public const int BadCode = 2011;     // an unknown redeem code
        public const int CheckedIn = 2012;   // already checked in today
        public const int NoDuels = 2013;     // no dueling chance left
        public const int BadTeam = 2014;     // the team or form is empty or unknown
        public const int Unpaid = 2015;      // the payment is not confirmed: billing never confirms one here
        public const int Session = 9009;     // the game session is not valid (the client logs out)
        public const int Relogin = 9988;     // initialCall with a stale session: the client logs in again from the master server
    }

    public sealed partial class Server
    {
        HttpListener _listener;
        Data _data;
        Store _store;
        string _base;
        readonly object _lock = new object();
        readonly Random _rng = new Random();
        Dictionary<string, string> _codes = new Dictionary<string, string>();

        public static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        /// <summary>The address that GAME_SERVER_URL gives, or the default one that channel.csv names.</summary>
        public static string DefaultUrl => Env("GAME_SERVER_URL") ?? "http://127.0.0.1:18080/";

        static string Env(string name) { var v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v; }

        /// <summary>The client database: GAME_SERVER_DATA, else src/Resources/data/euclid_dat_*.bytes found upwards from here.</summary>
        public static string DefaultDataFile()
        {
            if (Env("GAME_SERVER_DATA") != null) return Env("GAME_SERVER_DATA");
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    var dir = Path.Combine(d.FullName, "src", "Resources", "data");
                    if (!Directory.Exists(dir)) continue;
                    var files = Directory.GetFiles(dir, "euclid_dat_*.bytes").OrderBy(f => f.Contains("en-US") ? 0 : 1).ThenBy(f => f).ToArray();
                    if (files.Length > 0) return files[0];
                }
            return Path.Combine("src", "Resources", "data", "euclid_dat_en-US.bytes");
        }

        public static string DefaultStateFolder() => Env("GAME_SERVER_STATE") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-server-standin");

        public static void Main(string[] args)
        {
            var server = new Server();
            server.Start(DefaultUrl, DefaultDataFile(), DefaultStateFolder());
            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
            done.Wait();
            server.Stop();
        }

        public void Start(string url, string dataFile, string stateFolder)
        {
            if (!url.EndsWith("/")) url += "/";
            _base = url.TrimEnd('/');
            _data = new Data(dataFile);
            _store = new Store(stateFolder);
            _codes = RedeemCodes();
            _listener = new HttpListener();
            _listener.Prefixes.Add(url);
            _listener.Start();
            Log("listening on " + url + " (data " + dataFile + ", state " + stateFolder + ")");
            Task.Run(Loop);
        }

        public void Stop()
        {
            var l = _listener;
            _listener = null;
            try { l?.Stop(); l?.Close(); } catch (ObjectDisposedException) { }
        }

        /// <summary>For a test's own use only: marks an order as paid, so that its payment notification is
        /// accepted and the order is delivered. No request, setting or command-line flag can do this.</summary>
        public void SetOrderPaid(long orderId)
        {
            lock (_lock)
            {
                var o = _store.Orders.FirstOrDefault(x => x.id == orderId) ?? throw new ArgumentException("no order " + orderId);
                o.paid = true;
                _store.SaveOrders();
            }
        }

        static void Log(string s) => Console.WriteLine("[server] " + s);

        static Dictionary<string, string> RedeemCodes()
        {
            var v = Env("GAME_SERVER_REDEEM_CODES");
            if (v == null) return new Dictionary<string, string>();
            if (File.Exists(v)) return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(v));
            return v.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
                .Where(p => p.Length == 2).ToDictionary(p => p[0].Trim(), p => p[1].Trim());
        }

        async Task Loop()
        {
            while (_listener != null && _listener.IsListening)
            {
                HttpListenerContext c;
                try { c = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(c));
            }
        }

        void Serve(HttpListenerContext c)
        {
            try
            {
                var req = c.Request;
                var p = new Dictionary<string, string>();
                void Add(string text)
                {
                    var nv = HttpUtility.ParseQueryString(text ?? "");
                    foreach (string k in nv.AllKeys) if (k != null) p[k] = nv[k];
                }
                Add(req.Url.Query);
                if (req.HasEntityBody) using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) Add(r.ReadToEnd());
                var path = req.Url.AbsolutePath.TrimEnd('/');
                if (path.StartsWith("/event/"))
                {
                    // An event's or a shop promotion's picture (ActorEvent.imageUrl, ShopPromotion.resource.image): a blank 1x1 PNG.
                    c.Response.ContentType = "image/png";
                    c.Response.OutputStream.Write(BlankPng, 0, BlankPng.Length);
                    return;
                }
                if (path.StartsWith(PackPath)) { ServePack(c, path.Substring(PackPath.Length)); return; }
                string body;
                int status = 200;
                lock (_lock) body = Route(path, p, ref status);
                var bytes = Encoding.UTF8.GetBytes(body);
                c.Response.StatusCode = status;
                c.Response.ContentType = "application/json; charset=utf-8";
                c.Response.ContentLength64 = bytes.Length;
                c.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e) { Log("error: " + e); c.Response.StatusCode = 500; }
            finally { try { c.Response.Close(); } catch (Exception) { } }
        }

        static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        static string Ser(object o) => JsonConvert.SerializeObject(o, Store.Json);
        static string Ok(object message) => Ser(new { ok = true, message });
        static string Error(int code, string text) => Ser(new { ok = false, error = new { errorCode = code, errorMessage = text } });

        string Route(string path, Dictionary<string, string> p, ref int status)
        {
            p.TryGetValue("cmd", out var cmd);
            Log(path + (cmd != null ? " " + cmd : ""));
            try
            {
                switch (path)
                {
                    case "/resourceLoad/load": return Ok(Packs(p)); // the hot update's packs (Packs.cs)
                    case "/announce": return Announce(p);
                    case "/siteuser/user": return Ok(UserLogin(cmd, p));
                    case "/asession/main": return Ok(Master(cmd, p));
                    case "/session/main": throw new Fail(cmd == "authBindUser" ? Err.Request : Err.Request, "binding to a platform account is not available");
                    case "/session/jsoncontr": return GameCommand(cmd, p);
                    case "/session/auth": return Ok(Auth(p));
                    case "/payment/payment": return Ok(cmd == "topupOptionsEx" ? (object)new { options = TopupOptions(p.GetValueOrDefault("gateway")) } : throw new Fail(Err.Request, "unknown command " + cmd));
                    case "/addorder": return Ok(AddOrder(p));
                    case "/paynotify/testMobile": case "/paynotify/googleplayMobile": case "/paynotify/apple": return Ok(PayNotify(path, p));
                    case "/stringupload": case "/tracking":
                        Log("accepted " + path + ": " + string.Join("&", p.Select(kv => kv.Key + "=" + Trim(kv.Value))));
                        return Ok("ok");
                    default:
                        status = 404;
                        return Error(Err.Request, "no such address " + path);
                }
            }
            catch (Fail f)
            {
                Log("  -> error " + f.Code + " " + f.Message);
                return Error(f.Code, f.Message);
            }
        }

        static string Trim(string s) => s == null || s.Length <= 200 ? s : s.Substring(0, 200) + "...";

        static string Need(Dictionary<string, string> p, string key) =>
            p.TryGetValue(key, out var v) && !string.IsNullOrEmpty(v) ? v : throw new Fail(Err.Request, "missing " + key);
        static long NeedLong(Dictionary<string, string> p, string key) =>
            long.TryParse(Need(p, key), out var v) ? v : throw new Fail(Err.Request, "bad " + key);
        static int NeedInt(Dictionary<string, string> p, string key) => (int)NeedLong(p, key);
        string NewToken() => Guid.NewGuid().ToString("N");

        // ---- announce server: the notice, naming this channel, with the summon focuses running now ----
        string Announce(Dictionary<string, string> p)
        {
            var channel = p.GetValueOrDefault("channel") ?? "";
            var focuses = ActiveFocuses().Select(f => f.S("name") + " (" + Date(FocusTime(f, "end_time", long.MaxValue)) + ")").ToList();
            return Ser(new
            {
                channel,
                title = channel,
                locked = false,
                language = p.GetValueOrDefault("language") ?? "",
                content = focuses.Count == 0 ? "" : string.Join("\n", focuses),
            });
        }

        static string Date(long ms) => ms == long.MaxValue ? "-" : DateTimeOffset.FromUnixTimeMilliseconds(ms).ToString("yyyy-MM-dd");

        // ---- user server: a guest account per device (username = the device id) ----
        object UserLogin(string cmd, Dictionary<string, string> p)
        {
            if (cmd != "login" && cmd != "guest" && cmd != "register") throw new Fail(Err.Request, "unknown command " + cmd);
            var a = Account(Need(p, "username"), Need(p, "password"), true);
            a.userSession = NewToken();
            _store.SaveAccounts();
            return new { id = a.id, username = a.username, email = "", sessionId = a.userSession, guest = true, userid = a.id.ToString() };
        }

        /// <summary>The account of a user name, made on first sight (a guest account for a new device); a
        /// known name with another password is refused.</summary>
        Account Account(string username, string password, bool create)
        {
            var a = _store.Accounts.FirstOrDefault(x => x.username == username);
            if (a != null) return a.password == password ? a : throw new Fail(Err.Login, "wrong password for " + username);
            if (!create) throw new Fail(Err.Login, "no user " + username);
            a = new Account { id = (_store.Accounts.Count == 0 ? 1000 : _store.Accounts.Max(x => x.id) + 1), username = username, password = password, createTime = Now };
            a.actorId = (int)(a.id - 1000 + 10001);
            _store.Accounts.Add(a);
            _store.Save(NewPlayer(a));
            Log("new account " + a.id + " (" + username + "), actor " + a.actorId);
            return a;
        }

        // ---- master server: the account and its one player, on this server ----
        object Master(string cmd, Dictionary<string, string> p)
        {
            Account a;
            switch (cmd)
            {
                case "initData":
                    a = Account(Need(p, "uname"), Need(p, "pwd"), true);
                    if (p.TryGetValue("uid", out var uid) && !string.IsNullOrEmpty(uid) && (uid != a.id.ToString() || p.GetValueOrDefault("stoken") != a.userSession))
                        throw new Fail(Err.Login, "the user server's session does not match");
                    break;
                case "authUser":
                    a = _store.Accounts.FirstOrDefault(x => x.id.ToString() == Need(p, "userid"));
                    if (a == null || a.masterSession != Need(p, "msid") || a.userSession != Need(p, "stoken")) throw new Fail(Err.Login, "the account check failed");
                    break;
                case "checkSubscriptions":
                    throw new Fail(Err.Unpaid, "no subscription is paid");
                default: throw new Fail(Err.Request, "unknown command " + cmd);
            }
            var newPlayer = a.lastLoginTime == 0;
            a.masterSession = NewToken();
            a.lastLoginTime = Now;
            _store.SaveAccounts();
            var actor = _store.Get(a.actorId).actor;
            return new
            {
                gameId = 9,
                lastPlayerId = a.actorId,
                newPlayer,
                gameUser = new
                {
                    id = a.id, guest = true, userId = a.id.ToString(), name = a.username, language = "en-US", sessionId = a.masterSession, sourceToken = a.userSession,
                    channel = p.GetValueOrDefault("channel") ?? "", paymentChannel = p.GetValueOrDefault("channel") ?? "", createTime = a.createTime,
                    lastLoginIp = "127.0.0.1", lastLoginRegion = "", lastLoginTime = a.lastLoginTime, banned = false,
                },
                players = new[]
                {
                    new
                    {
                        id = a.actorId, level = 1, serverId = 1, name = actor.name, image = "", avatar = "", language = "en-US", banned = false,
                        createTime = actor.createTime, lastLoginTime = actor.lastLoginTime,
                        server = new
                        {
                            id = 1, code = "local", name = "Local", url = _base, language = "en-US", region = "local", status = 1, recommend = 1,
                            source = new { id = 1, code = "guest", name = "guest", description = "" },
                            game = new { id = 9, code = "euclid", name = "euclid", description = "" },
                        },
                    },
                },
            };
        }

        /// <summary>session/auth: the game token again, for a player whose master session and game token are both current.</summary>
        string Auth(Dictionary<string, string> p)
        {
            var actorId = NeedInt(p, "actorId");
            var a = _store.Accounts.FirstOrDefault(x => x.actorId == actorId);
            var pl = _store.Get(actorId);
            if (a == null || pl == null || a.masterSession != Need(p, "msid") || pl.token != Need(p, "token")) throw new Fail(Err.Session, "the session is not valid");
            return pl.token; // the session goes on with the token the client holds (GameData.token)
        }
    }
}
