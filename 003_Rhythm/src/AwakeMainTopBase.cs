/*
 * Runs the card awakening and limit-break screen. SetThumbnail takes a base card id and a material
 * card id, loads both from UserStatus, and fills three panels: base, material, and a predicted
 * result. The result panel is built only when both cards exist and the player already owns the
 * card the base would awaken into. Thumbnail callbacks and button handlers switch Controller.Mode
 * to the selection screens, the merge screens or the awakening animation. OnClickDecide runs its
 * checks in a fixed order; accepting a warning dialog sets an OK flag and calls OnClickDecide
 * again, and each SetThumbnail call clears those flags.
 */
using UnityEngine;
using static MasterData;


/// <summary>
/// Implements CardThumbnailInterface so that the three CardThumbnail components, once Start
/// registers this object, send their press and hold events to onPressCardThumbnail and
/// onHoldCardThumbnail.
/// </summary>
public class AwakeMainTopBase : MonoBehaviour , CardThumbnailInterface
{
	/// <summary>
	/// All screen changes go through Controller.Mode, and the limit-break confirmation dialog also
	/// comes from this controller.
	/// </summary>
	public CardMainController Controller;
	/// <summary>
	/// Instantiated on the first hold of a filled thumbnail and reused on later holds.
	/// </summary>
	public GameObject CardDetailDispPrefab;

	// カード情報
	public CardThumbnail ThumbnailResult;
	public UITexture CardBg;
	public UITexture CardChara;
	public UITexture CardFrame;
	// ベースのカード情報
	public CardThumbnail ThumbnailBase;
	public UITexture ThumbnailBaseTex;
	// 対象のカード情報
	public CardThumbnail ThumbnailTgt;
	public UITexture ThumbnailTgtTex;
	// labelList順
	private enum LABEL_LIST_ID
	{
		LV_NOW,
		LV_MAX,
		PERFORM,
		STAMINA,
		NAME,
		LV_TITLE,
		LV_SLASH,
	}
	/// <summary>
	/// The array is sized LV_SLASH + 1 = 7, one slot per LABEL_LIST_ID entry, and it is indexed by
	/// that enum, so elements must be assigned in enum order. The result panel writes only slots 0
	/// to 3.
	/// </summary>
	public UILabel[] ResultLabelList = new UILabel[(int)LABEL_LIST_ID.LV_SLASH + 1];     // ラベル
	public UISprite ResultRarity;         // レア度
	public Transform ResultFriendBase;    // なかよし度
	public Transform ResultLimitBreakFrame;
	/// <summary>
	/// Active only in limit-break mode, when either card has awake &gt; 0.
	/// </summary>
	public Transform ResultLimitLvFrame;
	public UILabel[] BaseLabelList = new UILabel[(int)LABEL_LIST_ID.LV_SLASH + 1];       // ラベル
	public UISprite BaseRarity;           // レア度
	public Transform BaseFriendBase;      // なかよし度
	public Transform BaseLimitBreakFrame;
	public UILabel[] OtherLabelList = new UILabel[(int)LABEL_LIST_ID.LV_SLASH + 1];      // ラベル
	public UISprite OtherRarity;          // レア度
	public Transform OtherFriendBase;     // なかよし度
	public Transform OtherLimitBreakFrame;
	/// <summary>
	/// Parent of the child objects "CastInfoGentotsu" and "CastInfoKakusei"; SetThumbnail shows one
	/// or neither of them, depending on m_isLimitBreak and whether both cards are selected.
	/// </summary>
	public Transform AwakeTypeBase;
	
	// 実行ボタン
	public TriangleDecideBtnController TriangleDecideBtn;

	/// <summary>
	/// Every click handler returns early while this is true; OnEnable resets it to false.
	/// </summary>
	bool m_isDecide = false;
	/// <summary>
	/// True when the base or the material has awake &gt; 0. It selects the limit-break path instead
	/// of plain awakening.
	/// </summary>
	bool m_isLimitBreak;
	/// <summary>
	/// The Over flags are computed by SetThumbnail. The matching OK flags record that the user
	/// accepted the warning dialog for that case. SetThumbnail clears all four flags.
	/// </summary>
	bool m_isOverLimitBreak;
	bool m_isOverLimitBreakOK;
	bool m_isOverRarity;
	bool m_isOverRarityOK;

