using UnityEngine;

/// <summary>
/// Stamp effect: Begin rewinds every tween on the stamp and plays it forward after the delay. The
/// tweens run only while the object is active, so a stamp begun while hidden plays once shown. The
/// callback runs once, when the first tween has finished.
/// </summary>
public class MarkEffectCtrl : MonoBehaviour
{
	public void Begin(EventDelegate.Callback _callback = null, float _delay = 0f)
	{
		UITweener[] tweens = GetComponentsInChildren<UITweener>(true);
		for (int i = 0; i < tweens.Length; i++)
		{
			tweens[i].ResetToBeginning();
			tweens[i].delay += _delay;
			tweens[i].PlayForward();
		}
		if (_callback == null)
		{
			return;
		}
		if (tweens.Length > 0)
		{
			EventDelegate.Add(tweens[0].onFinished, _callback, true);
		}
		else
		{
			_callback();
		}
	}
}
