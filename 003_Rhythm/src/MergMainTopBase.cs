/*
 * Drives the enhancement-lesson screen, where one base card and up to ten material cards are
 * picked from the user's stock. SetThumbnail is the central refresh: it loads card data by id,
 * fills the labels and thumbnails, previews level and skill gains, and caches the skill value that
 * MakeMergeFlag later reads. Thumbnail presses and button clicks change Controller.Mode to move to
 * the selection or animation screens. The decide flow runs in order: OnClickDecide builds a
 * MergInfo of warning flags, then CheckCanMerge and OnClickQuestionDialog call each other, showing
 * one confirmation dialog per flag until none remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// メイン下層クラス
/// </summary>
public class MergMainTopBase : MonoBehaviour, CardThumbnailInterface
{
	[SerializeField]
	public CardMainController Controller;			//コントローラ

	[SerializeField]
	public GameObject CardDetailDispPrefab;		//カード詳細

	[SerializeField] 
	public CardThumbnail ThumbnailBase;			//カードサムネイル

	[SerializeField]
	public UITexture CardBg;						//カード背景

	[SerializeField]
	public UITexture CardChara;					//カードチャラ

	[SerializeField]
	public UITexture CardFrame;					//カードフレーム

	[SerializeField]
	public Transform ThumbnailListBase;			//カードサムネイルリストベース

	[SerializeField]
	public UILabel[] LabelList = new UILabel[(int)LABEL_LIST_ID.LV_SLASH + 1];					//データラベルリスト

	enum LABEL_LIST_ID
	{
		LV_NOW = 0,
		LV_MAX,
		PERFORM,
		STAMINA,
		SKL_NAME,
		SKL_LV,
		LV_TITLE,
		LV_SLASH,
	}

	[SerializeField]
	public CardThumbnail[] ThumbList = new CardThumbnail[MERG_MATERIAL_LENGTH];				//カードサムネイルリスト

	[SerializeField]
	public Transform[] GaugeExpList = new Transform[2];				//ゲージリスト

	enum GAUGE_EXP
	{
		NOW_GAUGE = 0,
		ADD_GAUGE,
	}

	[SerializeField]
	public GameObject LvUpFrame;					//レベルアップ数値ベース

	[SerializeField]
	public UISprite[] LvUpNumber = new UISprite[3];

	[SerializeField]
	public GameObject SkillLvUpFrame;				//スキルレベルアップ数値ベース

	[SerializeField]
	public UILabel SkillUpText;					//スキルレベルアップ数値

	[SerializeField]
	public TriangleDecideBtnController TriangleDecideBtn;		//決定ボタン

	/// <summary>
	/// Every click and thumbnail handler returns early while this is true; OnEnable resets it.
	/// </summary>
	private bool m_isDecide;				//決定済みか
	private ulong kBaseDataId;
	private CardData m_BaseCardData;
	private SimpleDialogCtrl mDialogCtrl;
	private GameObject mCardDetailDisp;

	public ulong SelectBaseDataId		{ get { return kBaseDataId; } }
	public void SetSelectBaseDataId(ulong _dataId) { kBaseDataId = _dataId; }

	public CardData SelectBaseCardData	{ get { return m_BaseCardData; } }

	private List<ulong> mMaterialDataIds = new List<ulong>();

	public List<ulong> SelectMaterialDataIds
	{
		get { return mMaterialDataIds; }
	}

	public void SetSelectMaterialDataIds(List<ulong> _list) { mMaterialDataIds = _list; }
	
	private List<CardData> m_MaterialCardDatas = new List<CardData>();

	public List<CardData> SelectMaterialCardDatas
	{
		get { return m_MaterialCardDatas; }
	}

	/// <summary>
	/// Reads m_mergInfo, so it only has a value after MakeMergeFlag has created one, and
	/// CheckCanMerge clears isLevelMax once its dialog has been shown.
	/// </summary>
	public bool IsMaxLvFlg { get { return m_mergInfo.isLevelMax; } }

	/// <summary>
	/// このウィンドウでどのカード詳細を開いてるか
	/// </summary>
	public ulong GetSelectMaterialCardDataId	{ get { return kSelectCardDataId; } }
	/// <summary>
	/// Data id of the material card last pressed, or 0 when an empty slot was pressed; set in
	/// onPressCardThumbnail.
	/// </summary>
	private ulong kSelectCardDataId;

	public void SetDialogCtrl(SimpleDialogCtrl _dialog) { mDialogCtrl = _dialog; }

	private const int MERG_MATERIAL_LENGTH = 10;

	void Start()
	{
		// Registers this object as the callback target, so presses and holds on the base and
		// material thumbnails reach onPressCardThumbnail and onHoldCardThumbnail.
		ThumbnailBase.SetInterface( this );
		for (int i = 0; i < ThumbList.Length; i++)
		{
			ThumbList[i].SetInterface( this );
		}
	}

	void OnEnable()
	{
        m_isDecide = false;
	}

	/// <summary>
	/// サムネイルセット
	/// </summary>
	/// <param name="_baseDataId"></param>
	/// <param name="_materialDataId"></param>
	public void SetThumbnail( ulong _baseDataId, List<ulong> _materialDataIds )
	{
		// Stores the ids first, because MakeMergeFlag and OnClickAutoSelect read these fields
		// later rather than the labels.
		kBaseDataId = _baseDataId;
		mMaterialDataIds = _materialDataIds;

		CardData baseCardData = null;
		List<CardData> materialCardDataList = new List<CardData>();
		// A base id of 0 means no base is chosen; the else branch shows dashes and an empty
		// thumbnail instead.
		if( _baseDataId > 0 )
		{
			CardData cardData = Singleton<UserStatus>.GetInstance().GetCardData( _baseDataId );
			baseCardData = cardData;
			CardThumbnail.CardThumbnailInitParam cardThumbnailInitParam = new CardThumbnail.CardThumbnailInitParam( 0, cardData );
			ThumbnailBase.Init( cardThumbnailInitParam );

			// Cards whose level limit has been raised get a different colour on all four level
			// labels.
			bool isOver = cardData.IsLvLimitOver();
			CardMainCalcUtil.SetLevelLabelColor( LabelList [(int)LABEL_LIST_ID.LV_NOW], isOver, CardMain.LevelLabelColorSetting );		//現在レベル
			CardMainCalcUtil.SetLevelLabelColor( LabelList [(int)LABEL_LIST_ID.LV_MAX], isOver, CardMain.LevelLabelColorSetting );		//最大レベル
			CardMainCalcUtil.SetLevelLabelColor( LabelList [(int)LABEL_LIST_ID.LV_TITLE], isOver, CardMain.LevelLabelColorSetting );	//「Lv」
			CardMainCalcUtil.SetLevelLabelColor( LabelList [(int)LABEL_LIST_ID.LV_SLASH], isOver, CardMain.LevelLabelColorSetting );	//スラッシュ

			LabelList [(int)LABEL_LIST_ID.LV_NOW].text = cardData.levelNum.ToString();
			LabelList [(int)LABEL_LIST_ID.LV_MAX].text = cardData.levelMax.ToString();

			LabelList [(int)LABEL_LIST_ID.PERFORM].text = cardData.performance.ToString();
			LabelList [(int)LABEL_LIST_ID.STAMINA].text = cardData.toughness.ToString();

			// Only the first skill entry is shown; cards without an active skill show placeholder
			// text.
			LabelList [(int)LABEL_LIST_ID.SKL_NAME].text = cardData.isSkillEnable ? cardData.skill[0].name : "なし";
			LabelList [(int)LABEL_LIST_ID.SKL_LV].text = cardData.isSkillEnable ? "(Lv." + cardData.skill[0].level + ")" : "(Lv.--)";
		}
		else
		{
			CardMainCalcUtil.SetLevelLabelColor( LabelList [(int)LABEL_LIST_ID.LV_NOW], false, CardMain.LevelLabelColorSetting );		//現在レベル
			CardMainCalcUtil.SetLevelLabelColor( LabelList [(int)LABEL_LIST_ID.LV_MAX], false, CardMain.LevelLabelColorSetting );		//最大レベル
			CardMainCalcUtil.SetLevelLabelColor( LabelList [(int)LABEL_LIST_ID.LV_TITLE], false, CardMain.LevelLabelColorSetting );		//「Lv」
			CardMainCalcUtil.SetLevelLabelColor( LabelList [(int)LABEL_LIST_ID.LV_SLASH], false, CardMain.LevelLabelColorSetting );	//スラッシュ

			CardThumbnail.CardThumbnailInitParam cardThumbnailInitParam = new CardThumbnail.CardThumbnailInitParam( 0, null );
			ThumbnailBase.Init( cardThumbnailInitParam );

			LabelList [(int)LABEL_LIST_ID.LV_NOW].text = "---";
			LabelList [(int)LABEL_LIST_ID.LV_MAX].text = "---";

			LabelList [(int)LABEL_LIST_ID.PERFORM].text = "-------";
			LabelList [(int)LABEL_LIST_ID.STAMINA].text = "-------";

			LabelList [(int)LABEL_LIST_ID.SKL_NAME].text = "なし";
			LabelList [(int)LABEL_LIST_ID.SKL_LV].text = "(Lv.--)";
		}
		bool isMaterial = false;
		if (_materialDataIds != null)
		{
			for (int i = 0; i < ThumbList.Length; i++)
			{
				// Slots beyond the id count are cleared with null data, so fewer than ten ids
				// leave the trailing slots empty, and ids past the tenth are ignored.
				if (i < _materialDataIds.Count)
				{
					CardData cardData = Singleton<UserStatus>.GetInstance().GetCardData(_materialDataIds[i]);
					materialCardDataList.Add(cardData);
					CardThumbnail.CardThumbnailInitParam cardThumbnailInitParam = new CardThumbnail.CardThumbnailInitParam(i, cardData);
					ThumbList[i].Init(cardThumbnailInitParam);
					// The attribute highlight needs both cards loaded; a material whose attribute
					// matches the base, or is ALL, lights up its own slot and the base thumbnail.
					if (cardData != null && baseCardData != null)
					{ 
						if (cardData.attribute == baseCardData.attribute || cardData.attribute == CardData.ATTRIBUTE.ALL)
						{
							ThumbList[i].ShowAttributeEffect(true);
							ThumbnailBase.ShowAttributeEffect(true);
						}
					}
					// Set for any id in range, even when its card data is null, so it only tracks
					// whether the list had entries.
					isMaterial = true;
				}
				else
				{
					CardThumbnail.CardThumbnailInitParam cardThumbnailInitParam = new CardThumbnail.CardThumbnailInitParam(i, null);
					ThumbList[i].Init(cardThumbnailInitParam);
				}
			}
		}
		else
		{
			for (int i = 0; i < ThumbList.Length; i++)
			{
				CardThumbnail.CardThumbnailInitParam cardThumbnailInitParam = new CardThumbnail.CardThumbnailInitParam(i, null);
				ThumbList[i].Init(cardThumbnailInitParam);
			}
		}
		// The decide button is enabled only when a base id is set and at least one material slot
		// was filled.
		bool b_decideFlg = _baseDataId > 0 && isMaterial;
		TriangleDecideBtn.Setup(b_decideFlg, TriangleDecideBtnController.Type.CASTING);


		Transform exp1 = GaugeExpList [(int)GAUGE_EXP.NOW_GAUGE];
		Transform exp2 = GaugeExpList [(int)GAUGE_EXP.ADD_GAUGE];
		if (baseCardData != null)
		{ 
			float lvPnt = CardMainCalcUtil.GetMergLevelAndPercent(baseCardData, materialCardDataList);
			
			int addLv = 0;
			// Splits the combined value into whole levels and a fraction: for example, 2.35 gives
			// addLv 2 and leaves lvPnt at 0.35 for the gauge.
			while (lvPnt >= 1)
			{
				lvPnt--;
				addLv++;
			}
			// Caps a gain above levelMax at levelMax - 1; with levelMax 50 and addLv 60, addLv
			// becomes 49.
			if (addLv > baseCardData.levelMax)
			{
				addLv = baseCardData.levelMax - 1;
			}
			m_addLevelUp = addLv;
			exp1.gameObject.SetActive(false);
			exp2.gameObject.SetActive(true);
			var max = baseCardData.expMax > 0 ? (float)baseCardData.expNum / baseCardData.expMax : 0;
			float val = lvPnt;
			// The added-EXP gauge width is the leftover fraction, capped at 1.
			exp2.localScale = new Vector3(val < 1 ? val : 1, exp2.localScale.y, exp2.localScale.z);

			if (addLv > 0)
			{
				LvUpFrame.SetActive(true);
				LvUpNumber[0].gameObject.SetActive(true);
				// MERG_MATERIAL_LENGTH is 10, so it works as the decimal base here: addLv 123
				// gives ones 3, tens (123/10)%10 = 2 and hundreds (123/100)%10 = 1.
				ChangeSprite(LvUpNumber[0], "cast_num_" + (addLv % MERG_MATERIAL_LENGTH));

				if (addLv >= 10)
				{
					LvUpNumber[1].gameObject.SetActive(true);
					ChangeSprite(LvUpNumber[1], "cast_num_" + (addLv / MERG_MATERIAL_LENGTH) % MERG_MATERIAL_LENGTH);

					if (addLv >= 100)
					{
						LvUpNumber[2].gameObject.SetActive(true);
						ChangeSprite(LvUpNumber[2], "cast_num_" + (addLv / 100) % MERG_MATERIAL_LENGTH);
					}
					else
					{
						LvUpNumber[2].gameObject.SetActive(false);
					}
				}
				else
				{
					LvUpNumber[1].gameObject.SetActive(false);
					LvUpNumber[2].gameObject.SetActive(false);
				}
			}
			else
			{
				LvUpFrame.SetActive(false);
				// With no predicted gain and the base already at or above its level cap, both
				// gauges are hidden.
				if (baseCardData.levelNum >= baseCardData.levelMax)
				{
					exp1.gameObject.SetActive(false);
					exp2.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			exp1.gameObject.SetActive(false);
			exp2.gameObject.SetActive(false);
			LvUpFrame.SetActive(false);
		}
		SkillLvUpFrame.SetActive(true);

		// Without a base card the skill preview is 0; the value is stored before clamping, so
		// MakeMergeFlag sees the true total.
		float sklUpPnt = baseCardData != null ? CardMainCalcUtil.GetMergSkill(baseCardData, materialCardDataList) : 0;
		m_SkillUpEXP = sklUpPnt;
		SkillUpText.gameObject.SetActive(true);
		var col = Color.black;
		// A total above 100 is shown in red and displayed as 100; for example, 130 shows "100" in
		// red while m_SkillUpEXP stays 130.
		if (sklUpPnt > 100)
		{
			col = Color.red;
			sklUpPnt = 100;
		}
		// The level-up image appears once the clamped value reaches 100, including exactly 100.
		SkillLvUpFrame.transform.FindChild("LvUpImg").gameObject.SetActive(sklUpPnt >= 100);
		SkillLvUpFrame.transform.FindChild("LabelSklPercent").GetComponent<UILabel>().color = col;
		SkillLvUpFrame.transform.FindChild("LabelSklLv").GetComponent<UILabel>().color = col;
		SkillUpText.text = sklUpPnt.ToString();
	}

	/// <summary>
	/// Sets the sprite name, then resizes the widget to that atlas sprite's own width and height so
	/// digits of different widths draw at their natural size.
	/// </summary>
	private void ChangeSprite(UISprite spr_, string name_)
	{
		spr_.spriteName = name_;
		var data = spr_.GetAtlasSprite();
		spr_.width = data.width;
		spr_.height = data.height;
	}

	//カードサムネイル判定通知
	public bool onPressCardThumbnail( int _idx, CardData _data )
	{
		// Returning false tells the thumbnail the press was not handled.
		if( m_isDecide )
		{
			return false;
		}

		// An index equal to MERG_MATERIAL_LENGTH, one past the last material slot, opens base
		// selection; any other index opens material selection.
		if (_idx == MERG_MATERIAL_LENGTH)
		{
            Controller.Mode = CardMainController.MODE.MERG_BASE_SELECT;
		}
		else
		{
			kSelectCardDataId = (_data != null) ? _data.dataId : 0;
			Controller.Mode = CardMainController.MODE.MERG_MATERIAL_SELECT;
		}

		return true;
	}

	/// <summary>
	/// カードホールド
	/// </summary>
	/// <param name="_idx"></param>
	/// <param name="_data"></param>
	/// <returns></returns>
	public bool onHoldCardThumbnail( int _idx, CardData _data )
	{
		// Empty slots carry null data and do not open the detail view.
		if( _data == null )
		{
			return false;
		}

		// The detail view is instantiated and filled only on the first hold; later holds only
		// reactivate that same instance.
		if (mCardDetailDisp == null)
		{
			mCardDetailDisp = (GameObject)Instantiate(CardDetailDispPrefab);
			var disp = mCardDetailDisp.GetComponent<CardDetailDisp>();
			disp.Init(CardDetailDisp.DetailType.DEFAULT);
			disp.Setting(_data, null);
		}
		mCardDetailDisp.SetActive(true);

		return true;
	}

	public void OnClickTgtListThumnail()
	{
		if( m_isDecide )
		{
			return;
		}

		// Takes the index from the pressed button's name after the first underscore, so a name
		// like "Thumb_3" gives 3; int.Parse throws if that part is missing or not a number.
		string[] nameList = UIButton.current.name.Split( '_' );
		int idx = int.Parse( nameList[ 1 ] );

		Debug.Log( idx );

		Controller.Mode = CardMainController.MODE.MERG_MATERIAL_SELECT;
	}

	public void OnClickAutoSelect()
	{
		if( m_isDecide )
		{
			return;
		}

		CardData card = Singleton<UserStatus>.GetInstance().GetCardData(kBaseDataId);

		//デッキ情報を取得
		var deckCards = new Hashtable();
		// The base card and every card in any player deck are collected as keys so they are never
		// chosen as material; ContainsKey skips cards that appear in more than one deck.
		deckCards.Add(kBaseDataId, 0);
		for(int i = 0; i < Singleton<UserStatus>.GetInstance().playerDecks.Count; i++)
		{
			var deck = Singleton<UserStatus>.GetInstance().playerDecks[i];
			for (int j = 0; j < deck.cardList.Count; j++)
			{
				var card2 = deck.cardList[j];
				if (deckCards.ContainsKey(card2.cardDataId))
				{
					continue;
				}
				deckCards.Add(card2.cardDataId, 0);
			}
		}

		var cardList = new List<CardData>();

		for(int i = 0; i < Singleton<UserStatus>.GetInstance().cardStock.Count; i++)
		{
			CardData tmpCard = Singleton<UserStatus>.GetInstance().cardStock[i];

			//進化前で最高レアのものは対象外
			if (tmpCard.cardType != CardData.CARD_TYPE.MERG && tmpCard.rarity >= CardData.RARITY.R)
			{
				continue;
			}

			//現在進行形で覚醒している元カードを素材にしようとしている時点でそいつは落とす
			if (tmpCard.cardType != CardData.CARD_TYPE.MERG && tmpCard.awake > 0)
			{
				continue;
			}

			//覚醒、限界突破可能状態のカードは対象外
			if (tmpCard.cardType == CardData.CARD_TYPE.AWAKE_ONLY
			 || tmpCard.cardType == CardData.CARD_TYPE.LIMIT_ONLY
			 || tmpCard.cardType == CardData.CARD_TYPE.AWAKE_LIMIT)
			{
				continue;
			}

			//ロックされているカードは対象外
			if (tmpCard.isLock == 1)
			{
				continue;
			}

			//両方のデッキにも同じカードが入っていないこと
			if (deckCards.ContainsKey(tmpCard.dataId))
			{
				continue;
			}

			//覚醒によってなれるカード未所持かつ、非覚醒状態である場合は対象外
			if (tmpCard.cardType != CardData.CARD_TYPE.MERG && tmpCard.awake == 0 ) 
			{
				if (!Singleton<UserStatus>.GetInstance().IsAlreadyObtainedCard( tmpCard.awakeAfterId ))
				{
					continue;
				}
			}
			if (tmpCard.AwakeState == CardData.AWAKE_STATE.REVOL)
			{
				continue;
			}

			if (tmpCard.IsPrivateModeCast())
			{
				continue;
			}

			cardList.Add(tmpCard);
		}

		//ベースカード情報を取得
		var baseCard = Singleton<UserStatus>.GetInstance().GetCardData(kBaseDataId);

		//フィルターにかけたカードリストを並べる
		//強化用カード→属性一致→レアリティ→レベルの優先順
		var filterList = cardList.OrderBy(data => data.levelNum)
						.OrderBy(data => data.rarity)
						.OrderBy(data => {
							return baseCard.attribute == data.attribute ? 0 : 1;
						})
						.OrderBy(data => {
							return data.cardType == CardData.CARD_TYPE.MERG ? 0 : 1;
						});

		cardList = filterList.ToList();

		//リストの先頭を素材リストに加えていき、
		//レベル上限に達してしまうものは落とす
		var materialList = new List<CardData>();
		for (int i = 0; i < cardList.Count; i++)
		{
			var card2 = cardList[i];

			// Greedy pass: each candidate is added on trial and removed if the combined level gain
			// would bring the base to levelMax or above, so the kept set stays just under the cap.
			materialList.Add(card2);

			if (materialList.Count != 0)
			{
				float lvPnt = CardMainCalcUtil.GetMergLevelAndPercent(card, materialList);
				int addLv = 0;
				while (lvPnt >= 1)
				{
					lvPnt--;
					addLv++;
				}

				// For example, base level 40 with levelMax 50 keeps a candidate only while the
				// total addLv stays 9 or less.
				if (card.levelNum + addLv >= card.levelMax)
				{
					materialList.Remove(card2);
				}
			}
		}

		//先頭10体を対象に
		var takeCardList = new List<ulong>();
		// At most ten materials are taken, in sorted order, to match the slot count.
		for (int i = 0; i < MERG_MATERIAL_LENGTH; i++)
		{
			if (materialList.Count <= i)
			{
				break;
			}

			CardData card2 = materialList[i];
			takeCardList.Add(card2.dataId);
		}

		//０の場合は警告をだす
		if (takeCardList.Count == 0 || card.levelNum >= card.levelMax)
		{
			var buttonInfo_ = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			buttonInfo_.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open("おまかせ選択", "おまかせ選択の条件に合うキャストはありませんでした。", buttonInfo_,
							false, OnClickDialog);
		}
		else
		{
			// Goes through SetThumbnail so the stored ids, slots and previews all refresh
			// together.
			SetThumbnail(kBaseDataId, takeCardList);
		}
	}

	public void OnClickDialog(int index)
	{
	}

	public void OnClickQuestionDialog(int index)
	{
		// Only index 1 continues the merge; any other index closes the dialog without further
		// action.
		if (index == 1)
		{
			if (m_mergInfo != null)
			{
				// If any flag is still set, CheckCanMerge shows the next warning; once all are
				// cleared, the merge animation starts.
				if (m_mergInfo.isNoAwakeCard || m_mergInfo.isRareCard || m_mergInfo.isLevelMax || m_mergInfo.isSkillUpLimit)
				{
					CheckCanMerge();
				}
				else
				{
					Controller.Mode = CardMainController.MODE.MERG_ANIM;
				}
			}
			else
			{
				Controller.Mode = CardMainController.MODE.MERG_ANIM;
			}
		}
	}

	private MergInfo m_mergInfo;

	private class MergInfo
	{
		/// <summary>
		/// Messages are indexed by casting an INFOTYPE value, so this array's order must match the
		/// enum order.
		/// </summary>
		public static readonly string[] WarningMassage =
		{
			"レッスン相手にＲ(★２)以上の\nキャストが含まれています。\nこのまま実行してよろしいですか？",
			"レッスン相手にベースと\n同じキャストが含まれています。\n強化レッスンではキャストを\n覚醒することはできませんがよろしいですか？",
			"キャストのLvがMAXです。\nこのまま実行してよろしいですか？",
			"スキルLvアップ確率が100％を超えています。\n1回の強化レッスンでは、1Lvまでしかアップしませんが、\nこのまま実行してよろしいですか？",
		};

		public enum INFOTYPE
		{ 
			RARECARD,
			NOAWAKECARD,
			LEVELMAX,
			SKILLUPLIMIT,
		}

		/// <summary>
		/// レアカードが素材に含まれるか
		/// </summary>
		public bool isRareCard;

		/// <summary>
		/// ベースと同じで覚醒できないカードが素材に含まれるか
		/// </summary>
		public bool isNoAwakeCard;

		/// <summary>
		///	ベースカードのレベルがMAXか
		/// </summary>
		public bool isLevelMax;

		/// <summary>
		/// ベースのスキルLvが上限値に達するか
		/// </summary>
		public bool isSkillUpLimit;
	};
	/// <summary>
	/// 強化レッスン処理
	/// </summary>
	public void CheckCanMerge()
	{
		// Shows at most one warning per call, in the order level max, same card that cannot
		// awaken, skill over limit, rare material; each flag is cleared before its dialog opens,
		// so confirming moves on to the next flag. For example, a base at max with a rare material
		// shows the level dialog, then the rare dialog, then starts MERG_ANIM.
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonInfo_ = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
		if (m_mergInfo.isLevelMax)
		{
			//確認フラグを初期化
			m_mergInfo.isLevelMax = false;
			buttonInfo_.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
			buttonInfo_.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open("確認", MergInfo.WarningMassage[(int)MergInfo.INFOTYPE.LEVELMAX], buttonInfo_,
							false, OnClickQuestionDialog, null, new Vector2(700, 400));
		}
		else if (m_mergInfo.isNoAwakeCard)
		{
			//確認フラグを初期化
			m_mergInfo.isNoAwakeCard = false;
			buttonInfo_.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
			buttonInfo_.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open("確認", MergInfo.WarningMassage[(int)MergInfo.INFOTYPE.NOAWAKECARD], buttonInfo_,
							false, OnClickQuestionDialog, null, new Vector2(700, 400) );
		}
		else if (m_mergInfo.isSkillUpLimit)
		{
			//確認フラグを初期化
			m_mergInfo.isSkillUpLimit = false;
			buttonInfo_.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
			buttonInfo_.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open("確認", MergInfo.WarningMassage[(int)MergInfo.INFOTYPE.SKILLUPLIMIT], buttonInfo_,
							false, OnClickQuestionDialog, null, new Vector2(700, 400));
		}
		else if (m_mergInfo.isRareCard)
		{
			//確認フラグを初期化
			m_mergInfo.isRareCard = false;
			buttonInfo_.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
			buttonInfo_.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open("確認", MergInfo.WarningMassage[(int)MergInfo.INFOTYPE.RARECARD], buttonInfo_,
							false, OnClickQuestionDialog, null, new Vector2(700, 400));
		}
		else
		{
			Controller.Mode = CardMainController.MODE.MERG_ANIM;
		}
	}

	/// <summary>
	/// 覚醒画面へ移行
	/// </summary>
	public void OnClickToMakeUp()
	{
		if( m_isDecide )
		{
			return;
		}

		// Goes to the awakening main screen when the base already has awakening materials, and
		// otherwise to awakening base selection.
		if( CardMain.GetAwakeMaterialCardByUserStatus( kBaseDataId ).Count > 0 )
		{
			Controller.Mode = CardMainController.MODE.AWAKE_MAIN;
		}
		else
		{
			Controller.Mode = CardMainController.MODE.AWAKE_BASE_TOP;
		}
	}

	/// <summary>
	/// ベースカード選択へ移行
	/// </summary>
	public void OnClickBaseChange()
	{
		if( m_isDecide )
		{
			return;
		}

		Controller.Mode = CardMainController.MODE.MERG_BASE_SELECT;
	}

	/// <summary>
	/// 決定
	/// </summary>
	public void OnClickDecide()
	{
		if( m_isDecide )
		{
			return;
		}

		// Cleared first so a failed check in MakeMergeFlag leaves it null and no dialog chain
		// starts.
		m_mergInfo = null;
		MakeMergeFlag();
		if (m_mergInfo != null)
		{
			CheckCanMerge();
		}
	}

	/// <summary>
	/// 強化確認フラグの作成
	/// </summary>
	public void MakeMergeFlag()
	{
		var buttonInfo_ = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
		// Each missing selection opens an error dialog, plays an error sound and returns before
		// m_mergInfo is created.
		if (kBaseDataId <= 0)
		{
			buttonInfo_.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open("キャスト未選択", "キャストを選択してください。", buttonInfo_,
							false, OnClickDialog);
			AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return;
		}
		else if ((mMaterialDataIds == null) || (mMaterialDataIds.Count <= 0))
		{
			buttonInfo_.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open("キャスト未選択", "レッスン相手を選択してください。", buttonInfo_,
							false, OnClickDialog);
			AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return;
		}

		m_mergInfo = new MergInfo();

		//ベースカード読み込み
		m_BaseCardData = Singleton<UserStatus>.GetInstance().GetCardData(kBaseDataId);
		Hashtable materialDic = new Hashtable();

		if (m_BaseCardData.levelNum >= m_BaseCardData.levelMax)
		{
			m_mergInfo.isLevelMax = true;
		}

		// Relies on m_SkillUpEXP from the last SetThumbnail call, so the preview must have been
		// refreshed for the current selection.
		if (m_SkillUpEXP > 100)
		{
			m_mergInfo.isSkillUpLimit = true;
		}

		m_MaterialCardDatas.Clear();
		foreach (ulong dataId in mMaterialDataIds)
		{
			// Hashtable.Add throws on a repeated key, so duplicate material ids stop the loop
			// here.
			materialDic.Add(dataId, true);

			CardData card = Singleton<UserStatus>.GetInstance().GetCardData(dataId);
			m_MaterialCardDatas.Add(card);

			if (card.rarity >= CardData.RARITY.R)
			{
				m_mergInfo.isRareCard = true;
			}

			//生成したCardDataが素材のCardDataと同じだったら処理の都合上Lvだけ上げて覚醒しない
			if (card.mstId == m_BaseCardData.mstId && m_BaseCardData.awake == 0)
			{
				if (!Singleton<UserStatus>.GetInstance().IsAlreadyObtainedCard( m_BaseCardData.awakeAfterId ))
				{ 
					m_mergInfo.isNoAwakeCard = true;
				}
			}
		}
	}

    /// <summary>
    /// Unclamped skill-up value from the last SetThumbnail call; values above 100 set
    /// isSkillUpLimit.
    /// </summary>
    private float m_SkillUpEXP;
    /// <summary>
    /// Level gain from the last SetThumbnail call, after the levelMax - 1 cap.
    /// </summary>
    private int m_addLevelUp;
}
