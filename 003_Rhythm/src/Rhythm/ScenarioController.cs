using System.Collections;
using System.Collections.Generic;

namespace Rhythm
{
	// チュートリアルのスクリプト進行
	// type 1:遊び方(前半タップ・後半長押しと連続押し) 2:初めてのミュージカル 3:報酬 4:恋愛ドラマ 5:ラブLV
	internal class ScenarioController
	{
		private Dictionary<int, ScenarioParam> m_script = new Dictionary<int, ScenarioParam>();
		public ScenarioParam currentParam;
		public int m_mainStep;
		public int m_subStep;
		public int m_missNum;

		/// <summary>
		/// IDs must be unique, because Dictionary.Add throws on a duplicate. ID 0 must exist,
		/// because play starts there.
		/// </summary>
		public ScenarioController(int type)
		{
			foreach (ScenarioParam sp in MakeScript(type))
			{
				m_script.Add(sp.id, sp);
			}
			currentParam = m_script[0];
		}

		public bool isPlaying
		{
			get { return currentParam.type != ScenarioType.FINISH; }
		}

		// branch が負なら nextid へ、そうでなければ val[branch] の行へ進む
		public void advanceParam(int branch)
		{
			// A missing ID throws KeyNotFoundException. For example, row 1 with val {10, 50} goes
			// to 10 on branch 0 and to 50 on branch 1.
			currentParam = m_script[branch < 0 ? currentParam.nextid : currentParam.val[branch]];
			m_mainStep = 0;
			m_subStep = 0;
		}

		// frame フレーム待ってから m_mainStep を2にする
		public IEnumerator Wait(float frame)
		{
			// frame is a float, so the loop runs the ceiling of it; for example, 2.5 waits 3
			// frames.
			for (int i = 0; i < frame; i++)
			{
				yield return null;
			}
			m_mainStep = 2;
		}

		// 文言はシナリオのテキストデータにあってこのコードにはないので、番号だけの仮の文を出す
		public static string GetMassage(int id)
		{
			return "[chara:4][face:1][black]TUTORIAL " + id + "[wait:30][br]";
		}

		private static ScenarioParam P(int id, int next, ScenarioType type, params int[] val)
		{
			// A row given no values gets a null val, so a non-negative branch on it throws.
			return new ScenarioParam(id, next, type, val.Length > 0 ? val : null);
		}

