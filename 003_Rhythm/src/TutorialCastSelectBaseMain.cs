/*
 * Runs the tutorial's cast-selection scene in up to three stages, chosen by the controller's
 * startMode: picking a main cast, a gacha-style reveal of the first deck's seven cards, and a team
 * screen with guided messages. Awake looks up only the children its mode uses, so the others stay
 * null. Stages chain through fades: a button handler fades out, the fade-out callback swaps views,
 * and a fade-in callback hands control to Update. Update runs a step machine driven by m_step,
 * m_msgMode and the m_msgWait delay, and taps reach OnClickText.
 */
using UnityEngine;

public class TutorialCastSelectBaseMain : MonoBehaviour {
	public TutorialCastSelectController m_controller;
	/// <summary>
	/// Raised by each fade-out button handler; while it is active those handlers return early, so a
	/// second tap cannot start another fade.
	/// </summary>
	public GameObject guardMask;

	//Fillter ----------------------
	private FadeCtrl2 m_fadeFillter;
	private CommonDialogCtrl m_dialogCtrl;

	//Main -------------------------
	private string[] TutorialMessageList = new string[]{
		"[chara:4][face:1][black]うわ～すごく良いキャストが集まったね～！[wait:30][br]" +
		"[black]ここからはボクがチーム編成の説明をするねっ☆[wait:30][br]",
		"[chara:4][face:1][black]ミュージカルを演じるには、7人のキャストで構成された[wait:30][br]" +
		"[red]チーム[black]が必要なんだよね～☆[wait:30][br]",
		"[chara:4][face:1][black]チームの[red]パフォーマンスが高い[black]ほど、[red]SCORE[black]がUP！[wait:30][br]" +
		"[black]クリア時の報酬がアップするよ！[wait:30][br]",
		"[chara:4][face:4][black]今回は、さっき手に入れたキャストをボクが編成したよ。[wait:30][br]" +
		"[black]今後は[red]チーム編成[black]もおねーさんに任せるから、ヨロシクね♪[wait:30][br]",
	};
	/// <summary>
	/// WAIT and MSG_WAIT do nothing in Update; MSG_SHOW opens the current message and moves to
	/// MSG_WAIT, and OnClickText sets CHECK_NEXT once the text has fully shown.
	/// </summary>
	private enum TUTORIAL_STEP{
		WAIT,
		MSG_SHOW,
		MSG_WAIT,
		CHECK_NEXT,
	}
	private TutorialCastSelectMainBaseMain m_castSelectBaseMain;
	private GachaAnimeBase m_gatyaAnimeBaseMain;
	private GachaShowResultAll m_gatyaShowResultAllMain;
	private CharaMsgWndCtrl m_charaMsgWndCtrl;
	private Transform m_castingBaseMain;
	private CardDeckFrame m_cardDeckFrameMain;
	private CheckTouch m_checkTouch;
	private int m_mainCharaId;
	private RequestCtrl m_requestCtrl;
	private OrderData.GachaResultData m_cardResult;
	private Transform m_attentionArrow;
	private Transform m_attentionArea;
	private MaskLayerCtrl m_maskLayerCtrl;
	private TUTORIAL_STEP m_step;
	/// <summary>
	/// Order matters: Update moves from OPEN_CASTING_0 to OPEN_CASTING_1 with ++, so these two must
	/// stay adjacent.
	/// </summary>
	private enum MSG_MODE{
		OPEN_GACHA,
		OPEN_CASTING_0,
		OPEN_CASTING_1,
		OPEN_TO_MUSICAL,
	}
	private MSG_MODE m_msgMode;
	/// <summary>
	/// Seconds left before Update acts on m_step; set to 2.0 before the gacha message and 1.0
	/// before the casting message.
	/// </summary>
	private float m_msgWait;

