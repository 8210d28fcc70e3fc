/*
 * Moves this transform by how far a held tap travels each frame. Screen points are converted to
 * world space through the UI camera, movement is limited to the enabled axes, and the result is
 * clamped. Reset tweens the transform back to defaultPosition.
 */
using UnityEngine;

public class TransformDragCtrl : MonoBehaviour {

	public			Camera		uiCam;
	public			Vector3		defaultPosition;

	public			bool		horizontal;
	public			bool		vertical;

	public			Rect		clip;

	private			bool		m_isDrag;
	private			Vector3		m_addVector;

	private void Start() {
		if(this.uiCam == null) {
			this.uiCam = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
		}
	}

	public void Reset() {
		TweenPosition tween = this.transform.GetSafeComponent<TweenPosition>();
		if(tween == null) {
			tween = this.transform.gameObject.AddComponent<TweenPosition>();
		}

		tween.from = this.transform.localPosition;
		tween.to   = this.defaultPosition;
		tween.PlayForward();
	}

	public void InputClear() {
		this.m_isDrag = false;
	}

	private void Update() {
		if(!Singleton<DorviTra>.GetInstance().IsTap()) {
			return;
		}

		if(Singleton<DorviTra>.GetInstance().IsTapTrigger()) {
			return;
		}

		Vector2 oldPos = this.uiCam.ScreenToWorldPoint(Singleton<DorviTra>.GetInstance().GetPrevTapPoint());
		Vector2 newPos = this.uiCam.ScreenToWorldPoint(Singleton<DorviTra>.GetInstance().GetTapPoint());

		Vector2 addVec = newPos - oldPos;

		// Scales the world-space delta by half the shorter screen side, which is 540 on a
		// 1920x1080 screen. The integer division drops the half for odd sizes.
		if(Screen.width > Screen.height) {
			addVec *= Screen.height / 2;
		} else {
			addVec *= Screen.width / 2;
		}

		if(!this.horizontal) {
			addVec.x = 0;
		}

		if(!this.vertical) {
			addVec.y = 0;
		}

		if(addVec.sqrMagnitude < 1.0f) {
			return;
		}


		Vector3 pos = this.transform.localPosition + new Vector3(addVec.x, addVec.y, 0.0f);
		// clip.x and clip.width act as the minimum and maximum x, and clip.y and clip.height as
		// the minimum and maximum y.
		pos.x = Mathf.Clamp(pos.x, this.clip.x, this.clip.width);
		pos.y = Mathf.Clamp(pos.y, this.clip.y, this.clip.height);

		this.transform.localPosition = pos;
	}
}
