/*
 * Shows the characters a step-up gacha lets the player choose from. Init destroys the previous
 * cards and builds one lineup card per stepupCardList entry, laid out in centred rows of
 * maxColumnCount. It also fills a CardData list in the same order for the detail view. Tapping a
 * card opens that view by index, and the choose button passes the matching step-up entry to the
 * main gacha controller.
 */
#region namespace
using System;
using System.Collections.Generic;
using UnityEngine;
#endregion


/// <summary>
/// Gacha Step up GUIを制御
/// </summary>
public class GachaStepCharaSelectBase
	: GachaBase, CardThumbnailInterface
{
	#region define
	#endregion
	#region variable
	public GachaMainController controller;

	public GameObject cardDetailDispPrefab;
	public GameObject gachaBoxLineupCardPrefab;

	public Transform posTable;
	public Transform listTable;

	// カード一覧
	private List<GameObject> cardList;
	private List<CardData> cardDataList;

	// １ページのカラム（列）数
	public int maxColumnCount = 7;

	// 枠の横幅
	public float columnWidth = 120f;
	// 枠の高さ
	public float columnHeight = 191f;

	// 枠の横列間
	public float horizontalMargin = 20f;
	// 枠の縦列間
	public float verticalMargin = 20f;

	// 初回ロード完了したかどうか
	private bool bFirstLoadComplete;
	#endregion
	#region function
	#region initialize

	// モード共通
	public void Init (GachaData gachaData)
	{
		// Removes from the front until the list is empty, destroying every card left by the
		// previous Init.
		if( cardList != null ) {
			while( cardList.Count > 0 ) {
				GameObject.Destroy (cardList[0].gameObject);
				cardList.RemoveAt (0);
			}
		}

		bFirstLoadComplete = false;
		mGachaData = gachaData;
		MakeStepupCardAll(gachaData);
		bFirstLoadComplete = true;
	}

	void Update ()
	{
		// The flag stays set only from the end of Init until the next frame.
		if ( bFirstLoadComplete ) {
			bFirstLoadComplete = false;
		}
	}

	#endregion

	private void MakeStepupCardAll( GachaData gachaData )
	{
		cardList		= new List<GameObject>();
		cardDataList	= new List<CardData>();

		// A null lineup is treated as empty.
		int count	= (gachaData.stepupCardList == null) ? 0 : gachaData.stepupCardList.Count;
		// A single row uses a shorter background, a lower card baseline and a lower info label.
		bool isSmall		= count <= maxColumnCount;
		int offsetBaseY	= 0;
		float baseX			= 0f;
		float posBaseY		= isSmall ? -95 : -20;

		//１行しかない場合、場所表示と、カード表示枠の高さを変える。
		Transform baseTrans	= this.transform.SafeFind("GachaMenu/Lineup/bg");
		Vector3 vec3	= baseTrans.localPosition;
		vec3.y			= isSmall ? 220 : 270;
		baseTrans.localPosition	= vec3;

		Transform transTmp	= baseTrans.SafeFind("bg_left");
		UISprite sprite		= transTmp.GetSafeComponent< UISprite>();
		sprite.height		= isSmall ? 387 : 512;

		transTmp			= this.transform.SafeFind("GachaMenu/LabelInfo");
		vec3				= transTmp.transform.localPosition;
		vec3.y				= isSmall ? 190 : 240;
		transTmp.transform.localPosition	= vec3;

		for (int i = 0; i < count; i ++)
		{
			// A new row starts every maxColumnCount cards. With 7 columns and 10 cards, at i = 7:
			// num = 3, cellNum = 4, baseX = (120 + 20) × 4 / 2 = 280, which centres the three-card
			// row under the full one.
			if (i > 0 && (i%maxColumnCount) == 0)
			{
				// 端数列を中心にしたpositionに再計算
				int num			= count - i;
				float cellNum	= num >= maxColumnCount ? 0 : maxColumnCount - num;
				float baseXcell	= (columnWidth + verticalMargin) * cellNum / 2f;
				offsetBaseY		++;
				baseX			= baseXcell;		
				// Subtracts (height+margin) once per row, so rows are evenly spaced.
				posBaseY		-= (columnHeight + horizontalMargin);
			}
			GachaData.StepupCardData CardData = gachaData.stepupCardList[i];

			GameObject obj	= NGUITools.AddChild( listTable.gameObject, gachaBoxLineupCardPrefab);
			obj.name		= i.ToString();
			GachaBoxLineupCard controll	= obj.GetComponent<GachaBoxLineupCard>();
			controll.Init(i, CardData, this);

			Vector3 pos		= controll.gameObject.transform.localPosition;
			pos.x			= baseX;
			pos.y			= posBaseY;
			controll.gameObject.transform.localPosition	= pos;
			// Steps right by one cell; the cell width here adds verticalMargin, while the table
			// centring adds horizontalMargin.
			baseX			+= columnWidth + verticalMargin;

			cardList.Add(obj);

			MasterData.CardMst cardMst	= Singleton<MasterStatus>.GetInstance().GetCardMst(CardData.id);
			// Kept at the same index as the lineup card, so the index a card reports finds its
			// data in cardDataList.
			global::CardData _cardData = new global::CardData( cardMst, null, null );
			if(CardData.IsLevelMax){
				_cardData.SetLevelMaxCast();
			}
			cardDataList.Add( _cardData );
		}

		//列の設定を基準に横位置をセンターに設定する
		Vector3 postPos = posTable.localPosition;
		// Shifts the table left by half a full row's width. With 7 columns: basePos = 140 × 7 / 2
		// = 490 and x = -490 + 70 = -420, so the row runs from -420 to +420.
		int loopNum		= System.Math.Min( count, maxColumnCount );
		float basePos	= (columnWidth + horizontalMargin) * loopNum / 2f;
		postPos.x		= -basePos + (columnWidth + horizontalMargin) / 2f;
		posTable.localPosition = postPos;
	}

	private void OnDestroy ()
	{
		if( cardList != null ) {
			while( cardList.Count > 0 ) {
				GameObject.Destroy (cardList[0].gameObject);
				cardList.RemoveAt (0);
			}
		}
	}

	#region callback
	// CardThumbnailInterface
	public bool onPressCardThumbnail (int idx, CardData data)
	{
		return onHoldCardThumbnail (idx, data);
	}
	
	public bool onHoldCardThumbnail (int idx, CardData data)
	{
		GameObject obj = (GameObject)GameObject.Instantiate (cardDetailDispPrefab.gameObject);
		CardDetailDisp dispObj = obj.GetComponent<CardDetailDisp>();
		// Returns false for an index outside the data list.
		if (this.cardDataList != null && idx < this.cardDataList.Count) {
			dispObj.Init(CardDetailDisp.DetailType.GACHA_SELECT);
			dispObj.SettingGachaCharaSelect(this.cardDataList, idx, gameObject );
			UIButtonCustom cardFrameButton = dispObj.GetCardFrameButton();
			if (cardFrameButton != null)
			{
				// The frame button's click and long-press handlers are cleared, so tapping the
				// card inside the detail view does nothing further.
				cardFrameButton.onClick.Clear();
				cardFrameButton.onLongPress.Clear();
			}
			return true;
		}

		return false;
	}
	#endregion

	public void PressCharaSelectButton( CardData data )
	{
		// Matches on master ID; if no step-up entry matches, nothing is sent to the controller.
		GachaData.StepupCardData _card	= mGachaData.stepupCardList.Find( _stepUpData => _stepUpData.id == data.mstId );
		if( _card != null ) {
			controller.gachaMainClass.OnPressStepCharaDecision( _card );
		}
	}

	#endregion
}
