// Stand-in for the billing SDK: no store is reachable, so nothing is paid or bought and no age is on record; only a test's own Test* call may set otherwise. Answers come on a later frame through the GameObject given to init.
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

    /// <summary>A purchase the store has reported and the game has not finished yet.</summary>
    public class Transaction
    {
        public string productId;
        public string receipt;
        public string signature;
        public string paymentId;
    }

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
    private static bool systemDialog = true;
    private static Transaction pending;
    private static int paymentCount;

    private static PurchaseItemTypeData[] testProducts = new PurchaseItemTypeData[0];
    private static PurchasePremiumPackTypeData testPremiumPack;
    private static bool testPayNext;
    private static string testReceipt, testSignature;
    private static int testAgeYear, testAgeMonth;

    /// <summary>Test only: the products the store lists, and the premium pack it offers.</summary>
    public static void TestSetProducts(PurchaseItemTypeData[] products, PurchasePremiumPackTypeData premiumPack)
    {
        testProducts = products ?? new PurchaseItemTypeData[0];
        testPremiumPack = premiumPack;
    }

    /// <summary>Test only: the next buyProduct is paid, with this receipt and signature.</summary>
    public static void TestPayNextPurchase(string receipt, string signature)
    {
        testPayNext = true;
        testReceipt = receipt;
        testSignature = signature;
    }

    /// <summary>Test only: the birth year and month on record for the age check.</summary>
    public static void TestSetAge(int year, int month)
    {
        testAgeYear = year;
        testAgeMonth = month;
    }

    /// <summary>Test only: back to the unpaid state.</summary>
    public static void TestReset()
    {
        TestSetProducts(null, null);
        testPayNext = false;
        testReceipt = testSignature = null;
        testAgeYear = testAgeMonth = 0;
        pending = null;
    }

    public static bool SystemDialogEnabled { get { return systemDialog; } }

    public static void enableSystemDialog(bool enable) { systemDialog = enable; }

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
        PurchaseItemTypeData[] products = testProducts;
        if (type == PURCHASE_TYPE.NORMAL)
            Answer(cb => cb.OnProductsListRequest(PURCHASE_LIST_REQUEST.COMPLETED, products, 0));
        else if (testPremiumPack != null)
        {
            PurchasePremiumPackTypeData pack = testPremiumPack;
            Answer(cb => cb.OnPremiumPackRequest(PURCHASE_LIST_REQUEST.COMPLETED, products, pack, 0));
        }
        else
            Answer(cb => cb.OnPremiumPackRequest(PURCHASE_LIST_REQUEST.FAILED, new PurchaseItemTypeData[0], null, 0));
    }

    public static void buyProduct(string sid, string productId, PURCHASE_TYPE type)
    {
        if (pending != null)
        {
            Answer(cb => cb.OnPaymentTransaction(PAYMENT_TRANSACTION.ALREADY_PURCHASING));
            return;
        }
        Answer(cb => cb.OnPaymentTransaction(PAYMENT_TRANSACTION.PURCHASING));
        if (!testPayNext)
        {
            Answer(cb => cb.OnPaymentTransaction(PAYMENT_TRANSACTION.FAILED));
            return;
        }
        testPayNext = false;
        pending = new Transaction { productId = productId, receipt = testReceipt, signature = testSignature, paymentId = "payment-" + (++paymentCount) };
        Answer(cb => cb.OnPaymentTransaction(PAYMENT_TRANSACTION.PURCHASED));
    }

    public static Transaction getTransaction() { return pending; }
    public static string getReceiptData() { return pending != null ? pending.receipt : null; }
    public static string getSignature() { return pending != null ? pending.signature : null; }
    public static string getPaymentId() { return pending != null ? pending.paymentId : null; }
    public static void finishPurchase() { pending = null; }

    public static void findAgeLimitUserData(string sid)
    {
        int year = testAgeYear, month = testAgeMonth;
        AGE_LIMIT_REQUEST status = year > 0 ? AGE_LIMIT_REQUEST.COMPLETED : AGE_LIMIT_REQUEST.FIRST;
        Answer(cb => cb.OnFindAgeLimitRequest(status, year, month, 0));
    }

    /// <summary>The store takes the age but keeps no record of it: only TestSetAge puts one on record.</summary>
    public static void updateAgeLimitUserData(string sid, string year, string month)
    {
        Answer(cb => cb.OnUpdateAgeLimitRequest(AGE_LIMIT_UPDATE.COMPLETED, 0));
    }
}
