/*
 * Runs a premium membership purchase from a Unity dialog. On enable it either shows a sales-ended
 * notice or refreshes premium status. Non-members then get PurchaseService set up, the premium
 * pack and stored age loaded, and the item, character-select and age-check child dialogs before
 * buyPremium is called. Store, verification and age callbacks arrive through the two implemented
 * interfaces and write shared state fields. Update polls two small state machines: m_successMode
 * turns a verified purchase into closing the buy dialog and showing a result dialog, and
 * m_requestState refreshes player data, cancels an open order when needed, then tears everything
 * down in TermWork.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PremiumDlgCtrl : SystemCtrlBase, PaymentVerifyInterface, PurchaseInterface {
	/// <summary>
	/// Steps Update runs after a verified purchase: CLOSE_BUY_DIALOG asks the item dialog to close,
	/// CLOSE_BUY_DIALOG_WAIT waits until it is inactive, and OPEN_RESULT_DIALOG refreshes premium
	/// status and shows the completion dialog before returning to NONE.
	/// </summary>
	private enum SUCCESS_MODE {
		NONE = 0,
		CLOSE_BUY_DIALOG,
		CLOSE_BUY_DIALOG_WAIT,
		OPEN_RESULT_DIALOG,
	};

	/// <summary>
	/// Teardown sequence driven by Update: REQUEST sends refresh requests once, WAIT polls until
	/// the RequestManager is idle, and FINISH calls TermWork, which resets this back to NONE.
	/// </summary>
	private enum REQUEST_STATE {
		NONE = 0,
		REQUEST,
		WAIT,
		FINISH,
	};

	/// <summary>
	/// Tracks the store order so teardown knows whether to cancel it. CHECK_IN is set just before
	/// buyPremium, and PURCHASED sets SUCCESS. Any other transaction callback, PURCHASING included,
	/// arriving while still CHECK_IN moves it to CANCEL_OR_ERROR. In both CHECK_IN and
	/// CANCEL_OR_ERROR the REQUEST step in Update sends a cancel request.
	/// </summary>
	private enum PAYMENT_TRANSACTION_STATE
	{
		NO_CHECK = 0,
		CHECK_IN,			//create identifier.
		PARCHASING,			//in accounting.
		SUCCESS,			//get identifier.
		CANCEL_OR_ERROR,	//no identifier.
	};

	public MenuCommonDisp menuCommonDisp;
	/// <summary>
	/// Executed when the flow ends, from TermWork or OnFinishedMemberCard, just before this object
	/// is deactivated.
	/// </summary>
	public EventDelegate OnFinished;

	RequestCtrl m_requestCtrl;
	PremiumItemDlgCtrl m_premiumItemDlgCtrl;
	PremiumMemberCardDlgCtrl m_premiumMemberCardDlgCtrl;
	PremiumCharaSelectDlgCtrl m_premiumCharaSelectDlgCtrl;
	AgeCheckDialog2Ctrl m_ageCheckDialogCtrl;
	ShopInfoPanelCtrl m_shopInfoDialogCtrl;
	AgeCheckInfoDialogCtrl m_ageCheckInfoDialogCtrl;

	/// <summary>
	/// Id returned by PurchaseService.init and handed back to PurchaseService.dest in TermWork.
	/// </summary>
	int m_purchaseServiceId;

	List<PurchaseItemTypeData> m_getItemTypeList;
	/// <summary>
	/// Built by CreateShopItemList; OnFinishedPremiumItem reads the price of its first entry.
	/// </summary>
	List<PremiumItemDlgCtrl.ShopItemData> m_shopItemDataList;
	PaymentVerify.STATUS_CODE m_paymentResult = PaymentVerify.STATUS_CODE.NONE;
	/// <summary>
	/// Store product chosen in OnRequestPurchaseBuyPremium; passed with the cancel request when the
	/// order did not complete.
	/// </summary>
	PurchaseItemTypeData m_buyProductData = null;
	List<GameObject> m_bannerObjList;
    SUCCESS_MODE m_successMode = SUCCESS_MODE.NONE;
	PAYMENT_TRANSACTION_STATE m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.NO_CHECK;

	/// <summary>
	/// Static, so it keeps its value across openings of this dialog; written by the two age
	/// callbacks and read by OnFinishedCharaSelect to decide whether age entry comes first.
	/// </summary>
	static bool isAgeSet = false;
    /// <summary>
    /// Stored together with the item array by OnPremiumPackRequest on success;
    /// OnRequestPurchaseBuyPremium indexes its item list and OpenSuccessDialog reads due_date.
    /// </summary>
    PurchasePremiumPackTypeData m_purchasePremiumPackTypeData;
    PurchaseItemTypeData[] m_purchaseItemTypeDataList;

	REQUEST_STATE m_requestState = REQUEST_STATE.NONE;

    /// <summary>
    /// Only activates the object; all setup runs in OnEnable.
    /// </summary>
    public void Open()
    {
        if( !gameObject.activeSelf )
        {
            gameObject.SetActive( true );
        }
    }

	void OnEnable()
	{
		// Child dialog lookups run once, keyed on m_requestCtrl still being null, so later enables
		// reuse the cached references.
		if( m_requestCtrl == null )
		{
			m_premiumItemDlgCtrl = transform.SafeFind("PremiumItemDialog").GetSafeComponent<PremiumItemDlgCtrl>();
			m_premiumMemberCardDlgCtrl = transform.SafeFind("MemberCardDialog").GetSafeComponent<PremiumMemberCardDlgCtrl>();
			m_premiumCharaSelectDlgCtrl = transform.SafeFind("CharaSelectDialog").GetSafeComponent<PremiumCharaSelectDlgCtrl>();
			m_requestCtrl = transform.SafeFind( "RequestCtrl" ).GetSafeComponent<RequestCtrl>();
			m_ageCheckDialogCtrl = transform.SafeFind( "AgeCheckDialog2Base" ).GetSafeComponent<AgeCheckDialog2Ctrl>();
			m_shopInfoDialogCtrl = transform.SafeFind( "ShopInfoPanel/ShopInfoDialogBase" ).GetSafeComponent<ShopInfoPanelCtrl>();
			m_ageCheckInfoDialogCtrl = transform.SafeFind( "AgeCheckInfoDialogBase" ).GetSafeComponent<AgeCheckInfoDialogCtrl>();
		}

		UserStatus userStatus = Singleton<UserStatus>.GetInstance();
		PlayerData.Basic playerBasic = userStatus.playerBasic;
		PremiumData premiumData = userStatus.playerState.premiumData;
		// The flow continues only for players with a nonzero premiumStatus or purchaseStatusFlg
		// set; everyone else gets a sales-ended notice, and closing it starts teardown through
		// TermShopDialog.
		if( premiumData.premiumStatus > 0 || playerBasic.purchaseStatusFlg )
		{
            // Clears success and transaction state left from an earlier run before fetching the
            // latest status.
            m_successMode = SUCCESS_MODE.NONE;
			m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.NO_CHECK;
			// The first callback issues the status and home frame requests; the second decides the
			// path once they finish.
			Request( new EventDelegate.Callback( OnRequestOrderGetPremiumStatus ), new EventDelegate.Callback( OnFinishedRequestOrderGetPremiumStatus ) );
		}
		else
		{
			m_shopInfoDialogCtrl.Begin("お知らせ", "\nメンバーシップの販売は終了しました。", TermShopDialog);
		}
	}

	void OnRequestOrderGetPremiumStatus()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestOrderGetPremiumStatus( true, true, false );
		MonoSingleton<RequestManager>.GetInstance().RequestGetHomeFrameList( true, true, true );
	}

	void OnFinishedRequestOrderGetPremiumStatus()
	{
		// With premiumStatus 0 the purchase setup starts; any other value goes straight to the
		// member card dialog.
		if( Singleton<UserStatus>.GetInstance().playerState.premiumData.premiumStatus == 0 )
		{
			m_bannerObjList = new List<GameObject>();
			// init registers this object for both purchase and verification callbacks; the banner
			// list is recreated so TermWork has a list to clear.
			m_purchaseServiceId = PurchaseService.init( this, this );
			m_requestCtrl.OrderRequest( new EventDelegate.Callback( OnRequestPurchaseGetPremium ), new EventDelegate.Callback( OnFinishedPurchaseGetPremium ), true );
		}
		else
		{
			m_premiumMemberCardDlgCtrl.Setting( this );
		}
	}

	void OnRequestPurchaseGetPremium()
	{
		Dorbetor.Log.i( "OnRequestPurchaseGetPremium" );
		// Both results return asynchronously: the pack through OnPremiumPackRequest and the stored
		// age through OnFindAgeLimitRequest.
		PurchaseService.getPremium();
		PurchaseService.getAge();
	}

	void OnFinishedPurchaseGetPremium()
	{
	}

	/// <summary>
	/// Acts only once the age dialog's localScale is zero, so calls while it is still shown are
	/// ignored. An entered birth date goes to the confirmation dialog; otherwise the purchase is
	/// treated as cancelled.
	/// </summary>
	public void OnFinishedAgeCheck()
	{
		if( m_ageCheckDialogCtrl.transform.localScale == Vector3.zero )
		{
			if( m_ageCheckDialogCtrl.isAgeSet == true )
			{
				m_ageCheckInfoDialogCtrl.Begin( m_ageCheckDialogCtrl.birthYear, m_ageCheckDialogCtrl.birthMonth );
			}
			else
			{
                OpenCancelDialog();
			}
		}
	}

	/// <summary>
	/// Same zero-scale guard as OnFinishedAgeCheck. OK sends the age to the server; CANCEL reopens
	/// age entry so the user can enter it again.
	/// </summary>
	public void OnFinishedAgeCheckInfo()
	{
		if( m_ageCheckInfoDialogCtrl.transform.localScale == Vector3.zero )
		{
			switch( m_ageCheckInfoDialogCtrl.result )
			{
			case AgeCheckInfoDialogCtrl.RESULT.OK:
				m_requestCtrl.OrderRequest( new EventDelegate.Callback( OnRequestPurchaseSetAge ), new EventDelegate.Callback( OnFinishedPurchaseSetAge ), true );
				break;
			case AgeCheckInfoDialogCtrl.RESULT.CANCEL:
				m_ageCheckDialogCtrl.gameObject.SetActive( true );
				break;
			}
		}
	}

	void OnRequestPurchaseSetAge()
	{
		Dorbetor.Log.i( "OnRequestPurchaseSetAge" );
		// Both values are sent with 1 added, so birthYear 10 and birthMonth 0 are sent as 11 and
		// 1. The answer arrives in OnUpdateAgeLimitRequest, which starts the purchase on success.
		PurchaseService.setAge( m_ageCheckDialogCtrl.birthYear+1, m_ageCheckDialogCtrl.birthMonth+1 );
	}

	void OnFinishedPurchaseSetAge()
	{
	}

	/// <summary>
	/// Only arms teardown; the work happens over the next Update frames.
	/// </summary>
	private void WorkFinish()
	{
		m_requestState = REQUEST_STATE.REQUEST;
	}
    
    /// <summary>
    /// Close callback for the error, cancel and notice dialogs; like WorkFinish it only arms
    /// teardown.
    /// </summary>
    private void TermShopDialog()
    {
        m_requestState = REQUEST_STATE.REQUEST;
    }

	/// <summary>
	/// Ends the purchase flow: refreshes the menu's stone count, runs OnFinished, deactivates this
	/// object, releases the PurchaseService registration and resets state so the next OnEnable
	/// starts clean.
	/// </summary>
	private void TermWork()
	{
		menuCommonDisp.RenewDispStoneNum();

		if( OnFinished != null )
		{
			OnFinished.Execute();
		}

		gameObject.SetActive( false );

		PurchaseService.dest( m_purchaseServiceId );
		PurchaseService.destroy();

		m_paymentResult = PaymentVerify.STATUS_CODE.NONE;
		m_requestState = REQUEST_STATE.NONE;
		m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.NO_CHECK;

		// Banner objects are destroyed, but the list keeps its now-destroyed entries until
		// OnFinishedRequestOrderGetPremiumStatus replaces it.
		if( m_bannerObjList != null )
		{
			foreach( GameObject bannerObj in m_bannerObjList )
			{
				Object.Destroy( bannerObj );
			}
		}
	}

	/// <summary>
	/// BUY opens character selection with the first shop item's price; CANCEL shows the cancel
	/// dialog; RESUME does nothing here.
	/// </summary>
	public void OnFinishedPremiumItem()
	{
		switch( m_premiumItemDlgCtrl.result )
		{
		case PremiumItemDlgCtrl.RESULT.BUY:
			m_premiumCharaSelectDlgCtrl.Setting( this, m_shopItemDataList[0].price );
			break;
		case PremiumItemDlgCtrl.RESULT.CANCEL:
			//menu親玉側を閉じる
			OpenCancelDialog();
			break;
		case PremiumItemDlgCtrl.RESULT.RESUME:
			break;
		}
	}

	/// <summary>
	/// SELECT goes to age entry when no age is known yet; otherwise the buy order is issued at
	/// once. After age entry the order is issued from OnUpdateAgeLimitRequest instead.
	/// </summary>
	public void OnFinishedCharaSelect() 
	{
		switch( m_premiumCharaSelectDlgCtrl.result )
		{
		case PremiumCharaSelectDlgCtrl.RESULT.SELECT:
			if( isAgeSet == false )
			{
				m_ageCheckDialogCtrl.gameObject.SetActive( true );
			}
			else
			{
				m_requestCtrl.OrderRequest( new EventDelegate.Callback( OnRequestPurchaseBuyPremium ), new EventDelegate.Callback( OnFinishedPurchaseBuyPremium ), true );
			}
			break;
		case PremiumCharaSelectDlgCtrl.RESULT.CANCEL:
			//menu親玉側を閉じる
			OpenCancelDialog();
			break;
		}
	}

	/// <summary>
	/// Member card path teardown: unlike TermWork it skips the stone count refresh, PurchaseService
	/// release and banner cleanup; on this path init was not called in
	/// OnFinishedRequestOrderGetPremiumStatus.
	/// </summary>
	public void OnFinishedMemberCard()
	{
		if( OnFinished != null )
		{
			OnFinished.Execute();
		}

		gameObject.SetActive( false );

		m_paymentResult = PaymentVerify.STATUS_CODE.NONE;
		m_requestState = REQUEST_STATE.NONE;
		m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.NO_CHECK;
	}

	void OnRequestPurchaseBuyPremium()
	{
		Dorbetor.Log.i( "OnRequestPurchaseBuyProduct" );
		// resultCharaId indexes premium_item_mst_list directly. The matching store product is the
		// entry whose purchase_item_data_id equals android_item_mst_id; if several match, the last
		// one wins, and if none match the stored product is null.
		PurchasePremiumItemTypeData premiumItem = m_purchasePremiumPackTypeData.premium_item_mst_list[m_premiumCharaSelectDlgCtrl.resultCharaId];
		PurchaseItemTypeData data = null;
		for( int i = 0; i < m_purchaseItemTypeDataList.Length; ++i )
		{
			if( m_purchaseItemTypeDataList[i].purchase_item_data_id != premiumItem.android_item_mst_id )
			{
				continue;
			}
			data = m_purchaseItemTypeDataList[i];
		}
		// Set before buyPremium so any non-PURCHASED transaction callback turns it into
		// CANCEL_OR_ERROR and teardown cancels the order.
		m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.CHECK_IN;
		m_buyProductData = data;
		PurchaseService.buyPremium( premiumItem.premium_item_mst_id );
	}

	void OnFinishedPurchaseBuyPremium()
	{
	}

	public void OnFinishedInfo()
	{
		// Completion dialog close: after the zero-scale guard it arms teardown.
		if( m_shopInfoDialogCtrl.transform.localScale == Vector3.zero )
		{
			Dorbetor.Log.i( "Purchase Finish." );
			WorkFinish();
		}
	}

	public void OnClickInfo()
	{
		PremiumData premiumData = Singleton<UserStatus>.GetInstance().playerState.premiumData;
		// Prefers the info page built from info_mt_html; an empty result falls back to the news
		// detail page for premiumInfoId.
		string url = WebViewWindow.CreateMtInfoURL( premiumData.info_mt_html );
		if( string.IsNullOrEmpty( url ) )
		{
			url = WebViewWindow.CreateAccessURL( "news_info/detail_single/", string.Format( "info_mst_id={0}", premiumData.premiumInfoId ) );
		}
		menuCommonDisp.WebView.OpenURL( url, false, false, "OpenWebGUIDelegate" );
	}

	public void OnClickAgreement()
	{
		string url = "https://portal.example/sp/transaction/";
		menuCommonDisp.WebView.OpenURL( url, true, false, "OpenWebGUIDelegate" );
	}

	/// <summary>
	/// Only logs; the premium pack arrives through OnPremiumPackRequest.
	/// </summary>
	public void OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST status_, PurchaseItemTypeData[] data_, int neterr_code_) 
	{
		Debug.Log("OnProductsListRequest: " + status_ + (neterr_code_>0 ? "  netstate: " + neterr_code_ : string.Empty));
	}

	/// <summary>
	/// NETERROR shows the network dialog and FAILED or NONE the common error; any status other than
	/// COMPLETED then returns without building the shop list.
	/// </summary>
	public void OnPremiumPackRequest(Purchase.PURCHASE_LIST_REQUEST status_, PurchaseItemTypeData[] purchase_item_data_, PurchasePremiumPackTypeData purchase_premium_data_, int neterr_code_) 
	{
		Debug.Log("OnPremiumPackRequest: " + status_ + (neterr_code_>0 ? "  netstate: " + neterr_code_ : string.Empty));

		switch( status_ )
		{
		case Purchase.PURCHASE_LIST_REQUEST.COMPLETED:
			break;
		case Purchase.PURCHASE_LIST_REQUEST.FAILED:
		case Purchase.PURCHASE_LIST_REQUEST.NONE:
			OpenCommonErrorDialog();
			break;
		case Purchase.PURCHASE_LIST_REQUEST.NETERROR:
			OpenNetErrorDialog();
			break;
		}

		if( status_ != Purchase.PURCHASE_LIST_REQUEST.COMPLETED )
		{
			return; 
		}
		m_purchasePremiumPackTypeData = purchase_premium_data_;
        m_purchaseItemTypeDataList = purchase_item_data_;
        PurchaseItemTypeData data = null;
		for( int i = 0; i < purchase_item_data_.Length; ++i )
		{
            // Only the product matching the pack's first premium item is kept; with several
            // matches the last one wins.
            if (purchase_item_data_[i].purchase_item_data_id != purchase_premium_data_.premium_item_mst_list[0].android_item_mst_id)
            {
				continue;
			}
			data = purchase_item_data_[i];
		}
		// The pack's image name replaces the product's asset name, so the item dialog shows the
		// pack image.
		data.unityasset = purchase_premium_data_.image_name;
		m_getItemTypeList = new List<PurchaseItemTypeData>();
		m_getItemTypeList.Add( data );
		// The shop list is built in a coroutine because PurchaseService may not be ready yet.
		StartCoroutine(shopItemDataListSetting(m_getItemTypeList.ToArray()));
	}

	/// <summary>
	/// Converts each product into a ShopItemData for the item dialog, splitting the product name
	/// and sorting its discount assets.
	/// </summary>
	void CreateShopItemList(PurchaseItemTypeData[] data_)
	{
		Dorbetor.Log.i( "CreateShopList" );
		m_shopItemDataList = new List<PremiumItemDlgCtrl.ShopItemData>();

		foreach(var itemData in data_)
		{
			PremiumItemDlgCtrl.ShopItemData shopItemData = new PremiumItemDlgCtrl.ShopItemData();
			AssetData.Asset asset = new AssetData.Asset( itemData.asset_type_id, itemData.asset_id, itemData.asset_count );
			shopItemData.asset = asset;
			shopItemData.assetName = itemData.unityasset;
			shopItemData.price = (int)itemData.price;
			// "_"[0] is the underscore character. A name "Pack_Summer" gives name "Pack" and
			// saleTime "Summer"; without an underscore saleTime is null, and parts after the
			// second are ignored.
			string[] tempstring = itemData.name.Split("_"[0]);
			shopItemData.name = tempstring[0];
			if (tempstring.Length == 1) shopItemData.saleTime = null;
			else shopItemData.saleTime = tempstring[1];
			shopItemData.bonusAsset = null;
			// The discount asset with type 1 and id 1002 sets assetAppendNum; any other becomes
			// bonusAsset, a later one replacing an earlier one.
			if( itemData.discount_assets.Length > 0 )
			{
				foreach(var bonusData in itemData.discount_assets)
				{
					AssetData.Asset bonusAsset = new AssetData.Asset( bonusData.asset_type_id, bonusData.asset_id, bonusData.asset_count );
					if( bonusAsset.assetType == 1 && bonusAsset.assetId == 1002 )
					{
						shopItemData.assetAppendNum = bonusAsset.assetNum;
					}
					else
					{
						shopItemData.bonusAsset = bonusAsset;
					}
				}
			}
			Singleton<AppLog>.GetInstance().Log("itemDataOne.purchase_campain_sale_count = " + itemData.purchase_campain_sale_count + " : itemDataOne.purchase_campain_user_sale_count = " + itemData.purchase_campain_user_sale_count, AppLog.TYPE.INFO );
			// Remaining count is sale count minus the user's count, so 5 and 2 give 3.
			shopItemData.num = itemData.purchase_campain_sale_count - itemData.purchase_campain_user_sale_count;
			m_shopItemDataList.Add(shopItemData);
		}
	}

	/// <summary>
	/// Waits one frame at a time with no time limit until PurchaseService.isReady, then builds the
	/// list and opens the item dialog.
	/// </summary>
	public IEnumerator shopItemDataListSetting(PurchaseItemTypeData[] data_)
	{
		while(PurchaseService.isReady() == false)
		{
			yield return 0;
		}
		CreateShopItemList(data_);
		m_premiumItemDlgCtrl.Setting(this, m_shopItemDataList);
	}

	/// <summary>
	/// Maps the store status to one flag and shows at most one dialog, checked in the order
	/// exception, error, deferred, cancel. PURCHASING and PURCHASED open nothing here; a completed
	/// purchase continues in OnPaymentVerify.
	/// </summary>
	public void OnPaymentTransaction(Purchase.PAYMENT_TRANSACTION status) 
	{
		Singleton<AppLog>.GetInstance().Log("OnPaymentTransaction; status(" + status + ")", AppLog.TYPE.INFO );
		bool isCancel = false;
		bool isError = false;
		bool isDeferred = false;
		bool isException = false;
		string errorStatement = string.Empty;
		switch ( status ) 
		{
		case Purchase.PAYMENT_TRANSACTION.PURCHASING:
			Singleton<AppLog>.GetInstance().Log("購入中", AppLog.TYPE.INFO );
			break;
		case Purchase.PAYMENT_TRANSACTION.PURCHASED:
			m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.SUCCESS;
			break;
		case Purchase.PAYMENT_TRANSACTION.FAILED:
		case Purchase.PAYMENT_TRANSACTION.RESTORE_FAILED:
        case Purchase.PAYMENT_TRANSACTION.NOT_FOUND:
			Singleton<AppLog>.GetInstance().Log("課金失敗", AppLog.TYPE.INFO );
			isError = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.NOT_ALLOWED:
			Singleton<AppLog>.GetInstance().Log("未許可", AppLog.TYPE.INFO );
			errorStatement = "Server.Purchase.PaymentUnAuth";
			isError = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.CANCELED:
			Singleton<AppLog>.GetInstance().Log("キャンセル", AppLog.TYPE.INFO );
			isCancel = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.DEFERRED:
			Singleton<AppLog>.GetInstance().Log("ファミリーシェア申請中", AppLog.TYPE.INFO );
			isDeferred = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.ALREADY_PURCHASING:
			errorStatement = "Server.Purchase.PaymentChecking";
			isError = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.EXCEPTION:
			isException = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.NONE:
		default:
			Singleton<AppLog>.GetInstance().Log("原因不明エラー", AppLog.TYPE.INFO );
			errorStatement = "Server.Purchase.NetworkError";
			isError = true;
			break;
		}

		// Runs for every status except PURCHASED, since only that one leaves CHECK_IN.
		if( m_paymentTransactionState == PAYMENT_TRANSACTION_STATE.CHECK_IN )
		{
			m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.CANCEL_OR_ERROR;
		}

		if( isException )
		{
			Debug.Log("!!! PURCAHSE EXCEPTION !!!");
			// errorStatement is only logged after the replacements; the dialog shown is always the
			// common error dialog.
			errorStatement = errorStatement.Replace( "<br>", "\n" );
			errorStatement = errorStatement.Replace( "[status]", status.ToString() );
			Singleton<AppLog>.GetInstance().Log(errorStatement, AppLog.TYPE.INFO );
			OpenCommonErrorDialog();
		}
		else if( isError )
		{
			errorStatement = errorStatement.Replace( "<br>", "\n" );
			errorStatement = errorStatement.Replace( "[status]", status.ToString() );
			Singleton<AppLog>.GetInstance().Log(errorStatement, AppLog.TYPE.INFO );
			OpenCommonErrorDialog();
		}
		else if( isDeferred )
		{
			OpenDeferredDialog();
		}
		else if( isCancel )
		{
			OpenCancelDialog();
		}
	}
    
    /// <summary>
    /// Forwards to OnPaymentTransaction, so both entry points behave the same.
    /// </summary>
    public void FreePaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
    {
        OnPaymentTransaction(status);
    }

	/// <summary>
	/// Stores the status in m_paymentResult. Any status except SUCCESS shows a dialog, except
	/// ALREADY, which shows none, and then returns. The INVALID dialog has a null close callback,
	/// so it does not arm teardown.
	/// </summary>
	public void OnPaymentVerify(PaymentVerify.STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon) 
	{
		Debug.Log("OnPaymentVerify: " + status + (neterr_code>0 ? "  netstate: " + neterr_code : string.Empty));
		m_paymentResult = status;

		switch( status )
		{
		case PaymentVerify.STATUS_CODE.ALREADY:
            break;
		case PaymentVerify.STATUS_CODE.INVALID:
			OpenUnityDialog();
			break;
		case PaymentVerify.STATUS_CODE.SUCCESS:
			break;
		case PaymentVerify.STATUS_CODE.SVERROR:
			OpenNetErrorDialog();
			break;
		default:
			Singleton<AppLog>.GetInstance().Log("原因不明エラー", AppLog.TYPE.INFO );
			OpenCommonErrorDialog();
			break;
		}

		if( status != PaymentVerify.STATUS_CODE.SUCCESS )
		{
			return;
		}

		Singleton<AppLog>.GetInstance().Log("SUCCESS IN", AppLog.TYPE.INFO );

		// Grants the product asset and each discount asset to the local UserStatus; with null data
		// nothing is granted but the analytics calls still run.
		if( data != null )
		{
			Dorbetor.Log.i( "found data." );
			AssetData.Asset asset = new AssetData.Asset( data.asset_type_id, data.asset_id, data.asset_count );
			Dorbetor.Log.i( "get asset data. id:" + data.asset_id );
			Singleton<UserStatus>.GetInstance().AddPlayerAsset( asset );
			Dorbetor.Log.i( "add player asset. count:" + data.asset_count );
			if( data.discount_assets != null )
			{
				foreach( PaymentDiscountData bonusData in data.discount_assets )
				{
					Dorbetor.Log.i( "found bonus asset. type:" + bonusData.asset_type_id );
					asset = new AssetData.Asset( bonusData.asset_type_id, bonusData.asset_id, bonusData.asset_count );
					Dorbetor.Log.i( "get bonus asset. id:" + bonusData.asset_id );
					Singleton<UserStatus>.GetInstance().AddPlayerAsset( asset );
					Dorbetor.Log.i( "add bonus asset. count:" + bonusData.asset_count );
				}
			}
		}

		// --- FOX通信用情報 ---
		int eventType = 6160;
		string playerID = System.Convert.ToString(Singleton<UserStatus>.GetInstance().playerBasic.publicId);
		// With null data the sku and price are sent as "0" and the amount as 0; the price is
		// truncated to an int.
		string skuCode = (data!=null ?                 
							System.Convert.ToString(data.purchase_item_data_id) :
							"0" );
		int amount = (data != null ?
							(int)data.price :
							0 );

		string sendData = (data != null ? 
							System.Convert.ToString((int)data.price) :
							"0");

		// 日本円、円で固定
		FoxPlugin.addParameter( "_sku", skuCode );
		FoxPlugin.addParameter( "_price", sendData );
		FoxPlugin.sendLtv(eventType, playerID);
		// Reported as one unit with amount equal to the truncated price.
		FoxPlugin.sendEventPurchase( "IAP", null, null, null, skuCode, (data != null ? data.name : null), amount, 1, "JPY" );
		Debug.Log( "send FOX : " + eventType + "," + playerID + "," + skuCode + "," + sendData );

		// Starts the success sequence only if none is running: with the item dialog still active
		// it is closed first, otherwise the result dialog opens directly.
		if( m_successMode == SUCCESS_MODE.NONE )
		{
			if( m_premiumItemDlgCtrl.gameObject.activeSelf )
			{
				m_successMode = SUCCESS_MODE.CLOSE_BUY_DIALOG;
			}
			else
			{
				m_successMode = SUCCESS_MODE.OPEN_RESULT_DIALOG;
			}
		}
	}

	/// <summary>
	/// Asks the item dialog to close, then Update waits for it to become inactive.
	/// </summary>
	void SuccessCloseJewelDialog()
	{
		m_premiumItemDlgCtrl.ResumeClose();
		m_successMode = SUCCESS_MODE.CLOSE_BUY_DIALOG_WAIT;
	}

	/// <summary>
	/// Resets to NONE at once so Update does not issue the request again; the result dialog opens
	/// when the refreshed status arrives.
	/// </summary>
	void SuccessOpenResultDialog()
	{
		Request( new EventDelegate.Callback( OnRequestRenewPremiumStatus ), new EventDelegate.Callback( OnFinishedRequestRenewPremiumStatus ) );	
		m_successMode = SUCCESS_MODE.NONE;
	}

	void OnRequestRenewPremiumStatus()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestOrderGetPremiumStatus( true, true, false );
	}

	void OnFinishedRequestRenewPremiumStatus()
	{
		OpenSuccessDialog();

		Singleton<AppLog>.GetInstance().Log("open result dialog.", AppLog.TYPE.INFO );
	}

	/// <summary>
	/// COMPLETED marks the age as known and issues the buy order; other statuses show an error
	/// dialog and stop.
	/// </summary>
	public void OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE status, int neterr_code)
	{
		Debug.Log("OnUpdateAgeLimitRequest: " + status + (neterr_code>0 ? "  netstate: " + neterr_code : string.Empty));

		switch( status )
		{
		case Purchase.AGE_LIMIT_UPDATE.COMPLETED:
			break;
		case Purchase.AGE_LIMIT_UPDATE.SVERROR:
		case Purchase.AGE_LIMIT_UPDATE.NETERROR:
			OpenNetErrorDialog();
			break;
		case Purchase.AGE_LIMIT_UPDATE.NONE:
		default:
			OpenCommonErrorDialog();
			break;
		}

		if( status != Purchase.AGE_LIMIT_UPDATE.COMPLETED )
		{
			return;
		}

		isAgeSet = true;

		m_requestCtrl.OrderRequest( new EventDelegate.Callback( OnRequestPurchaseBuyPremium ), new EventDelegate.Callback( OnFinishedPurchaseBuyPremium ), true );
	}

	/// <summary>
	/// FIRST clears isAgeSet, and any status not listed sets it. Error and cancel statuses open
	/// their dialogs. year and month are only logged.
	/// </summary>
	public void OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code)
	{
		Debug.Log("OnFindAgeLimitRequest: " + status + (neterr_code>0 ? "  netstate: " + neterr_code : string.Empty) );
		Debug.Log("Age data :" + year + "/" + month );
		switch( status )
		{
		case Purchase.AGE_LIMIT_REQUEST.FIRST:
			isAgeSet = false;
			break;
		case Purchase.AGE_LIMIT_REQUEST.SVERROR:
		case Purchase.AGE_LIMIT_REQUEST.NETERROR:
			OpenNetErrorDialog();
			break;
		case Purchase.AGE_LIMIT_REQUEST.NONE:
		case Purchase.AGE_LIMIT_REQUEST.FAILED:
		case Purchase.AGE_LIMIT_REQUEST.INVALID:
			OpenCommonErrorDialog();
			break;
		case Purchase.AGE_LIMIT_REQUEST.CANCEL:
			OpenCancelDialog();
			break;
		default:
			isAgeSet = true;
			break;
		}
	}

	/// <summary>
	/// Maps a refused purchase to a dialog; MESSAGE shows the title and text from the server.
	/// </summary>
	public void OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code, string title, string msg) 
	{
		Debug.Log("OnCouldBuyPaymentFailed: " + status + (neterr_code>0 ? "  netstate: " + neterr_code : string.Empty));
		switch( status )
		{
		case Purchase.COULD_BUY_PAYMENT_FAILED.AGE_LIMIT:
			OpenAgeLimitDialog();
			break;
		case Purchase.COULD_BUY_PAYMENT_FAILED.SVERROR:
		case Purchase.COULD_BUY_PAYMENT_FAILED.NETERROR:
			OpenNetErrorDialog();
			break;
		case Purchase.COULD_BUY_PAYMENT_FAILED.MESSAGE:
			OpenMessageErrorDialog(title, msg);
			break;
		case Purchase.COULD_BUY_PAYMENT_FAILED.NONE:
		default:
			OpenCommonErrorDialog();
			break;
		}
	}

	/// <summary>
	/// Only logs the status.
	/// </summary>
	public void OnGetSCTL(Purchase.SCTL_REQUEST status,string url,int neterr_code )
	{
		Debug.Log("OnGetSCTL: " + status + (neterr_code>0 ? "  netstate: " + neterr_code : string.Empty));
	}
	
	/// <summary>
	/// Picks the tier label from the refreshed premiumStatus. Values 1 to 3 have their own labels,
	/// and any other nonzero value, negatives included, gets the last label. 0 keeps the generic
	/// label and logs it.
	/// </summary>
	void OpenSuccessDialog()
	{
		string chara_name = "メンバーシップ";
		switch( Singleton<UserStatus>.GetInstance().playerState.premiumData.premiumStatus )
		{
		case 0:
			Debug.Log( "buy after premium status is 0." );
			break;
		case 1:
			chara_name = "ブロンズメンバー";
			break;
		case 2:
			chara_name = "シルバーメンバー";
			break;
		case 3:
			chara_name = "ゴールドメンバー";
			break;
		default:
			chara_name = "プラチナメンバー";
			break;
		}

        // due_date is shown as a day count in the message.
        int periodDays = m_purchasePremiumPackTypeData.due_date;
		string msg = "メンバーシップの購入が完了しました。\n\n" 
			+ chara_name + "\u3000\u3000" + periodDays + "日間" 
			+ "\n\n" 
			+ "初回分のメンバー特典が配布されました。\n(プレゼントBOXで受け取れます)";


		// Closing this dialog runs OnFinishedInfo, which arms teardown.
		m_shopInfoDialogCtrl.Begin( "購入完了", msg, OnFinishedInfo );
	}

	void OpenCancelDialog()
	{
		m_shopInfoDialogCtrl.Begin( "購入キャンセル", "購入はキャンセルされました。", TermShopDialog );
	}

    void OpenDeferredDialog()
	{
		m_shopInfoDialogCtrl.Begin( "夢石を購入", "購入の許可を待っています。\n許可されましたら再度夢石の購入をお試しください。", TermShopDialog );
	}

    void OpenProductsListDialog()
    {
        m_shopInfoDialogCtrl.Begin("購入リストの取得に失敗", "購入リストの取得に失敗しました。", TermShopDialog);
    }

    void OpenAgeLimitDialog()
    {
        m_shopInfoDialogCtrl.Begin("限度額の超過", "お客様の年齢における当月のご利用金額が\n限度額に達しているため、ご利用いただけません。\n1ヶ月あたりの限度額は13歳未満が5000円、\n20歳未満が20000円です。", TermShopDialog);
    }

	/// <summary>
	/// Uses the server text only when both title and message are non-empty; otherwise the network
	/// error dialog is shown.
	/// </summary>
	void OpenMessageErrorDialog(string title, string msg)
	{
		if( title != null && title.Length > 0 && 
			msg != null && msg.Length > 0 )
		{
			m_shopInfoDialogCtrl.Begin( title, msg, TermShopDialog );
		}
		else
		{
			OpenNetErrorDialog();
		}
	}

    void OpenNetErrorDialog()
    {
        m_shopInfoDialogCtrl.Begin("ネットワークエラー", "購入が出来ませんでした。\n電波の状態の良好なところで再度お試しください。", TermShopDialog);
    }

	void OpenCommonErrorDialog()
	{
		m_shopInfoDialogCtrl.Begin( "夢石購入に失敗", "夢石の購入に失敗しました。", TermShopDialog );
	}

	/// <summary>
	/// Null close callback: closing this dialog does not start teardown.
	/// </summary>
	void OpenUnityDialog()
	{
		m_shopInfoDialogCtrl.Begin( "UnityEditorで実行中", "UnityEditorでは課金処理はテストできません。", null );
	}

	/// <summary>
	/// The success machine runs first each frame. In CLOSE_BUY_DIALOG_WAIT the early return while
	/// the item dialog is active also postpones the teardown machine for that frame.
	/// </summary>
	void Update()
	{
		if( m_successMode != SUCCESS_MODE.NONE )
		{
			switch(m_successMode)
			{
			case SUCCESS_MODE.CLOSE_BUY_DIALOG:
				Debug.Log( m_successMode );
				SuccessCloseJewelDialog();
				break;
			case SUCCESS_MODE.CLOSE_BUY_DIALOG_WAIT:
				Debug.Log( m_successMode );
				if( m_premiumItemDlgCtrl.gameObject.activeSelf )
				{
					return;
				}
				m_successMode = SUCCESS_MODE.OPEN_RESULT_DIALOG;
				break;
			case SUCCESS_MODE.OPEN_RESULT_DIALOG:
				Debug.Log( m_successMode );
				SuccessOpenResultDialog();
				break;
			}
		}

		if( m_requestState == REQUEST_STATE.NONE )
		{
			return;
		}

		switch (m_requestState)
		{
		case REQUEST_STATE.REQUEST:
			// Player state and item list refreshes are always sent; the cancel request with
			// m_buyProductData is sent only for CHECK_IN or CANCEL_OR_ERROR.
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( true, true, false, true );
			MonoSingleton<RequestManager>.GetInstance().RequestItemList( true, true, false );
			Dorbetor.Log.i( "m_paymentTransactionState = " + m_paymentTransactionState );
			switch( m_paymentTransactionState )
			{
			case PAYMENT_TRANSACTION_STATE.CHECK_IN:
				{
					MonoSingleton<RequestManager>.GetInstance().RequestOrderCancelBuyPayment(m_buyProductData, true, true, false);
				}
				break;
            case PAYMENT_TRANSACTION_STATE.CANCEL_OR_ERROR:
                {
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderCancelBuyPayment(m_buyProductData, true, true, false);
                }
                break;
            }
			m_requestState = REQUEST_STATE.WAIT;
			break;
		case REQUEST_STATE.WAIT:
			// Polled each frame until no request is running.
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) == true )
			{
				return;
			}
			m_requestState = REQUEST_STATE.FINISH;
			break;
		case REQUEST_STATE.FINISH:
			// TermWork deactivates this object and resets m_requestState to NONE, so Update stops
			// acting.
			TermWork();
			break;
		}
	}
}
