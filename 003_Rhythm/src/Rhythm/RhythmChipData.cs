using System.Collections.Generic;

namespace Rhythm
{
	// 譜面のノーツ1つ分のデータとプレイ中の状態
	public class RhythmChipData
	{
		public enum State
		{
			ST_STAY,		// 表示待ち
			ST_ACTIVE,		// パネルに表示中
			ST_RESOLVED,	// 判定済み
		}

		// スライド先のパネル(パネルは上段0-3、下段4-7の並び)
		public enum SlideType
		{
			NONE,
			LEFT,
			RIGHT,
			UP,
			DOWN,
		}

		// ブレイク判定を行う側(OFFはブレイクなし)
		public enum BreakType
		{
			OFF,
			FRONT,
			BACK,
		}

		public interface ResultIF
		{
			ChipResultData result { get; }
		}

		public readonly int m_panelIndex;
		public readonly long m_hitTime;
		public readonly long m_includeTime;
		public readonly long m_holdTime;
		public readonly SlideType m_slideType;
		public readonly BreakType m_breakType;
		public readonly bool m_isSync;
		public readonly int m_rowIndex;
		public readonly bool m_isNextConnect;
		public readonly bool m_isEndConnect;
		public readonly bool m_isLastConnectHold;
		public readonly MusicalData.Segment m_segment;

		// 表示開始時間(判定時間から流れてくる時間を引いたもの)
		public readonly long m_startTime;
		// 次の行の予告を出す時間(流れてくる途中)
		public readonly long m_nextYokokuTime;
		public readonly int m_slideEndPanelIndex;

		public State m_state;
		public ResultIF m_result;
		public ChipResultState m_oldChipState;
		public MusicalData.NoteResult m_preNoteResult;
		public bool m_breakResult;
		public List<RhythmSkillController.SkillData> m_tapSkill = new List<RhythmSkillController.SkillData>();

		public RhythmChipData(int panelIndex, long hitTime, long includeTime, long holdTime, SlideType slideType, BreakType breakType, bool isSync,
			int rowIndex, bool isNextConnect, bool isEndConnect, bool isLastConnectHold, MusicalData.Segment segment)
		{
			m_panelIndex = panelIndex;
			m_hitTime = hitTime;
			m_includeTime = includeTime;
			m_holdTime = holdTime;
			m_slideType = slideType;
			m_breakType = breakType;
			m_isSync = isSync;
			m_rowIndex = rowIndex;
			m_isNextConnect = isNextConnect;
			m_isEndConnect = isEndConnect;
			m_isLastConnectHold = isLastConnectHold;
			m_segment = segment;

			// Worked example: hitTime 5000 and includeTime 2000 give a start time of 3000.
			m_startTime = hitTime - includeTime;
			// The preview comes halfway through the fall, so the example above gives 4000.
			m_nextYokokuTime = m_startTime + includeTime / 2;
			switch (slideType)
			{
			// There are four panels per row, so left and right step by 1 and up and down by 4. For
			// example, panel 5 sliding UP ends on panel 1.
			case SlideType.LEFT:	m_slideEndPanelIndex = panelIndex - 1; break;
			case SlideType.RIGHT:	m_slideEndPanelIndex = panelIndex + 1; break;
			case SlideType.UP:		m_slideEndPanelIndex = panelIndex - 4; break;
			case SlideType.DOWN:	m_slideEndPanelIndex = panelIndex + 4; break;
			default:				m_slideEndPanelIndex = panelIndex; break;
			}
			// Sets the play state here, the same way as for a replay. m_tapSkill is already
			// created by its field initializer at this point.
			Reset();
		}

		// プレイ状態を初期に戻す
		public void Reset()
		{
			m_state = State.ST_STAY;
			m_result = null;
			m_oldChipState = ChipResultState.CRS_NONE;
			m_preNoteResult = MusicalData.NoteResult.NO;
			m_breakResult = false;
			m_tapSkill.Clear();
		}
	}
}
