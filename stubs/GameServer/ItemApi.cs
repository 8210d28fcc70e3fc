// Stand-in for the game server: item_data/* (ItemData) and the backstage presents held for the cast (GiftData.GiftItem).
using System.Collections.Generic;
using System.Linq;
using static GameServer.Api;
using static GameServer.Content;

namespace GameServer
{
    public static class ItemApi
    {
        public static void Register(Router r)
        {
            r.Add("item_data/get_list", c => L(Items.Select(it => H("mstId", it.id, "group", it.id, "name", it.name, "type", it.type, "listUsedFlg", true,
                "flavorText", it.name, "unit", it.unit, "value", it.value, "num", Count(c.U, it.id)))));
            r.Add("backstage/get_present_list", c => L(Gifts.Select(g => H("stdId", g.id, "uid", g.id, "newbie", false, "salable", true, "isopen", true, "name", g.name,
                "iconType", g.id, "unlockText", "", "price", g.price, "tension", 0, "isYumeiro", true, "isGenesis", true, "roomType", 0, "priority", g.id,
                "favList", L(CastIds.Select(ch => H("charaID", ch, "type", (ch + g.id) % 3 + 1, "value", 1.0 + 0.5 * ((ch + g.id) % 3)))),
                "num", c.U.Gifts.GetValueOrDefault(g.id), "sendCharaIDs", L(new int[0])))));
        }

        public static int Count(User u, int id) => id == JewelFree ? u.JewelFree : id == JewelBuy ? u.JewelBuy : u.Items.GetValueOrDefault(id);
    }
}
