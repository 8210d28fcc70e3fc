/*
 * Builds the gacha result screen from a draw result. Init shows one large thumbnail for a single
 * card, or a grid of ten medium slots for more. It writes the acquisition label and updates the
 * main gacha controller's gacha ID, button ID and draw counts for the next-draw panel. The merge,
 * sell, casting, gacha-top and home buttons go through the common menu, with a warning dialog when
 * no drawn card is left outside the present box. Thumbnail taps open a card detail view, and each
 * enable refetches badge state in a coroutine that OnDisable stops.
 */
#region namespace
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#endregion


/// <summary>
/// Gacha result GUIを制御
/// </summary>
public class GachaResultBaseV2
	: GachaBase
	, CardThumbnailInterface
{
	#region define
	private const float	RESULT_SINGLE_SCALE		= 0.65f;
	private const float	RESULT_SINGLE_START_X	= 380f;
	private const float	RESULT_SINGLE_START_Y	= -240f;

	private const float	RESULT_LIST_START_X		= 90f;
	private const float	RESULT_LIST_START_Y		= -120f;
	private const float	RESULT_LIST_BETWEEN_W	= 140f;
	/// <summary>
	/// Negative, so each new grid row sits lower than the one before.
	/// </summary>
	private const float	RESULT_LIST_BETWEEN_H	= -220f;

	private const int RESULT_LIST_LENGTH		= 5;
	#endregion
	#region variable
	public GachaMainController controller;
	public GameObject CardDetailDispPrefab;

	public CardThumbnail PrefabCardThumbnailL;	// ガチャのリザルト１
	public CardThumbnail PrefabCardThumbnailM;	// ガチャのリザルト10
	public Transform TransResultSingle;
	public Transform TransResultList;

	public Transform TransResultSingleLevelMax;

	// multi gacha
	public UILabel labelInfomation;
	public GachaNextInfo gachaNextInfo;
	public UISprite gachaNextInfoBG;
	public Transform nextInfoTransform;

	/// <summary>
	/// Kept from Init so the merge and sell buttons can collect card IDs from the last draw.
	/// </summary>
	private OrderData.GachaResultData mResultData;

	/// <summary>
	/// Thumbnails made by the previous Init; they are destroyed at the start of the next one so
	/// repeated results don't pile up objects.
	/// </summary>
	List<GameObject> mResultCardList;

	#endregion
	#region function
	public GachaResultBaseV2 ()
	{
	}


	/// <summary>
	/// Prefix for the merge and sell warnings; each caller appends the action that cannot be done.
	/// </summary>
	static private readonly string[] DialogMasssageTemplate = {
		"獲得したキャストが全て\nプレゼントＢＯＸに送られたため\n",
	};
	void Awake ()
	{
		// Fixed spot for the next-draw panel, set in Awake so it is placed before the first Init.
		nextInfoTransform.localPosition = new Vector3(330f, 235f, 0);
	}
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Expects getBox to hold at least one entry, because the single-card branch reads getBox[0]
	/// without a count check.
	/// </summary>
	public void Init( OrderData.GachaResultData _resultData, GachaData _gachaData, int _buttonID )
	{
		mGachaData		= _gachaData;
		mResultData		= _resultData;
		// Defaults to the number of cards received; the Friend tab branch below may overwrite it.
		kDrawCount		= _resultData.getBox.Count;

		// All three containers are hidden first and only the branch taken shows its own; the
		// level-max marker stays hidden unless a single normal card is already at max level.
		this.TransResultSingle.gameObject.SetActive( false );
		this.TransResultSingleLevelMax.gameObject.SetActive( false );
		this.TransResultList.gameObject.SetActive( false );

		if( mResultCardList != null ) {
			foreach( var _Card in mResultCardList ) {
				GameObject.Destroy( _Card );
			}
		}
		mResultCardList = new List<GameObject>();

		bool isGotoPresentBox = false;

		if (_resultData.getBox.Count > 1)
		{
			this.TransResultList.gameObject.SetActive(true);

			// 複数枚出力用
			// フレームの配置を行う。
			List<int> MstIdBegList  = new List<int>();
			// Always makes ten slots whatever the draw size; slots past getBox.Count get null data
			// and show as empty frames. A five-card draw fills slots 1 to 5 and leaves 6 to 10
			// empty.
			for ( int i = 0; i < 10; i ++)
			{
				int cardCount = i + 1;
				CardData data = null;
				CardData cardData = (_resultData.getBox.Count > i) ? _resultData.getBox[i].card : null;
				if (cardData != null) {
					MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst (cardData.mstId);
					if (cardMst != null) {
						// With no master record, data stays null, so the slot shows as empty and
						// gets no tap handler.
						data = new CardData (cardMst, null, cardData);
                    }
                }

				// オブジェの生成
				GameObject obj = (GameObject)GameObject.Instantiate(PrefabCardThumbnailM.gameObject);
				obj.transform.parent		= this.TransResultList;
				obj.transform.localScale	= new Vector3( 1f, 1f, 1f);

				// 配置計算
				int x		= i % 5;
				// Five columns per row. For i = 7: x = 2, y = 1, posX = 90 + 2 × 140 = 370, posY =
				// -120 + 1 × -220 = -340.
				int y		= i / 5;
				float posX	= RESULT_LIST_START_X + x * RESULT_LIST_BETWEEN_W;
				float posY	= RESULT_LIST_START_Y + y * RESULT_LIST_BETWEEN_H;
				obj.transform.localPosition	= new Vector3( posX, posY );

				// 情報設定
				obj.name					= cardCount.ToString();
				// The object name is the 1-based slot number, the same count passed to the
				// thumbnail.
				CardThumbnail thumb			= obj.GetComponent<CardThumbnail>();
				CardThumbnail.CardThumbnailInitParam param	= new CardThumbnail.CardThumbnailInitParam( cardCount, data );
				thumb.Init ( param );

				if (data != null) {
                    // The new marker goes only on the first slot holding a given master ID; if the
                    // same new card lands in slots 2 and 4, only slot 2 is flagged.
                    bool flag = (_resultData.getBox[i].isNew && MstIdBegList.IndexOf (data.mstId) < 0) ? true : false;
					thumb.SetInterface( this );
					thumb.SettingIcon( false, cardCount, flag );
					// Added after the check so a card never blocks its own marker.
					MstIdBegList.Add( data.mstId );
				}

				mResultCardList.Add ( obj );

				// In the list path only slots with resolved data can set the overflow flag; the
				// single path checks the flag whatever the data.
				if( data != null && _resultData.getBox[i].isGotoPresentBox ) {
					isGotoPresentBox = true;
				}
			}
		}
		else
		{
			// 単数出力用
			int cardCount = 1;
			this.TransResultSingle.gameObject.SetActive(true);

			CardData data = null;
			CardData cardData = _resultData.getBox[0].card;
			if (cardData != null) {
				MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst (cardData.mstId);
				if (cardMst != null) {
					data = new CardData (cardMst, null, cardData);
                }
            }

			// オブジェの生成
			GameObject obj = (GameObject)GameObject.Instantiate(PrefabCardThumbnailL.gameObject);
			// Scaled to 0.65 on both axes and left at 1 on z.
			obj.transform.parent		= this.TransResultSingle;
			obj.transform.localScale	= new Vector3( RESULT_SINGLE_SCALE, RESULT_SINGLE_SCALE, 1f);

			// 配置計算
			obj.transform.localPosition	= new Vector3( RESULT_SINGLE_START_X, RESULT_SINGLE_START_Y );

			// 情報設定
			obj.name					= cardCount.ToString();
			CardThumbnail thumb			= obj.GetComponent<CardThumbnail>();
			CardThumbnail.CardThumbnailInitParam param	= new CardThumbnail.CardThumbnailInitParam( cardCount, data );
			thumb.Init ( param );

			// As in the list path, a card without data or master record gets no level-max marker
			// and no tap handler.
			if (data != null && data.cardType == CardData.CARD_TYPE.NORMAL) {
				// The level-max marker appears only for NORMAL cards whose level equals their
				// maximum.
				this.TransResultSingleLevelMax.gameObject.SetActive( (data.levelNum == data.levelMax) );
			}

			if (data != null) thumb.SetInterface( this );
			// A single card needs no duplicate check, so isNew is passed straight through.
			thumb.SettingIcon( false, cardCount, _resultData.getBox[0].isNew );

			mResultCardList.Add ( obj );

			if( _resultData.getBox[0].isGotoPresentBox ) {
				isGotoPresentBox = true;
			}
		}

		// Reports the number of entries in getBox, coloured with inline markup, and adds the
		// overflow note when any card went to the present box.
		labelInfomation.text  = Utility.ColorDefaultTextStr + "キャスト [FF9600]" + _resultData.getBox.Count + Utility.ColorDefaultTextStr + " 枚獲得";
		if( isGotoPresentBox ) {
			labelInfomation.text += "：あふれたキャストはプレゼントＢＯＸに送られました";
		}

		// GachaMainClassが持っているガチャIDを更新しておく
		controller.gachaMainClass.playGachaButtonID		= _buttonID;
		// StepUp and Box gachas change after a draw, so the next play uses afterData's ID; without
		// afterData the ID is set to 0.
		switch( mGachaData.GachaKind ) {
			case GachaData.Kind.StepUp:
			case GachaData.Kind.Box:
				// ステップアップ、ボックスなら変更後の情報で
				if( _resultData.afterData != null ) {
					controller.gachaMainClass.playGachaId	= _resultData.afterData.gachaID;
				}
				else {
					controller.gachaMainClass.playGachaId	= 0;
				}
				break;
			default:
				controller.gachaMainClass.playGachaId	= _gachaData.gachaID;
				break;
		}

		// Changes the button data held by the gacha data itself: when the server reports no plays
		// left, the local count is cleared too.
		GachaData.GachaButtonData _buttonData	= _gachaData.GetButtonData( _buttonID );
		// ボタンをガチャデータ以下になったら、ボタンの値を0に
		if( ( _buttonData != null ) && ( _buttonData.canPlayCounts > 0 ) && ( _resultData.canPlayCount == 0 ) ) {
			_buttonData.canPlayCounts	= 0;
		}

		// タブ別のボタン設定
		string buttonBaseName = "gacha_top_frame_rticket";
		// Only the Friend tab changes the button target, the draw count or the frame sprite; the
		// other listed tabs keep the defaults.
		switch( _gachaData.GachaTabType ) {
			case GachaData.TabType.Default:
			case GachaData.TabType.Selection:
			case GachaData.TabType.Ticket:
				break;
			case GachaData.TabType.Friend:
				// Button 3 is the special slot; after using it, or once no plays remain, the next
				// draw goes back to button 1.
				if( ( _resultData.canPlayCount == 0 ) || ( _buttonID == 3 ) ) {
					// 残数が０なら、特別枠はなくなるので、いつものガチャに入れる
					// 特別枠で引いたら尚更
					controller.gachaMainClass.playGachaButtonID	= 1;
				}
				// For a multi-card friend draw the count is recomputed from the free plays left,
				// and clamped to at least 1: a result of 0 becomes 1.
				if( _resultData.getBox.Count > 1 ) {
					// フレンドガチャで無料できた場合、管理数が５回以下なら、それで切る
					kDrawCount	= Singleton<UserStatus>.GetInstance().CalcGachaPlayNumByFree( mGachaData );
					if( kDrawCount <= 0 ) {
						kDrawCount	= 1;
					}
				}

				// Looks the button up again by the possibly changed ID, so drawCounts lands on the
				// button the next-draw panel will use.
				_buttonData	= _gachaData.GetButtonData(controller.gachaMainClass.playGachaButtonID);
				if (_buttonData != null)
				{
					_buttonData.drawCounts	= kDrawCount;
				}
				buttonBaseName	= "gacha_top_frame_blue1";
				break;
		}

		this.gachaNextInfoBG.spriteName = buttonBaseName;
		// Checked with UnityEngine.Object's bool conversion, which is false for a null or
		// destroyed component.
		if( gachaNextInfo ) {
			switch( mGachaData.GachaKind ) {
				case GachaData.Kind.Normal:
					gachaNextInfo.Initialize( _gachaData, controller.gachaMainClass.playGachaButtonID, gameObject );
					gachaNextInfo.ChangeDisp( true );
					break;
				// Any step-up that is not Endless, or has no afterData, hides the panel; this
				// branch reads beforeData.gachaID, so it expects beforeData to be set.
				case GachaData.Kind.StepUp:
					// エンドレスの場合、引いたあととガチャIDが同じかで判定
					if( _gachaData.GachaStepType == GachaData.StepType.Endless 
						&& ( _resultData.afterData != null ) 
						&& ( _resultData.beforeData.gachaID == _resultData.afterData.gachaID ) ) {
						gachaNextInfo.Initialize( _gachaData, controller.gachaMainClass.playGachaButtonID, gameObject );
						gachaNextInfo.ChangeDisp( true );
					}
					else {
						gachaNextInfo.ChangeDisp( false );
					}
					break;
				case GachaData.Kind.Box:
					gachaNextInfo.Initialize( _gachaData, controller.gachaMainClass.playGachaButtonID, gameObject );
					gachaNextInfo.ChangeDisp( true );
					break;
				default:
					gachaNextInfo.ChangeDisp( false );
					break;
			}
		}

		// アイテム獲得メッセージ
		{
			// A one-shot flag: it is cleared here so the bonus-item message appears once each time
			// the controller sets it.
			if( controller.m_checkPresentBox ) {
				controller.m_checkPresentBox	= false;

				// ボタン情報更新
				_buttonData	= _resultData.beforeData.GetButtonData(controller.gachaMainClass.playGachaButtonID);
				// The button comes from beforeData, the gacha as it was when drawn, so its
				// bonus-item count belongs to the draw just made.
				if( ( _buttonData != null ) && ( _buttonData.addItemCounts > 0 ) ) {
					// アイテム獲得メッセージ表示
					string		mes = "おまけアイテム";
					string		message = "\nガチャのおまけが\nプレゼントＢＯＸに送られました。";
					var buttons = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					buttons.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
					mDialogCtrl.Open(mes, message, buttons, useBoxCollider:false, size:new Vector2( 680f, 300f ) );
				}
			}
		}
	}

	/// <summary>
	/// Requests fresh badge state, then polls once per frame until the request finishes; the badge
	/// refresh is skipped if the controller is gone.
	/// </summary>
	private IEnumerator UpdateStoryBadge() {
		// バッチ情報を再取得する
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false, true);
		while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
			yield return null;
		}
		if (this.controller != null) {
			this.controller.UpdateBadge();
		}
	}
	void OnEnable()
	{
		StartCoroutine(this.UpdateStoryBadge());
	}

	void OnDisable()
	{
		// Stops the badge polling if the screen is hidden mid-request; the next OnEnable starts it
		// again.
		StopAllCoroutines();
	}

	private void SetNextFreeGacha( OrderData.GachaResultData _resutlData )
	{
	}

	/// <summary>
	/// 商品ダイアログメッセージ
	/// </summary>
    public void OnFinishedShopDialog()
    {
		gachaNextInfo.ResetItemInfo();
    }

	public void PressToMergScene (){
		Debug.Log ("PressToMergScene");
		// Gathers the data IDs of cards not sent to the present box and hands them to UserStatus
		// before switching to the deck menu.
		List<ulong> _mergeIdList = new List<ulong>();
		foreach (var _getbox in mResultData.getBox) {
			if( !_getbox.isGotoPresentBox ) {
				_mergeIdList.Add( _getbox.card.dataId );
			}
		}

		if( _mergeIdList.Count > 0 ) {
			Singleton<UserStatus>.GetInstance().gachaResultMergList = _mergeIdList;
			controller.GetMenuCommonDisp().SetChangeDeckMenu( true );
		}
		else {
			// ダイアログを出す
			var buttons = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			buttons.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "キャスト"));
			buttons.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			// The dialog answers through OnClickGotoCastingScene with the index of the button
			// pressed.
			mDialogCtrl.Open("注意", DialogMasssageTemplate[0] + "一括合成できません", buttons, true, new SimpleDialogCtrl.Callback(OnClickGotoCastingScene));
		}
	}
	
	public void OnClickGotoCastingScene(int idx)
	{
		// Only index 0 opens the deck menu; any other index does nothing here.
		if (idx == 0)
		{
			this.controller.GetMenuCommonDisp().SetChangeDeckMenu( true );
		}
	}

	public void PressToBuyScene() 
	{
		Debug.Log ("PressToBuyScene");
		// Same flow as the merge button, but the IDs go to the sell list.
		List<ulong> _buyIdList = new List<ulong>();
		foreach (var _getbox in mResultData.getBox) {
			if( !_getbox.isGotoPresentBox ) {
				_buyIdList.Add( _getbox.card.dataId );
			}
		}

		if( _buyIdList.Count > 0 ) {
			Singleton<UserStatus>.GetInstance().gachaResultBuyList = _buyIdList;
			controller.GetMenuCommonDisp().SetChangeDeckMenu( true );
		}
		else {
			// ダイアログを出す
			var buttons = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			buttons.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "キャスト"));
			buttons.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open("注意", DialogMasssageTemplate[0] + "一括売却できません", buttons, true, new SimpleDialogCtrl.Callback(OnClickGotoCastingScene));
		}
	}

	public void PressToGachaTop () {
		Debug.Log ("PressJewelOnceGacha");
		controller.GetMenuCommonDisp().SetChangeGacha( true );
	}

	public void PressToCastingScene () {
		Debug.Log ("PressToCastingScene");
		controller.GetMenuCommonDisp().SetChangeDeckMenu( true );
	}

	public void PressToHomeScene () {
		Debug.Log ("PressToHomeScene");
		controller.GetMenuCommonDisp().SetChangeHome( true );
	}

	/// <summary>
	/// A tap and a hold both open the same detail view.
	/// </summary>
	public bool onPressCardThumbnail(int _idx, CardData _data)
	{
		return onHoldCardThumbnail(_idx, _data);
	}

	public bool onHoldCardThumbnail(int _idx, CardData _data)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(CardDetailDispPrefab.gameObject);
		CardDetailDisp dispObj = obj.GetComponent<CardDetailDisp>();

		// The thumbnail's data is rebuilt against its master record, and a clone is shown; without
		// a record nothing is set up and false is returned.
		MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(_data.mstId);
		if (cardMst != null) {
			CardData data = new CardData( cardMst, null, _data);
			
			// 詳細情報の表示
			CardData tmpData	= data.Clone();

			dispObj.Init(CardDetailDisp.DetailType.DEFAULT);
			dispObj.Setting(tmpData);
			return true;
		}

		return false;
	}
	public void OnPressGachaRate(GachaData _gachaData)
	{
		controller.gachaMainClass.OnPressGachaRateButton(_gachaData);
	}
	#endregion
	private void OnPressGachaButton(GachaData.GachaButtonData _gachaButtonData)
	{
		// The button's gacha is looked up by ID in the user's gacha list; when it is absent, a
		// draw-limit warning is shown instead.
		GachaData buttonGacha = Singleton<UserStatus>.GetInstance().gachaDataList.Find(item => item.gachaID == _gachaButtonData.gachaID);
		if (buttonGacha != null)
		{
			controller.gachaMainClass.OnPressGachaSelect(buttonGacha, _gachaButtonData);
		}
		else
		{
			controller.gachaMainClass.DispWarningDialog("ガチャ回数上限", "\nガチャ回数が上限に達したため\nこれ以上ガチャを引けません。");
		}
	}
}
