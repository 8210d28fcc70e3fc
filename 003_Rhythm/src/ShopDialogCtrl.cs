/*
 * Runs the paid-item shop dialog. On enable it caches its child dialog controllers and registers
 * itself with PurchaseService for both callback interfaces. If the player's purchase flag is on,
 * it queues a product-list and age fetch through RequestCtrl; otherwise it shows a sales-ended
 * notice. PurchaseService callbacks fill the jewel dialog's item list, route the age check, and
 * turn transaction and verification results into info dialogs. Update advances two state fields
 * each frame: m_successMode closes the jewel dialog and then shows the success dialog, and
 * m_requestState, armed by the info-dialog close handlers, refreshes server data, cancels an
 * unfinished order and ends in TermWork.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShopDialogCtrl : MonoBehaviour, PaymentVerifyInterface, PurchaseInterface
{
	/// <summary>
	/// Records how far the current buy attempt got; Update sends an order-cancel request at
	/// teardown only when this is CHECK_IN or CANCEL_OR_ERROR.
	/// </summary>
	private enum PAYMENT_TRANSACTION_STATE
	{
		NO_CHECK,
		CHECK_IN,
		PARCHASING,
		SUCCESS,
		CANCEL_OR_ERROR
	}

	/// <summary>
	/// Teardown sequence driven by Update: REQUEST sends the refresh requests, WAIT polls
	/// RequestManager until it is idle, FINISH runs TermWork, and NONE makes Update return early.
	/// </summary>
	private enum REQUEST_STATE
	{
		NONE,
		REQUEST,
		WAIT,
		FINISH,
	}

	/// <summary>
	/// Success presentation run across frames: an open jewel dialog is closed first
	/// (CLOSE_JEWEL_DIALOG, then _WAIT), and the result dialog opens only once it has deactivated.
	/// </summary>
	private enum SUCCESS_MODE
	{
		NONE,
		CLOSE_JEWEL_DIALOG,
		CLOSE_JEWEL_DIALOG_WAIT,
		OPEN_RESULT_DIALOG,
	}

	public EventDelegate OnFinished = null;

	private RequestCtrl					m_requestCtrl			= null;
	private MenuCommonDisp				m_menuCommonDisp		= null;
	private JewelDialogCtrl				m_jewelDialogCtrl		= null;
	private AgeCheckDialog2Ctrl			m_ageCheckDialogCtrl	= null;
	private ShopInfoPanelCtrl			m_shopInfoDialogCtrl	= null;
	private AgeCheckInfoDialogCtrl		m_ageCheckInfoDialogCtrl= null;
	private GameObject					m_closeShop				= null;

	/// <summary>
	/// Handle returned by PurchaseService.init and handed back to PurchaseService.dest in TermWork.
	/// </summary>
	private int							m_purchaseServiceId		= -1;
	/// <summary>
	/// Products from the last COMPLETED list callback; OnRequestPurchaseBuyProduct indexes it with
	/// the jewel dialog's listIdx, so it must keep the same order as m_shopItemDataList.
	/// </summary>
	private List<PurchaseItemTypeData>	m_getItemTypeList		= null;
	private List<JewelDialogCtrl.ShopItemData>		m_shopItemDataList		= null;
	private PaymentVerify.STATUS_CODE	m_paymentResult			= PaymentVerify.STATUS_CODE.NONE;
	/// <summary>
	/// Kept so the order-cancel request in Update can name the product when the attempt ends in
	/// CHECK_IN or CANCEL_OR_ERROR.
	/// </summary>
	private PurchaseItemTypeData		m_buyProductData		= null;
	private List<GameObject>			m_bannerObjList			= null;
	private SUCCESS_MODE				m_successMode			= SUCCESS_MODE.NONE;
	private PAYMENT_TRANSACTION_STATE	m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.NO_CHECK;
	private REQUEST_STATE				m_requestState			= REQUEST_STATE.NONE;

	/// <summary>
	/// Static, so a confirmed age persists across openings and instances; the age callbacks set it
	/// and OnFinishedJewel reads it.
	/// </summary>
	private static bool					isAgeSet				= false;

	/// <summary>
	/// The null checks let a re-enable reuse cached components, while the banner list and the
	/// PurchaseService registration are redone on every enable.
	/// </summary>
	private void OnEnable()
	{
		if( m_menuCommonDisp == null )
		{
			m_menuCommonDisp = transform.parent.GetSafeComponent<MenuCommonDisp>();
		}

		if( m_requestCtrl == null )
		{
			m_requestCtrl = transform.SafeFind( "RequestCtrl" ).GetSafeComponent<RequestCtrl>();
		}

		if( m_jewelDialogCtrl == null ) {
			m_jewelDialogCtrl = transform.SafeFind( "JewelDialogBase" ).GetSafeComponent<JewelDialogCtrl>();
		}

		if( m_ageCheckDialogCtrl == null ) {
			m_ageCheckDialogCtrl = transform.SafeFind( "AgeCheckDialog2Base" ).GetSafeComponent<AgeCheckDialog2Ctrl>();
		}

		if( m_shopInfoDialogCtrl == null ) {
			m_shopInfoDialogCtrl = transform.SafeFind( "ShopInfoPanel/ShopInfoDialogBase" ).GetSafeComponent<ShopInfoPanelCtrl>();
		}

		if( m_ageCheckInfoDialogCtrl == null ) {
			m_ageCheckInfoDialogCtrl = transform.SafeFind( "AgeCheckInfoDialogBase" ).GetSafeComponent<AgeCheckInfoDialogCtrl>();
		}

		m_bannerObjList = new List<GameObject>();

		m_purchaseServiceId = PurchaseService.init( this, this );

		if( Singleton<UserStatus>.GetInstance().playerBasic.purchaseStatusFlg )	// 購入フラグがオンの場合のみ起動する
		{
			m_requestCtrl.OrderRequest( OnRequestPurchaseGetProductsList, OnFinishedPurchaseGetProductsList, true );

			// Cleared here so a success sequence or transaction state left from an earlier opening
			// does not carry into this one.
			m_successMode = SUCCESS_MODE.NONE;
			m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.NO_CHECK;
		}
		else
		{
			// With purchases off, closing this notice goes through TermShopDialog to the normal
			// teardown in Update.
			m_shopInfoDialogCtrl.Begin(
				"お知らせ",
				"\n夢石の販売は終了しました。",
				TermShopDialog
			);
		}
	}

	private void OnRequestPurchaseGetProductsList()
	{
		Dorbetor.Log.i( "OnRequestPurchaseGetProductsList" );
		// Both results arrive later, in OnProductsListRequest and OnFindAgeLimitRequest, not when
		// these calls return.
		PurchaseService.getProductsList();
		PurchaseService.getAge();
	}

	private void OnFinishedPurchaseGetProductsList()
	{
		// 終了したら
	}

	public void OnFinishedAgeCheck() 
	{
		// Acts only after the age dialog's close tween has shrunk it to zero; a set birth date
		// goes to the confirmation dialog, otherwise the purchase is treated as cancelled.
		if( m_ageCheckDialogCtrl.transform.localScale == Vector3.zero )
		{
			if (m_ageCheckDialogCtrl.isAgeSet) {
				m_ageCheckInfoDialogCtrl.Begin (m_ageCheckDialogCtrl.birthYear, m_ageCheckDialogCtrl.birthMonth);
			} else {
				OpenCancelDialog ();
			}
		}
	}

	public void OnFinishedAgeCheckInfo()
	{
		if( m_ageCheckInfoDialogCtrl.transform.localScale == Vector3.zero ) {
			// OK sends the age to the server; CANCEL reopens the age input dialog so the date can
			// be entered again.
			switch( m_ageCheckInfoDialogCtrl.result ) {
			case AgeCheckInfoDialogCtrl.RESULT.OK:
				m_requestCtrl.OrderRequest (OnRequestPurchaseSetAge, OnFinishedPurchaseSetAge, true);
				break;
			case AgeCheckInfoDialogCtrl.RESULT.CANCEL:
				m_ageCheckDialogCtrl.gameObject.SetActive (true);
				break;
			}
		}
	}

	private void OnRequestPurchaseSetAge()
	{
		Dorbetor.Log.i( "OnRequestPurchaseSetAge" );

		// Both values are sent one higher than the age dialog holds them; for example, a
		// birthMonth of 3 is sent as 4.
		PurchaseService.setAge (m_ageCheckDialogCtrl.birthYear + 1, m_ageCheckDialogCtrl.birthMonth + 1);
	}

	private void OnFinishedPurchaseSetAge()
	{
	}

	private void WorkFinish()
	{
		// This only arms the teardown; the requests and TermWork run on the following Update
		// frames.
		m_requestState = REQUEST_STATE.REQUEST;
	}

	private void TermShopDialog()
	{
		m_requestState = REQUEST_STATE.REQUEST;
	}

	/// <summary>
	/// Refreshes the shown stone count, fires OnFinished, hides this object, releases
	/// PurchaseService and resets state so the next OnEnable starts clean; setting m_requestState
	/// to NONE stops Update from running this again.
	/// </summary>
	private void TermWork()
	{
		m_menuCommonDisp.RenewDispStoneNum();
		if( OnFinished != null )
		{
			OnFinished.Execute();
		}
	
		gameObject.SetActive(false);

		PurchaseService.dest( m_purchaseServiceId );
		PurchaseService.destroy();

		m_paymentResult = PaymentVerify.STATUS_CODE.NONE;

		m_requestState = REQUEST_STATE.NONE;
		m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.NO_CHECK;

		// Only the clones recorded in m_bannerObjList are destroyed, so the BannerBase template
		// survives for the next opening.
		foreach( GameObject bannerObj in m_bannerObjList )
		{
			Destroy( bannerObj );
		}
	}

	public void OnFinishedJewel()
	{
		// BUY asks for the age first unless isAgeSet is already true. After a successful age
		// update the list is re-sent to the jewel dialog, and the user must press buy again.
		// RESUME does nothing.
		switch( m_jewelDialogCtrl.result )
		{
		case JewelDialogCtrl.RESULT.BUY:
			if( !isAgeSet ) {
				m_ageCheckDialogCtrl.gameObject.SetActive (true);
			} else {
				m_requestCtrl.OrderRequest( OnRequestPurchaseBuyProduct, OnFinishedPurchaseBuyProduct, true );
			}
			break;
		case JewelDialogCtrl.RESULT.CANCEL:
			OpenCancelDialog();
			break;
		case JewelDialogCtrl.RESULT.RESUME:
			break;
		}
	}

	private void OnRequestPurchaseBuyProduct()
	{
		Dorbetor.Log.i( "OnRequestPurchaseBuyProduct" );
		int listIdx = m_jewelDialogCtrl.listIdx;
		// listIdx must be a valid index into m_getItemTypeList, which exists only after a
		// COMPLETED list callback.
		PurchaseItemTypeData purchaseItemData = m_getItemTypeList[listIdx];

		// Set before buyProduct, so any transaction status other than PURCHASED moves it to
		// CANCEL_OR_ERROR and teardown then cancels the order.
		m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.CHECK_IN;
		m_buyProductData = purchaseItemData;

		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			PurchaseService.buyProduct( purchaseItemData.purchase_item_data_id );
		}
		else if( Application.platform == RuntimePlatform.Android )
		{
			PurchaseService.buyProduct( purchaseItemData.purchase_item_data_id );
		}
		else
		{
			PurchaseService.buyProduct( purchaseItemData.purchase_item_data_id );
		}
	}

	private void OnFinishedPurchaseBuyProduct()
	{
		// 終了したら
	}

	public void OnFinishedInfo()
	{
		// Runs only once the info dialog has shrunk fully; it leads to teardown through
		// WorkFinish.
		if( m_shopInfoDialogCtrl.transform.localScale == Vector3.zero )
		{
			Dorbetor.Log.i("Purchase Finish.");
			WorkFinish();
		}
	}
	
	// 商品一覧購入リクエストの処理結果コールバック
	public void OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST status_, PurchaseItemTypeData[] data_, int neterr_code_)
	{
		Debug.Log("OnProductsListRequest: " + status_
			+ ((neterr_code_ > 0) ? ("  netstate: " + neterr_code_) : string.Empty)
			);
		// Each error status opens a dialog whose close leads to teardown; only COMPLETED goes on
		// to build the list.
		switch (status_)
		{
		case Purchase.PURCHASE_LIST_REQUEST.COMPLETED:
			// 成功
			break;
		case Purchase.PURCHASE_LIST_REQUEST.NETERROR:
			OpenNetErrorDialog();
			break;
		case Purchase.PURCHASE_LIST_REQUEST.NONE:
		case Purchase.PURCHASE_LIST_REQUEST.FAILED:
			OpenCommonErrorDialog();
			break;
		}

		if( status_ != Purchase.PURCHASE_LIST_REQUEST.COMPLETED )
		{
			return;
		}

		// A fresh list in data_ order, so its indexes line up with the item list built from it.
		m_getItemTypeList = new List<PurchaseItemTypeData>();
		for( int i = 0; i < data_.Length; i++ )
		{
			m_getItemTypeList.Add( data_[i] );
		}

		StartCoroutine( shopItemDataListSetting( m_getItemTypeList.ToArray() ) );
	}

	public IEnumerator shopItemDataListSetting(PurchaseItemTypeData[] data_)
	{
		// Polls once per frame until PurchaseService reports ready, then builds the item data and
		// hands it to the jewel dialog.
		while( PurchaseService.isReady() == false )
		{
			yield return 0;
		}

		CreateShopList( data_ );
		m_jewelDialogCtrl.Setting( this, m_shopItemDataList );
	}

	// プレミアムパック一覧購入リクエストの処理結果コールバック
	public void OnPremiumPackRequest(Purchase.PURCHASE_LIST_REQUEST status_, PurchaseItemTypeData[] purchase_item_data_, PurchasePremiumPackTypeData purchase_premium_data_, int neterr_code_)
	{
		Debug.Log("OnPremiumPackRequest: " + status_
			+ ((neterr_code_ > 0) ? ("  netstate: " + neterr_code_) : string.Empty)
			);
	}

	public void CreateBannerList()
	{
		// Builds banners only while the list is empty, so a second call in the same opening adds
		// nothing. Each purchaseCommercialList entry is a Hashtable whose "img" URL is loaded into
		// a BannerBase clone. With no entries, the NoneLabel is shown instead.
		if( m_bannerObjList.Count == 0 )
		{
			// nullで来ている場合がある模様
			if( ( Singleton<UserStatus>.GetInstance().purchaseCommercialList != null ) && ( Singleton<UserStatus>.GetInstance().purchaseCommercialList.Count > 0 ) )
			{
				GameObject bannerObjBase = transform.SafeFind( "JewelDialogBase/CampaignBase/BannerListPanel/BannerBase" ).gameObject;
				transform.SafeFind( "JewelDialogBase/CampaignBase/CampaignUIBase/NoneLabel" ).gameObject.SetActive( false );

				for( int i = 0; i < Singleton<UserStatus>.GetInstance().purchaseCommercialList.Count; i++ )
				{
					GameObject bannerObj = Instantiate( bannerObjBase ) as GameObject;

					bannerObj.transform.parent = bannerObjBase.transform.parent;
					// Stacks banners 106 units apart, starting at y 58: entry 0 sits at 58, entry
					// 1 at -48 and entry 2 at -154.
					bannerObj.transform.localPosition = new Vector3( 0f, 58f - i * 106f, 0f );
					bannerObj.transform.localScale = Vector3.one;

					UITexture texture = bannerObj.transform.SafeFind("BannerTex").GetSafeComponent<UITexture>();
					Hashtable hashtable = (Hashtable) Singleton<UserStatus>.GetInstance().purchaseCommercialList[ i ];
					string url = (string) hashtable[ "img" ];
					new TextureAssetCallBack( ref texture, url );

					m_bannerObjList.Add( bannerObj );
					bannerObj.SetActive( true );
				}
			}
			else
			{
				GameObject bannerObjBase = transform.SafeFind( "JewelDialogBase/CampaignBase/BannerListPanel/BannerBase" ).gameObject;
				transform.SafeFind( "JewelDialogBase/CampaignBase/CampaignUIBase/NoneLabel" ).gameObject.SetActive( true );
			}
		}
	}

	private void CreateShopList(PurchaseItemTypeData[] data_)
	{
		// Produces one ShopItemData per product, in input order, so the jewel dialog's listIdx
		// maps back to m_getItemTypeList.
		Dorbetor.Log.i("CreateShopList");
		// ここから生成処理
		m_shopItemDataList = new List<JewelDialogCtrl.ShopItemData>();
		// datを詰めていくよ
		foreach (PurchaseItemTypeData itemDataOne in data_)
		{
			// 一つ一つのデータ分回しながら、ダイアログ用に値を詰めていく

			JewelDialogCtrl.ShopItemData shopItemData = new JewelDialogCtrl.ShopItemData();

			AssetData.Asset asset = new AssetData.Asset(itemDataOne.asset_type_id, itemDataOne.asset_id, itemDataOne.asset_count);

			shopItemData.asset = asset;
			shopItemData.assetName = itemDataOne.unityasset;
			shopItemData.price = (int)itemDataOne.price;

			// Splits the product name on underscores; "Pack_Weekend" gives name "Pack" and
			// saleTime "Weekend", a name without one leaves saleTime null, and parts after the
			// second are dropped.
			string[] names = itemDataOne.name.Split( "_"[ 0 ] );
			shopItemData.name = names[ 0 ];

			if( names.Length == 1 )
			{
				shopItemData.saleTime = null;
			}
			else
			{
				shopItemData.saleTime = names[ 1 ];
			}

			shopItemData.bonusAsset = null;
			// Discounts with assetType 1 and assetId 1002 go to assetAppendNum; any other discount
			// goes to bonusAsset, and when there are several, the last one wins.
			if( itemDataOne.discount_assets.Length > 0 )
			{
				foreach( PurchaseDiscountTypeData discountData in itemDataOne.discount_assets )
				{
					AssetData.Asset discountAsset = new AssetData.Asset( discountData.asset_type_id, discountData.asset_id, discountData.asset_count );
					if( ( discountAsset.assetType == 1 ) && ( discountAsset.assetId == 1002 ) )
					{
						//ボーナスオソロポイント
						shopItemData.assetAppendNum = discountAsset.assetNum;
					}
					else
					{
						shopItemData.bonusAsset = discountAsset;
					}
				}
			}

			// These two counts feed num below; for example, 100 and 30 give num 70.
			Singleton<AppLog>.GetInstance().Log("itemDataOne.purchase_campain_sale_count = " + itemDataOne.purchase_campain_sale_count +" : itemDataOne.purchase_campain_user_sale_count = " + itemDataOne.purchase_campain_user_sale_count, AppLog.TYPE.INFO);
			// 反対にしてあるから注意
			shopItemData.num = itemDataOne.purchase_campain_sale_count - itemDataOne.purchase_campain_user_sale_count;

			m_shopItemDataList.Add(shopItemData);
		}
	}

	// 課金処理 状態通知コールバック
	public void OnPaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
	{
		// Each status sets at most one of the four flags. PURCHASING and PURCHASED set none, so
		// neither opens a dialog here.
		Singleton<AppLog>.GetInstance().Log("OnPaymentTransaction; status(" + status + ")", AppLog.TYPE.INFO);
		bool cancelFlg		= false;
		bool errorFlg		= false;
		bool deferredFlg	= false;	// ファミリーシェア
		bool exceptionFlg	= false;

		string errorMessage = string.Empty;
		switch (status)
		{
		case Purchase.PAYMENT_TRANSACTION.PURCHASING:		// 購入手続き中。
			Singleton<AppLog>.GetInstance().Log("購入中", AppLog.TYPE.INFO);
			break;
		case Purchase.PAYMENT_TRANSACTION.PURCHASED:		// 購入成立。
			m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.SUCCESS;

			// 成功時は別の場所で処理しているのでここでは何もしない
			break;
		case Purchase.PAYMENT_TRANSACTION.EXCEPTION:
			exceptionFlg = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.FAILED:			// Apple/Google社に問い合わせたが失敗した
		case Purchase.PAYMENT_TRANSACTION.RESTORE_FAILED:	// 以前の購入の復元有りと言われて問い合わせたが失敗した
		case Purchase.PAYMENT_TRANSACTION.NOT_FOUND:		// itunesにていダメだったとき
			Singleton<AppLog>.GetInstance().Log("課金失敗", AppLog.TYPE.INFO);
			errorFlg = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.NOT_ALLOWED:		// ダイアログ上で許可しなかった（AndroidのcancelRestore（意味は不明）、及び「アプリ内課金」で「アプリ毎の購入」を許可しなかった場合も含む）
			Singleton<AppLog>.GetInstance().Log("未許可", AppLog.TYPE.INFO);
			errorMessage = "Server.Purchase.PaymentUnAuth";
			errorFlg = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.CANCELED:			// ダイアログ上でキャンセルした
			Singleton<AppLog>.GetInstance().Log("キャンセル", AppLog.TYPE.INFO);
			cancelFlg = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.ALREADY_PURCHASING:// 購入済み
			errorMessage = "Server.Purchase.PaymentChecking";
			errorFlg = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.DEFERRED:			// ファミリーシェア申請中
			Singleton<AppLog>.GetInstance().Log("ファミリーシェア申請中", AppLog.TYPE.INFO);
			deferredFlg = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.NONE:
		default:
			Singleton<AppLog>.GetInstance().Log("原因不明エラー", AppLog.TYPE.INFO);
			errorMessage = "Server.Purchase.NetworkError";
			errorFlg = true;
			break;
		}

		// Any status other than PURCHASED, including PURCHASING, moves an attempt still in
		// CHECK_IN to CANCEL_OR_ERROR.
		if (m_paymentTransactionState == PAYMENT_TRANSACTION_STATE.CHECK_IN)
		{
			m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.CANCEL_OR_ERROR;
		}

		// The flags are checked in priority order (exception, error, deferred, cancel), so at most
		// one dialog opens. The prepared message is only logged, and the dialog shown is the
		// generic failure one.
		if (exceptionFlg)
		{
			Debug.Log("!!! PURCAHSE EXCEPTION !!!");
			errorMessage = errorMessage.Replace("<br>", "\n");
			errorMessage = errorMessage.Replace("[status]", status.ToString());
			Singleton<AppLog>.GetInstance().Log(errorMessage, AppLog.TYPE.INFO);
			OpenCommonErrorDialog();
		}
		else if (errorFlg)
		{
			errorMessage =  errorMessage.Replace("<br>", "\n");
			errorMessage =  errorMessage.Replace("[status]", status.ToString());
			Singleton<AppLog>.GetInstance().Log( errorMessage, AppLog.TYPE.INFO);
			OpenCommonErrorDialog();
		}
		else if (deferredFlg)
		{
			OpenDeferredDialog();
		}
		else if (cancelFlg)
		{
			OpenCancelDialog();
		}

	}

	public void FreePaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
	{
	}

	// 課金処理 結果コールバック
	public void OnPaymentVerify(PaymentVerify.STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon)
	{
		Debug.Log("OnPaymentVerify: " + status
			+ ((neterr_code > 0) ? ("  netstate: " + neterr_code) : string.Empty)
			);
		// Kept until TermWork resets it to NONE.
		m_paymentResult = status;
		// SUCCESS and ALREADY open no dialog here, but only SUCCESS goes on to grant assets and
		// report the purchase.
		switch (status)
		{
		case PaymentVerify.STATUS_CODE.SUCCESS:
			break;
		case PaymentVerify.STATUS_CODE.SVERROR:
			OpenNetErrorDialog();
			break;
		case PaymentVerify.STATUS_CODE.ALREADY:
			break;
		case PaymentVerify.STATUS_CODE.INVALID:
			OpenUnityDialog();
			break;
		case PaymentVerify.STATUS_CODE.NONE:
		default:
			Singleton<AppLog>.GetInstance().Log("原因不明エラー", AppLog.TYPE.INFO);
			OpenCommonErrorDialog();
			break;
		}
		
		if( status != PaymentVerify.STATUS_CODE.SUCCESS )
		{
			// success以外ならが終了
			return;
		}

		Singleton<AppLog>.GetInstance().Log("SUCCESS IN", AppLog.TYPE.INFO);
		// 支払い認証終了
		if( data != null )
		{
			Dorbetor.Log.i( "found data." );
			AssetData.Asset asset = new AssetData.Asset( data.asset_type_id, data.asset_id, data.asset_count );
			Dorbetor.Log.i( "get asset data. id:" + data.asset_id );
			Singleton<UserStatus>.GetInstance().AddPlayerAsset( asset );
			Dorbetor.Log.i( "add player asset. count:" + data.asset_count );

			if( data.discount_assets != null )
			{
				// 割引品、ボーナス品を先にぶち込んどく
				foreach( PaymentDiscountData discountAsset in data.discount_assets )
				{
					Dorbetor.Log.i( "found bonus asset. type:" + discountAsset.asset_type_id );
					asset = new AssetData.Asset( discountAsset.asset_type_id, discountAsset.asset_id, discountAsset.asset_count );
					Dorbetor.Log.i( "get bonus asset. id:" + discountAsset.asset_id );
					Singleton<UserStatus>.GetInstance().AddPlayerAsset( asset );
					Dorbetor.Log.i( "add bonus asset. count:" + discountAsset.asset_count );
				}
			}
		}

		// fox plugin送信
		// 項目
		int purchaseApiNum = 6160;
		string sku;
		string price;
		int priceNum;
		// Without data, sku and price are reported as "0" and the item name as empty.
		if( data != null )
		{
			sku = data.purchase_item_data_id.ToString( );
			priceNum = (int)data.price;
			price = priceNum.ToString();
		}
		else
		{
			sku = "0";
			priceNum = 0;
			price = "0";
		}

		// 送信
		FoxPlugin.addParameter( "_sku", sku );
		FoxPlugin.addParameter( "_price", price );
		string id = Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString( );
		FoxPlugin.sendLtv( purchaseApiNum, id );
		FoxPlugin.sendEventPurchase(
			"IAP",
			null,		//transactionId,
			null,		//receipt,
			null,		//signedDataJson,
			sku,
			( data != null ) ? data.name : string.Empty,
			priceNum,
			1,
			"JPY"
		);
		Debug.Log("send FOX : " + purchaseApiNum + "," + id + "," + sku + "," + price);
		// 後は結果表示~

		if( m_successMode == SUCCESS_MODE.NONE )
		{
			if( m_jewelDialogCtrl.gameObject.activeSelf )
			{
				m_successMode = SUCCESS_MODE.CLOSE_JEWEL_DIALOG;
			}
			else
			{
				m_successMode = SUCCESS_MODE.OPEN_RESULT_DIALOG;
			}
		}	
	}

	private void SuccessCloseJewelDialog()
	{
		// ResumeClose only starts the close; the WAIT state polls activeSelf until it finishes.
		m_jewelDialogCtrl.ResumeClose();

		m_successMode = SUCCESS_MODE.CLOSE_JEWEL_DIALOG_WAIT;
	}

	private void SuccessOpenResultDialog()
	{
		OpenSuccessDialog();

		Singleton<AppLog>.GetInstance().Log("open result dialog.", AppLog.TYPE.INFO);
		// Back to NONE so the success dialog opens only once per verification.
		m_successMode = SUCCESS_MODE.NONE;
	}

	// 年齢制限設定コールバック
	public void OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE status, int neterr_code)
	{
		Debug.Log( "OnUpdateAgeLimitRequest: " + status
			+ ((neterr_code > 0) ? ("  netstate: " + neterr_code) : string.Empty)
			);
		// Every status other than COMPLETED opens a dialog and returns; COMPLETED marks the age as
		// set and re-sends the item list to the jewel dialog.
		switch( status )
		{
		case Purchase.AGE_LIMIT_UPDATE.COMPLETED:
			// 成功
			break;
		case Purchase.AGE_LIMIT_UPDATE.SVERROR:
		case Purchase.AGE_LIMIT_UPDATE.NETERROR:
			OpenNetErrorDialog( );
			break;
		default:
		case Purchase.AGE_LIMIT_UPDATE.NONE:
			OpenCommonErrorDialog( );
			break;
		}

		if( status != Purchase.AGE_LIMIT_UPDATE.COMPLETED )
		{
			return;
		}

		isAgeSet = true;
		m_jewelDialogCtrl.Setting( this, m_shopItemDataList );

	}

	// 年齢制限確認結果取得
	public void OnFindAgeLimitRequest( Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code )
	{
		Debug.Log( "OnFindAgeLimitRequest: " + status
			+ ((neterr_code > 0) ? ("  netstate: " + neterr_code) : string.Empty)
			);

		Debug.Log( "Age data :" + year + "/" + month );

		// FIRST means no age is stored yet, so buying shows the age dialog; any status not listed
		// counts as age set. Error and CANCEL statuses open a dialog and leave isAgeSet unchanged.
		switch( status )
		{
		case Purchase.AGE_LIMIT_REQUEST.FIRST:
			isAgeSet = false;
			break;
		case Purchase.AGE_LIMIT_REQUEST.SVERROR:
		case Purchase.AGE_LIMIT_REQUEST.NETERROR:
			OpenNetErrorDialog( );
			break;
		case Purchase.AGE_LIMIT_REQUEST.NONE:
		case Purchase.AGE_LIMIT_REQUEST.FAILED:
		case Purchase.AGE_LIMIT_REQUEST.INVALID:
			OpenCommonErrorDialog( );
			break;
		case Purchase.AGE_LIMIT_REQUEST.CANCEL:
			OpenCancelDialog( );
			break;
		default:
			isAgeSet = true;
			break;
		}
	}

	// 購入可能確認時にエラーの場合のコールバック
	public void OnCouldBuyPaymentFailed( Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code, string title, string msg )
	{
		Debug.Log( "OnCouldBuyPaymentFailed: " + status
			+ ((neterr_code > 0) ? ("  netstate: " + neterr_code) : string.Empty)
			);

		// AGE_LIMIT shows the monthly-limit notice and MESSAGE shows the server's own title and
		// text; every dialog here closes into TermShopDialog.
		switch( status )
		{
		case Purchase.COULD_BUY_PAYMENT_FAILED.AGE_LIMIT:
			OpenAgeLimitDialog( );
			break;
		case Purchase.COULD_BUY_PAYMENT_FAILED.MESSAGE:
			OpenMessageErrorDialog( title, msg );
			break;
		case Purchase.COULD_BUY_PAYMENT_FAILED.SVERROR:
		case Purchase.COULD_BUY_PAYMENT_FAILED.NETERROR:
			OpenNetErrorDialog( );
			break;
		default:
		case Purchase.COULD_BUY_PAYMENT_FAILED.NONE:
			OpenCommonErrorDialog( );
			break;

		}
	}

	// 購入確認時に超過判定が出た場合
	public void OnGetSCTL(Purchase.SCTL_REQUEST status, string url, int neterr_code)
	{
		Debug.Log( "OnGetSCTL: " + status
			+ ((neterr_code > 0) ? ("  netstate: " + neterr_code) : string.Empty)
			);
	}

	private void OpenSuccessDialog()
	{
		m_shopInfoDialogCtrl.Begin(
			"夢石を購入",
			"夢石の購入が完了しました。",
			OnFinishedInfo
			);
	}

	private void OpenCancelDialog()
	{
		m_shopInfoDialogCtrl.Begin(
			"購入キャンセル",
			"購入はキャンセルされました。",
			TermShopDialog
		);
	}

	private void OpenDeferredDialog()
	{
		m_shopInfoDialogCtrl.Begin(
			"夢石を購入",
			"購入の許可を待っています。\n許可されましたら再度夢石の購入をお試しください。",
			TermShopDialog
		);
	}

	private void OpenProductsListDialog()
	{
		m_shopInfoDialogCtrl.Begin(
			"購入リストの取得に失敗",
			"購入リストの取得に失敗しました。",
			TermShopDialog
		);
	}

	private void OpenAgeLimitDialog()
	{
		m_shopInfoDialogCtrl.Begin(
			"限度額の超過",
			"お客様の年齢における当月のご利用金額が\n限度額に達しているため、ご利用いただけません。\n1ヶ月あたりの限度額は13歳未満が5000円、\n20歳未満が20000円です。",
			TermShopDialog
		);
	}

	private void OpenMessageErrorDialog(string title, string msg)
	{
		// Needs both title and message to be non-null and non-empty; otherwise it falls back to
		// the network error dialog.
		if( title != null && title.Length > 0 && msg != null && msg.Length > 0 )
		{
			m_shopInfoDialogCtrl.Begin(
				title,
				msg,
				TermShopDialog
			);
		}
		else
		{
			OpenNetErrorDialog();
		}
	}

	private void OpenNetErrorDialog()
	{
		m_shopInfoDialogCtrl.Begin(
			"ネットワークエラー",
			"購入が出来ませんでした。\n電波の状態の良好なところで再度お試しください。",
			TermShopDialog
		);
	}
	
	private void OpenCommonErrorDialog()
	{
		m_shopInfoDialogCtrl.Begin(
			"夢石購入に失敗",
			"夢石の購入に失敗しました。",
			TermShopDialog
		);
	}

	private void OpenUnityDialog()
	{
		// Passes a null callback, so closing this dialog does not start the teardown.
		m_shopInfoDialogCtrl.Begin(
			"UnityEditorで実行中",
			"UnityEditorでは課金処理はテストできません。",
			null
		);
	}

	private void Update()
	{
		// Runs the success sequence first. A return inside it, while waiting for the jewel dialog,
		// also skips the request sequence for that frame.
		switch( m_successMode )
		{
		case SUCCESS_MODE.NONE:
			break;
		case SUCCESS_MODE.CLOSE_JEWEL_DIALOG:
			Debug.Log( m_successMode );
			SuccessCloseJewelDialog();
			break;
		case SUCCESS_MODE.CLOSE_JEWEL_DIALOG_WAIT:
			Debug.Log( m_successMode );
			if( m_jewelDialogCtrl.gameObject.activeSelf )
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

		switch( m_requestState )
		{
		case REQUEST_STATE.NONE:
			return;	// なんもなく終わらせてあげるよ
		case REQUEST_STATE.REQUEST:
			// Refreshes player state and the item list from the server after the shop session.
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( true, true );
			MonoSingleton<RequestManager>.GetInstance().RequestItemList( true, true, false );
			Dorbetor.Log.i( "m_paymentTransactionState = " + m_paymentTransactionState );

			// Only attempts that started but did not succeed send an order cancel; NO_CHECK and
			// SUCCESS skip it.
			switch( m_paymentTransactionState )
			{
			case PAYMENT_TRANSACTION_STATE.CHECK_IN:
			case PAYMENT_TRANSACTION_STATE.CANCEL_OR_ERROR:
				MonoSingleton<RequestManager>.GetInstance().RequestOrderCancelBuyPayment( m_buyProductData );
				break;
			}
			m_requestState = REQUEST_STATE.WAIT;
			break;
		case REQUEST_STATE.WAIT:
			// Moves on only once RequestManager is idle; TermWork then runs on the next frame.
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() )
			{
				return;
			}

			m_requestState = REQUEST_STATE.FINISH;
			break;
		case REQUEST_STATE.FINISH:
			TermWork();
			break;
		}
	}
}
