using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ミニドラマ1メッセージ分のスクリプト表示。メッセージを出し終えたら表示終了コールバックを呼ぶ
/// 使えるスクリプト : [br] [black]などの色 [wait:フレーム] [chara:キャラID] [face:表情] [fadeOut]
/// </summary>
public class MiniDramaScriptWork : MonoBehaviour
{
	public UILabel m_label;
	public IdolCtrl m_idol;

	private MessageScriptCtrl m_msgCtrl;

	private static readonly Dictionary<string, string> s_colorCode = new Dictionary<string, string> {
		{ "white", "[FFFFFF]" }, { "black", "[343434]" }, { "gray", "[969696]" }, { "red", "[FA5064]" },
		{ "green", "[14C800]" }, { "blue", "[00AFFF]" }, { "yellow", "[EBEB00]" },
	};

	public void Setting()
	{
		enabled = true;
		// Handlers are registered only once; later calls just re-enable Update.
		if (m_msgCtrl != null)
		{
			return;
		}
		m_msgCtrl = new MessageScriptCtrl();
		m_msgCtrl.SetTargetLabel(m_label);
		SetTextScript(m_msgCtrl);
		// The first argument must be numeric, since it is cast to int as the character ID.
		m_msgCtrl.SetScriptWork("chara", values => { m_idol.ChangeIdolModel((int)values[0], false, string.Empty); return false; });
		m_msgCtrl.SetScriptWork("face", values => { m_idol.ChangeFace((IdolCtrl.FACE_TYPE)(int)values[0]); return false; });
		// Half-second fade to transparent; SetWork puts alpha back to 1 for the next message.
		m_msgCtrl.SetScriptWork("fadeOut", values => {
			TweenAlpha tw = UITweener.Begin<TweenAlpha>(m_label.gameObject, 0.5f);
			tw.from = 1f;
			tw.to = 0f;
			return false;
		});
	}

	// 文字のスクリプト [br] [black]などの色 [wait:フレーム] (CharaMsgWndCtrl も使う)
	public static void SetTextScript(MessageScriptCtrl msgCtrl)
	{
		msgCtrl.SetScriptWork("br", values => { msgCtrl.AddDispMessage("\n"); return false; });
		foreach (KeyValuePair<string, string> color in s_colorCode)
		{
			// Each handler captures its own code string.
			string code = color.Value;
			msgCtrl.SetScriptWork(color.Key, values => { msgCtrl.AddDispMessage(code); return false; });
		}
		// The argument is in frames at 60 per second, so [wait:30] waits 0.5 s.
		msgCtrl.SetScriptWork("wait", values => { msgCtrl.SetWait((int)values[0] / 60f); return true; });
	}

	public void SetDispFinishCallback(EventDelegate.Callback cb)
	{
		// Setting must have run first, because m_msgCtrl is null until then.
		m_msgCtrl.SetFinishCallback(cb);
	}

	public void SetWork(string message)
	{
		m_label.alpha = 1f;
		m_msgCtrl.SetMessage(message);
	}

	// 残りを打ち切って message を出す
	public void Skip(string message)
	{
		enabled = true;
		// A zero wait, so the replacement message is not held up.
		m_msgCtrl.SetWait(0f);
		m_msgCtrl.SetMessage(message);
	}

	public void Reset()
	{
		m_label.text = string.Empty;
	}

	private void Update()
	{
		m_msgCtrl.UpdateMessageScript();
	}
}
