/*
 * Drives a private chat screen. It loads the card's background texture and name, plays the stored
 * messages into TheaTalkListBase and offers answer choices through TheaTalkSelectBase. SetTalkData
 * adds read messages at once and animates newer ones with random delays, saving progress under the
 * PlayerPrefs key PrivateTalkLastReadTime. SetSelectData waits for that playback, shows the
 * choices, sends the answer and reloads. Update shows the system message after playback unless a
 * selection asked to skip it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TheaTalkMain : MonoBehaviour {

	public TheaTalkListBase talkListBase;
	public TheaTalkSelectBase talkSelectBase;
	public UITexture charaTexture;
	public UILabel titleLabel;

	/// <summary>
	/// The player's latest bubble, kept in continuous wait until the next character line arrives.
	/// </summary>
	private TheaTalkFrame _ttf_my = null;
	private bool _isPlayingDispAnimation = false;
	private bool _isShowingSelectedData = false;
	private bool _canShowSystemTalk = false;
	private bool _skipSystemMessage = false;

	//再読み込み
	public delegate void Callback();
	public Callback OnReload;
	private bool m_bStartTalkAnim = false;

	public void InitCardData(int _cardId) {

		string tex = CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.BG, _cardId);
		new TextureAssetCallBack(ref charaTexture, tex, CharaTexLoaded);

		// カード名を設定する
		MasterData.CardMst _cardmaster = MasterStatus.GetInstance().GetCardMst(_cardId);
		titleLabel.text = _cardmaster.name;
	}
	
	public void CharaTexLoaded(UITexture _tex) {
		_tex.gameObject.SetActive(true);
		// Hides the loading placeholder sibling once the texture has loaded.
		_tex.gameObject.transform.parent.FindChild("TextureLd").gameObject.SetActive(false);
	}

	IEnumerator SetTalkData(List<PrivateChatData.MsgData> _data,bool _add = false, bool _fast = false){
		_isPlayingDispAnimation = true;
		if(!_add) {
			talkListBase.InitTalkFrame();
			_ttf_my = null;
		}
		// Messages written at or before this time count as read.
		int _lastReadTime = PlayerPrefs.GetInt("PrivateTalkLastReadTime",0);
		TheaTalkFrame _ttf;
		int _max_count = _data.Count;
		int _new_count = _max_count;
		
		for(int i=0;i<_max_count;i++) {

			PrivateChatData.MsgData _msg = _data[i];
			// Entries with msgMstId 0 are skipped in both passes.
			if(_msg.msgMstId == 0) continue;
			if(_msg.cardMstId > 0) {
				//女性
				//マイパートセット
				if(_ttf_my != null) {
					// A character line ends the waiting state of the player's bubble.
					_ttf_my.SetWaitngMode(false);
					_ttf_my = null;
				}
				// Read messages appear at once; _fast also lets the first unread character line
				// through and marks it read. The next unread character line stops the pass and
				// starts the animated one. E.g. last read 100 and lines at 90, 110, 120: 90 shows,
				// 110 shows and is saved, 120 is animated. Player lines never stop the pass.
				if(_msg.writeTime <= (ulong)_lastReadTime && _lastReadTime != 0) {
					talkListBase.AddTalkFrame(_msg);
				} else if(_fast) {
					talkListBase.AddTalkFrame(_msg);
					_lastReadTime = (int)_msg.writeTime;
					PlayerPrefs.SetInt("PrivateTalkLastReadTime",_lastReadTime);
					_fast = false;
				} else {
					_new_count = i;
					break;
				}
			} else {
				//男性
				_ttf_my = talkListBase.AddTalkFrame(_msg,0.0f,true);
			}

		}

		// Holds the animated pass until m_bStartTalkAnim is set, by StartTalkAnim or beforehand by
		// ResetTalkData and AddTalkData.
		while(!m_bStartTalkAnim) {
			yield return null;
		}
		if(!_add) {
			// A two-second pause before new lines, only when the list was cleared.
			yield return new WaitForSeconds(2.0f);
		}

		for(int i=_new_count;i<_max_count;i++) {
			
			PrivateChatData.MsgData _msg = _data[i];
			if(_msg.msgMstId == 0) continue;
			float _wait_time;
			if(_msg.cardMstId > 0) {
				//女性
				//マイパートのwait消し
				if(_ttf_my != null) {
					_ttf_my.SetWaitngMode(false);
					_ttf_my = null;
					// A pause of 1 to 2 seconds between ending the player's wait and the reply.
					_wait_time = Random.Range(1.0f,2.0f);
					yield return new WaitForSeconds(_wait_time);
				}
				//女性のセリフ処理
				//wait時間をランダムに決める
				_wait_time = Random.Range(2.0f,4.0f);
				// Each character line stays behind its wait label for 2 to 4 seconds, and the loop
				// blocks until the frame leaves waiting mode.
				_ttf = talkListBase.AddTalkFrame(_msg,_wait_time);
				while(_ttf.IsWaitngMode()) {
					yield return null;
				}
				_ttf = null;
			} else {
				//男性
				_ttf_my = talkListBase.AddTalkFrame(_msg,0.0f,true);
			}
			
			// The saved read time only moves forward, e.g. it stays at 120 when a line at 110
			// plays.
			if(_msg.writeTime > (ulong)_lastReadTime || _lastReadTime == 0) {
				_lastReadTime = (int)_msg.writeTime;
				PlayerPrefs.SetInt("PrivateTalkLastReadTime",_lastReadTime);
			}		

			_wait_time = Random.Range(1.0f,2.0f);
			yield return new WaitForSeconds(_wait_time);

		}

		_isPlayingDispAnimation = false;
		// Lets Update show the system message now that playback is done.
		_canShowSystemTalk = true;
	}

	IEnumerator SetSelectData(List<PrivateChatData.QuestionData> _data){
		//マイパート描画を止める
		_isShowingSelectedData = true;
		// Makes the next SetSystemTalkData call drop the system message instead of showing it.
		_skipSystemMessage = true;
		while(_isPlayingDispAnimation == true) yield return null;

		// Choices are built only after message playback has finished.
		List<string> select_list = new List<string>();
		foreach(PrivateChatData.QuestionData _qd in _data) {
			string _str = _qd.answer;
			select_list.Add(_str);
		}
		talkSelectBase.SetSelectFrames(select_list);
		talkSelectBase.OpenFrames();

		// A placeholder player bubble in continuous wait while the choices are open.
		TheaTalkFrame _ttf = talkListBase.AddMySelectWaitFrame();

		//ilessのwait
		while(!talkSelectBase.IsSelected()) {
			yield return null;
		}

		//マイパートの発言一時非表示
		talkListBase.RemoveTalkFrame(_ttf);
		_ttf = null;		

		//選択肢送信リクエスト
		MonoSingleton<RequestManager>.GetInstance().RequestOrderChatConfrimAnswer(_data[talkSelectBase.SelectID].index,false, true,true);


		//選択したものをマイパートに追加して表示する
		PrivateChatData.MsgData _msg = new PrivateChatData.MsgData();
		// After the answer is sent, it is echoed as a player line (cardMstId 0) stamped with the
		// player's current time.
		_msg.cardMstId = 0;
		_msg.message = _data[talkSelectBase.SelectID].answer;
		_msg.writeTime = (ulong)Singleton<UserStatus>.GetInstance().playerBasic.now();
		talkListBase.AddTalkFrame(_msg,0.0f,true);
		
		talkSelectBase.CloseFrames();

		// リクエスト接続中だったら待つ
		while(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()){
			yield return null;
		}

		_isShowingSelectedData = false;

		//ilessヘッタフレームの再表示と選択したものを対話に追加して表示する New!!
		AddTalkData();
		while(_isPlayingDispAnimation) yield return null;
		// After the appended messages finish, waits 2.5 seconds and invokes OnReload, which must
		// be assigned by then.
		yield return new WaitForSeconds(2.5f);
		OnReload();
	}

	public void StartTalkAnim()
	{ m_bStartTalkAnim = true; }

	public void InitTalkData() {
		_canShowSystemTalk = false;
		// false holds the animated pass until StartTalkAnim; the _fast argument below lets one
		// unread character line show at once.
		m_bStartTalkAnim = false;
		if(Singleton<UserStatus>.GetInstance().privateChatData == null) return;

		int id = (int)Singleton<UserStatus>.GetInstance().privateChatData.cardDataId;

		//対話情報をセットアップ
		InitCardData(id);

		if(Singleton<UserStatus>.GetInstance().privateChatData.msgList != null) {
			StartCoroutine(SetTalkData(Singleton<UserStatus>.GetInstance().privateChatData.msgList,false,true));
		}

		if(Singleton<UserStatus>.GetInstance().privateChatData.questionList != null
		&& Singleton<UserStatus>.GetInstance().privateChatData.questionList.Count > 0) {
			StartCoroutine(SetSelectData(Singleton<UserStatus>.GetInstance().privateChatData.questionList));
		}
	}
	
	public void ResetTalkData() {
		_canShowSystemTalk = false;
		m_bStartTalkAnim = true; // 無理矢理表示
		if(Singleton<UserStatus>.GetInstance().privateChatData == null) return;
		if(Singleton<UserStatus>.GetInstance().privateChatData.msgList != null) {
			// Clears the list and replays without the _fast shortcut.
			StartCoroutine(SetTalkData(Singleton<UserStatus>.GetInstance().privateChatData.msgList,false));
		}
		
		if(Singleton<UserStatus>.GetInstance().privateChatData.questionList != null
		   && Singleton<UserStatus>.GetInstance().privateChatData.questionList.Count > 0) {
			StartCoroutine(SetSelectData(Singleton<UserStatus>.GetInstance().privateChatData.questionList));
		}
	}

	public void AddTalkData() {
		_canShowSystemTalk = false;
		m_bStartTalkAnim = true; // 無理矢理表示
		if(Singleton<UserStatus>.GetInstance().privateChatData == null) return;
		if(Singleton<UserStatus>.GetInstance().privateChatData.msgList != null) {
			// _add true keeps existing frames and _ttf_my, and skips the two-second pause.
			StartCoroutine(SetTalkData(Singleton<UserStatus>.GetInstance().privateChatData.msgList,true));
		}
		
		if(Singleton<UserStatus>.GetInstance().privateChatData.questionList != null
		   && Singleton<UserStatus>.GetInstance().privateChatData.questionList.Count > 0) {
			StartCoroutine(SetSelectData(Singleton<UserStatus>.GetInstance().privateChatData.questionList));
		}
	}

	private void SetSystemTalkData() {
		// A skip request consumes one showing and also clears _canShowSystemTalk.
		if(_skipSystemMessage) {
			_skipSystemMessage = false;
			_canShowSystemTalk = false;
			return;
		}

		if(!string.IsNullOrEmpty(Singleton<UserStatus>.GetInstance().privateChatData.systemMsg)) {
			string _text = Singleton<UserStatus>.GetInstance().privateChatData.systemMsg;
			talkListBase.AddSystemFrame(_text);
		}
		_canShowSystemTalk = false;
	}

	public bool CanReload() {
		// Reload is allowed only when no selection, playback or pending system message is in
		// progress.
		if(!_isShowingSelectedData && !_isPlayingDispAnimation && !_canShowSystemTalk) {
			return true;
		}
		return false;
	}

	void Update() {
		if(!_isShowingSelectedData && !_isPlayingDispAnimation && _canShowSystemTalk) {
			SetSystemTalkData();
		}
	}
}
