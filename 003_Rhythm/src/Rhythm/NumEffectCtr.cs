using System.Collections;
using UnityEngine;

namespace Rhythm
{
	// ラベルの数字を毎フレーム少しずつ目標値まで動かす演出(スキップで目標値へ飛ぶ)
	public class NumEffectCtr
	{
		public delegate void FinishDelegate();
		public delegate bool CheckSkipDelegate();

		// 数字と一緒にゲージを伸ばす(exp + 動いた量)/expMax
		public class LinkageGage
		{
			public UISprite m_gage;
			public int m_exp;
			public int m_expMax;

			public LinkageGage(UISprite gage, int exp, int expMax)
			{
				m_gage = gage;
				m_exp = exp;
				m_expMax = expMax;
			}
		}

		// 0から目標値まではこのフレーム数で数える
		private const float COUNT_FRAME = 60f;

		public string preStr = string.Empty;
		public string postStr = string.Empty;
		public CheckSkipDelegate checkSkipFunc;

		private UILabel m_label;
		// 数字が越えたら一緒に書き換える(ハイスコア)
		private UILabel m_highLabel;
		private float m_start;
		private float m_target;
		private float m_step;
		private FinishDelegate m_finish;
		private LinkageGage m_gage;

		public NumEffectCtr(UILabel label, int target, FinishDelegate finish, string postStr_)
			: this(label, target, 0, Mathf.Max(1f, target / COUNT_FRAME), finish)
		{
			postStr = postStr_;
		}

		public NumEffectCtr(UILabel label, UILabel highLabel, int target, string preStr_, FinishDelegate finish)
			: this(label, target, 0, Mathf.Max(1f, target / COUNT_FRAME), finish)
		{
			m_highLabel = highLabel;
			preStr = preStr_;
		}

		// start から target まで1フレーム step ずつ動かす(減らすときは step を負に)
		public NumEffectCtr(UILabel label, int target, int start, float step, FinishDelegate finish, LinkageGage gage = null)
		{
			m_label = label;
			m_target = target;
			m_start = start;
			m_step = step;
			m_finish = finish;
			m_gage = gage;
		}

		public IEnumerator CoroutineAct()
		{
			float value = m_start;
			int high = 0;
			if (m_highLabel != null)
			{
				// If the text does not parse as an int, high stays 0.
				int.TryParse(m_highLabel.text, out high);
			}
			while (true)
			{
				if (checkSkipFunc != null && checkSkipFunc())
				{
					// Skipping shows the target and breaks in the same frame, then finish runs.
					value = m_target;
				}
				// The start value is shown before the first yield.
				Disp((int)value, high);
				if (value == m_target)
				{
					break;
				}
				yield return null;
				// The sign of step is ignored, because MoveTowards takes its direction from the
				// target and stops exactly on it, which ends the loop.
				value = Mathf.MoveTowards(value, m_target, Mathf.Abs(m_step));
			}
			if (m_finish != null)
			{
				m_finish();
			}
		}

		private void Disp(int value, int high)
		{
			m_label.text = preStr + value + postStr;
			// Once the value passes the old high, the high label copies the full text, including
			// preStr and postStr.
			if (m_highLabel != null && value > high)
			{
				m_highLabel.text = m_label.text;
			}
			if (m_gage != null)
			{
				// The division is in float. With exp 20, expMax 100 and start 0, a value of 30
				// gives 0.5.
				m_gage.m_gage.fillAmount = (m_gage.m_exp + Mathf.Abs(m_start - value)) / m_gage.m_expMax;
			}
		}
	}
}
