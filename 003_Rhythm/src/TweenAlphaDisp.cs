using UnityEngine;

/// <summary>
/// 表示・非表示をアルファのトゥイーンで行う（from が隠れた値、to が表示の値）。
/// Show / Hide はトゥイーンの終わりにコールバックを一度呼ぶ。
/// </summary>
public class TweenAlphaDisp : TweenAlpha
{
	public void Show(EventDelegate.Callback cb = null)
	{
		Disp(true, cb);
	}

	public void Hide(EventDelegate.Callback cb = null)
	{
		Disp(false, cb);
	}

	/// <summary>
	/// Shows at once, with no tween.
	/// </summary>
	public void On()
	{
		tweenFactor = 1f;
		value = to;
		gameObject.SetActive(true);
	}

	private void Disp(bool isDisp, EventDelegate.Callback cb)
	{
		gameObject.SetActive(true);
		onFinished.Clear();
		if (cb != null)
		{
			EventDelegate.Add(onFinished, cb, true);
		}
		Play(isDisp);
	}
}
