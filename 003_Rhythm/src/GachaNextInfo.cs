using UnityEngine;

/// <summary>
/// "Draw again" panel of the gacha result: the button of the draw just played, set up from the
/// gacha's button data. Pressing it reaches the result screen through the button's parent.
/// </summary>
public class GachaNextInfo : MonoBehaviour
{
	public GachaButton gachaButton;

	private GachaData.GachaButtonData m_buttonData;

	public void Initialize(GachaData _gachaData, int _buttonID, GameObject _parent)
	{
		m_buttonData = _gachaData.GetButtonData(_buttonID);
		if (m_buttonData != null)
		{
			gachaButton.Initialize(_gachaData.GetButtonType(_buttonID), m_buttonData, _parent);
		}
	}

	public void ChangeDisp(bool _isDisp)
	{
		gameObject.SetActive(_isDisp && m_buttonData != null);
	}

	/// <summary>
	/// Redraws the button's item counts, which change after a purchase in the shop.
	/// </summary>
	public void ResetItemInfo()
	{
		if (m_buttonData != null)
		{
			gachaButton.ChangeText(m_buttonData);
			gachaButton.ResetButtonCustom();
		}
	}
}
