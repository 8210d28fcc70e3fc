/*
 * Runs a one-screen tutorial overlay. Setting fades the panel in. When the fade ends, a character
 * message and an arrow appear, and the overlay waits for a tap. The tap fades the panel out. At
 * the end of that fade, RequestManager is asked to update tutorial step MINI018 and onFinished
 * runs. m_mode starts at FADE_IN and moves to FADE_OUT after the fade-in and to FINISH on the
 * first tap, so OnTap acts just once and only after the fade-in.
 */
using UnityEngine;

public class FooterTutorialMain : MonoBehaviour
{
	private enum MODE
	{
		FADE_IN,
		START,
		MUSICAL,
		FADE_OUT,
		FINISH
	}

	public EventDelegate onFinished;

	private FooterTutorialMain.MODE m_mode;

	private TweenAlpha m_tweenAlpha;

	private UILabel m_message;

	private Transform m_allow;

	private TweenPosition m_darkBaseTp;

	public void Setting()
	{
		base.transform.SafeFind("UIPanel/SDCharaPanel/SDChara").GetSafeComponent<IdolCtrl>().ChangeIdolModel(1, false, string.Empty);
		m_message = base.transform.SafeFind("UIPanel/SDCharaPanel/Comment/Board/Message").GetSafeComponent<UILabel>();
		m_allow = base.transform.SafeFind("UIPanel/AllowBase");
		m_allow.gameObject.SetActive(false);
		m_darkBaseTp = base.transform.SafeFind("UIPanel/DarkSprBase").GetSafeComponent<TweenPosition>();
		base.gameObject.SetActive(true);
		m_tweenAlpha = base.transform.SafeFind("UIPanel").GetSafeComponent<TweenAlpha>();
		m_tweenAlpha.from = 0f;
		m_tweenAlpha.to = 1f;
		// EventDelegate.Set replaces any callbacks already on the tween.
		EventDelegate.Set(m_tweenAlpha.onFinished, new EventDelegate.Callback(OnFinishedStartAlpha));
		m_tweenAlpha.PlayForward();
	}

	public void OnFinishedStartAlpha()
	{
		// Clearing the callback keeps it from firing again when the same tween later runs the
		// fade-out.
		m_tweenAlpha.onFinished.Clear();
		m_darkBaseTp.PlayForward();
		m_message.text = "[000000]準備は整った？\n早速[FF0000]ミュージカル[000000]に行こうよ！";
		base.transform.SafeFind("UIPanel/SDCharaPanel/Comment").gameObject.SetActive(true);
		m_allow.gameObject.SetActive(true);
		m_allow.localPosition = new Vector3(0f, -115f, 0f);
		m_mode = FooterTutorialMain.MODE.FADE_OUT;
	}

	public void OnTap()
	{
		switch (m_mode)
		{
		case FooterTutorialMain.MODE.START:
			break;
		case FooterTutorialMain.MODE.FADE_OUT:
			// The same tween is reused for the fade-out by swapping from and to; ResetToBeginning
			// makes it start from full opacity.
			m_tweenAlpha.from = 1f;
			m_tweenAlpha.to = 0f;
			m_tweenAlpha.ResetToBeginning();
			EventDelegate.Set(m_tweenAlpha.onFinished, new EventDelegate.Callback(OnFinishedEndAlpha));
			m_tweenAlpha.PlayForward();
			m_mode = FooterTutorialMain.MODE.FINISH;
			break;
		}
	}

	public void OnFinishedEndAlpha()
	{
		m_tweenAlpha.onFinished.Clear();
		MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMini(PlayerData.TutorialMiniID.MINI018, false, true, false);
		// onFinished has to be assigned by the caller before the fade-out ends.
		onFinished.Execute();
	}
}
