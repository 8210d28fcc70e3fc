using UnityEngine;

/// <summary>
/// アルバム画面の本体。ドラマ再生中はカード詳細を隠す
/// </summary>
public class AlbumBaseMain : MonoBehaviour
{
	public GameObject m_cardDetailDisp;

	/// <summary>
	/// Only the card detail is hidden or shown. m_cardDetailDisp must be assigned in the inspector.
	/// </summary>
	public void SetCardDetailDispActive(bool isActive)
	{
		m_cardDetailDisp.SetActive(isActive);
	}
}
