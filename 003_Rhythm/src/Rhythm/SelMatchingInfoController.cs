using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
	// スコアバトルの開演前に対戦相手を見せる画面
	public class SelMatchingInfoController : MonoBehaviour
	{
		public SelRhythmCastingController.FinishDelegate m_selectFinishDelegate;
		public UILabel m_labelTitle;
		public EventMatchingUserInfoController[] m_userInfo;
		private bool m_isConnecting;

		public void UpdateParameter(MusicalGameData mgd, int deckIndex)
		{
			StartCoroutine(Setup(mgd, deckIndex));
		}

		private IEnumerator Setup(MusicalGameData mgd, int deckIndex)
		{
			UserStatus us = Singleton<UserStatus>.GetInstance();
			// 対戦相手がまだ無ければ取りに行く
			if (us.musicalMatchingUserInfoList == null)
			{
				m_isConnecting = true;
				MonoSingleton<RequestManager>.GetInstance().RequestMusicalBattleUserList(mgd.mm_mstID, (int)mgd.mm_rank);
				while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
				{
					yield return null;
				}
				m_isConnecting = false;
			}
			m_labelTitle.text = mgd.mm_title;
			List<RhythmEventMatchingUserInfo> list = new List<RhythmEventMatchingUserInfo>();
			// The user's own row always comes first, followed by the opponents in list order.
			// Extra slots get null.
			list.Add(RhythmEventMatchingUserInfo.MakeDataByUserStatus(us, us.playerDecks[deckIndex]));
			if (us.musicalMatchingUserInfoList != null)
			{
				list.AddRange(us.musicalMatchingUserInfoList);
			}
			for (int i = 0; i < m_userInfo.Length; i++)
			{
				m_userInfo[i].Setting(i < list.Count ? list[i] : null, 0);
			}
		}

		public bool IsConnecting()
		{
			return m_isConnecting;
		}

		// 開演ボタン
		public void OnClickStart()
		{
			// Ignored while the opponent list is still being fetched.
			if (!m_isConnecting)
			{
				m_selectFinishDelegate();
			}
		}
	}
}
