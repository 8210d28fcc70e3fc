/*
 * Renders one chat bubble. Setup fills the icon, the message text (line-break markers turned into
 * newlines) and the time, then re-anchors the frame. Update runs two timed waits. The read wait
 * keeps talkRead hidden until its time runs out. The write wait shows talkWait in place of the
 * text until it expires, then swaps them back. Each wait's callback fires once and is cleared.
 * continues_wait pauses both countdowns and keeps IsWaitngMode true.
 */
using UnityEngine;

public class TheaTalkFrame : MonoBehaviour {

	public UISprite talkIconSpr;
	public UILabel talkText;
	public UILabel talkWait;
	public UILabel talkTime;
	public GameObject talkRead;
	public UISprite talkTextBase;
	public UIWidget talkTextFrame;

	public delegate void ReadWaitEndCallback();
	public delegate void WriteWaitEndCallback();
	private ReadWaitEndCallback m_ReadWaitEndCallbackFunc;
	private WriteWaitEndCallback m_WriteWaitEndCallbackFunc;

	private float readwait = 0.0f;
	private float writewait = 0.0f;
	private bool continues_wait = false;

	public class TalkData {
		public int iconId;
		public string message;
		public string time;
	}

	public void Setup(TalkData _data) {

		// An iconId of 0 or less leaves the icon sprite untouched.
		if(_data.iconId > 0 && talkIconSpr != null) {
			talkIconSpr.gameObject.SetActive(true);

			string[] iconArray = {
				"",
				"privatetalk_icon_character_0",
				"privatetalk_icon_character_1",
				"privatetalk_icon_character_2",
				"privatetalk_icon_character_3",
				"privatetalk_icon_character_4",
				"privatetalk_icon_character_5",
				"privatetalk_icon_character_6",
			};

			talkIconSpr.spriteName = iconArray[_data.iconId];
		}

		if(_data.message != null) {
			string _str = _data.message;
			// A literal backslash-n and [CR], [cr], [BR], [br] all become line breaks.
			_str = _str.Replace("\\n","\n").Replace("[CR]","\n").Replace("[cr]","\n").Replace("[BR]","\n").Replace("[br]","\n");
			talkText.text = _str;
		} else {
			talkText.text = "";
		}
		// The label is processed before re-anchoring so the anchors use its updated size.
		talkText.ProcessText();
		talkText.ResetAndUpdateAnchors();
		talkTime.text = _data.time;
		talkTextFrame.ResetAndUpdateAnchors();
	}

	public void SetReadWait(float _time ,ReadWaitEndCallback _func = null,bool _continues = false) {
		if(talkRead != null) {
			talkRead.SetActive(false);
			readwait = _time;
			continues_wait = _continues;
			m_ReadWaitEndCallbackFunc = _func;
		}

	}
	public void SetWriteWait(float _time,WriteWaitEndCallback _func, bool _continues = false) {
		if(talkWait != null) {
			talkWait.gameObject.SetActive(true);
			talkText.gameObject.SetActive(false);
			// While waiting, the frame's bottom follows the wait label, so its height fits that
			// label rather than the hidden text.
			talkTextFrame.bottomAnchor.target = talkWait.transform;
			talkTextFrame.ResetAndUpdateAnchors();
			writewait = _time;
			continues_wait = _continues;
			m_WriteWaitEndCallbackFunc = _func;
		}
	}

	public void SetWaitngMode(bool _flag) {
		continues_wait = _flag;
	}

	public bool IsWaitngMode() {
		if (talkRead != null) {
			if(!talkRead.activeSelf) {
				// Waiting while the marker is hidden and either time remains or continuous mode is
				// on.
				if(readwait > 0 || continues_wait) {
					return true;
				}
			}
		}
		if (talkWait != null) {
			if(talkWait.gameObject.activeSelf) {
				if(writewait > 0 || continues_wait) {
					return true;
				}
			}
		}
		return false;
	}

	void Update() {
		// continues_wait stops the countdown; after SetWaitngMode(false), a zero or spent time
		// ends the wait on the next frame.
		if(talkRead != null && talkRead.activeSelf == false && !continues_wait) {
			readwait -= Time.deltaTime;
			if( readwait <= 0 ) {
				talkRead.SetActive(true);
				if(m_ReadWaitEndCallbackFunc != null) {
					m_ReadWaitEndCallbackFunc();
					m_ReadWaitEndCallbackFunc = null;
				}
			}
		}
		if(talkWait != null && talkWait.gameObject.activeSelf == true && !continues_wait) {
			writewait -= Time.deltaTime;
			if(writewait <= 0.0f) {
				talkWait.gameObject.SetActive(false);
				talkText.gameObject.SetActive(true);
				talkTextFrame.bottomAnchor.target = talkText.transform;
				talkTextFrame.ResetAndUpdateAnchors();
				if(m_WriteWaitEndCallbackFunc != null) {
					m_WriteWaitEndCallbackFunc();
					m_WriteWaitEndCallbackFunc = null;
				}
			}
		}
	}

	void OnDestroy () {

	}
}
