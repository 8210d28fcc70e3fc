using UnityEngine;

/// <summary>
/// Frame filter laid over the home screen while a mini drama plays. Show fades it in and Hide fades
/// it out with the TweenAlpha on this object; each calls its callback once the fade has ended. End
/// takes the filter away.
/// </summary>
public class FrameFillterCtrl : MonoBehaviour
{
	private TweenAlpha m_tweenAlpha;

	private TweenAlpha GetTween()
	{
		if (m_tweenAlpha == null)
		{
			m_tweenAlpha = transform.GetSafeComponent<TweenAlpha>();
		}
		return m_tweenAlpha;
	}

	public void Show(EventDelegate.Callback _callback)
	{
		gameObject.SetActive(true);
		Play(true, _callback);
	}

	public void Hide(EventDelegate.Callback _callback)
	{
		Play(false, _callback);
	}

	public void End()
	{
		GetTween().onFinished.Clear();
		gameObject.SetActive(false);
	}

	private void Play(bool _forward, EventDelegate.Callback _callback)
	{
		TweenAlpha tween = GetTween();
		tween.onFinished.Clear();
		if (_callback != null)
		{
			EventDelegate.Add(tween.onFinished, _callback, true);
		}
		tween.Play(_forward);
	}
}
