/*
 * Fills one avatar frame in a list. Setting caches the child widgets once and stores the data,
 * page index and callbacks. It then resets every badge and label, fills them from the AvatarData,
 * and starts the icon texture load unless told to wait; in that case LoadTex starts the load
 * later. The frame's collider stays off until OnFinishedLoadTex runs, so the frame takes no clicks
 * before its icon shows. The equip, new-icon and price-colour methods adjust the frame afterwards,
 * and OnClick hands the frame itself to the stored click callback.
 */
using UnityEngine;

/**
 * @class LayoutAvatorFrameCtrl
 */
public class LayoutAvatorFrameCtrl : SystemCtrlBase {

	//-----------------------------------------------
	// define
	//-----------------------------------------------
	public delegate void OnClickAvatorFrame(LayoutAvatorFrameCtrl ctrl_);

	//-----------------------------------------------
	// data
	//-----------------------------------------------
	private AvatarData m_data;
	public AvatarData AvatorData {
		get { return this.m_data; }
	}
	private int m_pageIndex;

	// コールバック
	private EventDelegate.Callback m_loadCb;
	private OnClickAvatorFrame m_onClickCb;

	//-----------------------------------------------
	// 部品
	//-----------------------------------------------
	private UITexture	m_tex;
	private UILabel		m_numLabel;
	private UILabel		m_priceLabel;

	private GameObject	m_saleObj;
	private GameObject	m_sklObj;
	private GameObject	m_newObj;
	private GameObject	m_equipObj;
	private GameObject	m_lockObj;
	private BoxCollider	m_collider;

    private UISprite m_epIconSpr;

	//-----------------------------------------------
	// く〜る〜ちんぐ
	//-----------------------------------------------
	public void Setting(AvatarData data_, int pageIndex_, 
			OnClickAvatorFrame onClickCb_, bool isTexNoLoad_, EventDelegate.Callback loadCb_){
		// Child lookups run only on the first call, so a reused frame keeps its cached widgets on
		// later calls.
		Init();
		m_data = data_;
		m_pageIndex = pageIndex_;
		m_onClickCb = onClickCb_;
		m_loadCb = loadCb_;
		SetAvatorFrameStatusIcons(isTexNoLoad_);
	}

	// ロード完了時のコールバック
	void OnFinishedLoadTex(UITexture tex_){
		// Hides the spinner child under the texture, then shows the texture and enables the
		// collider. The load callback follows on every completed load.
		tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
		tex_.enabled = true;
		m_collider.enabled = true;
		m_loadCb();
	}

	//-----------------------------------------------
	// めそっど
	//-----------------------------------------------
	private void Init(){
		// m_tex serves as the already-initialised flag, because it is the only cached reference
		// checked here.
		if(m_tex != null) return;
		m_numLabel = this.transform.SafeFind("IconBackSpr/NumBaseSpr/NumLabel").GetSafeComponent<UILabel>();
		m_equipObj = this.transform.SafeFind("IconBackSpr/EquipFrame").gameObject;
		m_saleObj = this.transform.SafeFind("IconBackSpr/SaleIcon").gameObject;
		m_sklObj = this.transform.SafeFind("IconBackSpr/SklIcon").gameObject;
		m_newObj = this.transform.SafeFind("IconBackSpr/NewIcon").gameObject;
		m_tex = this.transform.SafeFind("IconBackSpr/AvatorTex").GetSafeComponent<UITexture>();
		m_lockObj = this.transform.SafeFind("IconBackSpr/LockFrame").gameObject;
		m_priceLabel = this.transform.SafeFind("PriceBackSpr/PriceLabel").GetSafeComponent<UILabel>();
		m_collider = this.transform.SafeFind("BackSpr").GetComponent<BoxCollider>();
        m_epIconSpr = this.transform.SafeFind("PriceBackSpr/EpIcon").GetSafeComponent<UISprite>();
	}

