/*
 * Shared definitions for the rhythm game's performances. It holds enums for performance type,
 * difficulty rank, clear grade, combo, note, segment and play state, along with fixed limits and
 * arrays listing the selectable types and ranks. Nested classes carry reward, reward pack, theater
 * avatar and tension bonus data. Static helpers turn enum values into display text or sprite and
 * asset names. The only shared state is the static readonly arrays, and the tension bonus text
 * lookup reads master data through the MasterStatus singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MusicalData
{
	public const int ClearTypeEnableMax = 4;

	public enum Type
	{
		NO,		// なし.
		NORMAL,	// 通常.
		SPECIAL,// スペシャル.
		EVENT,	// イベント.
		EXTRA,	// EXTRA.
		MAX
	};

	/// <summary>
	/// Lists only the selectable types, leaving out NO and MAX, so iteration over it never yields a
	/// placeholder.
	/// </summary>
	public static readonly MusicalData.Type[] Types = new[]
	{
		MusicalData.Type.NORMAL,
		MusicalData.Type.SPECIAL,
		MusicalData.Type.EVENT,
		MusicalData.Type.EXTRA,
	};
	/// <summary>
	/// Follows the array, so it is 4 now and changes if a type is added to Types.
	/// </summary>
	public static readonly int MaxType = MusicalData.Types.Length;

	public enum Rank
	{
		NO,		// なし
		EASY,	// かんたん
		NORMAL,	// ふつう
		HARD,	// むずかしい
		EXPERT,	// えきすぺあ
		MASTER,	// ますたー
		MAX
	};

	/// <summary>
	/// Lists only the playable ranks, without NO or MAX, so MaxRank comes out as 5.
	/// </summary>
	public static readonly MusicalData.Rank[] Ranks = new[]
	{
		MusicalData.Rank.EASY,
		MusicalData.Rank.NORMAL,
		MusicalData.Rank.HARD,
		MusicalData.Rank.EXPERT,
		MusicalData.Rank.MASTER
	};
	public static readonly int MaxRank = MusicalData.Ranks.Length;

	//クリアタイプに対応した文字列を返却します.
	public static string GetClearTypeName( MusicalData.ClearType _type )
	{
		switch ( _type )
		{
		case MusicalData.ClearType.S:	return "S";
		case MusicalData.ClearType.A:	return "A";
		case MusicalData.ClearType.B:	return "B";
		case MusicalData.ClearType.C:	return "C";
		// A NO clear still shows as grade "D"; only MAX or an undefined value reaches the dash
		// fallback below.
		case MusicalData.ClearType.NO:	return "D";
		}
		return "－";
	}

	public static int MAX_COMBO_REWARD_TYPE_NUM { get { return 8; } }
	public static int MAX_COMBO_REWARD_NUM { get { return 4; } }
	public static int MAX_TAPGAME_REWARD_NUM { get { return 4; } }

	public static int MAX_PLAY_NUM_REWARD_NUM { get { return 4; } }

	public static int MAX_MUSICAL_LEVEL_NUM { get { return 24; } }

	public enum ComboStatus
	{
		NO,
		NO_ACHIEVED,
		ACHIEVED_FULL,
		ACHIEVED_PERFECT,
		MAX
	};

	// ノートの状態.
	public enum NoteResult
	{
		NO,
		BOO,
		BAD,
		SAFE,
		GREAT,
		BRAVO,
		MAX
	};

	// セグメントの状態.
	public enum Segment
	{
		NO,
		FULL,
		PART_A,
		PART_B,
		PART_C,
		TAPGAME,
		MAX
	};

	// プレイ状態
	public enum PlayStatus
	{
		NO,
		LOCK,
		NO_PLAY,
		NO_CLAER,
		CLAER,
		MAX
	};

	public enum ClearType
	{
		NO,
		C,
		B,
		A,
		S,
		MAX
	}

	public static string GetMusicLabelAssetName( int _eventType )
	{
		// A positive event type such as 3 gives "musiclabel_3"; zero or a negative value gives an
		// empty name.
		if ( _eventType > 0 )
			return "musiclabel_" + _eventType;
		else
			return string.Empty;
	}

	// SNS紹介用ストーリーキーデータ
	public class StoryKeyData
	{
		public int m_type;
		public int m_id;

	};

	// 演目報酬データ
	public class RewardData
	{

		public enum RARITY
		{
			NONE = 0,
			NORMAL,			// ノーマル
			RARE,			// レア
			HIGH_RARE,		// ハイレア
			MAX
		};

		public string name;
		public AssetData.TYPE type;
		public int num;

		// 追加パラメーター
		public RARITY rarity;
		public int mstId;

		// true=ブーストカード.
		public bool boostFlg;

		public static string GetDummyCardTextureName()
		{
			return "item_cast";
		}

		public string GetTextureName( bool isSpecificCard = true )
		{
			// Only cards can be masked: when isSpecificCard is false, a card reward shows the
			// generic card icon instead of its own.
			if ( type == AssetData.TYPE.CARD && !( isSpecificCard ) )
			{
				return RewardData.GetDummyCardTextureName();
			}
			else
			{
				// Builds a temporary Asset from this reward's type, mstId and name, only to read
				// its small icon file name.
				var asset = new AssetData.Asset( 0, type, mstId, 0, name );
				return asset.fileIconS;
			}
		}

		// レアリティからアイコン名を返す.
		public string GetSelectorRarityIcon()
		{
			switch ( this.rarity )
			{
			case RARITY.NORMAL:
				return "reward_base_bronze";
			case RARITY.RARE:
				return "reward_base_silver";
			case RARITY.HIGH_RARE:
				return "reward_base_gold";
			// NONE and MAX have no frame and give an empty name.
			default:
				return string.Empty;
			}
		}

		public string GetGameRarityIcon()
		{
			return Rarity2SpriteName( this.rarity );
		}

		// レアリティからスプライト名を返す.
		public static string Rarity2SpriteName( RARITY _rarity )
		{
			switch ( _rarity )
			{
			case RARITY.NORMAL:		// ノーマル
				return "present_2";
			case RARITY.RARE:		// レア
				return "present_3";
			case RARITY.HIGH_RARE:	// ハイレア
				return "present_4";
			default:
				// Unknown rarities, including NONE, show the locked sprite.
				return "present_lock";	//ロックと同じ鎖。
			}
		}

        /// <summary>
        /// Takes the raw rarity number, where 1 to 3 match NORMAL to HIGH_RARE because NONE is 0.
        /// Unlike the enum overload, any other number falls back to the normal sprite rather than
        /// the locked one.
        /// </summary>
        public static string Rarity2SpriteName(int _rarity)
        {
            switch (_rarity)
            {
                case 1:		// ノーマル
				    return "present_2";
			    case 2:		// レア
				    return "present_3";
			    case 3:	// ハイレア
				    return "present_4";
			    default:
				    return "present_2";	//ノーマルと同じ。
            }
        }

		public string GetRewardText()
		{
			// The count is appended only above 1, so num 3 gives name + "×3" while num 1 gives the
			// bare name.
			return this.name + ( this.num > 1 ? ( "×" + this.num ) : string.Empty );
		}

		public string GetDebugString()
		{
			// Joins type, count and master id with "+", e.g. "CARD+2+105".
			return this.type + "+" + this.num + "+" + this.mstId;
		}
	};

	// 演目報酬パックのデータ
	public class RewardPackData
	{
		public int				border;
		public MusicalData.RewardData	reward;
	}

	// 劇場アバターのデータ
	public class TheaterAvatarInfo
	{
		public enum UNLOCK_TYPE
		{
			NONE = 0,
			FULL_COMBO = 1,
			S_RANK_CLEAR = 2,
		}

		/// <summary>
		/// Both fields are readonly and set only by the constructor, so an instance never changes
		/// its unlock rule.
		/// </summary>
		public readonly int theaterAvatarMstID;
		public readonly UNLOCK_TYPE unlockType;

		public TheaterAvatarInfo( int tami, UNLOCK_TYPE ut )
		{
			this.theaterAvatarMstID = tami;
			this.unlockType = ut;
		}
	}

	public class TensionBonusResult
	{
		public enum EffectType
		{
			NO = 0,
			EXP_BONUS = 1,
			LOVELY_BONUS = 2,
			FRIENDLY_BONUS = 3,
			GACHA_BONUS = 4,
			SKILL = 5,
			EVENT_BONUS = 6,
			LEADER_SKILL = 7,
		}

		public class Effect
		{
			public EffectType type;
			public int value;
		}

		public List<Effect> lotteryEffect;
		public CardData.Skill lotterySkillData;
		public Effect currentEffect
		{
			// Always reads the first lottery entry, so lotteryEffect must hold at least one
			// element before this is read.
			get{ return this.lotteryEffect[ 0 ]; }
		}

		public string currentEffectText
		{
			get
			{
				switch ( this.currentEffect.type )
				{
				case EffectType.EXP_BONUS:		return "公演成功で、EXP +" + this.currentEffect.value + "のボーナス！";
				case EffectType.LOVELY_BONUS:	return "公演成功で、ラブpt +" + this.currentEffect.value + "のボーナス！";
				case EffectType.FRIENDLY_BONUS:	return "公演成功で、パートナーPt +" + this.currentEffect.value + "のボーナス！";
				case EffectType.GACHA_BONUS:	return "公演成功で、ガチャpt +" + this.currentEffect.value + "のボーナス！";
				// Skill text comes from lotterySkillData, which must be set whenever the current
				// effect is SKILL.
				case EffectType.SKILL:			return this.lotterySkillData.effectText;
				case EffectType.EVENT_BONUS:	return "公演成功で、イベントpt +" + this.currentEffect.value + "のボーナス！";
				case EffectType.LEADER_SKILL:	return string.Empty;
				default:						return "---";
				}
			}
		}

		/// <summary>
		/// Builds the bonus text from master data for a given master id, returning empty when that
		/// id has no entry.
		/// </summary>
		public static string GetTensionBonusText( int tensionMstId_ )
		{
			MasterData.PerformTensionBonus data_ = Singleton<MasterStatus>.GetInstance().GetPerformTensionBonusMst( tensionMstId_ );
			if ( data_ == null )
			{
				return string.Empty;
			}

			switch ( ( EffectType ) data_.effect_type )
			{
			case EffectType.EXP_BONUS:
			case EffectType.LOVELY_BONUS:
			case EffectType.FRIENDLY_BONUS:
			case EffectType.GACHA_BONUS:
			// For plain point bonuses, effect_value is placed into the master's effect_text format
			// string.
			case EffectType.EVENT_BONUS:	return string.Format( data_.effect_text, data_.effect_value );
			case EffectType.SKILL:
				// For SKILL and LEADER_SKILL, effect_value is a detail id, and the text comes from
				// that detail record instead.
				MasterData.CardSkillDetail skillDetail = Singleton<MasterStatus>.GetInstance().GetCardSkillDetail( data_.effect_value );
				return skillDetail.text;
			case EffectType.LEADER_SKILL:
				MasterData.CardLeaderSkillDetail leaderSkillDetail = Singleton<MasterStatus>.GetInstance().GetCardLeaderSkillDetail( data_.effect_value );
				return leaderSkillDetail.text;
			default:						return string.Empty;
			}
		}
	}
}
