/*
 * Runs the in-game menu popup. When it is enabled it caches its sibling controllers and a table of
 * the menu buttons keyed by name, hides the invite button and moves help and inquiry up when the
 * player lacks the invite flag, and then scales the popup open. Most button handlers set values on
 * shared singletons and fade to another scene through MenuCommonDisp, while a few open a sibling
 * layer instead. Closing plays the scale tween in reverse, and OnFinishedScale deactivates the
 * object once its scale reaches zero. Start sets the present and private badges from UserStatus,
 * and DispBadge switches the other badges.
 */
using UnityEngine;
using System.Collections;

public class MenuDialogBaseCtrl : MonoBehaviour {
	/// <summary>
	/// These values index m_badgeList, and MAX is the count used to size that array, so any new id
	/// has to be placed before MAX.
	/// </summary>
	public enum MENU_ID {
		FRIEND = 0, PROFILE, ITEM, SHOP, RECORD, ALBUM, TROPHY, CREDIT, INVITE, CAMPAIGN, HELP, INQUIRY, OPTION,CAST_TREE,CAST_SHOT, MAX,
	};

	private TweenScale m_scale;
	private MenuCommonDisp m_menuCommonDisp;
	private ShopDialogCtrl m_shopDialogCtrl;
	private ProfileCtrl m_profileCtrl;
	private HelpLayerCtrl m_helpCtrl;
	private InviteDialogCtrl m_inviteDialogCtrl;
	private Transform[] m_badgeList;
	/// <summary>
	/// Recomputed on every enable from playerBasic.inviteFlg, and false when playerBasic is null.
	/// </summary>
	private bool m_isInvite				= true;			// メニュー開閉のボタンがモーダルウィンドウ起動のボタンか

	private Hashtable m_buttonHash;

	/// <summary>
	/// Keeps the swap in SettingDispButton to a single run. If it ran again with invite at a, help
	/// at a and inquiry at b, both reads would give a, and inquiry would land on top of help.
	/// </summary>
	private bool m_isButtonPosSet		= false;		// 初回の位置設定処理を行ったか

	private Transform m_badgePresent;
	private Transform m_badgePrivate;

	private void Awake() {
		InitUnityGameObjects();
	}

