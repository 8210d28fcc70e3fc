using System;
using System.Collections.Generic;
using System.Linq;

public class MusicalGameData {
	public int mm_mstID;
	public string mm_title;
	public int mm_groupID;
	public MusicalData.Type mm_type;
	public CardData.ATTRIBUTE mm_attribute;
	public int mm_sortIndex;
	public MusicalData.Rank mm_rank;
	public int mm_level;
	public MusicalData.Segment mm_segment;
	public int mm_needAP;
	public int[] mm_damageList;
	public MusicalData.RewardData[] mm_allComboRewardList;
	public int[] mm_playNumBorderList;
	public MusicalData.RewardData[] mm_playNumRewardList;
	public MusicalData.RewardData mm_mcReward;
	public MusicalData.RewardData mm_fullComboReward;
	public MusicalData.RewardData mm_perfectComboReward;
	public int mm_addExp;
	public int mm_addGacha;
	public int mm_addMoney;
	public int mm_termsByRank;
	public MusicalData.StoryKeyData[] mm_storyList = new MusicalData.StoryKeyData[3];
	public int[] mm_rankBorderList = new int[4];
	public MusicalData.RewardData[] mm_rankRewardList = new MusicalData.RewardData[4];
	public int[] mm_comboBorderList = new int[MusicalData.MAX_COMBO_REWARD_NUM];
	public MusicalData.RewardData[] mm_comboRewardList = new MusicalData.RewardData[MusicalData.MAX_COMBO_REWARD_NUM];
	public MusicalData.RewardData[] mm_tapGameRewardList = new MusicalData.RewardData[MusicalData.MAX_TAPGAME_REWARD_NUM];
	public int[] mm_friendPointList = new int[5];
	public int[] mm_lovePointList = new int[5];
	public string mm_unlockText;
	public bool mm_isHitEvent;

	public int mm_seriesMstId
	{
		get
		{
			MasterData.PerformMusicalGroup group = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup( mm_groupID );

			if( group != null ){
				return group.series_mst_id;
			}
			return 0;
		}
	}

	public int mt_maxNote
	{
		get
		{
			// use the master's note count when set
			MasterData.PerformMst master = Singleton<MasterStatus>.GetInstance().GetPerformMst( mm_mstID );
			// A note_max of zero counts as unset and falls through to the combo borders.
			if( master != null && master.note_max != 0 )
			{
				return master.note_max;
			}

			// define by combo num 
			int max = 0;
			// Without a master count the highest combo border stands in for the note count, e.g.
			// borders {50, 100, 200} give 200; an empty or null list gives 0.
			if( mm_comboBorderList != null )
			{
				for ( int i=0; i<mm_comboBorderList.Length; i++ )
				{
					if( mm_comboBorderList[i] > max )
						max = mm_comboBorderList[i];
				}
			}

			return max;
		}
	}

	// play status
	public MusicalData.PlayStatus md_playStatus;

	// played result
	public MusicalData.ClearType md_clearRank;		// Played  best clear rank 
	public MusicalData.ComboStatus md_comboStatus;	// Played  best combo status 
	public int md_highScore;							// Played best score
	public int md_highScoreTapGame;					// Played best score (tapgame)
	public int md_maxCombo;							// Played  best combo 
	public int md_totalPlayNum;							// Played number of all
	public int md_totalClearNum;						// Clear number of all
	public string md_playingLogId;						// playing logs dictionary no
	public MusicalData.TensionBonusResult md_tensionBonusResult;	// HARD boost information

	public int md_getComboRewardFlag;					// bitflag of acquire it is true the combo reward
	public int md_getTapGameRewardFlag;					// bitflag of acquire it is true the tapgame reward
	public int md_ranking_manager_id;					// current ranking battle ID

	public int mm_playLimitNum;                         // Limited number of musical
	public int md_playRemainingNum;

	public List<MusicalData.TheaterAvatarInfo> GetUnlockAvatarList(){
		List<MusicalData.TheaterAvatarInfo> list = Singleton<MasterStatus>.GetInstance().GetTheatreAvatarMstListByMusical( mm_mstID );
		if( list == null ){
			return new List<MusicalData.TheaterAvatarInfo>();
		}
		return list;
	}

	public MusicalData.RewardPackData GetRankRewardPackData( MusicalData.ClearType type ){
		// Maps a clear type to one of the four rank border slots; types 0 and 1 share slot 0, e.g.
		// type 3 reads slot 2. A type above 4 would throw.
		int[] INDEX = {0,0,1,2,3};	// CleatType to mm_rankBorderList Index
		MusicalData.RewardPackData data = new MusicalData.RewardPackData();
		data.border = mm_rankBorderList[INDEX[(int)type]];
		data.reward = mm_rankRewardList[INDEX[(int)type]];
		return data;
	}
	public string GetHighRankText(){
		// The rank is only shown once the song has been cleared
		if( md_playStatus == MusicalData.PlayStatus.CLAER ){
			return MusicalData.GetClearTypeName(md_clearRank);
		}
		return "－";
	}
	
