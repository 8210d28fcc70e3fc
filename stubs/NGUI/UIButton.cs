// Stand-in for NGUI (Unity UI kit): buttons, listeners, toggles, inputs, popup lists and UICamera. A click is the
// OnClick message NGUI sends; the host or a test sends it (go.SendMessage("OnClick") or the public method).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled
	{
		get { Collider c = collider; return enabled && (c == null || c.enabled); }
		set { Collider c = collider; if (c != null) c.enabled = value; else enabled = value; }
	}

	public virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	public void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	public void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIEventTrigger : MonoBehaviour { }

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			mIsActive = value;
			UIToggle before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	public void OnClick() { if (enabled) value = !value; }
}

public class UIInput : MonoBehaviour
{
	UILabel mLabel;
	[SerializeField] string mValue = "";

	// The label the value shows on: the one set, else the input's child label, as NGUI's input finds it.
	public UILabel label
	{
		get { return mLabel != null ? mLabel : (mLabel = GetComponentInChildren<UILabel>()); }
		set { mLabel = value; }
	}

	// The label shows the value.
	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label != null) label.text = mValue;
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;
	public List<string> items = new List<string>();
	[SerializeField] string mSelected;

	public string value
	{
		get { return mSelected; }
		set { mSelected = value; }
	}
}

// Nothing is drawn, so nothing is hit: the touch and hover state stays as the host or a test sets it.
public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Touch, Controller }

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 totalDelta;
	}

	static readonly List<UICamera> list = new List<UICamera>();
	public static ControlScheme currentScheme = ControlScheme.Touch;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static GameObject hoveredObject;
	public static RaycastHit lastHit;

	void Awake() { list.Add(this); }
	void OnDestroy() { list.Remove(this); }

	public static bool Raycast(Vector3 inPos)
	{
		lastHit = new RaycastHit();
		return false;
	}

	public static UICamera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera c in list)
		{
			Camera cam = c.GetComponent<Camera>();
			if (cam != null && (cam.cullingMask & mask) != 0) return c;
		}
		return null;
	}
}
