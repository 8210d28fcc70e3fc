/*
 * Shows a title and message in a popup that grows with a TweenScale. Begin fills the labels,
 * activates the object and plays the tween forward. Either button plays it back, and
 * OnFinishedScale hides the object once its scale reaches zero. Begin must run before any click,
 * because it caches the tween.
 */
using UnityEngine;

public class ShopInfoDialogCtrl : MonoBehaviour {

	private TweenScale m_scale	= null;
	private UILabel m_titleLabel	= null;
	private UILabel m_msgLabel		= null;

	public void Begin( string title_, string message_ )
	{
		if( m_scale == null ) {
			m_scale = transform.GetSafeComponent<TweenScale>();
		}

		if( m_titleLabel == null ) {
			m_titleLabel = transform.SafeFind( "TitleLabel" ).GetSafeComponent<UILabel>();
		}

		if( m_msgLabel == null ) {
			m_msgLabel = transform.SafeFind( "MsgLabel" ).GetSafeComponent<UILabel>();
		}

		m_titleLabel.text = title_;
		m_msgLabel.text = message_;

		gameObject.SetActive( true );
		m_scale.PlayForward();
	}

	public void OnFinishedScale()
	{
		if( transform.localScale == Vector3.zero )
		{
			gameObject.SetActive( false );
		}
	}

	public void OnClickDecide()
	{
		m_scale.PlayReverse();
	}

	public void OnClickCancel()
	{
		m_scale.PlayReverse();
	}
}
