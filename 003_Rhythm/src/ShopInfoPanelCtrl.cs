using UnityEngine;

/// <summary>
/// Message panel of the shop dialogs: Begin shows the title and message and scales the panel in;
/// decide or cancel scales it out, and the callback runs once it has closed.
/// </summary>
public class ShopInfoPanelCtrl : MonoBehaviour
{
	private TweenScale m_scale;
	private UILabel m_titleLabel;
	private UILabel m_msgLabel;
	private EventDelegate.Callback m_closeCallback;

	public void Begin(string _title, string _message, EventDelegate.Callback _callback)
	{
		if (m_scale == null)
		{
			m_scale = transform.GetSafeComponent<TweenScale>();
			EventDelegate.Add(m_scale.onFinished, OnFinishedScale);
		}
		if (m_titleLabel == null)
		{
			m_titleLabel = transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
		}
		if (m_msgLabel == null)
		{
			m_msgLabel = transform.SafeFind("MsgLabel").GetSafeComponent<UILabel>();
		}
		m_titleLabel.text = _title;
		m_msgLabel.text = _message;
		m_closeCallback = _callback;
		gameObject.SetActive(true);
		m_scale.PlayForward();
	}

	public void OnFinishedScale()
	{
		// Only the end of the closing tween, at scale zero, counts as closed.
		if (transform.localScale != Vector3.zero)
		{
			return;
		}
		gameObject.SetActive(false);
		if (m_closeCallback != null)
		{
			EventDelegate.Callback callback = m_closeCallback;
			m_closeCallback = null;
			callback();
		}
	}

	public void OnClickDecide()
	{
		m_scale.PlayReverse();
	}

	public void OnClickCancel()
	{
		m_scale.PlayReverse();
	}
}
