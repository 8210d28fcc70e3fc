// Stand-in for the billing SDK. Its product and premium-pack lists come from the game server, as the real SDK's do (it
// takes the session id; its endpoint is not in the game's code, so the server stand-in names it purchase/get_product_list).
// No store is reachable, so every purchase fails unpaid; only a test's own call (TestOnlySetPaid) makes purchases go
// through, with a receipt the game then sends to the server. The age check keeps the birth year and month it is given, and
// the yen paid each month, on the device (PlayerPrefs), and applies the monthly limit the game's age-limit message states
// (under 13: 5000 yen, under 20: 20000 yen). Answers come on a later frame through the GameObject given to init.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Purchase
{
    public enum PURCHASE_TYPE { NORMAL, PREMIUM }
    public enum PURCHASE_LIST_REQUEST { NONE, COMPLETED, FAILED, NETERROR }
    public enum PAYMENT_TRANSACTION { NONE, PURCHASING, PURCHASED, VERIFY, FAILED, RESTORE_FAILED, NOT_FOUND, NOT_ALLOWED, CANCELED, DEFERRED, ALREADY_PURCHASING, EXCEPTION }
    public enum AGE_LIMIT_REQUEST { NONE, FIRST, COMPLETED, SVERROR, NETERROR, FAILED, INVALID, CANCEL }
    public enum AGE_LIMIT_UPDATE { NONE, COMPLETED, SVERROR, NETERROR }
    public enum COULD_BUY_PAYMENT_FAILED { NONE, AGE_LIMIT, SVERROR, NETERROR, MESSAGE }
    public enum SCTL_REQUEST { NONE, COMPLETED, FAILED, NETERROR }

    private sealed class Receiver : MonoBehaviour
    {
        public PurchaseInterface callback;
        public readonly Queue<Action<PurchaseInterface>> queue = new Queue<Action<PurchaseInterface>>();

        private void Update()
        {
            for (int n = queue.Count; n > 0 && callback != null; n--) queue.Dequeue()(callback);
        }
    }

    private static Receiver receiver;
    private static bool paid;
    // Yen by product id (premium items by their own id too), from the last lists.
    private static readonly Dictionary<string, float> prices = new Dictionary<string, float>();
    private static string transaction;
    private const string AgeYear = "PurchaseAgeYear", AgeMonth = "PurchaseAgeMonth", Spent = "PurchaseSpent";

    /// <summary>For tests only: purchases go through as if paid. Nothing in the program calls this.</summary>
    public static void TestOnlySetPaid(bool isPaid) { paid = isPaid; }

    public static void enableSystemDialog(bool enable) { }

    public static void init(GameObject owner, PurchaseInterface callback)
    {
        receiver = owner.GetComponent<Receiver>() ?? owner.AddComponent<Receiver>();
        receiver.callback = callback;
    }

    public static void destroy()
    {
        if (receiver != null) receiver.queue.Clear();
        receiver = null;
    }

    private static void Answer(Action<PurchaseInterface> answer)
    {
        if (receiver != null) receiver.queue.Enqueue(answer);
    }

    public static void getProductsList(string sid, PURCHASE_TYPE type)
    {
        var hdl = new Dorbetor.HttpHandler("purchase/get_product_list/" + Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, Dorbetor.NewJSON.JsonEncode(new Hashtable { { "sid", sid } })), Dorbetor.HttpHandler.Method.GET);
        hdl.loaded = data =>
        {
            var lists = new Ralnezo.Rpc(Ralnezo.Security.Mode.X_OR, System.Text.Encoding.UTF8.GetString(data)).data as Hashtable;
            if (lists == null) { Listed(type, PURCHASE_LIST_REQUEST.FAILED, new PurchaseItemTypeData[0], null, 0); return; }
            var items = ((ArrayList)lists["items"]).Cast<Hashtable>().Select(h => new PurchaseItemTypeData(h)).ToArray();
            var pack = new PurchasePremiumPackTypeData((Hashtable)lists["premium"]);
            foreach (var item in items) prices[item.purchase_item_data_id.ToString()] = item.price;
            foreach (var item in pack.premium_item_mst_list) prices[item.premium_item_mst_id.ToString()] = items.Where(i => i.purchase_item_data_id == item.android_item_mst_id).Select(i => i.price).FirstOrDefault();
            // The jewel list leaves out the premium pack's product.
            Listed(type, PURCHASE_LIST_REQUEST.COMPLETED, type == PURCHASE_TYPE.PREMIUM ? items : items.Where(i => pack.premium_item_mst_list.All(p => p.android_item_mst_id != i.purchase_item_data_id)).ToArray(), pack, 0);
        };
        hdl.error = (code, h) => Listed(type, PURCHASE_LIST_REQUEST.NETERROR, new PurchaseItemTypeData[0], null, code);
        Dorbetor.Http.connect(hdl);
    }

    private static void Listed(PURCHASE_TYPE type, PURCHASE_LIST_REQUEST status, PurchaseItemTypeData[] items, PurchasePremiumPackTypeData pack, int neterr)
    {
        if (type == PURCHASE_TYPE.NORMAL) Answer(cb => cb.OnProductsListRequest(status, items, neterr));
        else Answer(cb => cb.OnPremiumPackRequest(status, items, pack, neterr));
    }

    public static void buyProduct(string sid, string productId, PURCHASE_TYPE type)
    {
        float price = prices.TryGetValue(productId, out float p) ? p : 0f;
        string month = Spent + DateTime.Now.ToString("yyyy-MM");
        if (PlayerPrefs.GetFloat(month) + price > AgeLimit())
        {
            Answer(cb => cb.OnCouldBuyPaymentFailed(COULD_BUY_PAYMENT_FAILED.AGE_LIMIT, 0, string.Empty, string.Empty));
            return;
        }
        Answer(cb => cb.OnPaymentTransaction(PAYMENT_TRANSACTION.PURCHASING));
        if (!paid)
        {
            Answer(cb => cb.OnPaymentTransaction(PAYMENT_TRANSACTION.FAILED));
            return;
        }
        PlayerPrefs.SetFloat(month, PlayerPrefs.GetFloat(month) + price);
        transaction = Dorbetor.NewJSON.JsonEncode(new Hashtable { { "orderId", Guid.NewGuid().ToString("N") }, { "productId", productId }, { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() } });
        Answer(cb => cb.OnPaymentTransaction(PAYMENT_TRANSACTION.PURCHASED));
    }

    // The monthly limit in yen for the kept birth year and month (none kept: no limit).
    private static float AgeLimit()
    {
        int year = PlayerPrefs.GetInt(AgeYear), month = PlayerPrefs.GetInt(AgeMonth);
        if (year <= 0) return float.MaxValue;
        DateTime today = DateTime.Today;
        int age = today.Year - year - (today.Month < month ? 1 : 0);
        return age < 13 ? 5000f : age < 20 ? 20000f : float.MaxValue;
    }

    // The pending (bought, not yet finished) transaction, its receipt, signature and payment id.
    public static object getTransaction() { return transaction; }
    public static string getReceiptData() { return transaction; }
    public static string getSignature() { return transaction == null ? null : "stand-in store"; }
    public static string getPaymentId() { return transaction == null ? null : ((Hashtable)Dorbetor.NewJSON.JsonDecode(transaction))["orderId"].ToString(); }
    public static void finishPurchase() { transaction = null; }

    public static void findAgeLimitUserData(string sid)
    {
        int year = PlayerPrefs.GetInt(AgeYear), month = PlayerPrefs.GetInt(AgeMonth);
        AGE_LIMIT_REQUEST status = year > 0 ? AGE_LIMIT_REQUEST.COMPLETED : AGE_LIMIT_REQUEST.FIRST;
        Answer(cb => cb.OnFindAgeLimitRequest(status, year, month, 0));
    }

    public static void updateAgeLimitUserData(string sid, string year, string month)
    {
        int y, m;
        int.TryParse(year, out y);
        int.TryParse(month, out m);
        PlayerPrefs.SetInt(AgeYear, y);
        PlayerPrefs.SetInt(AgeMonth, m);
        Answer(cb => cb.OnUpdateAgeLimitRequest(AGE_LIMIT_UPDATE.COMPLETED, 0));
    }
}
