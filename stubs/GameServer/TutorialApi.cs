// Stand-in for the game server: the tutorial's own answers. backstage/send_present_tutorial is the guided gift (GiftData.GiftResult):
// its one item, built by the client and priced 0, is everyone's favourite, so the character's lovely exp rises by a great gift's share and the
// character's great-gift reaction scene plays.
// (The tutorial steps themselves, card_deck/create_starter, user_data/set_leader_char and update_tutorial_main/mini, are in CardApi and UserApi.)
using System.Collections.Generic;

namespace GameServer
{
    public static class TutorialApi
    {
        public const int GreatGiftLove = 40;

        public static void Register(Router r)
        {
            r.Add("backstage/send_present_tutorial", c =>
            {
                int ch = c.Int("char_id");
                if (ch < 1 || ch >= Content.Cast.Length) throw ApiError.Bad("unknown character " + ch);
                int before = c.U.Lovely[ch];
                c.U.Lovely[ch] += GreatGiftLove;
                CharacterData after = CharacterApi.View(c.U, ch);
                return new GiftData.GiftResult
                {
                    result = GiftData.GiftResult.RESULT_TYPE._GREAT, love_before = before, love_after = c.U.Lovely[ch], love_up = GreatGiftLove,
                    lovelyExp = after.lovelyExp, lovelyExpMax = after.lovelyExpMax, lovelyExpTotal = after.lovelyExpTotal, lovelyLvNum = after.lovelyLvNum,
                    lovelyLvMax = after.lovelyLvMax, love_storyList = new List<string>(), result_script_id = BackstageApi.ScriptId(ch, (int)GiftData.GiftResult.RESULT_TYPE._GREAT),
                };
            });
        }
    }
}
