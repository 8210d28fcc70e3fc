using UnityEngine;

/// <summary>
/// Reward mark at the end of a bingo line. It shows whether the line is cleared and its reward
/// taken; pressing it hands the line to the card, which passes it up to the screen.
/// </summary>
public class BingoCardLineRewardButton : MonoBehaviour
{
	public BingoCardData.RewardBingoCardLine lineReward;

	private BingoCard m_bingoCard;

	public void Initialize(BingoCardData.RewardBingoCardLine _lineReward, BingoCard _bingoCard, BingoCardData _bingoCardData)
	{
		lineReward = _lineReward;
		m_bingoCard = _bingoCard;
		Transform clearMark = transform.FindChild("ClearMark");
		if (clearMark != null)
		{
			clearMark.gameObject.SetActive(_lineReward.is_clear == 1);
		}
		Transform getMark = transform.FindChild("GetMark");
		if (getMark != null)
		{
			getMark.gameObject.SetActive(_lineReward.is_receive == 1);
		}
	}

	public void OnPressButton()
	{
		if (m_bingoCard != null)
		{
			m_bingoCard.SendMessage("OnPressLineRewardButton", lineReward);
		}
	}
}
