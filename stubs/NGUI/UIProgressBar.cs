// Stand-in for NGUI (Unity UI kit): progress bar, slider and scroll bar keep their value and fire onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public Transform thumb;
	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;

	public UIWidget foregroundWidget
	{
		get { return mFG; }
		set { mFG = value; }
	}

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			UIProgressBar before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	// No screen here: a drag moves the value by its distance over the bar's length (left to right).
	protected void OnDragBackground(GameObject go, Vector2 delta) { DragBy(delta); }
	protected void OnDragForeground(GameObject go, Vector2 delta) { DragBy(delta); }

	void DragBy(Vector2 delta)
	{
		UIWidget w = mBG != null ? mBG : mFG;
		if (w != null && w.width > 0) value += delta.x / w.width;
	}

	protected void Start() { OnStart(); }
	protected virtual void OnStart() { }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar
{
	public float barSize = 1f;
}
