using UnityEngine;

/// <summary>
/// 通信の発行と完了待ち。OrderRequest でリクエストを発行し、通信が全て終わると完了コールバックを呼ぶ。
/// 通信中だけ有効（enabled）になり、通信中表示（シーンの通信中レイヤー）を出せる。
/// </summary>
public class RequestCtrl : MonoBehaviour
{
	private EventDelegate.Callback m_finishedCallback = null;
	private bool m_isRequesting = false;

	void Awake()
	{
		if (!m_isRequesting)
		{
			enabled = false;
		}
	}

	/// <param name="request">リクエストを発行する処理（すぐに呼ぶ）</param>
	/// <param name="finished">通信が終わった時の処理</param>
	/// <param name="isDispConnecting">通信中表示を出すか</param>
	public void OrderRequest(EventDelegate.Callback request, EventDelegate.Callback finished, bool isDispConnecting = true)
	{
		m_finishedCallback = finished;
		m_isRequesting = true;
		enabled = true;
		DispConnecting(isDispConnecting);
		if (request != null)
		{
			request();
		}
	}

	void Update()
	{
		if (!m_isRequesting || MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
		{
			return;
		}
		m_isRequesting = false;
		enabled = false;
		DispConnecting(false);
		EventDelegate.Callback cb = m_finishedCallback;
		m_finishedCallback = null;
		if (cb != null)
		{
			cb();
		}
	}

	// The connecting display is the scene's (SceneCtrlBase's connecting layer); the objects below this one are the
	// part's own content.
	private void DispConnecting(bool isDisp)
	{
		SceneCtrlBase scene = Object.FindObjectOfType(typeof(SceneCtrlBase)) as SceneCtrlBase;
		if (scene != null)
		{
			scene.SetConnectingLayer(isDisp);
		}
	}
}
