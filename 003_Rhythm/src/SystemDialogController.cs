using System.Collections;
using UnityEngine;

/// <summary>
/// 全画面の最前面に出すシステムダイアログ（通信エラー、メンテナンスなど）。シーンをまたいで一つだけ存在する。
/// ボタンを押すとダイアログを閉じてから、そのボタンのコールバックを呼ぶ
/// </summary>
public class SystemDialogController : MonoBehaviour
{
	public delegate void CallBack();

	/// <summary>
	/// Created on the first GetInstance and kept across scene loads, so there is only ever one
	/// dialog.
	/// </summary>
	private static SystemDialogController instance;

	public string title = string.Empty;
	public string message = string.Empty;
	public string[] btnName = new string[2];
	private CallBack[] mBtnCallBack = new CallBack[2];
	private bool mIsActive = false;

	public static SystemDialogController GetInstance()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("SystemDialogController");
			Dorbetor.Scene.DontDestroyOnLoad(go);
			instance = go.AddComponent<SystemDialogController>();
		}
		return instance;
	}

	public void Open(string _title, string _msg)
	{
		title = _title;
		message = _msg;
		// Open clears the buttons. SetBtn must follow every Open, or no button shows and the user
		// cannot close the dialog.
		btnName = new string[2];
		mBtnCallBack = new CallBack[2];
		mIsActive = true;
		Debug.Log("SystemDialog: " + _title + " / " + _msg);
	}

	public void SetBtn(string _btn1Name, CallBack _btn1CallBack, string _btn2Name = null, CallBack _btn2CallBack = null)
	{
		btnName[0] = _btn1Name;
		btnName[1] = _btn2Name;
		mBtnCallBack[0] = _btn1CallBack;
		mBtnCallBack[1] = _btn2CallBack;
		Debug.Log("SystemDialog: [" + _btn1Name + "]" + (_btn2Name != null ? " [" + _btn2Name + "]" : ""));
	}

	/// <summary>
	/// ボタンで閉じたダイアログを、同じ内容でもう一度開く
	/// </summary>
	public void ReOpen()
	{
		mIsActive = true;
	}

	/// <summary>
	/// コールバックを呼ばずに閉じる
	/// </summary>
	public void CancelClose()
	{
		mIsActive = false;
	}

	public bool IsActiveDialog()
	{
		return mIsActive;
	}

	/// <summary>
	/// This waits until the dialog is closed. If it is already closed, the coroutine ends at once.
	/// </summary>
	public Coroutine WaitForActive(MonoBehaviour mb)
	{
		return mb.StartCoroutine(WaitClose());
	}

	private IEnumerator WaitClose()
	{
		while (mIsActive)
		{
			yield return null;
		}
	}

	/// <summary>
	/// 表示：タイトル、本文、ボタン。押されたボタンは OnClickBtn へ
	/// </summary>
	private void OnGUI()
	{
		if (!mIsActive)
		{
			return;
		}
		GUI.Label(new Rect(0f, 0f, 480f, 40f), title);
		GUI.Label(new Rect(0f, 40f, 480f, 120f), message);
		for (int i = 0; i < btnName.Length; i++)
		{
			if (btnName[i] != null && GUI.Button(new Rect(i * 240f, 160f, 240f, 40f), btnName[i]))
			{
				OnClickBtn(i);
				// At most one button is handled per OnGUI pass.
				break;
			}
		}
	}

	/// <summary>
	/// ボタン（0: 一つ目, 1: 二つ目）が押された
	/// </summary>
	public void OnClickBtn(int index)
	{
		// index must be 0 or 1. A slot with no name ignores the click.
		if (!mIsActive || btnName[index] == null)
		{
			return;
		}
		// The flag is cleared before the callback, so a callback that calls Open or ReOpen leaves
		// the dialog open.
		mIsActive = false;
		if (mBtnCallBack[index] != null)
		{
			mBtnCallBack[index]();
		}
	}
}
