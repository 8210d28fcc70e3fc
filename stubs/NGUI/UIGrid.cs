// Stand-in for NGUI (Unity UI kit): grid and table place their active children in a row when repositioned.
using UnityEngine;

// Repositions on start, and in the next update after repositionNow is set.
public abstract class UIChildLayout : MonoBehaviour
{
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public abstract void Reposition();
}

public class UIGrid : UIChildLayout
{
	public float cellWidth = 200f;

	public override void Reposition()
	{
		int x = 0;
		foreach (Transform t in NGUITools.ActiveChildren(transform))
			t.localPosition = new Vector3(cellWidth * x++, 0f, t.localPosition.z);
	}
}

// Each child as wide as its widgets' bounds, placed with its bounds' top-left at its cell's.
public class UITable : UIChildLayout
{
	public override void Reposition()
	{
		float x = 0f;
		foreach (Transform t in NGUITools.ActiveChildren(transform))
		{
			Bounds b = NGUITools.RelativeWidgetBounds(t, t);
			t.localPosition = new Vector3(x - b.min.x, -b.max.y, t.localPosition.z);
			x += b.size.x;
		}
	}
}
