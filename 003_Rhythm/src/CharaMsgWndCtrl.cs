using UnityEngine;

/// <summary>
/// キャラクターのメッセージウインドウ。Open でメッセージのスクリプト([br] 色 [wait:フレーム] [chara:ID] [face:表情])を
/// MessageScriptCtrl で１文字ずつ表示し、全部出ると表示完了コールバックを呼ぶ。
/// </summary>
public class CharaMsgWndCtrl : MonoBehaviour
{
	/// １文字の表示時間(秒)
	private const float CHAR_TIME = 1f / 30f;

	/// 開いているか
	public bool isAct = false;

	private MessageScriptCtrl m_msgCtrl;
	private bool m_isDispFinished = true;
	private EventDelegate.Callback m_dispFinishCallback;

	private MessageScriptCtrl MsgCtrl()
	{
		if (m_msgCtrl == null)
		{
			m_msgCtrl = new MessageScriptCtrl();
			m_msgCtrl.SetTargetLabel(GetComponentInChildren<UILabel>(true) ?? GetComponent<UILabel>());
			m_msgCtrl.SetDispTime(CHAR_TIME);
			MiniDramaScriptWork.SetTextScript(m_msgCtrl);
			// The speaker and face name the picture beside the window, which is the scene's: the text goes on.
			m_msgCtrl.SetScriptWork("chara", values => false);
			m_msgCtrl.SetScriptWork("face", values => false);
			m_msgCtrl.SetFinishCallback(OnFinishedMessage);
		}
		return m_msgCtrl;
	}

	public void Open(string msg)
	{
		isAct = true;
		gameObject.SetActive(true);
		m_isDispFinished = false;
		MsgCtrl().GetTargetLabel().text = string.Empty;
		m_msgCtrl.SetWait(0f);
		m_msgCtrl.SetMessage(msg ?? string.Empty);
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
	/// Shows the rest of the message at once, its waits skipped; the finish callback runs as usual.
	/// </summary>
	public void SetDispAllMes()
	{
		m_msgCtrl.SetDispTime(-1f);
		while (!m_isDispFinished)
		{
			m_msgCtrl.SetWait(0f);
			m_msgCtrl.UpdateMessageScript();
		}
		m_msgCtrl.SetDispTime(CHAR_TIME);
	}

	void Update()
	{
		if (!m_isDispFinished)
		{
			m_msgCtrl.UpdateMessageScript();
		}
	}

	private void OnFinishedMessage()
	{
		m_isDispFinished = true;
		if (m_dispFinishCallback != null)
		{
			m_dispFinishCallback();
		}
	}
}
