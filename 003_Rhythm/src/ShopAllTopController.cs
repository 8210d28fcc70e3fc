/*
 * Runs the shop top scene. Boot and scene requests refresh player state, both item shop lists and
 * premium status. Once they finish, a task pair starts the store's product list query and waits
 * for OnProductsListRequest to set m_isFinishJewelSaleCheck. MainCheckSaleJewel then releases the
 * purchase service, sets the three sale markers, starts the scene and fades it in. After that,
 * buttons hand navigation to MenuCommonDisp, open the card box and premium dialogs, or walk the AP
 * heal dialogs through a request to a result dialog.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

public class ShopAllTopController : SceneCtrlBase, PaymentVerifyInterface, PurchaseInterface
{
	/// <summary>
	/// Found in OnInitScene. Every navigation button, the title and the stone count go through it,
	/// so it must be set before any click handler runs.
	/// </summary>
	private MenuCommonDisp m_menuCommonDisp;

	/// <summary>
	/// Id returned by PurchaseService.init and handed back to PurchaseService.dest once the product
	/// list check ends.
	/// </summary>
	private int m_purchaseServiceId;

	/// <summary>
	/// Set by OnProductsListRequest when any product name contains an underscore. It drives the
	/// jewel shop sale marker.
	/// </summary>
	private bool m_isJewelSale;

	/// <summary>
	/// Written by the product list callback and polled by MainCheckSaleJewel. The scene does not
	/// start until it is true.
	/// </summary>
	private bool m_isFinishJewelSaleCheck;

	/// <summary>
	/// Values from before the heal request, kept so the result dialog can show the old and new
	/// values side by side.
	/// </summary>
	private int m_prevJewel;

	private int m_prevAp;

	/// <summary>
	/// Jewel cost of a full AP heal: 5 unless the system master supplies stamina_heal_jewel_num.
	/// </summary>
	private int m_healUseJewel;

	private int m_appendCardBoxNum;

	private int m_prevCardBox;

	private int m_appendUseJewel;

	private int m_appendNumLimit;

	private PremiumDlgCtrl m_premiumDlgCtrl;

	/// <summary>
	/// Assigned in the inspector. OnClickAppendCardBox does nothing while it is null.
	/// </summary>
	[SerializeField]
	private ShopAllTop.ExpandCardBoxDialog _expandCardBoxDialog;

	protected override void OnInitBoot()
	{
	}

	protected override void OnRequestBoot()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);
	}

	protected override void OnFinishedRequestBoot()
	{
	}

	protected override void OnInitScene()
	{
		Singleton<ValreTo>.GetInstance().PlayBGMStrong("bgm_home01");
		SetController(this);
		base.DialogBuilder().AppendComponent<UIButtonCustom>();
		base.DialogBuilder().PartsAllActive(false);
		// The white guard pairs with the white fade-in in MainCheckSaleJewel.
		SetGuardFadeOut(Color.white);
		m_menuCommonDisp = Extensions.GetSafeComponent<MenuCommonDisp>(Extensions.SafeFind(sceneMain, "MenuCommonDispPanel/MenuCommonDisp"));
		Extensions.SafeFind(sceneMain, "PremiumDlg").gameObject.SetActive(false);	// shut until OnClickBtnPremium opens it
		m_premiumDlgCtrl = Extensions.GetSafeComponent<PremiumDlgCtrl>(Extensions.SafeFind(sceneMain, "PremiumDlg"));
		// Without premium, all three premium objects are hidden and the goods shop and AP buttons
		// move into the freed space. With premium, the badge button and badge follow
		// isPremiumPromoBadge.
		if (!Singleton<UserStatus>.GetInstance().playerState.premiumEnable)
		{
			((Component)Extensions.SafeFind(sceneMain, "MainPanel/PremiumBtn")).gameObject.SetActive(false);
			((Component)Extensions.SafeFind(sceneMain, "MainPanel/BadgePanel/PremiumBtn")).gameObject.SetActive(false);
			((Component)Extensions.SafeFind(sceneMain, "MainPanel/BadgePanel/PremiumBtn/Badge")).gameObject.SetActive(false);
			Extensions.SafeFind(sceneMain, "MainPanel/GoodsShopBtn").localPosition = new Vector3(170f, 152f, 0f);
			Extensions.SafeFind(sceneMain, "MainPanel/HealApBtn").localPosition = new Vector3(170f, 5f, 0f);
		}
		else
		{
			((Component)Extensions.SafeFind(sceneMain, "MainPanel/BadgePanel/PremiumBtn")).gameObject.SetActive(Singleton<UserStatus>.GetInstance().isPremiumPromoBadge());
			((Component)Extensions.SafeFind(sceneMain, "MainPanel/BadgePanel/PremiumBtn/Badge")).gameObject.SetActive(Singleton<UserStatus>.GetInstance().isPremiumPromoBadge());
		}
	}

	protected override void OnRequestScene()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
		// Both shop lists are fetched here because MainCheckSaleJewel scans them for a nonzero
		// sale_type.
		MonoSingleton<RequestManager>.GetInstance().RequestGetItemShopList(ItemShopData.ShopType.NORMAL, true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestGetItemShopList(ItemShopData.ShopType.BADGE, true, true, true);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_LV, false, null);
		MonoSingleton<RequestManager>.GetInstance().RequestOrderGetPremiumStatus(true, true, false);
	}

	protected override void OnFinishedRequestScene()
	{
		// InitCheckSaleJewel is passed as the setup step and MainCheckSaleJewel as the step that
		// returns false until the product list callback has reported.
		AddTask(MainCheckSaleJewel, InitCheckSaleJewel, null);
	}

	private bool InitCheckSaleJewel(object value_)
	{
		m_purchaseServiceId = PurchaseService.init(this, this);
		// Both flags are cleared before getProductsList, so a result from an earlier pass cannot
		// end the wait or light the marker.
		m_isJewelSale = false;
		m_isFinishJewelSaleCheck = false;
		PurchaseService.getProductsList();
		return true;
	}

	public void OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST status_, PurchaseItemTypeData[] data_, int neterr_code_)
	{
		// The netstate part is appended only for a positive error code.
		Debug.Log("OnProductsListRequest: " + status_ + ((neterr_code_ <= 0) ? string.Empty : ("  netstate: " + neterr_code_)));
		switch (status_)
		{
		case Purchase.PURCHASE_LIST_REQUEST.COMPLETED:
			break;
		case Purchase.PURCHASE_LIST_REQUEST.NETERROR:
			break;
		case Purchase.PURCHASE_LIST_REQUEST.NONE:
		case Purchase.PURCHASE_LIST_REQUEST.FAILED:
			break;
		}
		// Any status other than COMPLETED ends the wait with m_isJewelSale still false, so the
		// jewel sale marker stays hidden.
		if (status_ != Purchase.PURCHASE_LIST_REQUEST.COMPLETED)
		{
			m_isFinishJewelSaleCheck = true;
			return;
		}
		PurchaseItemTypeData[] array = data_;
		foreach (PurchaseItemTypeData purchaseItemTypeData in array)
		{
			// A name with no underscore splits into one piece, and any other name marks a sale, so
			// "jewel_x" counts and "jewel100" does not. An empty list leaves the flag false.
			string[] array2 = purchaseItemTypeData.name.Split("_"[0]);
			if (array2.Length != 1)
			{
				m_isJewelSale = true;
				break;
			}
		}
		m_isFinishJewelSaleCheck = true;
	}

	/// <summary>
	/// Only logs the status and any positive network code.
	/// </summary>
	public void OnPremiumPackRequest(Purchase.PURCHASE_LIST_REQUEST status_, PurchaseItemTypeData[] purchase_item_data_, PurchasePremiumPackTypeData purchase_premium_data_, int neterr_code_)
	{
		Debug.Log("OnPremiumPackRequest: " + status_ + ((neterr_code_ <= 0) ? string.Empty : ("  netstate: " + neterr_code_)));
	}

	private bool MainCheckSaleJewel(object value_)
	{
		if (!m_isFinishJewelSaleCheck)
		{
			return false;
		}
		// Releases the purchase service set up in InitCheckSaleJewel, first by id and then as a
		// whole.
		PurchaseService.dest(m_purchaseServiceId);
		PurchaseService.destroy();
		// A shop counts as on sale if any of its entries has a nonzero sale_type. An empty list
		// gives false.
		bool is_sale = Singleton<UserStatus>.GetInstance().GetItemShopList(ItemShopData.ShopType.NORMAL).Any((ItemShopData data) => data.sale_type != 0);
		bool is_sale2 = Singleton<UserStatus>.GetInstance().GetItemShopList(ItemShopData.ShopType.BADGE).Any((ItemShopData data) => data.sale_type != 0);
		((Component)Extensions.SafeFind(SceneMain, "MainPanel/JewelShopBtn/ButtonImage/SaleSpr")).gameObject.SetActive(m_isJewelSale);
		((Component)Extensions.SafeFind(SceneMain, "MainPanel/ItemShopBtn/ButtonImage/SaleSpr")).gameObject.SetActive(is_sale);
		((Component)Extensions.SafeFind(SceneMain, "MainPanel/BadgeShopBtn/ButtonImage/SaleSpr")).gameObject.SetActive(is_sale2);
		m_menuCommonDisp.Init(true, true, true, true);
		m_menuCommonDisp.InitTitle(true, "ショップ", true);
		// The scene starts and fades in from white over 0.5 seconds only after all the markers are
		// set.
		StartSceneMain();
		BeginGuardFadeIn(0.5f, Color.white, null);
		// The mini tutorial needs both its display flag and purchaseStatusFlg.
		if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.SHOP_TOP) && Singleton<UserStatus>.GetInstance().playerBasic.purchaseStatusFlg)
		{
			((Component)Extensions.SafeFind(SceneMain, "MiniTutorial")).gameObject.SetActive(true);
		}
		return true;
	}

	protected override bool OnUpdateScene()
	{
		Singleton<DorviTra>.GetInstance().Update();
		return false;
	}

	public void OnClickReturn()
	{
		m_menuCommonDisp.FadeToLoadPrevLevel();
	}

	public void OnClickOpenJewelShop()
	{
		m_menuCommonDisp.OpenJewelShopDialog();
	}

	public void OnClickItemShop()
	{
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.ITEM_SHOP);
	}

	public void OnClickBadgeShop()
	{
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.BADGE_SHOP);
	}

	public void OnClickGoodsShop()
	{
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GOODS_SHOP);
	}

	public void OnClickAppendCardBox()
	{
		if (_expandCardBoxDialog == null)
		{
			return;
		}
		// AddTo disposes these subscriptions when this component's GameObject is destroyed. While
		// the dialog is displayed, a guard mask covers the scene. When connecting ends, the stone
		// count is refreshed before the connecting layer is hidden.
		DisposableExtensions.AddTo(_expandCardBoxDialog.OnDisplayDialogAsObservable().Subscribe(delegate(bool isActive)
		{
			DispGuardMaskLayer(isActive, 0.5f, null);
		}), this);
		DisposableExtensions.AddTo(_expandCardBoxDialog.OnConnectingAsObservable().Subscribe(delegate(bool disp)
		{
			if (!disp)
			{
				m_menuCommonDisp.RenewDispStoneNum();
			}
			DispConnectingLayer(disp);
		}), this);
		_expandCardBoxDialog.Open();
	}

	[Obsolete("delete heal ap button. backlog ticket id = THEATRE-5047", true)]
	public void OnClickHealAp()
	{
		Debug.LogError("OnClickHealAp is obsolated.");
		// At or above SpMax the heal is refused with a single-button notice, and nothing is
		// charged.
		if (Singleton<UserStatus>.GetInstance().playerState.localSp >= Singleton<UserStatus>.GetInstance().playerState.SpMax)
		{
			base.DialogBuilder().PartsAllActive(false);
			string message_ = Utility.ColorDefaultTextStr + "ＡＰが最大の為、回復できません";
			base.DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 320f))
				.PartsActive<UILabel>("TitleBaseLabel", true)
				.ChangeLabel("TitleBaseLabel", "ＡＰが最大です")
				.PartsActive<UILabel>("MessageBaseLabel", true)
				.ChangeLabel("MessageBaseLabel", message_)
				.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 50f, 0f))
				.PartsActive<UIButtonCustom>("DecideBtnBase", true)
				.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -100f, 0f))
				.PartsActive<UIButtonCustom>("CloseBtnBase", true)
				.Open(0f);
			EventDelegate.Set(base.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, OnClickDlgBtnToClose);
			EventDelegate.Set(base.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickDlgBtnToClose);
			return;
		}
		m_healUseJewel = 5;
		int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
		int systemMstId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
		// A null record for the current time and system id leaves the cost at 5.
		MasterData.UserDataSystem userDataSystem = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(now, systemMstId);
		if (userDataSystem != null)
		{
			m_healUseJewel = userDataSystem.stamina_heal_jewel_num;
		}
		// A cost above the jewels held shows a shortage notice that names the cost, for example 5
		// needed with 3 held.
		if (m_healUseJewel > Singleton<UserStatus>.GetInstance().playerState.jewel)
		{
			base.DialogBuilder().PartsAllActive(false);
			string message_2 = Utility.ColorDefaultTextStr + "APの回復には夢石が" + m_healUseJewel + "個必要です";
			base.DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 320f))
				.PartsActive<UILabel>("TitleBaseLabel", true)
				.ChangeLabel("TitleBaseLabel", "夢石が足りません")
				.PartsActive<UILabel>("MessageBaseLabel", true)
				.ChangeLabel("MessageBaseLabel", message_2)
				.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 50f, 0f))
				.PartsActive<UIButtonCustom>("DecideBtnBase", true)
				.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -100f, 0f))
				.PartsActive<UIButtonCustom>("CloseBtnBase", true)
				.Open(0f);
			EventDelegate.Set(base.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, OnClickDlgBtnToClose);
			EventDelegate.Set(base.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickDlgBtnToClose);
			return;
		}
		base.DialogBuilder().PartsAllActive(false);
		string message_3 = Utility.ColorDefaultTextStr + "夢石" + m_healUseJewel + "個を使用してAPを全回復しますか?\n\n(APの最大値分が現在APに加算されます。\n最大値を超えた場合、限界突破します)";
		base.DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 320f))
			.PartsActive<UILabel>("TitleBaseLabel", true)
			.ChangeLabel("TitleBaseLabel", "APを全回復")
			.PartsActive<UILabel>("MessageBaseLabel", true)
			.ChangeLabel("MessageBaseLabel", message_3)
			.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 100f, 0f))
			.PartsActive<UIButtonCustom>("DecideBtnBase", true)
			.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(200f, -100f, 0f))
			.PartsActive<UIButtonCustom>("CancelBtnBase", true)
			.ChangePos<UIButtonCustom>("CancelBtnBase", new Vector3(-200f, -100f, 0f))
			.PartsActive<UIButtonCustom>("CloseBtnBase", true)
			.Open(0f);
		// Only the decide button leads on to the heal; cancel and close just shut the dialog.
		EventDelegate.Set(base.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, OnClickDlgBtnDecideHealAp);
		EventDelegate.Set(base.DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtnBase").onClick, OnClickDlgBtnToClose);
		EventDelegate.Set(base.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickDlgBtnToClose);
	}

	private void OnClickDlgBtnToClose()
	{
		base.DialogBuilder().Close();
	}

	private void OnClickDlgBtnDecideHealAp()
	{
		// The callback is set before Close, so the heal request begins only after the confirm
		// dialog has closed.
		base.DialogBuilder().SetCloseCallback(OnCloseDlgDecideHealAp);
		base.DialogBuilder().Close();
	}

	private void OnCloseDlgDecideHealAp()
	{
		// Snapshots are taken before the request, because the result dialog compares them with the
		// values read after it.
		m_prevAp = Singleton<UserStatus>.GetInstance().playerState.localSp;
		m_prevJewel = Singleton<UserStatus>.GetInstance().playerState.jewel;
		Request(RequestHealStamina, OnFinishedRequestHealStamina);
	}

	private void RequestHealStamina()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestOrderHealStamina(false, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true, true, true);
	}

	private void OnFinishedRequestHealStamina()
	{
		m_menuCommonDisp.RenewDispStoneNum();
		base.DialogBuilder().PartsAllActive(false);
		// Shows the old values and then the current UserStatus values, for example AP 10 to 70 and
		// jewels 20 to 15.
		string message_ = Utility.ColorDefaultTextStr + "APを全回復しました。\n\n" + Utility.ColorDefaultTextStr + "ＡＰ：" + m_prevAp + "→" + Utility.ColorParameterUpStr + Singleton<UserStatus>.GetInstance().playerState.localSp + "\n" + Utility.ColorDefaultTextStr + "夢石：" + m_prevJewel + "個→" + Utility.ColorParameterDownStr + Singleton<UserStatus>.GetInstance().playerState.jewel + "個";
		base.DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 320f))
			.PartsActive<UILabel>("TitleBaseLabel", true)
			.ChangeLabel("TitleBaseLabel", "APを全回復")
			.PartsActive<UILabel>("MessageBaseLabel", true)
			.ChangeLabel("MessageBaseLabel", message_)
			.ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 100f, 0f))
			.PartsActive<UIButtonCustom>("DecideBtnBase", true)
			.ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -100f, 0f))
			.PartsActive<UIButtonCustom>("CloseBtnBase", true)
			.Open(0f);
		EventDelegate.Set(base.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, OnClickDlgBtnToClose);
		EventDelegate.Set(base.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickDlgBtnToClose);
	}

	public void OnClickBtnPremium()
	{
		m_premiumDlgCtrl.Open();
		((Component)Extensions.SafeFind(sceneMain, "MainPanel/BadgePanel/PremiumBtn")).gameObject.SetActive(false);
		((Component)Extensions.SafeFind(sceneMain, "MainPanel/BadgePanel/PremiumBtn/Badge")).gameObject.SetActive(false);
		// The PremiumConfirmed key is written only while premiumStatus is 0. The badge objects are
		// hidden either way.
		if (Singleton<UserStatus>.GetInstance().playerState.premiumData.premiumStatus == 0)
		{
			PlayerPrefs.SetInt("PremiumConfirmed", 1);
		}
	}

	/// <summary>
	/// This callback and the ones below have empty bodies. The scene acts only on the product list
	/// result.
	/// </summary>
	public void OnPaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
	{
	}

	public void FreePaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
	{
	}

	public void OnPaymentVerify(PaymentVerify.STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon)
	{
	}

	public void OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE status, int neterr_code)
	{
	}

	public void OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code)
	{
	}

	public void OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code, string title, string msg)
	{
	}

	public void OnGetSCTL(Purchase.SCTL_REQUEST status, string url, int neterr_code)
	{
	}
}