	private void SetAvatorFrameStatusIcons(bool isTexNoLoad_){
		// Every badge and label is reset first, so a frame reused for other data keeps nothing
		// from its previous contents.
		m_collider.enabled = false;
		m_priceLabel.text = "ーーーー";
		m_numLabel.gameObject.SetActive(true);
		m_numLabel.text = "x ９９９";
        m_epIconSpr.gameObject.SetActive(true);
        // The sprite is renamed and resized to its atlas size only when the name differs, since
        // the jewel branch below may have switched it on an earlier call.
        if (m_epIconSpr.spriteName != "layout_icon_ep")
        {
            m_epIconSpr.spriteName = "layout_icon_ep";
            UISpriteData sprData = m_epIconSpr.GetAtlasSprite();
            m_epIconSpr.width = sprData.width;
            m_epIconSpr.height = sprData.height;
        }
		m_newObj.SetActive(false);
		m_saleObj.SetActive(false);
		m_sklObj.SetActive(false);
		m_lockObj.SetActive(false);
		m_equipObj.SetActive(false);
		m_priceLabel.color = Color.white;
		if(m_data.isOpen) {
			if(m_data.isBuy == false) {
				m_priceLabel.text = "非売品";
			} else if(m_data.price >= 0) {
				m_priceLabel.text = m_data.price.ToString();
            } else {
                m_epIconSpr.spriteName = "layout_icon_jewel";
                UISpriteData sprData = m_epIconSpr.GetAtlasSprite();
                m_epIconSpr.width = sprData.width;
                m_epIconSpr.height = sprData.height;
                m_priceLabel.text = (m_data.price * -1).ToString();
            }
			int num = m_data.num;
			m_numLabel.text = "x " + num.ToString();
			if(m_data.isNew) {
				m_newObj.SetActive(true);
			}
			if(m_data.isSale) {
				m_saleObj.SetActive(true);
			}
			if(m_data.skillName != null) {
				m_sklObj.SetActive(true);
			}
			if(m_data.seriesName != null) {
				m_sklObj.SetActive(true);
			}
		} else {
			// A locked entry hides the count and shows yellow condition text together with the
			// lock frame.
			m_numLabel.gameObject.SetActive(false);
			m_priceLabel.text = "開放条件";
			m_priceLabel.color = Color.yellow;
			m_lockObj.SetActive(true);
			m_equipObj.SetActive(false);
		}
		// The texture stays hidden until OnFinishedLoadTex runs. With isTexNoLoad_ true, the frame
		// stays hidden and unclickable until LoadTex is called and its load finishes.
		m_tex.enabled = false;
		if(isTexNoLoad_ == false) {
			new TextureAssetCallBack(ref m_tex, "icon_" + m_data.assetName, OnFinishedLoadTex);
		}
	}

	//ロードを後でするとき用
	public void LoadTex(){
		new TextureAssetCallBack(ref m_tex, "icon_" + m_data.assetName, OnFinishedLoadTex);
	}

	//柱を装備してたらEQUIPを表示する
	public void CheckSetEquipFrame(int avatorId_){
		if(avatorId_ == m_data.id) {
			m_equipObj.SetActive(true);
		} else {
			m_equipObj.SetActive(false);
		}
	}
	//柱を装備してるかチェックする。boolで返す
	public bool CheckEquipFrame(int avatorId_){
		if(avatorId_ == m_data.id) {
			return true;
		} 
		return false;
	}
	//柱が装備状態か設定する。
	public void SetEquipFrame(bool isActive_) {
		m_equipObj.SetActive(isActive_);
	}
	//個人の感情価で購入可能かどうか色を変える
	public void CheckSetEpLabelColor(int buyPriceEp_) {
		// Locked entries keep their yellow text colour.
		if(!m_data.isOpen) {
			return;
		}
		m_priceLabel.color = Color.white;
		// Red marks a price above the player's value. With buyPriceEp_ 100, price 300 and
		// emotional 350, the sum 400 exceeds 350 and the label turns red; a sum of exactly 350
		// stays white.
		if((buyPriceEp_ + m_data.price) > Singleton<UserStatus>.GetInstance().playerState.emotional) {
			m_priceLabel.color = Color.red;
		}
	}
	//NEWをつけるか
	public void SetNewIcon(bool isActive_)  {
		m_newObj.SetActive(isActive_);
	}
	//クリック
	public void OnClick(){
		m_onClickCb(this);
	}
}
