using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
	// 楽曲報酬ウィンドウ内のランキング表示(読み込み済みのランキングを並べる)
	public class SelRhythmRankingController : MonoBehaviour
	{
		public UIGrid m_grid;
		// 1行分(LabelRank/LabelName/LabelScore を子に持つ)
		public GameObject m_rowPrefab;
		public UILabel m_labelUserRank;
		public UILabel m_labelUserScore;
		private List<GameObject> m_rowList = new List<GameObject>();

		// isRanking がfalseのとき(ランキングの無い楽曲・パート)は閉じる
		public void OpenWindow(SelectorMusicalData smd, int partIndex, bool isRanking)
		{
			// Old rows are destroyed on every call, even when closing, so earlier rows never
			// linger.
			gameObject.SetActive(isRanking);
			foreach (GameObject row in m_rowList)
			{
				// Unity's Destroy takes effect at the end of the frame, after the new rows have
				// been added.
				Destroy(row);
			}
			m_rowList.Clear();
			UserStatus us = Singleton<UserStatus>.GetInstance();
			if (!isRanking || us.musicalRankingDataList == null)
			{
				return;
			}
			foreach (MusicalRankingData data in us.musicalRankingDataList)
			{
				GameObject row = NGUITools.AddChild(m_grid.gameObject, m_rowPrefab);
				row.transform.FindChild("LabelRank").GetComponent<UILabel>().text = data.m_rank.ToString();
				row.transform.FindChild("LabelName").GetComponent<UILabel>().text = data.Friend != null ? data.Friend.name : string.Empty;
				row.transform.FindChild("LabelScore").GetComponent<UILabel>().text = data.m_score.ToString();
				m_rowList.Add(row);
			}
			m_grid.Reposition();
			// If rankingData is null, the user labels keep their previous text.
			if (us.rankingData != null)
			{
				m_labelUserRank.text = us.rankingData.user_rank_name;
				m_labelUserScore.text = us.rankingData.user_score.ToString();
			}
		}
	}
}
