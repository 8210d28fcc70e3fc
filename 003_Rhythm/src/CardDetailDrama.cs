/*
 * Shows a card's story dramas, a debut drama and a cast drama, as frames in a list, and starts the
 * chosen one. Awake must run first: it finds or creates three frames under DramaList and wraps
 * each in a DramaFrameGui. Setup(cardMstId) then loads the card master and the user's pictorial
 * record, works out both story ids from the awakening state, and calls UpdateFrame, which fills
 * the labels and binds each button to play or to the lock dialog. A play click either sends the
 * script file name through OnClickPlayStory or, when an AlbumController exists, fades the album
 * out and runs the story scene until StorySceneEnd brings the album back.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;

public class CardDetailDrama:MonoBehaviour {
	/// <summary>
	/// Only PlayOK and PlayNG are ever assigned here. The default NoVoice makes UpdateFrame bind no
	/// click handler at all.
	/// </summary>
	private enum EnableType{
		NoVoice = 0,
		PlayOK,
		PlayNG,
	};

	/// <summary>
	/// Newbie (0) and Cast (1) are used directly as indices into the two-slot m_dramaEnable and
	/// into the first two frames.
	/// </summary>
	private enum DramaType{
		Newbie = 0,
		Cast,
		Max,
	};

	/// <summary>
	/// Caches a frame's widgets by fixed child paths. Every frame, whether it was found in the
	/// scene or built from the prefab, must contain TitleLabel, Button,
	/// Button/ButtonImage/LockImage and DramaName/ScrollLabel.
	/// </summary>
	private class DramaFrameGui {
		public GameObject m_root;
		public UILabel m_TitleLabel;
		public UIButtonCustom m_Button;
		public GameObject m_LockImageObj;
		public UILabel m_DramaNameLabel;

		public DramaFrameGui(Transform tr) {
			m_root = tr.gameObject;
			m_TitleLabel = tr.FindChild("TitleLabel").GetComponent<UILabel>();
			m_Button = tr.FindChild("Button").GetComponent<UIButtonCustom>();
			m_LockImageObj = tr.FindChild("Button/ButtonImage/LockImage").gameObject;
			m_DramaNameLabel = tr.FindChild("DramaName/ScrollLabel").GetComponent<UILabel>();
		}
	}

	// ---------------------- inspector設定項目 ---------------------------
	public GameObject dramaFramePrefab;
	/// <summary>
	/// Awake builds this many frames, but Setup can only show the first two (Newbie and Cast). Any
	/// frame past those is hidden by the reset loop and stays hidden.
	/// </summary>
	private static readonly int MaxDramaNum = 3;
	// ==================== end instector ==============================


	// ------------------- callback定義 ------------------------
	private Subject<string> _onClickPalyStory = new Subject<string>();
	/// <summary>
	/// Fires with the story script file name only when no AlbumController was found in Awake.
	/// </summary>
	public IObservable<string> OnClickPlayStory {
		get { return this._onClickPalyStory; }
	}


	//------------------given from parent------------------
	private AlbumController m_albumController;
	private MasterData.CardMst m_cardMst;
	private CardData m_cardPictorialData;
	private SimpleDialogCtrl m_cmnDialog;
	private StorySceneMain m_storySceneMain;

	//--------------inside variables-----------

	private EnableType[] m_dramaEnable = null;

	// dramaframe
	private Transform[] dramaFrames = new Transform[MaxDramaNum];
	private Transform m_dramaListObj = null;
	private List<DramaFrameGui> m_dramaFrameGuiList;
	private GameObject m_nothingFrameGui;

	/// <summary>
	/// The two story ids are resolved in Setup and read by UpdateFrame. m_targetStoryFileName is
	/// set on click and read later by StorySceneStart, after the fade finishes.
	/// </summary>
	private int m_newbieStoryId = 0;
	private int m_memberStoryId = 0;
	private int m_targetStoryId = 0;
	private string m_targetStoryFileName = string.Empty;
	/// <summary>
	/// Counts the frames shown during the current Setup. If it is still zero at the end, the
	/// NothingFrame is shown instead.
	/// </summary>
	private int activeDramaNum = 0;

	void Awake()
	{
		//--------------given from parent------------------
		m_cmnDialog = GameObject.Find ("DialogPanelSimple").transform.FindChild ("Dialog").GetComponent<SimpleDialogCtrl> ();
		m_nothingFrameGui = transform.FindChild ("NothingFrame").gameObject;
		// The AlbumController is optional. Its absence switches OnClickDramaPlay from driving the
		// story scene to raising the OnClickPlayStory event.
		GameObject albumControllerObj = GameObject.Find ("AlbumController");
		if (albumControllerObj != null) {
			m_albumController = GameObject.Find ("AlbumController").GetComponent<AlbumController> ();
		}
		//--------------given from parent------------------
		m_dramaListObj = transform.transform.FindChild ("DramaList");
		m_dramaFrameGuiList = new List<DramaFrameGui> ();
		for (int i = 0; i < MaxDramaNum; i++) {
			// Reuses an existing DramaFrame{i} child when there is one. Otherwise it instantiates
			// the prefab and gives it the same name, so that later lookups find it.
			Transform tr = m_dramaListObj.FindChild ("DramaFrame" + i.ToString ());			
			if (tr != null) {
				dramaFrames[i] = tr;
			}else{			
				dramaFrames [i] = ((GameObject)Object.Instantiate(dramaFramePrefab)).transform;
				dramaFrames [i].gameObject.name = "DramaFrame" + i.ToString ();
			}
			// Reparents into DramaList so that the UIGrid there lays the frame out.
			dramaFrames [i].parent = m_dramaListObj;
			m_dramaFrameGuiList.Add (new DramaFrameGui(dramaFrames [i]));
		}
	}

	/// <summary>
	/// Requires both the master card and the user's pictorial record. It gates Setup's frame work
	/// and the play click.
	/// </summary>
	private bool isCardEnable{
		get{ return m_cardMst != null && m_cardPictorialData != null; }
	}

	public void Setup(int cardMstId)
	{
		// active初期化
		for (int i = 0; i < MaxDramaNum; i++) {
			// Hides every frame first, so frames from the previously shown card do not remain
			// visible.
			m_dramaFrameGuiList [i].m_root.SetActive (false);
		}
		activeDramaNum = 0;

		m_newbieStoryId = 0;
		m_memberStoryId = 0;
		m_cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(cardMstId);
		m_cardPictorialData = Singleton<UserStatus>.GetInstance().GetCardPictorial(cardMstId);
		m_dramaEnable = new EnableType[2];

		if (isCardEnable) {
			m_nothingFrameGui.SetActive (false);

			// guiへセット
			if(m_cardPictorialData.awake > 0){
				MasterData.CardMst nCardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(m_cardPictorialData.awakeOriginalId);
				if(nCardMst != null) {
					m_newbieStoryId = nCardMst.story_newbie_mst_id;
				}
			}else{
				m_newbieStoryId = m_cardPictorialData.storyNewbieMstId;
			}
			m_dramaEnable[(int)DramaType.Newbie] = m_newbieStoryId != 0 ? EnableType.PlayOK : EnableType.PlayNG;
			// UpdateFrame runs only for PlayOK here, so a debut drama with no story id stays
			// hidden rather than appearing locked.
			if( m_dramaEnable[(int)DramaType.Newbie] == EnableType.PlayOK) {
				UpdateFrame((int)DramaType.Newbie);
			}
			// Works the other way round from the debut story. A card that is not yet awakened
			// (awake == 0) takes the member story of its awakened form through awakeAfterId, while
			// an awakened card uses its own storyMemberMstId.
			if(m_cardPictorialData.awake == 0){
				MasterData.CardMst nextCardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(m_cardPictorialData.awakeAfterId);
				if(nextCardMst != null)
				{
					m_memberStoryId = nextCardMst.story_member_mst_id;
				}
			}else {
				m_memberStoryId = m_cardPictorialData.storyMemberMstId;
			}
			// 覚醒することで開放
			if(m_memberStoryId != 0 && m_cardPictorialData.isAlreadyAwake) {
				m_dramaEnable[(int)DramaType.Cast] = EnableType.PlayOK;
			}else {
				m_dramaEnable[(int)DramaType.Cast] = EnableType.PlayNG;
			}
			UpdateFrame((int)DramaType.Cast);
		}
		// This also covers a card whose master or pictorial record was not found.
		if (activeDramaNum == 0) {
			m_nothingFrameGui.SetActive (true);
		}
		// Re-lays out the grid after the frames were toggled, so hidden frames leave no gaps.
		m_dramaListObj.GetSafeComponent<UIGrid> ().Reposition();
	}

	/// <summary>
	/// A frame is shown and counted only when its story master record exists. The button is rebound
	/// even when the frame ends up hidden.
	/// </summary>
	private void UpdateFrame(int index){
		DramaFrameGui dramaFrameGui = m_dramaFrameGuiList [index];
		// Title		
		switch ((DramaType)index) {
		case DramaType.Newbie:
			dramaFrameGui.m_TitleLabel.text = "お披露目ドラマ";
			MasterData.StoryNewbie newbieMst = Singleton<MasterStatus>.GetInstance ().GetStoryNewbie (m_newbieStoryId);
			if (newbieMst != null) {
				activeDramaNum++;
				dramaFrameGui.m_root.SetActive(true);
				dramaFrameGui.m_DramaNameLabel.GetComponent<ScrollLabel>().Setup(newbieMst.flavor_text);
			}else{
				dramaFrameGui.m_root.SetActive(false);
			}
			break;
		case DramaType.Cast:
			dramaFrameGui.m_TitleLabel.text = "キャストドラマ";
			MasterData.StoryMember memberMst = Singleton<MasterStatus>.GetInstance ().GetStoryMember (m_memberStoryId);
			if (memberMst != null) {
				activeDramaNum++;
				dramaFrameGui.m_root.SetActive(true);
				dramaFrameGui.m_DramaNameLabel.GetComponent<ScrollLabel>().Setup(memberMst.flavor_text);
			}else {
				dramaFrameGui.m_root.SetActive(false);
			}
			break;
		}

		// Button
		dramaFrameGui.m_Button.onClick.Clear();
		if(m_dramaEnable [index] == EnableType.PlayOK){
			dramaFrameGui.m_LockImageObj.SetActive(false);
			EventDelegate.Add(dramaFrameGui.m_Button.onClick, ()=>{this.OnClickDramaPlay((int)index);});
		}else if(m_dramaEnable [index] == EnableType.PlayNG){
			dramaFrameGui.m_LockImageObj.SetActive(true);
			EventDelegate.Add(dramaFrameGui.m_Button.onClick, this.ShowTermDialog);
		}
	}
	


	/// <summary>
	/// Resolves the story id again from the pictorial record, using the same awakening rules as
	/// Setup, instead of reusing the stored ids. It then maps that id to a script file name by
	/// story type.
	/// </summary>
	public void OnClickDramaPlay( int index ){
		if (isCardEnable) {
			AdxSoundManager.GetInstance(true).PlayAdx (AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			switch (index) {
			case (int)DramaType.Newbie:
				if(m_cardPictorialData.awake > 0){
					MasterData.CardMst nCardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(m_cardPictorialData.awakeOriginalId);
					m_targetStoryId = nCardMst.story_newbie_mst_id;
				}else{
					m_targetStoryId = m_cardPictorialData.storyNewbieMstId;
				}			
				m_targetStoryFileName = DramaData.GetScriptFileName(DramaData.STORY_TYPE.NEWBIE, m_targetStoryId);
				break;
			case (int)DramaType.Cast:
				if(m_cardPictorialData.awake == 0) {
					MasterData.CardMst nextCardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(m_cardPictorialData.awakeAfterId);
					m_targetStoryId = nextCardMst.story_member_mst_id;
				}else{
					m_targetStoryId = m_cardPictorialData.storyMemberMstId;
				}
				m_targetStoryFileName = DramaData.GetScriptFileName(DramaData.STORY_TYPE.MEMBER, m_targetStoryId);
				break;
			default:
				break;
			}
			// With no album present, the file name is only published through the event. Otherwise
			// the fade-out runs first, and StorySceneStart takes over as its callback.
			if (m_albumController == null) {
				this._onClickPalyStory.OnNext(m_targetStoryFileName);
			}
			else {
				// StorySceneへ進む
				m_albumController.GetFadeCtrl().Out(this.StorySceneStart);
			}
		}
	}

	/// <summary>
	/// Runs after the fade-out. It hides the card detail, the album base and the fade object, then
	/// wakes the story scene. StorySceneEnd is registered before the script load starts.
	/// </summary>
	private void StorySceneStart()
	{
		// cardboard非表示
		m_albumController.m_albumBase.GetComponent<AlbumBaseMain>().SetCardDetailDispActive(false);
		m_albumController.m_albumBase.gameObject.SetActive(false);
		m_albumController.GetFadeCtrl().gameObject.SetActive(false);
		// StorySceneをawakeする。
		m_albumController.m_storySceneMain.AwakeStoryScene();
		m_albumController.m_storySceneMain.SetSceneEndCallback(this.StorySceneEnd);
		m_albumController.m_storySceneMain.EnableMenuBtn(true);
		// ロード開始
		m_albumController.m_storySceneMain.LoadScript(m_targetStoryFileName);
	}

	/// <summary>
	/// Undoes StorySceneStart in the reverse order, then fades the album back in with no completion
	/// callback.
	/// </summary>
	private void StorySceneEnd(){
		m_albumController.m_storySceneMain.gameObject.SetActive(false);
		m_albumController.m_albumBase.GetComponent<AlbumBaseMain>().SetCardDetailDispActive(true);
		m_albumController.m_albumBase.gameObject.SetActive(true);
		m_albumController.GetFadeCtrl().gameObject.SetActive(true);
		m_albumController.GetFadeCtrl().In(null);
	}

	/// <summary>
	/// Reads m_cardMst.name, which is safe because the handler is only bound when UpdateFrame runs,
	/// and Setup calls it only after isCardEnable has passed.
	/// </summary>
	private void ShowTermDialog()
	{
		AdxSoundManager.GetInstance(true).PlayAdx (AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> lstButton = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> ();

		lstButton.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> (SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

		m_cmnDialog.Open ("開放条件", Utility.ColorDefaultTextStr + "「" + m_cardMst.name + "」を特別レッスンする", lstButton, true, null, (Color32)Color.white, new Vector2(680f, 300f));
	}
}
