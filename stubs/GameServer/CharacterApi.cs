// Stand-in for the game server: character_data/* (CharacterData) with each cast member's lovely level from the player's state.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class CharacterApi
    {
        public const int LovelyLvMax = 5;

        public static void Register(Router r)
        {
            r.Add("character_data/get_character_data_list", c => Content.CastIds.Select(ch => View(c.U, ch)).ToList());
            r.Add("character_data/get_character_data_theatre_talk", c => Talk(c.U, c.Int("character_mst_id")));
        }

        // The lovely level follows the CHARACTER_LOVELY thresholds (100 * (lv - 1) * lv).
        public static int LovelyLv(int exp) => Enumerable.Range(1, LovelyLvMax).Last(l => exp >= LovelyExp(l));
        public static int LovelyExp(int lv) => 100 * (lv - 1) * lv;

        public static CharacterData View(User u, int ch)
        {
            int exp = u.Lovely[ch], lv = LovelyLv(exp);
            return new CharacterData(ch, Content.Cast[ch], Content.Cast[ch], "", "", exp - LovelyExp(lv), lv, LovelyLvMax, Talk(u, ch))
            {
                lovelyExpMax = lv < LovelyLvMax ? LovelyExp(lv + 1) - LovelyExp(lv) : 0, lovelyExpTotal = exp,
            };
        }

        // What the character says in the theatre: it greets the player by name and speaks of its lovely level.
        public static List<CharacterData.TheatreTalkInfo> Talk(User u, int ch) => ch < 1 || ch >= Content.Cast.Length ? new List<CharacterData.TheatreTalkInfo>() : new List<CharacterData.TheatreTalkInfo>
        {
            new CharacterData.TheatreTalkInfo { talkText = (u.Name.Length > 0 ? u.Name : "Manager") + ", good to see you!", voice = "sv_" + ch.ToString("00") + "001", faceType = 1 },
            new CharacterData.TheatreTalkInfo { talkText = "Lovely level " + LovelyLv(u.Lovely[ch]) + ". Let's keep going.", voice = "sv_" + ch.ToString("00") + "002", faceType = 2 },
        };
    }
}
