using UnityEngine;

/// <summary>
/// Detail of one bingo cell: its mission, its progress and its reward. On a card it follows the
/// pressed cell and its move button leads to the mission's screen; the screen's detail dialog uses
/// it without a card.
/// </summary>
public class BingoCardDetailInfo : MonoBehaviour
{
	private BingoCard m_bingoCard;

	private BingoCardData.BingoCardStatus m_status;

	public void Initialize(BingoCardData.BingoCardStatus _status, BingoCard _bingoCard, BingoCardData _bingoCardData)
	{
		m_bingoCard = _bingoCard;
		ChangeInfo(_status);
	}

	public void ChangeInfo(BingoCardData.BingoCardStatus _status)
	{
		m_status = _status;
		transform.SafeFind("MissionLabel").GetSafeComponent<UILabel>().text = _status.text;
		transform.SafeFind("ProgressLabel").GetSafeComponent<UILabel>().text = _status.progress_now + "/" + _status.progress_max;
		Transform clearMark = transform.FindChild("ClearMark");
		if (clearMark != null)
		{
			clearMark.gameObject.SetActive(_status.InfoState == BingoCardButton.InfoState.Clear);
		}
		Transform rewardTrans = transform.FindChild("RewardTex");
		if (rewardTrans != null)
		{
			bool hasReward = _status.reward != null && _status.reward.Count > 0;
			rewardTrans.gameObject.SetActive(hasReward);
			if (hasReward)
			{
				UITexture rewardTex = rewardTrans.GetSafeComponent<UITexture>();
				new TextureAssetCallBack(ref rewardTex, _status.reward[0].fileIconS);
			}
		}
		Transform moveBtn = transform.FindChild("BtnMove");
		if (moveBtn != null)
		{
			moveBtn.gameObject.SetActive(m_bingoCard != null && _status.SceneId != BingoCardData.SCENE_ID.NONE);
		}
	}

	public void OnClickMoveScene()
	{
		if (m_bingoCard != null && m_status != null)
		{
			m_bingoCard.SendMessage("OnPressMoveSceneButton", m_status.SceneId);
		}
	}
}