	private void Start () {
		// The present badge is shown only when there are unopened presents and its "Not" child
		// exists; that child's label shows the count. In any other case the badge keeps its scene
		// state.
		if(Singleton<UserStatus>.GetInstance().GetPresentBoxNotOpenNum() > 0 && m_badgePresent != null && m_badgePresent.FindChild("Not") != null) {
			m_badgePresent.gameObject.SetActive(true);
			m_badgePresent.FindChild("Not").GetComponent<UILabel>().text = Singleton<UserStatus>.GetInstance().GetPresentBoxNotOpenNum().ToString();
		}
		
		// The private badge is hidden first and shown only when the first revolCardIdList entry is
		// positive and chatNewFlg is set.
		m_badgePrivate.gameObject.SetActive(false);
		if(Singleton<UserStatus>.GetInstance().playerState.revolCardIdList != null && Singleton<UserStatus>.GetInstance().playerState.revolCardIdList[0] > 0 && Singleton<UserStatus>.GetInstance().playerState.chatNewFlg) {
			m_badgePrivate.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Called from Awake, so both badge references are resolved before Start reads them.
	/// </summary>
	public void InitUnityGameObjects() {
		m_badgePresent		= transform.SafeFind("MenuList/ScrollViewPanel/PresentBtn/Badge");
		m_badgePrivate		= transform.SafeFind("MenuList/ScrollViewPanel/PrivateBtn/Badge");
	}

	/// <summary>
	/// Each reference is looked up only while it is still null, but the invite flag and the button
	/// layout are checked again on every enable before the open tween plays.
	/// </summary>
	private void OnEnable() {
		if (m_scale == null) {
			m_scale = this.transform.GetSafeComponent<TweenScale>();
		}
		if (m_menuCommonDisp == null) {
			m_menuCommonDisp = GameObject.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		}
		if (m_shopDialogCtrl == null) {
			this.transform.parent.parent.SafeFind("ShopDialog").gameObject.SetActive(false);	// shut until OpenJewelShop opens it
			m_shopDialogCtrl = this.transform.parent.parent.SafeFind("ShopDialog").GetSafeComponent<ShopDialogCtrl>();
		}
		if (m_profileCtrl == null) {
			m_profileCtrl = this.transform.parent.parent.SafeFind("ProfileLayer").GetSafeComponent<ProfileCtrl>();
		}
		if (m_helpCtrl == null) {
			m_helpCtrl = this.transform.parent.parent.SafeFind("HelpLayer").GetSafeComponent<HelpLayerCtrl>(); 
		}
		if (m_inviteDialogCtrl == null) {
			// The invite dialog is looked up under the direct parent, while the other layers are
			// looked up under the grandparent.
			m_inviteDialogCtrl = this.transform.parent.SafeFind("InviteDialogBase").GetSafeComponent<InviteDialogCtrl>();
		}

		if (m_buttonHash == null) {
			UIButtonCustom[] buttonList = this.transform.SafeFind("MenuList/ScrollViewPanel").GetComponentsInChildren<UIButtonCustom>();
			m_buttonHash = new Hashtable();
			// Hashtable.Add throws on a duplicate key, so two buttons with the same GameObject
			// name under ScrollViewPanel would stop this loop.
			foreach(var b in buttonList)m_buttonHash.Add(b.transform.name, b);		// 「ボタンの名前」で格納
		}

		//=== 招待フラグで招待ボタン表示非表示 ============

		m_isInvite = Singleton<UserStatus>.GetInstance().playerBasic != null && Singleton<UserStatus>.GetInstance().playerBasic.inviteFlg;

		SettingDispButton();

		m_scale.PlayForward();
	}

	// ボタンの表示状態を設定
	private void SettingDispButton() {
		// Acts only while the invite button is hidden. Nothing in this method turns the button
		// back on once it has been hidden.
		if (m_isInvite==false && !m_isButtonPosSet) {
			((UIButtonCustom)m_buttonHash["InviteBtn"]).transform.gameObject.SetActive(m_isInvite);

			// Both positions are read before either is written. For example, invite at a, help at
			// b and inquiry at c become help at a and inquiry at b, which closes the gap.
			Vector3 posInvite = ((UIButtonCustom)m_buttonHash["InviteBtn"]).transform.localPosition;
			Vector3 posHelp = ((UIButtonCustom)m_buttonHash["HelpBtn"]).transform.localPosition;	

			((UIButtonCustom)m_buttonHash["HelpBtn"]).transform.localPosition = posInvite;
			((UIButtonCustom)m_buttonHash["InquiryBtn"]).transform.localPosition = posHelp;

			m_isButtonPosSet = true;
		}
	}

	private void SettingBadgeList() {
		// The array has MAX slots, but only the FRIEND and CAST_TREE slots are filled and the rest
		// stay null.
		m_badgeList = new Transform[(int)MENU_ID.MAX];
		m_badgeList[(int)MENU_ID.FRIEND] = this.transform.SafeFind("MenuList/ScrollViewPanel/FriendBtn/ButtonImage/Badge");
		m_badgeList[(int)MENU_ID.CAST_TREE] = this.transform.SafeFind("MenuList/ScrollViewPanel/CastTreeBtn/ButtonImage/Badge");
	}
	/// <summary>
	/// Builds the badge table on the first call. Only FRIEND and CAST_TREE have entries, so id_
	/// must be one of those two.
	/// </summary>
	public void DispBadge(MENU_ID id_, bool flag_) {
		if (m_badgeList == null) {
			SettingBadgeList();
		}
		m_badgeList[(int)id_].gameObject.SetActive(flag_);
	}

	private void dlgTerm() {

	}

	/// <summary>
	/// The tween calls this at both ends, so only a scale of zero counts as closed. The tween is
	/// then disabled and the object deactivated, and the next OnEnable plays the tween forward
	/// again.
	/// </summary>
	public void OnFinishedScale() {
		if (m_scale.transform.localScale == Vector3.zero) {
			dlgTerm ();
			m_scale.enabled = false;
			this.transform.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// キャンセルボタン
	/// </summary>
	public void OnClickBtnCancel() {
		// Only starts the close; the object is deactivated later in OnFinishedScale.
		m_scale.PlayReverse();
	}

	/// <summary>
	/// フレンドボタン
	/// </summary>
	public void OnClickBtnFriend() {
		// The mode is stored in the EtcMenuData singleton before the fade begins.
		Singleton<EtcMenuData>.GetInstance().currentModeType = EtcMenuMainController.MODE_TYPE.FRIEND;
		Singleton<EtcMenuData>.GetInstance().currentModeByFriend = FriendMainController.INFO_MODE.HAVE;
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.FRIEND);
	}

	/// <summary>
	/// ショップボタン
	/// </summary>
	public void OnClickBtnShop() {
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.SHOP_ALL_TOP);
	}

	/// <summary>
	/// Looks ShopDialog up again in case OnEnable has not run yet, then activates it.
	/// </summary>
	public void OpenJewelShop() {
		if (m_shopDialogCtrl == null) {
			m_shopDialogCtrl = this.transform.parent.parent.SafeFind("ShopDialog").GetSafeComponent<ShopDialogCtrl>();
		}

		m_shopDialogCtrl.gameObject.SetActive(true);
	}
	/// <summary>
	/// ヘルプボタン
	/// </summary>
	public void OnClickBtnHelp() {
		// Opens the help layer and starts closing this menu at the same time.
		m_helpCtrl.Open();
		m_scale.PlayReverse();
	}

	/// <summary>
	/// オプションボタン
	/// </summary>
	public void OnClickBtnOption() {
		Singleton<EtcMenuData>.GetInstance().currentModeType = EtcMenuMainController.MODE_TYPE.OPTION;
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.OPTION_MENU);
	}

	/// <summary>
	/// アルバムボタン
	/// </summary>
	public void OnClickBtnAlbum() {
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.ALBUM_TOP);
	}

