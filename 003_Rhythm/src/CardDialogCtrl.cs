using UnityEngine;

/// <summary>
/// カード画面のダイアログ。DialogCtrl に文字入力（InputText）と、閉じた後に一度だけ呼ぶコールバックを加える。
/// </summary>
public class CardDialogCtrl : DialogCtrl
{
	private EventDelegate.Callback m_afterCloseCallback;

	/// <summary>
	/// A message with an input box holding text, and decide / cancel buttons.
	/// </summary>
	public void OpenInputText(string title, string msg, string text)
	{
		Open(title, msg, true, true, false);
		SetActiveObject<UIInput>("InputText", true);
		UIInput input = GetInputTextUI();
		if (input != null)
		{
			input.value = text;
		}
	}

	public UIInput GetInputTextUI()
	{
		return AccessComponent<UIInput>("InputText");
	}

	public string GetInputText()
	{
		UIInput input = GetInputTextUI();
		return input == null ? string.Empty : input.value;
	}

	/// <summary>
	/// Runs once after the dialog has closed and its button callback has run.
	/// </summary>
	public void SetAfterCloseCallback(EventDelegate.Callback cb)
	{
		m_afterCloseCallback = cb;
	}

	protected override void Close(EventDelegate.Callback cb)
	{
		base.Close(cb);
		EventDelegate.Callback after = m_afterCloseCallback;
		m_afterCloseCallback = null;
		if (after != null)
		{
			after();
		}
	}
}
