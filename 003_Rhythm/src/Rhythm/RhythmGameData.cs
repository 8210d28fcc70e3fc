/*
 * Holds the state of one rhythm play: the constructor resolves the deck, friend and leader card,
 * group master, high scores and deck totals, and turns the results into starting life and
 * per-panel bonus points. During play, each judged note goes through PutHitResult, which updates
 * combo, score, life, per-rank counts and combo-reward flags; CheckBreak decides separately
 * whether a note counts as broken. After m_isFinish is set, GetRewardPoint and GetEnableRewardList
 * gather rewards from clear rank, combo borders, play count, MC clear and event point rewards. The
 * nested DeckParameter does the deck sum with leader-skill, series and attribute bonuses, and
 * IsEnableLeaderSkillEffect picks the cards each skill reaches. The constructor also writes into
 * the shared ConfigData singleton, so it must run before any note is scored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Rhythm
{
	public class RhythmGameData {
		// m_tutorialMode / m_tutorialModeSub / m_calibrationMode の値
		public static class TutorialMode { public const int OFF = 0, EXPLANATION = 1, PRACTICE = 2; }
		public static class TutorialModeSub { public const int FORE = 0; }
		public static class CalibrationMode { public const int OFF = 0; }

		public bool		m_isDebugMode;
		public int		m_calibrationMode;

		public int					m_tutorialMode;
		public int					m_tutorialModeSub;

		public DeckData			m_playDeckData;
		public PlayerData.Friend	m_friendData;
		/// <summary>
		/// Assigned only in the constructor; it falls back to a dummy group when the master lookup
		/// finds nothing, so later code reads series_mst_id and sound_cpk from it without a null
		/// check.
		/// </summary>
		public readonly MasterData.PerformMusicalGroup	m_groupMaster;

		/// <summary>
		/// Last fallback for GetSoloVoideID: 601 unless a PerformSystem master entry for the
		/// current time supplies default_mc_voice_id.
		/// </summary>
		public readonly int		m_defaultSoloVoiceID;

		public readonly MusicalGameData	m_personal;//データ直持ち
		public CardData					m_leaderCard;
		/// <summary>
		/// Set only outside the explanation tutorial and calibration mode; otherwise it stays null,
		/// and GetSoloVoideID then skips the card-specific voice lookup.
		/// </summary>
		public readonly MasterData.CardMst		m_leaderMasterData;

		//頻繁にMaster関数引くのってど〜なのよ…
		//とりあえず可変値だけRamData直持ちで
		public readonly int[]			m_charaLevel = new int[PanelNum];
		public long[]					m_partBorder = new long[2];
		public long[]					m_partBorderInterval = new long[2];



		/// <summary>
		/// Total note count for the chart; isFullCombo and isPerfectCombo compare against it, and
		/// nothing in this class assigns it.
		/// </summary>
		public int			m_maxChipNum;
		/// <summary>
		/// Counts MC-mode hits made while the combo is non-zero; PutHitResult raises getMcPresent
		/// on the hit where it becomes equal to m_mcMaxChipNum. Reset does not clear it.
		/// </summary>
		public int			m_mcChipNum;
		public int			m_mcMaxChipNum;
		public long			m_mcStartTime;
		public long			m_mcEndTime;
		public long			m_mcVoiceTime;
		/// <summary>
		/// Indexed by the integer value of MusicalData.NoteResult, so it needs one slot per result
		/// value; Reset replaces it with a fresh zeroed array.
		/// </summary>
		public int[]		m_chipRankNum = new int[6];
		public int			m_score;
		public int			m_combo;
		public int			m_maxCombo;
		public int			m_perfectNum;
		/// <summary>
		/// The constructor sets both from the musical data (or the tap-game high score), after
		/// Reset has zeroed m_highScore.
		/// </summary>
		public int			m_preHighScore;
		public int			m_highScore;
		/// <summary>
		/// AddLife keeps this between 0 (1 in practice tutorial) and m_totalToughness.
		/// </summary>
		public int			m_life;
		public int			m_totalPerformance;
		/// <summary>
		/// Reset runs first in the constructor and copies this into m_life; CalcDeckParameter or
		/// the no-deck branch then replaces it.
		/// </summary>
		public int			m_totalToughness = 3000;//ダミーを初回で入れられなかったときのダミー
		public int			m_retryNum;
		public bool			m_isMcModeClear;
		public bool			m_isFinish;
		/// <summary>
		/// Per-panel flat bonus added to every non-BOO hit on that panel; filled from character
		/// love level in the constructor.
		/// </summary>
		public int[]		m_panelAddPoint = new int[8];
		/// <summary>
		/// Parallel to mm_comboBorderList and mm_comboRewardList: entry i turns true once the combo
		/// reaches border i, and GetEnableRewardList grants reward i only for true entries.
		/// </summary>
		public bool[]		m_getCombRewardList = new bool[MusicalData.MAX_COMBO_REWARD_NUM];
		/// <summary>
		/// Combo count of the next unreached border; PutHitResult advances it and sets it to 0
		/// after the last border is reached.
		/// </summary>
		public int			m_nextRewardNoteIndex;
		public RhythmSnapGameData m_preGameData = new RhythmSnapGameData();
		public RhythmSkillController m_skillController = new RhythmSkillController();

		/// <summary>
		/// -1 marks "not yet assigned"; it is static, so one value is shared by all instances.
		/// </summary>
		private static float _m_version = -1;
		public static readonly int  PanelNum = 8;

		public static float m_version
		{
			get
			{
				// The getter logs an error and returns 0 instead of the sentinel, so callers must
				// assign m_version before any read.
				if(_m_version == -1)
				{
					Debug.LogError("Error:RhythmGameData.m_versionが設定前に参照されています");
					return 0;
				}
				return _m_version;
			}
			set { _m_version = value; }
		}



		//譜面データのコンストラクタ

		public RhythmGameData(MusicalGameData mgd,
			UserStatus us,
			int deckIndex,
			int tutorialMode,
			int tutorialModeSub,
			int calibrationMode,
			bool isDebugMode)
		{
			// Reset must come first: it zeroes the counters and sets m_life from the default
			// toughness, and the steps below then overwrite life and high scores with real values.
			Reset();

			// ConfigData is configured from this chart before its m_addToughness table is
			// overwritten with the chart's damage list at the end of the constructor.
			ConfigData.GetInstance().Setup(mgd);
			m_isDebugMode = isDebugMode;
			m_tutorialMode = tutorialMode;
			m_tutorialModeSub = tutorialModeSub;
			m_calibrationMode = calibrationMode;

			// Every later deck lookup (leader card, panel cards, deck totals, boost checks) goes
			// through this one DeckData.
			m_playDeckData = us.playerDecks[deckIndex];

			// 応援メンバー
			if( us.musicalFriendActorList != null )
			{
				// Find returns null when no friend matches the selected id, leaving m_friendData
				// null; DeckParameter, GetRewardPoint and the boost methods all handle that null.
				m_friendData = us.musicalFriendActorList.Find((item) =>
					{
						return item.id == RhythmRamData.GetInstance().selectFriendId;
					}
				);
			}


			// Outside the explanation tutorial and calibration, the real leader card is used; in
			// those modes an empty CardData stands in and no card master is resolved.
			if(m_tutorialMode != RhythmGameData.TutorialMode.EXPLANATION && calibrationMode == RhythmGameData.CalibrationMode.OFF)
			{
				CardData leaderData = GetCardDataByLeader();

				//いいよね…
				m_preGameData.SnapParameter(us, leaderData.characterId);

				// The leader card is kept together with its card master; when the master lookup
				// fails, a blank CardMst with rarity 2 is used so later lookups on
				// m_leaderMasterData have an object to read.
				m_leaderCard = leaderData;
				MasterData.CardMst cmd = MasterStatus.GetInstance().GetCardMst(leaderData.mstId);
				if(cmd != null)
				{
					m_leaderMasterData = cmd;
				}
				else
				{
					m_leaderMasterData = new MasterData.CardMst();
					m_leaderMasterData.rarity = 2;
				}
			}
			else
			{
				m_leaderCard = new CardData();
			}

			// Debug mode replaces the leader's character id on both the card and its master with
			// the test data's main character.
			if(m_isDebugMode)
			{
				m_leaderMasterData.character_mst_id = RhythmTestData.GetInstance().mainCharaId;
				m_leaderCard.characterId = RhythmTestData.GetInstance().mainCharaId;
			}

			m_personal = mgd;
			// グループはマスターからしか取れない。データが無い場合はダミーのグループを設定
			m_groupMaster = MasterStatus.GetInstance().GetPerformMusicalGroup(mgd.mm_groupID);

			// The group master is needed for the series id used by CalcDeckParameter and for
			// sound_cpk used by GetSoloVoideID, so a dummy group is substituted when none is
			// found.
			if (m_groupMaster == null)
			{
				m_groupMaster = SelectorMusicalData.GetDummyData(0, MusicalData.Rank.EASY, false).m_mstGroup;
			}

			// The default voice is replaced by the PerformSystem master entry chosen by the
			// current server time and the player's system master id; both are read from the
			// UserStatus singleton, and the parameter is only checked for null first.
			m_defaultSoloVoiceID = 601;
			if (us != null && us.playerBasic != null && us.playerState != null)
			{
				// シーズン番号を取得して
				int now = UserStatus.GetInstance().playerBasic.now();
				int systemMstID = UserStatus.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.PERFORM_SYSTEM);

				// サーバー母艦からの差分更新が来ていれば 反映した情報。最初のほうはマスターの情報
				MasterData.PerformSystem ps = MasterStatus.GetInstance().GetPerformSystem(now, systemMstID);
				if (ps != null)
				{
					m_defaultSoloVoiceID = ps.default_mc_voice_id;
				}
			}

			// The tap game keeps its own high score, so it overrides the musical high score when
			// isTapGame is set.
			m_preHighScore = m_highScore = mgd.md_highScore;
			if (SelRhythmMusicalController.isTapGame) m_preHighScore = m_highScore = mgd.md_highScoreTapGame;

			// With real decks, totals come from DeckParameter using the chart's attribute and the
			// group's series; without them, the dummy total from ConfigData and a fixed toughness
			// of 1000 are used.
			if(us != null && us.playerDecks != null)//弾くためのダミーは生成されている
			{
				//デッキ合計値を計算
				CalcDeckParameter(us, m_playDeckData, mgd.mm_attribute, m_groupMaster.series_mst_id);
			}
			else
			{
				m_totalPerformance = ConfigData.GetInstance().m_dummyTotalPersonalPoint;
				m_totalToughness = 1000;
			}


			// Panel bonus per panel: love level L (reduced by one, never below 0) gives c = 270 -
			// sqrt(270)^(2 - 0.003L), rounded up. For L = 0 the power is about 270, so c is about
			// zero. For a love level of 11 (L = 10) the power is about 248.26, so c is about 21.74
			// and the panel gets 22. Without decks, L cycles through 0, 1, 2 by panel, which
			// becomes 0, 0, 1 after the reduction.
			for (int i = 0; i < m_panelAddPoint.Length; i++)
			{
				int loveLvNum = 0;

				if(us != null && us.playerDecks != null)
				{
					// When the panel has no card, or the character is not found, loveLvNum stays 0
					// and the panel gets the minimum bonus; m_charaLevel keeps its default 0 when
					// no card is found.
					CardData cd = GetCardDataByRhythmIndex(i);
					if(cd != null)
					{
						CharacterData charaData = us.GetCharaData(cd.characterId);
						if(charaData != null)
						{
							loveLvNum = charaData.lovelyLvNum;
							m_charaLevel[i] = loveLvNum;
						}
						else
						{
							m_charaLevel[i] = 0;
						}
					}
				}
				else
				{
					loveLvNum = i % 3;
				}
				loveLvNum = loveLvNum > 0 ? loveLvNum-1 : 0;

				float a = 0.003f;	// 係数
				float b = 270;		// 平方根しょしんしゃの日数
				float c = b - Mathf.Pow(Mathf.Sqrt(b), (2 - loveLvNum * a));
				m_panelAddPoint[i] = Mathf.CeilToInt(c);
			}

			// Life starts full, equal to the total toughness just computed; AddLife never lets it
			// rise above that value.
			m_life = m_totalToughness;
			// The first combo border is the initial reward target, so mm_comboBorderList is
			// expected to have at least one entry.
			m_nextRewardNoteIndex = m_personal.mm_comboBorderList[0];
			// Damage values are stored negated in the shared ConfigData toughness table, which is
			// indexed by note result; PutHitResult adds these entries to life, so positive damage
			// becomes life loss.
			for(int i = 0; mgd.mm_damageList != null && i < mgd.mm_damageList.Length; i++)
			{
				ConfigData.GetInstance().m_addToughness[i] = -mgd.mm_damageList[i];
			}
		}

		public MusicalData.ClearType scoreClearType
		{
			get
			{
				// Recomputed from the current score on every read, so it changes as the score
				// grows during play.
				return MusicalGameUtill.Score2ClearType(m_personal, m_score);
			}
		}

		public bool isFullCombo
		{
			get
			{
				// The best combo must equal the total note count, so a single combo break anywhere
				// fails it.
				return m_maxCombo == m_maxChipNum;
			}
		}

		public bool isPerfectCombo
		{
			get
			{
				// m_perfectNum counts BRAVO results after the hold-note adjustment in
				// PutHitResult.
				return m_perfectNum == m_maxChipNum;
			}
		}

		/// <summary>
		/// Starts from a base value for the asset type, adds the num of every reward from
		/// GetEnableRewardList unless isDefaultOnly is set, then forces LOVELY to 0 when the leader
		/// card has no love level. Types without a case start from 0 and get only the listed
		/// rewards.
		/// </summary>
		public int GetRewardPoint(AssetData.TYPE type, bool isDefaultOnly = false)
		{
			MusicalData.ClearType clearType = scoreClearType;

			int value = 0;
			switch(type)
			{
				case AssetData.TYPE.EXP:
					value = UserStatus.GetInstance().musicalFinishResult.addExpSumPoint;
					break;
				case AssetData.TYPE.FRIENDLY:
					value = m_personal.GetClearFriendPoint(clearType);
					// A tension bonus adds to friendly points only when its current effect is
					// FRIENDLY_BONUS.
					if(m_personal.md_tensionBonusResult != null && m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.FRIENDLY_BONUS)
					{
						value += m_personal.md_tensionBonusResult.currentEffect.value;
					}
					break;
				case AssetData.TYPE.LOVELY:
					//ミュージカルはUserStatus直下から取る
					//タップゲームはtapGameDataから取る
					value = UserStatus.GetInstance().musicalFinishResult.addLovelySumPoint;
					if(SelRhythmMusicalController.isTapGame)
					{
						TapGameData tgd = UserStatus.GetInstance().tapGameData;
						value += tgd.GetAllPoint(8);
					}
					break;
				case AssetData.TYPE.GACHA:
					// タップゲームはこのタイミングで加算済み
					// ミュージカルはマスターに入ってる値を返す
					if(m_friendData != null)
					{
						// A friend's gacha point takes precedence; the tap-game point total is
						// used only when no friend is set.
						value = m_friendData.gachaPoint;
					}
					else if(SelRhythmMusicalController.isTapGame)
					{
						TapGameData tgd = UserStatus.GetInstance().tapGameData;
						value = tgd.GetAllPoint(3);
					}
					if(m_personal.md_tensionBonusResult != null && m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.GACHA_BONUS)
					{
						value += m_personal.md_tensionBonusResult.currentEffect.value;
					}
					break;
			}

			if(!isDefaultOnly)
			{
				List<MusicalData.RewardData> rlm = GetEnableRewardList(type);
				for(int i = 0; i < rlm.Count; i++)
				{
					value += rlm[i].num;
				}
			}

			// This check runs after the rewards are summed, so it zeroes listed LOVELY rewards as
			// well as the base value.
			CardData cd = GetCardDataByLeader();
			if(type == AssetData.TYPE.LOVELY && cd != null && !cd.hasLoveLevel)
			{
				value = 0;
			}

			return value;
		}

		/// <summary>
		/// Returns an empty list until m_isFinish is set. After that it gathers, in order, newly
		/// reached rank rewards, combo rewards whose flag is set, the play-count reward for this
		/// clear, the MC reward if MC mode was cleared, and event point rewards; only entries of
		/// the requested asset type are added.
		/// </summary>
		public List<MusicalData.RewardData> GetEnableRewardList(AssetData.TYPE type)
		{
			List<MusicalData.RewardData> list = new List<MusicalData.RewardData>();
			if(m_isFinish)
			{
				// Slot i of the reward-type array lines up with mm_rankRewardList[i]; only RT_NEW
				// slots pay out, so ranks already cleared in earlier plays give nothing.
				RewardGetType[] rgta = rewardGetTypeList;
				for(int i = 0; i < rgta.Length; i++)
				{
					if(rgta[i] == RewardGetType.RT_NEW && m_personal.mm_rankRewardList[i].type == type)
					{
						list.Add(m_personal.mm_rankRewardList[i]);
					}
				}

				for(int i = 0; i < m_getCombRewardList.Length; i++)
				{
					if(m_getCombRewardList[i] && m_personal.mm_comboRewardList[i].type == type)
					{
						list.Add(m_personal.mm_comboRewardList[i]);
					}
				}

				// -1 means this clear count matches no play-count border, and no play-count reward
				// is added.
				int playNumIndex = GetPlayNumRewardIndexByNow();
				if(playNumIndex >= 0 && m_personal.mm_playNumRewardList[playNumIndex].type == type)
				{
					list.Add(m_personal.mm_playNumRewardList[playNumIndex]);
				}

				if(m_isMcModeClear && m_personal.mm_mcReward.type == type)
				{
					list.Add(m_personal.mm_mcReward);
				}

				if (EventDataAccessor.Common.isEventEnable && m_preGameData.m_nextPointReward != null)
				{
					// Walks event point rewards from the next unclaimed index up to and including
					// the last released index, turning each matching asset into a RewardData with
					// its id, type and count.
					for (int rewardIndex = m_preGameData.m_nextPointReward.index; rewardIndex <= EventDataAccessor.Common.UserReleasePointRewardsLastIndex; rewardIndex++)
					{
						foreach ( AssetData.Asset srv_reward in EventDataAccessor.Common.GetPointRewardList()[rewardIndex].rewardList)
						{
							if (srv_reward.assetType == (int)type)
							{
								MusicalData.RewardData reward = new MusicalData.RewardData();
								reward.mstId	= srv_reward.assetId;
								reward.type		= type;
								reward.num		= srv_reward.assetNum;
								list.Add(reward);
							}
						}
					}
				}
			}
			return list;
		}

		//譜面データにないトラック結果を読む
		public RewardGetType[] rewardGetTypeList//委任率は反映してない(ロードしたときに確認すればいいので)
		{
			// Builds four rank slots: slots below the stored best rank are RT_ALREADY, slots below
			// the current clear type are RT_NEW, and the rest are RT_NOT. Example: stored rank 1
			// and current type 3 give ALREADY, NEW, NEW, NOT.
			get
			{
				MusicalData.ClearType type = scoreClearType;

				RewardGetType[] ret = new RewardGetType[4];
				for(int i = 0; i < 4; i++)
				{
					if(i < (int)m_personal.md_clearRank)
					{
						ret[i] = RewardGetType.RT_ALREADY;
					}
					else if(i < (int)type)
					{
						ret[i] = RewardGetType.RT_NEW;
					}
					else
					{
						ret[i] = RewardGetType.RT_NOT;
					}
				}

				return ret;
			}
		}

		/// <summary>
		/// Returns the first border equal to the clear count this play would reach (total clears +
		/// 1). Example: 9 previous clears with borders {1, 10, 50} returns 1. Returns -1 when the
		/// list is null or no border matches.
		/// </summary>
		public int GetPlayNumRewardIndexByNow()
		{
			if(m_personal.mm_playNumBorderList != null)
			{
				for(int i = 0; i < m_personal.mm_playNumBorderList.Length; i++)
				{
					if(m_personal.mm_playNumBorderList[i] == m_personal.md_totalClearNum + 1)
					{
						return i;
					}
				}
			}

			return -1;
		}

		public MusicalData.ComboStatus comboStatus
		{
			get
			{
				// Before the play finishes the status is NO. After it, perfect is tested before
				// full, so a play meeting both reports ACHIEVED_PERFECT.
				if(m_isFinish)
				{
					if(isPerfectCombo)
					{
						return MusicalData.ComboStatus.ACHIEVED_PERFECT;
					}
					else if(isFullCombo)
					{
						return MusicalData.ComboStatus.ACHIEVED_FULL;
					}
					else
					{
						return MusicalData.ComboStatus.NO_ACHIEVED;
					}
				}
				else
				{
					return MusicalData.ComboStatus.NO;
				}
			}
		}

		public static bool ChipResultState2ComboEnable(MusicalData.NoteResult r)
		{
			// Only SAFE, GREAT and BRAVO keep a combo going on their own; any other result needs
			// the skill exception in PutHitResult to survive.
			switch(r)
			{
			case MusicalData.NoteResult.SAFE:
			case MusicalData.NoteResult.GREAT:
			case MusicalData.NoteResult.BRAVO:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Clears the per-play counters for a retry. The MC counters, m_nextRewardNoteIndex and the
		/// deck totals are left as they are, and life is refilled from the current
		/// m_totalToughness.
		/// </summary>
		public void Reset()
		{
			m_score = 0;
			m_maxCombo = m_combo = 0;
			m_life = m_totalToughness;
			m_chipRankNum = new int[6];
			m_getCombRewardList = new bool[MusicalData.MAX_COMBO_REWARD_NUM];
			m_highScore = 0;
			m_perfectNum = 0;
			m_retryNum = 0;
			m_isFinish = false;
			m_isMcModeClear = false;
		}

		//コンパニオンメンバーのリーダースキルは考慮しないので
		#region Deck合計値算出処理
		private void CalcDeckParameter(UserStatus us, DeckData deck, CardData.ATTRIBUTE targetAttr, int _seriesId)
		{
			// Delegates to a fresh DeckParameter, copies its totals and logs them; the friend is
			// passed so its leader card and leader skills are included.
			m_totalPerformance = 0;
			m_totalToughness = 0;
			DeckParameter deckParameter = new DeckParameter();
			deckParameter.CalcDeckParameter(us, deck, _seriesId, targetAttr, m_friendData);
			m_totalPerformance = deckParameter.TotalPerformance;
			m_totalToughness = deckParameter.TotalToughness;
			Dorbetor.Log.w("Toughness:" + m_totalToughness);
			Dorbetor.Log.w("Performance:" + m_totalPerformance);
		}

		/// <summary>
		/// Holds one deck's totals plus a breakdown for display. Each Friend* value is the share
		/// coming from the friend's leader card or the friend's leader skills, and each
		/// ExceptFriend property subtracts that share from the matching total.
		/// </summary>
		public class DeckParameter
		{
			private int m_totalPerformance = 0;
			private int m_totalToughness = 0;
			private int m_basePerformance = 0;
			private int m_baseToughness = 0;
			private int m_friendBasePerformance = 0;
			private int m_friendBaseToughness = 0;
			private int m_seriesBonusPerformance = 0;
			private int m_friendSeriesBonusPerformance = 0;
			private int m_attributeBonusPerformance = 0;
			private int m_friendAttributeBonusPerformance = 0;
			private int m_leaderSkillPerformance = 0;
			private int m_leaderSkillToughness = 0;
			private int m_friendLeaderSkillPerformance = 0;
			private int m_friendLeaderSkillToughness = 0;

			public DeckParameter()
			{
			}

			public int TotalPerformance
			{
				get { return m_totalPerformance; }
			}
			public int TotalToughness
			{
				get { return m_totalToughness; }
			}
			public int BasePerformance
			{
				get { return m_basePerformance; }
			}
			public int BaseToughness
			{
				get { return m_baseToughness; }
			}
			public int FriendBasePerformance
			{
				get { return m_friendBasePerformance; }
			}
			public int FriendBaseToughness
			{
				get { return m_friendBaseToughness; }
			}
			public int BasePerformanceExceptFriend
			{
				get { return m_basePerformance - m_friendBasePerformance; }
			}
			public int BaseToughnessExceptFriend
			{
				get { return m_baseToughness - m_friendBaseToughness; }
			}
			public int SeriesBonusPerformance
			{
				get { return m_seriesBonusPerformance; }
			}
			public int FriendSeriesBonusPerformance
			{
				get { return m_friendSeriesBonusPerformance; }
			}
			public int SeriesBonusPerformanceExceptFriend
			{
				get { return m_seriesBonusPerformance - m_friendSeriesBonusPerformance; }
			}
			public int AttributeBonusPerformance
			{
				get { return m_attributeBonusPerformance; }
			}
			public int FriendAttributeBonusPerformance
			{
				get { return m_friendAttributeBonusPerformance; }
			}
			public int AttributeBonusPerformanceExceptFriend
			{
				get { return m_attributeBonusPerformance - m_friendAttributeBonusPerformance; }
			}
			public int LeaderSkillPerformance
			{
				get { return m_leaderSkillPerformance; }
			}
			public int FriendLeaderSkillPerformance
			{
				get { return m_friendLeaderSkillPerformance; }
			}
			public int FriendLeaderSkillToughness
			{
				get { return m_friendLeaderSkillToughness; }
			}

			public void CalcDeckParameter(UserStatus us, DeckData deck, int musicalSeriesID = 0, CardData.ATTRIBUTE targetAttr = 0, PlayerData.Friend friendData = null)
			{
				// Every accumulator is zeroed first, so one instance can be reused for several
				// decks.
				m_totalPerformance = 0;
				m_totalToughness = 0;
				m_basePerformance = 0;
				m_baseToughness = 0;
				m_seriesBonusPerformance = 0;
				m_attributeBonusPerformance = 0;
				m_leaderSkillPerformance = 0;
				m_leaderSkillToughness = 0;
				m_friendLeaderSkillPerformance = 0;
				m_friendLeaderSkillToughness = 0;
				m_friendBasePerformance = 0;
				m_friendBaseToughness = 0;
				m_friendSeriesBonusPerformance = 0;
				m_friendAttributeBonusPerformance = 0;
				int seriesCount = 0;

				// A deck without a leader card gives totals of 1 and 1 and no breakdown, so
				// callers never receive zero toughness from this path.
				if (deck == null || deck.leaderDeckDetail == null || deck.leaderDeckDetail.cardData == null)
				{
					m_totalPerformance = 1;
					m_totalToughness = 1;
					return;
				}

				// The list is copied from the leader's own skills so that appending the friend's
				// skills does not change the card's list.
				List<CardData.LeaderSkill> leaderSkillList = new List<CardData.LeaderSkill>();
				if (deck.leaderDeckDetail.cardData.leaderSkill != null)
				{
					leaderSkillList = new List<CardData.LeaderSkill>(deck.leaderDeckDetail.cardData.leaderSkill);
				}
				// Own skills fill indexes below myLeaderSkillCount and friend skills follow; the
				// loops below use this index to credit gains to the own or the friend breakdown.
				int myLeaderSkillCount = leaderSkillList.Count;
				if (friendData != null && friendData.friend)
				{
					leaderSkillList.AddRange(friendData.leaderCardData.leaderSkill);
				}

				MasterData.CardLeaderSkillDetail cardLeaderSkillDetail = null;
				CardData.LeaderSkill otherLeaderSkill = null;
				// ミュージカルの特別ルール
				if (RhythmRamData.GetInstance().selectTensionBonus != null &&
					RhythmRamData.GetInstance().selectTensionBonus.effectType == MusicalData.TensionBonusResult.EffectType.LEADER_SKILL)
				{
					// A tension bonus of type LEADER_SKILL adds one extra leader skill from the
					// master; it is applied after the regular ones and credited to the own-skill
					// breakdown.
					cardLeaderSkillDetail = MasterStatus.GetInstance().GetCardLeaderSkillDetail(RhythmRamData.GetInstance().selectTensionBonus.effectValue);
					otherLeaderSkill = new CardData.LeaderSkill(cardLeaderSkillDetail);
				}

				// Runs once past the end of cardList; that last pass handles the friend's leader
				// card and is skipped through the null check when there is no friend.
				for (int i = 0; i < deck.cardList.Count + 1; i++)
				{
					// 自分がリーダーの時は、リーダー
					bool isFriend = (i >= deck.cardList.Count);
					CardData deckCardData = null;
					if (!isFriend)
					{
						deckCardData = us.GetCardData(deck.cardList[i].cardDataId);
					}
					else if (friendData != null)
					{
						deckCardData = friendData.leaderCardData;
					}


					if (deckCardData == null)
					{
						continue;
					}
					// workPerformance and workToughness collect this card's value with its skill
					// and attribute gains; the raw values also go into the base totals.
					int workPerformance = deckCardData.performance;
					int workToughness = deckCardData.toughness;
					m_basePerformance += deckCardData.performance;
					m_baseToughness += deckCardData.toughness;
					if (isFriend)
					{
						m_friendBasePerformance += deckCardData.performance;
						m_friendBaseToughness += deckCardData.toughness;
					}

					// The card's raw performance is the base for both the single-card percentage
					// skills and the attribute bonus, so those bonuses do not stack on each other.
					int workBasePerformance = deckCardData.performance;
					// シリーズボーナス
					MasterData.CardMst cardMst = MasterStatus.GetInstance().GetCardMst(deckCardData.mstId);
					if (cardMst != null && cardMst.series_mst_id != 0 && cardMst.series_mst_id == musicalSeriesID)
					{
						// Cards of the chart's series add to seriesCount, awakened ones twice; the
						// count picks the dress bonus after the loop. A series id of 0 never
						// matches.
						seriesCount += deckCardData.awake > 0 ? 2 : 1;//覚醒判定
					}

					// リーダースキルは判定
					for (int j = 0; j < leaderSkillList.Count; j++)
					{
						// Only SINGLE-type skills give a value here; other types leave both gains
						// at 0, and cards outside the skill's targets are skipped.
						CardData.LeaderSkill leaderSkill = leaderSkillList[j];
						if (!IsEnableLeaderSkillEffect(leaderSkill, deckCardData))
						{
							continue;
						}
						int workToughnessLeaderSkill = 0;
						int workPerformanceLeaderSkill = 0;
						switch (leaderSkill.type)
						{
							case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_SINGLE:
								// The product is truncated to int before the integer division by
								// 100. Example: toughness 1234 with value 15 gives 18510 / 100 =
								// 185.
								workToughnessLeaderSkill = (int)(deckCardData.toughness * leaderSkill.value) / 100;
								break;
							case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_SINGLE:
								workToughnessLeaderSkill = (int)leaderSkill.value;
								break;
							case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_SINGLE:
								workPerformanceLeaderSkill = (int)(workBasePerformance * leaderSkill.value) / 100;
								break;
							case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_SINGLE:
								workPerformanceLeaderSkill = (int)leaderSkill.value;
								break;
						}
						// 能力値は表示用に確保しておく
						workToughness += workToughnessLeaderSkill;
						workPerformance += workPerformanceLeaderSkill;
						// Index order decides the breakdown: own skills go to the leader-skill
						// fields, friend skills to the friend fields.
						if (j < myLeaderSkillCount)
						{
							m_leaderSkillToughness += workToughnessLeaderSkill;
							m_leaderSkillPerformance += workPerformanceLeaderSkill;
						}
						else
						{
							m_friendLeaderSkillToughness += workToughnessLeaderSkill;
							m_friendLeaderSkillPerformance += workPerformanceLeaderSkill;
						}
					}

					// The tension-bonus skill is checked against each card the same way as the
					// regular skills.
					if(otherLeaderSkill != null && IsEnableLeaderSkillEffect(otherLeaderSkill, deckCardData))
					{
						int workToughnessLeaderSkill = 0;
						int workPerformanceLeaderSkill = 0;
						switch (otherLeaderSkill.type)
						{
							case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_SINGLE:
								workToughnessLeaderSkill = (int)(deckCardData.toughness * otherLeaderSkill.value) / 100;
								break;
							case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_SINGLE:
								workToughnessLeaderSkill = (int)otherLeaderSkill.value;
								break;
							case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_SINGLE:
								workPerformanceLeaderSkill = (int)(workBasePerformance * otherLeaderSkill.value) / 100;
								break;
							case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_SINGLE:
								workPerformanceLeaderSkill = (int)otherLeaderSkill.value;
								break;
						}
						// 能力値は表示用に確保しておく
						workToughness += workToughnessLeaderSkill;
						workPerformance += workPerformanceLeaderSkill;
						m_leaderSkillToughness += workToughnessLeaderSkill;
						m_leaderSkillPerformance += workPerformanceLeaderSkill;
					}

					// 属性ボーナス
					if (deckCardData.attribute == targetAttr || targetAttr == CardData.ATTRIBUTE.ALL)
					{
						// Cards matching the chart's attribute, or every card when the target is
						// ALL, gain half their raw performance; for example, raw 1000 gains 500.
						int bonusValue = workBasePerformance * 50 / 100;
						workPerformance += bonusValue;
						m_attributeBonusPerformance += bonusValue;
						if (isFriend)
						{
							m_friendAttributeBonusPerformance += bonusValue;
						}
					}

					// 合計値に加算 リーダースキル以前の元の値に加算する
					m_totalPerformance += workPerformance;
					m_totalToughness += workToughness;
				}


				// シリーズボーナス適用
				MasterData.PerformDressBonus dressBonus = MasterStatus.GetInstance().GetPerformDressBonusMst(seriesCount);
				// The dress bonus for the final seriesCount is added once to total performance;
				// without a master entry there is no series bonus.
				if (dressBonus != null)
				{
					m_seriesBonusPerformance = dressBonus.bonus;
					m_totalPerformance += m_seriesBonusPerformance;
				}

				// ミュージカル全員にかかるスキル
				for (int i = 0; i < leaderSkillList.Count; i++)
				{
					// ALL-type skills act on the running totals in list order, with no target
					// check. Percentages therefore compound on earlier gains: total 10000 with a
					// 10% skill then +500 ends at 11500, while +500 then 10% ends at 11550.
					CardData.LeaderSkill leaderSkill = leaderSkillList[i];
					int workToughnessLeaderSkill = 0;
					int workPerformanceLeaderSkill = 0;
					switch (leaderSkill.type)
					{
						case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_ALL:
							workToughnessLeaderSkill = (int)(m_totalToughness * leaderSkill.value) / 100;
							break;
						case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_ALL:
							workToughnessLeaderSkill = (int)leaderSkill.value;
							break;
						case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_ALL:
							workPerformanceLeaderSkill = (int)(m_totalPerformance * leaderSkill.value) / 100;
							break;
						case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_ALL:
							workPerformanceLeaderSkill = (int)leaderSkill.value;
							break;
					}
					m_totalToughness += workToughnessLeaderSkill;
					m_totalPerformance += workPerformanceLeaderSkill;
					if (i < myLeaderSkillCount)
					{
						m_leaderSkillToughness += workToughnessLeaderSkill;
						m_leaderSkillPerformance += workPerformanceLeaderSkill;
					}
					else
					{
						m_friendLeaderSkillToughness += workToughnessLeaderSkill;
						m_friendLeaderSkillPerformance += workPerformanceLeaderSkill;
					}
				}
				
				// The tension-bonus ALL skill is applied last, on totals that already include
				// every other skill.
				if(otherLeaderSkill != null)
				{
					int workToughnessLeaderSkill = 0;
					int workPerformanceLeaderSkill = 0;
					switch (otherLeaderSkill.type)
					{
						case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_ALL:
							workToughnessLeaderSkill = (int)(m_totalToughness * otherLeaderSkill.value) / 100;
							break;
						case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_ALL:
							workToughnessLeaderSkill = (int)otherLeaderSkill.value;
							break;
						case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_ALL:
							workPerformanceLeaderSkill = (int)(m_totalPerformance * otherLeaderSkill.value) / 100;
							break;
						case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_ALL:
							workPerformanceLeaderSkill = (int)otherLeaderSkill.value;
							break;
					}
					m_totalToughness += workToughnessLeaderSkill;
					m_totalPerformance += workPerformanceLeaderSkill;
					m_leaderSkillToughness += workToughnessLeaderSkill;
					m_leaderSkillPerformance += workPerformanceLeaderSkill;
				}
			}
		}
		#endregion

		private static bool IsEnableLeaderSkillEffect(CardData.LeaderSkill lSkill, CardData targetCard)
		{
			// All of a skill's target terms must match, while the bits within one term are ORed; a
			// skill with no terms reaches every card. For STT_03, cards that are neither Dream
			// Company nor Genesis characters test bit 0x1000, and the others test bit (characterId
			// - 1), so character 3 tests 0x4.
			for (int i = 0; i < lSkill.targetTerms.Count; i++)
			{
				SkillTargetType skillTargetType = lSkill.targetTerms[i].type;
				int innerTargetValue = lSkill.targetTerms[i].value;
				bool isTarget = false;

				switch (skillTargetType)
				{
					//「全員」ならば対象（リーダースキル増減値計算用）
					case SkillTargetType.STT_NONE:
						// STT_NONE matches every card.
						isTarget = true;
						break;
					//SkillTargetTypeでの属性は、OR（｜）で検査する。対象ビット値が設定されているならば対象
					case SkillTargetType.STT_01:
						switch(targetCard.attribute)
						{//01000000
						case CardData.ATTRIBUTE.MUSIC:
							// Attribute bits: MUSIC 1, DANCE 2, STORY 4; any other attribute
							// leaves isTarget false.
							isTarget = ((innerTargetValue & 1) != 0);
							break;
						case CardData.ATTRIBUTE.DANCE:
							isTarget = ((innerTargetValue & 0x02) != 0);
							break;
						case CardData.ATTRIBUTE.STORY:
							isTarget = ((innerTargetValue & 0x04) != 0);
							break;
						}
						break;
					// SkillTargetTypeでのキャラ職業は、OR（｜）で検査する。対象ビット値が設定されているならば対象
					case SkillTargetType.STT_03:
						// ドリームカンパニーのキャラクター、もしくはジェネシスキャラの場合はキャラIDで分岐
						isTarget = (!targetCard.isDreamCompanyCharacter && !targetCard.isGenesisCharacter) ? ((innerTargetValue & 0x1000) != 0) : ((innerTargetValue & (1 << (targetCard.characterId - 1))) != 0);
						break;
					// SkillTargetTypeでのレアリティは、OR（｜）で検査する。対象ビット値が設定されているならば対象
					case SkillTargetType.STT_04:
						// Rarity bits: N 1, R 2, SR 4, UR 8; any other rarity does not match.
						switch(targetCard.rarity)
						{//10000000
						case CardData.RARITY.N:
							isTarget = ((innerTargetValue & 1) != 0);
							break;
						case CardData.RARITY.R:
							isTarget = ((innerTargetValue & 0x02) != 0);
							break;
						case CardData.RARITY.SR:
							isTarget = ((innerTargetValue & 0x04) != 0);
							break;
						case CardData.RARITY.UR:
							isTarget = ((innerTargetValue & 0x08) != 0);
							break;
						}
						break;
					// SkillTargetTypeでのスキルIDは、スキルが設定されているならば対象
					case SkillTargetType.STT_13:
						//固有スキル
						if(targetCard.isSkillEnable)
						{
							// Compares the type of the card's first skill with the term value;
							// cards without an enabled skill do not match.
							isTarget = (int)targetCard.skill[0].type == innerTargetValue;
						}
						break;
					case SkillTargetType.STT_14:
						// Cards with series id 0 never match a series term.
						if(targetCard.seriesMstId != 0)
						{
							isTarget = (targetCard.seriesMstId == innerTargetValue);
						}
						break;
					default:
						// Unknown term types are logged and treated as not matching, which rejects
						// the skill for this card.
						Dorbetor.Log.e("未実装なリーダースキルです");
						break;
				}
				// The first failing term ends the check.
				if (!isTarget)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Result of one hit, returned to the caller for effects. getComboPresentIndex stays -1
		/// when no combo border was reached on this hit; if several are reached at once, it holds
		/// the last one.
		/// </summary>
		public class PutHitTriggerResult
		{
			public int		panelRatioPoint;
			public bool		getMcPresent;
			public int		getComboPresentIndex = -1;
			public bool		isComboEffect;
			public bool		isScoreEffect;
			public bool		isLifeEffect;
			public bool		isLoveEffect;

			public PutHitTriggerResult()
			{
			}
		}

		/// <summary>
		/// Judges one note. It settles the effective rank, updates the combo, computes a life delta
		/// and a score by applying percentage ratios in a fixed order, applies tutorial,
		/// calibration and MC adjustments, then commits through AddScore and AddLife and updates
		/// the rank counts, max combo and combo-reward flags. All arithmetic is integer, so each
		/// step truncates.
		/// </summary>
		public PutHitTriggerResult PutHitResult(RhythmChipData rcd, MusicalData.NoteResult rank, RhythmController.PlaySkillResult psr, bool isMcMode)
		{
			PutHitTriggerResult phtr = new PutHitTriggerResult();

			//20160519 表記の定数条件に合わせて*10（リーダースキルの値ｘ10で計算されてるが、pspは値ワタシテナイ）
			int score = m_totalPerformance * 10;
			int life = 0;
			ConfigData cd = ConfigData.GetInstance();
			MusicalData.NoteResult updateRank = rank;
			//ロングは途中セーブ（どの判定でも上書き）
			if((rcd.m_holdTime != 0) && (rcd.m_preNoteResult < rank))
			{
				// For a note with a hold, a stored earlier result lower than the current rank
				// replaces it, so the worse of the two judgements counts; a stored value of 0 is
				// raised to 1.
				updateRank = (MusicalData.NoteResult)((int)rcd.m_preNoteResult == 0 ? 1 : (int)rcd.m_preNoteResult);
			}
			if(updateRank == MusicalData.NoteResult.BRAVO)
			{
				// Perfects are counted from the effective rank, so a hold whose earlier part was
				// worse does not count as perfect.
				m_perfectNum++;
			}

			//Track測定用。コンボはKVで
			if(m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION || m_calibrationMode != RhythmGameData.CalibrationMode.OFF)
			{
				// In explanation tutorial or calibration the combo stays 0. Otherwise the branches
				// are tried in order: a skill's combo-out result equal to the rank resets it,
				// SAFE/GREAT/BRAVO extend it, a skill that connects the original rank extends it
				// and flags the combo effect, and anything else resets it.
				m_combo = 0;
			}
			else if(ChipResultState2ComboEnable(updateRank) && psr.comboOutResult == updateRank)//psr条件でリセット
			{
				m_combo = 0;
			}
			else if(ChipResultState2ComboEnable(updateRank))//セーフ以上はコンボ続行
			{
				m_combo++;
			}
			else if(psr.isComboConnect(rank))//（やや）ズレ（条件付き）でコンボBGM続行
			{
				phtr.isComboEffect = true;
				m_combo++;
			}
			else//バッド
			{
				m_combo = 0;
			}

			int[] a_t = cd.m_addToughness;
			//基礎加算値の計算
			if(rcd.m_holdTime > 0)
			{
				// A hold note sums the toughness change and timing ratios of both its results,
				// then applies the hold ratio; a single note uses its one result.
				life = a_t[(int)rank] + a_t[(int)rcd.m_preNoteResult];
				score = score * (cd.m_timingRatio[(int)rank] + cd.m_timingRatio[(int)rcd.m_preNoteResult]) / 100;
				score = score * cd.m_holdRatio / 100;
			}
			else
			{
				life = a_t[(int)rank];
				score = score * cd.m_timingRatio[(int)rank] / 100;
			}

			//加算割合の計算
			if(rcd.m_slideType != RhythmChipData.SlideType.NONE)
			{
				// Slide, sync and break ratios follow as percentages; a broken hold note uses half
				// the break ratio, halved with integer division.
				score = score * cd.m_slideRatio / 100;
			}
			if(rcd.m_isSync)
			{
				score = score * cd.m_syncRatio / 100;
			}
			if(rcd.m_breakResult)
			{
				if(rcd.m_holdTime > 0)
				{
					score = score * (cd.m_breakRatio / 2) / 100;
				}
				else
				{
					score = score * cd.m_breakRatio / 100;
				}
			}
			// After the combo and skill ratios the score is divided by 100. Example: performance
			// 5000 gives 50000; timing 100 keeps 50000; combo ratio 120 gives 60000; skill ratio
			// 100 keeps 60000; /100 gives 600, and a panel bonus of 22 later makes 622.
			score = score * cd.ComboNum2Ratio(m_combo) / 100;
			score = score * psr.scoreRatio / 100;

			//とりあえず20160428
			score /= 100;

			//最後にライフ加算値がマイナスだったときPSRで減少ライフ量減少倍率の影響を与える(20160430スコアはそのまま)
			if(life < 0)
			{
				// Only damage is scaled by the skill's damage ratio, and Min with 0 keeps the
				// result from turning into healing; in MC mode damage is dropped entirely.
				life = Mathf.Min(life * psr.damageRatio / 100, 0);

				if(isMcMode)
				{
					life = 0;
				}
			}

			// Explanation tutorial and calibration never change life.
			if(m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION || m_calibrationMode != RhythmGameData.CalibrationMode.OFF)
			{
				life = 0;
			}
			if(isMcMode)
			{
				// In MC mode a hit that leaves the combo at 0 clears the MC clear flag; a hit that
				// keeps a combo earns a 10% score bonus and counts toward the MC present, raised
				// only on the hit where the count equals the maximum.
				if(m_combo == 0)
				{
					m_isMcModeClear = false;
				}
				else
				{
					score = score * 110 / 100;
					m_mcChipNum++;
					phtr.isScoreEffect = true;
					if(m_mcChipNum == m_mcMaxChipNum)
					{
						phtr.getMcPresent = true;
					}
				}
			}
			// The panel's flat bonus is added to every effective rank except BOO, after all
			// ratios, so ratios never scale it.
			if(updateRank != MusicalData.NoteResult.BOO)
			{
				score += m_panelAddPoint[rcd.m_panelIndex];
			}

			// The explanation tutorial discards the computed score and gives a flat 100 for SAFE,
			// GREAT or BRAVO and 0 otherwise.
			if(m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION)
			{
				score = 0;
				switch(updateRank)
				{
				case MusicalData.NoteResult.SAFE:
				case MusicalData.NoteResult.GREAT:
				case MusicalData.NoteResult.BRAVO:
					score = 100;
					break;
				}
			}

			AddScore(score);
			AddLife(life);

			// The panel bonus is reported for display only when positive and outside the
			// explanation tutorial and calibration.
			if((m_panelAddPoint[rcd.m_panelIndex] > 0) && (m_tutorialMode != RhythmGameData.TutorialMode.EXPLANATION) && (m_calibrationMode == RhythmGameData.CalibrationMode.OFF))
			{
				phtr.panelRatioPoint = m_panelAddPoint[rcd.m_panelIndex];
			}

			//エフェクト用にperfectは別管理
			m_chipRankNum[(int)updateRank]++;
			// The max combo is updated after this hit's combo change so it includes the current
			// hit.
			if(m_maxCombo < m_combo)
			{
				m_maxCombo = m_combo;
			}

			//NextReward更新は次のFrameへ移譲
			for(int i = 0; i < m_personal.mm_comboBorderList.Length; i++)
			{
				// Each unflagged border the combo has reached is flagged and moves the next target
				// to the following border, or to 0 after the last one; a combo that jumps past
				// several borders flags them all in one call.
				if(!m_getCombRewardList[i] && (m_combo >= m_personal.mm_comboBorderList[i]))
				{
					phtr.getComboPresentIndex = i;
					m_getCombRewardList[i] = true;
					if(i + 1 < m_personal.mm_comboBorderList.Length)
					{
						m_nextRewardNoteIndex = m_personal.mm_comboBorderList[i + 1];
					}
					else
					{
						m_nextRewardNoteIndex = 0;
					}
				}
			}

			return phtr;
		}

		public void AddLife(int gainLife)
		{
			// Example: life 100 and a change of -300 gives 0, or 1 in the practice tutorial, so
			// practice play never empties life; gains cannot exceed total toughness.
			m_life = Mathf.Clamp(m_life + gainLife, m_tutorialMode == RhythmGameData.TutorialMode.PRACTICE ? 1 : 0, m_totalToughness);
		}

		public void AddScore(int gainScore)
		{
			// No clamp is applied; score only grows when gains are positive.
			m_score += gainScore;
		}

		//Breakの解析(加点トリガー追加の可能性あり ex.Good banap)
		//現状FrontでのBreakは無く、Hold中Breakは壊せないのでisPreActionStart == isHoldChip
		public static bool CheckBreak(RhythmChipData rcd, MusicalData.NoteResult rank, long lag, RhythmController.PlaySkillResult psr, bool isPreActionStart)
		{
			//breakTypeがOFF（そもそもBreakでない）
			if(rcd.m_breakType == RhythmChipData.BreakType.OFF)
			{
				// Only notes with a break type can break.
				return false;
			}

			//Back系(Holdがあり、Frontでない)でFront側で判定が発生した
			if(rcd.m_breakType == RhythmChipData.BreakType.BACK && isPreActionStart)
			{
				// A BACK break only counts when judged at the back of the note.
				return false;
			}
			//Front系(Holdがあり、Backである)でBack側で判定が発生した
			if(rcd.m_breakType == RhythmChipData.BreakType.FRONT && !isPreActionStart && rcd.m_holdTime > 0)
			{
				// A FRONT break on a note with a hold does not count when judged at the back.
				return false;
			}

			bool ret = false;
			long lagAbs = Math.Abs(lag);

			// The base rule: the note breaks when the timing lag, taken as an absolute value, is
			// below the configured border.
			ret = (long)ConfigData.GetInstance().m_temporaryBreakBorder > lagAbs;
			//bravo上昇条件で上昇値が与えられたとき
			if((psr.borderUpMask > 0) && (rank == MusicalData.NoteResult.BRAVO))
			{
				// + binds tighter than &, so the mask tested is 0x16; for a BRAVO with any of
				// those bits set the note breaks whatever the lag. If the mask is set but these
				// bits are not, the base result stands and borderUpValue is not used.
				if((psr.borderUpMask & 0x06 + 0x10) != 0)//16かつ6
				{
					ret = true;
				}
			}//通常の上昇値
			else if(psr.borderUpValue > 0)
			{
				// Otherwise a positive borderUpValue shrinks the lag before the test, never below
				// 0. Example: border 50, lag -70 and value 30 give 40, so the note breaks.
				long borderCord = lagAbs - psr.borderUpValue;
				if(borderCord < 0)
				{
					borderCord = 0;
				}
				ret = (long)ConfigData.GetInstance().m_temporaryBreakBorder > borderCord;
			}

			return ret;
		}

		//03-18相当(判定位置にあるandroidターゲットのCardDataを返す。なければnull)
		//チュートリアルのときは使わない(ゲームシーンまるごとチュートリアルだけ変更&ランダムプレイと同様)
		//0119modify バグ修正に合わせて班よ
		public CardData GetCardDataByRhythmIndex(int rindex)
		{
			// Maps a rhythm index to the deck slot index stored on each card; rhythm indexes 2 and
			// 6 both map to slot 1. Example: rhythm index 0 finds the card whose index is 4.
			int[] index2panel = new int[8] {4, 2, 1, 3, 7, 5, 1, 6};//RhythmIndex最右メンバーはLeaderで、渡されない

			//nullの時はダミーが使われます
			return m_playDeckData.cardList.Find(
				(item) =>
				{
					return item.index == index2panel[rindex];
				}
			).cardData;
		}

		public CardData GetCardDataByLeader()
		{
			// The leader card comes from the deck's leader detail, not from cardList.
			return m_playDeckData.leaderDeckDetail.cardData;
		}

		public bool isSpecialMcEffect
		{
			get
			{
				CardData ld = GetCardDataByLeader();
				// Needs a leader card with the extra MC effect flag and SR or UR rarity.
				if(ld != null && ld.hasExtraMcEffect && (ld.rarity == CardData.RARITY.UR || ld.rarity == CardData.RARITY.SR))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		public bool IsScoreBattlePlay
		{
			get
			{
				// Only event musicals can be score battles, and only while the event is enabled
				// and configured as SCORE.
				if (m_personal.mm_type == MusicalData.Type.EVENT)
				{
					return EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE;
				}
				return false;
			}
		}

		public bool m_spFlag_isDisableScoreBattle;
		public int specialFlag
		{
			get
			{
				// Bit 0x01 reflects m_spFlag_isDisableScoreBattle; no other bit is ever set.
				int flag = 0;
				if (m_spFlag_isDisableScoreBattle)
				{
					flag |= 0x01;
				}
				return flag;
			}
		}

		/**	@breaf	曲ごとのソロVoiceIDを返す
		*	@note	リーダースキルも見る。SDKで変更
		*/
		public int GetSoloVoideID()
		{
			// Debug mode takes the voice from test data and skips the master lookups.
			if(m_isDebugMode)
			{
				return RhythmTestData.GetInstance().soloVoiceId;
			}

			//0218 リーダーにカードがあるときだけ（おかしいことになるので）
			if(m_leaderMasterData != null)
			{
				// An awakened leader with its origin selected looks up the voice by the awakening
				// origin id, and otherwise by the card master id, within the group's sound_cpk; if
				// no entry is found, the default voice id is returned.
				MasterData.PerformPubliclyMcCard card = null;
				// 覚醒して覚醒謳歌元指定のリーダースキルならば覚醒謳歌適用
				if (m_leaderCard.isAlreadyAwake && m_leaderCard.isOriginSeleted())
				{
					card = MasterStatus.GetInstance().GetPerformPubliclyMcCardMst(m_leaderMasterData.awaking_original_id, m_groupMaster.sound_cpk);
				}
				else
				{
					card = MasterStatus.GetInstance().GetPerformPubliclyMcCardMst(m_leaderMasterData.card_mst_id, m_groupMaster.sound_cpk);
				}

				if (card != null)
				{
					return card.mc_voice_id;
				}
			}
			return m_defaultSoloVoiceID;
		}

		//キャラIDが必要になればデッキ検索で取ってくる
		public int GetCharacterID(int _index)
		{
			// Indexes cardDataList directly, without the rhythm-to-slot table used by
			// GetCardDataByRhythmIndex.
			return m_playDeckData.cardDataList[_index].characterId;
		}

		public bool isAwakeCharacter(int _index)
		{
			return m_playDeckData.cardDataList[_index].awake > 0;
		}

		//デッキインデックスが必要になればrhythmから逆引きする
		public int GetDeckIndex(int _index)
		{
			// Same table as GetCardDataByRhythmIndex, shifted to zero-based; rhythm index 4 gives
			// 7 - 1 = 6.
			int[] index2panel = new int[8] {4, 2, 1, 3, 7, 5, 1, 6};
			return index2panel[_index] - 1;
		}

		public void SetTapGameRewardBoost()
		{
			TapGameData tgd = UserStatus.GetInstance().tapGameData;
			if(tgd == null)
			{
				return;
			}

			List<Combo> comboList = tgd.GetTapGameRewardList();
			int time = UserStatus.GetInstance().playerBasic.now();
			// The card master ids of every deck card and the friend's leader are the cards that
			// can trigger a boost.
			HashSet<int> targetCardMstList = new HashSet<int>();
			foreach(CardData cardData in m_playDeckData.cardDataList)
			{
				targetCardMstList.Add(cardData.mstId);
			}
			if(m_friendData != null)
			{
				targetCardMstList.Add(m_friendData.leaderCardData.mstId);
			}
			List<AssetData.Asset> newDumboAssetList = null;
			List<MasterData.PerformPubliclyComboRewardBoost> boostMaster = MasterStatus.GetInstance().GetPerformPubliclyComboRewardBoostMst(m_personal.mm_groupID, time);
			// For each boost entry of this group at the current time, the first card in its rate
			// list that is also in the deck decides it; an entry with up_combo_flg records its
			// asset, and the inner loop stops after that first match.
			if(boostMaster != null)
			{
				for(int boostIndex = 0; boostIndex < boostMaster.Count; boostIndex++)
				{
					List<MasterData.PerformPubliclyComboRewardRate> rateMaster = MasterStatus.GetInstance().GetPerformPubliclyComboRewardRateMst(boostMaster[boostIndex].group_id, time);
					if(rateMaster != null)
					{
						for(int rateIndex = 0; rateIndex < rateMaster.Count; rateIndex++)
						{
							if(targetCardMstList.Contains(rateMaster[rateIndex].card_id))
							{
								if(boostMaster[boostIndex].up_combo_flg > 0)
								{
									if(newDumboAssetList == null)
									{
										newDumboAssetList = new List<AssetData.Asset>();
									}
									newDumboAssetList.Add(new AssetData.Asset(boostMaster[boostIndex].asset_type, boostMaster[boostIndex].asset_id, 1));
								}
								break;
							}
						}
					}
				}
				// Each reward in the list from GetTapGameRewardList whose asset type and id match
				// a recorded asset gets boostFlg set; nothing is returned.
				if(newDumboAssetList != null)
				{
					for(int comboIndex = 0; comboIndex < comboList.Count; comboIndex++)
					{
						foreach(AssetData.Asset asset in newDumboAssetList)
						{
							if(comboList[comboIndex].asset_type == asset.assetType && comboList[comboIndex].asset_id == asset.assetId)
							{
								comboList[comboIndex].boostFlg = true;
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Works like SetTapGameRewardBoost, but marks this chart's combo rewards, and also its MC
		/// reward through up_mc_flg, on the shared musical data itself.
		/// </summary>
		public void SetComboRewardBoost()
		{
			if (m_personal.mm_comboRewardList == null)
			{
				return;
			}
			// ターゲットカードマスタリスト
			int time = UserStatus.GetInstance().playerBasic.now();

			HashSet<int> targetCardMstList = new HashSet<int>();
			foreach(CardData cardData in m_playDeckData.cardDataList)
			{
				targetCardMstList.Add(cardData.mstId);
			}

			if(m_friendData != null)
			{
				targetCardMstList.Add(m_friendData.leaderCardData.mstId);
			}
			List<AssetData.Asset> newDumboAssetList = null;
			List<AssetData.Asset> newMcAssetList = null;
			List<MasterData.PerformPubliclyComboRewardBoost> boostMaster = MasterStatus.GetInstance().GetPerformPubliclyComboRewardBoostMst(m_personal.mm_groupID, time);
			if(boostMaster != null)
			{
				for(int boostIndex = 0; boostIndex < boostMaster.Count; boostIndex++)
				{
					List<MasterData.PerformPubliclyComboRewardRate> rateMaster = MasterStatus.GetInstance().GetPerformPubliclyComboRewardRateMst(boostMaster[boostIndex].group_id, time);
					if(rateMaster != null)
					{
						for(int rateIndex = 0; rateIndex < rateMaster.Count; rateIndex++)
						{
							if(targetCardMstList.Contains(rateMaster[rateIndex].card_id))
							{
								if(boostMaster[boostIndex].up_combo_flg > 0)
								{
									if(newDumboAssetList == null)
									{
										newDumboAssetList = new List<AssetData.Asset>();
									}
									newDumboAssetList.Add(new AssetData.Asset(boostMaster[boostIndex].asset_type, boostMaster[boostIndex].asset_id, 1));
								}
								// One boost entry can record its asset in both lists when both
								// flags are set.
								if(boostMaster[boostIndex].up_mc_flg > 0)
								{
									if(newMcAssetList == null)
									{
										newMcAssetList = new List<AssetData.Asset>();
									}
									newMcAssetList.Add(new AssetData.Asset(boostMaster[boostIndex].asset_type, boostMaster[boostIndex].asset_id, 1));
								}
								break;
							}
						}
					}
				}
				if(newDumboAssetList != null)
				{
					// Null reward slots are skipped; a match sets boostFlg on the RewardData in
					// m_personal, where later readers of the combo rewards see it.
					foreach(MusicalData.RewardData rd in m_personal.mm_comboRewardList)
					{
						if(rd == null)
						{
							continue;
						}
						foreach(AssetData.Asset asset in newDumboAssetList)
						{
							if((int)rd.type == asset.assetType && rd.mstId == asset.assetId)
							{
								rd.boostFlg = true;
								break;
							}
						}
					}
				}
				// The MC reward is marked only if it exists and one of the MC-boost assets matches
				// its type and id.
				if(newMcAssetList != null && m_personal.mm_mcReward != null)
				{
					foreach(AssetData.Asset asset in newMcAssetList)
					{
						if((int)m_personal.mm_mcReward.type == asset.assetType && m_personal.mm_mcReward.mstId == asset.assetId)
						{
							m_personal.mm_mcReward.boostFlg = true;
							break;
						}
					}
				}
			}
		}
	}
}
