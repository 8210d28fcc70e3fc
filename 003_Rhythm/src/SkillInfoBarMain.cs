using UnityEngine;

/// <summary>
/// Bar in the layout header that shows the skill bonus of the current layout; it is hidden while
/// there is no message.
/// </summary>
public class SkillInfoBarMain : MonoBehaviour
{
	public void SetMessage(string _message)
	{
		bool hasMessage = !string.IsNullOrEmpty(_message);
		UILabel label = transform.SafeFind("Label").GetSafeComponent<UILabel>();
		label.text = hasMessage ? _message : string.Empty;
		label.gameObject.SetActive(hasMessage);
	}
}
