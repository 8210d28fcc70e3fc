using UnityEngine;

/// <summary>
/// メッセージウインドウ。SetShow でメッセージ（MessageStr）を１文字ずつ表示する。
/// </summary>
public class MsgWindowCtrl : MonoBehaviour
{
	/// １秒に表示する文字数
	private const float CHAR_PER_SEC = 30f;

	private UILabel m_label;
	private string m_message = string.Empty;
	/// <summary>
	/// Fractional count of characters shown, so slow frames still advance smoothly.
	/// </summary>
	private float m_dispCount = 0f;

	private UILabel Label()
	{
		if (m_label == null)
		{
			m_label = transform.SafeFind("MessageStr").GetSafeComponent<UILabel>();
		}
		return m_label;
	}

	public void SetShow(string text)
	{
		gameObject.SetActive(true);
		m_message = text ?? string.Empty;
		m_dispCount = 0f;
		Label().text = string.Empty;
	}

	public void SetHide()
	{
		gameObject.SetActive(false);
	}

	public bool IsTextFinish()
	{
		return m_dispCount >= m_message.Length;
	}

	public void SetDispAllMes()
	{
		m_dispCount = m_message.Length;
		Label().text = m_message;
	}

	void Update()
	{
		if (IsTextFinish())
		{
			return;
		}
		// At 60 fps each frame adds 0.5, so a new character appears every second frame.
		m_dispCount += CHAR_PER_SEC * Time.deltaTime;
		// Min keeps the last frame within the message length.
		Label().text = m_message.Substring(0, Mathf.Min((int)m_dispCount, m_message.Length));
	}
}
