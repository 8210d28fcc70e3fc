using UnityEngine;

/// <summary>
/// 同じ親の下で１つだけ選ばれるタブ。選ぶと兄弟のタブは選択を外れる。無効にしたタブは押せない。
/// </summary>
public class TabSwitchActionCmn : TabSwitchAction
{
	public override void SwitchOn()
	{
		// This searches the whole subtree, including inactive tabs. The parent check then keeps
		// only direct siblings.
		foreach (TabSwitchActionCmn tab in transform.parent.GetComponentsInChildren<TabSwitchActionCmn>(true))
		{
			if (tab != this && tab.transform.parent == transform.parent)
			{
				tab.SetSwitch(false);
			}
		}
		SetSwitch(true);
	}

	public void DisableOn()
	{
		Disable(true);
	}

	public void DisableOff()
	{
		Disable(false);
	}

	public void SetLabelText(string text)
	{
		UILabel label = GetComponentInChildren<UILabel>(true);
		if (label != null)
		{
			label.text = text;
		}
	}

	void OnClick()
	{
		UIButton button = GetComponent<UIButton>();
		// A tab with no UIButton can always be selected.
		if (button == null || button.isEnabled)
		{
			SwitchOn();
		}
	}
}