	void Awake(){
		//------------ Setting
		m_fadeFillter = m_controller.GetFadeCtrl ();
		m_dialogCtrl = m_controller.GetDialogCtrl ();
		m_requestCtrl = transform.SafeFind ("RequestCtrl").GetSafeComponent<RequestCtrl>();
		m_checkTouch = m_controller.GetCheckTouchCtrl ();
		m_step = TUTORIAL_STEP.WAIT;

		// Each mode fetches only the children its stage needs, so methods of other stages must not
		// run in that mode; ALL_IN fetches them all because it runs select, gacha and team in
		// turn.
		switch( m_controller.startMode ){
		case TutorialCastSelectController.CAST_SELECT_MODE.ALL_IN:
			m_castSelectBaseMain = transform.SafeFind ("TutorialCastSelectMainBase").GetSafeComponent<TutorialCastSelectMainBaseMain> ();
			m_gatyaAnimeBaseMain = transform.SafeFind ("GachaAnimeBase").GetSafeComponent<GachaAnimeBase> ();
			m_gatyaShowResultAllMain = transform.SafeFind ("Card10").GetSafeComponent<GachaShowResultAll>();
			m_charaMsgWndCtrl = transform.SafeFind ("CharacterMessageWindow").GetSafeComponent <CharaMsgWndCtrl>();
			m_charaMsgWndCtrl.SetDispFinishCallback (new EventDelegate.Callback (OnFinishedDispCharaMsg));
			m_castingBaseMain = transform.SafeFind ("CastingBase");
			m_cardDeckFrameMain = m_castingBaseMain.SafeFind ("DeckFrame").GetSafeComponent<CardDeckFrame> ();
			m_attentionArrow = m_castingBaseMain.SafeFind ("AttentionArrow");
			m_attentionArea = m_castingBaseMain.SafeFind ("AttentionArea");
			m_maskLayerCtrl = transform.SafeFind ("MaskLayer").GetSafeComponent<MaskLayerCtrl> ();
			SettingSelect ();
			break;
		case TutorialCastSelectController.CAST_SELECT_MODE.SELECT:
			m_castSelectBaseMain = transform.SafeFind ("TutorialCastSelectMainBase").GetSafeComponent<TutorialCastSelectMainBaseMain> ();
			SettingSelect ();
			break;
		case TutorialCastSelectController.CAST_SELECT_MODE.GACHA:
			m_gatyaAnimeBaseMain = transform.SafeFind ("GachaAnimeBase").GetSafeComponent<GachaAnimeBase> ();
			m_gatyaShowResultAllMain = transform.SafeFind ("Card10").GetSafeComponent<GachaShowResultAll>();
			m_charaMsgWndCtrl = transform.SafeFind ("CharacterMessageWindow").GetSafeComponent <CharaMsgWndCtrl>();
			m_charaMsgWndCtrl.SetDispFinishCallback (new EventDelegate.Callback (OnFinishedDispCharaMsg));
			SettingGacha ();
			break;
		case TutorialCastSelectController.CAST_SELECT_MODE.DECK:
			m_charaMsgWndCtrl = transform.SafeFind ("CharacterMessageWindow").GetSafeComponent <CharaMsgWndCtrl>();
			m_charaMsgWndCtrl.SetDispFinishCallback (new EventDelegate.Callback (OnFinishedDispCharaMsg));
			m_castingBaseMain = transform.SafeFind ("CastingBase");
			m_cardDeckFrameMain = m_castingBaseMain.SafeFind ("DeckFrame").GetSafeComponent<CardDeckFrame> ();
			m_attentionArrow = m_castingBaseMain.SafeFind ("AttentionArrow");
			m_attentionArea = m_castingBaseMain.SafeFind ("AttentionArea");
			m_maskLayerCtrl = transform.SafeFind ("MaskLayer").GetSafeComponent<MaskLayerCtrl> ();
			SettingTeam ();
			break;
		}
	}

	//[ Setting Select -------
	private void SettingSelect(){
		m_castSelectBaseMain.gameObject.SetActive (true);
		m_castSelectBaseMain.DispGroupSelect ();
		Singleton<ValreTo>.GetInstance().PlayBGM("bgm_title01");
	}
	public void OnClickCast(){
	}
	/// <summary>
	/// Registered as the message window's display-finished callback but empty, so moving through
	/// messages depends on taps handled by OnClickText.
	/// </summary>
	public void OnFinishedDispCharaMsg(){
	}
	/// <summary>
	/// Lowers guardMask so the button handlers accept taps again.
	/// </summary>
	private void OnFinishedFadeInDetail(){
		guardMask.SetActive (false);
	}

