/*
 * Fades the object in and out with one alpha tween. Show activates it and plays the tween in
 * reverse. Hide plays the tween forward and deactivates the object when it ends.
 */
using UnityEngine;

public class HumanMain : MonoBehaviour
{
	private UIWidget m_widget;

	private TweenAlpha m_tweenAlpha;

	private void Awake()
	{
		m_tweenAlpha = base.GetComponent<TweenAlpha>();
	}

	public void Show()
	{
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
			m_tweenAlpha.PlayReverse();
		}
	}

	public void Hide()
	{
		if (base.gameObject.activeSelf)
		{
			// The callback is added on each hide and removed when it fires, so a later Show does
			// not deactivate the object.
			EventDelegate.Add(m_tweenAlpha.onFinished, OnAlphaFinish);
			m_tweenAlpha.PlayForward();
		}
	}

	public void OnAlphaFinish()
	{
		EventDelegate.Remove(m_tweenAlpha.onFinished, OnAlphaFinish);
		base.gameObject.SetActive(false);
	}
}
