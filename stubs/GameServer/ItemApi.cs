// Stand-in for the game server: item_data/* (ItemData) and the backstage presents held for the cast (GiftData.GiftItem).
using System.Collections.Generic;
using System.Linq;
using static GameServer.Content;

namespace GameServer
{
    public static class ItemApi
    {
        public static void Register(Router r)
        {
            r.Add("item_data/get_list", c => List(c.U));
            r.Add("backstage/get_present_list", c => Gifts.Select(g => new GiftData.GiftItem { stdId = g.id, uid = g.id, salable = true, isopen = true, name = g.name,
                iconType = g.id, unlockText = "", price = g.price, isYumeiro = true, isGenesis = true, priority = g.id, num = c.U.Gifts.GetValueOrDefault(g.id),
                favList = CastIds.Select(ch => new GiftData.GiftItem.favData { charaID = ch, type = (GiftData.GiftItem.FAVTYPE)((ch + g.id) % 3 + 1), value = 1.0 + 0.5 * ((ch + g.id) % 3) }).ToList(),
                sendCharaIDs = new List<int>() }).ToList());
        }

        public static List<ItemData> List(User u) => Items.Select(it => new ItemData { mstId = it.id, group = it.id, name = it.name, type = (ItemData.TYPE)it.type,
            listUsedFlg = true, flavorText = it.name, unit = it.unit, value = it.value, num = Count(u, it.id) }).ToList();

        public static int Count(User u, int id) => id == JewelFree ? u.JewelFree : id == JewelBuy ? u.JewelBuy : u.Items.GetValueOrDefault(id);
    }
}
