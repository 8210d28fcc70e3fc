// Stand-in for the game server: routing of `<method>/<encrypted JSON params>` to the area handlers, the session check and the {data, err} envelope.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GameServer
{
    public delegate object Handler(Call c);

    // An application error as RequestManager.ErrorResponse carries it (type 2 retry, 3 back to title, 4 cancel).
    public sealed class ApiError : Exception
    {
        public readonly int Code, Type;
        public readonly string Title;
        public ApiError(int code, int type, string title, string msg) : base(msg) { Code = code; Type = type; Title = title; }
        public RequestManager.ErrorResponse Response() => new RequestManager.ErrorResponse { code = Code, type = Type, title = Title, msg = Message };

        public static ApiError Session() => new ApiError(1001, 3, "セッションエラー", "セッションが切れました。\nタイトルへ戻ります。");
        public static ApiError Revision() => new ApiError(1103, 3, "データ更新", "新しいデータがあります。");
        public static ApiError Bad(string msg) => new ApiError(2001, 4, "エラー", msg);
    }

    public sealed class Call
    {
        public Hashtable P;
        public User U;
        public World W;
        public string Host;
        public IDictionary<string, string> Headers;

        public bool Has(string k) => P.ContainsKey(k) && P[k] != null;
        public string Str(string k) => Has(k) ? Convert.ToString(P[k], CultureInfo.InvariantCulture) : "";
        public long Long(string k) => Has(k) ? (P[k] is bool b ? (b ? 1 : 0) : Convert.ToInt64(Convert.ToDouble(P[k], CultureInfo.InvariantCulture))) : 0;
        public int Int(string k) => (int)Long(k);
        public bool Bool(string k) => Long(k) != 0;
        public List<long> Ids(string k) => Has(k) && P[k] is IEnumerable e && !(P[k] is string) ? e.Cast<object>().Select(o => Convert.ToInt64(Convert.ToDouble(o, CultureInfo.InvariantCulture))).ToList() : new List<long>();
    }

    // How a route's reply is wrapped: the standard {data, err} envelope, or its own; a page (a web view's) is plain text
    // with its parameters in the query and answers 404 when refused; Decrypt reads the path's parameters (default X_OR).
    public sealed class Route
    {
        public string Name;
        public bool Session = true, Page;
        public Func<string, string> Decrypt;
        public Handler Run;
        public Func<object, Hashtable> Ok = data => Api.H("data", data, "err", null);
        public Func<ApiError, Hashtable> Fail = e => Api.H("data", null, "err", e.Response());
    }

    public sealed class Router
    {
        readonly World world;
        readonly IWire wire;
        readonly List<Route> routes = new List<Route>();
        public Action<string> Log;

        public Router(World w, IWire wire)
        {
            world = w; this.wire = wire;
            AccountApi.Register(this);
            UserApi.Register(this);
            HomeApi.Register(this);
            CardApi.Register(this);
            CharacterApi.Register(this);
            ItemApi.Register(this);
            StoryApi.Register(this);
            TheatreApi.Register(this);
            FriendApi.Register(this);
            BackstageApi.Register(this);
            ChatApi.Register(this);
            PresentApi.Register(this);
            EventApi.Register(this);
            BingoApi.Register(this);
            MissionApi.Register(this);
            CollectionApi.Register(this);
            GachaApi.Register(this);
            MasterApi.Register(this);
            MusicalApi.Register(this);
            ShopApi.Register(this);
            NewsApi.Register(this);
            TutorialApi.Register(this);
        }

        public Route Add(string name, Handler run)
        {
            var r = new Route { Name = name.Trim('/'), Run = run };
            routes.Add(r);
            routes.Sort((a, b) => b.Name.Length.CompareTo(a.Name.Length));
            return r;
        }

        // Answers one API path (below the base), or null when no route knows it (or refuses its page); with a fault, that error.
        public byte[] Handle(string path, string host, string query = "", IDictionary<string, string> headers = null, ApiError fault = null)
        {
            Route route = routes.FirstOrDefault(r => path == r.Name || path.StartsWith(r.Name + "/"));
            if (route == null)
            {
                Log?.Invoke("404 " + path);
                return null;
            }
            string cipher = path.Length > route.Name.Length + 1 ? path.Substring(route.Name.Length + 1) : "";
            Hashtable reply;
            lock (world)
            {
                try
                {
                    if (fault != null) throw fault;
                    var c = new Call { W = world, Host = host, Headers = headers ?? new Dictionary<string, string>(), P = route.Page ? Api.Query(query)
                        : cipher.Length == 0 ? new Hashtable() : (wire.Decode((route.Decrypt ?? wire.Decrypt)(cipher)) as Hashtable ?? new Hashtable()) };
                    if (route.Session)
                    {
                        c.U = world.Users.BySid(c.Str("sid"));
                        if (c.U == null) throw ApiError.Session();
                        if (c.Long("login") == 1 && c.Long("version_mst_revision") != 0 && c.Long("version_mst_revision") != world.Masters.Revision) throw ApiError.Revision();
                    }
                    object data = route.Run(c);
                    Log?.Invoke(route.Name + (c.U != null ? " (user " + c.U.Id + ")" : ""));
                    if (route.Page) return Encoding.UTF8.GetBytes((string)data);
                    reply = route.Ok(data);
                }
                catch (ApiError e)
                {
                    Log?.Invoke(route.Name + " -> error " + e.Code + ": " + e.Message);
                    if (route.Page) return null;
                    reply = route.Fail(e);
                }
            }
            return Encoding.UTF8.GetBytes(wire.Encrypt(wire.Encode(reply)));
        }
    }

    public static class Api
    {
        // A page's query string as parameters.
        public static Hashtable Query(string query)
        {
            var h = new Hashtable();
            foreach (var kv in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = kv.IndexOf('=');
                if (eq > 0) h[Uri.UnescapeDataString(kv.Substring(0, eq))] = Uri.UnescapeDataString(kv.Substring(eq + 1));
            }
            return h;
        }

        // A Hashtable from key, value pairs (the envelopes, and replies that have no client class).
        public static Hashtable H(params object[] kv)
        {
            var h = new Hashtable();
            for (int i = 0; i < kv.Length; i += 2) h[(string)kv[i]] = kv[i + 1];
            return h;
        }

        public static ArrayList L(IEnumerable items) { var a = new ArrayList(); foreach (var o in items) a.Add(o); return a; }

        public static int Now() => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
