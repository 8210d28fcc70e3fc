/*
 * Keeps a tab's selected flag and colours every child label, inactive ones included, with the
 * active or normal colour to match. Disable also turns the button off and deselects the tab.
 */
using UnityEngine;

/// <summary>
/// タブの選択状態。Switch で切り替え、ラベル（子の UILabel）の色を選択中／通常の色にする。
/// </summary>
public class TabSwitchAction : MonoBehaviour
{
	public Color activeLabelColor = Color.white;
	public Color normalLabelColor = Color.gray;

	private bool m_switchFlag = false;

	/// 選択中か
	public bool SwitchFlag
	{
		get { return m_switchFlag; }
	}

	public void Switch()
	{
		SetSwitch(!m_switchFlag);
	}

	public virtual void SwitchOn()
	{
		SetSwitch(true);
	}

	public void SwitchOff()
	{
		SetSwitch(false);
	}

	/// <summary>
	/// A disabled tab cannot be pressed and is not selected.
	/// </summary>
	public void Disable(bool isDisable)
	{
		UIButton button = GetComponent<UIButton>();
		if (button != null)
		{
			button.isEnabled = !isDisable;
		}
		if (isDisable)
		{
			SetSwitch(false);
		}
	}

	protected void SetSwitch(bool isOn)
	{
		m_switchFlag = isOn;
		// Passing true to GetComponentsInChildren also recolours hidden labels, so they show the
		// right colour once shown.
		foreach (UILabel label in GetComponentsInChildren<UILabel>(true))
		{
			label.color = isOn ? activeLabelColor : normalLabelColor;
		}
	}
}
