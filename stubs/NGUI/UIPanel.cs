// Stand-in for NGUI (Unity UI kit): UIPanel (alpha, depth, clip region as plain values), UIRoot, UIDrawCall.Clipping.
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	public OnClippingMoved onClipMove;
	[SerializeField] float mAlpha = 1f;
	public int depth;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector2 clipSoftness = new Vector2(4f, 4f);
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	// Centre (x, y) and size (z, w) of the clip region in the panel's space, offset included.
	internal Vector4 finalClipRegion
	{
		get { return new Vector4(baseClipRegion.x + mClipOffset.x, baseClipRegion.y + mClipOffset.y, baseClipRegion.z, baseClipRegion.w); }
	}

	public void SetRect(float x, float y, float width, float height)
	{
		baseClipRegion = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
	}

	public bool IsVisible(Vector3 worldPos)
	{
		if (clipping == UIDrawCall.Clipping.None) return true;
		Vector3 p = transform.InverseTransformPoint(worldPos);
		Vector4 r = finalClipRegion;
		return Mathf.Abs(p.x - r.x) <= r.z * 0.5f && Mathf.Abs(p.y - r.y) <= r.w * 0.5f;
	}

	// A widget is visible when its rect overlaps the clip region.
	public bool IsVisible(UIWidget w)
	{
		if (clipping == UIDrawCall.Clipping.None) return true;
		Vector4 r = finalClipRegion;
		Vector3[] c = w.localCorners;
		Vector3 a = transform.InverseTransformPoint(w.transform.TransformPoint(c[0]));
		Vector3 b = transform.InverseTransformPoint(w.transform.TransformPoint(c[2]));
		return Mathf.Min(a.x, b.x) <= r.x + r.z * 0.5f && Mathf.Max(a.x, b.x) >= r.x - r.z * 0.5f
			&& Mathf.Min(a.y, b.y) <= r.y + r.w * 0.5f && Mathf.Max(a.y, b.y) >= r.y - r.w * 0.5f;
	}

	// The offset that brings the content rect [min, max] inside the clip region (softness kept clear).
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 r = finalClipRegion;
		float hx = r.z * 0.5f, hy = r.w * 0.5f;
		if (clipping == UIDrawCall.Clipping.SoftClip) { hx -= clipSoftness.x; hy -= clipSoftness.y; }
		return new Vector3(Constrain(r.x - hx, r.x + hx, min.x, max.x), Constrain(r.y - hy, r.y + hy, min.y, max.y), 0f);
	}

	static float Constrain(float areaMin, float areaMax, float min, float max)
	{
		float over = (max - min) - (areaMax - areaMin);
		if (over > 0f) { areaMin -= over; areaMax += over; }
		float offset = 0f;
		if (min < areaMin) offset += areaMin - min;
		if (max > areaMax) offset -= max - areaMax;
		return offset;
	}

	public void Refresh() { }
}

public static class UIDrawCall
{
	public enum Clipping { None = 0, SoftClip = 3 }
}

public class UIRoot : MonoBehaviour { }
