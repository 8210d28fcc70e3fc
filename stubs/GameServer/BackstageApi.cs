// Stand-in for the game server: backstage/* (the dressing-room doors and who is behind them, the visits left (TP), gifts to the cast) from the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Api;
using static GameServer.Content;

namespace GameServer
{
    public static class BackstageApi
    {
        // The visits (the TP the doors spend; a staff pass gives some back), and what a new player starts with: presents, a staff pass and a talk item.
        public const int Visits = 5, StartPresents = 3, StartPasses = 1, StartTalkItems = 1;

        public static void Register(Router r)
        {
            // The three doors: cast members of the leader's company, in turn by the server day, each with their greeting.
            r.Add("backstage/update_backstage_status", c => Doors(c.U).Select(ch => new GiftData.GiftChar { characterId = ch, message = CharacterApi.Talk(c.U, ch)[0].talkText,
                voice = "sv_" + ch.ToString("00") + "001", faceType = 1 }).ToList());
            // A present is new when the player holds more presents than when they last gave one.
            r.Add("backstage/is_new_present", c => c.U.Gifts.Values.Sum() > c.U.Theatre.GiftsSeen);
            r.Add("backstage/send_present", Send);
        }

        static IEnumerable<int> Doors(User u)
        {
            var cast = CastIds.Where(ch => Series(ch) == Series(Math.Max(1, u.LeaderCharacter))).ToList();
            int day = FriendApi.Day();
            return Enumerable.Range(0, 3).Select(i => cast[(day + i) % cast.Count]);
        }

        public static void GiveStarter(User u)
        {
            u.Gifts[Gifts[0].id] = StartPresents;
            u.Items[StaffPass] = StartPasses;
            u.Items[TalkItem] = StartTalkItems;
        }

        public static int VisitsLeft(User u) => Math.Max(0, Visits - u.Theatre.VisitsUsed);

        // How the cast member likes the present (GiftData.GiftItem.FAVTYPE) and the affection it multiplies by.
        public static (int type, double value) Fav(int ch, int gift) => ((ch + gift) % 3 + 1, 1.0 + 0.5 * ((ch + gift) % 3));

        // A gift spends a visit and one of the present (bought with stars when none is held); the cast member's affection rises by the present's worth
        // times their liking, the player's tension by one up to its limit; a short scene of their reaction plays.
        static object Send(Call c)
        {
            User u = c.U;
            int ch = c.Int("char_id");
            var g = Gifts.FirstOrDefault(x => x.id == c.Int("present_id"));
            if (ch < 1 || ch >= Cast.Length || g.id == 0) throw ApiError.Bad("no such character or present");
            if (VisitsLeft(u) <= 0) throw ApiError.Bad("no visits left");
            if (u.Gifts.GetValueOrDefault(g.id) > 0) u.Gifts[g.id]--;
            else if (u.Emotional >= g.price) u.Emotional -= g.price;
            else throw ApiError.Bad("no such present held");
            u.Theatre.VisitsUsed++;
            u.Theatre.GiftsSeen = u.Gifts.Values.Sum();
            var (type, value) = Fav(ch, g.id);
            int before = u.Lovely[ch], tension = u.Tension, up = (int)(g.lovely * value);
            u.Lovely[ch] += up;
            u.Tension = Math.Min(TensionLimit, u.Tension + 1);
            var view = CharacterApi.View(u, ch);
            return new GiftData.GiftResult
            {
                result = (GiftData.GiftResult.RESULT_TYPE)type, tension_before = tension, tension_after = u.Tension, love_before = before, love_after = u.Lovely[ch], love_up = up,
                lovelyExp = view.lovelyExp, lovelyExpMax = view.lovelyExpMax, lovelyExpTotal = view.lovelyExpTotal, lovelyLvMax = view.lovelyLvMax, lovelyLvNum = view.lovelyLvNum,
                updatedPresentNum = true, love_storyList = new List<string>(), result_script_id = ScriptId(ch, type),
            };
        }

        // The reaction scene of a cast member to a present they like that much (drama/gift/pd_*).
        public static int ScriptId(int ch, int fav) => ch * 10 + fav;
    }
}
