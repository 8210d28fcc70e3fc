/*
 * A sliding tray of at most three buttons. Setting hides the buttons from the previous call,
 * places the new ones at fixed slots with their colliders off, and sets the tween end point from
 * the button count. OnClickOpen switches between open and closed: it turns the colliders on or
 * off, flips and shifts the arrow, and plays the position tween. Clicks made while the tween is
 * running are ignored.
 */
using UnityEngine;

public class MenuSlideCaseCtrl : MonoBehaviour {
	// 配置データ
	private Vector3[] initPosition = {
		new Vector3(134.0f + 9.0f, 0.0f, 0.0f),
		new Vector3(81.0f + 9.0f, 0.0f, 0.0f),
		new Vector3(27.0f + 9.0f, 0.0f, 0.0f),
	};

	/// <summary>
	/// Chosen by button count: with 2 buttons the tween ends at toPosition[1] = (255, 1, 0), so
	/// more buttons slide the tray further.
	/// </summary>
	private Vector3[] toPosition = {
		new Vector3(189.0f + 9.0f, 1.0f, 0.0f),
		new Vector3(246.0f + 9.0f, 1.0f, 0.0f),
		new Vector3(303.0f + 9.0f, 1.0f, 0.0f),
	};

	public GameObject[] buttonList;

	// コントロール用
	private UISprite m_arrowSpr;
	private BoxCollider[] m_colliderList;
	private TweenPosition m_tweenPosition;
	private bool m_isOpen;

	public void Awake() {
		Setting(buttonList);
	}

	public void Setting(params GameObject[] buttonList_) {
		if (buttonList_ == null) {
			this.gameObject.SetActive(false);
			return;
		}
		
		if (m_arrowSpr == null) {
			m_arrowSpr = this.transform.SafeFind("ArrowSpr").GetSafeComponent<UISprite>();	
		}
		
		// 一旦ボタンを全部消す
		for (int i = 0; i < buttonList.Length; i++) {
			buttonList[i].gameObject.SetActive(false);
		}

		this.buttonList = buttonList_;
		if (buttonList.Length == 0) {
			this.gameObject.SetActive(false);
			return;
		}
		this.gameObject.SetActive(true);

		// With four or more buttons this logs an error and returns with the object active, but
		// without positions, colliders or a tween set up.
		if (buttonList.Length >= 4) {
			Debug.LogError("slide case button limit = 3");
			return;
		}

		m_colliderList = new BoxCollider[buttonList.Length];
		for (int i = 0; i < buttonList.Length; i++) {
			buttonList[i].transform.localPosition = initPosition[i];
			buttonList[i].SetActive(true);

			m_colliderList[i] = buttonList[i].GetComponent<BoxCollider>();
			m_colliderList[i].enabled = false;
		}

		m_tweenPosition = this.transform.GetSafeComponent<TweenPosition>();
		m_tweenPosition.ResetToBeginning();
		m_tweenPosition.to = toPosition[buttonList.Length - 1];
		// Puts the tray at the tween's start so that it begins closed.
		this.transform.localPosition = m_tweenPosition.from;

		m_arrowSpr.flip		 = UIBasicSprite.Flip.Nothing;
		m_arrowSpr.transform.localPosition = new Vector3(191, 0, 0);
		m_isOpen = false;
	}

	public void OnClickOpen() {
		// Ignoring clicks during a tween keeps m_isOpen and the arrow offset matched to the
		// tween's direction.
		if (m_tweenPosition.enabled)return;

		// 開閉決定
		m_isOpen = !m_isOpen;

		if (m_isOpen) {
			Open();
		} else {
			Close();
		}
	}

	private void Open() {
		for (int i = 0; i < buttonList.Length; i++) {
			m_colliderList[i].enabled = true;
		}

		m_arrowSpr.flip = UIBasicSprite.Flip.Horizontally;
		// Open moves the arrow by -4 and Close by +4, so each pair cancels out. Setting puts it
		// back at x = 191.
		m_arrowSpr.transform.localPosition += new Vector3(-4, 0, 0);
		m_tweenPosition.PlayForward();
	}

	private void Close() {
		for (int i = 0; i < buttonList.Length; i++) {
			m_colliderList[i].enabled = false;
		}

		m_arrowSpr.flip		 = UIBasicSprite.Flip.Nothing;
		m_arrowSpr.transform.localPosition += new Vector3(4, 0, 0);
		m_tweenPosition.PlayReverse();
	}

}
