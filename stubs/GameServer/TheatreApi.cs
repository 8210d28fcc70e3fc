// Stand-in for the game server: theatre_avatar/* (the player's avatars as AvatarData lists, and their new flag).
using System.Collections;
using System.Linq;
using static GameServer.Api;
using static GameServer.Content;

namespace GameServer
{
    public static class TheatreApi
    {
        static readonly string[] Lists = { "stageList", "wallList", "floorList", "chairList", "interiorList" };

        public static void Register(Router r)
        {
            r.Add("theatre_avatar/get_avatar_list", c =>
            {
                var h = new Hashtable();
                for (int place = 0; place < Lists.Length; place++)
                    h[Lists[place]] = L(Avatars.Where(a => a.place == place && c.U.Avatars.Contains(a.id)).Select((a, i) => View(c.U, a, i)));
                return h;
            });
            r.Add("theatre_avatar/is_new_avatar", c => c.U.Avatars.Except(c.U.SeenAvatars).Any());
            r.Add("theatre_avatar/close_new_avatar", c => { c.U.SeenAvatars.UnionWith(c.U.Avatars); return true; });
        }

        static Hashtable View(User u, (int id, int place, string name) a, int idx) => H("id", a.id, "name", a.name, "price", 0, "assetName", "avatar_" + a.id,
            "interiorPlace", a.place, "num", 1, "isOpen", true, "isNew", !u.SeenAvatars.Contains(a.id), "isSale", true, "unlockText", "", "unlockId", 0,
            "unlockValue0", 0, "unlockValue1", 0, "effectId", 0, "effectTarget", 0, "effectBonus", 0.0, "skillName", "", "skillText", "", "skillType", 0,
            "skillTarget", 0, "skillValue", 0, "seriesId", 0, "seriesName", "Series 1", "seriesText", "", "seriesType", 0, "seriesTarget", 0, "seriesValue", 0,
            "idx", idx, "isBuy", true);
    }
}
