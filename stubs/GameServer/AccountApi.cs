// Stand-in for the game server: endpoint discovery, account create and login, the test account, player creation and the login check.
using static GameServer.Api;

namespace GameServer
{
    public static class AccountApi
    {
        public static void Register(Router r)
        {
            // Ralnezo.ServerConnector.connections: every URL points back at this server, as the client reached it.
            Int(r.Add("server/connections", c => H("base_url", "http://" + c.Host + Server.ApiBase, "host", c.Host,
                "assetbundle_url", "http://" + c.Host + Server.AssetBase + "AssetBundles/", "adx_url", "http://" + c.Host + Server.AssetBase,
                "mt_url", "http://" + c.Host + Server.ApiBase + "mt/", "webview_url", "http://" + c.Host + Server.ApiBase)));
            // Ralnezo.CmnAccount.create / login: a new account (the server makes the uuid), or a new session for a known uuid (err 1: refused).
            Int(r.Add("account/create", c => Keys(c.W.Users.Create(null, Now()))));
            Int(r.Add("account/login", c => Keys(c.W.Users.Login(c.Str("uuid")) ?? throw new ApiError(1, 0, "", "unknown uuid"))));
            // Boot.testCreateUser: an account under the device's uuid, answered as Rpc<Boot, int>; Boot's mL / mS are private, so the data is written by name.
            Int(r.Add("test/test_create_user", c =>
            {
                if (c.Str("uuid").Length == 0) throw new ApiError(1, 0, "", "no uuid");
                var u = c.W.Users.Create(c.Str("uuid"), Now());
                return H("mL", H("uuid", u.Uuid), "mS", H("sid", u.Sid));
            }));
            r.Add("user_data/create_user", c =>
            {
                if (!c.U.Created) { CardApi.GiveStarter(c.U, Now()); BackstageApi.GiveStarter(c.U); }
                c.U.Created = true;
                return true;
            });
            r.Add("common/login_check", c => true);
        }

        // The account channel: no session, and an int error code (0 = none) in place of the error object.
        static void Int(Route route)
        {
            route.Session = false;
            route.Ok = data => H("data", data, "err", 0);
            route.Fail = e => H("err", e.Code);
        }

        static Ralnezo.CmnAccount Keys(User u) => new Ralnezo.CmnAccount { login_key = new Ralnezo.CmnAccount.LoginKey { uuid = u.Uuid }, session_key = new Ralnezo.CmnAccount.SessionKey { sid = u.Sid } };
    }
}
