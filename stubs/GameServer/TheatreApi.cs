// Stand-in for the game server: theatre_avatar/* (the player's avatars as AvatarData lists, and their new flag).
using System.Collections.Generic;
using System.Linq;
using static GameServer.Content;

namespace GameServer
{
    public static class TheatreApi
    {
        public static void Register(Router r)
        {
            r.Add("theatre_avatar/get_avatar_list", c => new UserStatus
            {
                stageList = Place(c.U, AvatarData.INTERIOR_PLACE.STAGE), wallList = Place(c.U, AvatarData.INTERIOR_PLACE.WALL), floorList = Place(c.U, AvatarData.INTERIOR_PLACE.FLOOR),
                chairList = Place(c.U, AvatarData.INTERIOR_PLACE.CHAIR), interiorList = Place(c.U, AvatarData.INTERIOR_PLACE.INTERIOR),
            });
            r.Add("theatre_avatar/is_new_avatar", c => c.U.Avatars.Except(c.U.SeenAvatars).Any());
            r.Add("theatre_avatar/close_new_avatar", c => { c.U.SeenAvatars.UnionWith(c.U.Avatars); return true; });
        }

        static List<AvatarData> Place(User u, AvatarData.INTERIOR_PLACE place) => Avatars.Where(a => a.place == (int)place && u.Avatars.Contains(a.id)).Select((a, i) => new AvatarData
        {
            id = a.id, name = a.name, assetName = "avatar_" + a.id, interiorPlace = place, num = 1, isOpen = true, isNew = !u.SeenAvatars.Contains(a.id), isSale = true,
            unlockText = "", skillName = "", skillText = "", seriesName = "Series 1", seriesText = "", idx = i, isBuy = true,
        }).ToList();
    }
}
