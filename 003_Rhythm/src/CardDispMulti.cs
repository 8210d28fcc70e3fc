using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View of a combined card: the pictures of every card of its combine group side by side, in the
/// children Card_0, Card_1, ... (one per card of the group). Tapping the view closes it.
/// </summary>
public class CardDispMulti : MonoBehaviour
{
	private CardData m_cardData;

	public void SetCardData(CardData _data)
	{
		m_cardData = _data;
	}

	public void OpenView()
	{
		List<int> cardIdList = Singleton<MasterStatus>.GetInstance().GetCardCombineGroupCardIdList(m_cardData.GetCombineGroupMstId());
		gameObject.SetActive(true);
		for (int i = 0; cardIdList != null && i < cardIdList.Count; i++)
		{
			UITexture tex = transform.SafeFind("Card_" + i).GetSafeComponent<UITexture>();
			CardData card = Singleton<UserStatus>.GetInstance().GetCloneCardPictorial(cardIdList[i]);
			new TextureAssetCallBack(ref tex, card.fileIconL);
		}
	}

	public void OnClickClose()
	{
		gameObject.SetActive(false);
	}
}
