/*
 * Drives a scripted theatre-menu tutorial as a per-frame state machine that shows character
 * messages, points an arrow and a highlighted area at parts of the screen, and hands control to
 * the player once. Awake gathers the scene components, loads the message list and starts a
 * fade-in. The fade callback moves m_step to START, and Update then runs. A tap, routed through
 * OnTapEvent and OnClickText, either completes the typing text or moves to CHECK_NEXT. CHECK_NEXT
 * branches on m_messageCount, which counts the messages already opened, to choose the next
 * guidance step.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialMenuBaseMain : SystemCtrlBase 
{

	/// <summary>
	/// FADE_IN is 0, the default of m_step, and Update has no case for it, so nothing happens until
	/// OnFinishedStartFadeIn sets START.
	/// </summary>
	private enum TUTORIAL_STEP
	{
		FADE_IN = 0,		// フェードイン開始は外部から
		START,
		MSG_SHOW,
		MSG_WAIT,
		CHECK_NEXT,
		WAIT_TO_MSG_SHOW,
		CLOSE_MSG,
		ATTENTION_FOOTER,
		ATTENTION_VISITOR,
		PLAY_WAIT,
		FINISH,
	}

	/// <summary>
	/// The values are compared with m_messageCount after ShowMessage has incremented it, so each
	/// value means "this many messages have been shown", not "this message is next".
	/// </summary>
	private enum MESSAGE_STEP
	{
		START_0 = 0,
		START_1,
		INFO_VISITOR_0,
		INFO_VISITOR_1,
		INFO_GETFRUIT,
		INFO_EP,
		FINISH,
	}

	// Private members.
	private TUTORIAL_STEP m_step;

	 /// <summary>
	 /// The six entries are copied into m_tutorialMessage in Awake. MESSAGE_STEP.FINISH is also 6,
	 /// so the final CHECK_NEXT is reached just as the list runs out.
	 /// </summary>
	 private string[] testMessage = new string[]
    {
        "[chara:1][face:1][red]劇場[black]にようこそ！[wait:30][br]" +
        "[black]ここでは[red]劇場[black]の使い方について説明するね。[wait:30][br]",

        "[chara:1][face:1][black]これは劇場で利用できる機能が集まった[red]劇場メニュー[black]。[wait:30][br]" +
        "[black]劇場の[red]レイアウト変更[black]や[red]おでかけ[black]ができるよ。[wait:30][br]",

        "[chara:1][face:1][black]ここにいるのは、俺たちの公演を見に来てくれた[red]お客様[black]だよ。[wait:30][br]" +
        "[black]せっかくだから感想を聞いてみようか。[wait:30][br]",

        "[chara:1][face:1][black]矢印にそって、観客をなぞってみて。[wait:30][br]",

        "[chara:1][face:2][black]こんな風に[red]☆[black]がついた観客を触ると、[wait:30][br]" +
        "[black]感動エネルギーである[red]☆[black]を集めることができるんだ。[wait:30][br]",

        "[chara:1][face:1][black]☆は楽屋の[red]差し入れ[black]や[red]インテリア[black]と交換できるよ。[wait:30][br]" +
        "[red]しばらくする[black]とまた[red]☆が現れる[black]から、こまめにのぞいみてね。[wait:30][br]",
    };
	
	// コメント表示リスト.
	List< string > m_tutorialMessage;
	
	// キャラメッセージウィンドウ.
	CharaMsgWndCtrl m_charaMsgWndCtrl;
	
	/// <summary>
	/// Holds the index of the next message to open, which is also the number already opened. It is
	/// read by CHECK_NEXT.
	/// </summary>
	int m_messageCount;

	//矢印
	private Transform m_attentionArrow;
	//矢印の座標リスト
	Vector3[] attentionPosList = new Vector3[]
	{
		new Vector3( 320f, 166f, 0f ), new Vector3( 320f, 51f, 0f), new Vector3(-310f, 228f, 0f), new Vector3(343f, 18f, 0f), new Vector3(66f, 223f, 0f), 
		new Vector3(-62f, 187f, 0f)
	};
	//矢印の回転リスト
	float[] attentionRotateList = new float[]
	{
		0f, 0f, 180f, 270f, 180f, 270f
	};
	//指定エリア
	private UISprite m_attentionAreaSpr;
	private TweenScale m_attentionAreaScale;
	//指定エリアの座標リスト
	Vector3[] attentionAreaPosList = new Vector3[]
	{
		new Vector3( 506f, 170f, 0f), new Vector3( 506f, 56f, 0f), new Vector3(-477f, 229f, 0f), 
		new Vector3(372f, -162f, 0f), new Vector3(-214f, 206f, 0f)
	};
	//指定エリアのサイズリスト
	Vector2[] attentionAreaSizeList = new Vector2[]
	{
		new Vector2(145, 145), new Vector2(145, 145), new Vector2(200, 200), new Vector2(409, 135), new Vector2(380, 149)
	};

	/// <summary>
	/// Holds the seconds left before WAIT_TO_MSG_SHOW returns to MSG_SHOW. It is set to 2.0 after
	/// the footer highlight and 0.5 after the visitor arrow.
	/// </summary>
	private float m_wait;

	//黒幕
	private TweenAlpha m_fadeBlackFillter;

	//くり抜き用マスクレイヤー
	private MaskLayerCtrl m_maskLayerCtrl;
	//くりぬく範囲のリスト
	Rect[] maskLayerRectList = new Rect[]
	{
		new Rect(505, 168, 158, 160), new Rect(505, 55, 158, 160), new Rect(-478, 228, 220, 220), new Rect(366, -168, 416, 163), new Rect(-215, 205, 413, 172), 
	};

	//メインシーン
	private TheaterMain m_theaterMain;

	//画面全体のタップエリア（OKがでたら戻ろう）
	private GameObject m_tapArea;

	//トップUIのTween
	private TweenPosition m_returnTp;//[もどる]ボタン
	private TweenPosition m_titleTp;//タイトルフレーム
	private TweenPosition m_epTp;//当日EP
	private TweenPosition m_lookTp;//ルックス
	private TweenPosition m_footerTp;//フッター

	//カーテン
	private TheatreCurtainCtrl m_curtainCtrl;


	private void Awake()
	{
		// メッセージコントローラ取得.
		m_tutorialMessage = new List<string>();
		
		// 吹き出しコントローラ取得.
		m_charaMsgWndCtrl = Extensions.SafeFind( transform, "CharacterMessageWindow" ).GetSafeComponent<CharaMsgWndCtrl>();
		// Registers OnDispFinishedText as the window's display-finished callback. That method is
		// empty, so progress depends only on taps handled in OnClickText.
		m_charaMsgWndCtrl.SetDispFinishCallback( new EventDelegate.Callback(OnDispFinishedText) );

		//黒幕
		var frontPanel = Extensions.SafeFind( transform, "FrontPanel" );
		m_fadeBlackFillter = Extensions.SafeFind( frontPanel, "FadeBlackFillter" ).GetSafeComponent<TweenAlpha>();

		// モジュールセット.
		var menuPanel = Extensions.SafeFind( transform, "MenuPanel" );
		m_theaterMain = Extensions.SafeFind( menuPanel, "TheaterMain" ).GetSafeComponent<TheaterMain>();
		m_theaterMain.Setting();

		// ポインタ位置.
		m_attentionArrow = Extensions.SafeFind( menuPanel, "AttentionArrowBase" );

		//指定エリア
		m_attentionAreaScale = Extensions.SafeFind( menuPanel, "AttentionAreaBase" ).GetSafeComponent<TweenScale>();
		m_attentionAreaSpr = Extensions.SafeFind( m_attentionAreaScale.transform, "AttentionAreaSpr" ).GetSafeComponent<UISprite>();

		//くり抜き用マスクレイヤー
		m_maskLayerCtrl = Extensions.SafeFind( menuPanel.transform, "MaskLayer" ).GetSafeComponent<MaskLayerCtrl>();


		//アニメーション系

		//カーテン
		m_curtainCtrl = Extensions.SafeFind( menuPanel.transform, "TheatreDropCurtain" ).GetSafeComponent<TheatreCurtainCtrl>();

		//[もどる]と[リストへ]表示切り替え用
        m_returnTp = Extensions.SafeFind( transform, "MenuPanel/UIBase/HeaderBase/BtnReturn" ).GetSafeComponent<TweenPosition>();
		//タイトルフレーム
        m_titleTp = Extensions.SafeFind( transform, "MenuPanel/UIBase/HeaderBase/TitleFrameBase" ).GetSafeComponent<TweenPosition>();
		//EP
        m_epTp = Extensions.SafeFind( transform, "MenuPanel/UIBase/HeaderBase/EpBase" ).GetSafeComponent<TweenPosition>();
		//ルックス
        m_lookTp = Extensions.SafeFind( transform, "MenuPanel/UIBase/HeaderBase/BtnLook" ).GetSafeComponent<TweenPosition>();
		//フッター
		m_footerTp = Extensions.SafeFind( transform, "MenuPanel/UIBase/FooterBase" ).GetSafeComponent<TweenPosition>();


		//スキップ時に使うタップエリア（OKがでたら戻ろう）
		m_tapArea = Extensions.SafeFind( transform, "TapArea" ).gameObject;

		//------------------------------------------
		// ここからシーン独自の処理
		//------------------------------------------
		for( int i=0; i<testMessage.Length; i++ )
		{
			m_tutorialMessage.Add( testMessage[i] );
		}

		// Starts at the first message. Because ShowMessage increments after opening, the first
		// CHECK_NEXT sees 1.
		m_messageCount = 0;

		//プレゼント数表示
		Extensions.SafeFind( transform, "MenuPanel/UIBase/FooterBase/BtnBackstage/ButtonImage/PresentNumLabel" ).GetSafeComponent<UILabel>().text = ""+Singleton<UserStatus>.GetInstance().playerState.giftSendNum;

		// This is the only path to OnFinishedStartFadeIn, which is what moves m_step off FADE_IN.
		BeginGuardFadeIn( 0.5f, Color.white, OnFinishedStartFadeIn );
	}

	//ゲーム起動時のフェードインが完了したときに呼ばれる
	private void OnFinishedStartFadeIn()
	{

        // Plays the header and footer tweens forward, including the EP tween, which AllUIDisp
        // leaves alone.
        m_returnTp.PlayForward();
		m_titleTp.PlayForward();
		m_epTp.PlayForward();
		m_lookTp.PlayForward();
		m_footerTp.PlayForward();
			
		//カーテン
		m_curtainCtrl.Setting( OnFinishedCurtainOpen );
		// The curtain callback is empty, so the tutorial starts at START without waiting for the
		// curtain to finish.
		m_curtainCtrl.Play();

		//ステップをまえへすすめる
        m_step = TUTORIAL_STEP.START;
	}

	//カーテンオープン
	private void OnFinishedCurtainOpen()
	{

	}

	//UI表示系
	public void AllUIDisp(bool isForward_)
	{
		//HeaderBase
		if( isForward_ )
		{
			// isForward_ true plays the return, title, look and footer tweens forward, and false
			// plays them in reverse. The EP tween is left as it is.
			m_returnTp.PlayForward();
			m_titleTp.PlayForward();
			m_lookTp.PlayForward();
			m_footerTp.PlayForward();
		}
        else
		{
			m_returnTp.PlayReverse();
			m_titleTp.PlayReverse();
			m_lookTp.PlayReverse();
			m_footerTp.PlayReverse();
		}
	}


	public void OnTapEvent()
	{
		// Taps are forwarded unchanged to OnClickText.
		OnClickText();
	}

	private void SetAttentionArrow( Vector3 pos_, float rotate_ )
	{
		// The arrow is activated before it is placed, and this also plays the attention sound.
		ShowAttentionArrow( true );

        m_attentionArrow.localPosition = pos_;
        // This sets the world rotation about Z, not the local one. The value 270 is used for both
        // the footer and visitor positions.
        m_attentionArrow.eulerAngles = new Vector3( 0f, 0f, rotate_ );
	}

	private void SetAttentionArea( Vector3 pos_, Vector2 size_ )
	{
		// Fractional sizes are truncated by the int cast, so 145.9 becomes 145.
		m_attentionAreaSpr.width = (int)size_.x;
		m_attentionAreaSpr.height = (int)size_.y;
		m_attentionAreaScale.transform.localPosition = pos_;
		// Scale is zeroed and the tween reset before playing, so the highlight grows in again each
		// time even if it was already visible.
		m_attentionAreaScale.transform.localScale = Vector3.zero;

		ShowAttentionArea( true );
		m_attentionAreaScale.ResetToBeginning();
		m_attentionAreaScale.PlayForward();
	}
	
	//矢印、エリアの設定
	private void ShowAttentionArrow( bool flag_ )
	{
        m_attentionArrow.gameObject.SetActive( flag_ );

        // The sound plays whenever this is called, including when hiding with false.
        Singleton<ValreTo>.GetInstance().PlaySE( "yt_79", AdxSoundManager.CueSheetType.COMMON_SE, false );
	}
	private void ShowAttentionArea( bool flag_ )
	{
		m_attentionAreaScale.transform.gameObject.SetActive( flag_ );
	}



	// テキストクリック時に呼ばれる.
	public void OnClickText()
	{
		// 表示中にクリックが押されたらテキスト一括表示させる.
		if( m_charaMsgWndCtrl.IsDispFinished() == false )
		{
			// While text is still typing, the first tap only completes it, and m_step stays
			// MSG_WAIT. A second tap is needed to advance.
			m_charaMsgWndCtrl.SetDispAllMes();
		}
		else
		{
			// The tap area is disabled here so further taps cannot retrigger CHECK_NEXT until
			// ShowMessage enables it again.
			m_step = TUTORIAL_STEP.CHECK_NEXT;
			m_tapArea.SetActive( false );
		}

		Singleton<ValreTo>.GetInstance().PlaySE( "yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false );
	}

    //ダイアログの表示が終わったとき
    public void OnDispFinishedText()
    {
    }

	//シーンスキップ
	public void OnClickSkip()
    {
		//けしてもいいけど、追加で出す果実があったらこまるので、フラグをたててあげる
		Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl.SceneMode = TutorialTheatreController.SCENE_MODE.FINISH;
		// The Update FINISH case is empty, so once set, the state machine stops advancing. It also
		// leaves whatever message, arrow or highlight is on screen.
		m_step = TUTORIAL_STEP.FINISH;
    }


	/// <summary>
	/// Returns false and leaves m_step unchanged once every message has been shown. The result is
	/// ignored in Update.
	/// </summary>
	bool ShowMessage()
	{
		// 全てのメッセージを表示した.
		if( m_messageCount >= m_tutorialMessage.Count )
		{
			return false;
		}

        // The message is opened first and the counter incremented after, which is why CHECK_NEXT
        // compares against the number of messages shown.
        m_charaMsgWndCtrl.Open( m_tutorialMessage[ m_messageCount ] );
        ++m_messageCount;
		//メッセージウィンドウがだせるフラグ
		m_tapArea.SetActive( true );
		
		m_step = TUTORIAL_STEP.MSG_WAIT;

		return true;
	}

	//ゲストと会話完了したときに呼ばれる
	public void OnClickRewardDecide()
	{
	}


	/// <summary>
	/// Runs at most one transition per frame. For example, START becomes MSG_SHOW on one frame, and
	/// ShowMessage runs on the next.
	/// </summary>
	private void Update() 
	{
		switch( m_step )
		{
		case TUTORIAL_STEP.START:
			// Runs once before the first message, since START is only entered from the fade
			// callback.
			m_theaterMain.OrderCheckVisitorBearFruit();
			m_step = TUTORIAL_STEP.MSG_SHOW;
			break;
		//会話開始
		case TUTORIAL_STEP.MSG_SHOW:
			ShowMessage();
			break;

		//軽い会話はタップで先に進める
		case TUTORIAL_STEP.MSG_WAIT:
			break;

		case TUTORIAL_STEP.CHECK_NEXT:

			// The full sequence goes as follows. After 1 message, the footer is highlighted. After
			// 2, the highlight and mask are removed and the arrow points at a visitor. After 3, a
			// plain message follows. After 4, control goes to the player. After 5, another plain
			// message follows. After 6, the tutorial finishes.
			switch( m_messageCount )
			{
			//値が増えていないのでおっかしーぞ
			case (int)MESSAGE_STEP.START_0:
				// A count of 0 has no transition, so m_step stays CHECK_NEXT.
				break;

			//挨拶
			case (int)MESSAGE_STEP.START_1:
				m_step = TUTORIAL_STEP.CLOSE_MSG;
				break;

			//矢印で指定
			case (int)MESSAGE_STEP.INFO_VISITOR_0:
				// The arrow stays visible here. It is repositioned by ATTENTION_VISITOR and hidden
				// only at INFO_GETFRUIT.
				ShowAttentionArea(false);

				//くり抜きＯＦＦ
				m_maskLayerCtrl.transform.gameObject.SetActive( false );
				m_step = TUTORIAL_STEP.ATTENTION_VISITOR;
				break;

			//なぞるのでかくかくだから待つ
			case (int)MESSAGE_STEP.INFO_GETFRUIT:
				// The window is closed and dragging is enabled so the player can touch visitors.
				// PLAY_WAIT then polls until the tutorial play is reported done.
				m_charaMsgWndCtrl.Close();
				ShowAttentionArrow(false);

				Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl.SetAllowBaseShow( true );
				Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl.GetDragHitFruitCtrl().SetEnable( true );

				m_step = TUTORIAL_STEP.PLAY_WAIT;
				break;

			//終了
            case (int)MESSAGE_STEP.FINISH:
				//果実が出たタイミングで、シーンをスキップするフラグがオンになり、[決定]ボタンがかわるので
				//なりゆきまかせでは元に戻らず、ダイアログがでてしまうので
				//果実とる演出後はこの処理しておかないとだめ
				Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl.SceneMode = TutorialTheatreController.SCENE_MODE.FINISH;
				
				// The scene mode is set to FINISH both here and in OnClickSkip, so both exits
				// leave the tutorial controller in the same mode.
				m_step = TUTORIAL_STEP.FINISH;
				break;

			default:
				// This covers counts 3 and 5, which simply show the next message with no extra
				// guidance.
				m_step = TUTORIAL_STEP.MSG_SHOW;
				break;
			}

			break;

		//矢印とか表示するとき、タップされるタイミングが、テキストボックスが消えるタイミングと、
		//矢印などが現れるタイミングと、重なってしまいそれを防ぐために気持ち時間を待たせるとちょっとはマシになるかなーと言う処理
		case TUTORIAL_STEP.WAIT_TO_MSG_SHOW:
			// The wait counts down in real frame time. For example, 2.0 seconds at 60 fps is about
			// 120 frames before the next message.
			m_wait -= Time.deltaTime;
			if( m_wait <= 0.0f )
			{
				m_step = TUTORIAL_STEP.MSG_SHOW;
			}
			break;

		//会話ボックス閉じておく
		case TUTORIAL_STEP.CLOSE_MSG:
			m_charaMsgWndCtrl.Close();
			m_step = TUTORIAL_STEP.ATTENTION_FOOTER;
			break;

		//フッター指定
		case TUTORIAL_STEP.ATTENTION_FOOTER:
			// Sets the wait and highlight in one frame. The mask rect uses the same position and
			// size as the highlight area.
			m_wait = 2.0f;
			SetAttentionArrow(new Vector3(0f, 0f, 0f), 270f);
			SetAttentionArea(new Vector3(0f, -238f, 0f), new Vector2(1136f, 180f));
			m_maskLayerCtrl.Setting( new Rect(0f, -238f, 1136f, 180f) );
			m_step = TUTORIAL_STEP.WAIT_TO_MSG_SHOW;
			break;

		case TUTORIAL_STEP.ATTENTION_VISITOR:
			// Only the arrow moves here. The highlight was already hidden and the mask turned off
			// at INFO_VISITOR_0.
			m_wait = 0.5f;
			//観客席指定
			SetAttentionArrow(new Vector3(-14f, 226f, 0f), 270f);
			m_step = TUTORIAL_STEP.WAIT_TO_MSG_SHOW;
			break;

		//プレイ中
		case TUTORIAL_STEP.PLAY_WAIT:
			// Polled every frame. When it turns true, the UI tweens are played forward, dragging
			// is disabled again, and the next message is shown.
			if( Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl.IsTutorialPlay() == true )

			{
				AllUIDisp( true );
				Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl.GetDragHitFruitCtrl().SetEnable( false );
				m_step = TUTORIAL_STEP.MSG_SHOW;
			}
			break;

		//終了
		case TUTORIAL_STEP.FINISH:
			break;
		}
	}
}
