/*
 * Builds a box-gacha lineup screen. Init destroys the card items from any earlier call and shows a
 * remaining-count label and gauge for each rarity in the box's remain list. It then centers the
 * rarity row and lays out one card item per lineup entry in a single horizontal row. Card items
 * report taps through CardThumbnailInterface, and both press and hold open a card detail view.
 * OnDestroy removes the items this object created.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaBoxLineupBase : GachaBase, CardThumbnailInterface {
	public GachaMainController controller;
	public GameObject cardDetailDispPrefab;
	public GameObject gachaBoxLineupCardPrefab;

	public Transform posTable;
	public Transform listTable;
	public Transform posRareTable;
	public UITable listRareTable;
	public UILabel labelRemainUR;
	public UILabel labelRemainSR;
	public UILabel labelRemainR;
	public UILabel labelRemainN;
	public GameObject rareUR;
	public GameObject rareSR;
	public GameObject rareR;
	public GameObject rareN;
	public Transform boxRemainGaugeUR;
	public Transform boxRemainGaugeSR;
	public Transform boxRemainGaugeR;
	public Transform boxRemainGaugeN;

	/// <summary>
	/// Holds the instantiated card items. It is null until the first MakeBoxLineupCardAll, and Init
	/// and OnDestroy empty it by destroying each entry.
	/// </summary>
	private List<GameObject> cardList;
	/// <summary>
	/// Set true at the end of Init and cleared on the next Update.
	/// </summary>
	private bool 	bFirstLoadComplete;

	// Use this for initialization
	void Awake () 
	{
	}

	// Use this for initialization
	void Start () 
	{
				
	}

	void OnEnable () 
	{
	}

	public void Init(GachaData _gachaData)
	{
		if(cardList != null)
		{
			while(cardList.Count > 0)
			{
				Object.Destroy(cardList[0].gameObject);
				cardList.RemoveAt(0);
			}
		}
		bFirstLoadComplete = false;

		// mGachaData is the field inherited from GachaBase.
		mGachaData = _gachaData;

		// All four rarity rows are hidden first, and only the rarities found in remainList are
		// shown again. cnt counts matching entries, so a rarity listed twice counts twice.
		rareUR.SetActive(false);
		rareSR.SetActive(false);
		rareR.SetActive(false);
		rareN.SetActive(false);

		int	cnt = 0;
		foreach(GachaData.BoxRemainInfo boxInfo in _gachaData.boxInfoData.remainList)
		{
			switch(boxInfo.rarity)
			{
			case CardData.RARITY.UR:
				labelRemainUR.text = _gachaData.GetRemainText(CardData.RARITY.UR);
				float fRateUR = _gachaData.GetRemainGaugeRate(CardData.RARITY.UR);
				// The gauge scales only along x. For example, a rate of 0.5 draws it at half the
				// width it has at scale 1.
				boxRemainGaugeUR.localScale = new Vector3(fRateUR, 1.0f, 1.0f);
				rareUR.SetActive(true);
				cnt++;
				break;
			case CardData.RARITY.SR:
				labelRemainSR.text = _gachaData.GetRemainText(CardData.RARITY.SR);
				float fRateSR = _gachaData.GetRemainGaugeRate(CardData.RARITY.SR);
				boxRemainGaugeSR.localScale = new Vector3(fRateSR, 1.0f, 1.0f);
				rareSR.SetActive(true);
				cnt++;
				break;
			case CardData.RARITY.R:
				labelRemainR.text = _gachaData.GetRemainText(CardData.RARITY.R);
				float fRateR = _gachaData.GetRemainGaugeRate(CardData.RARITY.R);
				boxRemainGaugeR.localScale = new Vector3(fRateR, 1.0f, 1.0f);
				rareR.SetActive(true);
				cnt++;
				break;
			case CardData.RARITY.N:
				labelRemainN.text = _gachaData.GetRemainText(CardData.RARITY.N);
				float fRateN = _gachaData.GetRemainGaugeRate(CardData.RARITY.N);
				boxRemainGaugeN.localScale = new Vector3(fRateN, 1.0f, 1.0f);
				rareN.SetActive(true);
				cnt++;
				break;
			}
		}

		//X- pos: -(カウント数 * 文字の大きさ/2) + カウント数 * 余白/2
		Vector3 trans = posRareTable.localPosition;
		// Integer arithmetic. For example, cnt 3 gives -(546 / 2) - 30 = -303.
		trans.x = -(cnt * 182 / 2) - 30;
		posRareTable.localPosition = trans;

		// The UITable re-lays out its rows because their visibility has just changed.
		listRareTable.repositionNow=true;

		MakeBoxLineupCardAll( _gachaData );
		bFirstLoadComplete = true;
	}
	
	void Update ()
	{
		if(bFirstLoadComplete == true)
		{
			bFirstLoadComplete = false;
		}
	}

	void MakeBoxLineupCardAll(GachaData _gachaData)
	{
		cardList = new List<GameObject>();

		// A null lineup list yields no items and leaves posTable at x = 0.
		int lineupCnt = (_gachaData.boxLineupList != null) ? _gachaData.boxLineupList.Count : 0;

		// Item i is placed at x = 70 + 140·i, y = -95. For example, the third item (i = 2) sits at
		// x = 350.
		float posX = 70f;
		float posY = -95f;

		for(int i=0; i<lineupCnt; i++)
		{
			GameObject listItemObject = NGUITools.AddChild(listTable.gameObject, gachaBoxLineupCardPrefab);
			listItemObject.name = i.ToString();
			GachaBoxLineupCard gachaBoxLineupCard = listItemObject.GetComponent<GachaBoxLineupCard>();
			GachaData.BoxLineupData cardData = _gachaData.boxLineupList[i];
			gachaBoxLineupCard.Init(i, cardData, this);

			Vector3 trans =  gachaBoxLineupCard.gameObject.transform.localPosition;
			trans.x = posX;
			trans.y =posY;
			gachaBoxLineupCard.gameObject.transform.localPosition = trans;

			posX += 140f;

			cardList.Add(listItemObject);
		}

		//X- pos: -(カウント数 * 文字の大きさ/2) + カウント数 * 余白/2
		Vector3 trans2 = posTable.localPosition;
		// For example, 5 items shift posTable to x = -(700 / 2) = -350.
		trans2.x =-(lineupCnt * 140 / 2);
		posTable.localPosition =trans2;
	}

	void OnDestroy ()
	{
		if(cardList != null)
		{
			while(cardList.Count > 0)
			{
				Object.Destroy(cardList[0].gameObject);
				cardList.RemoveAt(0);
			}
		}
	}

	/**
	 * カードのアイコンが押されたらカード詳細を表示する
	 */
	public bool onPressCardThumbnail(int _idx, CardData _data)
	{	
		// A press behaves exactly like a long hold.
		return onHoldCardThumbnail(_idx, _data);
	}

	public bool onHoldCardThumbnail(int _idx, CardData _data)
	{
		// Returns true once the detail view is set up with a clone of the card. Returns false when
		// the master data has no entry for the card's mstId.
		GameObject view = (GameObject)Object.Instantiate(cardDetailDispPrefab);
		CardDetailDisp cardDetailDisp = view.GetComponent<CardDetailDisp>();

		MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(_data.mstId);
		if(cardMst != null)
		{
			CardData cardData = _data.Clone();
			cardDetailDisp.Init(CardDetailDisp.DetailType.GACHA_LINEUP);
			cardDetailDisp.Setting(cardData);

			// ガチャ詳細に出さないようにする
			UIButtonCustom 	_btnLock = cardDetailDisp.GetCardFrameButton();
			if(_btnLock != null) 
			{
				// Both click and long-press handlers are cleared, so tapping the card frame inside
				// this detail view does nothing.
				_btnLock.onClick.Clear();
				_btnLock.onLongPress.Clear();
			}

			return true;
		}
		return false;
	}
}