	/// <summary>
	/// The handlers below share one pattern: ignore the tap while guardMask is up, start a fade-out
	/// whose callback switches the view, then raise guardMask.
	/// </summary>
	public void OnClickDetailToSelect(){	//詳細表示からグループ選択へ
		if (guardMask.activeSelf)
			return;

		m_fadeFillter.Out (new EventDelegate.Callback (OnFinishedFadeOutDetailToSelect),0.0f);
		guardMask.SetActive (true);
	}
	public void OnClickSelectToDetail(){	//グループ選択から詳細表示へ
		if (guardMask.activeSelf)
			return;

		m_fadeFillter.Out (new EventDelegate.Callback (OnFinishedFadeOutSelectToDetail),0.0f);
		guardMask.SetActive (true);
	}
	public void OnClickChangeSelectDream(){
		// Also ignored when that group is already selected, so no fade runs for a switch that
		// would change nothing.
		if (guardMask.activeSelf || m_castSelectBaseMain.GetSelectGroup() == CharacterData.COMPANY_TYPE.DORVANIX)
			return;

		m_fadeFillter.Out (new EventDelegate.Callback (OnFinishedFadeOutChangeSelectDream), 0.0f);
		guardMask.SetActive (true);
	}
	public void OnClickChangeSelectGenesis(){
		if (guardMask.activeSelf || m_castSelectBaseMain.GetSelectGroup() == CharacterData.COMPANY_TYPE.GENESIS)
			return;

		m_fadeFillter.Out (new EventDelegate.Callback (OnFinishedFadeOutChangeSelectGenesis), 0.0f);
		guardMask.SetActive (true);
	}
	public void OnClickChangeDetailDream(){
		if (guardMask.activeSelf || m_castSelectBaseMain.GetDetailGroup() == CharacterData.COMPANY_TYPE.DORVANIX)
			return;

		m_fadeFillter.Out (new EventDelegate.Callback (OnFinishedFadeOutChangeDetailDream), 0.0f);
		guardMask.SetActive (true);
	}
	public void OnClickChangeDetailGenesis(){
		if (guardMask.activeSelf || m_castSelectBaseMain.GetDetailGroup() == CharacterData.COMPANY_TYPE.GENESIS)
			return;

		m_fadeFillter.Out (new EventDelegate.Callback (OnFinishedFadeOutChangeDetailGenesis), 0.0f);
		guardMask.SetActive (true);
	}

	public void OnFinishedFadeOutSelectToDetail(){
		m_castSelectBaseMain.ChangeDispDetail();
	}
	public void OnFinishedFadeOutDetailToSelect(){
		m_castSelectBaseMain.ChangeDispSelect();
	}

	public void OnFinishedFadeOutChangeSelectDream(){
		m_castSelectBaseMain.ChangeSelectGroup (CharacterData.COMPANY_TYPE.DORVANIX);
	}
	public void OnFinishedFadeOutChangeSelectGenesis(){
		m_castSelectBaseMain.ChangeSelectGroup (CharacterData.COMPANY_TYPE.GENESIS);
	}
	public void OnFinishedFadeOutChangeDetailDream(){
		m_castSelectBaseMain.ChangeDetailGroup (CharacterData.COMPANY_TYPE.DORVANIX);
	}
	public void OnFinishedFadeOutChangeDetailGenesis(){
		m_castSelectBaseMain.ChangeDetailGroup (CharacterData.COMPANY_TYPE.GENESIS);
	}

	public void OnClickCastDecide(){
		if (guardMask.activeSelf)
			return;
		
		m_dialogCtrl.Open (new EventDelegate.Callback (OnClosedDialogCallback));
	}

	public void OnClickCastSelectDecide(){
		if (guardMask.activeSelf)
			return;

		m_dialogCtrl.Open (new EventDelegate.Callback (OnClosedDialogCallbackSelectDecide));
	}

