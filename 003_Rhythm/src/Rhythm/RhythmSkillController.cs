using System.Collections.Generic;

namespace Rhythm
{
	// リズムゲーム中のキャストスキルの状態管理
	// ノーツを置くときの抽選でスキルがノーツに付き(RhythmController.UpdateSkill)、
	// そのノーツの判定時に有効になって RhythmController.PlaySkill で効果が出る
	public class RhythmSkillController
	{
		public class SkillData
		{
			public SkillEffectType m_effectType;
			public int m_effectValue;
			// 残り発動回数
			public int m_activeLimit;
			public List<SkillProcTerms> m_proc;
			public List<SkillContinueTerms> m_continue;
			// スキルを持つキャストのパネル(テンションボーナスのスキルは空)
			public List<int> m_panelIndex = new List<int>();
			// 発動確率(%)
			public int lotteryValue = 100;
			public bool m_isReserve;
			public bool m_reserveOffFlag;
			public bool m_useByTurn;
			public bool m_isPlayedSkillVoice;
			public int m_useCountByOnce;
			public int isActiveCount;
			// 効果継続条件の時間内か
			public bool m_isInTime = true;

			public SkillData(CardData.Skill skill)
			{
				m_effectType = skill.type;
				// Worked example: growValueMin 10 and growValueAdd 5 give 15.
				m_effectValue = skill.growValueMin + skill.growValueAdd;
				m_activeLimit = skill.count;
				m_proc = skill.procTerms;
				m_continue = skill.continueTerms;
				// SET_09 skills start out reserved.
				m_isReserve = skill.type == SkillEffectType.SET_09;
			}

			public bool isActive
			{
				// All three must hold: at least one note has switched it on, uses remain, and time
				// is inside the window.
				get { return isActiveCount > 0 && m_activeLimit > 0 && m_isInTime; }
			}

			// 効果継続条件から有効な時間(ms)かを出す
			public bool IsInTime(long time)
			{
				long start = 0;
				long end = long.MaxValue;
				foreach (SkillContinueTerms ct in m_continue)
				{
					switch (ct.type)
					{
					case SkillContinueType.SCT_001: start = ct.value * 1000L; break;
					case SkillContinueType.SCT_002: end = ct.value * 1000L; break;
					}
				}
				// SCT_001 sets the start in seconds and SCT_002 the duration from that start. For
				// example, 10 and 5 give 10000 <= time < 15000 ms. Without SCT_002 it never ends.
				// A later term of the same type overrides an earlier one.
				return start <= time && (end == long.MaxValue || time < start + end);
			}
		}

		public List<SkillData> stockSkillList = new List<SkillData>();
		// 次のタップで発動するスキル
		public List<SkillData> reserveSkillList = new List<SkillData>();
		// 判定中のノーツで有効にしたスキル
		private List<SkillData> m_noteActiveList = new List<SkillData>();

		// デッキのキャストとテンションボーナスのスキルを集める
		public void Init(RhythmGameData gd, bool isTensionBonus)
		{
			stockSkillList.Clear();
			reserveSkillList.Clear();
			m_noteActiveList.Clear();
			// Keyed by CardData, so one card placed on two panels shares one SkillData.
			Dictionary<CardData, SkillData> cardSkill = new Dictionary<CardData, SkillData>();
			for (int i = 0; i < RhythmGameData.PanelNum; i++)
			{
				CardData cd = gd.GetCardDataByRhythmIndex(i);
				if (cd == null || !cd.isSkillEnable)
				{
					continue;
				}
				// 同じキャストが2枚のパネルに出るときはスキルは1つ
				SkillData sd;
				if (!cardSkill.TryGetValue(cd, out sd))
				{
					// Only the card's first skill is used.
					sd = new SkillData(cd.skill[0]);
					cardSkill.Add(cd, sd);
					stockSkillList.Add(sd);
				}
				sd.m_panelIndex.Add(i);
			}
			MusicalData.TensionBonusResult tbr = gd.m_personal.md_tensionBonusResult;
			if (isTensionBonus && tbr != null && tbr.lotterySkillData != null && tbr.currentEffect.type == MusicalData.TensionBonusResult.EffectType.SKILL)
			{
				stockSkillList.Add(new SkillData(tbr.lotterySkillData));
			}
		}

		// 毎フレーム最初:効果継続条件の時間を更新
		public void UpdateActiveSkillFirst(long time, RhythmGameData gd, MusicalData.Segment segment, bool isMcMode)
		{
			// Recomputed every frame because isActive reads m_isInTime.
			foreach (SkillData sd in stockSkillList)
			{
				sd.m_isInTime = sd.IsInTime(time);
			}
		}

		// ノーツ判定の最初:前のノーツで有効にしたスキルを戻し、ターンを改める
		public void UpdateActiveSkillTapBefore(int noteIndex, long nowTime)
		{
			foreach (SkillData sd in m_noteActiveList)
			{
				// Undoes the increments made by ActivateTapSkill. Clearing afterwards ensures each
				// note's activation is undone only once.
				sd.isActiveCount--;
			}
			m_noteActiveList.Clear();
			foreach (SkillData sd in stockSkillList)
			{
				sd.m_useByTurn = false;
			}
		}

		// 判定前:ノーツに付いた判定強化スキルを有効にする(再判定で判定が上がる)
		public void UpdateActiveSkillTapAfter(bool isPreActionStart, RhythmGameData gd, MusicalData.NoteResult result, MusicalData.NoteResult preResult,
			int panelIndex, int rankNum, int combo, long nowTime, bool isMcMode, List<SkillData> tapSkill)
		{
			ActivateTapSkill(tapSkill, true);
		}

		// 判定確定後:ノーツに付いた残りのスキルを有効にする
		public void UpdateActiveSkillAfterResultFix(bool isPreActionStart, RhythmGameData gd, MusicalData.NoteResult result, MusicalData.NoteResult preResult,
			int panelIndex, int rankNum, int combo, long nowTime, bool isMcMode, List<SkillData> tapSkill)
		{
			ActivateTapSkill(tapSkill, false);
		}

		private void ActivateTapSkill(List<SkillData> tapSkill, bool isJudgeSkill)
		{
			foreach (SkillData sd in tapSkill)
			{
				// SET_02 and SET_10 are judge skills and switch on before judging; all other
				// skills switch on after the result is fixed.
				bool isJudge = sd.m_effectType == SkillEffectType.SET_02 || sd.m_effectType == SkillEffectType.SET_10;
				// The Contains check stops a skill listed twice on one note from being counted
				// twice.
				if (isJudge == isJudgeSkill && !m_noteActiveList.Contains(sd))
				{
					sd.isActiveCount++;
					m_noteActiveList.Add(sd);
				}
			}
		}

		// スキルボイスが無いキャストの効果種類ごとのボイスID
		public static int EffectType2VoiceId(SkillEffectType type)
		{
			// The ID is 400 plus the enum's integer value.
			return 400 + (int)type;
		}
	}
}
