using UnityEngine;

/// <summary>
/// Cast shot view: the card's character stands over the camera picture. SetCardData picks the card,
/// Open shows the view with its image, Close hides it.
/// </summary>
public class CardDispARBaseMain : MonoBehaviour
{
	private CardData m_cardData;

	public void SetCardData(CardData _data)
	{
		m_cardData = _data;
	}

	public void Open()
	{
		gameObject.SetActive(true);
		if (m_cardData != null)
		{
			UITexture charaTex = transform.SafeFind("CharaTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref charaTex, m_cardData.fileCutinByShowType);
		}
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
