/*
 * Nested types that hold a player's server-side state, friends, login bonuses, badges, banners and
 * master-data ids. Basic turns the server clock into a running clock using Unity's realtime
 * counter, and State reads it through the UserStatus singleton to look up the tension limit in
 * master data, with SystemMst supplying the master id or 1 when absent. RevolTalkPointUpParam
 * finds and changes a card in UserStatus's card stock. BadgeInfo keeps twelve notification flags
 * in memory and mirrors them to PlayerPrefs under keys prefixed with the player id. The remaining
 * nested types only carry data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerData
{
	public PlayerData()
	{
	}

	/// <summary>
	/// NODATA is 0, so a LoginBonusInfo whose bonusType was never assigned reads as NODATA.
	/// </summary>
	public enum LOGIN_BONUS_TYPE
	{
		NODATA,
		CONTINUOUS,
		BEGINER,
		BIRTHDAY,
		COMMON,
		COMEBACK
	}

	/// <summary>
	/// NONE is 0 and is therefore the value State.chatType holds until it is assigned.
	/// </summary>
	public enum PRIVATE_CHAT_TYPE
	{
		NONE,
		CARD,
		TERMS,
		ITEM
	}

	public enum TutorialMainID
	{
		/// <summary>
		/// NONE is 0, so MAIN001 through MAIN009 take the implicit values 1 through 9.
		/// </summary>
		NONE = 0,
		MAIN001,
		MAIN002,
		MAIN003,
		MAIN004,
		MAIN005,
		MAIN006,
		MAIN007,
		MAIN008,
		MAIN009,
		/// <summary>
		/// MAIN_END is set to 9, the same value as MAIN009, so it is an alias of the last step
		/// rather than an extra one; C# rejects both names as labels in one switch because their
		/// case values would be duplicates.
		/// </summary>
		MAIN_END = 9
	}

	public enum TutorialMiniID
	{
		/// <summary>
		/// MINI001 through MINI028 take the implicit values 1 through 28, and no end marker follows
		/// them.
		/// </summary>
		NONE = 0,
		MINI001,
		MINI002,
		MINI003,
		MINI004,
		MINI005,
		MINI006,
		MINI007,
		MINI008,
		MINI009,
		MINI010,
		MINI011,
		MINI012,
		MINI013,
		MINI014,
		MINI015,
		MINI016,
		MINI017,
		MINI018,
		MINI019,
		MINI020,
		MINI021,
		MINI022,
		MINI023,
		MINI024,
		MINI025,
		MINI026,
		MINI027,
		MINI028
	}

	public enum TutorialNewMainID
	{
		NONE = 0,
		/// <summary>
		/// Steps are spaced by 100, and NEW001_01 (110) and NEW001_02 (120) fall between NEW001
		/// (100) and NEW002 (200), so numeric order puts the sub-steps right after NEW001.
		/// </summary>
		NEW001 = 100,
		NEW001_01 = 110,
		NEW001_02 = 120,
		NEW002 = 200,
		NEW003 = 300,
		NEW004 = 400,
		NEW005 = 500,
		NEW006 = 600,
		NEW007 = 700,
		NEW008 = 800,
		NEW009 = 900,
		/// <summary>
		/// NEW_END has the value 900, the same as NEW009, so it aliases the last step.
		/// </summary>
		NEW_END = 900
	}

	public enum FRIEND_REQ_STAT
	{
		NONE,
		SEARCH,
		MUSICAL,
		CODE
	}

	public enum FRIEND_STAT
	{
		NO,
		REQUEST,
		ACCEPT,
		FRIEND,
		DELETE,
		/// <summary>
		/// MAX is 5, the count of the states before it.
		/// </summary>
		MAX
	}

	public enum REVOL_TALK_POINT_STATUS
	{
		NONE,
		/// <summary>
		/// GET_PONINT is kept as written; RevolTalkPointUpParam.RevolStatus casts a raw int into
		/// this enum.
		/// </summary>
		GET_PONINT,
		BEFORE_MAX,
		POINT_MAX,
		COMPLETION
	}

	/// <summary>
	/// Player identity, comments, tutorial progress values and the pair of clock values that now()
	/// uses to run server time forward locally.
	/// </summary>
	public class Basic
	{
		public long id;

		public string name;

		public string nameReal;

		public bool canChangeName;

		public int serverTimeNow;

		public int serverTimeDiff;

		public int localTime;

		public string myselfComment;

		public string thxComment;

		public string comment;

		public int tutorialMainCounter;

		public int tutorialMiniFlag;

		public string publicId;

		public bool inviteFlg;

		public int assetVersion;

		public int cardSlotLimit;

		public int delayTime;

		public bool usedSumCheckFlg;

		public bool usedWidgetFlg;

		public int agreeNewServiceFlg;

		public bool abortCode;

		public int stockLimitCount;

		public PlayerData.InformWarning warnData;

		/// <summary>
		/// Unlike the other flags in this class, this one starts true.
		/// </summary>
		public bool purchaseStatusFlg = true;

		/// <summary>
		/// Adds the whole seconds elapsed since localTime to serverTimeNow. localTime must be the
		/// truncated Time.realtimeSinceStartup taken when serverTimeNow was set for this to hold.
		/// Example: serverTimeNow 1000, localTime 50, realtime 80.7 gives 1000 + 80 − 50 = 1030.
		/// </summary>
		public int now()
		{
			return this.serverTimeNow + (int)Time.realtimeSinceStartup - this.localTime;
		}

		/// <summary>
		/// Each read recomputes now() and converts it through Utility.UnixTime2LocalDateTime, so
		/// the value keeps advancing between reads.
		/// </summary>
		public DateTime Now
		{
			get
			{
				return Utility.UnixTime2LocalDateTime(this.now());
			}
		}

		/// <summary>
		/// Gives the same elapsed-seconds term as now() without the server base. For example,
		/// localTime 50 at realtime 80.7 gives 30.
		/// </summary>
		public int localNow()
		{
			return (int)Time.realtimeSinceStartup - this.localTime;
		}
	}

	/// <summary>
	/// Holds the player's resources and limits. The derived limits add an "Add" field to a base
	/// field, and tensionLimit is looked up again from master data on every read.
	/// </summary>
	public class State
	{
		/// <summary>
		/// Each read goes through the singletons. It needs UserStatus.playerBasic to be set,
		/// because now() is called on it, and it needs GetUserDataSystem to return an object; a
		/// null result throws when tension_limit is read.
		/// </summary>
		public int tensionLimit
		{
			get
			{
				int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
				int systemMstId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
				MasterData.UserDataSystem userDataSystem = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(now, systemMstId);
				return userDataSystem.tension_limit;
			}
		}

		/// <summary>
		/// Returns the stored leader when it passes CharacterData.IsMaincast. Otherwise it asks
		/// ValreTo for a leader id, and if that also fails the check, it takes
		/// GetRandomReaderCharacterId. The random step means two reads can differ.
		/// </summary>
		public int LeaderCharacter
		{
			get
			{
				if (CharacterData.IsMaincast(this.leaderCharacter))
				{
					return this.leaderCharacter;
				}
				// The string passed by ref is discarded after the call; only the returned id is
				// used.
				string empty = string.Empty;
				int num = Singleton<ValreTo>.GetInstance().GetLeaderCharacterId(ref empty);
				if (!CharacterData.IsMaincast(num))
				{
					num = Singleton<ValreTo>.GetInstance().GetRandomReaderCharacterId();
				}
				return num;
			}
		}

		/// <summary>
		/// Same sum as getCardMax(). For example, cardMax 200 and cardAdd 50 give 250.
		/// </summary>
		public int CardMax
		{
			get
			{
				return this.cardMax + this.cardAdd;
			}
		}

		/// <summary>
		/// With no systemMst it returns 1, the same default that SystemMst uses for unmatched
		/// types, so callers always get a usable id.
		/// </summary>
		public int GetSystemMstId(MasterManager.MASTER_TYPE _type)
		{
			return (this.systemMst != null) ? this.systemMst.GetSystemMstId(_type) : 1;
		}

		public int getCardMax()
		{
			return this.cardMax + this.cardAdd;
		}

		/// <summary>
		/// Effective spectator limit, the base plus the bonus, following the same pattern as the
		/// card limit.
		/// </summary>
		public int getSpectatorMax()
		{
			return this.spectatorMax + this.spectatorAdd;
		}

		/// <summary>
		/// Effective emotional limit, the base plus the bonus.
		/// </summary>
		public int getEmotionalMax()
		{
			return this.emotionalMax + this.emotionalAdd;
		}

		/// <summary>
		/// Returns how many full uses of tensionUsed the current tension covers. The zero check
		/// prevents division by zero.
		/// </summary>
		public int getTensionStockNum()
		{
			if (this.tensionUsed == 0)
			{
				return 0;
			}
			// Integer division truncates. For example, tension 250 and tensionUsed 100 give 2.
			return this.tension / this.tensionUsed;
		}

		public int level;

		public int exp;

		public int expMax;

		public int Sp;

		public int SpMax;

		public int SpTime;

		public int SpHealSec;

		public int jewel;

		public int jewelFree;

		public int jewelBuy;

		public int money;

		public int gacha;

		public int emotional;

		public int tension;

		public int tensionUsed;

		public int ticket;

		public ulong leaderCardDataId;

		/// <summary>
		/// Raw stored id; read LeaderCharacter to get the value with the main-cast fallback
		/// applied.
		/// </summary>
		public int leaderCharacter;

		public int friendNum;

		public int friendMax;

		/// <summary>
		/// Base card limit; CardMax and getCardMax() add cardAdd to it.
		/// </summary>
		public int cardMax;

		public int cardAdd;

		public int giftSendNum;

		public int giftMaxSendNum;

		public int spectatorMax;

		public int spectatorAdd;

		public int emotionalMax;

		public int emotionalAdd;

		public int harvestEPNormal;

		public int harvestEPRare;

		public List<CharacterData> lovelyRanking;

		public string info_mt_html;

		public int eventMangerMstId;

		public bool eventEnableFlag;

		public int eventPoint;

		public int eventTicketNum;

		public int eventTicketTotal;

		public int eventRankingRank;

		public int eventRankingPrevRank;

		public List<CharacterData> eventCharacterList;

		public int eventRankingShowIndex;

		public int eventPointBoostId;

		public ulong eventPointBoostSec;

		public int eventCoopRaidMstId;

		public ulong eventTotalCoopPoint;

		public int eventCoopRewardIndex;

		public List<MenuSdInfoCtrl.MenuSdInfo> menuInfoList;

		public int agreeId;

		public List<ulong> revolCardIdList;

		public bool chatNewFlg;

		public PlayerData.PRIVATE_CHAT_TYPE chatType;

		public int chatIndex;

		public PremiumData premiumData;

		public bool premiumEnable;

		/// <summary>
		/// May be null; GetSystemMstId then falls back to 1.
		/// </summary>
		public PlayerData.SystemMst systemMst;

		public int localSp;

		public int remainSec;
	}

	public class Avatar
	{
		public Avatar()
		{
		}

		public int hairStyle;

		public int hairColor;

		public int faceStyle;

		public int skinColor;

		public int UpperBodyStyle;

		public int LowerBodyStyle;

		public int headStyle;

		public int handStyle;
	}

	public class MainQuestInfo
	{
		public MainQuestInfo()
		{
		}

		public enum RewardType
		{
			NONE,
			UNLOCK_PERFORM_PUBLICLY,
			UNLOCK_DORAMA,
			PRESENT_ASSET_ITEM
		}

		public string termsText;

		public string rewardText;

		public PlayerData.MainQuestInfo.RewardType rewardType;

		public int rewardItemID;

		public AssetData.Asset asset;
	}

	/// <summary>
	/// Another player as seen in friend lists. Its getters substitute defaults when the leader card
	/// or leader character is unusable.
	/// </summary>
	public class Friend
	{
		public Friend()
		{
		}

		/// <summary>
		/// Falls back to a fixed small-card icon name when no leader card is set, so callers never
		/// get null from this getter.
		/// </summary>
		public string iconS
		{
			get
			{
				if (this.leaderCardData != null)
				{
					return this.leaderCardData.fileIconS;
				}
				return "card_s_10001";
			}
		}

		/// <summary>
		/// Unlike State.LeaderCharacter, a leader that fails the check here falls back to the fixed
		/// id 1 instead of asking ValreTo.
		/// </summary>
		public int LeaderCharacter
		{
			get
			{
				if (CharacterData.IsMaincast(this.leaderCharacter))
				{
					return this.leaderCharacter;
				}
				return 1;
			}
		}

		/// <summary>
		/// Returns CardData.getTestData(0) when no leader card is set.
		/// </summary>
		public CardData leaderCardDataForDebug
		{
			get
			{
				if (this.leaderCardData != null)
				{
					return this.leaderCardData;
				}
				return CardData.getTestData(0);
			}
		}

		public ulong id;

		public string name;

		public int level;

		public string comment;

		public string message;

		public string thxComment;

		public PlayerData.FRIEND_STAT stat;

		public int time;

		public int statUpdateTime;

		public CardData leaderCardData;

		public int leaderCharacter;

		public List<CharacterData> lovelyRanking;

		public int agreeId;

		public bool visit;

		public bool cheer;

		public bool friend;

		public int gachaPoint;

		public bool isNew;
	}

	/// <summary>
	/// Profile detail of a player. The three icon names are built from the private iconStdId
	/// through CardData.GetCardImageFileName at sizes L, M and S.
	/// </summary>
	public class Detail
	{
		public string actorIconL
		{
			get
			{
				return CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.L, this.iconStdId);
			}
		}

		public string actorIconM
		{
			get
			{
				return CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.M, this.iconStdId);
			}
		}

		public string actorIconS
		{
			get
			{
				return CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.S, this.iconStdId);
			}
		}

		public long id;

		public string name;

		public int level;

		public string message;

		public string idStr;

		public int lastLoginTime;

		public PlayerData.FRIEND_STAT stat;

		private int iconStdId;
	}

	/// <summary>
	/// Carries a card's bond count before and after an increase. UpdateRevolParam fills in the
	/// gauge rates, icon name and lock flag from the matching card in UserStatus.cardStock.
	/// </summary>
	public class RevolTalkPointUpParam
	{
		/// <summary>
		/// Casts the raw int directly; an int outside the enum's range yields an unnamed enum value
		/// instead of failing.
		/// </summary>
		public PlayerData.REVOL_TALK_POINT_STATUS RevolStatus
		{
			get
			{
				return (PlayerData.REVOL_TALK_POINT_STATUS)this.revolStatus;
			}
		}

		/// <summary>
		/// True only when dataId is nonzero and a card with that dataId is in the current card
		/// stock.
		/// </summary>
		public bool CheckCardList()
		{
			bool result = false;
			List<CardData> cardStock = Singleton<UserStatus>.GetInstance().cardStock;
			// A dataId of 0 counts as no card, and the null check on the stock runs before Find so
			// a missing stock returns false.
			if (this.dataId > 0UL && cardStock != null && cardStock.Find((CardData item) => item.dataId == this.dataId) != null)
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Returns true on the first stock card whose dataId matches and false when dataId is 0,
		/// the stock is null or nothing matches. On a match it measures the gauge at beforeNum and
		/// then at afterNum.
		/// </summary>
		public bool UpdateRevolParam()
		{
			bool result = false;
			List<CardData> cardStock = Singleton<UserStatus>.GetInstance().cardStock;
			if (this.dataId > 0UL && cardStock != null)
			{
				int j = 0;
				int count = cardStock.Count;
				while (j < count)
				{
					CardData cardData = cardStock[j];
					if (cardData.dataId == this.dataId)
					{
						// Sets kizunaNum to each value in turn so GetKizunaGageScale measures the
						// same card at both counts. Because afterNum is set last, the stock card
						// is left holding afterNum.
						cardData.kizunaNum = this.beforeNum;
						this.beforeGaugeRate = Singleton<ValreTo>.GetInstance().GetKizunaGageScale(cardData);
						cardData.kizunaNum = this.afterNum;
						this.afterGaugeRate = Singleton<ValreTo>.GetInstance().GetKizunaGageScale(cardData);
						// Stores the card back into the list so the stock entry ends with
						// kizunaNum equal to afterNum.
						cardStock[j] = cardData;
						// string.Copy gives cardTexName its own string instance with the card's
						// small icon name.
						this.cardTexName = string.Copy(cardData.fileIconS);
						// A card whose AwakeState is NONE is marked locked.
						this.isLocked = (cardData.AwakeState == CardData.AWAKE_STATE.NONE);
						return true;
					}
					j++;
				}
			}
			return result;
		}

		public ulong dataId;

		public int revolStatus;

		public int beforeNum;

		public int afterNum;

		public string cardTexName;

		public float beforeGaugeRate;

		public float afterGaugeRate;

		public bool isLocked;
	}

	public class LoginBonusInfo
	{
		public LoginBonusInfo()
		{
		}

		public PlayerData.LOGIN_BONUS_TYPE bonusType;

		public int charaId;

		public string text;

		public string bgName;

		public int getIdx;

		public List<AssetData.Asset> itemList;

		public AssetData.Asset completeBonus;
	}

	public class LoginBonusData
	{
		/// <summary>
		/// Returns NONE when no card data came with the login bonus; otherwise it passes through
		/// that card's RevolStatus.
		/// </summary>
		public PlayerData.REVOL_TALK_POINT_STATUS LoginRevolStatus
		{
			get
			{
				PlayerData.REVOL_TALK_POINT_STATUS result = PlayerData.REVOL_TALK_POINT_STATUS.NONE;
				if (this.cardRevolData != null)
				{
					result = this.cardRevolData.RevolStatus;
				}
				return result;
			}
		}

		public LoginBonusData()
		{
		}

		public List<PlayerData.LoginBonusInfo> bonusInfoList;

		public int musicalHelpNum;

		public int musicalHelpPoint;

		public int loginRevolCampaignFlag;

		public PlayerData.RevolTalkPointUpParam cardRevolData;
	}

	public class CampaignBoostData
	{
		public CampaignBoostData()
		{
		}

		public int type;

		public int url_info;

		public string info_mt_html;
	}

	/// <summary>
	/// Twelve notification flags that are only raised when merged from the server (update) or
	/// loaded from PlayerPrefs (load). They are lowered only through saveSet or direct assignment.
	/// </summary>
	public class BadgeInfo
	{
		public BadgeInfo()
		{
		}

		/// <summary>
		/// Posts friend and present menu info when those flags are already set, then merges _badge
		/// into this object by raising flags only, and persists all flags.
		/// </summary>
		public void update(PlayerData.BadgeInfo _badge)
		{
			// Reads the flags as they are before the merge below, so a friend or present flag that
			// _badge newly raises posts no menu info in this call.
			if (this.friend)
			{
				UserStatus instance = Singleton<UserStatus>.GetInstance();
				if (instance != null)
				{
					instance.SetMenuSdInfo(MenuSdInfoCtrl.MenuSdInfo.CreateFriendInfo(CharacterData.ID.GENESIS_MAX, null));
				}
			}
			if (this.present)
			{
				UserStatus instance2 = Singleton<UserStatus>.GetInstance();
				if (instance2 != null)
				{
					instance2.SetMenuSdInfo(MenuSdInfoCtrl.MenuSdInfo.CreatePresentInfo(CharacterData.ID.GENESIS_MAX, null));
				}
			}
			// When no incoming badge is given, it only logs the current flags and returns without
			// merging or saving.
			if (_badge == null)
			{
				Debug.Log("badge stay result : " + string.Concat(new object[]
				{
					this.backstage,
					" : ",
					this.musical,
					" : ",
					this.story,
					" : ",
					this.friend,
					" : ",
					this.avatar,
					" : ",
					this.collection_tree,
					" : ",
					this.present,
					" : ",
					this.awake,
					" : ",
					this.force_news,
					" : ",
					this.mission_quest,
					" : ",
					this.mission_quest_new,
					" : ",
					this.mission_quest_beginner
				}));
				return;
			}
			Debug.Log("hold order badge state : " + string.Concat(new object[]
			{
				_badge.backstage,
				" : ",
				_badge.musical,
				" : ",
				_badge.story,
				" : ",
				_badge.friend,
				" : ",
				_badge.avatar,
				" : ",
				_badge.collection_tree,
				" : ",
				_badge.present,
				" : ",
				_badge.awake,
				" : ",
				_badge.force_news,
				" : ",
				_badge.mission_quest,
				" : ",
				_badge.mission_quest_new,
				" : ",
				_badge.mission_quest_beginner
			}));
			// Each flag becomes this OR incoming. For example, story false here and true in _badge
			// gives true, while true here and false in _badge stays true.
			if (!this.backstage)
			{
				this.backstage = _badge.backstage;
			}
			if (!this.musical)
			{
				this.musical = _badge.musical;
			}
			if (!this.story)
			{
				this.story = _badge.story;
			}
			if (!this.friend)
			{
				this.friend = _badge.friend;
			}
			if (!this.avatar)
			{
				this.avatar = _badge.avatar;
			}
			if (!this.collection_tree)
			{
				this.collection_tree = _badge.collection_tree;
			}
			if (!this.present)
			{
				this.present = _badge.present;
			}
			if (!this.awake)
			{
				this.awake = _badge.awake;
			}
			if (!this.force_news)
			{
				this.force_news = _badge.force_news;
			}
			if (!this.mission_quest)
			{
				this.mission_quest = _badge.mission_quest;
			}
			if (!this.mission_quest_new)
			{
				this.mission_quest_new = _badge.mission_quest_new;
			}
			if (!this.mission_quest_beginner)
			{
				this.mission_quest_beginner = _badge.mission_quest_beginner;
			}
			// Writes all twelve flags, so PlayerPrefs matches the merged state.
			this.save();
			Debug.Log("badge update result : " + string.Concat(new object[]
			{
				this.backstage,
				" : ",
				this.musical,
				" : ",
				this.story,
				" : ",
				this.friend,
				" : ",
				this.avatar,
				" : ",
				this.collection_tree,
				" : ",
				this.present,
				" : ",
				this.awake,
				" : ",
				this.force_news,
				" : ",
				this.mission_quest,
				" : ",
				this.mission_quest_new,
				" : ",
				this.mission_quest_beginner
			}));
		}

		/// <summary>
		/// Builds the PlayerPrefs key as the player id, an underscore and the badge name. For
		/// example, id 12345 and STORY give "12345_badge_key_story".
		/// </summary>
		private string MakePrefsKey(PlayerData.BadgeInfo.ID id_)
		{
			string text = string.Empty;
			// With no playerBasic the prefix is empty, so keys written before the player is known
			// differ from the prefixed keys used afterward.
			if (Singleton<UserStatus>.GetInstance().playerBasic != null)
			{
				text = Singleton<UserStatus>.GetInstance().playerBasic.id.ToString() + "_";
			}
			switch (id_)
			{
			case PlayerData.BadgeInfo.ID.BACKSTAGE:
				return text + "badge_key_backstage";
			case PlayerData.BadgeInfo.ID.MUSICAL:
				return text + "badge_key_musical";
			case PlayerData.BadgeInfo.ID.STORY:
				return text + "badge_key_story";
			case PlayerData.BadgeInfo.ID.FRIEND:
				return text + "badge_key_friend";
			case PlayerData.BadgeInfo.ID.AVATAR:
				return text + "badge_key_avatar";
			case PlayerData.BadgeInfo.ID.COLLECTION_TREE:
				return text + "badge_key_collection_tree";
			case PlayerData.BadgeInfo.ID.PRESENT:
				return text + "badge_key_present";
			case PlayerData.BadgeInfo.ID.AWAKE:
				return text + "badge_key_awake";
			case PlayerData.BadgeInfo.ID.FORCE_NEWS:
				return text + "badge_key_force_news";
			case PlayerData.BadgeInfo.ID.MISSION_QUEST:
				return text + "badge_key_mission_quest";
			case PlayerData.BadgeInfo.ID.MISSION_QUEST_NEW:
				return text + "badge_key_mission_quest_new";
			case PlayerData.BadgeInfo.ID.MISSION_QUEST_BEGINNER:
				return text + "badge_key_mission_quest_beginner";
			// Returned for MAX or any value outside the twelve badge ids.
			default:
				return null;
			}
		}

		/// <summary>
		/// Sets one flag and writes only that key as 1 or 0. Because flag_ defaults to false,
		/// calling it with just an id clears that badge. MAX and unknown ids change nothing.
		/// </summary>
		public void saveSet(PlayerData.BadgeInfo.ID id_, bool flag_ = false)
		{
			switch (id_)
			{
			case PlayerData.BadgeInfo.ID.BACKSTAGE:
				this.backstage = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.BACKSTAGE), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.MUSICAL:
				this.musical = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MUSICAL), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.STORY:
				this.story = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.STORY), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.FRIEND:
				this.friend = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.FRIEND), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.AVATAR:
				this.avatar = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.AVATAR), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.COLLECTION_TREE:
				this.collection_tree = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.COLLECTION_TREE), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.PRESENT:
				this.present = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.PRESENT), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.AWAKE:
				this.awake = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.AWAKE), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.FORCE_NEWS:
				this.force_news = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.FORCE_NEWS), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.MISSION_QUEST:
				this.mission_quest = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.MISSION_QUEST_NEW:
				this.mission_quest_new = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST_NEW), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.MISSION_QUEST_BEGINNER:
				this.mission_quest_beginner = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST_BEGINNER), flag_ ? 1 : 0);
				break;
			}
		}

		/// <summary>
		/// Writes every flag as 1 or 0 under its own key; update calls it after merging.
		/// </summary>
		public void save()
		{
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.BACKSTAGE), this.backstage ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MUSICAL), this.musical ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.STORY), this.story ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.FRIEND), this.friend ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.AVATAR), this.avatar ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.COLLECTION_TREE), this.collection_tree ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.PRESENT), this.present ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.AWAKE), this.awake ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.FORCE_NEWS), this.force_news ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST), this.mission_quest ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST_NEW), this.mission_quest_new ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST_BEGINNER), this.mission_quest_beginner ? 1 : 0);
		}

		/// <summary>
		/// For each key that exists, a stored nonzero value sets the flag, while a stored 0 or a
		/// missing key leaves the in-memory value. Loading can therefore raise flags but never
		/// clear them.
		/// </summary>
		public void load()
		{
			string key = string.Empty;
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.BACKSTAGE);
			if (PlayerPrefs.HasKey(key))
			{
				this.backstage = ((PlayerPrefs.GetInt(key) != 0) ? true : this.backstage);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.MUSICAL);
			if (PlayerPrefs.HasKey(key))
			{
				this.musical = ((PlayerPrefs.GetInt(key) != 0) ? true : this.musical);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.STORY);
			if (PlayerPrefs.HasKey(key))
			{
				this.story = ((PlayerPrefs.GetInt(key) != 0) ? true : this.story);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.FRIEND);
			if (PlayerPrefs.HasKey(key))
			{
				this.friend = ((PlayerPrefs.GetInt(key) != 0) ? true : this.friend);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.AVATAR);
			if (PlayerPrefs.HasKey(key))
			{
				this.avatar = ((PlayerPrefs.GetInt(key) != 0) ? true : this.avatar);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.COLLECTION_TREE);
			if (PlayerPrefs.HasKey(key))
			{
				this.collection_tree = ((PlayerPrefs.GetInt(key) != 0) ? true : this.collection_tree);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.PRESENT);
			if (PlayerPrefs.HasKey(key))
			{
				this.present = ((PlayerPrefs.GetInt(key) != 0) ? true : this.present);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.AWAKE);
			if (PlayerPrefs.HasKey(key))
			{
				this.awake = ((PlayerPrefs.GetInt(key) != 0) ? true : this.awake);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.FORCE_NEWS);
			if (PlayerPrefs.HasKey(key))
			{
				this.force_news = ((PlayerPrefs.GetInt(key) != 0) ? true : this.force_news);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST);
			if (PlayerPrefs.HasKey(key))
			{
				this.mission_quest = ((PlayerPrefs.GetInt(key) != 0) ? true : this.mission_quest);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST_NEW);
			if (PlayerPrefs.HasKey(key))
			{
				this.mission_quest_new = ((PlayerPrefs.GetInt(key) != 0) ? true : this.mission_quest_new);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST_BEGINNER);
			if (PlayerPrefs.HasKey(key))
			{
				this.mission_quest_beginner = ((PlayerPrefs.GetInt(key) != 0) ? true : this.mission_quest_beginner);
			}
			Debug.Log("badge prefs load : " + string.Concat(new object[]
			{
				this.backstage,
				" : ",
				this.musical,
				" : ",
				this.story,
				" : ",
				this.friend,
				" : ",
				this.avatar,
				" : ",
				this.collection_tree,
				" : ",
				this.present,
				" : ",
				this.awake,
				" : ",
				this.force_news,
				" : ",
				this.mission_quest,
				" : ",
				this.mission_quest_new,
				" : ",
				this.mission_quest_beginner
			}));
		}

		/// <summary>
		/// MAX is 12, the number of badge ids before it.
		/// </summary>
		public enum ID
		{
			BACKSTAGE,
			MUSICAL,
			STORY,
			FRIEND,
			AVATAR,
			COLLECTION_TREE,
			PRESENT,
			AWAKE,
			FORCE_NEWS,
			MISSION_QUEST,
			MISSION_QUEST_NEW,
			MISSION_QUEST_BEGINNER,
			MAX
		}

		private const string saveKeyBackstage = "badge_key_backstage";

		private const string saveKeyMusical = "badge_key_musical";

		private const string saveKeyStory = "badge_key_story";

		private const string saveKeyFriend = "badge_key_friend";

		private const string saveKeyAvatar = "badge_key_avatar";

		private const string saveKeyCollectionTree = "badge_key_collection_tree";

		private const string saveKeyPresent = "badge_key_present";

		private const string saveKeyAwake = "badge_key_awake";

		private const string saveKeyForceNews = "badge_key_force_news";

		private const string saveKeyMissionQuest = "badge_key_mission_quest";

		private const string saveKeyMissionQuestNew = "badge_key_mission_quest_new";

		private const string saveKeyMissionQuestBeginner = "badge_key_mission_quest_beginner";

		public bool backstage;

		public bool musical;

		public bool story;

		public bool friend;

		public bool avatar;

		public bool collection_tree;

		public bool present;

		public bool awake;

		public bool force_news;

		public bool mission_quest;

		public bool mission_quest_new;

		public bool mission_quest_beginner;
	}

	public class BannerInfo
	{
		public BannerInfo()
		{
		}

		/// <summary>
		/// Sets only the asset name and scene id; weburl keeps its empty default.
		/// </summary>
		public BannerInfo(string assetName_, int scene_id_)
		{
			this.assetName = assetName_;
			this.scene_id = scene_id_;
		}

		/// <summary>
		/// NONE is 0. The scene_id field is stored as int, so it is compared with these values
		/// through a cast.
		/// </summary>
		public enum SCENE_ID
		{
			NONE,
			REWARD_QUEST,
			EVENT_TOP,
			GACHA,
			NEWS,
			EVENT_NOTIFICATION,
			BROWSER,
			TRESURE,
			EVENT_BEFORE,
			EVENT_AFTER,
			CAMPAIGN_BOOST_ALL,
			CAMPAIGN_BOOST_EXP,
			CAMPAIGN_BOOST_LOVELY,
			CAMPAIGN_BOOST_REVOL,
			DRAMA,
			BACKSTAGE,
			SHOP_ALL_TOP,
			NOAH_WALL,
			NOAH_WIDGET,
			MT,
			JEWEL_SHOP,
			ITEM_SHOP,
			QUESTIONNARIE,
			RHYTHM_SELECT,
			DREAM_BADGE,
			MAX
		}

		public string assetName;

		/// <summary>
		/// Starts empty rather than null.
		/// </summary>
		public string weburl = string.Empty;

		public int scene_id;

		public int info_mst_id;

		public string info_mt_html;
	}

	/// <summary>
	/// Master-data ids for each system; every field starts at 1.
	/// </summary>
	public class SystemMst
	{
		/// <summary>
		/// Maps five master types to their fields and returns 1 for any other type. GachaSystemMst,
		/// EventSystemMst and CharacterSystemMst are therefore never returned by this method.
		/// </summary>
		public int GetSystemMstId(MasterManager.MASTER_TYPE _type)
		{
			switch (_type)
			{
			case MasterManager.MASTER_TYPE.USER_DATA_SYSTEM:
				return this.UserDataSystemMst;
			case MasterManager.MASTER_TYPE.PERFORM_SYSTEM:
				return this.PerformPubliclySystemMst;
			case MasterManager.MASTER_TYPE.STORY_SYSTEM:
				return this.StorySystemMst;
			case MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM:
				return this.CardFusionSystemMst;
			case MasterManager.MASTER_TYPE.THEATRE_HARVEST_SYSTEM:
				return this.TheatreHarvestSystemMst;
			}
			return 1;
		}

		public SystemMst()
		{
		}

		public int UserDataSystemMst = 1;

		public int TheatreHarvestSystemMst = 1;

		public int StorySystemMst = 1;

		public int PerformPubliclySystemMst = 1;

		public int GachaSystemMst = 1;

		public int EventSystemMst = 1;

		public int CharacterSystemMst = 1;

		public int CardFusionSystemMst = 1;
	}

	/// <summary>
	/// Warning record that Basic.warnData holds.
	/// </summary>
	public class InformWarning
	{
		public InformWarning()
		{
		}

		public long id;

		public string titleh;

		public string message;
	}
}