	/// <summary>
	/// Only DecideBtn acts; CancelBtn, CloseBtn or any other name just leaves the selection as it
	/// was.
	/// </summary>
	public void OnClosedDialogCallback(){
		string btnName = m_dialogCtrl.GetClickBtnName ();
		
		switch (btnName) {
		case "DecideBtn":
			DecideMainCast ();
			break;
		case "CancelBtn":
			break;
		case "CloseBtn":
			break;
		}
	}
	public void OnClosedDialogCallbackSelectDecide(){
		string btnName = m_dialogCtrl.GetClickBtnName ();

		switch (btnName) {
		case "DecideBtn":
			DecideMainSelectCast();
			break;
		case "CancelBtn":
			break;
		case "CloseBtn":
			break;
		}
	}

	private void DecideMainCast(){
		// The select base gives a zero-based index while ids are one-based, so index 0 becomes id
		// 1.
		m_mainCharaId = m_castSelectBaseMain.GetDetailCharNumNow () + 1;

		// Kept in the controller's static field; SettingGacha and SettingTeam read it back, so the
		// choice carries into later stages.
		TutorialCastSelectController.decideMainCastId = m_mainCharaId;
		
		m_fadeFillter.Out (new EventDelegate.Callback (OnFinishedFadeOutToGatya),0.0f);
	}
	private void DecideMainSelectCast(){
		m_mainCharaId = m_castSelectBaseMain.GetSelectCharNumNow () + 1;

		TutorialCastSelectController.decideMainCastId = m_mainCharaId;
		
		m_fadeFillter.Out (new EventDelegate.Callback (OnFinishedFadeOutToGatya),0.0f);
	}

	//------ Setting Gacha --------
	public void OnFinishedFadeOutToGatya(){
		// OrderRequest gets two callbacks: one that issues the deck and leader requests for
		// m_mainCharaId, and one that moves on from the select screen.
		m_requestCtrl.OrderRequest (new EventDelegate.Callback (OnRequestOrderCreateCardDeck), new EventDelegate.Callback (OnFinishedRequestOrderCreateCardDeck), true);
	}
	private void OnRequestOrderCreateCardDeck () {
		MonoSingleton<RequestManager>.GetInstance().RequestOrderCreateCardDeck (m_mainCharaId, true, true, false);
		MonoSingleton<RequestManager>.GetInstance().RequestOrderSetLeaderChar (m_mainCharaId, true, true, false);
	}
	private void OnFinishedRequestOrderCreateCardDeck () {
		m_castSelectBaseMain.gameObject.SetActive(false);
		m_castSelectBaseMain.DestroyModel ();
		// Only ALL_IN continues to the gacha stage; SELECT mode ends the scene here.
		if (m_controller.startMode == TutorialCastSelectController.CAST_SELECT_MODE.ALL_IN) {
			SettingGacha ();
		} else {
			m_controller.SceneMode = TutorialCastSelectController.SCENE_MODE.FINISH;
		}
	}

