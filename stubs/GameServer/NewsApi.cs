// Stand-in for the game server: the outside services' endpoints. news_info/index/ and news_info/detail_single/ are plain
// pages for the web view (an unknown notice is 404); atom/inviteCode/ and atom/auth/ (invite code, campaign links) answer
// in the int-error envelope; ralnezo_noah/set_noah_id/ keeps the offer wall's id (RSA-encrypted parameters).
using System;
using System.Linq;
using System.Net;
using static GameServer.Api;
using static GameServer.Content;

namespace GameServer
{
    public static class NewsApi
    {
        public const int PremiumNews = 3, InviteLimit = 10;

        // Notices: id, title, text.
        static readonly (int id, string title, string text)[] News =
        {
            (1, "Welcome", "The theatre is open."), (2, "Shop", "Dream Stones and items are on sale."), (PremiumNews, "Membership", "Members get a daily bonus for 30 days."),
        };

        // Campaigns a link may name: id, name, what the first use of a serial sends to the present box.
        static readonly (string cid, string name, int type, int id, int num)[] Campaigns = { ("ycast_cp_test", "Login Campaign", AssetItem, JewelFree, 50) };

        public static void Register(Router r)
        {
            r.Add("news_info/index", c => Page("News", string.Concat(News.Select(n => "<li><a href=\"detail_single/a?info_mst_id=" + n.id + "\">" + Html(n.title) + "</a></li>")))).Page = true;
            r.Add("news_info/detail_single", c =>
            {
                var n = News.FirstOrDefault(x => x.id == c.Int("info_mst_id"));
                if (n.id == 0) throw ApiError.Bad("no notice " + c.Str("info_mst_id"));
                return Page(n.title, "<p>" + Html(n.text) + "</p>");
            }).Page = true;
            Atom(r.Add("atom/inviteCode", c => new AtomInviteLib.AtomInviteServerResponse { inviteCode = InviteCode(c.U), campaignCode = "invite01",
                inviteMessage = "Use my code " + InviteCode(c.U), invitedNum = 0, invitedNumLimit = InviteLimit, invite_data = "code=" + InviteCode(c.U) }));
            Atom(r.Add("atom/auth", c =>
            {
                var cp = Campaigns.FirstOrDefault(x => x.cid == c.Str("cid"));
                string serial = c.Str("serial");
                var status = cp.cid == null || serial.Length == 0 ? AtomLib.AtomServerResultStatus.RESULT_INVALID_PARAM
                    : !c.U.Serials.Add(cp.cid + "/" + serial) ? AtomLib.AtomServerResultStatus.RESULT_CODE_USED : AtomLib.AtomServerResultStatus.RESULT_SUCCESS;
                if (status == AtomLib.AtomServerResultStatus.RESULT_SUCCESS) PresentApi.Send(c.U, cp.type, cp.id, cp.num, cp.name);
                return new AtomLib.AtomServerResponse { resultStatus = (int)status, campaignName = cp.name ?? "",
                    acceptanceMessage = status == AtomLib.AtomServerResultStatus.RESULT_SUCCESS ? "The campaign reward is in your present box." : "" };
            }));
            r.Add("ralnezo_noah/set_noah_id", c => { c.U.NoahId = c.Str("noah_id"); return H("public_id", c.U.PublicId); })
                .Decrypt = s => Ralnezo.Security.decrypt(Ralnezo.Security.Mode.RSA, s);
        }

        static void Atom(Route r)
        {
            r.Ok = d => H("data", d, "err", 0);
            r.Fail = e => H("data", null, "err", e.Code);
        }

        static string InviteCode(User u) => "INV" + u.PublicId;

        static string Html(string s) => WebUtility.HtmlEncode(s);

        static string Page(string title, string body) => "<html><head><title>" + Html(title) + "</title></head><body><h1>" + Html(title) + "</h1>" + body + "</body></html>";
    }
}
