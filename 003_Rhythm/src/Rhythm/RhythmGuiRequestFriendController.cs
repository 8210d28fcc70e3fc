using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
	// リザルトの最後:応援してくれたフレンドでないゲストにフレンド申請を出すか聞く
	public class RhythmGuiRequestFriendController : MonoBehaviour
	{
		public UILabel m_labelName;
		public UITexture m_texLeader;
		private PlayerData.Friend m_friendData;
		private bool m_isPlayEffect;

		public void SetParameter(RhythmGameData rgd, RhythmController tutorialController)
		{
			m_friendData = rgd.m_friendData;
		}

		public void StartEffect()
		{
			// フレンドのゲストやゲスト無しなら聞かない
			if (m_friendData == null || m_friendData.friend)
			{
				return;
			}
			// Stays true until Close, so a caller polling isPlayEffect waits for the user's
			// choice.
			m_isPlayEffect = true;
			gameObject.SetActive(true);
			m_labelName.text = m_friendData.name;
			new TextureAssetCallBack(ref m_texLeader, CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.S, m_friendData.leaderCardData.mstId), null);
		}

		public bool isPlayEffect()
		{
			return m_isPlayEffect;
		}

		public void OnClickRequest()
		{
			StartCoroutine(RequestFriend());
		}

		public void OnClickCancel()
		{
			Close();
		}

		private IEnumerator RequestFriend()
		{
			MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReq(new List<ulong> { m_friendData.id });
			// Closes only after no request is in flight. Close runs whatever the response was.
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
			{
				yield return null;
			}
			Close();
		}

		private void Close()
		{
			gameObject.SetActive(false);
			m_isPlayEffect = false;
		}
	}
}
