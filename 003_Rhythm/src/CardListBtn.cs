using UnityEngine;

/// <summary>
/// Decide button of a card list mode. INACTIVE greys the button out so it cannot be pressed.
/// </summary>
public class CardListBtn : MonoBehaviour
{
	public enum MODE
	{
		ACTIVE,
		INACTIVE,
	}

	public void SetMode(MODE _mode)
	{
		UIButtonCustom button = GetComponent<UIButtonCustom>();
		if (button != null)
		{
			button.isEnabled = (_mode == MODE.ACTIVE);
		}
	}
}
