/*
 * Shows the cast card currently chosen for private talk, or an empty placeholder when none is set,
 * and routes button presses to the list, item-use, talk and talk-reset flows. Setting must run
 * first: it caches child transforms and components, picks which talk-button group is active from
 * asset master entry 10001, and shows a scene-13 banner if one exists. Open fills the view through
 * SetPrivateCast and fades in, and m_isOpen becomes true only when that fade ends. The reset flow
 * confirms in a simple dialog, then a coroutine uses the item, refreshes card and item data, and
 * compares item counts to see whether the reset took effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrivateTopFrontMain : SystemCtrlBase {
	//------------------------------------------------------------------------------
	// Public Field
	//------------------------------------------------------------------------------
	public Material revolMaterial;

	//------------------------------------------------------------------------------
	// Private Field
	//------------------------------------------------------------------------------
	PrivateTopController m_controller;
	PrivateTopBaseMain m_baseMain;

	TweenAlpha m_tweenAlpha;
	/// <summary>
	/// Set true only by the open tween's finish callback and false at the start of Close, so
	/// guarded handlers ignore clicks during both fades as well as while hidden.
	/// </summary>
	bool m_isOpen = false;

	UITexture m_castBgTex;
	Transform m_infoBase;
	UITexture m_castIconTex;
	UILabel m_castNameLabel;
	Transform m_gageBase;
	Transform m_talkBase;
	/// <summary>
	/// Card drawn on the panel, found in CardList by PrivateSetDataId; SetPrivateCast(false) clears
	/// it to null.
	/// </summary>
	PrivateTopBaseMain.PRIVATE_CAST_DATA m_setPrivateData;
	ItemUseDialogCtrl m_itemUseDialog;
	UITexture m_bannerTex;
	Transform m_badgeTr;
	Shader m_defaultShader;
	//プライベートトーク巻き戻し処理
	SimpleDialogCtrl                m_dialog;
    Transform                       m_badgeResetTr;
    /// <summary>
    /// Reset item count captured when the confirm dialog opens; UpdateTalkReset compares it with
    /// the refreshed count, and the completion dialog shows it as the before value.
    /// </summary>
    int                             reset_item_num;

	//------------------------------------------------------------------------------
	// Public Function
	//------------------------------------------------------------------------------
	public void Setting()
	{
		// Every other method uses the references cached here, so this must run before Open or any
		// click handler.
		m_controller = Controller<PrivateTopController>();
		m_baseMain = SceneMainComponent<PrivateTopBaseMain>();

		m_castBgTex = base.transform.SafeFind("CastBgTex").GetSafeComponent<UITexture>();

		m_infoBase = base.transform.SafeFind("InfoBackSpr");
		m_castIconTex = base.transform.SafeFind("CastInfoBase/InfoBaseSpr/CastIconBase/CastIconTex").GetSafeComponent<UITexture>();
		m_defaultShader = m_castIconTex.shader;
		m_castNameLabel = base.transform.SafeFind("CastInfoBase/InfoBaseSpr/NameBackSpr/NameLabel").GetSafeComponent<UILabel>();
		m_gageBase = base.transform.SafeFind("CastInfoBase/InfoBaseSpr/GageBackSpr");

		// Found by scene object name rather than under this panel, so DialogPanelSimple must
		// already exist when Setting runs.
		m_dialog = GameObject.Find("DialogPanelSimple").transform.FindChild("Dialog").GetSafeComponent<SimpleDialogCtrl>();

		// When entry 10001 exists and is active, the group with the reset button is shown and
		// becomes m_talkBase; otherwise the plain group is used. Both badge transforms are cached
		// either way.
		MasterData.AssetMst assetMst = Singleton<MasterStatus>.GetInstance().GetAssetMst( 10001 );
		if( assetMst != null && assetMst.active_flg ) 
		{
			base.transform.SafeFind("CastInfoBase/InfoBaseSpr/TalkBaseSpr").gameObject.SetActive(false);
			base.transform.SafeFind("CastInfoBase/InfoBaseSpr/TalkBaseResetSpr").gameObject.SetActive( true );
			m_talkBase = base.transform.SafeFind("CastInfoBase/InfoBaseSpr/TalkBaseResetSpr");
		}
		else
		{
			base.transform.SafeFind("CastInfoBase/InfoBaseSpr/TalkBaseSpr").gameObject.SetActive( true );
			base.transform.SafeFind("CastInfoBase/InfoBaseSpr/TalkBaseResetSpr").gameObject.SetActive( false );
			m_talkBase = base.transform.SafeFind("CastInfoBase/InfoBaseSpr/TalkBaseSpr");
		}
		m_badgeResetTr = base.transform.SafeFind("CastInfoBase/InfoBaseSpr/TalkBaseResetSpr/TalkRoomBtn/ButtonImage/Badge");

		m_itemUseDialog = base.transform.SafeFind("ItemUseDialog").GetSafeComponent<ItemUseDialogCtrl>();

		m_bannerTex = base.transform.SafeFind("BannerTex").GetSafeComponent<UITexture>();

		m_badgeTr = base.transform.SafeFind("CastInfoBase/InfoBaseSpr/TalkBaseSpr/TalkRoomBtn/ButtonImage/Badge");

		CheckBanner();

		m_tweenAlpha = base.transform.GetSafeComponent<TweenAlpha>();
	}
	void CheckBadge()
	{
		// Both badges follow the same new-chat flag so whichever talk group is active shows it.
		m_badgeTr.gameObject.SetActive( Singleton<UserStatus>.GetInstance().playerState.chatNewFlg );
		m_badgeResetTr.gameObject.SetActive( Singleton<UserStatus>.GetInstance().playerState.chatNewFlg );
	}

	private void CheckBanner()
	{
		// 取得してなかったら
		if( Singleton<UserStatus>.GetInstance().bannerList == null || Singleton<UserStatus>.GetInstance().bannerList.Count <= 0 ) return;

		PlayerData.BannerInfo currentBanner = null;
		foreach( PlayerData.BannerInfo info in Singleton<UserStatus>.GetInstance().bannerList )
		{
			// Only the first banner whose scene_id is 13 is used; later matches are ignored.
			if( info.scene_id != 13 ) continue;

			currentBanner = info;
			break;
		}
		if( currentBanner == null ) return;

		m_bannerTex.gameObject.SetActive( true );
		// The texture object is activated before this load request runs.
		new TextureAssetCallBack(ref m_bannerTex, currentBanner.assetName);
	}


	public void Open( float dulation_ = 0.3f )
	{
		// m_isOpen is still false during a fade-in, so a second Open then restarts the fade from
		// zero.
		if( m_isOpen == true ) return;
		gameObject.SetActive(true);

		// A nonzero PrivateSetDataId means a card is assigned; zero means none.
		if( m_baseMain.PrivateSetDataId  != 0 )
		{
			SetPrivateCast(true);
		}
		else
		{
			SetPrivateCast(false);
		}

		m_tweenAlpha.duration = dulation_;
		m_tweenAlpha.from = 0.0f;
		m_tweenAlpha.to = 1.0f;
		// Open and Close share one TweenAlpha, so the finish callback must be replaced each time.
		m_tweenAlpha.SetOnFinished( OnFinishedOpenTweener );
		m_tweenAlpha.ResetToBeginning();
		m_tweenAlpha.PlayForward();
	}

	void SetPrivateCast(bool isSet_)
	{
		if(isSet_)
		{
			foreach( PrivateTopBaseMain.PRIVATE_CAST_DATA iPrivateData in m_baseMain.CardList )
			{
				if( iPrivateData.cardData.dataId != m_baseMain.PrivateSetDataId ) continue;

				m_setPrivateData = iPrivateData;
				break;
			}

			
			// When the id is not in CardList, the selection is cleared in both revolCardIdList
			// slot 0 and the base main, then the empty state is drawn; the false branch never
			// recurses, so this ends.
			if(m_setPrivateData == null)
			{
				Debug.LogWarning("Private Card Not Found. : " + m_baseMain.PrivateSetDataId);
				
				Singleton<UserStatus>.GetInstance().playerState.revolCardIdList[0] = 0; ////サーバーではゼロベース
				m_baseMain.PrivateSetDataId = 0;
				SetPrivateCast(false);
				return;
			}
			
			m_castBgTex.gameObject.SetActive(true);
			new TextureAssetCallBack(ref m_castBgTex, m_setPrivateData.cardData.fileIconBG);

			m_infoBase.gameObject.SetActive( false );
			m_castIconTex.gameObject.SetActive( true );
			// Revol cards use revolMaterial; others drop the material and restore the shader
			// captured in Setting, undoing a revol card shown earlier.
			if( m_setPrivateData.cardData.AwakeState == CardData.AWAKE_STATE.REVOL )
			{
				m_castIconTex.material = revolMaterial;
			}
			else
			{
				m_castIconTex.material = null;
				m_castIconTex.shader = m_defaultShader;
			}
			new TextureAssetCallBack(ref m_castIconTex, m_setPrivateData.cardData.fileIconS);

			m_castNameLabel.text = m_setPrivateData.cardData.nameMain;

			// Only the x scale changes, so a scale of 0.5 draws the gage bar at half width.
			float scale = Singleton<ValreTo>.GetInstance().GetKizunaGageScale( m_setPrivateData.cardData );
			m_gageBase.SafeFind("GageSpr").localScale = new Vector3( scale, 1.0f, 1.0f );
			// An awake value below 1 shows the lock overlay on the gage.
			if (m_setPrivateData.cardData.awake < 1) ///ベースはサーバーデータではなく表示反映はプロット数で
			{
				m_gageBase.SafeFind("GageLockSpr").gameObject.SetActive( true );
			}
			else
			{
                 m_gageBase.SafeFind("GageLockSpr").gameObject.SetActive( false );
			}

            //トークptをMAXにしたカードはトークルームボタンのみを押せるようにする

            UISprite btnSpr;

            // Both buttons get their active sprite, label color and collider back, undoing the
            // greyed styling set by the empty state.
            btnSpr = m_talkBase.SafeFind("UseItemBtn/ButtonImage").GetSafeComponent<UISprite>();
            Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(btnSpr, "menu_item_button_pink");
            m_talkBase.SafeFind("UseItemBtn/ButtonImage/ButtonLabel").GetSafeComponent<UILabel>().color = Color.white;
            m_talkBase.SafeFind("UseItemBtn").GetComponent<BoxCollider>().enabled = true;

            btnSpr = m_talkBase.SafeFind("TalkRoomBtn/ButtonImage").GetSafeComponent<UISprite>();
            Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(btnSpr, "cmn_win_button_white");
            m_talkBase.SafeFind("TalkRoomBtn/ButtonImage/ButtonLabel").GetSafeComponent<UILabel>().color = Color.black;
            m_talkBase.SafeFind("TalkRoomBtn").GetComponent<BoxCollider>().enabled = true;

            //リセットボタン
            Transform obj = m_talkBase.Find("ResetBtn");
            // Find rather than SafeFind, so a talk group without a ResetBtn child is skipped.
            if (obj != null)
            {
                m_talkBase.SafeFind("ResetBtn").GetComponent<BoxCollider>().enabled = true;
                // The reset sprite shows on or off by whether any reset items are held.
                ChangeTalkResetButtonColor();
            }

			CheckBadge();

		}
		else
		{
			m_setPrivateData = null;

			m_castBgTex.gameObject.SetActive(false);

			m_infoBase.gameObject.SetActive( true );
			m_castIconTex.gameObject.SetActive( false );

			m_castNameLabel.text = "---";
			
			// Zero x scale hides the gage bar, and the lock overlay is always shown with no card.
			m_gageBase.SafeFind("GageSpr").localScale = new Vector3( 0.0f, 1.0f, 1.0f );
			m_gageBase.SafeFind("GageLockSpr").gameObject.SetActive( true );

            //トークptをMAXにしたカードはトークルームボタンのみを押せるようにする

            UISprite btnSpr;

            btnSpr = m_talkBase.SafeFind("UseItemBtn/ButtonImage").GetSafeComponent<UISprite>();
            Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(btnSpr, "layout_button_black");
            // Grey label, dark sprite and disabled collider, so clicks on these buttons cannot
            // reach their handlers.
            m_talkBase.SafeFind("UseItemBtn/ButtonImage/ButtonLabel").GetSafeComponent<UILabel>().color = new Color32(0xbd, 0xbd, 0xbd, 0xff);
            m_talkBase.SafeFind("UseItemBtn").GetComponent<BoxCollider>().enabled = false;

            btnSpr = m_talkBase.SafeFind("TalkRoomBtn/ButtonImage").GetSafeComponent<UISprite>();
            Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(btnSpr, "layout_button_black");
            m_talkBase.SafeFind("TalkRoomBtn/ButtonImage/ButtonLabel").GetSafeComponent<UILabel>().color = new Color32(0xbd, 0xbd, 0xbd, 0xff);
            m_talkBase.SafeFind("TalkRoomBtn").GetComponent<BoxCollider>().enabled = false;

            //リセットボタン
            Transform resetObj = m_talkBase.Find("ResetBtn");
            if (resetObj != null)
            {
                m_talkBase.SafeFind("ResetBtn").GetComponent<BoxCollider>().enabled = false;
            }

            // Both badges are hidden whatever the new-chat flag says.
            m_badgeTr.gameObject.SetActive( false );
			m_badgeResetTr.gameObject.SetActive( false );
		}
	}

	public void Close( float dulation_ = 0.3f )
	{
		// Only acts when fully open, so a Close arriving during fade-in is dropped.
		if( m_isOpen == false )
		{
			return;
		}

		// Cleared before fading so guarded handlers stop responding during fade-out.
		m_isOpen = false;

		m_tweenAlpha.duration = dulation_;
		m_tweenAlpha.from = 1.0f;
		m_tweenAlpha.to = 0.0f;
		m_tweenAlpha.SetOnFinished( OnFinishedCloseTweener );
		m_tweenAlpha.ResetToBeginning();
		m_tweenAlpha.PlayForward();
	}

	void OnFinishedOpenTweener()
	{
		m_isOpen = true;
	}

	void OnFinishedCloseTweener()
	{
		// Deactivated only once fade-out completes.
		gameObject.SetActive(false);
	}

	public void OnClickButtonOpenList()
	{
		if( m_isOpen == false )
		{
			return;
		}
		m_baseMain.ChangePanel( PrivateTopBaseMain.PANEL_ID.LIST );
	}
	
	/// <summary>
	/// ボタンアイテムを使う
	/// </summary>
	public void OnClickButtonItemUse()
	{
		if( m_isOpen == false )
		{
			return;
		}

		// OnFinishedItemUseDialog runs when this dialog finishes and continues only if the dialog
		// reports an item was used.
		m_itemUseDialog.Open( "アイテム使用", string.Empty, "プライベートアイテムを使用しました。", ItemData.TYPE.CHAT_ITEM, OnFinishedItemUseDialog );
	}

	void OnFinishedItemUseDialog()
	{
		if( m_itemUseDialog.IsUse == true )
		{
			// Same preparation as OnClickButtonTalk before the talk level loads.
			m_baseMain.InitEvolutionParam();
			m_controller.LoadLevelTalk();
		}
	}

	/// <summary>
	/// トークボタン
	/// </summary>
	public void OnClickButtonTalk()
	{
		// This handler has no m_isOpen check, unlike the list, item-use and reset handlers.
		Debug.Log("Now Talk Sentence = " + Singleton<UserStatus>.GetInstance().playerState.chatIndex);

		m_baseMain.InitEvolutionParam();

		m_controller.LoadLevelTalk();
	}

	private int GetPrivateTalkResetItemCount() 
	{
		int count = 0;
		// Sums num over every CHAT_RESET item with mstId 10001; stacks of 2 and 1 give 3.
		List<ItemData> itemList = Singleton<UserStatus>.GetInstance().GetItemType( ItemData.TYPE.CHAT_RESET );

		foreach( ItemData items in itemList)
		{
			if( items.mstId == 10001 )
				count += items.num;
		}
		return count;

	}

	private string GetPrivateTalkResetItemName()
	{
		// Falls back to "???" when the master entry is missing.
		MasterData.AssetMst assetMst = Singleton<MasterStatus>.GetInstance().GetAssetMst( 10001 );
		if( assetMst != null ) return assetMst.name;
		return "???";
	}

	public void OnClickButtonReset() 
	{
		if( m_isOpen == false )
		{
			return;
		}
        string itemName = GetPrivateTalkResetItemName();
	    int itemCount = GetPrivateTalkResetItemCount();

        // With items held, the confirm dialog shows the count before and after, such as 3→2; with
        // none, an OK-only notice opens with no callback.
        if( itemCount > 0 )
        {
			reset_item_num = itemCount;
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btn_list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			btn_list.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル" ) );
			btn_list.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ" ) );
            // Buttons are added Cancel then OK, and the callback proceeds only on index 1.
            m_dialog.Open("巻き戻し確認", "[000000]時間を巻き戻して、このキャストとの\nプライベートトークを最初からやり直しますか？\n※トークptをMAXにして、すべてのトークを\n見るまでは巻き戻しできません\n※巻き戻すとトークptが0になります\n" + itemName + "：" + itemCount + "→[009cff]" + (itemCount - 1), 
			              btn_list, true, OnFinishedResetItemUseDialog, Color.white, new Vector2(700f,440f));

        }
        else
        {
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btn_list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			btn_list.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ" ) );
            m_dialog.Open("アイテムがありません", "トークptをMAXにして、すべてのプライベートトークを\n見たキャストは、" + itemName + "を使用して\nトークを最初からやり直すことができます\n※トークptが0になります",
			              btn_list, true, null, default(Color32?), new Vector2(700f,440f));
        }
	}

	void OnFinishedResetItemUseDialog( int idx )
	{
		if (idx == 1)
		{
			StartCoroutine(UpdateTalkReset());
		}
	}

	IEnumerator UpdateTalkReset()
    {
		// Asks to use one item 10001, then polls once per frame until no request is in flight.
		MonoSingleton<RequestManager>.GetInstance().RequestOrderUseItem( 10001, 1, true, true, true );

        while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
        {
            // 更新が終わるまで待機
            yield return null;
        }
        // Card and item data are refreshed and awaited so the count read below comes from the
        // updated item list.
        MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestItemList(true, true, true);


        while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
        {
            // 更新が終わるまで待機
            yield return null;
        }
	
        int itemCount = GetPrivateTalkResetItemCount();
        // A changed count means the item was consumed: the reset sprite is refreshed and the
        // completion dialog opens. An unchanged count only zeroes reset_item_num and shows
        // nothing.
        if (reset_item_num != itemCount)
        {
            ChangeTalkResetButtonColor();
            OnFinishedTalkReset();
        }else
        {
            reset_item_num = 0;
        }
    }

    // 巻き戻された情報が同期された後に呼ばれる
	public void OnFinishedTalkReset()
    {

        string itemName = GetPrivateTalkResetItemName();
	    int itemCount = GetPrivateTalkResetItemCount();
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btn_list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
		btn_list.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ" ) );
        // Shows the captured count against the refreshed one, such as 3→2.
        m_dialog.Open("巻き戻し完了", "[000000]トークptをためて\nもう一度初めからプライベートトークを楽しんでね\n\n" + itemName + "：" + reset_item_num + "→[009cff]" + itemCount, btn_list, true, OnFinishedTalkResetSuccessDialog, Color.white, new Vector2(700f,440f));
    }

	void OnFinishedTalkResetSuccessDialog( int idx )
	{
		// Index 0 is the dialog's only button; either it or -1 reloads the private top scene.
		if (idx == 0 || idx == -1)
		{
			m_controller.LoadLevelPrivateTop();
		}
	}

	private void ChangeTalkResetButtonColor() 
	{
		// Uses the on sprite while at least one reset item is held, else the off sprite.
		if (GetPrivateTalkResetItemCount() > 0)
		{
			m_talkBase.SafeFind("ResetBtn/ButtonImage").GetSafeComponent<UISprite>().spriteName = "evolution_btn_return_on";
		}
		else 
		{
			m_talkBase.SafeFind("ResetBtn/ButtonImage").GetSafeComponent<UISprite>().spriteName = "evolution_btn_return_off";
		}

	}




}