	/// <summary>
	/// Child objects are found by name and cached on each SetThumbnail call; they stay hidden until
	/// a card fills their panel.
	/// </summary>
	GameObject m_ResultImgFriendIcon;
	GameObject m_ResultGaugeFriend;
	GameObject m_BaseImgFriendIcon;
	GameObject m_BaseGaugeFriend;
	/// <summary>
	/// Gauge fill object: SetThumbnail sets its x scale to 0 for any loaded card. No bar object is
	/// cached for the result panel.
	/// </summary>
	GameObject m_BaseGaugeBar;
	GameObject m_OtherImgFriendIcon;
	GameObject m_OtherGaugeFriend;
	GameObject m_OtherGaugeBar;

	GameObject mCardDetailDisp;

	CardData mCardBaseData;
	CardData mCardMaterialData;
	/// <summary>
	/// Preview of the awakened card, built by SetThumbnail; it stays null when no preview can be
	/// made.
	/// </summary>
	CardData mCardResultData;

	SimpleDialogCtrl mDialogCtrl = null;

	/// <summary>
	/// 選択中ベースカードのDataId
	/// </summary>
	public ulong SelectBaseDataId
	{
		get
		{
			// Returns 0 when nothing is selected. SetThumbnail also treats 0 as "no base".
			return (this.mCardBaseData != null) ? this.mCardBaseData.dataId : 0;
		}
	}
	
	/// <summary>
	/// ベースカードを設定
	/// </summary>
	/// <param name="_dataId"></param>
	public void SetSelectBaseDataId(ulong _dataId)
	{
		// Only replaces the stored card data; the panels are redrawn only when SetThumbnail runs.
		this.mCardBaseData = Singleton<UserStatus>.GetInstance().GetCardData(_dataId);
	}
	/// <summary>
	/// 選択中素材カードのDataId
	/// </summary>
	public ulong SelectMaterialDataId
	{
		get
		{
			return (this.mCardMaterialData != null) ? this.mCardMaterialData.dataId : 0;
		}
	}
	/// <summary>
	/// 素材カードを設定
	/// </summary>
	/// <param name="_dataId"></param>
	public void SetSelectMaterialDataId(ulong _dataId)
	{
		this.mCardMaterialData = Singleton<UserStatus>.GetInstance().GetCardData(_dataId);
	}
	/// <summary>
	/// ダイアログを設定
	/// </summary>
	/// <param name="_dialog"></param>
	public void SetDialogCtrl(SimpleDialogCtrl _dialog)
	{
		this.mDialogCtrl = _dialog;
	}

	/// <summary>
	/// Sets the sprite, then resizes the widget to the atlas sprite's own width and height, so star
	/// sprites of different sizes are not stretched to the previous one's dimensions.
	/// </summary>
	private void ChangeSprite(UISprite spr_, string name_)
	{
		spr_.spriteName = name_;
		var sprData = spr_.GetAtlasSprite();
		spr_.width = sprData.width;
		spr_.height = sprData.height;
	}

	// 初期化
	void Start()
	{
		// Registration must happen before any thumbnail input can reach the handlers below.
		this.ThumbnailResult.SetInterface(this);
		this.ThumbnailBase.SetInterface(this);
		this.ThumbnailTgt.SetInterface(this);
	}

	void OnEnable()
	{
		// Re-enabling the screen clears the decide lock.
		m_isDecide = false;
	}

