using UnityEngine;

namespace Rhythm
{
	// スコアバトルの対戦ユーザー1人分の表示
	public class EventMatchingUserInfoController : MonoBehaviour
	{
		public UILabel m_labelName;
		public UILabel m_labelLevel;
		public UILabel m_labelScore;
		public UILabel m_labelCombo;
		public UILabel m_labelOrder;
		public UITexture m_texLeader;

		// mode 0:プレイ前(スコアなし) 1:結果(順位とスコアあり)
		public void Setting(RhythmEventMatchingUserInfo info, int mode)
		{
			// A null info hides the whole object and leaves the labels as they were.
			gameObject.SetActive(info != null);
			if (info == null)
			{
				return;
			}
			m_labelName.text = info.name;
			m_labelLevel.text = "Lv." + info.level;
			m_labelScore.gameObject.SetActive(mode == 1);
			m_labelCombo.gameObject.SetActive(mode == 1);
			m_labelOrder.gameObject.SetActive(mode == 1);
			// The texts are filled in every mode and only hidden, and any mode other than 1
			// behaves like 0.
			m_labelScore.text = info.resultScore.ToString();
			m_labelCombo.text = info.resultCombo.ToString();
			m_labelOrder.text = info.order.ToString();
			new TextureAssetCallBack(ref m_texLeader, CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.S, info.leaderCardMstId), null);
		}
	}
}
