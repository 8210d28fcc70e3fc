using UnityEngine;

/// <summary>
/// One tab of the gacha tab bar. Pressing it tells the tab root, which switches the shown gachas.
/// </summary>
public class GachaTabButton : MonoBehaviour
{
	public GachaData.TabType tabType;
	public UIButtonCustom buttonCustom;
	public UISprite tabTag;

	/// <summary>
	/// Indexed off, on, locked.
	/// </summary>
	private static readonly string[] bgSpriteName = new string[]
	{
		"cmn_tab_off", "cmn_tab_on", "cmn_tab_disenable",
	};

	private GameObject parentObject;

	public void Initialize(GachaData.TabType _tabType, GameObject _parent, bool _isSelected = false)
	{
		tabType = _tabType;
		parentObject = _parent;
		ChangeButtonSelected(_isSelected, false, true);
	}

	/// <summary>
	/// A selected or locked tab cannot be pressed.
	/// </summary>
	public void ChangeButtonSelected(bool _isSelected, bool _isLocked, bool _init = false)
	{
		if (buttonCustom != null)
		{
			buttonCustom.isEnabled = (!_isSelected) && (!_isLocked);
		}
		if (tabTag != null)
		{
			tabTag.spriteName = _isLocked ? bgSpriteName[2] : bgSpriteName[_isSelected ? 1 : 0];
		}
	}

	public void OnPressButton()
	{
		if (parentObject != null)
		{
			parentObject.SendMessage("OnPressTabButton", tabType);
		}
	}
}
