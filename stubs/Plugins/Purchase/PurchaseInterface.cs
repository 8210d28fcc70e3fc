// Stand-in for the billing SDK: the callback interface its listeners implement (compiled into the game, since it names the game's purchase data classes).
public interface PurchaseInterface
{
    void OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST status, PurchaseItemTypeData[] data, int neterr_code);
    void OnPremiumPackRequest(Purchase.PURCHASE_LIST_REQUEST status, PurchaseItemTypeData[] purchase_item_data, PurchasePremiumPackTypeData purchase_premium_data, int neterr_code);
    void OnPaymentTransaction(Purchase.PAYMENT_TRANSACTION status);
    void OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE status, int neterr_code);
    void OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code);
    void OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code, string title, string msg);
    void OnGetSCTL(Purchase.SCTL_REQUEST status, string url, int neterr_code);
}
