/*
 * Detail popup: Open stores title and message and activates it; OnEnable writes them and scales
 * in; either button scales out, and the object deactivates once its scale reaches zero.
 */
using UnityEngine;

public class DetailPanelMain : MonoBehaviour {

	TweenScale m_tweenScale;

	UILabel m_titleLabel;
	UILabel m_msgLabel;
	string titleText;
	string msgText;

	void Awake(){
		m_tweenScale = transform.GetSafeComponent<TweenScale>();
		m_titleLabel = transform.SafeFind("LabelTitle").GetSafeComponent<UILabel>();
		m_msgLabel = transform.SafeFind("LabelMsg").GetSafeComponent<UILabel>();
	}

	public void Open(string title_ , string message_){
		titleText = title_;
		msgText = message_;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Text is applied here, so Open must store it before activating the object.
	/// </summary>
	void OnEnable(){
		m_tweenScale.PlayForward();
		m_titleLabel.text = titleText;
		m_msgLabel.text	= msgText;
	}

	public void OnClickClose(){
		m_tweenScale.PlayReverse();
	}
	
	public void OnClickPositive(){
		m_tweenScale.PlayReverse();
	}

	public void OnFinishedTweenScale(){
		// Only the reverse tween ends at zero scale, so finishing the scale-in leaves the panel
		// active.
		if(transform.localScale == Vector3.zero){
			gameObject.SetActive(false);
		}
	}

}
