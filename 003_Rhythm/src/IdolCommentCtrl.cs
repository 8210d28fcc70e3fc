/*
 * Runs an SD idol's speech bubble, which steps through a list of talk entries. Setting runs once
 * per instance and loads the list. Inside a theatre, it takes the character's theatreTalk list.
 * Otherwise it builds one entry from the friend's thank-you comment and a voice for that
 * character. Update adds the counter value each frame while not paused and moves to the next
 * comment every changeTime. A tap moves on at once and also plays the entry's voice.
 */
using System.Collections.Generic;
using UnityEngine;

public class IdolCommentCtrl : MonoBehaviourCtrl
{
	// 切り替えの間隔（カウント値。HomeCommentBaseMain のコメントと同じ）
	public float changeTime = 180.0f;

	private IdolCtrl m_sdIdol;

	private int m_charaId;

	private TweenScale m_commentAnimTween;

	private UILabel m_commentLabel;

	private List<CharacterData.TheatreTalkInfo> m_mesList;

	private int m_mesIdx;

	private float m_count;

	private bool m_isInit;

	/// <summary>
	/// Indexed by m_charaId - 1, so the twelve entries cover character ids 1 through 12.
	/// </summary>
	private string[] m_friendTheaterVoiceList = new string[12]
	{
		"sv_01101", "sv_02101", "sv_03101", "sv_04101", "sv_05101", "sv_06101", "sv_07101", "sv_08101", "sv_09101", "sv_10101",
		"sv_11101", "sv_12101"
	};

	/// <summary>
	/// Used when a talk entry's voice is "0", indexed the same way by character id.
	/// </summary>
	private string[] m_mainQuestVoiceList = new string[12]
	{
		"sv_01006", "sv_02007", "sv_03004", "sv_04004", "sv_05008", "sv_06409", "sv_07005", "sv_08005", "sv_09008", "sv_10008",
		"sv_11004", "sv_12006"
	};

	public void Setting(IdolCtrl ctrl_)
	{
		if (m_sdIdol != null)
		{
			return;
		}
		m_sdIdol = ctrl_;
		m_charaId = m_sdIdol.GetSdCharaId();
		Transform transform = base.transform.SafeFind("Comment");
		m_commentAnimTween = transform.GetSafeComponent<TweenScale>();
		m_commentAnimTween.isNoControllStartTween = true;
		m_commentLabel = transform.SafeFind("Board/Message").GetSafeComponent<UILabel>();
		m_mesList = new List<CharacterData.TheatreTalkInfo>();
		if (Singleton<TheaterComponent>.GetInstance().theatreCtrl != null)
		{
			if (Singleton<UserStatus>.GetInstance().characterList != null)
			{
				m_mesList = Singleton<UserStatus>.GetInstance().characterList[m_charaId - 1].theatreTalk;
			}
		}
		else
		{
			m_mesList = new List<CharacterData.TheatreTalkInfo>();
			CharacterData.TheatreTalkInfo theatreTalkInfo = new CharacterData.TheatreTalkInfo();
			theatreTalkInfo.talkText = "[393939]" + TheatreController.GetFriendTheaterData().friendData.thxComment;
			theatreTalkInfo.voice = m_friendTheaterVoiceList[m_charaId - 1];
			theatreTalkInfo.faceType = 1;
			m_mesList.Add(theatreTalkInfo);
		}
		m_mesIdx = 0;
		if (m_mesList == null)
		{
			m_commentLabel.text = "[" + m_mesIdx + "]: nullなんですけど！";
		}
		else if (m_mesList.Count > 0)
		{
			if (m_mesList[m_mesIdx].talkText != null)
			{
				// Literal backslash-n sequences in the talk text become real line breaks.
				m_commentLabel.text = m_mesList[m_mesIdx].talkText.Replace("\\n", "\n");
			}
			else
			{
				m_commentLabel.text = "[" + m_mesIdx + "]: nullなんですけど！";
			}
		}
		m_isInit = true;
	}

	private void ChangeComment(bool isVoice_ = false)
	{
		// Does nothing until Setting has run.
		if (m_isInit)
		{
			m_commentAnimTween.ResetToBeginning();
			m_commentAnimTween.PlayForward();
			m_mesIdx++;
			// The index wraps back to the first entry after the last one.
			if (m_mesIdx >= m_mesList.Count)
			{
				m_mesIdx = 0;
			}
			if (m_mesList.Count > 0)
			{
				if (m_mesList[m_mesIdx].talkText != null)
				{
					m_commentLabel.text = m_mesList[m_mesIdx].talkText.Replace("\\n", "\n");
					if (isVoice_)
					{
						if (m_mesList[m_mesIdx].voice == "0")
						{
							MonoSingleton<TheaterSound>.GetInstance().PlayVoiceWait(m_mainQuestVoiceList[m_charaId - 1], 30, false);
						}
						else
						{
							MonoSingleton<TheaterSound>.GetInstance().PlayVoiceWait(m_mesList[m_mesIdx].voice, 30, false);
						}
					}
				}
				else
				{
					m_commentLabel.text = "[" + m_mesIdx + "]: nullなんですけど！";
				}
				m_sdIdol.ChangeFace((IdolCtrl.FACE_TYPE)m_mesList[m_mesIdx].faceType);
			}
			// Resetting the counter means a tap also restarts the timer for the next automatic
			// change.
			m_count = 0f;
		}
	}

	public void OnClickComment()
	{
		ChangeComment(true);
	}

	private void Update()
	{
		if (!MonoBehaviourCtrl.IsPause())
		{
			m_count += Singleton<DorviTra>.GetInstance().GetCountValue();
			if (m_count >= changeTime)
			{
				m_count = 0f;
				ChangeComment();
			}
		}
	}
}
