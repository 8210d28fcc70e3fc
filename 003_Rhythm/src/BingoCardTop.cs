using UnityEngine;

/// <summary>
/// List of the bingo cards on the bingo screen. A card's banner opens the card's information page.
/// </summary>
public class BingoCardTop : MonoBehaviour
{
	public BingoCardMainController m_Controller;

	public void OnPressBanner(BingoCardData _bingoCardData)
	{
		m_Controller.OpenEventNotification(_bingoCardData);
	}
}
