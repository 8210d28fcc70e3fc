using UnityEngine;
using UniRx;

/// <summary>
/// 汎用ダイアログ（DialogPanel/InfoDialogBase をスケールのトゥイーンで開閉する）。
/// ボタンは OnClickBtn を呼び、押されたボタン名を覚えて閉じる。
/// 閉じ終わると Open のコールバックを呼び、OnClose にボタン名を流す。
/// </summary>
public class CommonDialogCtrl : MonoBehaviour
{
	private TweenScale m_dialogScale = null;
	private EventDelegate.Callback m_closeCallback = null;
	private string m_clickBtnName = string.Empty;
	private Subject<string> m_onClose = new Subject<string>();

	/// 閉じた時に押されたボタン名（ボタン以外で閉じた時は空）
	public IObservable<string> OnClose
	{
		get { return m_onClose; }
	}

	private TweenScale DialogScale()
	{
		if (m_dialogScale == null)
		{
			Transform dialogBase = transform.Find("DialogPanel/InfoDialogBase");
			m_dialogScale = dialogBase == null ? null : dialogBase.GetComponent<TweenScale>();
		}
		return m_dialogScale;
	}

	public void Open(EventDelegate.Callback cb_ = null)
	{
		m_closeCallback = cb_;
		m_clickBtnName = string.Empty;
		gameObject.SetActive(true);
		if (DialogScale() != null)
		{
			DialogScale().PlayForward();
		}
	}

	/// <summary>
	/// For the dialog's buttons: remembers which one was pressed and closes.
	/// </summary>
	public void OnClickBtn()
	{
		m_clickBtnName = UIButtonCustom.current != null ? UIButtonCustom.current.name : string.Empty;
		Close();
	}

	/// <summary>
	/// Plays the open tween backwards and finishes the close when it ends; without a tween the
	/// dialog closes at once.
	/// </summary>
	public void Close()
	{
		if (DialogScale() == null || !gameObject.activeInHierarchy)
		{
			OnCloseDialog();
			return;
		}
		EventDelegate.Add(DialogScale().onFinished, OnCloseDialog, true);
		DialogScale().PlayReverse();
	}

	public string GetClickBtnName()
	{
		return m_clickBtnName;
	}

	/// <summary>
	/// Hides the dialog, then runs the Open callback (once) and tells OnClose.
	/// </summary>
	protected void OnCloseDialog()
	{
		gameObject.SetActive(false);
		EventDelegate.Callback callback = m_closeCallback;
		m_closeCallback = null;
		if (callback != null)
		{
			callback();
		}
		m_onClose.OnNext(m_clickBtnName);
	}
}