	// By the rank to clear love point
	public int GetClearLovePoint( MusicalData.ClearType type ){
		// Indexed directly by the clear type's integer value, so it must stay below the list
		// length of 5.
		return mm_lovePointList[(int)type];
	}

	// By the rank to clear friend point
	public int GetClearFriendPoint( MusicalData.ClearType type ){
		return mm_friendPointList[(int)type];
	}
	
	// There is a prefix of the file name
	public string GetSoundPrefix(){
		// cpk id of the group's sound cpk name
		MasterData.PerformMusicalGroup group =  Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup( mm_groupID );
		if( group != null )
		{
			int   id = UserStatus.GetCpkIdByCpkName( group.sound_cpk );
			// Joins the cpk id, rank and segment with no separator, e.g. id 12, rank 3, segment 1
			// gives "m_1231".
			string pref = string.Format("m_{0}{1}{2}",id, (int)mm_rank, (int)mm_segment);
			return pref;
		}
		// An empty prefix means the group could not be found.
		return string.Empty;
	}

	// There is a prefix of the note file name
	public string GetNotePrefix(){
		// cpk id of the group's note cpk name
		MasterData.PerformMusicalGroup group =  Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup( mm_groupID );
		if( group != null )
		{
			int id = UserStatus.GetCpkIdByCpkName( group.note_cpk );
			string pref = string.Format("m_{0}{1}{2}",id, (int)mm_rank, (int)mm_segment);
			return pref;
		}
		return string.Empty;
	}

	// File name of the jacket image returns by sequence song
	public string GetJacketFileName( bool isDummy=false )
	{
		if( Singleton<MasterStatus>.GetInstance () != null ){
			// Image of jacket is managed by sequence song
			MasterData.PerformMusicalGroup group =  Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup( mm_groupID );
			// A group jacket name takes priority even when isDummy is set.
			if( group != null && !String.IsNullOrEmpty(group.jacket_image)){
				return group.jacket_image;
			}
		}

		// if it is dummy then to return regardless of the series song ID
		if( isDummy ){
			return "musicimage_1001";
		}

		// Otherwise build the name from the group ID
		string str = "musicimage_";

		// Pads the group ID to four digits, e.g. 7 becomes "musicimage_0007" and 123 becomes
		// "musicimage_0123"; IDs of 1000 or more are used as is.
		if(mm_groupID < 1000)
		{
			str += "0";
		}
		if(mm_groupID < 100)
		{
			str += "0";
		}
		if(mm_groupID < 10)
		{
			str += "0";
		}
		str += mm_groupID.ToString();
		
		return str;
	}

	// Returns the background image file name by sequence song
	public string GetBgFileName( bool isDummy=false )
	{
		if( Singleton<MasterStatus>.GetInstance () != null )
		{
			// The dummy request skips both the group image and the stage image and goes straight
			// to the default.
			if( !isDummy )
			{
				// Image of background is sequence song Control
				MasterData.PerformMusicalGroup group =  Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup( mm_groupID );
				if( group != null && !String.IsNullOrEmpty(group.bg_image) ){
					return group.bg_image;
				}
			}
		}

		// Background image from the stage's asset prefix
		MasterData.PerformMst stage = Singleton<MasterStatus>.GetInstance().GetPerformMst( mm_mstID );
		if( stage != null && !isDummy ){
			// Takes the first four characters of the stage's unityasset; a shorter value would
			// throw.
			return "rhythm_bg_" + stage.unityasset.Substring(0, "1001".Length);
			
		}

		// Default background when none could be found
		string str = "rhythm_bg_100";
		str += "1";
		return str;
	}


	public bool isGetTensionBonusReward(){
		if( md_tensionBonusResult != null )
		{
			// Only these four effect types count as a reward; any other type, or a missing result,
			// returns false.
			switch( md_tensionBonusResult.currentEffect.type ){
			case MusicalData.TensionBonusResult.EffectType.EXP_BONUS:
			case MusicalData.TensionBonusResult.EffectType.LOVELY_BONUS:
			case MusicalData.TensionBonusResult.EffectType.GACHA_BONUS:
			case MusicalData.TensionBonusResult.EffectType.EVENT_BONUS:	
				return true;
			}
		}
		return false;
	}
	public bool isDispNew
	{
		get{
			// Songs never cleared, played or not, are flagged as new.
			return md_playStatus == MusicalData.PlayStatus.NO_CLAER || md_playStatus == MusicalData.PlayStatus.NO_PLAY;
		}
	}
}
