using UnityEngine;

/// <summary>
/// アニメーションの終わりにコールバックを一度呼ぶ（アニメーションイベントの OnFinishedAnimation、
/// または付いている Animation の再生終了で）。
/// </summary>
public class AnimationFinishCallback : MonoBehaviour
{
	private EventDelegate.Callback m_callback;
	private bool m_isPlaying = false;

	public void SetCallback(EventDelegate.Callback cb)
	{
		m_callback = cb;
	}

	/// <summary>
	/// アニメーションイベントから呼ばれる
	/// </summary>
	public void OnFinishedAnimation()
	{
		EventDelegate.Callback cb = m_callback;
		// The callback is cleared before the call, so it runs once and may set a new one.
		m_callback = null;
		if (cb != null)
		{
			cb();
		}
	}

	void Update()
	{
		Animation anim = GetComponent<Animation>();
		if (anim == null)
		{
			return;
		}
		// This fires on the change from playing to stopped. An Animation that never plays never
		// fires.
		if (m_isPlaying && !anim.isPlaying)
		{
			OnFinishedAnimation();
		}
		m_isPlaying = anim.isPlaying;
	}
}
