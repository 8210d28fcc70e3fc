using System.Collections.Generic;

namespace Rhythm
{
	// プレイ前後で比べるユーザー情報の控え
	public class RhythmSnapGameData
	{
		public class MusicalSnapData
		{
			public int mm_mstID;
			public MusicalData.PlayStatus md_playStatus;
		}

		public int m_leaderCharaId;
		public int m_lovelyLevel;
		public int m_lovelyLevelMax;
		public int m_lovelyExp;
		public int m_lovelyExpMax;
		public int m_userRank;
		public int m_userExp;
		public int m_userExpMax;
		public int m_staminaMax;
		public int m_friendMax;
		public int m_spectatorMax;
		public int m_cardMax;
		public int m_emotionalMax;
		public int m_eventPoint;
		public int m_eventCoopRewardIndex;
		public EventDataAccessor.PointReward m_nextPointReward;
		public EventDataAccessor.StoryContents m_nextStoryContents;
		public List<MusicalSnapData> m_musicalSnapData = new List<MusicalSnapData>();

		// 今のユーザー情報を控える
		public void SnapParameter(UserStatus us, int leaderCharaId)
		{
			m_leaderCharaId = leaderCharaId;
			CharacterData chara = us.GetCharaData(leaderCharaId);
			// If the character is not found, the lovely fields keep their previous values.
			if (chara != null)
			{
				m_lovelyLevel = chara.lovelyLvNum;
				m_lovelyLevelMax = chara.lovelyLvMax;
				m_lovelyExp = chara.lovelyExp;
				m_lovelyExpMax = chara.lovelyExpMax;
			}
			PlayerData.State ps = us.playerState;
			// If playerState is null, the user fields keep their previous values too.
			if (ps != null)
			{
				m_userRank = ps.level;
				m_userExp = ps.exp;
				m_userExpMax = ps.expMax;
				m_staminaMax = ps.SpMax;
				m_friendMax = ps.friendMax;
				m_spectatorMax = ps.getSpectatorMax();
				m_cardMax = ps.getCardMax();
				m_emotionalMax = ps.getEmotionalMax();
				m_eventPoint = ps.eventPoint;
				m_eventCoopRewardIndex = ps.eventCoopRewardIndex;
			}
			m_nextPointReward = EventDataAccessor.Common.GetNextPointReward();
			m_nextStoryContents = EventDataAccessor.Drama.GetNextStoryContents();
			// Cleared so that repeated snapshots do not pile up entries.
			m_musicalSnapData.Clear();
			if (us.musicalGameDataList != null)
			{
				foreach (MusicalGameData mgd in us.musicalGameDataList)
				{
					MusicalSnapData snap = new MusicalSnapData();
					snap.mm_mstID = mgd.mm_mstID;
					snap.md_playStatus = mgd.md_playStatus;
					m_musicalSnapData.Add(snap);
				}
			}
		}

		// 前の控えと同じ状態の楽曲を除き、新しく出た・状態が変わった楽曲だけを残す
		public void Sub(RhythmSnapGameData pre)
		{
			// Removes an entry only if pre has the same ID and the same status. Call this on the
			// later snapshot, passing the earlier one; pre itself is not changed.
			m_musicalSnapData.RemoveAll(item => pre.m_musicalSnapData.Exists(p => p.mm_mstID == item.mm_mstID && p.md_playStatus == item.md_playStatus));
		}
	}
}
