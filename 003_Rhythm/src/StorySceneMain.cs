/*
 * Plays a story (drama) scene on top of a StorySceneView. It loads a tab-separated script by name,
 * offers to download any voice packs the script names, then fades in and lets the view play the
 * script. Taps, the auto-play timer in Update and the skip checks in LateUpdate decide when
 * SkipEnd moves the view to its next scene. When no next scene is left, SkipEnd opens the reward
 * window, then the result window and any queued story dialogs, and their closes lead back into
 * SkipEnd until SetSceneEnd fades out. EventSceneEnd then loads the linked script through the same
 * path, or resumes the saved BGM and calls the end callback; m_isDecide, which is inherited, locks
 * input during modals and transitions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;

/// <summary>
/// A caller sets a script (LoadScriptPreset or LinkInfo), an optional reward, an optional result
/// and an end callback, then calls AwakeStoryScene. This class owns the masks, menus and result
/// windows while the view plays the script.
/// </summary>
public class StorySceneMain : MenuBase
{
	//----------------------------------------------------------------------------------
	// 定数.
	//----------------------------------------------------------------------------------
	// 終了時のコールバック.
	public delegate void SceneEndCallback();

	// リンク情報.
	public class LINK_INFO{
		/// <summary>
		/// Script loaded in place of ending when the current scene finishes. EventSceneEnd checks
		/// it before restoring BGM or calling back, and SetLinkScript clears it after loading, so
		/// one link is followed at a time.
		/// </summary>
		public string linkScriptName;
	}

	//----------------------------------------------------------------------------------
	// メンバー変数　インスペクタ参照.
	//----------------------------------------------------------------------------------
	public UITweener[] ActiveTweeners;						// 再生するモーダル用トゥイーンリスト.

	public GameObject FadeMaskFull;							// フェードマスク.
	public GameObject GuardMask;							// ガードマスク.
	/// <summary>
	/// GuardMaskTop sits behind the text log and volume panels; GuardMask sits behind the sub menu,
	/// reward and result windows.
	/// </summary>
	public GameObject GuardMaskTop;

	public GameObject MenuBtn;							// メニューボタン.
	public GameObject SkipBtn;							// スキップボタン.
	public GameObject SubMenuListBase;					// サブメニューリストベース.

	public GameObject TextLogListBase;					// テキストログリストベース.
	public GameObject TextLogList;						// テキストログリスト.
	public GameObject TextLogFramePrefab;				// テキストログフレームプレハブ.

	public GameObject VolumeSettingBase;				// ボリューム設定ベース.

	public ContainerSwitchCtrl AutoPlayToggleSw;		// オートプレイ切り替えスイッチ.

	public GameObject ResultFrame;						// 好感度結果フレーム.
	public GameObject ResultFrameS;						// 好感度結果フレーム（シンプル版）.
	public GameObject ResultFrameT;						// 会話ポイント好感度結果フレーム.
	public GameObject ResultFrameST;					// 会話ポイント好感度結果フレーム（シンプル版）.
	public OpenStoryDialogController ResultOpenStory;	// 結果ウィンドウ開く系ストーリー.

	public GameObject RewardFrame;						// 報酬フレーム.

	//----------------------------------------------------------------------------------
	// メンバー変数.
	//----------------------------------------------------------------------------------
	private LINK_INFO m_linkInfo = null;					// リンク情報.
	/// <summary>
	/// When true, LoadFromScript skips the voice pack lookup and download and leaves the script's
	/// voice commands unchanged.
	/// </summary>
	public bool isTurorial;									// チュートリアル用のフラグ

	/// <summary>
	/// Invoked at the end of EventSceneEnd, and only when no linked script is pending.
	/// </summary>
	private SceneEndCallback		m_SceneEndCallbackFunc = null;	// 終了時のコールバック.

	/// <summary>
	/// Kept so that CallStartScene, TapTextArea after text hiding, and the end of coLoadAdxScript
	/// can restore the menu button to the caller's choice.
	/// </summary>
	private	bool					m_bEnableMenuBtn;				// メニューボタンフラグ.
	
	private GameObject				m_confirmDialogGo;
	private CommonDialog			m_confirmDialogCtrl;
	/// <summary>
	/// Download progress gauge; when not assigned in the inspector, ConfirmCpkDownload instantiates
	/// one from Resources the first time it is needed.
	/// </summary>
	[SerializeField]
	private LoadGaugeBase m_progress;

	public StorySceneView			m_StorySceneView;

	/// <summary>
	/// Set by onOKDialog and polled by ConfirmCpkDownload to leave its wait loop and start the
	/// download.
	/// </summary>
	private bool					isPositiveClicked = false;
	/// <summary>
	/// BGM name read in CallStartScene and replayed by EventSceneEnd; an empty name means nothing
	/// is resumed.
	/// </summary>
	private string					m_restoreBgmName = string.Empty;
	/// <summary>
	/// Log frames already built. SetupTextLogList only creates frames for entries past this count,
	/// and CallStartScene destroys them so each scene starts with an empty log.
	/// </summary>
	private List<GameObject>		TextLogFrameObjList = new List<GameObject>();

	/// <summary>
	/// Data from the last SetResultData call; its love_storyList also supplies the story dialogs
	/// opened after the reward or result window closes.
	/// </summary>
	private GiftData.GiftResult		gift_result = new GiftData.GiftResult();		// プレゼント結果

	//----------------------------------------------------------------------------------
	// メソッド.
	//----------------------------------------------------------------------------------
	//  変数の受け渡し
	public LINK_INFO LinkInfo{
		get { return m_linkInfo; }
		set { m_linkInfo = value; }
	}

	// 終了時のコールバック設定.
	public void SetSceneEndCallback( SceneEndCallback _func )
	{
		m_SceneEndCallbackFunc = _func;
	}																	

	/// <summary>
	/// Shows exactly one of the two buttons: true shows the menu button, false the skip button.
	/// </summary>
	public void EnableMenuBtn( bool _flg )
	{
		m_bEnableMenuBtn = _flg;
		MenuBtn.SetActive( m_bEnableMenuBtn );		
		SkipBtn.SetActive( !m_bEnableMenuBtn );
	}

	// テキスト送り.
	public void TapTextArea()
	{
		// Taps are ignored while input is locked. Otherwise the first matching case wins: hidden
		// text is shown again, auto skip is cancelled, or the text advances.
		if( m_isDecide == true )
			return;

		if (m_bDispOff == true)
		{
			m_StorySceneView.DispTextArea(true);
			MenuBtn.SetActive(m_bEnableMenuBtn);
			m_bDispOff = false;
		}
		else if(m_bAutoSkip == true)
		{
			m_bAutoSkip = false;
			Time.timeScale = 1.0f;
		}
		else if( m_StorySceneView.isSelectEnable() == false && m_StorySceneView.isTapSkipEnable() == true )
		{
			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false );
			// The text has finished, so tap skip starts. Time runs 100x faster, and LateUpdate
			// calls SkipEnd once text, fade, animation and effect are idle; SkipEnd clears
			// m_bTapSkip, so a tap skip lasts one step.
			if( m_StorySceneView.isTextActive() == false )
			{
				if( m_bTapSkip == false )
				{
					Time.timeScale = 100f;
					m_bTapSkip = true;
					m_bAutoSkip = false;
					m_StorySceneView.StopAutoSkip();
				}
			}
			else
			{
				// The text is still typing, so the view completes it instead of moving on.
				m_StorySceneView.SkipText();
			}
		}
	}

	// Caller.CallScript.
	public void SkipEnd()
	{
		// Advances the view to its next scene. It is called by the auto-play timer in Update, by
		// LateUpdate for skips and chosen answers, and when the end windows close.
		m_bTapSkip = false;

		m_StorySceneView.SkipScene();
		// Auto skip keeps the 100x speed across scenes; only a tap skip returns to normal speed
		// here.
		if( m_bAutoSkip == false )
		{
			Time.timeScale = 1.0f;
		}
		
		// No next scene: auto play, skipping and the speed-up stop and input is locked. The reward
		// window comes before the result window, and each close calls SkipEnd again, so with both
		// flags cleared SetSceneEnd runs.
		if( m_StorySceneView.SetNextScene() == false )
		{
			m_bAutoPlay = false;
			auto_timer = 2.0f;
			m_StorySceneView.SetTextAutoEnable( m_bAutoPlay );
			m_bAutoSkip = false;
			Time.timeScale = 1.0f;
			m_isDecide = true;

			// 報酬ウィンドウ.
			if( m_bOpenRewardWindow == true )
			{
				OpenRewardWindow();
			}
			// 好感度結果/会話ポイント好感度結果ウィンドウ.
			else if( m_bOpenResultWindow == true )
			{
				OpenResultWindow();
			}
			else
			{
				SetSceneEnd();
			}
		}
	}

	// シーンスタート.
	public void CallStartScene()
	{
		// ログフレームを破棄.
		foreach(GameObject _TextLogFrame in TextLogFrameObjList)
		{
			// ログ一覧破棄.
			Object.Destroy(_TextLogFrame);
		}
		// Frames from the previous scene are dropped so the log is rebuilt from index 0.
		TextLogFrameObjList.Clear();

		// BGMを止める前に一旦退避
		m_restoreBgmName = AdxSoundManager.GetInstance(true).GetCurrentBgmName();
		// Called after the name has been read. EventSceneEnd resumes that name, and for linked
		// scripts it is carried over through m_linkRestoreBgmName.
		AdxSoundManager.GetInstance( true ).Stop( AdxSoundManager.CueSheetType.BGM );

		// その他変数リセット.
		FadeMaskFull.SetActive(false);
		// Clears any text hiding left over from a previous scene.
		m_bDispOff = false;
		MenuBtn.SetActive(m_bEnableMenuBtn);

		// 会話スタート.
		m_StorySceneView.StartScene();
		
		// Auto play starts from the saved option (1 = on), and the timer is refilled to 2 seconds.
		// Releasing m_isDecide reopens the input that SetBeginAnim locked.
		m_bAutoPlay = PlayerPrefs.GetInt( "OptionStoryAutoPlay", 0 ) == 1;
		m_StorySceneView.SetTextAutoEnable( m_bAutoPlay );
		auto_timer = 2.0f;
		m_isDecide = false;
	}

	// シーン終了イベント.
	private void SetSceneEnd()
	{
		// 会話終了.
		m_StorySceneView.EndScene();

		// フェードマスク表示.
		FadeMaskFull.SetActive( true );
		
		// フェードマスクコールバック設定.
		TweenAlpha _Tween = null;
		// Fades the full mask the opposite way to SetBeginAnim, and registers EventSceneEnd as a
		// one-shot callback for when the fade finishes.
		SetTweenAlpha( FadeMaskFull, ref _Tween, 0f, 1.0f, 1.0f, UITweener.Method.EaseIn );
		EventDelegate _event = new EventDelegate();	
		_event.Set(this, "EventSceneEnd");
		EventDelegate.Add(_Tween.onFinished, _event,true);
	}

	// シーン終了.
	public void EventSceneEnd()
	{
		// リソース破棄.
		m_StorySceneView.Dispose();

		// Link Script 確認.
		if( m_linkInfo != null )
		{
			// A pending link replaces the normal end. The next script loads into this same object,
			// and the BGM restore and end callback wait for the last script in the chain.
			Debug.Log( "Link Script : " + m_linkInfo.linkScriptName );

			// リンクスクリプトをセットして頭から読んでいく.
			SetLinkScript();
			return;
		}

		// After linked scripts, m_restoreBgmName holds what CallStartScene read for the last
		// script, so the name carried by SetLinkScript takes over.
		if (m_linkRestoreBgmName != string.Empty)
		{
			m_restoreBgmName = m_linkRestoreBgmName;
			m_linkRestoreBgmName = string.Empty;
		}

		// 保存していたBGM再生(ドラマ一覧用)
		if (m_restoreBgmName != string.Empty)
		{
			AdxSoundManager.GetInstance(true).PlayBgm(m_restoreBgmName, false);
		}
		// コールバック.
		if( m_SceneEndCallbackFunc != null )
			m_SceneEndCallbackFunc();
	}
	/// <summary>
	/// BGM name kept across linked scripts; SetLinkScript fills it and EventSceneEnd consumes it.
	/// </summary>
	private string m_linkRestoreBgmName = string.Empty;
	// リンクスクリプトをセットして更新.
	private void SetLinkScript()
	{
		// リソース解放.
		AssetbundleLoader.UnloadUnusedAssets();

		// 次も退避していたBGMからの再生なら退避用変数に移す.
		if (m_restoreBgmName != string.Empty)
		{
			// Copied aside because CallStartScene for the linked script overwrites
			// m_restoreBgmName. An empty name leaves an earlier copy in place.
			m_linkRestoreBgmName = m_restoreBgmName;
		}

		// Same start path as a fresh call (reactivate, wait for preload, fade in), followed by
		// loading the linked script.
		AwakeStoryScene();
		LoadScript( m_linkInfo.linkScriptName );

		// Cleared so the linked script ends normally unless LinkInfo is set again.
		m_linkInfo = null;
	}

	// 報酬テクスチャコールバック.
	public void IconTexLoaded( UITexture _tex )
	{
		// Called when the reward icon has loaded: shows the texture and hides the sibling loading
		// indicator "IconLd".
		_tex.gameObject.SetActive(true);
		_tex.gameObject.transform.parent.FindChild("IconLd").gameObject.SetActive(false);
	}
	
	// 報酬情報セット.
	public void SetRewardData( AssetData.Asset _reward )
	{
		// A null or NONE asset leaves the reward flag off, so SkipEnd goes straight to the result
		// window or the fade-out.
		if (_reward == null || _reward.AssetType == AssetData.TYPE.NONE)
		{
			return;
		}
		m_bOpenRewardWindow = true;

		// 報酬情報セット.
		GameObject _frame = RewardFrame;
		Transform _iconTr = _frame.transform.FindChild("ItemFrame/Icon");
		m_rewardIconTex = _iconTr.GetSafeComponent<UITexture>();
		_iconTr.gameObject.SetActive(false);
		_frame.transform.FindChild("ItemFrame/IconLd").gameObject.SetActive(true);
		// The icon stays hidden and the loader shown until TextureAssetCallBack hands the texture
		// to IconTexLoaded.
		new TextureAssetCallBack(ref m_rewardIconTex, _reward.fileIconS, IconTexLoaded);

		// Label is name, "×" and count; for example, assetName "Coin" with assetNum 3 gives
		// "Coin×3".
		_frame.transform.FindChild("ItemFrame/Name").GetSafeComponent<UILabel>().text = _reward.assetName + "×" + _reward.assetNum.ToString();
	}

	// 報酬表示.
	private void OpenRewardWindow()
	{
		// Blocks touches behind the window and replays the frame's tween from the start.
		// onFinished is cleared so no leftover delegate fires when the open ends.
		GuardMask.SetActive(true);
		RewardFrame.SetActive(true);

		// アニメ登録.
		UITweener _modalTween = RewardFrame.GetSafeComponent<UITweener>();
		_modalTween.onFinished.Clear();

		// PlayForward sets the direction before ResetToBeginning, so the reset rewinds to the
		// forward start and the second PlayForward runs the full animation even if the tween was
		// mid-way. Every open and close below uses the same three calls.
		_modalTween.PlayForward();
		_modalTween.ResetToBeginning();
		_modalTween.PlayForward();
	}
	
	// 報酬消閉じる.
	public void CloseRewardWindow()
	{
		// Runs once per reward. The flag is cleared before SkipEnd, so SkipEnd moves on to the
		// result window or the end.
		if( m_bOpenRewardWindow == false )
		{
			return;
		}
		m_bOpenRewardWindow = false;

		GuardMask.SetActive(false);
		
		// アニメ登録.
		UITweener _modalTween = RewardFrame.GetSafeComponent<UITweener>();
		EventDelegate _event = new EventDelegate();	
		_event.Set(RewardFrame.GetSafeComponent<ActiveCtrl>(), "SetDisable");
		// When the reverse tween finishes, the frame's ActiveCtrl deactivates it.
		EventDelegate.Add(_modalTween.onFinished, _event,true);
		
		_modalTween.PlayReverse();
		_modalTween.ResetToBeginning();
		_modalTween.PlayReverse();

		// ストーリー開くウィンドウ確認
		if (OpenResultOpenStoryWindow() == false)
		{
			// With no story dialog to show, input is unlocked and SkipEnd continues the end
			// sequence.
			m_isDecide = false;
			SkipEnd();
		}
	}

	// 結果情報セット.
	public void SetResultData( GiftData.GiftResult result, bool isReceptionRoom )
	{
		// A null result leaves the result flag off. With isReceptionRoom true, OpenResultWindow
		// skips the window and fades out directly.
		if( result == null )
			return;

		m_bOpenResultWindow = true;

		m_isReceptionRoom = isReceptionRoom;
		gift_result = result;

		// Restarts the story dialog queue at the first entry of the new result's love_storyList.
		m_openstorylist_count = 0;
	}

	// 今、結果ウィンドウ開いてる？.
	public bool IsOpenResultWindow()
	{
		// True while any one of the four result frames is active.
		return ResultFrame.activeSelf || ResultFrameS.activeSelf || ResultFrameT.activeSelf || ResultFrameST.activeSelf;
	}

	// 結果表示.
	private void OpenResultWindow()
	{
		if( m_isReceptionRoom == true )
		{
			SetSceneEnd();
			return;
		}

		GuardMask.SetActive(true);

		// 適切なウィンドウ取得
		GameObject obj;
		StoryResultFrame frame;
		// Frame choice: talk points and love gain give ResultFrameT; talk points only give
		// ResultFrameST; love gain only gives ResultFrame; neither gives ResultFrameS.
		bool hasCv = (gift_result.cardRevolData != null);
		bool hasLovelyUp = (gift_result.love_up != 0);
		if (hasCv && hasLovelyUp)
		{
			obj = ResultFrameT;
			frame = obj.GetSafeComponent<StoryResultFrame>();
			obj.SetActive(true);
		}
		else if(hasCv)
		{
			obj = ResultFrameST;
			frame = obj.GetSafeComponent<StoryResultFrame>();
			obj.SetActive(true);
		}else if(hasLovelyUp){
			obj = ResultFrame;
			frame = obj.GetSafeComponent<StoryResultFrame>();
			obj.SetActive(true);
		}else{
			obj = ResultFrameS;
			frame = obj.GetSafeComponent<StoryResultFrame>();
			obj.SetActive(true);

		}

		// Hearts and love text appear only when love_up is non-zero, and the heart values are
		// passed with 100 subtracted. MAX is shown once love_before reaches lovelyLvMax × 100:
		// with lovelyLvMax 5, love_before 500 shows MAX and 480 shows love_up.
		if (hasLovelyUp)
		{
			//　増加量以外の情報は隠し要素.
			frame.SetHeart( gift_result.love_before - 100, gift_result.love_after - 100);

			string text;
			if (gift_result.love_before >= gift_result.lovelyLvMax * 100)
			{
				text = "[000000]・ラブLvが[ff0000]MAX[-]です";
			}else{
				text = "[000000]・ラブptが[ff0000]" + gift_result.love_up.ToString() + "[-]アップ！";
			}
		
			obj.transform.FindChild("HeartLabel").GetSafeComponent<UILabel>().text = text;
		}
		
		// Tension is always set; talk points are set only when cardRevolData exists.
		frame.SetTension(gift_result.tension_before,gift_result.tension_after);
		if( hasCv == true ){
			frame.SetTalkPoint(gift_result.cardRevolData);
		}

		// テンション表示.
		{
			string tensionText;

			// 現在のユーザーLvを取得.
			int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
			// ユーザーシステムデータ取得
			int mstId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
			MasterData.UserDataSystem userDataSystem = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(now, mstId);
			// Tension cap read from the user data system master for the player's current value and
			// system id.
			int limit = userDataSystem.tension_limit;

			// Below the cap the label shows after minus before; for example, 30 to 45 shows 15,
			// and it can show 0. At or above the cap it shows MAX.
			if (gift_result.tension_before < limit) {
				// テンション 0 増えた... とかなるときがあるので (前回比較なので) 文言調整
				int tensionGap = gift_result.tension_after - gift_result.tension_before;
				tensionText = "[000000]・テンションゲージが[ff0000]" + tensionGap.ToString () + "[-]アップ！";
			} else {
				tensionText = "[000000]・テンションゲージが[ff0000]MAX[-]です！";
			}
		
			obj.transform.FindChild("TensionGaugeBase/PointLabel").GetSafeComponent<UILabel>().text = tensionText;
		}

		// 常に手前に強制.
		RenderQueueModifier _renderQ = obj.GetSafeComponent<RenderQueueModifier>();
		// Cleared before the effect is rebuilt, then pointed at the visible result sign and reset
		// further down.
		_renderQ.Clear();
		
		// エフェクトが残っていたら消す.
		Transform eftParent = obj.transform.FindChild("Effect");
		// Effects from an earlier opening are destroyed, so only the new clone remains under
		// "Effect".
		foreach( Transform child in eftParent ){
			Object.Destroy( child.gameObject );
		}

		GameObject resultSign;
		GameObject eftRes;
		// One of three signs is shown with a matching effect prefab: _GREAT shows ReMarvel, _GOOD
		// shows ReFavorite, and any other result shows ReHappy.
		if( gift_result.result == GiftData.GiftResult.RESULT_TYPE._GREAT ){
			// 「とても」表示
			obj.transform.FindChild("ReFavorite").gameObject.SetActive( false );
			obj.transform.FindChild("ReHappy").gameObject.SetActive( false );
			resultSign = obj.transform.FindChild("ReMarvel").gameObject;
			resultSign.SetActive( true );
			eftRes = Resources.Load<GameObject>( "Live2D/effect/eff_win_marvellous" );
		}else if( gift_result.result == GiftData.GiftResult.RESULT_TYPE._GOOD ){
			// 「好感」表示
			obj.transform.FindChild("ReMarvel").gameObject.SetActive( false );
			obj.transform.FindChild("ReHappy").gameObject.SetActive( false );
			resultSign = obj.transform.FindChild("ReFavorite").gameObject;
			resultSign.SetActive( true );
			eftRes = Resources.Load<GameObject>( "Live2D/effect/eff_win_favorite" );
		}else{
			// 「ふつう」表示
			obj.transform.FindChild("ReMarvel").gameObject.SetActive( false );
			obj.transform.FindChild("ReFavorite").gameObject.SetActive( false );
			resultSign = obj.transform.FindChild("ReHappy").gameObject;
			resultSign.SetActive( true );
			eftRes = Resources.Load<GameObject>( "Live2D/effect/eff_win_happy" );
		}

		// エフェクトを生成し、子供にする
		GameObject eftClone = (GameObject)Instantiate( eftRes );
		eftClone.transform.parent = eftParent;
		eftClone.transform.localScale = eftRes.transform.localScale;
		eftClone.transform.localPosition = eftRes.transform.localPosition;
		eftClone.SetActive( true );

		_renderQ.m_target = resultSign.GetSafeComponent<UIWidget>();
		_renderQ.Reset();
		
		// アニメ登録.
		UITweener _modalTween = obj.GetSafeComponent<UITweener>();
		// Leftover delegates are removed, then frame.StartAnim is attached one-shot, so the
		// frame's own animation begins when the open tween ends.
		_modalTween.onFinished.Clear();
		
		EventDelegate _event = new EventDelegate();	
		_event.Set(frame,"StartAnim");
		EventDelegate.Add(_modalTween.onFinished, _event,true);
		
		_modalTween.PlayForward();
		_modalTween.ResetToBeginning();
		_modalTween.PlayForward();
	}

	// 結果消す.
	public void CloseResultWindow()
	{
		// Runs once per result, like CloseRewardWindow.
		if( m_bOpenResultWindow == false )
		{
			return;
		}
		m_bOpenResultWindow = false;

		GuardMask.SetActive(false);
	
		GameObject frame;
		// The active frame among ResultFrame, ResultFrameT and ResultFrameST is closed; otherwise
		// ResultFrameS is the one animated closed.
		if( ResultFrame.activeSelf == true )
			frame = ResultFrame;
		else if( ResultFrameT.activeSelf == true )
			frame = ResultFrameT;
		else if( ResultFrameST.activeSelf == true )
			frame = ResultFrameST;
		else 
			frame = ResultFrameS;
	
		// アニメ登録.
		UITweener _modalTween = frame.GetSafeComponent<UITweener>();
		// Clearing first stops a StartAnim left from an unfinished open from firing during the
		// close.
		_modalTween.onFinished.Clear();
		EventDelegate _event = new EventDelegate();	
		_event.Set(frame.GetSafeComponent<ActiveCtrl>(), "SetDisable");
		EventDelegate.Add(_modalTween.onFinished, _event,true);
		
		_modalTween.PlayReverse();
		_modalTween.ResetToBeginning();
		_modalTween.PlayReverse();

		// ストーリー開くウィンドウ確認
		if (OpenResultOpenStoryWindow() == false)
		{
			m_isDecide = false;
			SkipEnd();
		}
	}

	// 結果表示でストーリーが開くとき、そのウィンドウが閉じたら呼ぶコールバック
	private bool OpenResultOpenStoryWindow()
	{
		// Returns false when there is no list or every entry has been shown. Otherwise it opens
		// entry m_openstorylist_count and advances the index; with two entries, the third call
		// returns false.
		if (gift_result.love_storyList == null || gift_result.love_storyList.Count <= 0 || m_openstorylist_count >= gift_result.love_storyList.Count)
		{
			return false;
		}

		EventDelegate _event = new EventDelegate();	
		_event.Set(this, "CloseResultOpenStoryWindow");
		// Closing this dialog calls CloseResultOpenStoryWindow, which opens the next entry or
		// resumes SkipEnd.
		ResultOpenStory.m_finishCallback = _event;
		ResultOpenStory.OpenDialog(DramaData.STORY_TYPE.LOVELY, gift_result.love_storyList[m_openstorylist_count], true, false);
		m_openstorylist_count ++;
		return true;
	}

	/// <summary>
	/// Finish callback of ResultOpenStory: opens the next queued story dialog, or unlocks input and
	/// continues SkipEnd when the queue is empty.
	/// </summary>
	public void CloseResultOpenStoryWindow()
	{
		// 終端で必ずSkip
		// ストーリー開くウィンドウ確認
		if (OpenResultOpenStoryWindow() == false)
		{
			m_isDecide = false;
			SkipEnd();
		}
	}
	
	// サブメニューリストオープンボタン押下.
	public void PressOpenSubMenuList()
	{
		// Locked during transitions. Opening the menu also stops auto play and auto skip and
		// returns time to normal speed.
		if( m_isDecide == true )
			return;
				
		GuardMask.SetActive(true);
		
		SubMenuListBase.SetActive( true );	// UIはUInoticeManagerで制御されているため.
		
		// アニメ登録.
		UITweener _modalTween = SubMenuListBase.GetSafeComponent<UITweener>();
		_modalTween.onFinished.Clear();
		
		_modalTween.PlayForward();
		_modalTween.ResetToBeginning();
		_modalTween.PlayForward();
		
		m_bAutoPlay = false;
		m_StorySceneView.SetTextAutoEnable( m_bAutoPlay );
		m_bAutoSkip = false;
		Time.timeScale = 1.0f;
	}
	
	// サブメニューリスト消失前ボタンロック.
	public void PressCloseSubMenuList()
	{
		// Input stays locked from here until CloseSubMenuList runs at the end of the reverse
		// tween.
		m_isDecide = true;
		// アニメ登録.
		UITweener _modalTween = SubMenuListBase.GetSafeComponent<UITweener>();
		EventDelegate _event = new EventDelegate();	
		_event.Set(this, "CloseSubMenuList");
		EventDelegate.Add(_modalTween.onFinished, _event,true);
		
		_modalTween.PlayReverse();
		_modalTween.ResetToBeginning();
		_modalTween.PlayReverse();		
	}
	
	// サブメニューリスト消失.
	public void CloseSubMenuList()
	{
		SubMenuListBase.SetActive( false );	// UIはUInoticeManagerで制御されているため.
		
		GuardMask.SetActive(false);
		
		// Auto play is reloaded from the saved option, so a change made with the switch in the
		// menu takes effect here.
		m_bAutoPlay = PlayerPrefs.GetInt( "OptionStoryAutoPlay", 0 ) == 1;
		m_StorySceneView.SetTextAutoEnable( m_bAutoPlay );
		m_isDecide = false;
	}

	// テキストログリストセットアップ.
	private void SetupTextLogList()
	{
		// Builds frames only for new entries: with 4 frames and 6 log entries, frames 4 and 5 are
		// created.
		int _createCount = TextLogFrameObjList.Count;
		int _maxCount = m_StorySceneView.TextLogDataList.Count;
		if( _createCount < _maxCount )
		{
			for( int i = _createCount; i < _maxCount; ++i )
			{
				GameObject _Frame = (GameObject)Instantiate( TextLogFramePrefab );
				_Frame.transform.parent = TextLogList.transform;
				_Frame.transform.localScale = new Vector3( 1, 1, 1 );
				// Each frame sits 160 units below the one before; index 2 is at y = -320.
				_Frame.transform.localPosition = new Vector3( 0.0f, -160.0f * i );
				_Frame.name = "TextLogFrame" + i.ToString();
				
				_Frame.transform.FindChild( "LabelName" ).GetSafeComponent<UILabel>().text 
					= m_StorySceneView.TextLogDataList[i].name;
				_Frame.transform.FindChild( "LabelText" ).GetSafeComponent<UILabel>().text 
					= "[000000]" + m_StorySceneView.TextLogDataList[i].text;
				
				GameObject _voiceBtn = _Frame.transform.FindChild( "VoiceBtn" ).gameObject;
				if( m_StorySceneView.TextLogDataList[i].voices.Count > 0 )
				{
					_voiceBtn.SetActive( true );
					BtnMessageOnClickID _btn = _voiceBtn.GetSafeComponent<BtnMessageOnClickID>();
					// The index lets TextLogVoiceBtnOnClickID find this entry's voices when the
					// button notifies this object.
					_btn.ID = i;
					_btn.OnClickNotify = this.gameObject;
				}
				else
				{
					_voiceBtn.SetActive( false );
				}
				
				TextLogFrameObjList.Add( _Frame );
			}
			
			UIScrollView _sv = TextLogList.GetSafeComponent<UIScrollView>();
			// With more than three entries the scroll view starts at the bottom, at the latest
			// lines; otherwise at the top. This only runs when frames were added.
			if( _maxCount > 3 )
			{
				// 最初は下を見る.
				_sv.contentPivot = UIWidget.Pivot.Bottom;
			}
			else
			{
				// 最初は上を見る.
				_sv.contentPivot = UIWidget.Pivot.Top;
			}
			
			// リセット.
			_sv.ResetPosition();
		}
	}

	// テキストログリストオープンボタン押下.
	public void PressOpenTextLogList()
	{
		if( m_isDecide == true )
			return;
		
		// Uses the upper guard mask, and frames are added only for lines logged since the last
		// opening.
		GuardMaskTop.SetActive( true );
		
		TextLogListBase.SetActive( true );
		// アニメーションが途中で止まっている可能性があるため.
		TextLogListBase.transform.localScale = Vector3.one;

		// ログリストセットアップ.
		SetupTextLogList();

		// アニメ登録.
		UITweener _tween = TextLogListBase.GetSafeComponent<UITweener>();
		_tween.onFinished.Clear();
		
		_tween.PlayForward();
		_tween.ResetToBeginning();
		_tween.PlayForward();
	}
	
	// テキストログリスト消失前ボタンロック.
	public void PressCloseTextLogList()
	{
		// Also stops any log voice being replayed while the panel closes.
		m_isDecide = true;
		// アニメ登録.
		UITweener _tween = TextLogListBase.GetSafeComponent<UITweener>();
		EventDelegate _event = new EventDelegate();	
		_event.Set(this, "CloseTextLogList");
		EventDelegate.Add(_tween.onFinished, _event,true);
		
		_tween.PlayReverse();
		_tween.ResetToBeginning();
		_tween.PlayReverse();

		logVoice.Stop();
	}
	
	// テキストログリスト消失.
	public void CloseTextLogList()
	{
		TextLogListBase.SetActive( false );
		
		GuardMaskTop.SetActive( false );
		
		m_isDecide = false;
	}

	// 音声ボタン.
	public void TextLogVoiceBtnOnClickID( int _id )
	{
		// Stops the current log voice, then assigns and plays each voice cue of entry _id in turn
		// on the single CriAtomSource.
		logVoice.Stop();
		foreach( string _voice in m_StorySceneView.TextLogDataList[_id].voices )
		{
			logVoice.cueName = _voice;
			logVoice.Play();
		}		
	}
			
	// ボリューム設定オープンボタン押下.
	public void PressOpenVolumeSetting()
	{
		if( m_isDecide == true )
			return;
		
		// Same open and close pattern as the text log, also behind GuardMaskTop.
		GuardMaskTop.SetActive( true );
		
		VolumeSettingBase.SetActive( true );	// UIはUInoticeManagerで制御されているため.

		// アニメ登録.
		UITweener _tween = VolumeSettingBase.GetSafeComponent<UITweener>();
		_tween.onFinished.Clear();

		_tween.PlayForward();
		_tween.ResetToBeginning();
		_tween.PlayForward();
	}
	
	// ボリューム設定消失前ボタンロック.
	public void PressCloseVolumeSetting()
	{
		m_isDecide = true;
		// アニメ登録.
		UITweener _tween = VolumeSettingBase.GetSafeComponent<UITweener>();
		EventDelegate _event = new EventDelegate();	
		_event.Set(this, "CloseVolumeSetting");
		EventDelegate.Add(_tween.onFinished, _event,true);
		
		_tween.PlayReverse();
		_tween.ResetToBeginning();
		_tween.PlayReverse();		
	}
	
	// ボリューム設定消失.
	public void CloseVolumeSetting()
	{
		VolumeSettingBase.SetActive( false );	// UIはUInoticeManagerで制御されているため.
		
		GuardMaskTop.SetActive( false );
		
		m_isDecide = false;
	}
	
	// オートモードボタン押下.
	public void PressAutoMode()
	{
		// Turns auto play on for this scene only; the saved option is left unchanged.
		m_bAutoPlay = true;
		m_StorySceneView.SetTextAutoEnable( m_bAutoPlay );
	}

	// オートプレイスイッチ.
	public void OnValueChangeAutoPlaySw()
	{
		// UIProgressBar.current is the control raising the event; with none, nothing is saved.
		// Only the saved option changes, and the running scene picks it up at the next
		// CallStartScene or CloseSubMenuList.
		if (UIProgressBar.current == null)
		{
			return;
		}

		ContainerSwitchCtrl _sw = UIProgressBar.current as ContainerSwitchCtrl;
		PlayerPrefs.SetInt( "OptionStoryAutoPlay", _sw.valueSw == true ? 1 : 0 );
	}

	// スキップボタン押下.
	public void PressSkipMode()
	{
		// Auto skip keeps time at 100x until a choice appears, a tap cancels it, or the sub menu
		// opens. Meanwhile LateUpdate calls SkipEnd whenever the view is idle.
		m_bAutoSkip = true;
		Time.timeScale = 100f;
	}

	// テキスト非表示ボタン押下.
	public void PressDispOff()
	{
		// Hides the text and the menu; the next TapTextArea only shows them again.
		m_bDispOff = true;
		MenuBtn.SetActive(false);
		m_StorySceneView.DispTextArea(false);
	}

	// 終了.
	public void SetEnd()
	{
		// Input is locked before deactivation, and deactivation triggers OnDisable.
		m_isDecide = true;

		gameObject.SetActive( false );
		FadeMaskFull.SetActive(false);
	}

	// フラグセット.
	private bool m_bTapSkip = false;
	/// <summary>
	/// Set by SetRewardData, cleared by CloseRewardWindow.
	/// </summary>
	private bool m_bOpenRewardWindow = false;
	private UITexture m_rewardIconTex = null;
	/// <summary>
	/// Set by SetResultData, cleared by CloseResultWindow.
	/// </summary>
	private bool m_bOpenResultWindow = false;
	private bool m_isReceptionRoom = false;
	/// <summary>
	/// Index of the next love_storyList entry to open.
	/// </summary>
	private int m_openstorylist_count = 0;
	//----------------------------------------------------------------------------------
	// 開始のアニメ待機.
	private void SetBeginAnimWait()
	{
		// フェードマスク表示.
		FadeMaskFull.SetActive( true );
		// While this is set, Update polls the view's preload and then starts the fade-in.
		start_wait = true;
	}

	// 開始のアニメ.
	private void SetBeginAnim()
	{
		// フェードマスク表示.
		FadeMaskFull.SetActive( true );
		
		// フェードマスクコールバック設定.
		TweenAlpha _Tween = null;
		// Fades the full mask from opaque to clear over 1 second, then calls CallStartScene once.
		SetTweenAlpha( FadeMaskFull, ref _Tween, 1f, 0f, 1f, UITweener.Method.EaseIn );
		EventDelegate _event = new EventDelegate();	
		_event.Set(this, "CallStartScene");
		EventDelegate.Add(_Tween.onFinished, _event,true);
		
		// モーダルコンテンツ再生.
		foreach( UITweener _tween in ActiveTweeners )
		{
			_tween.Play( true );
			_tween.ResetToBeginning();
			_tween.Play( true );
		}

		// Input stays locked during the fade-in until CallStartScene releases it.
		m_isDecide = true;
	}
	private bool start_wait = false;	// 開始のアニメ待機
	/// <summary>
	/// Outcome of the voice pack check; when false, LoadFromScript strips voice commands from the
	/// script.
	/// </summary>
	private bool isVoicePlay = false;	// ボイスを再生するかの判定
	//----------------------------------------------------------------------------------
	// オートタイマー
	private float auto_timer = 2.0f;
	/// <summary>
	/// Auto-play flag; while it is set, Update counts auto_timer down and calls SkipEnd when it
	/// runs out.
	/// </summary>
	private bool m_bAutoPlay = false;
	private bool m_bAutoSkip = false;
	private bool m_bDispOff = false;

	//----------------------------------------------------------------------------------
	private CriAtomSource logVoice = null;

	//----------------------------------------------------------------------------------
	private void Awake()
	{
		m_isDecide = false;
		start_wait = false;

		// ログボイスコンポーネント追加.
		if( logVoice == null )
		{
			// Added once and used only to replay voices from the text log.
			logVoice = gameObject.AddComponent<CriAtomSource>();
		}

		// オートプレイスイッチのコールバック登録.
		AutoPlayToggleSw.m_onChangeValueSw = new EventDelegate( OnValueChangeAutoPlaySw );
		AutoPlayToggleSw.valueSw = PlayerPrefs.GetInt( "OptionStoryAutoPlay", 0 ) == 1;

		m_bAutoPlay = false;
	}

	/// <summary>
	/// Starts playback for each script: reactivates the object, frees memory, shows the mask and
	/// waits for preload, then loads a preset script if one was given.
	/// </summary>
	public void AwakeStoryScene()
	{
		gameObject.SetActive( true );

		System.GC.Collect();
		AssetbundleLoader.UnloadUnusedAssets();
		// Shows the full mask, and Update then waits for the view's preload before fading in.
		SetBeginAnimWait();

		// スクリプトをセット
		if( preset_script_name != string.Empty )
		{
			// The preset is consumed once; linked scripts go straight to LoadScript.
			LoadScript( preset_script_name );
			preset_script_name = string.Empty;
		}
	}
	
	/// <summary>
	/// Runs on SetEnd and on any other deactivation: frees memory and saves the sound volume.
	/// </summary>
	private void OnDisable()
	{
		System.GC.Collect();
		AssetbundleLoader.UnloadUnusedAssets();
		
		// Volume is saved only when GetInstance(false) returns an instance.
		if( AdxSoundManager.GetInstance( false ) != null )
		{
			AdxSoundManager.GetInstance( true ).SaveVolume();
		}
	}
	
	//----------------------------------------------------------------------------------
	// スクリプトプリセット.
	private string preset_script_name = string.Empty;

	//  変数の受け渡し
	public void LoadScriptPreset( string _filename )
	{
		preset_script_name = _filename;
	}

	/// <summary>
	/// Downloads the listed packs in turn, waiting for each existence check before starting its
	/// download. It then waits for all installs while updating the gauge, pauses half a second, and
	/// binds each pack, waiting for each bind.
	/// </summary>
	IEnumerator downloadDramaVoiceCPK(List<string> files)
	{
		// 必要なパックファイルの存在確認＆必要なら自動ダウンロード開始
		foreach (string filename in files)
		{
			Debug.Log ("DramaVoice Download Start fileName = " + filename);
			AdxFileManager.GetInstance (true).CheckExistCpkFile (filename);
			while (AdxFileManager.GetInstance (true).IsFinishCheckExistCpkFileAll () == false)
				yield return null;
			AdxFileManager.GetInstance (true).StartDownLoadCpkFile (filename);
		}
		// DL待ち
		while (AdxFileManager.GetInstance (true).IsFinishInstallCpkFileAll () == false)
		{
			// プログレス更新
			m_progress.value = AdxFileManager.GetInstance (true).GetInstallProgressAll ();
			yield return null;
		}

		// cpkファイルインストールからインデックス展開まで待つ
		yield return new WaitForSeconds(0.5f);

		// DLしたパックを使えるように
		foreach (string filename in files)
		{
			// パックコンテンツをバインド
			AdxFileManager.GetInstance (true).BindCpkFile (filename, 0);

			// バインド待ち
			while (AdxFileManager.GetInstance (true).IsBindCpkFileAll () == false)
				yield return null;
		}
	}

	// スクリプトロード.
	public void LoadScript( string _filename )
	{
		// The view is reset before the coroutine fills it.
		m_StorySceneView.Init();
		StartCoroutine(coLoadAdxScript(_filename));
	}

	/// <summary>
	/// Reads "&lt;folder&gt;&lt;name&gt;.txt" through the ADX binder; a name containing "pd_"
	/// anywhere uses the gift folder. Buttons stay hidden until LoadFromScript finishes, then
	/// EnableMenuBtn restores them.
	/// </summary>
	public IEnumerator coLoadAdxScript( string _filename )
	{
		// シナリオロード中.メニューボタンを非表示にする
		MenuBtn.SetActive(false);
		SkipBtn.SetActive(false);

		string path;
		if( _filename.IndexOf( "pd_" ) >= 0 )
		{
			path = "drama/gift/";	// プレゼントドラマ.
		}else{
			path = "drama/story/";	// チュートリアルとかに使うドラマ.
		}
		
		// The third argument passes 1 MiB (1024 × 1024) to CriFsUtility.LoadFile.
		CriFsLoadFileRequest request = CriFsUtility.LoadFile(
			AdxFileManager.GetInstance(true).GetBinder(),
			path + _filename + ".txt",
			1024 * 1024);
		yield return request.WaitForDone( this );		// ここはwhile(CriFsLoadFileRequest.isDone == false){yield return null;}
		
		string script;
		if (request.error == null)
		{
			// 必ずUTF16なはず.
			Encoding enc = Encoding.GetEncoding("utf-16");
			// Decoded as little-endian UTF-16 whatever the bytes are.
			script = enc.GetString(request.bytes);

			// 先頭にbom(zero width space, 文字列で扱う場合、通常'\uFEFF')が含まれてた時は除去.
			// UnicodeEncoding.Unicode(UTF-16)を利用してbomじゃなくobjの型変換時に取り出してた影響で発生したバグ？.
			if (script.Length > 0 && script[0] == 0xFEFF)
			{
				script = script.Substring(1);
			}
		}
		else
		{
			// Any load error falls back to the bundled script_notfound text, so the scene still
			// plays and the error is logged.
			TextAsset textAsset = Resources.Load("Live2D/script_notfound") as TextAsset;
			script = textAsset.text;
			Debug.LogError ("Drama Script File Not Found : " + _filename);
		}

		// Buttons return only after LoadFromScript, including its 1.5-second wait.
		yield return StartCoroutine(LoadFromScript(script));
		EnableMenuBtn(m_bEnableMenuBtn);
	}

	IEnumerator LoadFromScript(string script)
	{
		if (isTurorial == false)
		{
			// ボイス処理
			// ボイスが無ければスキップ
			isVoicePlay = false;
			// Voice commands are collected and checked, and packs are downloaded if the player
			// agrees; the callback stores the outcome.
			List<string > voiceLiset = getDramaVoiceList (script);
			yield return StartCoroutine (ConfirmCpkDownload (voiceLiset, (bool result) => {
				// true = 音声あり, false = 音声なし
				isVoicePlay = result;
			}));

			if (isVoicePlay == false)
			{
				Debug.Log ("don't play voice.");
				// 音声なしの場合、音声スクリプトを除去
				var pattern = @"Drama[V|v]oice[0-9]*";
				var replacement = StorySceneView.NoVoice;
				script = Regex.Replace (script, pattern, replacement);
			}
		}
		
		// The script goes to the view as TSV; the 1.5-second wait after it delays
		// coLoadAdxScript's button restore.
		SetLoadAsset(script);

		yield return new WaitForSeconds(1.5f);
	}

	// ドラマボイスファイルが存在するかを確認し、無い物をダウンロードする
	IEnumerator ConfirmCpkDownload(ICollection<string > voiceList, System.Action<bool> callback)
	{
		// Reports through the callback. The flag turns true when a listed pack is already on the
		// device or a download ran, and onCloseDialog clears it. Packs already present are bound
		// at once; missing ones go to downloadList. An empty list reports false.
		isVoicePlay = false;

		if (voiceList.Count > 0)
		{
			isPositiveClicked = false;

			// DL必要なリスト
			List<string > downloadList = new List<string>();

			// 現在使用しているパックを取得.
			AdxFileManager adxFileManager = AdxFileManager.GetInstance (true);
			foreach (string voiceFileName in voiceList) {
				if (adxFileManager.isCpkFileExistInDevice (voiceFileName)) {
					// 既にダウンロード確認できているので、パックファイルをバインドしておく
					isVoicePlay = true;
					adxFileManager.BindCpk (voiceFileName, 0);
				} else {
					// パックファイルが無い
					downloadList.Add (voiceFileName);
				}
			}
			// バインド待ち
			while (AdxFileManager.GetInstance (true).IsBindCpkFileAll () == false)
				yield return null;

			// ファイルが0件ならスキップ
			if (downloadList.Count > 0)
			{
				// ナウローディングが表示されてるから非表示にする
				FadeMaskFull.SetActive(false);

				
				// 確定UIを出力
				if (m_confirmDialogGo == null) {
					// Created the first time it is needed and reused afterwards.
					m_confirmDialogGo = (GameObject)Instantiate (Resources.Load ("Prefab/Common/CommonDialog"));
					m_confirmDialogCtrl = m_confirmDialogGo.GetComponent<CommonDialog> ();
				}

				if ( m_progress == null )
				{
					GameObject progress = (GameObject)Instantiate (Resources.Load ("Prefab/Common/DownloadProgress"));
					m_progress = progress.GetComponent<LoadGaugeBase> ();
					m_progress.value = 0.0f;

					// プログレスバーの更新は OnEnable() (LoadGaugeBaseが継承してる DispSuccessGauge内のコールバック) で登録してるみたいだから、
					// 初期化中に表示と値の設定をすると表示がバグるので、一度初期化してから非表示のままセットし直して、再度表示する
					yield return null;
					progress.transform.localPosition = new Vector3 (0.0f, -270.0f, 0.0f);
					progress.SetActive (false);
				}
				
				// ダウンロード前なので
				isPositiveClicked = false;
				// The negative button is "再生しない" and the positive "再生する". Positive calls
				// onOKDialog, closing calls onCloseDialog, and the corner close button is hidden.
				m_confirmDialogCtrl.OpenMessage ("ボイスデータ・SEのDL確認"
				                                 , "ドラマボイスデータ・SEを再生しますか？ \n"
				                                 + "※再生する場合は、ボイスデータ・SEがDLされます。"
				                                 , "再生しない"
				                                 , "再生する");
				m_confirmDialogCtrl.SetPositiveCallback (onOKDialog);
				m_confirmDialogCtrl.SetCloseCallback (onCloseDialog);
				// [x] ボタンを出さない
				m_confirmDialogCtrl.SetCloseBtnVisiable (false);

				// ダウンロードに進む選択を押すまで
				while (m_confirmDialogGo.gameObject.activeSelf && isPositiveClicked == false)
					yield return null;

				// Runs once per positive press because the flag is cleared at the top; the
				// download finishes before the mask returns.
				while(isPositiveClicked){
					// OKボタン
					AdxFileManager.GetInstance (true).FinishInstallCpkFileAll ();
					isPositiveClicked = false;

					m_progress.value = 0.0f;
					m_progress.gameObject.SetActive(true);

					// ダウンロード処理が終了するまで待つ
					yield return StartCoroutine (downloadDramaVoiceCPK (downloadList));

					// ナウローディング.
					FadeMaskFull.SetActive(true);

					isVoicePlay = true;

					// ダウンロードバーを非表示に
					m_progress.gameObject.SetActive(false);
				}

				// Dialog and gauge are hidden whichever choice was made.
				m_confirmDialogCtrl.CloseDiaog ();
				m_progress.gameObject.SetActive (false);

			} // if (downloadList.Count > 0)
		} // if (voiceList.Count > 0)
		
		callback (isVoicePlay);
	}

	// ボタンコールバック
	void  onOKDialog()
	{
		// ダウンロードに進むかの確認が終了して、ナウローディングに切り変わる
		m_confirmDialogCtrl.SetLoadingMode ();
		// Switches the dialog to loading mode and releases the wait loop in ConfirmCpkDownload.
		isPositiveClicked = true;
	}
	/// <summary>
	/// Called when the dialog closes; clears the voice flag.
	/// </summary>
	void  onCloseDialog()
	{
		isVoicePlay = false;
		// ダウンロード確認もせず閉じちゃうのは、ストーリー再生を考えると次のウィンドウが表示されて破綻するので、
		// closeのボタンは外す
	}


	//----------------------------------------------------------------------------------
	// TSV書式の文字列を行と列を含んだリストに展開する.
	private List<List<string[]>> ParseTSV( string _tsv )
	{
		// Splits text into pages of rows. A row whose first field is an integer starts a new page
		// and is not stored; other rows join the current page, and rows before the first header
		// are dropped. For example, "1", "a\tb", "2", "c" gives two pages: [a, b, ""] and [c, ""].
		List<List<string[]>> _result = new List<List<string[]>>();
		_result.Clear();
		
		// Only "\r\n" separates rows, so LF-only text becomes a single row.
		string[] _pagedata = _tsv.Split (new string[]{ "\r\n" }, System.StringSplitOptions.None);
		List<string[]> _page = null;
		for (int i = 0; i < _pagedata.Length; i++) {
			// 後段で分割判断がつくように文字列を足しておく。
			_pagedata[i] += "\t";
			
			// The appended tab guarantees at least two fields, so a row with no tab still splits
			// into [text, ""].
			string[] _linedata = _pagedata [i].Split ('\t');
			int _parseResult;
			if( int.TryParse( _linedata[0], out _parseResult ) )
			{
				// ページの区切りを認識.
				if( _page != null )
				{
					_result.Add( _page );
				}
				
				// 新しいページを作成.
				_page = new List<string[]>();
			}
			else if( _page != null )
			{
				_page.Add( _linedata );
			}
		}
		
		// 最後のページを登録.
		if( _page != null )
		{
			_result.Add( _page );
		}
		
		return _result;
	}
	private List<List<string[]>> m_SceneData = new List<List<string[]>>();


	/// <summary>
	/// Returns each voice pack name once, in order of first appearance. The class [V|v] matches
	/// "V", "v" or "|".
	/// </summary>
	private List<string > getDramaVoiceList (string _script)
	{
		// DramaVoice***を抽出正規表現で回すとボイスリストを生成可能
		var aregex = new Regex(@"Drama[V|v]oice[0-9]*");
		var matches = aregex.Matches (_script);
		var vidList = new List<string> ();
		foreach (Match m in matches) {
			if (vidList.Contains (m.Value)) {
				continue;
			}
			// The character at index 5, right after "Drama", is forced to "V"; for example,
			// "Dramavoice12" becomes "DramaVoice12".
			var fileName = m.Value.Remove(5,1).Insert(5, "V");
			vidList.Add (fileName);
		}

		// Contains compares raw matches while the stored names are normalized, so "DramaVoice3"
		// and "Dramavoice3" can both be added; Distinct merges them.
		vidList = vidList.Distinct ().ToList ();
		return vidList;
	}

	// テキストデータをセット.
	public void SetLoadAsset( string _script )
	{
		// userStatus がnullはシナリオセレクトからのみ呼ばれるデバッグ用の処理.
		if( Singleton<UserStatus>.GetInstance().playerBasic != null )
		{
			// The player name is set only when playerBasic exists, and the script is then parsed
			// by the view as TSV.
			m_StorySceneView.PlayerNameCalled = Singleton<UserStatus>.GetInstance().playerBasic.nameReal;
		}

		m_StorySceneView.SetScript( _script, StorySceneView.SCRIPTDATATYPE._TSV );
	}

	// TSVファイルの市iアクセスは破滅的に遅いため、ロードしたデータでシナリオシーンを単品で起動させる
	public void LoadFromTextAsset(TextAsset textAsset)
	{
		// Plays a script from a TextAsset without the ADX file load or AwakeStoryScene; voice
		// handling still runs in LoadFromScript.
		if( Singleton<UserStatus>.GetInstance().playerBasic != null )
		{
			m_StorySceneView.PlayerNameCalled = Singleton<UserStatus>.GetInstance().playerBasic.nameReal;
		}

		m_StorySceneView.Init();
		StartCoroutine(LoadFromScript(textAsset.text));
	}

	//----------------------------------------------------------------------------------
	private new void Update()
	{
		// Before the start, Update waits on preload; after it, Update runs the auto-play timer.
		if( start_wait == true )
		{
			// 必要ならここで待つ. 開始前のロード待ちとか.
			if(m_StorySceneView.IsPreLoadFinshed())
			{
				m_StorySceneView.PreStartScene();
				SetBeginAnim();
				start_wait = false;
			}
		}
		else
		{
			// オートモード処理
			if( m_bAutoPlay == true )
			{
				// Counts down only while the view has no choice, text, voice, fade, animation or
				// effect active. Time.deltaTime is scaled, so at the 100x skip speed the 2-second
				// wait lasts about 0.02 real seconds.
				if( m_StorySceneView.isSelectEnable() == false && 
					m_StorySceneView.isTextActive() == false &&
					m_StorySceneView.isVoiceActive() == false && 
					m_StorySceneView.isFadeMaskActive() == false && 
					m_StorySceneView.isAnimActive() == false &&
					m_StorySceneView.isEffectActive() == false )
				{
					auto_timer -= Time.deltaTime;
					if( auto_timer <= 0.0f )
					{
						SkipEnd();
					}
				}
				else
				{
					// While a voice plays, the timer is held at 0.5, so the next line comes half a
					// second after the voice ends; otherwise it comes 2 seconds after the last
					// activity.
					if( m_StorySceneView.isVoiceActive() == true )
					{
						auto_timer = 0.5f;
					}
					else
					{
						auto_timer = 2.0f;
					}
				}
			}
			else
			{
				// ここは常に2でいいみたい.
				auto_timer = 2.0f;
			}
		}
	}

	/// <summary>
	/// Runs after Update each frame and handles choices and skipping.
	/// </summary>
	private void LateUpdate()
	{
		// A showing choice cancels auto skip, and the story advances once WaitSelectInput reports
		// an answer.
		if( m_StorySceneView.isSelectEnable() == true )
		{
			if( m_bAutoSkip == true )
			{
				m_bAutoSkip = false;
				Time.timeScale = 1.0f;
			}
			
			// カード表示中なら選択肢入力して終了.
			if( m_StorySceneView.WaitSelectInput() )
			{
				SkipEnd();
			}
		}
		else if( m_bAutoSkip == true || m_bTapSkip == true )
		{
			// 演出の終了を待ってから.
			if( 
				m_StorySceneView.isTextActive() == false &&
				m_StorySceneView.isFadeMaskActive() == false && 
				m_StorySceneView.isAnimActive() == false && 
				m_StorySceneView.isEffectActive() == false )
			{
				// A skip advances only after the current text, fade, animation and effect have
				// finished, so at most one scene per idle frame.
				SkipEnd();
			}
		}
	}

	/// <summary>
	/// Always returns true.
	/// </summary>
	public bool GetIsReturn()
	{
		return true;
	}
}
