// Stand-in for NGUI (Unity UI kit): scroll view, drag-scroll, spring panel, centre-on-child and wrap content.
// Scrolling moves the panel's transform and shifts its clip offset back by the same amount, as NGUI does. While it is
// pressed, the pointer's moves drag it (UICamera's part); let go, it stops where the finger left it (no momentum) or
// where its spring ends, and then calls onStoppedMoving.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public delegate void OnDragNotification();

	// A scroll view whose axis nothing sets (a blank one of an unwritten scene) moves along both.
	public Movement movement = Movement.Unrestricted;
	public bool restrictWithinPanel = true;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public UIProgressBar verticalScrollBar;
	public Vector3 currentMomentum = Vector3.zero;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;
	public OnDragNotification onStoppedMoving;
	Bounds mBounds;
	bool mCalculatedBounds;
	bool mPressed;
	bool mDragStarted;
	bool mIgnoreCallbacks;
	bool mShouldMove;
	Vector3 mLastPos;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool isPressed { get { return mPressed; } }
	public bool isDragging { get { return mPressed && mDragStarted; } }

	public Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mBounds = NGUITools.RelativeWidgetBounds(transform, transform);
			}
			return mBounds;
		}
	}

	public bool shouldMoveVertically
	{
		get
		{
			if (movement == Movement.Horizontal) return false;
			UIPanel p = panel;
			float size = p.finalClipRegion.w;
			if (p.clipping == UIDrawCall.Clipping.SoftClip) size -= p.clipSoftness.y * 2f;
			return bounds.size.y > size;
		}
	}

	void Start()
	{
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
	}

	void OnScrollBar()
	{
		if (mIgnoreCallbacks) return;
		mIgnoreCallbacks = true;
		SetDragAmount(0f, verticalScrollBar.value);
		mIgnoreCallbacks = false;
	}

	void LateUpdate()
	{
		if (mPressed)
		{
			Vector3 pos = Input.mousePosition;
			if (pos != mLastPos) Drag(pos - mLastPos);
			mLastPos = pos;
			return;
		}
		if (!mShouldMove) return;
		foreach (SpringPanel sp in GetComponents<SpringPanel>()) if (sp.enabled) return;
		mShouldMove = false;
		if (onStoppedMoving != null) onStoppedMoving();
	}

	public void InvalidateBounds() { mCalculatedBounds = false; }

	// The vertical bar shows where the clip region stands within the content (0 top .. 1 bottom).
	public void UpdateScrollbars()
	{
		InvalidateBounds();
		if (verticalScrollBar == null || mIgnoreCallbacks) return;
		Bounds b = bounds;
		Vector4 r = panel.finalClipRegion;
		float range = b.size.y - r.w;
		mIgnoreCallbacks = true;
		verticalScrollBar.value = range > 0f ? (b.max.y - (r.y + r.w * 0.5f)) / range : 0f;
		mIgnoreCallbacks = false;
	}

	// Puts the content's contentPivot corner on the same corner of the clip region.
	public void ResetPosition()
	{
		InvalidateBounds();
		int p = (int)contentPivot;
		SetDragAmount((p % 3) * 0.5f, (p / 3) * 0.5f);
	}

	// x: 0 content's left edge on the region's left .. 1 right on right; y: 0 top on top .. 1 bottom on bottom.
	void SetDragAmount(float x, float y)
	{
		UIPanel p = panel;
		Bounds b = bounds;
		Vector4 r = p.finalClipRegion;
		float hx = r.z * 0.5f, hy = r.w * 0.5f;
		if (p.clipping == UIDrawCall.Clipping.SoftClip) { hx -= p.clipSoftness.x; hy -= p.clipSoftness.y; }
		float cx = Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
		float cy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);
		if (movement == Movement.Vertical) cx = r.x;
		if (movement == Movement.Horizontal) cy = r.y;
		MoveRelative(new Vector3(r.x - cx, r.y - cy, 0f));
	}

	internal void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
		UpdateScrollbars();
	}

	// Drags come from UIDragScrollView; the content follows the finger along the allowed axes.
	internal void Drag(Vector2 delta)
	{
		if (!mPressed) return;
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null) onDragStarted();
		}
		Vector3 move = new Vector3(movement == Movement.Vertical ? 0f : delta.x, movement == Movement.Horizontal ? 0f : delta.y, 0f);
		MoveRelative(move);
	}

	// Letting go: the content springs back inside the panel if it was dragged out.
	public void Press(bool pressed)
	{
		mPressed = pressed;
		if (pressed) { mDragStarted = false; mShouldMove = true; mLastPos = Input.mousePosition; return; }
		if (restrictWithinPanel)
		{
			Bounds b = bounds;
			Vector3 offset = panel.CalculateConstrainOffset(b.min, b.max);
			if (movement == Movement.Horizontal) offset.y = 0f;
			if (movement == Movement.Vertical) offset.x = 0f;
			if (offset.sqrMagnitude > 0.1f) SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
		}
		if (mDragStarted && onDragFinished != null) onDragFinished();
		mDragStarted = false;
	}
}

