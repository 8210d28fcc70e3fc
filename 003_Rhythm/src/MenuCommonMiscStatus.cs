using UnityEngine;

/// <summary>
/// デバッグ用のカード情報表示（子の UILabel に出す）。
/// </summary>
public class MenuCommonMiscStatus : MonoBehaviour
{
	public void SetData(CardData cardData)
	{
		// Includes inactive children, so the label is found even while hidden.
		UILabel label = GetComponentInChildren<UILabel>(true);
		if (label == null || cardData == null)
		{
			return;
		}
		label.text = string.Format("CARD:{0}\nLV:{1}", cardData.mstId, cardData.levelNum);
	}
}
