/*
 * Shows a list of shop items and reports the player's choice to the PremiumDlgCtrl that opened it.
 * Setting builds one row per ShopItemData from a hidden template row, then plays the scale tween
 * open. Buy, cancel and ResumeClose each set result once, disable every buy button and play the
 * tween in reverse. When that tween finishes, its callbacks destroy the rows, hide the dialog and
 * then notify the parent, which can read result and listIdx.
 */
using UnityEngine;
using System.Collections.Generic;

public class PremiumItemDlgCtrl : SystemCtrlBase {

    public enum RESULT {
        NONE,
        BUY,
        CANCEL,
        RESUME
    }

    public class ShopItemData {
        public string name;
        public AssetData.Asset asset;
        public int assetAppendNum;
        public AssetData.Asset bonusAsset;
        public string assetName;
        public int price;
        public string saleTime;
        public int num;

        public ShopItemData() {}
        public ShopItemData(string name_, string assetName_, AssetData.Asset asset_, int assetAppendNum_, AssetData.Asset bonusAsset_, int price_, string saleTime_, int num_){
            name = name_;
            assetName = assetName_;
            asset = asset_;
            assetAppendNum = assetAppendNum_;
            bonusAsset = bonusAsset_;
            price = price_;
            saleTime = saleTime_;
            num = num_;
        }
    }

    /// <summary>
    /// NONE while the list is open. The first of buy, cancel or ResumeClose to run sets it, and the
    /// others then return at once, so a second click cannot start a second close.
    /// </summary>
    public RESULT result = RESULT.NONE;
    /// <summary>
    /// Row index of the bought item, recovered from the row object's name in OnClickBuy.
    /// </summary>
    public int listIdx = 0;

    private PremiumDlgCtrl m_baseDlgCtrl;
    private MenuCommonDisp m_menuCommonDisp;
    private TweenScale m_scale;
    private AgeCheckDialogCtrl m_ageCheckDialog;

    private Transform m_listParent;
    private GameObject m_baseFrame;
    private List<GameObject> m_frameList;
    private bool m_isBuy;
    private List<UIButtonCustom> m_buyButtonList;

    public void Setting(PremiumDlgCtrl baseDlgCtrl_, List<ShopItemData> list_) {
        // The references and lookups below are made only on the first call. Later calls reuse them
        // and only rebuild the row and button lists.
        if (m_baseDlgCtrl == null) {
            m_baseDlgCtrl = baseDlgCtrl_;
        }
        if (m_menuCommonDisp == null) {
            m_menuCommonDisp = baseDlgCtrl_.menuCommonDisp;
            m_scale = transform.GetSafeComponent<TweenScale>();
            m_listParent = transform.SafeFind("ItemList/ScrollViewPanel");
            m_baseFrame = m_listParent.SafeFind("ItemFrameBase").gameObject;
        }

        m_isBuy = false;
        m_frameList = new List<GameObject>();
        m_buyButtonList = new List<UIButtonCustom>();

        if(list_.Count > 0) {
            m_listParent.transform.SafeFind("NoItemLabel").gameObject.SetActive(false);
            for(int i = 0; i < list_.Count; i++) {
                GameObject obj = (GameObject)Instantiate(m_baseFrame);
                obj.transform.parent = m_listParent;
                obj.transform.localScale = Vector3.one;
                // Rows are stacked 120 units apart starting at y=140: row 0 at 140, row 1 at 20,
                // row 2 at -100.
                obj.transform.localPosition = new Vector3(0, 140 - i * 120.0f, 0);
                // The row index is stored as the object name so OnClickBuy can parse it back.
                obj.transform.name = i.ToString();

                m_frameList.Add(obj);

                ShopItemData data = list_[i];

                Transform btnTr = obj.transform.SafeFind("BuyBtn");
                m_buyButtonList.Add(btnTr.GetSafeComponent<UIButtonCustom>());
                // A price of 0 hides the number and the yen label and shows the free label
                // instead.
                if (data.price == 0) {
                    obj.transform.SafeFind("PriceBaseSpr/PriceLabel").gameObject.SetActive(false);
                    obj.transform.SafeFind("PriceBaseSpr/YenLabel").gameObject.SetActive(false);
                    obj.transform.SafeFind("PriceBaseSpr/FreeLabel").gameObject.SetActive(true);
                }
                else {
                    // The {0:#,0} format groups thousands, so 12000 is shown as 12,000.
                    obj.transform.SafeFind("PriceBaseSpr/PriceLabel").GetSafeComponent<UILabel>().text =
                    string.Format("{0:#,0}", data.price);
                }

                UITexture thumbTex = obj.transform.SafeFind("BannerTex").GetSafeComponent<UITexture>();
                string imageName = data.assetName;
                new TextureAssetCallBack(ref thumbTex, imageName, null);

                obj.SetActive(true);
            }
        }

        else {
            m_listParent.transform.SafeFind("NoItemLabel").gameObject.SetActive(true);
        }

        ((Transform)transform).gameObject.SetActive(true);

        result = RESULT.NONE;
        // Drops close callbacks left from an earlier close, so playing forward to open does not
        // run them.
        m_scale.onFinished.Clear();
        m_scale.PlayForward();
    }

    private void OnFinishedLoadTex(UITexture tex_) {
        tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
    }

    private void SetCloseCallback() {
        // Set replaces the list and Add appends to it, so on close OnFinishedScale destroys the
        // rows and hides the dialog before the parent's OnFinishedPremiumItem runs.
        EventDelegate.Set(m_scale.onFinished, OnFinishedScale);
        EventDelegate.Add(m_scale.onFinished, m_baseDlgCtrl.OnFinishedPremiumItem);
    }

    //終了処理
    private void dlgTerm() {
        // Only the row copies are destroyed. The template row stays under the list parent for the
        // next Setting.
        foreach (GameObject obj in m_frameList) {
            Destroy(obj);
        }
        m_frameList.Clear();
    }

    public void OnFinishedScale() {
        dlgTerm();
        ((TweenScale)m_scale).enabled = false;
        ((Transform)transform).gameObject.SetActive(false);
    }

    public void OnClickBuy() {
        if (result != RESULT.NONE) { return; }
        result = RESULT.BUY;

        // Goes from the current tweener's transform up two levels to the row created in Setting
        // and parses the row's name, so the buy button must stay at that depth under its row.
        listIdx = int.Parse(UITweener.current.transform.parent.parent.name);

        // Marks the close as a purchase. ResumeClose clears this flag again.
        m_isBuy = true;

        // Disabling all buy buttons keeps further clicks from reaching any row while the close
        // tween plays.
        foreach (UIButtonCustom btn in m_buyButtonList) {
            btn.enabled = false;
        }

        SetCloseCallback();
        m_scale.PlayReverse();
    }

    public void OnClickBtnCancel() {
        if (result != RESULT.NONE) { return; }

        result = RESULT.CANCEL;

        foreach (UIButtonCustom btn in m_buyButtonList) {
            btn.enabled = false;
        }

        SetCloseCallback();
        m_scale.PlayReverse();
    }

    public void ResumeClose() {
        if (result != RESULT.NONE) { return; }
        result = RESULT.RESUME;
        // A resume close is not a purchase, so the flag is cleared even if an earlier buy had set
        // it.
        m_isBuy = false;

        foreach (UIButtonCustom btn in m_buyButtonList) {
            btn.enabled = false;
        }

        SetCloseCallback();
        m_scale.PlayReverse();
    }

	public void OnClickWarning()
	{
	}
}
