// Stand-in for NGUI (Unity UI kit): grid and table place their active children when repositioned.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform t in NGUITools.ActiveChildren(transform))
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

// Rows of `columns` children (0: one row); each column as wide and each row as tall as its largest child's widgets,
// padding around each cell; children are placed with their bounds' top-left at their cell's.
public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = Vector2.zero;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> children = NGUITools.ActiveChildren(transform);
		int n = children.Count;
		int cols = columns > 0 ? Mathf.Min(columns, Mathf.Max(n, 1)) : Mathf.Max(n, 1);
		int rows = (n + cols - 1) / cols;
		Bounds[] b = new Bounds[n];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < n; i++)
		{
			b[i] = NGUITools.RelativeWidgetBounds(children[i], children[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b[i].size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b[i].size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < n; c++)
			{
				int i = r * cols + c;
				Transform t = children[i];
				t.localPosition = new Vector3(x + padding.x - b[i].min.x, -y - padding.y - b[i].max.y, t.localPosition.z);
				x += colWidth[c] + padding.x * 2f;
			}
			y += rowHeight[r] + padding.y * 2f;
		}
	}
}
