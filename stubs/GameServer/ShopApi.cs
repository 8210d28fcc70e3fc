// Stand-in for the game server: item_shop/* (ItemShopData: the item and badge shops, their commercials, buying, the card-box
// expansion) and purchase/* (premium status, the billing SDK's product list, receipts, cancelled orders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Api;
using static GameServer.Content;

namespace GameServer
{
    public static class ShopApi
    {
        public const int CardBoxPrice = 10, CardBoxStep = 5, CardLimit = 200, PremiumDays = 30, PremiumInfo = NewsApi.PremiumNews;
        const int Normal = (int)ItemShopData.ShopType.NORMAL, BadgeShop = (int)ItemShopData.ShopType.BADGE;
        const int Free = (int)ItemShopData.BUY_TYPE.FREE, Paid = (int)ItemShopData.BUY_TYPE.PREMIERE, ByItem = (int)ItemShopData.BUY_TYPE.ASSET;

        // Shop lines: id, shop, how it is paid (jewels, paid jewels, or an item: priceId), price, what it gives, how many
        // a player may buy in the period, on sale, and the commercial's banner (none: no commercial).
        static readonly (int id, int shop, int buy, int priceId, int price, (int type, int id, int num)[] give, int limit, bool sale, string ad)[] Lines =
        {
            (1, Normal, Free, 0, 5, new[] { (AssetItem, HealItem, 1) }, 5, false, null),
            (2, Normal, Paid, 0, 30, new[] { (AssetItem, GachaTicket, 1) }, 3, false, "item_s_" + GachaTicket),
            (3, Normal, Free, 0, 20, new[] { (AssetItem, HealItem, 3), (AssetItem, TreeKey, 1) }, 1, true, null),
            (11, BadgeShop, ByItem, Badge, 5, new[] { (AssetItem, GachaTicket, 1) }, 10, false, null),
            (12, BadgeShop, ByItem, Badge, 20, new[] { (AssetCard, RareCard(3), 1) }, 1, true, "card_l_" + RareCard(3)),
        };

        // What the store sells: jewel packs (id, name, yen, paid jewels, free bonus), and the premium pack whose items,
        // one per cast member, are all bought as one store product.
        public static readonly (int id, string name, int yen, int jewels, int bonus)[] Packs =
            { (101, "Dream Stone 60", 120, 60, 0), (102, "Dream Stone 500_sale until month end", 980, 500, 50), (103, "Dream Stone 5000", 9800, 5000, 0), (201, "Membership", 480, 0, 0) };
        const int PremiumPack = 1, PremiumProduct = 201, PremiumItemBase = 300;

        public static void Register(Router r)
        {
            r.Add("item_shop/get_item_list", c => Lines.Where(l => l.shop == c.Int("shop_type")).Select(l => View(c.U, l)).ToList());
            r.Add("item_shop/get_commercial_list", c => Lines.Where(l => l.shop == c.Int("shop_type") && l.ad != null).Select(l => View(c.U, l)).ToList());
            r.Add("item_shop/buy_item", Buy);
            r.Add("item_shop/add_card_having", c =>
            {
                int n = c.Int("buy_num");
                if (n < 1 || CardMax + c.U.CardAdd + CardBoxStep * n > CardLimit) throw new ApiError(3101, 4, "拡張できません", "キャスト所持枠の上限を超えます。");
                SpendJewel(c.U, CardBoxPrice * n);
                c.U.CardAdd += CardBoxStep * n;
                return true;
            });
            r.Add("purchase/cancel_buy_payment", c => { c.U.CanceledOrders.Add(c.Int("purchase_item_data_id")); return true; });
            r.Add("purchase/get_product_list", Products);
            var receipt = r.Add("purchase/receive_android", Receive);
            receipt.Decrypt = s => Ralnezo.Security.decrypt(Ralnezo.Security.Mode.RSA, s);
            receipt.Ok = d => H("data", d, "err", 0);
            receipt.Fail = e => H("data", null, "err", e.Code);
        }

        static ItemShopData View(User u, (int id, int shop, int buy, int priceId, int price, (int type, int id, int num)[] give, int limit, bool sale, string ad) l) => new ItemShopData
        {
            id = l.id, shop_type = l.shop, buy_type = l.buy, sale_type = l.sale ? 1 : 0, priceAssetType = AssetItem, priceAssetId = l.buy == ByItem ? l.priceId : l.buy == Paid ? JewelBuy : JewelFree,
            priceAssetNum = l.price, price = l.price, trade_type = (int)ItemShopData.TRADE_TYPE.PERIOD, tradeNum = l.limit - u.ShopBought.GetValueOrDefault(l.id),
            asset = l.give.Select(g => PresentApi.Asset(g.type, g.id, g.num)).ToList(), lineup_text = string.Join(" + ", l.give.Select(g => PresentApi.Asset(g.type, g.id, g.num).assetName)),
            detail_text = "Shop line " + l.id, unlock_text = "", startDate = Masters.Past, endDate = Masters.Future, img = l.ad ?? "item_s_" + l.give[0].id,
        };

