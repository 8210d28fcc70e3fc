/*
 * Shows the player's emotional-point total in a label and, when the stored total rises, counts the
 * shown number up over many frames while a color tween, a position tween and a looping sound run.
 * Awake seeds the shown value from the player state and, when a revol card is set, turns on the
 * talk-point gauge and sizes it from that card. Update compares the shown value with the stored
 * one every frame and either advances it through UpdateEpDisp or resets the label, tweens and
 * sound. RenewDispTalkPt rescales the gauge and plays an animation once the card's kizunaNum
 * exceeds the value read in Awake.
 */
using UnityEngine;

public class EpDispCtrl : MonoBehaviour
{
	/// <summary>
	/// Kept as a double so steps smaller than one point add up over frames; the label shows its
	/// truncated integer part.
	/// </summary>
	private double m_dispEp;

	private UILabel m_epLabel;

	private TweenColor m_epLabelTc;

	private TweenPosition m_epLabelTp;

	private Color m_defColor;

	/// <summary>
	/// Holds the looping count-up sound while it plays; null means no sound is running.
	/// </summary>
	private CriAtomExPlayback? m_epSeCtrl;

	private UISprite m_talkGageSpr;

	private int m_dispTalkPt;

	private Animation m_talkPointUpAnim;

	private Animation m_talkPointUpHalfAnim;

	private void Awake()
	{
		Transform transform = base.transform.SafeFind("LabelEp");
		m_epLabel = transform.GetSafeComponent<UILabel>();
		if (Singleton<UserStatus>.GetInstance().playerState != null)
		{
			m_dispEp = Singleton<UserStatus>.GetInstance().playerState.emotional;
		}
		else
		{
			m_dispEp = 0.0;
		}
		// The clamp keeps the label between 0 and seven digits.
		m_epLabel.text = Mathf.Clamp((int)m_dispEp, 0, 9999999).ToString();
		m_epLabelTc = transform.GetSafeComponent<TweenColor>();
		m_epLabelTp = transform.GetSafeComponent<TweenPosition>();
		m_defColor = m_epLabel.color;
		if (Singleton<ValreTo>.GetInstance().IsSetRevolCard())
		{
			// Find rather than SafeFind: without a TalkPtBase child the gauge setup is skipped,
			// m_talkGageSpr stays null and RenewDispTalkPt does nothing.
			Transform transform2 = base.transform.Find("TalkPtBase");
			if (transform2 == null)
			{
				return;
			}
			transform2.gameObject.SetActive(true);
			m_talkGageSpr = transform2.SafeFind("PosBase/TalkPtGageSpr").GetSafeComponent<UISprite>();
			// The gauge follows the first card in revolCardIdList, looked up by dataId in
			// cardStock.
			CardData card = Singleton<UserStatus>.GetInstance().cardStock.Find((CardData content) => content.dataId == Singleton<UserStatus>.GetInstance().playerState.revolCardIdList[0]);
			if (card.awake > 0)
			{
				transform2.SafeFind("PosBase/TalkPtLockBaseSpr").gameObject.SetActive(false);
			}
			m_talkGageSpr.transform.localScale = new Vector3(Singleton<ValreTo>.GetInstance().GetKizunaGageScale(card), 1f, 1f);
			m_dispTalkPt = card.kizunaNum;
			m_talkPointUpAnim = transform2.SafeFind("PosBase/TalkPointUp").GetComponent<Animation>();
			m_talkPointUpHalfAnim = transform2.SafeFind("PosBase/TalkPointUpHalf").GetComponent<Animation>();
		}
	}

	private void UpdateEpDisp()
	{
		int emotional = Singleton<UserStatus>.GetInstance().playerState.emotional;
		// A drop is shown at once, with no animation or sound.
		if (emotional < (int)m_dispEp)
		{
			m_dispEp = emotional;
			m_epLabel.text = Mathf.Clamp((int)m_dispEp, 0, 9999999).ToString();
			return;
		}
		// Within half a point of the target the count is done: the label goes back to its default
		// color and the tween's start position, and the sound stops.
		if (Mathf.Abs((float)(m_dispEp - emotional)) < 0.5f)
		{
			m_epLabel.color = m_defColor;
			m_epLabel.transform.localPosition = m_epLabelTp.from;
			m_epLabelTc.enabled = false;
			m_epLabelTp.enabled = false;
			m_dispEp = emotional;
			if (m_epSeCtrl.HasValue)
			{
				m_epSeCtrl.Value.Stop();
				m_epSeCtrl = null;
			}
		}
		else
		{
			if (!m_epLabelTc.enabled)
			{
				m_epLabelTc.enabled = true;
			}
			if (!m_epLabelTp.enabled)
			{
				m_epLabelTp.enabled = true;
			}
			// Each frame moves 1/60 of the remaining whole-point gap, at least 0.5. A gap of 600
			// gives a step of 10; a gap of 12 gives 0.2, raised to 0.5.
			float num = Mathf.Clamp((emotional - (int)m_dispEp) / 60f, 0.5f, 9999999f);
			m_dispEp += num;
			// Capping at the target keeps the count from passing the stored value.
			if ((int)m_dispEp > emotional)
			{
				m_dispEp = emotional;
			}
			if (!m_epSeCtrl.HasValue)
			{
				// The loop sound starts only once per count-up and runs until the count catches up
				// or the object is disabled.
				m_epSeCtrl = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_30", true);
			}
		}
		m_epLabel.text = Mathf.Clamp((int)m_dispEp, 0, 9999999).ToString();
	}

	private void Update()
	{
		if (Singleton<UserStatus>.GetInstance().playerState == null)
		{
			return;
		}
		if (Singleton<UserStatus>.GetInstance().playerState.emotional != (int)m_dispEp)
		{
			UpdateEpDisp();
			return;
		}
		m_epLabel.color = m_defColor;
		m_epLabel.transform.localPosition = m_epLabelTp.from;
		m_epLabelTc.enabled = false;
		m_epLabelTp.enabled = false;
		if (m_epSeCtrl.HasValue)
		{
			m_epSeCtrl.Value.Stop();
			m_epSeCtrl = null;
		}
	}

	private void OnDisable()
	{
		if (m_epSeCtrl.HasValue)
		{
			m_epSeCtrl.Value.Stop();
			m_epSeCtrl = null;
		}
	}

	public void RenewDispTalkPt()
	{
		if (!(m_talkGageSpr == null))
		{
			CardData card = Singleton<UserStatus>.GetInstance().cardStock.Find((CardData content) => content.dataId == Singleton<UserStatus>.GetInstance().playerState.revolCardIdList[0]);
			// Acts only when the card's kizunaNum is above the value read in Awake; m_dispTalkPt
			// is not changed here.
			if (card.kizunaNum <= m_dispTalkPt)
			{
				return;
			}
			m_talkGageSpr.transform.localScale = new Vector3(Singleton<ValreTo>.GetInstance().GetKizunaGageScale(card), 1f, 1f);
			// An awakened card plays the full animation, any other card the half one;
			// normalizedTime 0 rewinds the clip so it replays from the start.
			if (card.awake > 0)
			{
				m_talkPointUpAnim["TalkPointUp"].normalizedTime = 0f;
				m_talkPointUpAnim.gameObject.SetActive(true);
				m_talkPointUpAnim.Play();
			}
			else
			{
				m_talkPointUpHalfAnim["TalkPointUpHalf"].normalizedTime = 0f;
				m_talkPointUpHalfAnim.gameObject.SetActive(true);
				m_talkPointUpHalfAnim.Play();
			}
		}
	}
}
