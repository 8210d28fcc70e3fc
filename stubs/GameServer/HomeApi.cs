// Stand-in for the game server: home_scene/index (the Home screen's UserStatus in pages, isApiFinish on the last), the daily login bonus and the banners.
using System;
using System.Collections;
using System.Linq;
using static GameServer.Api;
using static GameServer.Content;

namespace GameServer
{
    public static class HomeApi
    {
        public const int LastPage = 1;

        public static void Register(Router r)
        {
            r.Add("home_scene/index", c => Page(c.U, c.Int("index")));
            r.Add("login_bonus/get_list", c => LoginBonus(c.U));
            r.Add("news_info/banner_list", c => L(MusicalGroups.Select(g => H("assetName", "jacket_" + g.ToString("00"), "weburl", "", "scene_id", 23, "info_mst_id", 0, "info_mt_html", ""))
                .Append(H("assetName", "story_" + MainStories[0], "weburl", "", "scene_id", 14, "info_mst_id", 0, "info_mt_html", ""))));
        }

        /// <summary>Page 0 carries the player (basic, state with the lovely ranking, badges, home frame); page 1 the day's login bonus and the rest, and ends the paging.</summary>
        static Hashtable Page(User u, int index)
        {
            if (index < 0 || index > LastPage) throw ApiError.Bad("no home page " + index);
            var flags = H("playerBasic", index == 0, "playerState", index == 0, "characterList", index == 0, "badgeInfo", index == 0, "homeSceneData", index == 0,
                "sdCommercialDataList", index == 1, "commercialStroryData", index == 1, "playerAcceptFriends", index == 1, "characterTalk", index == 1 && u.LeaderCharacter > 0,
                "loginBonus", index == 1, "campaignBoostData", index == 1, "limitedOfferData", index == 1, "homeInfomationData", index == 1, "membershipBonusData", index == 1,
                "rewardQuestData", false, "bingoCardInfoList", false);
            var h = H("homeSceneConnection", flags, "isApiFinish", index == LastPage);
            if (index == 0)
            {
                var state = UserApi.State(u);
                h["playerBasic"] = UserApi.Basic(u);
                h["playerState"] = state;
                h["characterList"] = state["lovelyRanking"];
                h["badgeInfo"] = UserApi.Badge(u);
                h["homeSceneData"] = H("frameId", u.FrameId);
            }
            else
            {
                h["loginBonus"] = LoginBonus(u);
                h["sdCommercialDataList"] = new ArrayList();
                h["commercialStroryData"] = H("id", 0);
                h["playerAcceptFriends"] = new ArrayList();
                if (u.LeaderCharacter > 0) h["characterTalk"] = CharacterApi.Talk(u, u.LeaderCharacter);
            }
            return h;
        }

        /// <summary>The first call of each server day counts a login and sends that day's reward of the seven-day cycle to the present box; later calls that day have no bonus.</summary>
        public static Hashtable LoginBonus(User u)
        {
            var today = DateTimeOffset.UtcNow.UtcDateTime.AddSeconds(UserApi.ServerTimeDiff).Date;
            var list = new ArrayList();
            if (u.LastBonusDay != today)
            {
                u.LastBonusDay = today;
                int day = u.LoginDays++ % LoginRewards.Length;
                var (type, id, num) = LoginRewards[day];
                PresentApi.Send(u, type, id, num, "Login bonus day " + (day + 1));
                list.Add(H("bonusType", 1, "charaId", Math.Max(1, u.LeaderCharacter), "text", "Day " + (day + 1), "bgName", "login_bonus_bg", "getIdx", day,
                    "itemList", L(LoginRewards.Select(x => PresentApi.Asset(x.type, x.id, x.num))), "completeBonus", PresentApi.Asset(AssetItem, JewelFree, 20)));
            }
            return H("bonusInfoList", list, "musicalHelpNum", 0, "musicalHelpPoint", 0, "loginRevolCampaignFlag", 0);
        }
    }
}
