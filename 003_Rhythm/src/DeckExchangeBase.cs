using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Position change of a deck: the deck's frame in EXCHANGE mode, where a cast dropped on another
/// slot swaps with it. The decide button sends the new order.
/// </summary>
public class DeckExchangeBase : MonoBehaviour
{
	public CardMainController Controller;
	public CardDeckFrame DeckFrame;

	public void Init(int _deckIndex)
	{
		DeckFrame.SetCardMainController(Controller);
		DeckFrame.SetCardThumbnailInterface(null);
		DeckFrame.Init(Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex], CardDeckFrame.TYPE.EXCHANGE);
	}

	public void Reset()
	{
		DeckFrame.Reset();
	}

	/// <summary>
	/// Card data ids in slot order, leader first.
	/// </summary>
	public List<ulong> GetCardDataIdList()
	{
		return DeckFrame.GetCardDataIdList();
	}

	public void OnClickDecide()
	{
		Controller.Mode = CardMainController.MODE.DECK_POSITION_DECIDE;
	}
}
