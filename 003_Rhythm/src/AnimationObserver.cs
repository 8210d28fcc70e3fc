/*
 * Plays a named clip on the sibling Animation and keeps a callback that FunctionByEditor invokes
 * with that Animation; PlaySE plays a common sound effect cue unless m_muteSE is set.
 */
using System;
using UnityEngine;

public class AnimationObserver : MonoBehaviour
{
	public delegate void Predicate(Animation anm);

	public Animation m_animation;

	public bool m_muteSE = false;

	private Predicate m_predicate;

	void Awake()
	{
		m_animation = GetComponent<Animation>();
	}

	public void PlayAnimation(string name, Predicate p)
	{
		// Only one callback is held, so a later PlayAnimation replaces the earlier one.
		m_predicate = p;
		m_animation.Play(name);
	}
			
	public void FunctionByEditor()
	{
		if (m_predicate != null)
		{
			m_predicate(m_animation);
		}
	}

	public void PlaySE(string cueName)
	{
		if (!m_muteSE)
		{
			AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, cueName, false);
		}
	}
}