	private void SettingGacha(){
		// Read back from the static field so GACHA mode, which skips selection, still has the id.
		m_mainCharaId = TutorialCastSelectController.decideMainCastId;

		m_cardResult = new OrderData.GachaResultData ();
		m_cardResult.getBox = new System.Collections.Generic.List <OrderData.GachaResultData.GetBox>();
		// Builds a result of seven cards from slots 0 to 6 of the player's first deck, or from
		// test card data when no decks are loaded; each is flagged new and given a one-based
		// index, so slot 0 gets index 1.
		for(int j = 0; j < 7; j ++){
			CardData card = null;
			if (Singleton<UserStatus>.GetInstance().playerDecks != null) {
				DeckData.DeckDetail dd = Singleton<UserStatus>.GetInstance().playerDecks[ 0 ].cardList [j];
				card = dd.cardData;
			}else{
				card = CardData.getTestData (0);
			}
			OrderData.GachaResultData.GetBox getBox = new OrderData.GachaResultData.GetBox ();
			getBox.card = card;
			getBox.isNew = true;
			getBox.index = j+1;
			m_cardResult.getBox.Add (getBox);
		}

		m_cardResult.type_v2 = 999999999;
		m_gatyaAnimeBaseMain.Init (m_cardResult);
		m_gatyaAnimeBaseMain.SetFinishedCallback (new EventDelegate.Callback (OnFinishedAnimationGacha));
		m_gatyaAnimeBaseMain.gameObject.SetActive (true);
		m_fadeFillter.In (new EventDelegate.Callback (OnFinishedFadeInStartGacha),0.0f);
		Singleton<ValreTo>.GetInstance().PlayBGM("bgm_home01");
	}
	public void OnFinishedFadeInStartGacha(){
		// The first tap after the fade-in starts the reveal; OnClickToStartGacha then rebinds the
		// same touch delegate to OnClickText for the message that follows.
		EventDelegate.Set (m_checkTouch.GetDelegate (), new EventDelegate.Callback (OnClickToStartGacha));
		m_checkTouch.enabled = true;
	}
	public void OnClickToStartGacha(){
		// Touch stays off until Update opens the gacha message.
		m_checkTouch.enabled = false;
		EventDelegate.Set (m_checkTouch.GetDelegate (), new EventDelegate.Callback (OnClickText));
	}
	public void OnFinishedAnimationGacha(){
		m_fadeFillter.Out (new EventDelegate.Callback (OnFinishedFadeOutToGachaTutorial),0.0f);
	}
	public void OnFinishedFadeOutToGachaTutorial(){
		// Hides the animation's WhiteFillter child before the result list is shown.
		m_gatyaAnimeBaseMain.transform.SafeFind ("WhiteFillter").gameObject.SetActive (false);

		// The same seven-card list is passed as both arguments.
		m_gatyaShowResultAllMain.Init (m_cardResult.getBox, m_cardResult.getBox);
		m_gatyaShowResultAllMain.gameObject.SetActive (true);
		m_fadeFillter.In (new EventDelegate.Callback (OnFinishedFadeInToGachaTutorialMessage),0.0f);
	}
	public void OnFinishedFadeInToGachaTutorialMessage(){
		// Update waits these 2 seconds after the result screen fades in before opening the first
		// message.
		m_msgWait = 2.0f;
		m_msgMode = MSG_MODE.OPEN_GACHA;
		m_step = TUTORIAL_STEP.MSG_SHOW;
	}
	public void OnFinishedDispGachaTutorialMessage(){
		m_charaMsgWndCtrl.Close ();
		// Closes the window, then fades out with 0.5 as the second argument where the other fades
		// here pass 0.0.
		m_fadeFillter.Out (new EventDelegate.Callback (OnFinishedFadeOutDispGachaTutorialMessage),0.5f);
	}
	public void OnFinishedFadeOutDispGachaTutorialMessage(){
		m_gatyaShowResultAllMain.gameObject.SetActive (false);

		// ALL_IN goes on to the team stage; GACHA mode ends the scene here.
		if (m_controller.startMode == TutorialCastSelectController.CAST_SELECT_MODE.ALL_IN) {
			SettingTeam();
		} else {
			m_controller.SceneMode = TutorialCastSelectController.SCENE_MODE.FINISH;
		}
	}

	private void SettingTeam(){
		m_mainCharaId = TutorialCastSelectController.decideMainCastId;

		// The text handler is set before the fade-in, but touches stay off until the first message
		// opens, so no tap during the fade-in skips it.
		EventDelegate.Set (m_checkTouch.GetDelegate (), new EventDelegate.Callback (OnClickText));
		m_checkTouch.enabled = false;

		m_castingBaseMain.gameObject.SetActive (true);
		// Uses the player's first deck, or test deck data when no decks are loaded, the same
		// fallback as SettingGacha.
		if (Singleton<UserStatus>.GetInstance().playerDecks != null) {
			m_cardDeckFrameMain.Init (Singleton<UserStatus>.GetInstance().playerDecks [0], CardDeckFrame.TYPE.SELECT);
		} else {
			m_cardDeckFrameMain.Init (DeckData.getTestData(0), CardDeckFrame.TYPE.SELECT);
		}

		m_fadeFillter.In (new EventDelegate.Callback (OnFinishedFadeInDispCasting),0.0f);
		Singleton<ValreTo>.GetInstance().PlayBGM("bgm_home01");
	}
	public void OnFinishedFadeInDispCasting(){
		m_msgWait = 1.0f;
		m_msgMode = MSG_MODE.OPEN_CASTING_0;
		m_step = TUTORIAL_STEP.MSG_SHOW;
	}
	public void OnFinishedDispCastingTutorialMessage(){
		// Reached from CHECK_NEXT on OPEN_CASTING_1; OPEN_TO_MUSICAL with MSG_SHOW makes the next
		// Update open the last message.
		m_msgMode = MSG_MODE.OPEN_TO_MUSICAL;
		m_step = TUTORIAL_STEP.MSG_SHOW;
	}
	public void OnFinishedDispToMusicalMessage(){
		m_charaMsgWndCtrl.Close ();
		m_fadeFillter.Out (new EventDelegate.Callback (OnFinishedFadeOutToMusical),0.5f);
	}
	public void OnFinishedFadeOutToMusical(){
		m_controller.SceneMode = TutorialCastSelectController.SCENE_MODE.FINISH;
	}