	/// <summary>
	/// 招待ボタン
	/// </summary>
	public void OnClickBtnInvite() {
		m_inviteDialogCtrl.Open();
	}

	/// <summary>
	/// 購入履歴
	/// </summary>
	public void OnClickBtnBuyHistory() {
	}
	/// <summary>
	/// キャストツリー
	/// </summary>
	public void OnClickBtnCastTree() {
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_TREE_MENU);
	}

	/// <summary>
	/// 問い合わせ
	/// </summary>
	public void OnClickBtnInquiry() {
		string urlInquiry = "http://support.example/?site_domain=yumeirocast";
		Application.OpenURL(urlInquiry);
	}

	/// <summary>
	/// プロフィール
	/// </summary>
	public void OnClickBtnProfile() {
		m_profileCtrl.Setting();
	}

	/// <summary>
	/// トロフィー
	/// </summary>
	public void OnClickBtnTrophy() {
	}

	/// <summary>
	/// ログインキャンペーン
	/// </summary>
	public void OnClickBtnCampaign() {
		string urlCampaign = "https://campaign.example/page/index?cid=ycast_cp_test&lang=ja";
		Application.OpenURL(urlCampaign);
	}

	/// <summary>
	/// キャストショット
	/// </summary>
	public void OnClickBtnCastShot(){
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_SHOT_MENU);
	}

	/// <summary>
	/// 記録ボタン
	/// </summary>
	public void OnClickBtnRecord() {
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CHARA_PROFILE);
	}

	/// <summary>
	/// アイテムボタン
	/// </summary>
	public void OnClickBtnItem() {
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.ITEM_SELECT);
	}

	/// <summary>
	/// プライベート
	/// </summary>
	public void OnClickPrivateBtn() {
		m_menuCommonDisp.OnClickPrivateTop(true);
	}

	/// <summary>
	/// プレゼントボックス
	/// </summary>
	public void OnClickPresentBtn() {
        Singleton<ValreTo>.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false);
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.PRESENT_BOX);
	}

}
