using UnityEngine;

/// <summary>
/// 画面を覆うフェードフィルター。In で覆いを消し（透明へ）、Out で覆う（不透明へ）。
/// 終わるとコールバックを一度呼ぶ。フィルターの表示／非表示の切り替えは呼び出し側が行う。
/// </summary>
public class FadeCtrl : MonoBehaviour
{
	/// フェードの時間（秒）
	private const float FADE_TIME = 0.5f;

	/// <param name="delay">開始までの待ち時間（秒）</param>
	public void In(EventDelegate.Callback cb = null, float delay = 0f)
	{
		Begin(1f, 0f, cb, delay);
	}

	/// <param name="delay">開始までの待ち時間（秒）</param>
	public void Out(EventDelegate.Callback cb = null, float delay = 0f)
	{
		Begin(0f, 1f, cb, delay);
	}

	private void Begin(float from, float to, EventDelegate.Callback cb, float delay)
	{
		TweenAlpha tween = UITweener.Begin<TweenAlpha>(gameObject, FADE_TIME);
		tween.from = from;
		tween.to = to;
		tween.delay = delay;
		// A callback is heard once, at the end of the fade that is running then: a fade begun over another keeps the
		// earlier one's callback (the cast-select tutorial's scene base fades in with its callback, then its controller without).
		if (cb != null)
		{
			EventDelegate.Add(tween.onFinished, cb, true);
		}
	}
}
