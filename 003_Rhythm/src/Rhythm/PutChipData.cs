using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
	// パネルへ置くノーツ1つ分の情報
	public class PutChipData
	{
		public int m_index;
		public long m_startTime;
		public long m_includeTime;
		public RhythmChipData.SlideType m_slideType;
		public bool m_isNextConnect;
		public bool m_isLastConnectHold;
		public Vector3 m_slidePos;
		// 長押しの長さ(スライドなしのholdTime)
		public long m_detachInterval;
		// スライドの長さ(スライドありのholdTime)
		public long m_slideInterval;

		public PutChipData(int index, long startTime, long includeTime, long holdTime, RhythmChipData.SlideType slideType, RhythmChipData.BreakType breakType,
			bool isSync, bool isNextConnect, bool isEndConnect, bool isLastConnectHold, List<RhythmSkillController.SkillData> tapSkill, Vector3 slidePos)
		{
			m_index = index;
			m_startTime = startTime;
			m_includeTime = includeTime;
			m_slideType = slideType;
			m_isNextConnect = isNextConnect;
			m_isLastConnectHold = isLastConnectHold;
			m_slidePos = slidePos;
			// holdTime goes to exactly one of the two intervals and the other is 0, so their sum
			// is always holdTime.
			m_detachInterval = slideType == RhythmChipData.SlideType.NONE ? holdTime : 0;
			m_slideInterval = slideType != RhythmChipData.SlideType.NONE ? holdTime : 0;
		}

		// 判定ラインに届く時間
		public long hitTime
		{
			// A startTime of 1000 and an includeTime of 800 give 1800.
			get { return m_startTime + m_includeTime; }
		}
	}
}
