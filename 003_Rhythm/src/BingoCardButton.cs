using UnityEngine;

/// <summary>
/// One cell of a bingo card. Pressing it shows the cell in the card's detail panel; a cleared
/// cell shows its clear mark.
/// </summary>
public class BingoCardButton : MonoBehaviour
{
	/// <summary>
	/// Values of BingoCardStatus.button_type.
	/// </summary>
	public enum ButtonType
	{
		Title,
		Mission,
		AllComplete,
	}

	public enum InfoState
	{
		NotClear,
		Clear,
	}

	public BingoCardData.BingoCardStatus bingoCardStatus;

	private BingoCard m_bingoCard;

	public void Initialize(BingoCardData.BingoCardStatus _status, BingoCard _bingoCard, BingoCardData _bingoCardData)
	{
		m_bingoCard = _bingoCard;
		ChangeInfoState(_status);
	}

	public void ChangeInfoState(BingoCardData.BingoCardStatus _status)
	{
		bingoCardStatus = _status;
		Transform label = transform.FindChild("Label");
		if (label != null)
		{
			label.GetSafeComponent<UILabel>().text = _status.title;
		}
		Transform clearMark = transform.FindChild("ClearMark");
		if (clearMark != null)
		{
			clearMark.gameObject.SetActive(_status.InfoState == InfoState.Clear);
		}
	}

	public void OnPressButton()
	{
		if (m_bingoCard != null)
		{
			m_bingoCard.SendMessage("OnPressBingoCardButton", bingoCardStatus);
		}
	}
}