	/// <summary>
	/// 表示更新
	/// </summary>
	/// <param name="_baseDataId">ベースキャストのDataId</param>
	/// <param name="_materialDataId">素材キャストのDataId</param>
	public void SetThumbnail(ulong _baseDataId, ulong _materialDataId)
	{
		// Set only when a base id was given; together with mCardMaterialData it decides whether a
		// preview is attempted.
		bool isBaseExist = false;
		// The selections, the preview and the warning flags are rebuilt from the ids passed in, so
		// nothing from the previous call carries over.
		this.mCardBaseData = null;
		this.mCardMaterialData = null;
		this.mCardResultData = null;
		this.m_isOverLimitBreak = false;
		this.m_isOverLimitBreakOK = false;
		this.m_isOverRarity = false;
		this.m_isOverRarityOK = false;

		// Resultステータス
		this.ResultLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
		this.ResultLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
		this.ResultLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-------";
		this.ResultLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-------";
		this.ResultRarity.enabled = false;
		// なかよし度
		this.m_ResultImgFriendIcon = this.ResultFriendBase.SafeFind("ImgFriendIcon").gameObject;
		this.m_ResultImgFriendIcon.SetActive(false);
		this.m_ResultGaugeFriend = this.ResultFriendBase.SafeFind("GaugeFriendBase").gameObject;
		this.m_ResultGaugeFriend.SetActive(false);

		// Baseステータス
		this.BaseLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
		this.BaseLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
		this.BaseLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-------";
		this.BaseLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-------";
		this.BaseLabelList[(int)LABEL_LIST_ID.NAME].text = string.Empty;
		this.BaseRarity.enabled = false;
		// なかよし度
		this.m_BaseImgFriendIcon = this.BaseFriendBase.SafeFind("ImgFriendIcon").gameObject;
		this.m_BaseImgFriendIcon.SetActive(false);
		this.m_BaseGaugeFriend = this.BaseFriendBase.SafeFind("GaugeFriendBase").gameObject;
		this.m_BaseGaugeFriend.SetActive(false);
		this.m_BaseGaugeBar = this.m_BaseGaugeFriend.transform.SafeFind("GaugeExpNow").gameObject;

		// Otherステータス
		this.OtherLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
		this.OtherLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
		this.OtherLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-------";
		this.OtherLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-------";
		this.OtherLabelList[(int)LABEL_LIST_ID.NAME].text = string.Empty;
		this.OtherRarity.enabled = false;
		// なかよし度
		this.m_OtherImgFriendIcon = this.OtherFriendBase.SafeFind("ImgFriendIcon").gameObject;
		this.m_OtherImgFriendIcon.SetActive(false);
		this.m_OtherGaugeFriend = this.OtherFriendBase.SafeFind("GaugeFriendBase").gameObject;
		this.m_OtherGaugeFriend.SetActive(false);
		this.m_OtherGaugeBar = this.m_OtherGaugeFriend.transform.SafeFind("GaugeExpNow").gameObject;

		// An id of 0 means an empty slot. For a ulong, "> 0" here and "!= 0" in the material
		// branch test the same thing.
		if (_baseDataId > 0)
		{
			// ベース
			CardData baseCard = Singleton<UserStatus>.GetInstance().GetCardData(_baseDataId);
			// This one result colours four labels: the current level, the max level, "Lv." and the
			// slash.
			bool isLvLimitOver = baseCard.IsLvLimitOver();
			// レベルステータス-------------------------------
			// レベル
			CardMainCalcUtil.SetLevelLabelColor(this.BaseLabelList[(int)LABEL_LIST_ID.LV_NOW], isLvLimitOver, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(this.BaseLabelList[(int)LABEL_LIST_ID.LV_MAX], isLvLimitOver, CardMain.LevelLabelColorSetting);
			// Lv.スラッシュ
			CardMainCalcUtil.SetLevelLabelColor(this.BaseLabelList[(int)LABEL_LIST_ID.LV_TITLE], isLvLimitOver, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(this.BaseLabelList[(int)LABEL_LIST_ID.LV_SLASH], isLvLimitOver, CardMain.LevelLabelColorSetting);

			// サムネイル
			var _param = new CardThumbnail.CardThumbnailInitParam(0, baseCard);
			this.ThumbnailBase.Init(_param);

			// ステータス
			this.BaseLabelList[(int)LABEL_LIST_ID.LV_NOW].text = baseCard.levelNum.ToString();
			this.BaseLabelList[(int)LABEL_LIST_ID.LV_MAX].text = baseCard.levelMax.ToString();
			this.BaseLabelList[(int)LABEL_LIST_ID.PERFORM].text = baseCard.performance.ToString();
			this.BaseLabelList[(int)LABEL_LIST_ID.STAMINA].text = baseCard.toughness.ToString();
			this.BaseLabelList[(int)LABEL_LIST_ID.NAME].text = baseCard.nameMain;
			int rarity = (int)baseCard.rarity;
			// The sprite name is built from rarity and awakening, for example rarity 3 with awake
			// 1 gives "cast_star_3b", and with awake 0 gives "cast_star_3a".
			string sufix =  (baseCard.awake > 0) ? "b" : "a";
			string spName = "cast_star_" + rarity.ToString() + sufix;
			this.BaseRarity.enabled = true;
			this.ChangeSprite(this.BaseRarity, spName);
			this.m_BaseImgFriendIcon.SetActive(true);
			this.m_BaseGaugeFriend.SetActive(true);
			// The friendship gauge is shown, but its fill is always set to zero width here.
			float friend = 0.0f;
			this.m_BaseGaugeBar.transform.localScale = new Vector3(friend, 1f, 1f);
			
			// 限界突破表示
			CardMainCalcUtil.ShowLimitBreakStatus(baseCard, this.BaseLimitBreakFrame.transform, true);

			isBaseExist = true;
			// Stored so that the rarity, limit-break and preview steps below, and the later click
			// handlers, see the loaded base.
			mCardBaseData = baseCard;   // 選択中データ
		}
		else
		{
			// レベルステータス-------------------------------
			// レベル
			CardMainCalcUtil.SetLevelLabelColor(this.BaseLabelList[(int)LABEL_LIST_ID.LV_NOW], false, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(this.BaseLabelList[(int)LABEL_LIST_ID.LV_MAX], false, CardMain.LevelLabelColorSetting);
			// Lv.スラッシュ                                       
			CardMainCalcUtil.SetLevelLabelColor(this.BaseLabelList[(int)LABEL_LIST_ID.LV_TITLE], false, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(this.BaseLabelList[(int)LABEL_LIST_ID.LV_SLASH], false, CardMain.LevelLabelColorSetting);

			// サムネイル
			var _param = new CardThumbnail.CardThumbnailInitParam(0, null);
			this.ThumbnailBase.Init(_param);

			this.BaseLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
			this.BaseLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
			this.BaseLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-----";
			this.BaseLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-----";
			this.BaseLabelList[(int)LABEL_LIST_ID.NAME].text = string.Empty;
			// The empty branch hides the limit-break frame directly; the filled branch leaves it
			// to ShowLimitBreakStatus.
			this.BaseLimitBreakFrame.gameObject.SetActive(false);

			this.BaseRarity.enabled = false;
		}

		if (_materialDataId != 0)
		{
			CardData otherCard = Singleton<UserStatus>.GetInstance().GetCardData(_materialDataId);
			bool isLvLimitOver = otherCard.IsLvLimitOver();
			// レベルステータス-------------------------------
			// レベル
			CardMainCalcUtil.SetLevelLabelColor(this.OtherLabelList[(int)LABEL_LIST_ID.LV_NOW], isLvLimitOver, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(this.OtherLabelList[(int)LABEL_LIST_ID.LV_MAX], isLvLimitOver, CardMain.LevelLabelColorSetting);
			// Lv.スラッシュ
			CardMainCalcUtil.SetLevelLabelColor(this.OtherLabelList[(int)LABEL_LIST_ID.LV_TITLE], isLvLimitOver, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(this.OtherLabelList[(int)LABEL_LIST_ID.LV_SLASH], isLvLimitOver, CardMain.LevelLabelColorSetting);

			// サムネイル
			var _param = new CardThumbnail.CardThumbnailInitParam(0, otherCard);
			this.ThumbnailTgt.Init(_param);

			// ステータス
			this.OtherLabelList[(int)LABEL_LIST_ID.LV_NOW].text = otherCard.levelNum.ToString();
			this.OtherLabelList[(int)LABEL_LIST_ID.LV_MAX].text = otherCard.levelMax.ToString();
			this.OtherLabelList[(int)LABEL_LIST_ID.PERFORM].text = otherCard.performance.ToString();
			this.OtherLabelList[(int)LABEL_LIST_ID.STAMINA].text = otherCard.toughness.ToString();
			this.OtherLabelList[(int)LABEL_LIST_ID.NAME].text = otherCard.nameMain;
			int rarity = (int)otherCard.rarity;
			string sufix = (otherCard.awake > 0) ? "b" : "a";
			string spName = "cast_star_" + rarity.ToString() + sufix;
			this.OtherRarity.enabled = true;
			this.ChangeSprite(this.OtherRarity, spName);
			this.m_OtherImgFriendIcon.SetActive(true);
			this.m_OtherGaugeFriend.SetActive(true);
			float friend = 0.0f;
			this.m_OtherGaugeBar.transform.localScale = new Vector3(friend, 1f, 1f);

			// 限界突破表示
			CardMainCalcUtil.ShowLimitBreakStatus(otherCard, this.OtherLimitBreakFrame.transform, true);

			// Stored for the same later checks as the base card above.
			this.mCardMaterialData = otherCard;   // 選択中データ
		}
		else
		{
			// レベルステータス-------------------------------
			// レベル
			CardMainCalcUtil.SetLevelLabelColor(this.OtherLabelList[(int)LABEL_LIST_ID.LV_NOW], false, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(this.OtherLabelList[(int)LABEL_LIST_ID.LV_MAX], false, CardMain.LevelLabelColorSetting);
			// Lv.スラッシュ
			CardMainCalcUtil.SetLevelLabelColor(this.OtherLabelList[(int)LABEL_LIST_ID.LV_TITLE], false, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(this.OtherLabelList[(int)LABEL_LIST_ID.LV_SLASH], false, CardMain.LevelLabelColorSetting);

			// サムネイル
			var _param = new CardThumbnail.CardThumbnailInitParam(0, null);
			this.ThumbnailTgt.Init(_param);
			this.OtherLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
			this.OtherLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
			this.OtherLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-----";
			this.OtherLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-----";
			this.OtherLabelList[(int)LABEL_LIST_ID.NAME].text = string.Empty;
			this.OtherLimitBreakFrame.gameObject.SetActive(false);

			this.OtherRarity.enabled = false;
		}
		// 特レのラベル
		this.TriangleDecideBtn.Setup(this.OtherRarity.enabled, TriangleDecideBtnController.Type.CASTING);

		// Example: base rarity 2 with material rarity 3 sets m_isOverRarity, and OnClickDecide
		// then asks for confirmation before going on.
		if(mCardBaseData != null &&  mCardMaterialData != null &&
			mCardBaseData.rarity < mCardMaterialData.rarity)
		{
			m_isOverRarity = true;
		}

		m_isLimitBreak = false;
		// If either card is already awakened, the operation is treated as a limit break rather
		// than a plain awakening.
		if ((mCardBaseData != null && mCardBaseData.awake > 0) ||
			(mCardMaterialData != null && mCardMaterialData.awake > 0))
		{
			m_isLimitBreak = true;
		}

		if (m_isLimitBreak)
		{
			this.AwakeTypeBase.SafeFind("CastInfoGentotsu").gameObject.SetActive(true);
			this.AwakeTypeBase.SafeFind("CastInfoKakusei").gameObject.SetActive(false);
			this.ResultLimitLvFrame.gameObject.SetActive(true);
		}
		else
		{
			this.AwakeTypeBase.SafeFind("CastInfoGentotsu").gameObject.SetActive(false);
			// The plain-awakening info is shown only when both cards are selected.
			this.AwakeTypeBase.SafeFind("CastInfoKakusei").gameObject.SetActive(mCardBaseData != null && mCardMaterialData != null ? true : false);
			this.ResultLimitLvFrame.gameObject.SetActive(false);
			// In limit-break mode this frame is left to the preview step, which fills it only when
			// a result card exists.
			this.ResultLimitBreakFrame.gameObject.SetActive(false);
		}

		// ベースと素材が揃っていなければ処理しない
		if (isBaseExist && mCardMaterialData != null)
		{
			// The target master id defaults to the base's post-awakening id. A material in REVOL
			// state replaces it with the revol card master id when its master record is found.
			int awake_card_mst_id = mCardBaseData.GetMasterAwakeAfterId();
			if (mCardMaterialData.AwakeState == CardData.AWAKE_STATE.REVOL)
			{
				CardRevolMst RevolMst = Singleton<MasterStatus>.GetInstance().GetCardRevolMst(mCardMaterialData.awakeOriginalId);
				if (RevolMst != null)
				{
					awake_card_mst_id = RevolMst.revol_card_mst_id;
				}
			}
			// A preview is shown only for a card already in the player's pictorial table.
			// Otherwise mCardResultData stays null and the result panel shows placeholders.
			if (Singleton<UserStatus>.GetInstance().IsAlreadyObtainedCard(awake_card_mst_id))
			{
				mCardResultData = ((CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[awake_card_mst_id]).Clone();

				// 限界突破
				if (m_isLimitBreak)
				{
					// Each awakened card adds one extra break. Example: base limitNum 1 and
					// awakened, material limitNum 2 and awakened gives 1 + 2 + 1 + 1 = 5. If 5 is
					// above GetMaxLimitBreakNum, it is clamped and m_isOverLimitBreak is set.
					int limitCnt = mCardBaseData.limitNum + mCardMaterialData.limitNum;
					if (mCardBaseData.awake > 0)
					{
						limitCnt++;
					}
					if (mCardMaterialData.awake > 0)
					{
						limitCnt++;
					}
					mCardResultData.limitNum = limitCnt;
					if (mCardResultData.limitNum > CardData.GetMaxLimitBreakNum())
					{
						mCardResultData.limitNum = CardData.GetMaxLimitBreakNum();
						m_isOverLimitBreak = true;
					}

					// The level cap is recomputed from the clamped count, so both the preview and
					// the confirmation dialog show the capped value.
					mCardResultData.levelMax = mCardResultData.GetMaxLvFromLimitBreakNum(mCardResultData.limitNum);
				}
			}
		}

		if (mCardResultData != null)
		{
			CardData card = this.mCardResultData;
			// カードサムネイル
			var _param = new CardThumbnail.CardThumbnailInitParam(0, card);
			this.ThumbnailResult.Init(_param);
			this.ThumbnailResult.ShowCursor(false);
			// Fixed indices 0 to 3 match LABEL_LIST_ID: LV_NOW, LV_MAX, PERFORM, STAMINA.
			this.ResultLabelList[0].text = card.levelNum.ToString();
			this.ResultLabelList[1].text = card.levelMax.ToString();
			this.ResultLabelList[2].text = card.performance.ToString();
			this.ResultLabelList[3].text = card.toughness.ToString();
			int rarity = (int)card.rarity;
			string sufix = (card.awake > 0) ? "b" : "a";
			string spName = "cast_star_" + rarity.ToString() + sufix;
			this.ResultRarity.enabled = true;
			this.ChangeSprite(this.ResultRarity, spName);
			this.m_ResultImgFriendIcon.SetActive(true);
			this.m_ResultGaugeFriend.SetActive(true);

			// 限界突破表示
			if (m_isLimitBreak)
			{
				// In plain-awakening mode the frame stays hidden by the else branch above.
				CardMainCalcUtil.ShowLimitBreakStatus(card, this.ResultLimitBreakFrame.transform, true);
			}
		}
		else
		{
			// カードサムネイル
			var _param = new CardThumbnail.CardThumbnailInitParam(0, null);
			this.ThumbnailResult.Init(_param);
			this.ThumbnailResult.ShowCursor(false);
			this.ResultLabelList[0].text = "---";
			this.ResultLabelList[1].text = "---";
			this.ResultLabelList[2].text = "-----";
			this.ResultLabelList[3].text = "-----";
			this.ResultLimitBreakFrame.gameObject.SetActive(false);
			this.ResultRarity.enabled = false;
		}
	}

	// カードイベントハンドラ====================================================
	/// <summary>
	/// カード押した場合
	/// </summary>
	/// <param name="_idx">パネルのIndex,0が中央</param>
	/// <param name="_data">カード情報</param>
	/// <returns>イベントを止める場合はfalse</returns>
	public bool onPressCardThumbnail(int _idx, CardData _data)
	{
		// Index 0 opens base selection and index 1 opens material selection; any other index
		// returns false.
		bool ret = false;
		if (_idx == 0)
		{
			OnClickBaseChange();
			ret = true;
		}
		else if (_idx == 1)
		{
			OnClickOtherChange();
			ret = true;
		}
		
		return ret;
	}
	/// <summary>
	/// カードホールドイベント
	/// </summary>
	/// <param name="_idx">パネルのIndex,0が中央</param>
	/// <param name="_data">カード情報</param>
	/// <returns>true:詳細を開く,false:何も起こらない</returns>
	public bool onHoldCardThumbnail(int _idx, CardData _data)
	{
		// An empty slot has no card to show, so holding it does nothing and returns false.
		if (_data == null)
		{
			return false;
		}
		// The detail view is created and given the held card only when it does not yet exist;
		// afterwards it is only reactivated.
		if (this.mCardDetailDisp == null)
		{
			this.mCardDetailDisp = Instantiate(this.CardDetailDispPrefab) as GameObject;
			CardDetailDisp cdd = this.mCardDetailDisp.GetComponent<CardDetailDisp>();
			cdd.Init(CardDetailDisp.DetailType.DEFAULT);
			cdd.Setting(_data, null);
		}
		mCardDetailDisp.SetActive(true);
		return true;
	}



	public void OnClickBaseChange()
	{
		if (m_isDecide)
		{
			return;
		}

		// The controller handles the mode change; this screen does nothing more.
		Controller.Mode = CardMainController.MODE.AWAKE_BASE_SELECT;
	}

	public void OnClickOtherChange()
	{
		if (m_isDecide)
		{
			return;
		}

		// A material can only be chosen after a base. Without a dialog controller the click is
		// simply ignored.
		if (mCardBaseData == null)
		{
			if (this.mDialogCtrl != null)
			{
				mDialogCtrl.Open(
					"キャスト未選択",
					"先にベースとなるキャストを選択してください。",
					SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
					false,
					null,
					null,
					new Vector2(680f, 300f)
				);
			}
			return;
		}
		
		Controller.Mode = CardMainController.MODE.AWAKE_MATERIAL_SELECT;
	}

	/// <summary>
	/// 実行確認
	/// </summary>
	public void OnClickDecide()
	{
		// The checks run in order: base selected, material selected, base has an awakening target,
		// cards match, neither card is at the break limit. Each failure shows a dialog if one is
		// available, plays the error cue and returns without changing mode.
		if (m_isDecide)
		{
			return;
		}

		if (mCardBaseData == null)
		{
			if (this.mDialogCtrl != null)
			{
				mDialogCtrl.Open(
					"キャスト未選択",
					"キャストを選択してください。",
					SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
					false,
					null,
					null,
					new Vector2(680f, 300f)
				);
			}
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return;
		}
		if (mCardMaterialData == null)
		{
			if (this.mDialogCtrl != null)
			{
				mDialogCtrl.Open(
					"キャスト未選択",
					"レッスン相手を選択してください。",
					SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
					false,
					null,
					null,
					new Vector2(680f, 300f)
				);
			}
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return;
		}
		// An id of 0 from GetMasterAwakeAfterId means the base has no awakened form.
		if(mCardBaseData.GetMasterAwakeAfterId() == 0)
		{
			if (this.mDialogCtrl != null)
			{
				mDialogCtrl.Open(
					"覚醒不可",
					"このキャストは覚醒できません。",
					SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
					false,
					null,
					null,
					new Vector2(680f, 300f)
				);
			}
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return;
		}

		// The material passes if it shares the base's original card, or if its type is AWAKE_ONLY,
		// LIMIT_ONLY or AWAKE_LIMIT.
		if( 
			!mCardBaseData.IsSameOriginalCard( mCardMaterialData ) && 
			mCardMaterialData.cardType != CardData.CARD_TYPE.AWAKE_ONLY &&
			mCardMaterialData.cardType != CardData.CARD_TYPE.LIMIT_ONLY &&
			mCardMaterialData.cardType != CardData.CARD_TYPE.AWAKE_LIMIT )
		{
			if (this.mDialogCtrl != null)
			{
				mDialogCtrl.Open(
					"覚醒不可",
					"同キャストを選択してください。",
					SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
					false,
					null,
					null,
					new Vector2(680f, 300f)
				);
			}
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return;
		}

		// Either card already at the maximum blocks the action, even if the other card is below
		// it.
		if (mCardBaseData.limitNum >= CardData.GetMaxLimitBreakNum() ||
			mCardMaterialData.limitNum >= CardData.GetMaxLimitBreakNum())
		{
			if (this.mDialogCtrl != null)
			{
				mDialogCtrl.Open(
					"限界突破不可",
					"このキャストは限界突破できません。",
					SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
					false,
					null,
					null,
					new Vector2(680f, 300f)
				);
			}
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return;
		}

		// The rarity warning comes before the limit warning. Its callback sets the OK flag and
		// calls this method again, so the checks rerun and move on to the next warning. With no
		// dialog controller, both warnings are skipped.
		if (m_isOverRarity && !m_isOverRarityOK && this.mDialogCtrl != null)
		{
			mDialogCtrl.Open(
				"注意",
				"特別レッスンするキャストよりも\n高いレア度のカードが選択されています。\n実行してよろしいですか？",
				SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK),
				false,
				OnClickRarityOverDialogCallback,
				null,
				null
			);
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			return;
		}
		if (m_isOverLimitBreak && !m_isOverLimitBreakOK && this.mDialogCtrl != null)
		{
			mDialogCtrl.Open(
				"注意",
				"限界突破の上限を超える組み合わせです。\n上限までしか限界突破しませんが\n実行してよろしいですか？",
				SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK),
				false,
				OnClickLimitOverDialogCallback, 
				null,
				null
			);
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			return;
		}

		// Plain awakening (no awakened card in the pair) skips this dialog and goes straight to
		// the animation. So does a limit break when limitBreakDialogCtrl is null or when no
		// result preview exists.
		if (m_isLimitBreak && this.Controller.limitBreakDialogCtrl != null && this.mCardResultData != null)
		{
			// Fills the shared dialog with the preview's small icon and a status text showing
			// base→result break count and base→result level cap. The bracketed hex codes are NGUI
			// colour tags.
			Transform limitTr = this.Controller.limitBreakDialogCtrl.transform;

			TextureAssetCallBack limitTexIconCallBack;
			UITexture limitTex = limitTr.SafeFind("TexThumnail").GetComponent<UITexture>();
			// The texture is passed by ref so the callback can set the loaded icon on this
			// dialog's UITexture.
			limitTexIconCallBack = new TextureAssetCallBack(ref limitTex, this.mCardResultData.fileIconS, null);

			UILabel limitLb = limitTr.SafeFind("LabelStatus").GetComponent<UILabel>();
			limitLb.text = "[000000]限界突破" + 
				(mCardBaseData.limitNum).ToString() + "→[f08c00]" + 
				(mCardResultData.limitNum).ToString() + "\n[000000]Lv.上限" + 
				(mCardBaseData.levelMax).ToString() + "→[f08c00]" + 
				(mCardResultData.levelMax).ToString();
			// Both buttons call OnClickFinalDecide, which moves on only for index 1.
			this.Controller.limitBreakDialogCtrl.Open(
				"限界突破",
				this.mCardResultData.nameMain,
				SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK),
				false,
				OnClickFinalDecide,
				null,
				new Vector2(670, 500)
				);

			// If a warning was needed, its dialog already played this cue, so it is not played
			// again.
			if (!m_isOverLimitBreak && !m_isOverRarity)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			return;

		}
		// Reached for plain awakening, or for a limit break when there is no dialog or no preview.
		Controller.Mode = CardMainController.MODE.AWAKE_ANIM;
	}
	public void OnClickFinalDecide(int index)
	{
		// Index 1 is treated as confirmation, as in the two warning callbacks. Any other index
		// clears both acceptances, so the next Decide asks the warnings again.
		if (index == 1)
		{
			Controller.Mode = CardMainController.MODE.AWAKE_ANIM;
		}
		else
		{
			this.m_isOverLimitBreakOK = false;
			this.m_isOverRarityOK = false;
		}
	}
	
	public void OnClickToMerg()
	{
		if (m_isDecide)
		{
			return;
		}
		// マックス軸に移行してる場合はマックス軸のトップへ
		if (mCardBaseData == null || mCardBaseData.isMaxParameter)
		{
			Controller.Mode = CardMainController.MODE.MERG_BASE_TOP;
		}
		else
		{
			Controller.Mode = CardMainController.MODE.MERG_MAIN;
		}
	}

	public void OnClickLimitOverDialogCallback(int index)
	{
		// Only index 1 sets the flag and retries. Any other index leaves it false, so the decide
		// flow stops here.
		if (index == 1)
		{
			this.m_isOverLimitBreakOK = true;
			OnClickDecide();
		}
	}
	public void OnClickRarityOverDialogCallback(int index)
	{
		// Same pattern as the limit warning: accepting sets the flag so the next pass skips this
		// warning and reaches the later checks.
		if (index == 1)
		{
			this.m_isOverRarityOK = true;
			OnClickDecide();
		}
	}
}