// Forwards the press and drag messages NGUI sends to it to its scroll view.
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnPress(bool pressed) { if (scrollView != null && enabled) scrollView.Press(pressed); }
	void OnDrag(Vector2 delta) { if (scrollView != null && enabled) scrollView.Drag(delta); }
}

// Moves a panel towards target, shifting its clip offset back, then calls onFinished once.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
		bool done = false;
		if ((after - target).sqrMagnitude < 0.01f) { after = target; enabled = false; done = true; }
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = new Vector2(panel.clipOffset.x - (after.x - before.x), panel.clipOffset.y - (after.y - before.y));
		UIScrollView sv = GetComponent<UIScrollView>();
		if (sv != null) sv.UpdateScrollbars();
		if (done && onFinished != null) onFinished();
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

// Springs the scroll view so that the child nearest the clip region's centre sits in the centre.
public class UICenterOnChild : MonoBehaviour
{
	void OnEnable() { Recenter(); }

	public void Recenter()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		UIPanel panel = sv != null ? sv.panel : null;
		if (panel == null) return;
		Vector4 r = panel.finalClipRegion;
		Transform pt = panel.transform;
		Vector3 center = pt.TransformPoint(new Vector3(r.x, r.y, 0f));
		Transform closest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < best) { best = d; closest = t; }
		}
		if (closest == null) return;
		Vector3 offset = pt.InverseTransformPoint(closest.position) - pt.InverseTransformPoint(center);
		if (sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		if (sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		offset.z = 0f;
		SpringPanel.Begin(panel.gameObject, pt.localPosition - offset, 8f);
	}
}

// Keeps a row of children in a loop: a child that leaves the region on one side moves to the other, and
// onInitializeItem is told its new place (realIndex: position / itemSize).
public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public OnInitializeItem onInitializeItem;
	readonly List<Transform> mChildren = new List<Transform>();
	UIScrollView mScroll;
	bool mHorizontal = true;

	void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		if (mScroll != null) mScroll.panel.onClipMove = OnMove;
	}

	void OnMove(UIPanel panel) { WrapContent(); }

	public void SortBasedOnScrollMovement()
	{
		mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScroll != null) mHorizontal = mScroll.movement != UIScrollView.Movement.Vertical;
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeInHierarchy) mChildren.Add(t);
		}
		if (mHorizontal) mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	public void WrapContent()
	{
		if (mScroll == null || mChildren.Count == 0) return;
		UIPanel panel = mScroll.panel;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector4 r = panel.finalClipRegion;
		Vector3 center = transform.InverseTransformPoint(panel.transform.TransformPoint(new Vector3(r.x, r.y, 0f)));
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform t = mChildren[i];
			Vector3 pos = t.localPosition;
			float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
			float shift = distance < -extents ? extents * 2f : distance > extents ? -extents * 2f : 0f;
			if (shift != 0f)
			{
				if (mHorizontal) pos.x += shift; else pos.y += shift;
				t.localPosition = pos;
				UpdateItem(t, i);
			}
		}
	}

	void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		Vector3 pos = item.localPosition;
		onInitializeItem(item.gameObject, index, Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize));
	}
}
