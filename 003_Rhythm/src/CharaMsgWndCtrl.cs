using UnityEngine;

/// <summary>
/// キャラクターのメッセージウインドウ。Open でメッセージを１文字ずつ表示し、全部出ると表示完了コールバックを呼ぶ。
/// </summary>
public class CharaMsgWndCtrl : MonoBehaviour
{
	/// １秒に表示する文字数
	private const float CHAR_PER_SEC = 30f;

	/// 開いているか
	public bool isAct = false;

	private UILabel m_label;
	private string m_message = string.Empty;
	private float m_dispCount = 0f;
	private bool m_isDispFinished = true;
	private EventDelegate.Callback m_dispFinishCallback;

	private UILabel Label()
	{
		if (m_label == null)
		{
			m_label = GetComponentInChildren<UILabel>(true);
		}
		return m_label;
	}

	public void Open(string msg)
	{
		isAct = true;
		gameObject.SetActive(true);
		m_message = msg ?? string.Empty;
		m_dispCount = 0f;
		m_isDispFinished = false;
		SetText(string.Empty);
	}

	public void Close()
	{
		isAct = false;
		gameObject.SetActive(false);
	}

	public void SetDispFinishCallback(EventDelegate.Callback cb)
	{
		m_dispFinishCallback = cb;
	}

	public bool IsDispFinished()
	{
		return m_isDispFinished;
	}

	/// <summary>
	/// Shows the rest of the message at once; the finish callback runs as usual.
	/// </summary>
	public void SetDispAllMes()
	{
		m_dispCount = m_message.Length;
	}

	void Update()
	{
		if (m_isDispFinished)
		{
			return;
		}
		m_dispCount += CHAR_PER_SEC * Time.deltaTime;
		int count = Mathf.Min((int)m_dispCount, m_message.Length);
		SetText(m_message.Substring(0, count));
		if (count < m_message.Length)
		{
			return;
		}
		m_isDispFinished = true;
		if (m_dispFinishCallback != null)
		{
			m_dispFinishCallback();
		}
	}

	private void SetText(string text)
	{
		if (Label() != null)
		{
			Label().text = text;
		}
	}
}
