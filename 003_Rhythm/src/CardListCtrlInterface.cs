/*
 * Declares the callback a card list uses when a thumbnail is confirmed.
 */
using System.Collections.Generic;
using UnityEngine;

public interface CardListCtrlInterface
{
	void onPressEnterThumbnail(CardListCtrl.MODE _mode, List<CardData> _list);
}
