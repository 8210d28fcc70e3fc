// Stand-in for the billing SDK: no store is reachable, so no product is listed and nothing is paid or bought; the age check keeps the age it is given. Answers come on a later frame through the GameObject given to init.
using System;
using System.Collections.Generic;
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
    private static int ageYear, ageMonth;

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
        if (type == PURCHASE_TYPE.NORMAL)
            Answer(cb => cb.OnProductsListRequest(PURCHASE_LIST_REQUEST.COMPLETED, new PurchaseItemTypeData[0], 0));
        else
            Answer(cb => cb.OnPremiumPackRequest(PURCHASE_LIST_REQUEST.FAILED, new PurchaseItemTypeData[0], null, 0));
    }

    public static void buyProduct(string sid, string productId, PURCHASE_TYPE type)
    {
        Answer(cb => cb.OnPaymentTransaction(PAYMENT_TRANSACTION.PURCHASING));
        Answer(cb => cb.OnPaymentTransaction(PAYMENT_TRANSACTION.FAILED));
    }

    public static object getTransaction() { return null; }
    public static string getReceiptData() { return null; }
    public static string getSignature() { return null; }
    public static string getPaymentId() { return null; }
    public static void finishPurchase() { }

    public static void findAgeLimitUserData(string sid)
    {
        int year = ageYear, month = ageMonth;
        AGE_LIMIT_REQUEST status = year > 0 ? AGE_LIMIT_REQUEST.COMPLETED : AGE_LIMIT_REQUEST.FIRST;
        Answer(cb => cb.OnFindAgeLimitRequest(status, year, month, 0));
    }

    public static void updateAgeLimitUserData(string sid, string year, string month)
    {
        int.TryParse(year, out ageYear);
        int.TryParse(month, out ageMonth);
        Answer(cb => cb.OnUpdateAgeLimitRequest(AGE_LIMIT_UPDATE.COMPLETED, 0));
    }
}