		private static ScenarioParam[] MakeScript(int type)
		{
			switch (type)
			{
			// A row with nextid 0 returns to INIT unless it is left by branch. TEXT_CLOSE rows 26,
			// 59 and 71 loop back so that part is replayed.
			case 1:
				return new ScenarioParam[] {
					P(0, 1, ScenarioType.INIT),
					P(1, 0, ScenarioType.JUDGE_BY_MODE_SUB, 10, 50),
					// 前半:タップ
					P(10, 11, ScenarioType.PLAY_BGM),
					P(11, 12, ScenarioType.TEXT, 0, 1),
					P(12, 13, ScenarioType.TEXT_CLOSE),
					P(13, 14, ScenarioType.CUSTOM_RHYTHM, 0),
					P(14, 15, ScenarioType.DEMO_PLAY_BOARD_ACTION, 1),
					P(15, 16, ScenarioType.PLAY_RHYTHM_AUTO, 0),
					P(16, 17, ScenarioType.PLAYING_JUDGE_PROCESS, 2, 500),
					P(17, 18, ScenarioType.STOP_RHYTHM, 0),
					P(18, 19, ScenarioType.DEMO_PLAY_BOARD_ACTION, 0),
					P(19, 20, ScenarioType.TEXT, 2),
					P(20, 21, ScenarioType.TEXT_CLOSE),
					P(21, 22, ScenarioType.FINGER_ACTION, 0, 1),
					P(22, 23, ScenarioType.PLAY_RHYTHM, 0),
					P(23, 0, ScenarioType.PLAYING_JUDGE_RESULT, 3, 30, 0, 24, 25, 24),
					P(24, 26, ScenarioType.TEXT, 3),
					P(25, 26, ScenarioType.TEXT, 4),
					P(26, 21, ScenarioType.TEXT_CLOSE),
					P(30, 31, ScenarioType.STOP_RHYTHM, 0),
					P(31, 32, ScenarioType.FINGER_ACTION, 2),
					P(32, 33, ScenarioType.PLAY_EFFECT, 0),
					P(33, 34, ScenarioType.TEXT, 5),
					P(34, 0, ScenarioType.OPEN_RETRY_DIALOGUE, 0, 20, 35),
					P(35, 36, ScenarioType.TEXT_CLOSE),
					P(36, 0, ScenarioType.FINISH),
					// 後半:長押しと連続押し
					P(50, 51, ScenarioType.PLAY_BGM),
					P(51, 52, ScenarioType.TEXT, 6, 7),
					P(52, 53, ScenarioType.TEXT_CLOSE),
					P(53, 54, ScenarioType.CUSTOM_RHYTHM, 2),
					P(54, 55, ScenarioType.PLAY_RHYTHM, 0),
					P(55, 0, ScenarioType.PLAYING_JUDGE_RESULT, 1, 60, 0, 56, 57, 58),
					P(56, 59, ScenarioType.TEXT, 3),
					P(57, 59, ScenarioType.TEXT, 4),
					P(58, 59, ScenarioType.TEXT, 8),
					P(59, 54, ScenarioType.TEXT_CLOSE),
					P(60, 61, ScenarioType.STOP_RHYTHM, 0),
					P(61, 62, ScenarioType.PLAY_EFFECT, 0),
					P(62, 63, ScenarioType.TEXT, 5),
					P(63, 0, ScenarioType.OPEN_RETRY_DIALOGUE, 1, 52, 64),
					P(64, 65, ScenarioType.TEXT, 9, 10),
					P(65, 66, ScenarioType.TEXT_CLOSE),
					P(66, 67, ScenarioType.CUSTOM_RHYTHM, 3),
					P(67, 68, ScenarioType.PLAY_RHYTHM, 0),
					P(68, 0, ScenarioType.PLAYING_JUDGE_RESULT, 2, 72, 0, 69, 70, 69),
					P(69, 71, ScenarioType.TEXT, 3),
					P(70, 71, ScenarioType.TEXT, 4),
					P(71, 67, ScenarioType.TEXT_CLOSE),
					P(72, 73, ScenarioType.STOP_RHYTHM, 0),
					P(73, 74, ScenarioType.PLAY_EFFECT, 0),
					P(74, 75, ScenarioType.TEXT, 5),
					P(75, 0, ScenarioType.OPEN_RETRY_DIALOGUE, 2, 65, 76),
					P(76, 77, ScenarioType.TEXT_CLOSE),
					P(77, 0, ScenarioType.FINISH),
				};
			// A straight chain with no branches, from INIT through to FINISH.
			case 2:
				return new ScenarioParam[] {
					P(0, 1, ScenarioType.INIT),
					P(1, 2, ScenarioType.TEXT, 11),
					P(2, 3, ScenarioType.FOCUS_SCORE),
					P(3, 4, ScenarioType.TEXT, 12),
					P(4, 5, ScenarioType.FOCUS_LIFE),
					P(5, 6, ScenarioType.TEXT, 13),
					P(6, 7, ScenarioType.FOCUS_TAP_FRAME),
					P(7, 8, ScenarioType.TEXT, 14),
					P(8, 9, ScenarioType.FOCUS_TAP_RESULT),
					P(9, 10, ScenarioType.TEXT, 15),
					P(10, 11, ScenarioType.FOCUS_HIDE),
					P(11, 12, ScenarioType.TEXT_CLOSE),
					P(12, 0, ScenarioType.FINISH),
				};
			// Any other type, including 0, ends up here. Text IDs continue after type 2's 11-15,
			// so type 3 gives 16 and type 5 gives 18.
			default:
				// 3-5:リザルト画面で1言
				return new ScenarioParam[] {
					P(0, 1, ScenarioType.INIT),
					P(1, 2, ScenarioType.TEXT, 13 + type),
					P(2, 3, ScenarioType.TEXT_CLOSE),
					P(3, 0, ScenarioType.FINISH),
				};
			}
		}
	}
}
