using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays a mini drama one message at a time, then reports the end to the server and runs the
/// callback.
/// </summary>
public class MiniDramaBaseMain : MonoBehaviour {

	enum MINI_DRAMA_STEP {
		NO_MSG,
		SET_MSG,
		WAIT_MSG,
		FINISH_MSG,
		FINISH_DRAMA,
	};

	private	MiniDramaScriptWork	m_work;
	private	long				m_masterId;
	private	RequestCtrl			m_requestCtrl;
	private List<string>		m_messageList;
	private	EventDelegate		m_callback;
	private CommonDialogCtrl	m_skipDialog;
	private MINI_DRAMA_STEP		m_step;
	private bool				m_isSkip = false;

	public void Setting(long masterId_, List<string> messageList_, EventDelegate.Callback cb_ = null) { 
		m_isSkip = false;

		// Components are looked up once; later calls reuse them.
		if (m_work == null) {
			// メンバ確保
			m_work = transform.GetSafeComponent<MiniDramaScriptWork>();
			m_requestCtrl = transform.SafeFind("RequestCtrl").GetComponent<RequestCtrl>();
			m_skipDialog = transform.SafeFind("CoverPanel/SkipDialog").GetComponent<CommonDialogCtrl>();
		}
		
		// ミニドラマのマスターID
		m_masterId = masterId_;

		// ワーク初期化
		m_work.Setting();
		m_work.SetDispFinishCallback(OnFinishedMessage);

		// メッセージリストをコピー
		List<string> tempList = new List<string>();
		// Copies the list because messages are removed as they play, leaving the caller's list
		// untouched.
		foreach(var mes in messageList_)tempList.Add(mes);
		m_messageList = tempList;
		m_step = MINI_DRAMA_STEP.SET_MSG;

		// コールバック登録
		if (cb_ != null) {
			m_callback = new EventDelegate();
			// Stores the callback by target and method name, so the target must be a
			// MonoBehaviour.
			m_callback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
		}
	}

	// ドラマのメッセージ表示を終了するとき
	private void OnFinishedMessage() {
		m_step = MINI_DRAMA_STEP.FINISH_MSG;
	}

	// 次のメッセージを表示するのの調査
	private void SetNextMessage() {
		// 次に表示するメッセージがあるか
		m_messageList.RemoveAt(0);
		if (0 >= m_messageList.Count) {
			// ないのなら終わり
			m_step = MINI_DRAMA_STEP.FINISH_DRAMA;
		} else {
			m_step = MINI_DRAMA_STEP.SET_MSG;
		}
	}

	// ドラマ終了時の処理
	private void TermWork() {
		// Step goes to NO_MSG at once so the request is ordered only once.
		m_requestCtrl.OrderRequest(RequestFinishMiniDrama,OnFinishedRequestFinishMiniDrama);
		m_step = MINI_DRAMA_STEP.NO_MSG;
	}

	// ミニドラマの終了報告
	private void RequestFinishMiniDrama() {
		// スキップされたましでもちゃんと送るよ？
		if (m_masterId != 0) {
			// A master id of 0 sends no report, but the finish handler still runs.
			MonoSingleton<RequestManager>.GetInstance().RequestSdCommercialEnd(m_masterId, m_isSkip);
		}
	}

	// ミニドラマの終了報告の後始末
	private void OnFinishedRequestFinishMiniDrama() {
		// ワーク自体を削除
		m_work.Reset();

		// コールバックが登録されていたら実行
		if (m_callback != null) {
			m_callback.Execute();
		}
		
		// ワークを無効化
		m_work.enabled = false;
	}

	// メッセージスキップが押されたとき
	public void OnClickDramaSkip() {
		m_skipDialog.Open(null);
		// Pauses the work while the skip dialog is up; cancel re-enables it.
		m_work.enabled = false;
	}

	/// <summary>
	/// スキップが確定した時の動作を書く
	/// </summary>
	public void OnClickSkipDecide() {
		// 残りのテキストを一気に表示するリストに更新
		m_messageList.Clear();
		// Replaces the remaining lines with a lone fade-out so the scene ends in one step.
		m_messageList.Add("[fadeOut]");

		// 次のセリフへ移行
		m_work.Skip(m_messageList[0]);
		// Set to WAIT_MSG rather than SET_MSG because Skip already started this message.
		m_step = MINI_DRAMA_STEP.WAIT_MSG;

		m_isSkip = true;
	}
	/// <summary>
	/// スキップせずにスルー
	/// </summary>
	public void OnClickSkipCancel() {
		m_work.enabled = true;
	}

	void Update() {
		switch (m_step) {
		case MINI_DRAMA_STEP.NO_MSG:
			break;

		case MINI_DRAMA_STEP.SET_MSG:
			m_work.SetWork(m_messageList[0]);
			m_step = MINI_DRAMA_STEP.WAIT_MSG;
			break;

		case MINI_DRAMA_STEP.WAIT_MSG:
			break;

		case MINI_DRAMA_STEP.FINISH_MSG:
			SetNextMessage();
			break;

		case MINI_DRAMA_STEP.FINISH_DRAMA:
			TermWork();
			break;
		}
	}
}
