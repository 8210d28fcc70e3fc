using UnityEngine;

/// <summary>
/// メニュー画面の基底クラス。アルファのトゥイーンでのフェードイン／アウトを提供する。
/// </summary>
public class MenuBase : MonoBehaviour
{
	/// 決定処理中（画面切り替えの二重実行を防ぐ）
	protected bool m_isDecide = false;

	public bool IsDecide
	{
		get { return m_isDecide; }
		set { m_isDecide = value; }
	}

	/// <summary>
	/// Replaces the tween held in anim with a new one on the object, which starts playing at once.
	/// </summary>
	public void SetTweenAlpha(GameObject go, ref TweenAlpha anim, float from, float to, float duration, UITweener.Method method)
	{
		Base.SafeDestroy<TweenAlpha>(ref anim);
		anim = go.AddComponent<TweenAlpha>();
		anim.from = from;
		anim.to = to;
		anim.method = method;
		anim.duration = duration;
	}

	/// <summary>
	/// Shows the object and fades it in; the callback runs once when the fade ends.
	/// </summary>
	public void SetFadeIn(GameObject go, EventDelegate callback, float duration)
	{
		go.SetActive(true);
		SetFade(go, 0f, 1f, callback, duration);
	}

	/// <summary>
	/// Fades the object out; it stays active, hiding it is left to the callback.
	/// </summary>
	public void SetFadeOut(GameObject go, EventDelegate callback, float duration)
	{
		SetFade(go, 1f, 0f, callback, duration);
	}

	private void SetFade(GameObject go, float from, float to, EventDelegate callback, float duration)
	{
		TweenAlpha tween = UITweener.Begin<TweenAlpha>(go, duration);
		tween.from = from;
		tween.to = to;
		tween.onFinished.Clear();
		if (callback != null)
		{
			EventDelegate.Add(tween.onFinished, callback, true);
		}
	}
}
