using UnityEngine;

namespace Rhythm
{
	// リズムゲーム終了後に出すTips。タップで閉じる
	public class TipsController : MonoBehaviour
	{
		// m_tipsList の先頭はこの順の告知
		public enum ADVERTISING_TYPE
		{
			RESULT_SUCCESS,
			SCORE_CHANCE,
			DRAMA_CHANCE,
		}

		public GameObject[] m_tipsList;
		// 出すTipsの番号。負ならADVERTISING_TYPEより後ろからランダム
		public int m_useArrayIndex = -1;
		private bool m_isFinish;

		private void OnEnable()
		{
			m_isFinish = false;
			int index = m_useArrayIndex;
			if (index < 0)
			{
				// The int overload of Random.Range excludes max. For example, with 3 notice types
				// and 8 tips it picks 3-7. If Length is 3 it returns 3, and no tip is shown.
				index = Random.Range(System.Enum.GetValues(typeof(ADVERTISING_TYPE)).Length, m_tipsList.Length);
			}
			for (int i = 0; i < m_tipsList.Length; i++)
			{
				m_tipsList[i].SetActive(i == index);
			}
		}

		public void OnClick()
		{
			m_isFinish = true;
		}

		public bool IsFinish()
		{
			return m_isFinish;
		}
	}
}
