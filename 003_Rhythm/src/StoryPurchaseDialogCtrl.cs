/*
 * Shows a popup with a title and a message using a scale tween. Begin looks up the tween and both
 * labels on first use, fills in the text, activates the object and plays the tween forward. Either
 * button plays it in reverse, and OnFinishedScale deactivates the object once its scale is zero.
 */
using UnityEngine;

public class StoryPurchaseDialogCtrl : MonoBehaviour
{
	private TweenScale m_scale;
	private UILabel m_titleLabel;
	private UILabel m_msgLabel;

	public void Begin(string _title, string _message)
	{
		if (this.m_scale == null) this.m_scale = this.transform.GetSafeComponent<TweenScale>();
		if (this.m_titleLabel == null) this.m_titleLabel = this.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
		if (this.m_msgLabel == null) this.m_msgLabel = this.transform.SafeFind("MsgLabel").GetSafeComponent<UILabel>();

		this.m_titleLabel.text = _title;
		this.m_msgLabel.text = _message;

		this.gameObject.SetActive( true );
		this.m_scale.PlayForward();
	}

	public void OnFinishedScale()
	{
		if (this.transform.localScale == Vector3.zero)
		{
			this.gameObject.SetActive(false);
		}
	}

	public void OnClickDecide()
	{
		this.m_scale.PlayReverse();
	}

	public void OnClickCancel()
	{
		this.m_scale.PlayReverse();
	}
}
