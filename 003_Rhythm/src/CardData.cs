/*
 * Holds one card, either a master-only template or a player-owned copy, and derives its display,
 * growth and awakening rules on demand. The main constructor copies master fields, builds skill
 * and leader-skill lists from master detail records, then overlays server values and collection
 * counts, and finishes by calling CheckRevol. Most derived properties query the MasterStatus and
 * UserStatus singletons on every read, so results depend on the master data and the player's
 * current state and time. Nested Skill, LeaderSkill and Pictorial types carry skill parameters and
 * per-card collection counts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CardData
{
	#region Consts and Enums and Structures.
	public enum ATTRIBUTE
	{
		NO,
		MUSIC,
		DANCE,
		STORY,
		ALL,
		MAX,
	};

	/// <summary>
	/// CHANCE is declared after MAX, so rarityName and rewardItemName treat it as out of range,
	/// just like MAX.
	/// </summary>
	public enum RARITY
	{
		NO,
		N,
		R,	
		SR,
		UR,		
		MAX,
		CHANCE,
	};

	public enum CARD_TYPE
	{
		NORMAL = 0,
		MERG = 1, 
		SKILL = 2, 
		BUY = 3, 
		AWAKE_ONLY = 4,
		LIMIT_ONLY = 5,
		AWAKE_LIMIT = 6,

	};

	public enum LOCK { UNLOCK, LOCK };

	public enum CARD_IMAGE_TYPE
	{
		S,
		M,
		L,
		C,
		BG,
	};

	/// <summary>
	/// Read through the integer awake field; ShowAwakeState and GetMasterAwakeOriginalId subtract
	/// showType before comparing against these values.
	/// </summary>
	public enum AWAKE_STATE
	{
		NONE = 0,
		AWAKE,
		REVOL,
	};

	private const string PREFIX_CARD_IMAGE_S = "card_s_";
	private const string PREFIX_CARD_IMAGE_M = "card_m_";
	private const string PREFIX_CARD_IMAGE_L = "card_l_";
	private const string PREFIX_CARD_IMAGE_C = "card_c_";
	/// <summary>
	/// Both GetCardImagePrefix and GetMasterDeckImage use the background prefix; the deck image
	/// swaps it in for a different prefix.
	/// </summary>
	private const string PREFIX_CARD_IMAGE_BG = "card_bgcpp_";
	#endregion

	public int uid;
	
	public string  nameMain; 
	public string  nameSub;  
	public string sdCharaAssetName;
	public ulong dataId;
	public List<ulong> stockDataIdList;
	public int mstId;
	public int characterId;
	public int levelNum;
	public int levelMax;
	public int limitNum;      public int expNum;
	public int expMax;        public int expTotal;
	public int toughness;     public int performance;
	public int toughnessMax;  public int performanceMax;
	public ATTRIBUTE attribute;
	public RARITY rarity;
	/// <summary>
	/// isCheckRevol stays false until CheckRevol runs, and IsRevol reports false until then,
	/// whatever isRevol holds.
	/// </summary>
	private bool isCheckRevol;
	private bool isRevol;

	/// <summary>
	/// Compared with AWAKE_STATE: 0 means not awakened, 1 awakened, 2 the REVOL state. Any value
	/// above 0 counts as awakened in dressBonus, GetMasterAwakeAfterId and the pictorial lookups.
	/// </summary>
	public int awake;
	public List<Skill> skill;
	public int kizunaNum;
	public int cost;
	public int mergExp;
	public int price;
	public int ticket;
	public int awakeAfterId;
	public int awakeOriginalId; // 覚醒先を参照するために必要
	public int storyNewbieMstId;
	public int storyMemberMstId;
	public int growType;
	public CARD_TYPE cardType;
	public string flavorText;
	public string illustratorName;
	public string cvName;
	public  int offset_s_x;
	public  int offset_s_y;
	public  int offset_l_x;
	public  int offset_l_y;
	public  ulong createDateTime;
	public 	int isLock;
	public 	int showType; // 覚醒を表示するかどうかのフラグ 0:_a 1:_s
	public int seriesMstId;
	public int exSkillVoiceID; // 奥義発動ボイスID
	public int totalNum;
	public int levelMaxNum;

	/// <summary>
	/// Indexed by the RARITY value, so entries line up with NO, N, R, SR and UR; NO maps to the
	/// empty entry.
	/// </summary>
	private string[] rarity_name = { string.Empty, "N", "R", "SR", "UR" };

	/// <summary>
	/// Leaves skill lists as their field defaults and never runs CheckRevol, so IsRevol stays false
	/// until a caller invokes it, as getTestData does.
	/// </summary>
	public CardData()
	{
	}

	/// <summary>
	/// Fields start from the card master. If the master has no skills or leader skills, skill and
	/// leaderSkill become null instead of empty lists, which isSkillEnable and isLeaderSkillEnable
	/// check for. Server data then overwrites progress and stats, and pictorial data sets the
	/// collection counts.
	/// </summary>
	public CardData(MasterData.CardMst _cardMst, Pictorial _picData = null, CardData _serverData = null)
	{
		uid = 0;
		nameMain = _cardMst.name;
		nameSub = _cardMst.sub_name;
		dataId = 0;
		mstId = _cardMst.card_mst_id;
		characterId = _cardMst.character_mst_id;
		levelNum = 1;
		levelMax = _cardMst.max_level;
		limitNum = 0;
		expNum = 0;
		expMax = 0;
		expTotal = 0;
		toughness = _cardMst.def_toughness;
		performance = _cardMst.def_performance;
		toughnessMax = _cardMst.max_toughness;
		performanceMax = _cardMst.max_performance;
		attribute = (ATTRIBUTE)_cardMst.attribute;
		rarity = (RARITY)_cardMst.rarity;
		awake = _cardMst.awake;
		kizunaNum = 0;
		cost = 0;
		mergExp = _cardMst.merg_exp;
		price = _cardMst.price_point;
		ticket = _cardMst.price_ticket;
		seriesMstId = _cardMst.series_mst_id;
		exSkillVoiceID = _cardMst.skill_voice_id;
		awakeAfterId = _cardMst.awaking_id;
		awakeOriginalId = _cardMst.awaking_original_id;
		storyNewbieMstId = _cardMst.story_newbie_mst_id;
		storyMemberMstId = _cardMst.story_member_mst_id;
		growType = _cardMst.grow_type;
		cardType = (CARD_TYPE)_cardMst.card_type;
		flavorText = string.Empty;
		illustratorName = string.Empty;
		cvName = string.Empty;
		offset_s_x = _cardMst.offset_s_x;
		offset_s_y = _cardMst.offset_s_y;
		offset_l_x = _cardMst.offset_l_x;
		offset_l_y = _cardMst.offset_l_y;
		createDateTime = 0;
		isLock = 0;
		showType = 0;

		skill = new List<Skill>();
		var skillMstList = Singleton<MasterStatus>.GetInstance().GetCardSkillMst(_cardMst.card_mst_id, 0);
		if (null != skillMstList)
		{
			foreach (var skillMst in skillMstList)
			{
				var skillDetail = Singleton<MasterStatus>.GetInstance().GetCardSkillDetail(skillMst.card_skill_detail_mst_id);
				DevTools.Assertion.IsNotNull(skillDetail, string.Format("card_skill_detail not found. card_skill_detail_mst_id = {0}", skillMst.card_skill_detail_mst_id));
				skill.Add(new Skill(skillDetail));
			}
		}
		// Null, not an empty list, marks a card without skills; isMaxParameter relies on
		// isSkillEnable short-circuiting before it indexes skill[0].
		if (skill.Count == 0) { skill = null; }

		leaderSkill = new List<LeaderSkill>();
		var leaderSkillMstList = Singleton<MasterStatus>.GetInstance().GetCardLeaderSkillMst(_cardMst.card_mst_id, 0);
		if (null != leaderSkillMstList)
		{
			foreach (var leaderSkillMst in leaderSkillMstList)
			{
				var leaderSkillDetail = Singleton<MasterStatus>.GetInstance().GetCardLeaderSkillDetail(leaderSkillMst.leader_skill_detail_mst_id);
				DevTools.Assertion.IsNotNull(leaderSkillDetail, string.Format("leader_skill_detail_mst not fount. leader_skill_detail_mst_id = {0}", leaderSkillMst.leader_skill_detail_mst_id));
				leaderSkill.Add(new LeaderSkill(leaderSkillDetail));
			}
		}
		if (leaderSkill.Count == 0) { leaderSkill = null; }

		if (null != _serverData)
		{
			uid = _serverData.uid;
			dataId = _serverData.dataId;
			levelNum = _serverData.levelNum;
			levelMax = _serverData.levelMax;
			limitNum = _serverData.limitNum;
			expNum = _serverData.expNum;
			expMax = _serverData.expMax;
			expTotal = _serverData.expTotal;
			kizunaNum = _serverData.kizunaNum;
			isLock = _serverData.isLock;
			showType = _serverData.showType;
			toughness = _serverData.toughness;
			performance = _serverData.performance;
			// Only owned copies, those with a nonzero dataId, take the server's skill lists, which
			// replace the master-built ones even when the server lists are null.
			if (dataId > 0)
			{
				leaderSkill = _serverData.leaderSkill;
				skill = _serverData.skill;
			}
		}

		if (null != _picData)
		{
			totalNum = _picData.total_num;
			levelMaxNum = _picData.level_max_num;
		}

		// Runs last because it reads awake and awakeOriginalId, which were set from the master
		// above.
		CheckRevol();
	}

    /// <summary>
    /// RARITY.NO yields the empty first entry; MAX and CHANCE are caught by the range check before
    /// indexing.
    /// </summary>
    public string rarityName           {get{return (rarity >= RARITY.MAX)        ? string.Empty : rarity_name[(int)rarity];}}
	public string rewardItemName       {get{return (rarity >= RARITY.MAX)        ? "キャスト" : "キャスト(" + rarity_name[(int)rarity] + ")";}}
	public bool IsRevol {get { return isCheckRevol ? isRevol : false; } }
	/// <summary>
	/// Sets isRevol only when the master reports the original card as having a REVOL form;
	/// otherwise isRevol keeps its earlier value. Cards not yet in REVOL (states NONE or AWAKE) get
	/// true, while a card already in REVOL gets false.
	/// </summary>
	public void CheckRevol()
	{
		if (Singleton<MasterStatus>.GetInstance().IsCardRevol(awakeOriginalId))
		{
			switch (AwakeState)
			{
				case AWAKE_STATE.NONE:
				case AWAKE_STATE.AWAKE:
					isRevol = true;
					break;
				case AWAKE_STATE.REVOL:
				default:
					isRevol = false;
					break;
			}
		}
		isCheckRevol = true;
	}
	public AWAKE_STATE AwakeState{get{return (AWAKE_STATE)awake;}}
	/// <summary>
	/// showType shifts the displayed state down: awake 1 with showType 1 shows NONE, the
	/// pre-awakening look.
	/// </summary>
	public AWAKE_STATE ShowAwakeState { get { return (AWAKE_STATE)(awake - showType); } }

	//1:_s/_a
	//2:_a/_r
	public bool isOriginSeleted(){
		return showType > 0;
	}

	public bool isCollaboAwakeOriginSeleted {
		get
		{
			return isCollaboCharacter
				&& showType > 0
				;
		}
	}

	/// <summary>
	/// Only NORMAL cards qualify, and they need either an awakened state or a master awakening
	/// target id.
	/// </summary>
	public bool IsPossibleAwake()
	{
		return cardType == CARD_TYPE.NORMAL
			&& (awake != 0 || awakeAfterId != 0)
			;
	}
	
	public bool CanAwake()
	{
		// Awakening also needs a free limit-break slot: with a cap of 4 and limitNum 4, this is
		// false.
		return IsPossibleAwake() && CanLimitBreak();
	}

	public bool CanLimitBreak()
	{
		return limitNum < GetMaxLimitBreakNum();
	}

	public int seriesMstIdIndex 
	{
		get
		{
			var mst = Singleton<MasterStatus>.GetInstance().GetSeriesMst(this.seriesMstId);
			// A series missing from the master gets 9999 instead of a show priority.
			if (mst == null) { return 9999; }
			return mst.show_priority;
		}
	}

	/// <summary>
	/// Static cache shared by every card. It is filled on the first dressBonus read from bonus
	/// master id 1. If that lookup fails, the cache stays null, so later reads query again and use
	/// 0 until then.
	/// </summary>
	public static MasterData.PerformDressBonus basicDressBonusMst = null;
	public static int basicDressBonusVal = 0;
	public int dressBonus
	{
		get
		{
			if(basicDressBonusMst == null)
			{
				basicDressBonusMst = Singleton<MasterStatus>.GetInstance().GetPerformDressBonusMst(1);
				basicDressBonusVal = (null != basicDressBonusMst) ? basicDressBonusMst.bonus : 0;
			}
			// Example: a cached bonus of 10 gives 10 for a card that is not awakened and 20 when
			// awake is above 0.
			var val = basicDressBonusVal;
			//覚醒後はボーナスが2倍になる
			if (awake > 0)
			{
				val *= 2;
			}
			return val;
		}
	}

	/// <summary>
	/// Every type other than NORMAL (merge, skill, buy and so on) is barred from decks.
	/// </summary>
	public bool isDeckDisable {get {return (cardType == CARD_TYPE.NORMAL) ? false : true;}}
	/// <summary>
	/// True once the level has reached levelMax and either the card has no skills or its first
	/// skill is at max_lv; later skills in the list are not checked.
	/// </summary>
	public bool isMaxParameter {get
	{
		return	levelNum >= levelMax 
			&&	(
						!isSkillEnable
					||	!(skill[0].level < skill[0].max_lv)
				)
			;
	}}
	public bool isLeaderSkillEnable
	{
		get
		{
			return !(
				null == leaderSkill
				||
				0 >= leaderSkill.Count
			);
		}
	}

	public bool isSkillEnable
	{
		get
		{
			return (null != skill && 0 < skill.Count);
		}
	}
	
	// ドリームキャスト判定
	public bool isDreamCompanyCharacter{get{return IsDreamCompanyCharacterID(characterId);}}

	// ドリームキャスト判定
	public static bool IsDreamCompanyCharacterID(int _characterId){return (1 <= _characterId && 7 >= _characterId) ? true : false;}
	
	// ジェネシスキャスト判定
	public bool isGenesisCharacter{get{return IsGenesisCharacterID(characterId);}}

	// ジェネシスキャスト判定
	public static bool IsGenesisCharacterID(int _characterId){return (8 <= _characterId && 12 >= _characterId) ? true : false;}

	// コラボキャスト判定
	public bool isCollaboCharacter
		{
			// Reads the character from the master record of awakeOriginalId, not from this card's
			// own characterId, so every form sharing that original gets the same answer.
			get {return IsCollaboCharacterID(Singleton<MasterStatus>.GetInstance().GetCardMst(this.awakeOriginalId).character_mst_id);}
		}

	// コラボキャスト判定
	public static bool IsCollaboCharacterID(int _characterId){return (100001 <= _characterId && 200000 >= _characterId) ? true : false;}


	public bool hasVoice
	{
	 	get{ return isDreamCompanyCharacter || isGenesisCharacter || isCollaboCharacter;}
	}

	public bool hasLoveLevel
	{
		get { return isDreamCompanyCharacter || isGenesisCharacter; }
	}

	public bool hasExtraMcEffect
	{ 
		get { return isDreamCompanyCharacter || isGenesisCharacter; }
	}

	public bool isVoteCharacter
	{
		get { return isDreamCompanyCharacter; }
	}

	/// <summary>
	/// Looks up the collection entry of the awakened form: this card's own id if it is already
	/// awakened, otherwise awakeAfterId.
	/// </summary>
	public bool isAlreadyAwake
	{
		get
		{
			CardData pic;
			if (this.awake > 0)
			{
				pic = Singleton<UserStatus>.GetInstance().GetCardPictorial(this.mstId);
			}
			else
			{
				pic = Singleton<UserStatus>.GetInstance().GetCardPictorial(this.awakeAfterId);
			}
			// 図鑑情報がない、もしくはTotal数が0だったら、まだ覚醒していない
			return (pic != null && pic.totalNum > 0);
		}
	}

	public bool isOpenDrama
	{
		get
		{
			CardData pic;
			if (this.awake > 0)
			{
				pic = Singleton<UserStatus>.GetInstance().GetCardPictorial(this.mstId);
			}
			else
			{
				pic = Singleton<UserStatus>.GetInstance().GetCardPictorial(this.awakeAfterId);
			}
			// 図鑑情報がない、もしくはMaxストーリー数が0だったら、まだマックスストーリーが解放されていないため
			return (pic != null && pic.levelMaxNum > 0);
		}
	}

	/// <summary>
	/// True when the awakened form has been obtained at least once or this card's max story is
	/// unlocked. For an awakened card both lookups use its own mstId.
	/// </summary>
	public bool isTestPlaySkillVoiceMain
	{
		get
		{
			CardData pic1;
			CardData pic2;
			if (this.awake > 0)
			{
				pic1 = Singleton<UserStatus>.GetInstance().GetCardPictorial(this.mstId);
				pic2 = Singleton<UserStatus>.GetInstance().GetCardPictorial(this.mstId);
			}
			else
			{
				pic1 = Singleton<UserStatus>.GetInstance().GetCardPictorial(this.mstId);
				pic2 = Singleton<UserStatus>.GetInstance().GetCardPictorial(this.awakeAfterId);
			}

			if (pic2 != null && pic2.totalNum > 0) { return true; }
			
			if (pic1 != null && pic1.levelMaxNum > 0) { return true; }

			return false;
		}
	}

	public string fileIconS 		{ get{ return GetMasterFileName(CARD_IMAGE_TYPE.S); } }
	public string fileIconM 		{ get{ return GetMasterFileName(CARD_IMAGE_TYPE.M); } }
	public string fileIconL 		{ get{ return GetMasterFileName(CARD_IMAGE_TYPE.L); } }
	public string fileCutin 		{ get{ return GetMasterFileName(CARD_IMAGE_TYPE.C); } }
	public string fileIconBG 		{ get{ return GetMasterFileName(CARD_IMAGE_TYPE.BG); } }
	/// <summary>
	/// These ByShowType variants pick art through awake and showType via GetMasterAwakeOriginalId;
	/// the plain ones above always use mstId.
	/// </summary>
	public string fileCutinByShowType 	{ get{ return GetMasterAwakeOriginalId(CARD_IMAGE_TYPE.C); } }
	public string fileIconBGByShowType 	{ get{ return GetMasterAwakeOriginalId(CARD_IMAGE_TYPE.BG); } }
	public string fileIconLByShowType 	{ get{ return GetMasterAwakeOriginalId(CARD_IMAGE_TYPE.L); } }
	public bool GetDeckImage(out string filename) { return GetMasterDeckImage(out filename); }

	protected string GetMasterFileName(CARD_IMAGE_TYPE type)
	{
		return GetCardImageFileName(type, mstId);
	}

	protected string GetMasterAwakeOriginalId(CARD_IMAGE_TYPE type)
	{
		
		// Examples: awake 1 and showType 1 give 0, so the original card's art is used. Awake 1 and
		// showType 0 give 1, so the original's awaking_id is looked up. Awake 2 and showType 0 use
		// this card's own art. Any other difference falls through to the original's art below.
		switch (awake - showType)
		{
		case (int)AWAKE_STATE.NONE:  // 覚醒前
			if (awakeOriginalId <= 0){Debug.LogError("AwakeOriginalIdが不正:" + mstId);}
			return GetCardImageFileName(type, awakeOriginalId);
		case (int)AWAKE_STATE.AWAKE: // 覚醒後
			var referenceCardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(awakeOriginalId);
			if (referenceCardMst != null)
			{
				return GetCardImageFileName(type, referenceCardMst.awaking_id);
			}
			else
			{
				Debug.LogError("未覚醒のカードマスタが存在しない[id:" + awakeOriginalId + "]");
			}
			// Returns null when the original master record is missing, so callers must handle a
			// null file name.
			return null;
		case (int)AWAKE_STATE.REVOL: // レボ
			switch (type)
			{
			// For REVOL the plain properties are used, which name files by this card's own mstId.
			case CARD_IMAGE_TYPE.S:  return fileIconS;
			case CARD_IMAGE_TYPE.M:  return fileIconM;
			case CARD_IMAGE_TYPE.L:  return fileIconL;
			case CARD_IMAGE_TYPE.C:  return fileCutin;
			case CARD_IMAGE_TYPE.BG: return fileIconBG;
			default: return null;
			}
		}

		return GetCardImageFileName(type, awakeOriginalId);
	}
   
	/// <summary>
	/// Gives the master id of the awakened form: this card's own id when awake is above 0, else its
	/// awakening target, which may be 0.
	/// </summary>
	public int GetMasterAwakeAfterId()
	{
		if (awake > 0) {
			return mstId;
		}

		return awakeAfterId;
	}

	public bool IsSameOriginalCard(CardData _cardData)
	{
		bool result = false;
		
		// Forms that share the same awakeOriginalId compare as the same card even when their mstId
		// values differ.
		if (awakeOriginalId == _cardData.awakeOriginalId)
		{
			result = true;
		}

		return result;
	}
	
	/// <summary>
	/// Matches against dataId, the owned instance id, not the master id. The scan keeps going after
	/// a match; a null list returns false.
	/// </summary>
	public bool IsPrivateModeCast(){
		bool result = false;
		if (Singleton<UserStatus>.GetInstance ().playerState.revolCardIdList != null) {
			foreach (ulong revolCardId in Singleton<UserStatus>.GetInstance ().playerState.revolCardIdList) {
				if (revolCardId == this.dataId) {
					result = true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Sets only level and stats to their maximums; experience, limit-break count and skills are
	/// left as they are.
	/// </summary>
	public void SetLevelMaxCast()
	{
		levelNum = levelMax;
		toughness = toughnessMax;
		performance = performanceMax;
	}

	/// <summary>
	/// The cap comes from the common-system master row chosen by the player's current time, so it
	/// can change between calls.
	/// </summary>
	public static int GetMaxLimitBreakNum()
	{
		var dateId = Singleton<UserStatus>.GetInstance().playerBasic.now();
		var cardCommonSystemMst = Singleton<MasterStatus>.GetInstance().GetCardCommonSystemMst(dateId);
		return cardCommonSystemMst.limit_break_max;
	}

	/// <summary>
	/// Adds a rarity-specific step per limit break to the base max level stored in the player's
	/// collection table for mstId, not to this.levelMax. Example: base 60, SR step 5, two breaks
	/// give 70. NO, MAX and CHANCE add nothing.
	/// </summary>
	public int GetMaxLvFromLimitBreakNum(int _limitBreakNum)
	{
		var dateId = Singleton<UserStatus>.GetInstance().playerBasic.now();
		var cardCommonSystemMst = Singleton<MasterStatus>.GetInstance().GetCardCommonSystemMst(dateId);
		int addLv = 0;
		switch (rarity)
		{
			case RARITY.N: addLv = cardCommonSystemMst.limit_break_n_add_level; break;
			case RARITY.R: addLv = cardCommonSystemMst.limit_break_r_add_level; break;
			case RARITY.SR: addLv = cardCommonSystemMst.limit_break_sr_add_level; break;
			case RARITY.UR: addLv = cardCommonSystemMst.limit_break_ur_add_level; break;
		}

		var cardData = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[mstId];
		return cardData.levelMax + (addLv * _limitBreakNum);
	}

	/// <summary>
	/// Searches every boost group active at the current time for a rate row whose card_id equals
	/// mstId, and stops both loops at the first match.
	/// </summary>
	public bool IsEnableComboRewardBoost(int _performPubliclyGroupMstId)
	{
		bool enable = false;

		var dateId = Singleton<UserStatus>.GetInstance().playerBasic.now();
		var performPubliclyComboRewardBoostMst = Singleton<MasterStatus>.GetInstance().GetPerformPubliclyComboRewardBoostMst(_performPubliclyGroupMstId, dateId);
		if (null != performPubliclyComboRewardBoostMst)
		{
			for (int i = 0; i < performPubliclyComboRewardBoostMst.Count; ++i)
			{
				var performPubliclyComboRewardRate = Singleton<MasterStatus>.GetInstance().GetPerformPubliclyComboRewardRateMst(performPubliclyComboRewardBoostMst[i].group_id, dateId);
				if (null == performPubliclyComboRewardRate) { continue; }

				for (int j = 0; j < performPubliclyComboRewardRate.Count; ++j)
				{
					if (performPubliclyComboRewardRate[j].card_id == mstId)
					{
						enable = true;
						break;
					}
				}

				if (enable) { break; }
			}
		}

		return enable;
	}
	
	
		/// <summary>
		/// Compares the current level with the max level of the awakened form's master record; when
		/// there is no awakened form id (0 or less), it returns false.
		/// </summary>
		public bool IsLvLimitOver()
		{
			var base_card_mst_id = GetMasterAwakeAfterId();
			if (base_card_mst_id <= 0) { return false; }

			var card_mst = Singleton<MasterStatus>.GetInstance().GetCardMst(base_card_mst_id);
			int awake_max_level = card_mst.max_level;
			return (levelNum > awake_max_level);
		}

	/// <summary>
	/// Any value without a case falls back to the small-icon prefix set before the switch.
	/// </summary>
	public static string GetCardImagePrefix(CARD_IMAGE_TYPE type)
	{

		string prefix = PREFIX_CARD_IMAGE_S;
		switch (type)
		{
			case CARD_IMAGE_TYPE.S:
				prefix = PREFIX_CARD_IMAGE_S;
				break;
			case CARD_IMAGE_TYPE.M:
				prefix = PREFIX_CARD_IMAGE_M;
				break;
			case CARD_IMAGE_TYPE.L:
				prefix = PREFIX_CARD_IMAGE_L;
				break;
			case CARD_IMAGE_TYPE.C:
				prefix = PREFIX_CARD_IMAGE_C;
				break;
            case CARD_IMAGE_TYPE.BG:
                prefix = PREFIX_CARD_IMAGE_BG;
                break;
		}
		return prefix;
	}

	/// <summary>
	/// Starts as prefix plus the numeric id, for example "card_m_" plus 10001. When the card master
	/// names an image, that name replaces the id. With no MasterStatus instance, the numeric form
	/// is kept.
	/// </summary>
	public static string GetCardImageFileName(CARD_IMAGE_TYPE type, int id)
	{
		string prefix = GetCardImagePrefix(type);
		string result = prefix + id;

		if (Singleton<MasterStatus>.GetInstance() != null)
		{
			MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(id);
			if (cardMst != null && !string.IsNullOrEmpty(cardMst.image))
			{
				result = prefix + cardMst.image;
			}
		}

		return result;
	}

	/// <summary>
	/// Returns false and a cut-in file name built from mstId when the master has no deck image.
	/// When it does, the name is the deck image with "card_bg_" replaced by the background prefix,
	/// and the result is true.
	/// </summary>
	protected bool GetMasterDeckImage(out string filename) 
	{
		bool result = false;
		
		string prefix = GetCardImagePrefix(CARD_IMAGE_TYPE.C);
		filename = prefix + mstId;
		
        if (Singleton<MasterStatus>.GetInstance() != null)
        {
			MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(mstId);
			if (cardMst != null && !string.IsNullOrEmpty (cardMst.deck_image)) {
				filename = cardMst.deck_image.Replace ("card_bg_", PREFIX_CARD_IMAGE_BG);
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// MemberwiseClone makes a shallow copy, so the clone shares the skill, leaderSkill and
	/// stockDataIdList lists with the original.
	/// </summary>
	public CardData Clone()
	{
		return (CardData)MemberwiseClone();
	}

	public int GetMasterCopyrightGroupMstId()
	{
		// Returns 0 when MasterStatus has no instance; otherwise it reads the group id from this
		// card's master record.
		int result = 0;
		if (Singleton<MasterStatus>.GetInstance() != null)
		{
			MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(mstId);
			result = cardMst.copyright_group_mst_id;
		}
		return result;
	}

	public string GetMasterCopyrightName()
	{
		string result = string.Empty;
		if (Singleton<MasterStatus>.GetInstance() != null)
		{
			var copyrightGroup = Singleton<MasterStatus>.GetInstance().GetCardCopyrightGroup(GetMasterCopyrightGroupMstId());
			if (copyrightGroup != null)
			{
				result = copyrightGroup.name;
			}
		}
		return result;
	}

	public int GetCombineGroupMstId()
	{
		MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(mstId);
		return cardMst.combine_group_mst_id;
	}



    /// <summary>
    /// The main constructor replaces this initial empty list and sets it to null when the master
    /// has no leader skills.
    /// </summary>
    public List<LeaderSkill> leaderSkill = new List<LeaderSkill>();
	public class LeaderSkill
	{
        public int leader_skill_mst_id;
        public string name;
        public TYPE type;
        public double value;
        public string text;
        public List<SkillTargetTerms> targetTerms = new List<SkillTargetTerms>();
        public enum TYPE
        {
            NO = 0,
            TOUGHNESS_MOD_SINGLE = 1,
            TOUGHNESS_MOD_ALL = 2,
            TOUGHNESS_ADD_SINGLE = 3,
            TOUGHNESS_ADD_ALL = 4,
            PERFORMANCE_MOD_SINGLE = 5,
            PERFORMANCE_MOD_ALL = 6,
            PERFORMANCE_ADD_SINGLE = 7,
            PERFORMANCE_ADD_ALL = 8,            

            LOTTERY_UP_LOVELY_POINT  = 9,
            LOTTERY_UP_FRIEND_POINT  = 10,
            LOTTERY_UP_GACHA_POINT   = 11,            
            LOTTERY_UP_RARE_ITEM 	 = 12,                        
            LOTTERY_UP_HIGH_RARE_ITEM = 13,
        }

        public LeaderSkill()
		{
		}

		/// <summary>
		/// Builds exactly SkillParamMst.LENGTH target terms, where index i holds master parameter i
		/// + 1. If the term master is missing, every entry stays default-constructed, so the list
		/// length does not change.
		/// </summary>
		public LeaderSkill(MasterData.CardLeaderSkillDetail _data)
		{
			this.leader_skill_mst_id = _data.leader_skill_detail_mst_id;
			this.name = _data.name;
			this.type = (TYPE)_data.type;
			this.value = _data.value;
			this.text = _data.text;

			var targetTerms = Singleton<MasterStatus>.GetInstance().GetSkillTargetTerms(_data.target_terms_mst_id);
			this.targetTerms = new List<SkillTargetTerms>();
			for (int i = 0; i < MasterBase.SkillParamMst.LENGTH; ++i)
			{
				var paramId = i + 1;
				SkillTargetTerms term = new SkillTargetTerms();
				if (null != targetTerms)
				{
					term.type = (SkillTargetType)targetTerms.getType(paramId);
					term.value = targetTerms.getValue(paramId);
				}
				this.targetTerms.Add(term);
			}
		}
	}

	/// <summary>
	/// Holds a card skill's master values and the player's level and exp, which growValueMin,
	/// growValueAdd and effectText use to fill the description.
	/// </summary>
	public class Skill
	{
		public int level;
		public int exp;
		public int card_skill_detail_mst_id;
		public SkillEffectType type;
		public double value;
		public int count;
		public string name;
        public int max_lv;
        public int grow_value_max;
        public List<SkillContinueTerms> continueTerms = new List<SkillContinueTerms>();
		public List<SkillTargetTerms> targetTerms = new List<SkillTargetTerms>();
		public List<SkillProcTerms> procTerms = new List<SkillProcTerms>();
		/// <summary>
		/// Template text that may contain the "[num0]" placeholder, which effectText and
		/// GetGrowSkillText replace.
		/// </summary>
		private string text = string.Empty;

		public Skill()
		{

		}

		/// <summary>
		/// Copies detail values and then fills three parallel lists, with one entry per parameter
		/// slot (index i holds parameter i + 1). A missing term master leaves default entries in
		/// its list.
		/// </summary>
		public Skill(MasterData.CardSkillDetail _data)
		{
			this.card_skill_detail_mst_id = _data.card_skill_detail_mst_id;
			this.type = (SkillEffectType)_data.type;
			this.value = _data.value;
			this.count = _data.count;
			this.name = _data.name;
			this.text = _data.text;
            this.max_lv = _data.max_lv;
            this.grow_value_max = _data.grow_value_max;


            var continueTerms = Singleton<MasterStatus>.GetInstance().GetSkillContinueTerms(_data.continue_terms_mst_id);
			var targetTerms = Singleton<MasterStatus>.GetInstance().GetSkillTargetTerms(_data.target_terms_mst_id);
			var procTerms = Singleton<MasterStatus>.GetInstance().GetSkillProcTerms(_data.proc_terms_mst_id);

			this.continueTerms = new List<SkillContinueTerms>();
			this.targetTerms = new List<SkillTargetTerms>();
			this.procTerms = new List<SkillProcTerms>();
			for (int i = 0; i < MasterBase.SkillParamMst.LENGTH; ++i)
			{
				var paramId = i + 1;
				SkillContinueTerms conTerm = new SkillContinueTerms();
				SkillTargetTerms tgtTerm = new SkillTargetTerms();
				SkillProcTerms proTerm = new SkillProcTerms();

				if (null != continueTerms)
				{
					conTerm.type = (SkillContinueType)continueTerms.getType(paramId);
					conTerm.value = continueTerms.getValue(paramId);
				}

				if (null != targetTerms)
				{
					tgtTerm.type = (SkillTargetType)targetTerms.getType(paramId);
					tgtTerm.value = targetTerms.getValue(paramId);
				}

				if (null != procTerms)
				{
					proTerm.type = (SkillProcType)procTerms.getType(paramId);
					proTerm.value = procTerms.getValue(paramId);
				}

				this.continueTerms.Add(conTerm);
				this.targetTerms.Add(tgtTerm);
				this.procTerms.Add(proTerm);
			}

          
        }
        //----これより下は成長スキル用のパラメータ系

        // パラメータの最小値
        public int growValueMin
        {
            get
            {
                switch(type)
                {
                    // For SET_03 the skill's base value is the minimum; other types use the first
                    // SPT_001 process term, or 0 when there is none.
                    case SkillEffectType.SET_03: return ((int)value); 
                }
                var procTerm = procTerms.Find(item => item.type == SkillProcType.SPT_001);
                if (null != procTerm)
                {
                    return procTerm.value;
                }
                return 0;
            }
        }

        // レベル上昇してる時のパラメータの増加量
        public int growValueAdd
        {
            get
            {
                // Skills with a max_lv of 1 or less do not grow, which also keeps the division
                // below from dividing by zero.
                if (1 >= max_lv)
                {
                    return 0;
                }
                // Linear interpolation with integer division. Example: min 10, grow_value_max 50,
                // level 3, max_lv 5 gives 40 * 2 / 4 = 20.
                return ((grow_value_max - growValueMin) * (level - 1) / (max_lv - 1));
            }
        }

        // スキルの説明文
        public string effectText
        {
            get
            {
                // With the example above, "[num0]" becomes 30, the minimum plus the growth at the
                // current level.
                return (text.Replace("[num0]", (growValueMin + growValueAdd).ToString()));
            }
        }

		public string GetGrowSkillText(int tgtLv_)
		{
            // Same interpolation as growValueAdd but at tgtLv_, so a preview can show a level the
            // skill has not reached; only max_lv 1 is treated as non-growing here.
            int add = (max_lv == 1) ? (0) : ((grow_value_max - growValueMin) * (tgtLv_ - 1) / (max_lv - 1)); 
            return (text.Replace("[num0]", (growValueMin + add).ToString()));
		}

	}

	/// <summary>
	/// Builds a random sample card without master lookups, apart from CheckRevol. Each call
	/// advances the static incId. The first call with tmp 0 gives dataId 1, then levelNum 2, expNum
	/// 200 and expMax 1200. A skill is added only when tmp is above 0.
	/// </summary>
	public static CardData getTestData(int tmp = 0)
	{
		var data = new CardData();
        data.uid = 1;
        data.dataId = (ulong)incId++;
        data.mstId = testCardData[UnityEngine.Random.Range(0, testCardData.Length)];
        // Random.Range with int arguments excludes the upper bound, so characterId is 1 to 7.
        data.characterId = UnityEngine.Random.Range(1, 8);
        data.levelNum = incId + tmp;
        data.levelMax = 40;
        data.expNum = incId * 100;
        data.expMax = incId * 600;
        data.toughness = 150 + tmp;
        data.performance = 1235 + tmp;
        data.attribute = CardData.ATTRIBUTE.MUSIC;
        data.rarity = CardData.RARITY.R;
        data.kizunaNum = 9;
        data.cost = 4;
        data.mergExp = 800;
        data.price = 10000;
        data.isLock = 0;
        data.awakeAfterId = 40027;
		data.awakeOriginalId = data.mstId;
        data.storyNewbieMstId = 10001;

        data.seriesMstId = 1;
        data.leaderSkill = new List<LeaderSkill>();

		data.leaderSkill.Add(new LeaderSkill());
        data.leaderSkill[0].leader_skill_mst_id = 1;
		data.leaderSkill[0].type = CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_SINGLE;
        data.leaderSkill[0].value = 10f;
		data.leaderSkill[0].name = "テストあああ" + incId;
        data.leaderSkill[0].targetTerms = new List<SkillTargetTerms>();
        data.leaderSkill[0].targetTerms.Add(new SkillTargetTerms());
        data.leaderSkill[0].targetTerms[0].type = SkillTargetType.STT_01;
        data.leaderSkill[0].targetTerms[0].value = 1;
        data.leaderSkill[0].text = "効果あああ" + incId;
        if (tmp > 0)
        {
            data.skill = new List<Skill>();
            data.skill.Add(new Skill());
            data.skill[0].card_skill_detail_mst_id = 1;
            data.skill[0].name = "あああ";
            data.skill[0].level = 1 + tmp;
            data.skill[0].exp = 1 + tmp;
            data.skill[0].type = SkillEffectType.SET_01;
            data.skill[0].max_lv = data.skill[0].level + 1;
            data.skill[0].continueTerms = new List<SkillContinueTerms>();
            data.skill[0].continueTerms.Add(new SkillContinueTerms());
        }
		data.CheckRevol();
		return data;
	}

	static int incId = 1;

	static int[] testCardData = {
		10001,
		10002,
		10003,
		10004,
		10005,
		10006,
		10007,
		10008,
		10009,
		10010,
		10011,
		10012,
		10013,
		10014,
		20001,
		20002,
		20003,
		20004,
		20005,
		20006,
		20007,
		20008,
		20009,
		20010,
		20011,
		20012,
		20013,
		20014,
		20015,
		20016,
		20017,
		20018,
		20019,
		20020,
		20021,
		20022,
		20023,
		20024,
		20025,
		20026,
		20027,
		20028,
		30001,
		30002,
		30003,
		30005,
		30007,
		30010,
		30011,
		30013,
		40001,
		40002,
		40003,
		40004,
		40005,
		40006,
		40007,
		40008,
		40009,
		40010,
		40011,
		40012,
		40013,
		40014,
		40017,
		40019,
		40021,
		40023,
		40025,
		40027,
	};

	/// <summary>
	/// Per-card collection counts; the main constructor copies total_num and level_max_num into
	/// totalNum and levelMaxNum, which isAlreadyAwake and isOpenDrama read.
	/// </summary>
	public class Pictorial
	{
		public int user_id;
		public int card_mst_id;
		public int total_num;
		public int level_max_num;
		public int kizuna_max_num;

		public Pictorial()
		{
		}
	}

	public const int SKILL_WITH_NO_VOICE = 123456;
}
