using UnityEngine;

/// <summary>
/// ドラマ開放のダイアログ。開くとスケールのトゥイーンで現れ、決定で閉じた後に m_finishCallback を実行する。
/// </summary>
public class OpenStoryDialogController : MonoBehaviour
{
	private UILabel m_subTitleLabel;
	private TweenScale m_tweenScale;

	public EventDelegate m_finishCallback = new EventDelegate();

	void Awake()
	{
		m_subTitleLabel = transform.SafeFind("Dialog/LabelMsg").GetComponent<UILabel>();
		m_tweenScale = transform.SafeFind("Dialog").GetSafeComponent<TweenScale>();
		// Starts hidden, because Open shows the dialog only when activeSelf is false.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows "<kind>ドラマ【name】が開放されました！" for the story, or the text itself when
	/// isRawText is set.
	/// </summary>
	/// <param name="isPlaySe">確定演出の効果音を鳴らすか</param>
	public void OpenDialog(DramaData.STORY_TYPE type, string text, bool isPlaySe = false, bool isRawText = false)
	{
		if (!isRawText)
		{
			// Types other than LOVELY and MEMBER get no prefix and read "ドラマ【name】が開放されました！".
			string kind = (type == DramaData.STORY_TYPE.LOVELY) ? "恋愛" : (type == DramaData.STORY_TYPE.MEMBER) ? "メンバー" : string.Empty;
			text = kind + "ドラマ【" + text + "】が開放されました！";
		}
		Open(text);
		if (isPlaySe)
		{
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_37", false);
		}
	}

	public void OpenDialog(string text)
	{
		Open(text);
	}

	private void Open(string text)
	{
		// Ignored while already open.
		if (gameObject.activeSelf)
		{
			return;
		}
		m_subTitleLabel.text = text;
		// Drops a close callback left by an earlier decide, so opening cannot hide the dialog
		// straight away.
		m_tweenScale.onFinished.Clear();
		m_tweenScale.PlayForward();
		gameObject.SetActive(true);
	}

	public void OnClickBtnDecide()
	{
		// A one-shot callback, so it runs for this close only.
		EventDelegate.Add(m_tweenScale.onFinished, OnFinishedScale, true);
		m_tweenScale.PlayReverse();
	}

	public void OnFinishedScale()
	{
		m_tweenScale.enabled = false;
		gameObject.SetActive(false);
		if (m_finishCallback != null)
		{
			m_finishCallback.Execute();
		}
	}
}