	public void OnClickText(){
		// A tap while the text is still showing reveals the whole message and turns touch back on
		// for the next tap; a tap after it has fully shown sets CHECK_NEXT so Update advances. The
		// sound effect plays in both cases.
		if (!m_charaMsgWndCtrl.IsDispFinished ()) {
			m_charaMsgWndCtrl.SetDispAllMes ();
			m_checkTouch.enabled = true;
		} else {
			m_step = TUTORIAL_STEP.CHECK_NEXT;
		}
		Singleton<ValreTo>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
	}

	//Update ---------------------------
	void Update(){
		// While the delay runs, the step machine is skipped entirely, so even a CHECK_NEXT set by
		// a tap waits; 2.0 seconds at 60 frames per second is about 120 skipped frames.
		if (m_msgWait > 0.0f) {
			m_msgWait -= Time.deltaTime;
			return;
		}
		switch( m_step ){
		case TUTORIAL_STEP.WAIT:
			break;
		case TUTORIAL_STEP.MSG_SHOW:
			switch (m_msgMode) {
			case MSG_MODE.OPEN_GACHA:
				m_charaMsgWndCtrl.Open (TutorialMessageList [0]);
				break;
			case MSG_MODE.OPEN_CASTING_0:
				m_charaMsgWndCtrl.Open (TutorialMessageList [1]);
				break;
			case MSG_MODE.OPEN_CASTING_1:
				// This message also turns on the attention arrow and area, plays a cue and sets
				// the mask layer rect before opening entry 2.
				m_attentionArrow.gameObject.SetActive(true);
				Singleton<ValreTo>.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE, false);
				m_attentionArea.gameObject.SetActive (true);
				m_maskLayerCtrl.Setting (new Rect (-372.0f,171.0f,290.0f, 100.0f));
				m_charaMsgWndCtrl.Open (TutorialMessageList [2]);
				break;
			case MSG_MODE.OPEN_TO_MUSICAL:
				m_charaMsgWndCtrl.Open (TutorialMessageList [3]);
				break;
			}
			// Touch is enabled only once a message is open, so taps earlier cannot reach
			// OnClickText.
			m_checkTouch.enabled = true;
			m_step = TUTORIAL_STEP.MSG_WAIT;
			break;
		case TUTORIAL_STEP.MSG_WAIT:
			break;
		case TUTORIAL_STEP.CHECK_NEXT:
			switch (m_msgMode) {
			case MSG_MODE.OPEN_GACHA:
				OnFinishedDispGachaTutorialMessage ();
				break;
			case MSG_MODE.OPEN_CASTING_0:
				// Shows the next message without closing the window, relying on OPEN_CASTING_1
				// following OPEN_CASTING_0.
				m_msgMode ++;
				m_step = TUTORIAL_STEP.MSG_SHOW;
				break;
			case MSG_MODE.OPEN_CASTING_1:
				OnFinishedDispCastingTutorialMessage ();
				break;
			case MSG_MODE.OPEN_TO_MUSICAL:
				OnFinishedDispToMusicalMessage ();
				break;
			}
			// Handlers that chose no new step fall back to WAIT, so they do not run again next
			// frame; e.g. OPEN_GACHA leaves CHECK_NEXT, which becomes WAIT, while OPEN_CASTING_0
			// set MSG_SHOW and keeps it.
			if (m_step == TUTORIAL_STEP.CHECK_NEXT)
				m_step = TUTORIAL_STEP.WAIT;
			break;
		}
	}
}
