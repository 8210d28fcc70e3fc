using UnityEngine;

/// <summary>
/// メニュー部品の表示・非表示。アニメ有りはオブジェクトのトゥイーンを再生し、隠す時は逆再生の後に非アクティブにする。
/// アニメ無しはすぐに切り替える。
/// </summary>
public class MenuDispCtrl : MonoBehaviour
{
	public void Show(bool isAnim = true)
	{
		gameObject.SetActive(true);
		foreach (UITweener tween in GetComponents<UITweener>())
		{
			// Drops the deactivate callback a pending Hide left, so it cannot hide the object
			// after this Show.
			tween.onFinished.Clear();
			if (isAnim)
			{
				tween.PlayForward();
			}
			else
			{
				tween.tweenFactor = 1f;
				tween.Sample(1f, true);
			}
		}
	}

	public void Hide(bool isAnim = true)
	{
		UITweener[] tweens = GetComponents<UITweener>();
		if (!isAnim || tweens.Length == 0)
		{
			gameObject.SetActive(false);
			return;
		}
		foreach (UITweener tween in tweens)
		{
			tween.onFinished.Clear();
		}
		// Only the first tween deactivates the object, and the callback is removed after it runs
		// once.
		EventDelegate.Add(tweens[0].onFinished, () => gameObject.SetActive(false), true);
		foreach (UITweener tween in tweens)
		{
			tween.PlayReverse();
		}
	}
}
