/*
 * Drives a tutorial through the cast top screen, the special lesson selection and its result as a
 * step machine held in tutorialStep. Other screens call the public OnClick and Start methods; each
 * one advances only when the target step differs from the current one and reports whether it did.
 * Update then shows the step panels, the arrow and the highlighted area after a short wait.
 * Messages are taken from a fixed list strictly in order, and each tap on the tap area first
 * completes the text and then runs a stored callback that chains to the next message or step. Skip
 * asks for confirmation, sends a request and loads Title once no request is pending.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class TutorialAwakeCtrlPanel : MonoBehaviour
{
	// メッセージ列挙型
	public enum MassageID
	{
		CastTop01,
		CastTop02,
		CastTop03,
		Awake01,
		Awake02,
		Result01,
		Result02,
		Result03,
		Result04,
		Max,
	}

	public enum TutorialStep
	{
		None=0,
		CastTopMassage,
		CastTopSelectWait,
		CastTopSelectEnd,
		AwakeMassage,
		AwakeSelectWait,
		AwakeSelectBaseDecideWait,
		AwakeSelectBaseEnd,
		AwakeSelectMaterialDecideWait,
		AwakeSelectEnd,
		ResultMassage,
		ResultEnd,
		Exit,
		Max,
	}

	// 基本UI
	public CharaMsgWndCtrl charaMsgWndCtrl; 
	public UIButton tapArea;
	public MaskLayerCtrl maskLayerCtrl;
	
	public Transform attentionArrow;
	public UISprite attentionAreaSpr;
	public TweenScale attentionAreaScale;

	// 説明UI
	public GameObject step01;
	public GameObject step02;
	public GameObject step03;
	public GameObject step04;
	public GameObject step05;

	public GameObject btnTutorialSkip;
	public GameObject tutorialSkipBg;

	// シーン内情報
	private int tutorialStep;
	private int massageID;
	
	// 説明メッセージ
	private string[] messageList = new string[]{
		"[chara:1][face:1][black]ここは「キャスト」！さっき陽向が言ってたように[wait:30][br][black]ミュージカルの[red]チーム[black]編成も今後は君にお願いするよ[wait:30][br]",
		"[chara:1][face:1][black]そうだ。さっき君が選んだキャストを[red]特別レッスン[black]すると、[wait:30][br][black]ビジュアルが変化するんだって！[wait:30][br]",
		"[chara:1][face:1][black]せっかくだから見て行ってほしいな[wait:30][br][red]特別レッスン[black]を選んでね[wait:30][br]",
		"[chara:1][face:1][red]特別レッスン[black]するには、[wait:30][br][black]同じキャストを選ぶんだ[wait:30][br]",
		"[chara:1][face:1][black]さっき君が選んだキャストと同じキャストを入れておいたよ[wait:30][br][black]さあ、さっそくやってみよう！[wait:30][br]",
		"[chara:1][face:1][black]素敵なビジュアルに大・変・身したね！[wait:30][br]",
		"[chara:1][face:1][black]キャストを[red]特別レッスン[black]すると見た目が変わるだけじゃなくて[wait:30][br][black]演目やキャストにまつわる[red]キャストドラマ[black]も読めるんだ！[wait:30][br]",
		"[chara:1][face:1][black]同じキャストをゲットしたら、どんどん[red]特別レッスン[wait:30][br][black]させちゃおう！[wait:30][br]",
		"[chara:1][face:1][black]よし、じゃあ次で案内は最後だから[wait:30][br][black]もう少しがんばろう！[wait:30][br]",
	};
	
	/// <summary>
	/// Holds a copy of messageList, and messageCount is the index of the next message to show,
	/// which only grows.
	/// </summary>
	private List<string> tutorialMessage;
	private int messageCount;
	
	/// <summary>
	/// Seconds left before Update reveals the next pointer; ChangeTutorialStep sets it to 0.2 on
	/// entering each wait step.
	/// </summary>
	private float waitTime;
	
	/// <summary>
	/// Runs on a tap once the current text is fully displayed; ShowMessage replaces it each time it
	/// succeeds.
	/// </summary>
	private EventDelegate.Callback textFinishCallback = null;

	// 初期化AWAKEメソッド
	void Awake()
	{
		// Starting from None makes the change to CastTopMassage in Start succeed and show the
		// first message.
		this.tutorialStep = (int)TutorialStep.None;
		this.waitTime = 0;
		
		// テキストバッグの初期化
		this.messageCount = 0;
		tutorialMessage = new List<string>();
		for(int i=0;i < messageList.Length;i++){
			tutorialMessage.Add(messageList[i]);
		}
		
		// 説明ウィンドの初期化
		if (charaMsgWndCtrl != null)
		{
			// OnDispFinishedText does nothing, so progress depends on taps rather than on the
			// display finishing.
			charaMsgWndCtrl.SetDispFinishCallback(OnDispFinishedText);
			NGUITools.SetLayer(charaMsgWndCtrl.gameObject, LayerMask.NameToLayer("GUI"));	
		}
		
		// スキップ
		btnTutorialSkip.SetActive(true);
		tutorialSkipBg.SetActive(true);
	}
	
	/// <summary>
	/// Must be set through SetSimpleDialogCtrl before the skip button is used, because
	/// OnClickTutorialSkip opens its dialog.
	/// </summary>
	private SimpleDialogCtrl _simpleDialogCtrl;
	
	// 初期化STARTメソッド
	void Start()
	{
		// 演出の開始呼び出し
		ChangeTutorialStep(TutorialStep.CastTopMassage);
	}

	// 更新処理
	void Update ()
	{
		// 調整項目
		float deltaTime = Time.deltaTime;

		// ステップ情報を更新
		switch((TutorialStep)tutorialStep)
		{
			case TutorialStep.CastTopMassage:
				break;
			case TutorialStep.CastTopSelectWait:
				// The activeSelf check makes the reveal run once, because later frames see step01
				// already on.
				if(!step01.activeSelf){
					if(IsWaitTimeEnd(deltaTime)){
						step01.SetActive(true);
						SetAttentionArrow(new Vector3(-150f, 0f, 0f), 0f );
						// Matches the mask rect set in OnFinishedMsg_CastTop03, so the highlight
						// frames the only tappable area.
						SetAttentionArea( new Vector3(135f, 10f, 0f), new Vector2(290f, 400f) );
					}
				}
				break;
			case TutorialStep.CastTopSelectEnd:
				break;
			case TutorialStep.AwakeMassage:
				break;
			case TutorialStep.AwakeSelectWait:
				if(!step02.activeSelf){
					if(IsWaitTimeEnd(deltaTime)){
						step02.SetActive(true);
						SetAttentionArrow(new Vector3(-180f, -90f, 0f), 180f);
						SetAttentionArea(new Vector3(-410f, -90f, 0f), new Vector2(160f, 280f));
					}
				}
				break;
			case TutorialStep.AwakeSelectBaseDecideWait:
				// This check is the reverse of the others: it waits while step02 is still shown,
				// then swaps it for step03.
				if(step02.activeSelf){
					if(IsWaitTimeEnd(deltaTime)){
						step02.SetActive(false);
						
						step03.SetActive(true);
						SetAttentionArrow(new Vector3(485f, -50f, 0), -90f);
						SetAttentionArea(new Vector3(485f, -280f, 0f), new Vector2(200f, 100f));
					}
				}
				break;
			case TutorialStep.AwakeSelectBaseEnd:
				break;
			case TutorialStep.AwakeSelectMaterialDecideWait:
				// Waits until OnClickAwakeBaseDicide has hidden step03 and step04 has not been
				// shown yet.
				if(!step03.activeSelf && !step04.activeSelf){
					if(IsWaitTimeEnd(deltaTime)){
						step04.SetActive(true);
						SetAttentionArrow(new Vector3(210f, -140f, 0f), 0f);
						SetAttentionArea(new Vector3(492f, -140f, 0f), new Vector2(200f, 160f));
					}
				}
				break;
			case TutorialStep.AwakeSelectEnd:
				// Runs every frame of this step and keeps skip hidden; ResultMassage turns the
				// button back on.
				this.btnTutorialSkip.SetActive(false);
				this.tutorialSkipBg.SetActive(false);
				break;
			case TutorialStep.ResultMassage:
				this.btnTutorialSkip.SetActive(true);
				this.tutorialSkipBg.SetActive(false);
				break;
			case TutorialStep.ResultEnd:
				// Waits for the message window to close, which OnFinishedMsg_Result04 requests,
				// and loads once because only the first change to Exit returns true.
				if (!charaMsgWndCtrl.isAct){
					if (ChangeTutorialStep(TutorialStep.Exit)) {
						Application.LoadLevel("TutorialHome");
					}
				}
				break;
			case TutorialStep.Exit:
				break;
			default:
				break;
		}
	}
	
	///////////////////////////////////////////////////////////
	// プロパティ関連
	
	public void SetSimpleDialogCtrl(SimpleDialogCtrl value)
	{
		_simpleDialogCtrl = value;
	}

	///////////////////////////////////////////////////////////
	// 外部クリックイベント

	// トップ画面の構成を選択
	public bool OnClickAwakeTop()
	{
		// ステップを進める
		if (ChangeTutorialStep(TutorialStep.CastTopSelectEnd))
		{
			// レイヤーを非表示
			charaMsgWndCtrl.Close();
			step01.SetActive(false);
			ShowAttentionArrow(false);
			ShowAttentionArea(false);
			ShowMaskLayer(false);
			
			return true;
		}
		
		return false;
	}

	// 特別レッスンを開始
	public bool StartCastSelect()
	{
		// ステップを進める
		if (ChangeTutorialStep(TutorialStep.AwakeMassage))
		{
			// Entering AwakeMassage shows no text by itself, so the two special lesson messages
			// start here.
			ShowMessage(OnFinishedMsg_Awake01);
			
			
			return true;
		}
		
		return false;
	}
	
	// 特別レッスンの中のベースを選択
	public bool OnClickAwakeBaseSelect()
	{
		// ステップを進める
		if (ChangeTutorialStep(TutorialStep.AwakeSelectBaseDecideWait))
		{
			ShowAttentionArrow(false);
			ShowAttentionArea(false);
			// Limits input to the base decide area that Update highlights in
			// AwakeSelectBaseDecideWait.
			SetMaskLayer(new Rect(485f, -280f, 200f, 100f));
			
			return true;
		}
		
		return false;
	}
	
	// ベースの決定
	public bool OnClickAwakeBaseDicide()
	{
		// ステップを進める
		if (ChangeTutorialStep(TutorialStep.AwakeSelectBaseEnd))
		{
			step03.SetActive(false);
			ShowAttentionArrow(false);
			ShowAttentionArea(false);
			ShowMaskLayer(false);
			
			return true;
		}
		
		return false;
	}

	// 素材の選択
	public bool StartAwakeMaterialSelect()
	{
		// ステップを進める
		if (ChangeTutorialStep(TutorialStep.AwakeSelectMaterialDecideWait))
		{
			SetMaskLayer(new Rect(492f, -140f, 200f, 160f));
			
			return true;
		}
		
		return false;
	}
	
	// 特別レッスンの中のマテリアルを決定
	public bool OnClickAwakeMaterialDicide()
	{
		// ステップを進める
		if (ChangeTutorialStep(TutorialStep.AwakeSelectEnd))
		{
			step04.SetActive(false);
			
			ShowAttentionArrow(false);
			ShowAttentionArea(false);
			ShowMaskLayer(false);
			
			return true;
		}
		
		return false;
	}
	
	// 更新開始
	public bool StartResultMessage()
	{
		// ステップを進める
		if (ChangeTutorialStep(TutorialStep.ResultMassage))
		{
			ShowMessage(OnFinishedMsg_Result01);
			
			
			return true;
		}
		
		return false;
	}

	///////////////////////////////////////////////////////////
	// 演出情報

	// 演出ステップを変える
	// 引数：変更したいステップ
	// 戻値：ステップを変更したかどうか
	private bool ChangeTutorialStep(TutorialStep _step)
	{
		
		bool b_result = false;
		
		int stepNo = (int)_step;
		
		// Asking for the current step does nothing and returns false, so repeated clicks cannot
		// replay a step's setup.
		if (this.tutorialStep != stepNo)
		{
			// 変更前の判定
			switch(stepNo){
				case (int)TutorialStep.CastTopMassage:
					ShowMessage(OnFinishedMsg_CastTop01);
					break;
				case (int)TutorialStep.CastTopSelectWait:
					this.waitTime = 0.2f;
					break;
				case (int)TutorialStep.CastTopSelectEnd:
					break;
				case (int)TutorialStep.AwakeMassage:
					break;
				case (int)TutorialStep.AwakeSelectWait:
					this.waitTime = 0.2f;
					break;
				case (int)TutorialStep.AwakeSelectBaseDecideWait:
					this.waitTime = 0.2f;
					break;
				case (int)TutorialStep.AwakeSelectBaseEnd:
					break;
				case (int)TutorialStep.AwakeSelectMaterialDecideWait:
					this.waitTime = 0.2f;
					break;
				case (int)TutorialStep.AwakeSelectEnd:
					break;
				case (int)TutorialStep.ResultMassage:
					break;
				case (int)TutorialStep.ResultEnd:
					break;
				case (int)TutorialStep.Exit:
					break;
				default:
					break;
			}
			
			this.tutorialStep = stepNo;
			b_result = true;
		}
		
		return b_result;
	}

	// ウェイト待機開始
	// 引数：進めたい経過時間
	// 戻地：ウエイトが終了したかどうか
	private bool IsWaitTimeEnd(float _dTime){
		bool b_waitEnd = true;
			
		// With 0.2 seconds left and 0.016 second frames, the first 12 calls return false and the
		// 13th reaches -0.008, clamps to 0 and returns true; a wait at 0 returns true at once.
		if(this.waitTime > 0 ){
			this.waitTime -= _dTime;
			if(this.waitTime <= 0){
				this.waitTime = 0;
			}else{
				b_waitEnd = false;	
			}
		}
		return b_waitEnd;		
	}

	///////////////////////////////////////////////////////////
	// 演出操作

	void SetMaskLayer(Rect _rect)
	{
		maskLayerCtrl.Setting(_rect);	
		ShowMaskLayer(true);
	}

	void ShowMaskLayer( bool _flag )
	{
		maskLayerCtrl.gameObject.SetActive( _flag );	
	}

	// 矢印の演出
	void SetAttentionArrow(Vector3 _pos, float _rotate)
	{
		ShowAttentionArrow(true);
		attentionArrow.localPosition = _pos;
		// Only the z rotation is set, and it is set in world space, so the arrow turns within the
		// screen plane.
		attentionArrow.eulerAngles = new Vector3(0, 0, _rotate);
	}

	// 拡大縮小注目領域の演出
	void SetAttentionArea(Vector3 _pos, Vector2 _size)
	{
		attentionAreaSpr.width = (int)_size.x;
		attentionAreaSpr.height = (int)_size.y;

		attentionAreaScale.transform.localPosition = _pos;
		// Scale starts at zero and the tween plays from its start, so the highlight grows in each
		// time.
		attentionAreaScale.transform.localScale = Vector3.zero;

		ShowAttentionArea(true);
		
		attentionAreaScale.ResetToBeginning();
		attentionAreaScale.PlayForward();
	}

	void ShowAttentionArrow( bool _flag )
	{
		attentionArrow.gameObject.SetActive(_flag);
		
		if(_flag){
			// The sound plays on every show, including each reveal in Update.
			Singleton<ValreTo>.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE, false);
		}
	}
	
	void ShowAttentionArea( bool _flag )
	{
		attentionAreaScale.transform.gameObject.SetActive(_flag);	
	}
	
	///////////////////////////////////////////////////////////
	// 説明情報
	
	// メッセージ情報
	void OnDispFinishedText()
	{
	}

	bool ShowMessage(EventDelegate.Callback cb_)
	{
		// Once all nine messages are used, nothing opens and the earlier callback stays stored.
		if(messageCount >= tutorialMessage.Count){
			return false;
		}
		
		charaMsgWndCtrl.Open(tutorialMessage[messageCount]);
		++messageCount;
		
		//スルー防止
		tapArea.gameObject.SetActive(true);
		textFinishCallback = cb_;
		return true;
		
	}

	// メッセージが全て表示されたタイミングでタップできるため修正
	// ライン数で画面スクロールの場合、指定文字数で止まっているだけのため表示が途中で途切れが発生
	// 特定のライン数まで→読んでからの処置があるのでダメ
	public void OnClickTapArea()
	{
		Singleton<ValreTo>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
		
		// The first tap reveals the whole message, and the next tap runs the stored callback.
		if(!charaMsgWndCtrl.IsDispFinished())
		{
			charaMsgWndCtrl.SetDispAllMes();
			tapArea.gameObject.SetActive(true);
		}
		else
		{
			if(textFinishCallback != null)
			{
				textFinishCallback();
			}
		} 
	}
	
	/// <summary>
	/// The chains consume messages 0-2 for the cast top, 3-4 for the special lesson and 5-8 for the
	/// result, so they must run in that order.
	/// </summary>
	void OnFinishedMsg_CastTop01()
	{
		ShowMessage(OnFinishedMsg_CastTop02);
	}

	void OnFinishedMsg_CastTop02()
	{
		ShowMessage(OnFinishedMsg_CastTop03);
	}

	void OnFinishedMsg_CastTop03()
	{
		// The window closes and the mask moves only when the step actually changes.
		if (ChangeTutorialStep(TutorialStep.CastTopSelectWait)) {
			charaMsgWndCtrl.Close();
			tapArea.gameObject.SetActive(false);
			
			SetMaskLayer(new Rect(135f, 10f, 290f, 400f));
		}
	}
	
	void OnFinishedMsg_Awake01()
	{
		ShowMessage(OnFinishedMsg_Awake02);
	}

	void OnFinishedMsg_Awake02()
	{
		if (ChangeTutorialStep(TutorialStep.AwakeSelectWait)) {
			charaMsgWndCtrl.Close();
			tapArea.gameObject.SetActive(false);
			
			SetMaskLayer(new Rect(-410f, -90f, 160f, 280f));
		}
	}

	void OnFinishedMsg_Result01()
	{
		ShowMessage(OnFinishedMsg_Result02);
	}

	void OnFinishedMsg_Result02()
	{
		ShowMessage(OnFinishedMsg_Result03);
	}
	
	void OnFinishedMsg_Result03()
	{
		ShowMessage(OnFinishedMsg_Result04);
	}
	
	void OnFinishedMsg_Result04()
	{
		if (ChangeTutorialStep(TutorialStep.ResultEnd)) {
			step05.SetActive(true);
			tapArea.gameObject.SetActive(false);
			charaMsgWndCtrl.Close();
		}
	}
	
	public void OnClickTutorialSkip()
	{
		// Skip is ignored while a request is in flight.
		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
		{
			return;
		}
		
		var sb = new System.Text.StringBuilder();
		sb.AppendLine("チュートリアル後半をスキップしますか？\n");
		sb.AppendLine("特別レッスン・HOME画面説明の\nチュートリアルがスキップされます。");
		
		var buttons = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
		buttons.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(
			SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE,
			"戻る"));
		buttons.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(
			SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE,
			"スキップ"));
		
		_simpleDialogCtrl.Open(
			"確認",
			sb.ToString(),
			buttons,
			false,
			index => {
				// Index 1 is the second button added ("スキップ"); index 0 ("戻る") only closes the
				// dialog.
				if (index == 1)
				{
					TutorialSkip();
				}
		});
	}
	
	private void TutorialSkip()
	{
		// The tutorial progress is updated first, then the scene change waits for the request to
		// finish.
		MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN007, false, true, false);
		
		// 通信待ち
		Observable
			.Where(this.UpdateAsObservable(),
			       _ => !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			.Subscribe(_ => {
			// Runs on frames where RequestManager reports no pending request; AddTo ends the
			// subscription when this object is destroyed.
			TitleController.SetSkipTitleMain();
			Application.LoadLevel("Title");
			})
			.AddTo(this);
	}
}
