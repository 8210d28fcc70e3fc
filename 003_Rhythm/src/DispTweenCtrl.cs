using UnityEngine;

/// <summary>
/// オブジェクトのトゥイーンを全て順再生して表示し、逆再生して隠す。
/// </summary>
public class DispTweenCtrl : MonoBehaviour
{
	public void Show()
	{
		// The object is activated first because tweens do not run on an inactive object.
		gameObject.SetActive(true);
		foreach (UITweener tween in GetComponents<UITweener>())
		{
			tween.PlayForward();
		}
	}

	public void Hide()
	{
		// The object stays active after the reverse play ends.
		foreach (UITweener tween in GetComponents<UITweener>())
		{
			tween.PlayReverse();
		}
	}
}
