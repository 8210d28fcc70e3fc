// Stand-in for the game server: item_data/* (ItemData; using an item takes it and applies its effect) and the backstage presents held for the cast (GiftData.GiftItem).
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
                favList = CastIds.Select(ch => new GiftData.GiftItem.favData { charaID = ch, type = (GiftData.GiftItem.FAVTYPE)BackstageApi.Fav(ch, g.id).type, value = BackstageApi.Fav(ch, g.id).value }).ToList(),
                sendCharaIDs = new List<int>() }).ToList());
            // Uses num of an item: its count falls and its effect applies with the item's value: stamina for a heal item, visits for a staff pass, talk points
            // for the private partner (a talk item), a finished talk from its start (a talk reset).
            r.Add("item_data/use_item", c =>
            {
                var it = Items.FirstOrDefault(i => i.id == c.Int("item_id"));
                int n = c.Int("num");
                if (it.id == 0 || n < 1 || c.U.Items.GetValueOrDefault(it.id) < n) throw new ApiError(3201, 4, "使用できません", "アイテムが足りません。");
                switch ((ItemData.TYPE)it.type)
                {
                    case ItemData.TYPE.HEAL: UserApi.AddSp(c.U, it.value * n); break;
                    case ItemData.TYPE.STAFF when BackstageApi.VisitsLeft(c.U) + it.value * n <= BackstageApi.Visits: c.U.Theatre.VisitsUsed -= it.value * n; break;
                    case ItemData.TYPE.CHAT_ITEM when c.U.Card(c.U.RevolCard) is Card partner: partner.Kizuna += it.value * n; break;
                    case ItemData.TYPE.CHAT_RESET when ChatApi.Read(c.U) >= ChatApi.Sentences: c.U.Theatre.Chats[c.U.RevolCard] = 0; break;
                    default: throw ApiError.Bad(it.name + " cannot be used here");
                }
                c.U.Items[it.id] -= n;
                return UserApi.State(c.U);
            });
        }

        public static List<ItemData> List(User u) => Items.Select(it => new ItemData { mstId = it.id, group = it.id, name = it.name, type = (ItemData.TYPE)it.type,
            listUsedFlg = true, flavorText = it.name, unit = it.unit, value = it.value, num = Count(u, it.id) }).ToList();

        public static int Count(User u, int id) => id == JewelFree ? u.JewelFree : id == JewelBuy ? u.JewelBuy : u.Items.GetValueOrDefault(id);
    }
}
