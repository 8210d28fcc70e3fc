/*
 * Shows a chosen year and month for confirmation and records the answer in result. Begin fills the
 * label, resets result to NONE and plays the scale-in; the first OK or cancel press sets result,
 * attaches OnFinishedClose to the tween and reverses it. Further presses are ignored until Begin
 * runs again.
 */
using UnityEngine;
using ValraLix;

public class AgeCheckInfoDialogCtrl : MonoBehaviour
{
	#region RESULT
	public enum RESULT
	{
		NONE	= 0,
		OK		= 1,
		CANCEL	= 2,
	}
	#endregion

	#region variable
	public RESULT result;
	private TweenScale m_scale;
	#endregion

	#region property
	#endregion property


	#region public
	/// <summary>
	///  初期化
	/// </summary>
	public void Begin(int year_, int month_)
	{
		if(m_scale == null)
		{
			m_scale = Extensions.GetSafeComponent<TweenScale>(this.transform);
		}

		UILabel infoLabel = Extensions.GetSafeComponent<UILabel>(
			Extensions.SafeFind(this.transform, "MsgBg/InfoBack/InfoLabel"));
		// month_ is zero-based, so 0 is shown as month 1.
		infoLabel.text = year_.ToString() + "年　" + (month_ + 1).ToString() + "月";

		this.result = RESULT.NONE;
		this.gameObject.SetActive(true);


		// Removes the handler left from the previous close, so the end of the opening tween does
		// not hide the dialog.
		EventDelegate.Remove(m_scale.onFinished, OnFinishedClose);
		m_scale.PlayForward();
	}

	public void OnFinishedScale()
	{
	}

	public void OnClickDecide()
	{
		// A non-NONE result means a press already started closing; this blocks a second one.
		if(this.result != RESULT.NONE) return;

		this.result = RESULT.OK;

		EventDelegate.Add(m_scale.onFinished, OnFinishedClose);
		m_scale.PlayReverse();
	}

	public void OnClickCancel()
	{
		if(this.result != RESULT.NONE) return;

		this.result = RESULT.CANCEL;

		EventDelegate.Add(m_scale.onFinished, OnFinishedClose);
		m_scale.PlayReverse();
	}

	public void OnFinishedClose()
	{
		this.gameObject.SetActive(false);
	}
	#endregion
}
