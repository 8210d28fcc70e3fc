using UnityEngine;

/// <summary>
/// Speech balloon that grows with its text: the balloon sprite on this object is kept as wide as
/// the label plus a margin.
/// </summary>
public class VariableBalloon : MonoBehaviour
{
	private const int MARGIN = 40;

	public UILabel m_label;

	private void LateUpdate()
	{
		UISprite balloon = GetComponent<UISprite>();
		if (balloon != null && m_label != null)
		{
			balloon.width = m_label.width + MARGIN;
		}
	}
}
