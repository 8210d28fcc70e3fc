using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows every drawn card at once: card i goes to the child Card_i, whose child New is shown for a
/// card that is new to the user.
/// </summary>
public class GachaShowResultAll : MonoBehaviour
{
	public void Init(List<GachaCardEffectData> _cardEffectData)
	{
		List<CardData> cards = new List<CardData>();
		List<bool> isNew = new List<bool>();
		foreach (GachaCardEffectData data in _cardEffectData)
		{
			cards.Add(data.card);
			isNew.Add(data.isNew);
		}
		SetCards(cards, isNew);
	}

	/// <summary>
	/// A card counts as new when its box is in _newBox.
	/// </summary>
	public void Init(List<OrderData.GachaResultData.GetBox> _getBox, List<OrderData.GachaResultData.GetBox> _newBox)
	{
		List<CardData> cards = new List<CardData>();
		List<bool> isNew = new List<bool>();
		foreach (OrderData.GachaResultData.GetBox box in _getBox)
		{
			cards.Add(box.card);
			isNew.Add(_newBox != null && _newBox.Contains(box));
		}
		SetCards(cards, isNew);
	}

	private void SetCards(List<CardData> _cards, List<bool> _isNew)
	{
		for (int i = 0; i < _cards.Count; i++)
		{
			Transform slot = transform.SafeFind("Card_" + i);
			slot.gameObject.SetActive(_cards[i] != null);
			if (_cards[i] == null)
			{
				continue;
			}
			UITexture tex = slot.GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref tex, _cards[i].fileIconM);
			Transform newMark = slot.FindChild("New");
			if (newMark != null)
			{
				newMark.gameObject.SetActive(_isNew[i]);
			}
		}
	}
}