        // The price is taken as the line says (jewels, free ones first; paid jewels; or the price item), within the line's limit.
        static object Buy(Call c)
        {
            var l = Lines.FirstOrDefault(x => x.id == c.Int("id"));
            int n = c.Int("num"), now = Now();
            if (l.id == 0 || n < 1) throw ApiError.Bad("unknown shop line " + c.Int("id"));
            if (c.U.ShopBought.GetValueOrDefault(l.id) + n > l.limit) throw new ApiError(3102, 4, "売り切れ", "このアイテムは売り切れです。");
            int cost = l.price * n;
            if (l.buy == Free) SpendJewel(c.U, cost);
            else if ((l.buy == Paid ? c.U.JewelBuy : c.U.Items.GetValueOrDefault(l.priceId)) < cost) throw Short();
            else if (l.buy == Paid) c.U.JewelBuy -= cost;
            else c.U.Items[l.priceId] -= cost;
            foreach (var g in l.give) c.U.Gain(g.type, g.id, g.num * n, now);
            c.U.ShopBought[l.id] = c.U.ShopBought.GetValueOrDefault(l.id) + n;
            return c.U.Box.Count;
        }

        static ApiError Short() => new ApiError(3103, 4, "購入できません", "購入に必要なものが足りません。");

        // Jewels are spent free ones first, then paid ones.
        public static void SpendJewel(User u, int n)
        {
            if (u.Jewel < n) throw Short();
            int free = Math.Min(u.JewelFree, n);
            u.JewelFree -= free;
            u.JewelBuy -= n - free;
        }

        public static PremiumData Premium(User u)
        {
            int days = Math.Max(0, (u.PremiumUntil - Now() + 86399) / 86400);
            return new PremiumData { premiumStatus = days > 0 ? u.Premium : 0, premiumRemainingDay = days, premiumCharaId = days > 0 ? u.PremiumChara : 0,
                memberCardImageName = days > 0 ? "membership_card_" + u.Premium : "", premiumInfoId = PremiumInfo, info_mt_html = "" };
        }

        // The billing SDK's list: the jewel packs as PurchaseItemTypeData reads them, and the premium pack with an item per cast member.
        static object Products(Call c) => H(
            "items", L(Packs.Select(p => H("purchase_item_data_id", p.id, "name", p.name, "unityasset", "item_s_" + JewelBuy, "price", p.yen, "item_identifier", "jewel_" + p.id,
                "asset_type_id", AssetItem, "asset_id", JewelBuy, "asset_count", p.jewels, "effective_from", Masters.Past, "effective_to", Masters.Future,
                "discount_assets", L(p.bonus > 0 ? new[] { H("asset_type_id", AssetItem, "asset_id", JewelFree, "asset_count", p.bonus) } : new Hashtable[0])))),
            "premium", H("premium_pack_mst_id", PremiumPack, "rank", 1, "rank_name", "Bronze", "due_date", PremiumDays, "image_name", "membership_pack_01", "info_mst_id", PremiumInfo,
                "start_date", Masters.Past, "end_date", Masters.Future, "premium_item_mst_list", L(CastIds.Select(ch => H("premium_item_mst_id", PremiumItemBase + ch,
                "premium_pack_mst_id", PremiumPack, "android_item_mst_id", PremiumProduct, "ios_item_mst_id", PremiumProduct, "character_id", ch, "active_flag", 1)))));

        // A receipt the store signed: its order is granted once (paid jewels and bonus, or the membership with its first bonus in the present box).
        static object Receive(Call c)
        {
            var r = c.Headers.TryGetValue("receiptdata", out var h) ? Wire.Client.Decode(Ralnezo.Security.decrypt(Ralnezo.Security.Mode.RSA, h)) as Hashtable : null;
            var signed = r == null || string.IsNullOrEmpty(r["signature"] as string) ? null : Wire.Client.Decode(r["signedData"] as string ?? "") as Hashtable;
            if (signed == null) throw new ApiError(1, 4, "", "the receipt is not signed");
            int product = Convert.ToInt32(signed["productId"]), chara = product - PremiumItemBase;
            var pack = Packs.FirstOrDefault(p => p.id == (chara >= 1 && chara < Cast.Length ? PremiumProduct : product));
            if (pack.id == 0) throw new ApiError(1, 4, "", "unknown product " + product);
            string order = Convert.ToString(signed["orderId"]);
            bool already = !c.U.Receipts.Add(order);
            if (!already && pack.id == PremiumProduct)
            {
                c.U.Premium = 1; c.U.PremiumChara = chara; c.U.PremiumUntil = Math.Max(c.U.PremiumUntil, Now()) + PremiumDays * 86400;
                PresentApi.Send(c.U, AssetItem, JewelFree, 50, "Membership bonus");
                c.U.Gain(AssetHomeFrame, 2, 1, Now());
            }
            else if (!already) { c.U.JewelBuy += pack.jewels; c.U.JewelFree += pack.bonus; }
            return new PaymentVerifyTypeData { purchase_item_data_id = pack.id, name = pack.name, price = pack.yen, asset_type_id = AssetItem, asset_id = JewelBuy, asset_count = pack.jewels,
                purchase_date_ms = Convert.ToInt64(signed["purchaseTime"]), product_id = product.ToString(), transaction_id = c.U.Receipts.Count, already_inserted = already ? 1 : 0,
                discount_assets = pack.bonus > 0 ? new List<PaymentDiscountData> { new PaymentDiscountData { asset_type_id = AssetItem, asset_id = JewelFree, asset_count = pack.bonus } } : new List<PaymentDiscountData>() };
        }
    }
}
