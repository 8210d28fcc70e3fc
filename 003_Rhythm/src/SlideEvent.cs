/*
 * Fires onSlide once per press when a drag's total horizontal movement exceeds 80 units in either
 * direction; the next press re-arms it.
 */
using System.Collections.Generic;
using UnityEngine;
public class SlideEvent : MonoBehaviour
{
	private bool m_dragFlag;

	public List<EventDelegate> onSlide = new List<EventDelegate>();

	private void OnPress(bool isPressed)
	{
		this.m_dragFlag = false;
	}

	private void OnDrag()
	{
		if (!this.m_dragFlag)
		{
			float d = 80f;
			float num = Mathf.Abs(UICamera.currentTouch.totalDelta.x);
			if (num > d)
			{
				EventDelegate.Execute(this.onSlide);
				this.m_dragFlag = true;
			}
		}
	}
}
