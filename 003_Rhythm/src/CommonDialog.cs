/*
 * Runs a shared modal dialog with title, message, OK and cancel buttons, plus an optional guard
 * mask and loading indicator. Awake caches the child parts and hides the dialog. Callers set
 * callbacks, then call OpenMessage, which shows it and plays the scale tween. Decide only runs the
 * positive callback, while cancel runs the close callback and then closes. SetLoadingMode locks
 * the buttons and shows a loading state, which the next OpenMessage undoes.
 */
using UnityEngine;

public class CommonDialog : MonoBehaviour
{
	UISprite		m_sprite;
	EventDelegate 	m_positiveCallback;
	EventDelegate 	m_closeCallback;
	Transform		m_btnDecide;
	Transform		m_btnCancel;
	Transform		m_btnCloseBtn;
	UILabel			m_labelTitle;
	UILabel			m_labelMsg;
	TweenScale		m_scale;
	Transform		m_guardMask;
	Transform		m_labelOk;
	Transform		m_labelCancel;
	Transform		commonLoading;

	void Awake()
	{
		m_sprite				= GetComponent<UISprite>();
		m_btnDecide				= this.transform.SafeFind("BtnDecide");
		m_btnCancel				= this.transform.SafeFind("BtnCancel");
		m_btnCloseBtn			= this.transform.SafeFind("CloseBtn");
		commonLoading			= this.transform.SafeFind("CommonLoading");
		m_labelTitle			= this.transform.SafeFind("LabelTitle").GetComponent<UILabel>();
		m_labelMsg				= this.transform.SafeFind("LabelMsg").GetComponent<UILabel>();
		m_scale					= GetComponent<TweenScale>();
		m_positiveCallback		= null;
		m_guardMask				= this.transform.Find("DialogGuardMask");
		
		this.gameObject.SetActive(false);
		
		if(m_guardMask != null)
		{
			m_guardMask.gameObject.SetActive(false);
		}
		
		m_labelOk				= Utility.FindChild(m_btnDecide, "ButtonLabel");
		m_labelCancel			= Utility.FindChild(m_btnCancel, "ButtonLabel");
	}

	/// <summary>
	/// Stores the callback as an EventDelegate built from its target, cast to MonoBehaviour, and
	/// the method name rather than the delegate itself.
	/// </summary>
	public void SetPositiveCallback(EventDelegate.Callback positiveCallback_)
	{
		m_positiveCallback = new EventDelegate();
		m_positiveCallback.Set(positiveCallback_.Target as MonoBehaviour, positiveCallback_.Method.Name);
	}

	public void SetCloseBtnVisiable(bool isVisiable)
	{
		m_btnCloseBtn.gameObject.SetActive(isVisiable);
	}

	public void SetCloseCallback(EventDelegate.Callback closeCallback_)
	{
		m_closeCallback = new EventDelegate();
		m_closeCallback.Set(closeCallback_.Target as MonoBehaviour, closeCallback_.Method.Name);
	}

	public bool OpenMessage(string title_, string msg_, string btnCancel = "キャンセル", string btnOk = "ＯＫ")
	{
		// Colliders, labels and pivots are reset even when the dialog is already open, undoing any
		// earlier SetLoadingMode.
		m_btnCloseBtn.GetComponent<BoxCollider>().enabled	= true;
		m_btnCancel.GetComponent<BoxCollider>().enabled	= true;
		m_btnDecide.GetComponent<BoxCollider>().enabled	= true;

		if(commonLoading != null)
		{
			commonLoading.gameObject.SetActive(false);
		}

		m_labelOk.GetComponent<UILabel>().text = btnOk;
		m_labelOk.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;
		m_labelCancel.GetComponent<UILabel>().text = btnCancel;
		m_labelCancel.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;

		// An open dialog keeps its title and message, and false tells the caller this call did not
		// open it.
		if (this.gameObject.activeSelf)
		{
			return false;
		}		
		
		this.gameObject.SetActive(true);
		
		if(m_guardMask != null)
		{
			m_guardMask.gameObject.SetActive(true);
		}

		m_labelTitle.text					= title_;
		m_labelMsg.text						= msg_;
		this.m_scale.PlayForward();
		
		return true;
	}

	public void OnClickBtnDecide()
	{
		// Decide does not close the dialog; the positive callback must do that if needed.
		if (m_positiveCallback != null)
		{
			m_positiveCallback.Execute();
		}
	}
	
	public void CloseDiaog()
	{
		m_scale.PlayReverse();

		if(m_guardMask != null)
		{
			m_guardMask.gameObject.SetActive(false);
		}

		this.gameObject.SetActive(false);
	}
	
	public void OnClickBtnCancel()
	{
		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02", false);

		// コールバック実行.
		if(m_closeCallback != null)
		{
			// The close callback runs before the dialog is hidden.
			m_closeCallback.Execute();
		}

		CloseDiaog();
	}

	public void DisableAllButtons()
	{
		m_btnCloseBtn.GetComponent<BoxCollider>().enabled = false;
		m_btnCancel.GetComponent<BoxCollider>().enabled = false;
		m_btnDecide.GetComponent<BoxCollider>().enabled = false;
	}

	public void SetOkBtnText(string str)
	{
		m_labelOk.GetComponent<UILabel>().text = str;
	}

	public void SetLoadingMode()
	{
		DisableAllButtons();

		m_labelOk.GetComponent<UILabel>().text = "Loading";
		// Right pivot moves the "Loading" text aside for the loading indicator shown below.
		m_labelOk.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Right;

		if(commonLoading != null)
		{
			commonLoading.gameObject.SetActive(true);
		}
	}
}
