/*
 * Builds the scrolling chat list by instantiating prefabs under the scroll view and stacking each
 * new object below the current content. Every Add method refreshes the scroll view bounds and
 * places the object at y equal to minus the content height. ResetTalkFramePosition then re-pivots
 * and resets the scroll. AddTalkFrame also inserts a date header when the message's local date
 * passes the previous message's date, and arms a write or read wait on the bubble. Tracked frames
 * are destroyed by InitTalkFrame and OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class TheaTalkListBase : MonoBehaviour {

	public GameObject CharaTalkFramePrefab;
	public GameObject MyTalkFramePrefab;
	public GameObject DateFramePrefab;
	public GameObject SystemFramePrefab;
	public GameObject SpaceFramePrefab;
	public UIScrollView talkListScrollView;

	private List<TheaTalkFrame> talkFrameList = new List<TheaTalkFrame>();
	/// <summary>
	/// Unix time of the previous message, compared by date to decide on a header; InitTalkFrame
	/// sets it back to 0.
	/// </summary>
	private ulong last_put_time = 0;

	public TheaTalkFrame AddTalkFrame(PrivateChatData.MsgData _data, float _wait = 0.0f,bool _cont = false) {

		//次の挿入スペースを求める
		talkListScrollView.InvalidateBounds();
		// The content height is the offset for the next frame: with 300 units of content, the new
		// frame goes at y -300.
		Bounds _b = talkListScrollView.bounds;

		GameObject obj;
		TheaTalkFrame.TalkData _td = new TheaTalkFrame.TalkData();

		System.DateTime _old = Utility.UnixTime2LocalDateTime((int)last_put_time);
		System.DateTime _at = Utility.UnixTime2LocalDateTime((int)_data.writeTime);

		//日付差分Frameを描画する
		if(_at.Date > _old.Date ) {
			// A header is added only when the date advances, e.g. 23:50 then 00:10 the next day;
			// same-day messages share one header.
			GameObject _objDate = (GameObject)GameObject.Instantiate(DateFramePrefab);
			// Header text is month/day followed by the Japanese weekday abbreviation.
			string _dateString = _at.ToString("MM/dd")
				+ "(" + _at.ToString("ddd", new CultureInfo("ja-JP")) + ")";
			_objDate.GetComponentInChildren<UILabel>().text = _dateString;
			_objDate.transform.parent = talkListScrollView.transform;
			_objDate.transform.localScale = Vector3.one;
			_objDate.transform.localPosition = new Vector3(_objDate.collider.bounds.center.x,-_b.size.y,0.0f);
			TheaTalkFrame _datettf = _objDate.GetComponent<TheaTalkFrame>();
			talkFrameList.Add(_datettf);
			// Bounds are refreshed so the message below is placed after the header.
			talkListScrollView.InvalidateBounds();
			_b = talkListScrollView.bounds;
		}

		//対話成分Frameを描画する
		_td.message = _data.message;
		_td.time = _at.ToString("HH:mm");
		_td.iconId = _data.cardMstId;
		// A cardMstId above 0 picks the character bubble; otherwise the player's own bubble is
		// used.
		if(_td.iconId > 0) {
			obj = (GameObject)GameObject.Instantiate(CharaTalkFramePrefab);
		} else {
			obj = (GameObject)GameObject.Instantiate(MyTalkFramePrefab);
		}

		obj.transform.parent = talkListScrollView.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(obj.collider.bounds.center.x,-_b.size.y,0.0f);
		TheaTalkFrame _ttf = obj.GetComponent<TheaTalkFrame>();
		_ttf.Setup(_td);
		if(_wait > 0.0f || _cont) {
			// Character lines get a write wait, with the wait label shown instead of the text; the
			// player's lines get a read wait. Both re-lay out the list when they end.
			if(_td.iconId > 0) {
				_ttf.SetWriteWait(_wait,new TheaTalkFrame.WriteWaitEndCallback(WriteWaitEnd),_cont);
			} else {
				_ttf.SetReadWait(_wait,new TheaTalkFrame.ReadWaitEndCallback(ReadWaitEnd),_cont);
			}
		}
		talkFrameList.Add(_ttf);
		// Remembered so the next message's date can be compared against it.
		last_put_time = _data.writeTime;

		ResetTalkFramePosition();

		return _ttf;
	}

	public TheaTalkFrame AddMySelectWaitFrame() {

		//次の挿入スペースを求める
		talkListScrollView.InvalidateBounds();
		Bounds _b = talkListScrollView.bounds;
		GameObject obj = (GameObject)GameObject.Instantiate(MyTalkFramePrefab);
		obj.transform.parent = talkListScrollView.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(obj.collider.bounds.center.x,-_b.size.y,0.0f);
		TheaTalkFrame _ttf = obj.GetComponent<TheaTalkFrame>();
		// Zero time in continuous mode keeps the wait label up until SetWaitngMode(false) or
		// removal.
		_ttf.SetWriteWait(0.0f,null,true);
		talkFrameList.Add(_ttf);
		ResetTalkFramePosition();
		return _ttf;
	}

	public TheaTalkFrame AddSystemFrame(string _text) {

		//次の挿入スペースを求める
		talkListScrollView.InvalidateBounds();
		Bounds _b = talkListScrollView.bounds;

		GameObject obj = (GameObject)GameObject.Instantiate(SystemFramePrefab);
		obj.transform.parent = talkListScrollView.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(obj.collider.bounds.center.x,-_b.size.y,0.0f);
		UILabel label = obj.GetComponentInChildren<UILabel>();
		_text = _text.Replace("\\n","\n").Replace("[CR]","\n").Replace("[cr]","\n").Replace("[BR]","\n").Replace("[br]","\n");
		label.text = _text;
		label.ProcessText();
		label.ResetAndUpdateAnchors();
		// Widget anchors are refreshed after the label so the frame takes the new text height
		// before the list is repositioned.
		obj.GetComponent<UIWidget>().ResetAndUpdateAnchors();
		ResetTalkFramePosition();

		TheaTalkFrame _ttf = obj.GetComponent<TheaTalkFrame>();
		talkFrameList.Add(_ttf);
		return _ttf;
	}

	public TheaTalkFrame AddSpaceFrame() {
		//次の挿入スペースを求める
		talkListScrollView.InvalidateBounds();
		Bounds _b = talkListScrollView.bounds;
		
		GameObject obj = (GameObject)GameObject.Instantiate(SpaceFramePrefab);
		obj.transform.parent = talkListScrollView.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(obj.collider.bounds.center.x,-_b.size.y,0.0f);
		
		ResetTalkFramePosition();

		TheaTalkFrame _ttf = obj.GetComponent<TheaTalkFrame>();
		talkFrameList.Add(_ttf);
		return _ttf;
	}

	public void RemoveTalkFrame(TheaTalkFrame _ttf) {
		// Untracked first so later cleanup does not touch it.
		talkFrameList.Remove(_ttf);
		_ttf.gameObject.SetActive(false);
		Destroy(_ttf.gameObject);

	}

	public void ResetTalkFramePosition() {
		talkListScrollView.InvalidateBounds();
		// Content taller than the view pivots to the bottom so the newest frame is visible;
		// shorter content stays aligned to the top.
		if (talkListScrollView.shouldMoveVertically == true)
			talkListScrollView.contentPivot = UIWidget.Pivot.Bottom;
		else 
			talkListScrollView.contentPivot = UIWidget.Pivot.Top;

		talkListScrollView.ResetPosition();
	}

	/// <summary>
	/// Passed as wait callbacks: the frame's height changes when its wait ends, so the list is laid
	/// out again.
	/// </summary>
	public void ReadWaitEnd() {
		ResetTalkFramePosition();
	}

	public void WriteWaitEnd() {
		ResetTalkFramePosition();
	}

	public void InitTalkFrame() {
		last_put_time = 0;
		foreach(TheaTalkFrame _frame in talkFrameList) {
			// Deactivated first because Destroy only takes effect at the end of the frame.
			_frame.gameObject.SetActive(false);
			Destroy(_frame.gameObject);
		}
		talkFrameList.Clear();
		ResetTalkFramePosition();
	}

	void Start () {
	}
	
	void Update () {
	}
	
	void OnDestroy () {
		if(talkFrameList != null) {
			foreach(TheaTalkFrame _frame in talkFrameList) {
				Destroy(_frame.gameObject);
			}
			talkFrameList.Clear();
			talkFrameList = null;
		}
	}
}
