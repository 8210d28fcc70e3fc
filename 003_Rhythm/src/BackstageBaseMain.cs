/*
 * Runs the backstage room screen, where three doors each hide a room that may hold a character.
 * Awake copies the player's gift character list into a BackstageCtrlParam, looks up the door,
 * light and effect widgets, and then either sets up a scripted tutorial or spawns an SD model in
 * each occupied room and opens or closes the doors by the visits left. A first tap on a door
 * knocks: after a half-second wait, SettingIdol opens the door and shows that character's heart
 * gauge and parsed message. A second tap on the same door, after an optional tension-max
 * confirmation and a fade, loads the GiftMain scene with the chosen character. The selected door
 * index tgtId in BackstageCtrlParam is the state shared by the door, text and scene-change
 * methods, and the tutorial is a step counter that consumes a copied queue of messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BackstageBaseMain : SystemCtrlBase
{
	private const string KEY_BACKSTAGE_IS_PLAY_TUTORIAL = "key_backstage_is_play_tutorial";

	/// <summary>
	/// Count of backstage rooms. The door, effect and model arrays in this class are sized with the
	/// literal 3, which matches this value.
	/// </summary>
	public const int BACKSTAGE_IDOL_MAX = 3;
	
	/// <summary>
	/// Tutorial pages used when the leader's company type is DORVANIX. Each entry fills one message
	/// window, and ShowMessage uses them front to back. The tags are passed whole to the message
	/// window's Open rather than through MsgScriptWork, so tags such as [chara] and [wait] are fine
	/// here.
	/// </summary>
	private readonly System.Collections.ObjectModel.ReadOnlyCollection<string> TutorialMessageListYumeiro = (
		new List<string>
		{
		    "[chara:1][face:2][black]ここは俺たちキャストと触れ合える[red]楽屋[black]だよ。[wait:30][br]" +
		    "[black]今から楽屋の使い方について説明するね！[wait:30][br]",
		    
		    "[chara:1][face:1][black]楽屋では[red]差し入れ[black]を渡して" +
		    "[red]テンション[black]を上げることができるよ。[wait:30][br]" +
		    "[black]試しに扉をノックして、誰か呼んでみようか。[wait:30][br]",
		    
			"[chara:1][face:1][black]扉をノックすると[red]キャストのうちの誰か[black]が出てきてくれるんだ！[wait:30][br]" +
		    "[red]もう一度同じ場所をタップ[black]すると、部屋に入れてくれるよ。[wait:30][br]",

			"[chara:1][face:1][black]楽屋は基本的に[red]1日に5回まで[black]しか入れないんだけど、[wait:30][br]" +
		    "[black]今回はノーカウントにしておくね。[wait:30][br]",

			"[chara:1][face:1][black]違う扉をノックすれば、他に誰がいるか確認できるけど、[wait:30][br]" +
		    "[black]今回は伊織をタップしてみよう！[wait:30][br]",

		}
	).AsReadOnly();
	/// <summary>
	/// Tutorial pages for any other company type, chosen in InitTutorial. Only the last entry
	/// differs from the list above, naming a different character to tap.
	/// </summary>
	private readonly System.Collections.ObjectModel.ReadOnlyCollection<string> TutorialMessageListGenesis = (
		new List<string>
		{
		    "[chara:1][face:2][black]ここは俺たちキャストと触れ合える[red]楽屋[black]だよ。[wait:30][br]" +
		    "[black]今から楽屋の使い方について説明するね！[wait:30][br]",
		    
		    "[chara:1][face:1][black]楽屋では[red]差し入れ[black]を渡して" +
		    "[red]テンション[black]を上げることができるよ。[wait:30][br]" +
		    "[black]試しに扉をノックして、誰か呼んでみようか。[wait:30][br]",
		    
			"[chara:1][face:1][black]扉をノックすると[red]キャストのうちの誰か[black]が出てきてくれるんだ！[wait:30][br]" +
		    "[red]もう一度同じ場所をタップ[black]すると、部屋に入れてくれるよ。[wait:30][br]",
			
			"[chara:1][face:1][black]楽屋は基本的に[red]1日に5回まで[black]しか入れないんだけど、[wait:30][br]" +
			"[black]今回はノーカウントにしておくね。[wait:30][br]",
			
			"[chara:1][face:1][black]違う扉をノックすれば、他に誰がいるか確認できるけど、[wait:30][br]" +
			"[black]今回は灰羽さんをタップしてみよう！[wait:30][br]",
		}
	).AsReadOnly();
	
	/// <summary>バックステージ訪問コントローラクラス</summary>
	BackstageController m_controller = null;

	MenuCommonDisp m_menuCommonDisp;
	CharaMsgWndCtrl m_charaMsgWndCtrl;
	/// <summary>
	/// Mutable copy of one tutorial list. ShowMessage removes the head each time it shows a page,
	/// so the count left tells how far the tutorial has read.
	/// </summary>
	List<string> m_tutorialMessageList;

	/// <summary>
	/// Arrow shown at the ATTENTION_DOOR and PLAY_WAIT_IN steps, and hidden again when a door is
	/// tapped during the tutorial.
	/// </summary>
	Transform m_attentionArrow = null;

	/// <summary>
	/// Background sprites for doors 0 to 2. ChangeDoorAnim edits this array or m_doorSpr_genesis
	/// depending on m_companyType.
	/// </summary>
	UISprite[] m_doorSpr;
	UISprite[] m_doorSpr_genesis;

	HeartGageCtrl m_heartGage = null;
	BackstageMenuBaseMain m_menu = null;
	/// <summary>
	/// Countdown in seconds, shared by UpdateWaitEffect and UpdateWaitDoorSe. Each caller sets it
	/// just before AddTask, so only one of those waits should run at a time.
	/// </summary>
	float m_time;
	TweenAlphaDisp[] m_idolEfTwAlphaDisp;
	bool m_isTutorial=false;
	GameObject m_effectObject;

	/// <summary>
	/// Read cursor into the text being parsed. ChangeTextScriptCheck advances it by one per plain
	/// character, and MsgScriptWork moves it past a whole tag.
	/// </summary>
	int m_msgCnt;
	GameObject[] m_idolModel;
	IdolFaceCtrl[] m_idolFaceCtrl;

	UIEventTrigger m_eventTrigger;
	ItemUseDialogCtrl m_itemUseDialogCtrl;

	TUTORIAL_STEP m_step;
	BackstageCtrlParam m_backstageCtrlParam;
	/// <summary>
	/// OPEN after SettingOpen and CLOSE after SettingClose. OpenBackStage reads it to decide
	/// whether the doors need reopening.
	/// </summary>
	STATE m_state;
	UISprite m_faceSpr;
	/// <summary>
	/// True outside the tutorial when the third room has no occupant. ChangeDoorAnim then hides or
	/// shows LightOff_2 together with door 2.
	/// </summary>
	bool m_isCloseGenesis;

	/// <summary>
	/// Set from the leader character in Awake. It selects the tutorial text, the door sprite set,
	/// the LightOff positions and the gift room type.
	/// </summary>
	CharacterData.COMPANY_TYPE m_companyType = CharacterData.COMPANY_TYPE.NONE;

	private static CharacterData[] _dummyGenesis = new CharacterData[] { new CharacterData() };

	enum STATE
	{
		OPEN,
		CLOSE,
	}
	
	/// <summary>
	/// Holds the character ids of the three rooms, where 0 means an empty room, plus the selected
	/// door index tgtId, which is -1 until a door is tapped.
	/// </summary>
	class BackstageCtrlParam
	{
		public int tgtId;
		public int[] idolSet;
		
		/// <summary>
		/// Needs at least three entries in idol_, or the indexing throws. Only characterId is kept
		/// from each entry.
		/// </summary>
		public BackstageCtrlParam(List<GiftData.GiftChar> idol_)
		{
			tgtId = -1;
			idolSet = new int[3];
			for(int n = 0 ; n < 3 ; n++)
			{
				idolSet[n] = idol_[n].characterId;
			}
		}

		/// <summary>
		/// With no door selected (tgtId -1), the clamp gives index 0, so the first room's id is
		/// returned.
		/// </summary>
		public int GetTgtIdolId()
		{
			int tgt = Mathf.Clamp(tgtId, 0, 3);
			return idolSet[tgt];
		}
	}
	
	/// <summary>
	/// OnClickTouchEventPanel advances the step with m_step += 1, so the declaration order is the
	/// tutorial sequence, and inserting a value shifts every later step.
	/// </summary>
	private enum TUTORIAL_STEP
	{
		START,
		MSG_SHOW_0,
		MSG_SHOW_1,
		ATTENTION_DOOR,
		MSG_SHOW_2,
		MSG_SHOW_3,
		PLAY_WAIT_IN,
		FINISH,
	}

	//置換用
	private string[] FaceSprName = new string[]
	{
		string.Empty,
		"charaicon_0",
		"charaicon_1",
		"charaicon_2",
		"charaicon_3",
		"charaicon_4",
		"charaicon_5",
		"charaicon_6",
		"charaicon_7",
		"charaicon_8",
		"charaicon_9",
		"charaicon_10",
		"charaicon_11",
	};

	void Awake()
	{
		// Must come first, since the later branches on company type read this value.
		m_companyType = CharacterData.GetCompanyType(Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter); 
		m_controller = Controller<BackstageController>();
		m_menuCommonDisp = m_controller.MenuCommonDisp;
		// Built before any widget setup, because the face icon, the model spawning and the
		// light-off logic below all read idolSet.
		m_backstageCtrlParam = new BackstageCtrlParam(Singleton<UserStatus>.GetInstance().giftCharList);

		SearchBasicComponent( false );
		m_eventTrigger = transform.SafeFind("MainPanel/BackstageMain/Tutorial/TouchEventPanel").GetSafeComponent<UIEventTrigger>();

		m_doorSpr = new UISprite[3];
		m_doorSpr[0] = AccessComponent<UIButton>( "Door_0" ).transform.SafeFind("Background").GetSafeComponent<UISprite>();
		m_doorSpr[1] = AccessComponent<UIButton>( "Door_1" ).transform.SafeFind("Background").GetSafeComponent<UISprite>();
		m_doorSpr[2] = AccessComponent<UIButton>( "Door_2" ).transform.SafeFind("Background").GetSafeComponent<UISprite>();

		m_doorSpr_genesis = new UISprite[3];
		m_doorSpr_genesis[0] = AccessComponent<UIButton>( "Door_0" ).transform.SafeFind("Background_genesis").GetSafeComponent<UISprite>();
		m_doorSpr_genesis[1] = AccessComponent<UIButton>( "Door_1" ).transform.SafeFind("Background_genesis").GetSafeComponent<UISprite>();
		m_doorSpr_genesis[2] = AccessComponent<UIButton>( "Door_2" ).transform.SafeFind("Background_genesis").GetSafeComponent<UISprite>();

		m_heartGage = transform.SafeFind("MainPanel/BackstageMain/HeartGage").GetSafeComponent<HeartGageCtrl>();
		m_menu = transform.SafeFind("MainPanel/BackstageMenuBase").GetSafeComponent<BackstageMenuBaseMain>();
		// Prepares the menu before SettingOpen or SettingClose call into it further down.
		m_menu.Setting();

		m_effectObject = m_menu.transform.SafeFind("RightAnchor/PresentNumBase/Particle").gameObject;

		m_idolEfTwAlphaDisp = new TweenAlphaDisp[3];
		m_idolEfTwAlphaDisp[0] = AccessComponent<UIButton>("Door_0").transform.SafeFind("Effect").GetSafeComponent<TweenAlphaDisp>();
		m_idolEfTwAlphaDisp[1] = AccessComponent<UIButton>("Door_1").transform.SafeFind("Effect").GetSafeComponent<TweenAlphaDisp>();
		m_idolEfTwAlphaDisp[2] = AccessComponent<UIButton>("Door_2").transform.SafeFind("Effect").GetSafeComponent<TweenAlphaDisp>();
		
		m_faceSpr = AccessComponent<UIButton>( "Door_0" ).transform.SafeFind("CastSpr").GetSafeComponent<UISprite>();
		// Door 0 carries an icon of room 0's occupant. SettingIdol hides it while door 0 is open
		// outside the tutorial, and OnClickDoor_Common shows it again when another door is tapped.
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(m_faceSpr, FaceSprName[m_backstageCtrlParam.idolSet[0]]);
		m_faceSpr.gameObject.SetActive(true);

		m_idolModel = new GameObject[3];
		m_idolFaceCtrl = new IdolFaceCtrl[3];

		m_itemUseDialogCtrl = transform.SafeFind("MainPanel/ItemUseDialog").GetSafeComponent<ItemUseDialogCtrl>();

		m_isTutorial = false;
		// The tutorial runs only when MAIN007 is complete and MAIN008 is not, which places it
		// between those two main tutorial steps.
		if(Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007) == true &&
		   Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN008) == false)
		{
			m_isTutorial = true;
		}

		if(m_isTutorial)
		{
			m_menuCommonDisp.SetBingoCheckBtnInvalid(false);
			
			// In the tutorial, only the room textures load here. The model for room 1 is spawned
			// later in InitTutorial.
			for(int n = 0 ; n < m_idolModel.Length ; n++)
			{
				Transform tfRoom = transform.SafeFind("BackgroundPanel/Backstage/Room_" + n.ToString());
				UITexture roomTex = tfRoom.SafeFind("Room").GetSafeComponent<UITexture>();
				TextureAssetCallBack tacb = new TextureAssetCallBack(ref roomTex, "theatre_bs_heaven2");
			}
			
			// Removes the light-off covers of rooms 0 and 1. Room 2 keeps its cover, moved to the
			// position for the leader's company.
			for(int i = 0 ; i < 3 ; i++)
			{
				if(i == 2)
				{
					if(m_companyType == CharacterData.COMPANY_TYPE.DORVANIX)
					{
						AccessComponent<UISprite>("LightOff_" + 2).gameObject.transform.localPosition = new Vector3(40f, 11, 0);
					}
					else if(m_companyType == CharacterData.COMPANY_TYPE.GENESIS)
					{
						AccessComponent<UISprite>("LightOff_" + 2).gameObject.transform.localPosition = new Vector3(45f, 18f, 0);
					}
					continue;
				}
				AccessComponent<UISprite>("LightOff_" + i).gameObject.SetActive(false);
			}
		}
		else
		{
			// Outside the tutorial, a room whose id is 0 gets no model and no room texture.
			for(int n = 0 ; n < m_idolModel.Length ; n++)
			{
				Transform tfRoom = transform.SafeFind("BackgroundPanel/Backstage/Room_" + n.ToString());
				
				if(m_backstageCtrlParam.idolSet[n] != 0)
				{
					GameObject go = (GameObject)Resources.Load(IdolCtrl.idolResourcePath[m_backstageCtrlParam.idolSet[n]]);
					m_idolModel[n] = GameObject.Instantiate(go) as GameObject;
					// Names the instance after the third '/'-separated part of its resource path;
					// for example, "a/b/c" gives "c". The path therefore needs at least three
					// parts.
					m_idolModel[n].transform.name = IdolCtrl.idolResourcePath[m_backstageCtrlParam.idolSet[n]].Split("/"[0])[2];

					{
						var atlasSetting = m_idolModel[n].transform.GetSafeComponent<SDCharaAtlasSetting>();
						atlasSetting.SettingAtlas(m_backstageCtrlParam.idolSet[n], string.Empty);
					}

					m_idolModel[n].transform.parent = tfRoom;
					m_idolModel[n].transform.localPosition = new Vector3(0f, -75f, 0f);
					m_idolModel[n].transform.localScale = Vector3.one;
					m_idolModel[n].transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		
					// Added so that [face:n] tags in MsgScriptWork can change this model's
					// expression through m_idolFaceCtrl[n].
					m_idolFaceCtrl[n] = m_idolModel[n].transform.gameObject.AddComponent<IdolFaceCtrl>();

					UITexture roomTex = tfRoom.SafeFind("Room").GetSafeComponent<UITexture>();
					TextureAssetCallBack tacb = new TextureAssetCallBack(ref roomTex, "theatre_bs_heaven2");
				}
			}
		
			// With no visits left (giftSendNum zero or below), every door is disabled and covered.
			if(Singleton<UserStatus>.GetInstance().playerState.giftSendNum <= 0)
			{
				SettingClose();
			}
			else
			{
				SettingOpen();
			}

			// An empty third room gets its cover and the black room sprite even after SettingOpen
			// hid the cover. m_isCloseGenesis then makes ChangeDoorAnim keep the cover in step
			// with door 2.
			if(m_backstageCtrlParam.idolSet[2] == 0)
			{	
				AccessComponent<UISprite>("LightOff_" + 2).gameObject.SetActive(true);
				if(m_companyType == CharacterData.COMPANY_TYPE.DORVANIX)
				{
					AccessComponent<UISprite>("LightOff_" + 2).gameObject.transform.localPosition = new Vector3(40f, 11, 0);
				}
				else if(m_companyType == CharacterData.COMPANY_TYPE.GENESIS)
				{
					AccessComponent<UISprite>("LightOff_" + 2).gameObject.transform.localPosition = new Vector3(45f, 18f, 0);
				}
				AccessComponent<UISprite>("blackRoom").gameObject.SetActive(true);
				m_isCloseGenesis = true;
			}
			else
			{
					AccessComponent<UISprite>("blackRoom").gameObject.SetActive(false);
					Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(AccessComponent<UISprite>("plateSpr"), "theatre_status_on");
					m_isCloseGenesis = false;
			}
		}
		
		// Everything after the fade-in, including the tutorial start, continues in
		// OnFinishedFadeIn.
		BeginGuardFadeIn(0.5f, Color.white, OnFinishedFadeIn);
	}
	
	/// <summary>
	/// Enables all three doors and hides their light-off covers, then opens the menu side as well.
	/// </summary>
	private void SettingOpen()
	{
		for(int nId = 0 ; nId < 3 ; nId++)
		{
			ActiveDoorButton("Door_" + nId, true);
			AccessComponent<UISprite>( "LightOff_" + nId ).gameObject.SetActive(false);
		}
		
		m_menu.SettingOpen();
		m_state = STATE.OPEN;
	}
	
	/// <summary>
	/// Disables all three doors and shows their covers at the company's position.
	/// </summary>
	private void SettingClose()
	{
		for(int nId = 0 ; nId < 3 ; nId++)
		{
			ActiveDoorButton("Door_" + nId, false);
			AccessComponent<UISprite>( "LightOff_" + nId ).gameObject.SetActive(true);
			if(m_companyType == CharacterData.COMPANY_TYPE.DORVANIX)
			{
				AccessComponent<UISprite>( "LightOff_" + nId ).gameObject.transform.localPosition = new Vector3(40f, 11, 0);
			}
			else if(m_companyType == CharacterData.COMPANY_TYPE.GENESIS)
			{
				AccessComponent<UISprite>( "LightOff_" + nId ).gameObject.transform.localPosition = new Vector3(45f, 18f, 0);
			}
		}
		
		m_menu.SettingClose();
		m_state = STATE.CLOSE;
	}
	
	/// <summary>
	/// Starts the shared menu, then either registers the tutorial task or handles a pending bingo
	/// result.
	/// </summary>
	private void OnFinishedFadeIn()
	{
		//共通メニュー開始
		m_controller.StartMenuCommonDisp(true);
		
		if( m_isTutorial )
		{
			AddTask(UpdateTutorial, InitTutorial, TermTutorial);
		}
		else
		{
			//ビンゴ演出
			if( (Singleton<UserStatus>.GetInstance().giftResult != null) &&
			    (Singleton<UserStatus>.GetInstance().giftResult.isMissionClear == true) )
			{
				// The flag is cleared before the bingo info is queued, so the same result triggers
				// the effect only once.
				Singleton<UserStatus>.GetInstance().giftResult.isMissionClear = false;
				Singleton<UserStatus>.GetInstance().SetMenuSdInfo
				(
					MenuSdInfoCtrl.MenuSdInfo.CreateBingoInfo(CharacterData.ID.GENESIS_MAX, null)
				);
			}
		}
	}

	/// <summary>
	/// Shows the next tutorial page and drops it from the queue. An empty queue shows nothing.
	/// </summary>
	void ShowMessage()
	{
		if(m_tutorialMessageList.Count <= 0)
		{
			return;
		}
		
		Singleton<ValreTo>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE);
		m_charaMsgWndCtrl.Open(m_tutorialMessageList[0]);
		m_tutorialMessageList.RemoveAt(0);
	}
	
	/// <summary>
	/// Toggles both the button component and its BoxCollider, so a disabled door cannot receive
	/// taps.
	/// </summary>
	void ActiveDoorButton(string name_, bool isActive_)
	{
		AccessComponent<UIButton>(name_).enabled = isActive_;
		AccessComponent<UIButton>(name_).transform.GetComponent<BoxCollider>().enabled = isActive_;
	}

	/// <summary>
	/// Shows the tutorial UI, spawns a fixed character in room 1 and points Door_1 at OnClickDoor.
	/// It then loads the company's message list and shows the first page at step MSG_SHOW_0.
	/// </summary>
	bool InitTutorial(object value_)
	{
		m_isTutorial = true;
		m_menuCommonDisp.JewelShopBtnActive(false);
		m_menuCommonDisp.SetFuncBtnActive( false );
		//チュートリアル全体
		transform.SafeFind("MainPanel/BackstageMain/Tutorial").gameObject.SetActive(true);
		//メッセージ部分
		m_charaMsgWndCtrl = transform.SafeFind("MainPanel/BackstageMain/Tutorial/CharacterMessageWindow").GetSafeComponent<CharaMsgWndCtrl>();
		m_charaMsgWndCtrl.SetDispFinishCallback(OnDispFinishedText);
		//矢印表示
		m_attentionArrow = transform.SafeFind("MainPanel/BackstageMain/Tutorial/AttentionArrow");
		
		//背景初期化
		Transform tfRoom = transform.SafeFind("BackgroundPanel/Backstage/Room_1");
		//台座の表示
		tfRoom.parent.gameObject.SetActive(true);
		int DorvanixSECId = 2;
		int GenesisSECId = 9;
		// Overwrites idolSet[1], so SettingIdol and OnFinishedFadeToGift later use this fixed id
		// (2 or 9) instead of the player's gift list.
		int plug_chara = m_companyType == CharacterData.COMPANY_TYPE.DORVANIX ? DorvanixSECId : GenesisSECId;
		
		// companyによって切り替え
		m_backstageCtrlParam.idolSet[1] = plug_chara;
		GameObject go = (GameObject)Resources.Load(IdolCtrl.idolResourcePath[plug_chara]);
		m_idolModel[1] = GameObject.Instantiate(go) as GameObject;
		m_idolModel[1].transform.name = IdolCtrl.idolResourcePath[plug_chara].Split("/"[0])[2];
		
		{
			var atlasSetting = m_idolModel[1].transform.GetSafeComponent<SDCharaAtlasSetting>();
			atlasSetting.SettingAtlas(plug_chara, string.Empty);
		}
		
		m_idolModel[1].transform.parent = tfRoom;
		m_idolModel[1].transform.localPosition = new Vector3(0f, -75f, 0f);
		m_idolModel[1].transform.localScale = Vector3.one;
		m_idolModel[1].transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		m_idolFaceCtrl[1] = m_idolModel[1].transform.gameObject.AddComponent<IdolFaceCtrl>();
		
		//初回はドア２を開けさせるボタン
		EventDelegate.Set(this.AccessComponent<UIButton>("Door_1").onClick, this.OnClickDoor );
		
		//メッセージ情報を全てコピー
		m_tutorialMessageList = new List<string>();
		System.Collections.ObjectModel.ReadOnlyCollection<string> messageList = m_companyType == CharacterData.COMPANY_TYPE.DORVANIX ? TutorialMessageListYumeiro : TutorialMessageListGenesis;
		for(int n = 0 ; n < messageList.Count ; n++)
		{
			m_tutorialMessageList.Add(messageList[n]);
		}
		
		ShowMessage();
		m_step = TUTORIAL_STEP.MSG_SHOW_0;
		
		return true;
	}
	
	/// <summary>
	/// A tap while text is still typing only reveals the full page; otherwise it advances one step.
	/// For example, from MSG_SHOW_0 a tap reaches MSG_SHOW_1 and shows page 2. The next tap reaches
	/// ATTENTION_DOOR, which enables door 1 and hides this panel so the tap reaches the door.
	/// Tapping the door shows page 3 from SettingIdol, the next taps show pages 4 and 5, and
	/// PLAY_WAIT_IN asks for a second door tap that enters the room.
	/// </summary>
	public void OnClickTouchEventPanel()
	{
		if(m_charaMsgWndCtrl.IsDispFinished() == false)
		{
			Singleton<ValreTo>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE);
			m_charaMsgWndCtrl.SetDispAllMes();
			return;
		}
		
		m_step += 1;
		switch( m_step )
		{
		case TUTORIAL_STEP.START:
			break;
		case TUTORIAL_STEP.MSG_SHOW_0:
			break;
		case TUTORIAL_STEP.MSG_SHOW_1:
			ShowMessage();
			break;
		case TUTORIAL_STEP.ATTENTION_DOOR:
			m_attentionArrow.gameObject.SetActive(true);
			Singleton<ValreTo>.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE);
			ActiveDoorButton("Door_1", true);
			// The touch panel covers the doors, so it has to go before the door can be tapped.
			m_eventTrigger.gameObject.SetActive(false);
			break;
		case TUTORIAL_STEP.MSG_SHOW_2:
			ShowMessage();
			break;
		case TUTORIAL_STEP.MSG_SHOW_3:
			ShowMessage();
			break;
		case TUTORIAL_STEP.PLAY_WAIT_IN:
			m_attentionArrow.gameObject.SetActive(true);
			Singleton<ValreTo>.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE);
			ActiveDoorButton("Door_1", true);
			m_eventTrigger.gameObject.SetActive(false);
			break;
		case TUTORIAL_STEP.FINISH:
			break;
		}
	}
	
	/// <summary>
	/// Registered as the window's finished callback. Progress depends only on taps, so nothing
	/// happens here.
	/// </summary>
	public void OnDispFinishedText()
	{
	}
	
	/// <summary>
	/// Does no per-frame work; tutorial progress comes from OnClickTouchEventPanel and door taps.
	/// </summary>
	private bool UpdateTutorial(object value_)
	{
		return true;
	}
	
	private bool TermTutorial(object value_)
	{
		return true;
	}
	
	/// <summary>
	/// Closes any dialog and masks input. Doors 0 and 1 first update the present count, show the
	/// particle effect and wait one second in UpdateWaitEffect before fading. Door 2 fades straight
	/// to the gift scene.
	/// </summary>
	void DecideRoom()
	{
		this.DialogBuilder().Close();
		
		DispGuardMaskLayer( true, 0.003921569f );
		if(m_backstageCtrlParam.tgtId != 2)	//アイドルへの贈り物
		{
			m_menu.DispDecPresentNum();
			m_effectObject.SetActive(true);
			TheaterSound.GetInstance().PlaySE( TheaterSound.SE_LABEL.CMN_DECIDE );
			m_time = 1f;
			AddTask( UpdateWaitEffect );
		}
		else		//ごっそり贈り物
		{
			BeginGuardFadeOut(1f, Color.white, OnFinishedFadeToGift);
		}
	}
	
	/// <summary>
	/// Counts m_time down by each frame's delta and returns false until it reaches zero. Then it
	/// lifts the mask and starts the fade, returning true to end the task.
	/// </summary>
	bool UpdateWaitEffect( object value_ )
	{
		if( m_time > 0f )
		{
			m_time -= Time.deltaTime;
			return false;
		}
		
		DispGuardMaskLayer( false, 0.5f );
		BeginGuardFadeOut(1f, Color.white, OnFinishedFadeToGift);
		return true;
	}
	
	/// <summary>
	/// Reads the door index from the button name after '_'; for example, "Door_2" gives 2. A repeat
	/// tap on the selected door enters the room unless it is empty. Any other tap closes the
	/// previous door and knocks on the new one, with SettingIdol running after a 0.5 s wait.
	/// </summary>
	public void OnClickDoor_Common()
	{
		Transform tf = UIButton.current.transform;

		int tgtId = int.Parse(tf.name.Split("_"[0])[1]);
		// Tapping the open door of an empty room again does nothing and leaves the doors enabled.
		if(m_backstageCtrlParam.tgtId == tgtId && m_backstageCtrlParam.idolSet[m_backstageCtrlParam.tgtId] == 0)
		{
			return;
		}
		
		// All doors are disabled during the wait or dialog. SettingIdol or the cancel handler
		// enables them again.
		ActiveDoorButton("Door_0", false);
		ActiveDoorButton("Door_1", false);
		ActiveDoorButton("Door_2", false);
		
		if(m_backstageCtrlParam.tgtId == tgtId)
		{
			if(m_isTutorial)
			{
				TheaterSound.GetInstance().PlaySE( TheaterSound.SE_LABEL.CMN_DECIDE );
				BeginGuardFadeOut(1f, Color.white, OnFinishedFadeToGift);
			}
			else
			{
				// At full tension, doors other than 2 first ask for confirmation, because a gift
				// would not raise the gauge.
				if(Singleton<UserStatus>.GetInstance().playerState.tension >= Singleton<UserStatus>.GetInstance().playerState.tensionLimit &&
				   tgtId != 2 /* ごっそり以外 */)
				{
					this.DialogBuilder().PartsAllActive( false );
					this.DialogBuilder()
						.PartsActive<UISprite>(   "DialogBaseSpr" )                     .ChangeSpriteSize( "DialogBaseSpr", new Vector2( 680f, 320f ) )
						.PartsActive<UILabel>(    "TitleBaseLabel" )                    .ChangeLabel( "TitleBaseLabel", "テンションゲージがMAXです" )    .ChangePos<UILabel>("TitleBaseLabel", new Vector3(0f, 150f, 0f))
						.PartsActive<UILabel>(    "MessageBaseLabel" )                  .ChangeLabel( "MessageBaseLabel", "差入れをあげてもテンションゲージは上昇しませんが、\nよろしいですか？" ).ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 50f, 0f))
						.PartsActive<UIButtonCustom>("DecideBtnBase" )                      .ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(205f, -110f, 0f))
						.PartsActive<UIButtonCustom>("CancelBtnBase" )                      .ChangePos<UIButtonCustom>("CancelBtnBase", new Vector3(-205f, -110f, 0f))
						.PartsActive<UIButtonCustom>("CloseBtnBase" )                       .ChangePos<UIButtonCustom>("CloseBtnBase", new Vector3(327f, 145f, 0f))
						.Open();
					
					EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, this.OnClickDlgBtnDecideTensionMaxDialog );
					EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtnBase").onClick, this.OnClickDlgBtnCancelTensionMaxDialog );
					EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick,  this.OnClickDlgBtnCancelTensionMaxDialog );
				}
				else
				{
					DecideRoom();
				}
			}
			return;
		}
		
		TheaterSound.GetInstance().PlaySE(TheaterSound.SE_LABEL.TAP_DOOR);
		
		if(tgtId != 0)
		{
			m_faceSpr.gameObject.SetActive(true);
		}
		// Closes the previously opened door and hides its gauge and text before switching the
		// selection.
		if(m_backstageCtrlParam.tgtId != -1)
		{
			TheaterSound.GetInstance().PlaySE(TheaterSound.SE_LABEL.CLOSE_DOOR);
			ChangeDoorAnim(m_backstageCtrlParam.tgtId, false);
			m_heartGage.gameObject.SetActive(false);
			m_menu.HideText();
		}
		
		if(m_isTutorial)
		{
			m_attentionArrow.gameObject.SetActive(false);
		}
		
		// The selection changes now, but the door only opens once UpdateWaitDoorSe finishes its
		// 0.5 s count.
		m_backstageCtrlParam.tgtId = tgtId;
		m_time = 0.5f;
		AddTask( UpdateWaitDoorSe );
	}

	/// <summary>
	/// Records the room type for the gift scene by company, then runs the shared door handling.
	/// </summary>
	private void OnClickDoor()
	{
		if (m_companyType == CharacterData.COMPANY_TYPE.DORVANIX) {
			GiftMainController.SetGiftRoomType(GiftMainController.GIFTROOM_TYPE.GIFTROOM_GAKUYA);
		} else {
			GiftMainController.SetGiftRoomType(GiftMainController.GIFTROOM_TYPE.GIFTROOM_GAKUYA_GENESIS);
		}
		OnClickDoor_Common ();
	}
	/// <summary>
	/// Same as OnClickDoor but with the ousetsu room types.
	/// </summary>
	public void OnClickOusetsuDoor()
	{
		if (m_companyType == CharacterData.COMPANY_TYPE.DORVANIX) {
			GiftMainController.SetGiftRoomType(GiftMainController.GIFTROOM_TYPE.GIFTROOM_OUSETSU);
		} else {
			GiftMainController.SetGiftRoomType(GiftMainController.GIFTROOM_TYPE.GIFTROOM_OUSETSU_GENESIS);
		}
		OnClickDoor_Common ();
	}
	

	void OnClickDlgBtnDecideTensionMaxDialog()
	{
		DecideRoom();
	}

	/// <summary>
	/// Closes the dialog and re-enables the doors. tgtId is kept, so tapping that door again goes
	/// straight back to the enter path.
	/// </summary>
	void OnClickDlgBtnCancelTensionMaxDialog()
	{
		this.DialogBuilder().Close();
		
		for( int i = 0 ; i < 3 ; i++ )
		{
			ActiveDoorButton( "Door_" + i, true );
		}
	}
	
	/// <summary>
	/// Counts down the knock delay and clamps it at zero before opening the selected door.
	/// </summary>
	bool UpdateWaitDoorSe(object value_)
	{
		m_time -= Time.deltaTime;
		
		if(m_time > 0)
		{
			return false;
		}
		m_time = 0;
		
		SettingIdol();
		return true;
	}
	
	/// <summary>
	/// Switches a door between closed art (160x237 at -60,140) and open art (236x273 at -56,158).
	/// Door 2 uses the b/d sprite variants and hides or shows plateSpr. A company type other than
	/// DORVANIX or GENESIS leaves the door unchanged.
	/// </summary>
	void ChangeDoorAnim(int tgtId_, bool isOpen_)
	{
		if(m_companyType == CharacterData.COMPANY_TYPE.DORVANIX)
		{
			if(isOpen_)
			{
				if(tgtId_ < 2)
				{
					m_doorSpr[tgtId_].spriteName = "theatre_bs_door2";
				}
				else if(tgtId_ >= 2)
				{
					m_doorSpr[tgtId_].spriteName = "theatre_bs_door2b";
				}
				m_doorSpr[tgtId_].width = 236;
				m_doorSpr[tgtId_].height = 273;
				m_doorSpr[tgtId_].transform.localPosition = new Vector3(-56f, 158f, 0f);
				if(tgtId_ == 2)
				{
					AccessComponent<UISprite>( "plateSpr" ).gameObject.SetActive(false);
					if(m_isCloseGenesis == true)
					{
						AccessComponent<UISprite>( "LightOff_" + 2 ).gameObject.SetActive(false);
					}
				}
			}
			else
			{
				if(tgtId_ < 2)
				{
					m_doorSpr[tgtId_].spriteName = "theatre_bs_door1";
				}
				else if(tgtId_ >= 2)
				{
					m_doorSpr[tgtId_].spriteName = "theatre_bs_door1b";
				}
				m_doorSpr[tgtId_].width = 160;
				m_doorSpr[tgtId_].height = 237;
				m_doorSpr[tgtId_].transform.localPosition = new Vector3(-60f, 140f, 0f);
				if(tgtId_ == 2)
				{
					AccessComponent<UISprite>( "plateSpr" ).gameObject.SetActive(true);
					if(m_isCloseGenesis == true)
					{
						AccessComponent<UISprite>( "LightOff_" + 2 ).gameObject.SetActive(true);
						if(m_companyType == CharacterData.COMPANY_TYPE.DORVANIX)
						{
							AccessComponent<UISprite>( "LightOff_" + 2 ).gameObject.transform.localPosition = new Vector3(40f, 11, 0);
						}
						else if(m_companyType == CharacterData.COMPANY_TYPE.GENESIS)
						{
							AccessComponent<UISprite>( "LightOff_" + 2 ).gameObject.transform.localPosition = new Vector3(45f, 18f, 0);
						}
					}
				}
			}
		}
		else if(m_companyType == CharacterData.COMPANY_TYPE.GENESIS)
		{
			if(isOpen_)
			{
				if(tgtId_ < 2)
				{
					m_doorSpr_genesis[tgtId_].spriteName = "theatre_bs_door2c";
				}
				else if(tgtId_ >= 2)
				{
					m_doorSpr_genesis[tgtId_].spriteName = "theatre_bs_door2d";
				}
				m_doorSpr_genesis[tgtId_].width = 236;
				m_doorSpr_genesis[tgtId_].height = 273;
				m_doorSpr_genesis[tgtId_].transform.localPosition = new Vector3(-56f, 158f, 0f);
				if(tgtId_ == 2)
				{
					AccessComponent<UISprite>( "plateSpr" ).gameObject.SetActive(false);
					if(m_isCloseGenesis == true)
					{
						AccessComponent<UISprite>( "LightOff_" + 2 ).gameObject.SetActive(false);
					}
				}
			}
			else
			{
				if(tgtId_ < 2)
				{
					m_doorSpr_genesis[tgtId_].spriteName = "theatre_bs_door1c";
				}
				else if(tgtId_ >= 2)
				{
					m_doorSpr_genesis[tgtId_].spriteName = "theatre_bs_door1d";
				}
				m_doorSpr_genesis[tgtId_].width = 160;
				m_doorSpr_genesis[tgtId_].height = 237;
				m_doorSpr_genesis[tgtId_].transform.localPosition = new Vector3(-60f, 140f, 0f);
				if(tgtId_ == 2)
				{
					AccessComponent<UISprite>( "plateSpr" ).gameObject.SetActive(true);
					if(m_isCloseGenesis == true)
					{
						AccessComponent<UISprite>( "LightOff_" + 2 ).gameObject.SetActive(true);
						if(m_companyType == CharacterData.COMPANY_TYPE.DORVANIX)
						{
							AccessComponent<UISprite>( "LightOff_" + 2 ).gameObject.transform.localPosition = new Vector3(40f, 11, 0);
						}
						else if(m_companyType == CharacterData.COMPANY_TYPE.GENESIS)
						{
							AccessComponent<UISprite>( "LightOff_" + 2 ).gameObject.transform.localPosition = new Vector3(45f, 18f, 0);
						}
					}
				}
			}
		}
		}
	
	/// <summary>
	/// Opens the selected door. An empty room re-enables the doors and shows the no-one text. An
	/// occupied room looks up its CharacterData, sets the heart gauge, and either shows that
	/// character's gift message and voice or, in the tutorial, a fixed line plus the next tutorial
	/// page.
	/// </summary>
	void SettingIdol()
	{
		if(m_backstageCtrlParam.idolSet[m_backstageCtrlParam.tgtId] == 0)
		{
			ActiveDoorButton("Door_0", true);
			ActiveDoorButton("Door_1", true);
			ActiveDoorButton("Door_2", true);
			ChangeDoorAnim(m_backstageCtrlParam.tgtId, true);
			//このドアに誰もいない場合
			ChangeTextScriptCheck(m_backstageCtrlParam.tgtId, string.Empty, "誰もいないみたい");
			
			return;
		}
		
		CharacterData cd = null;
		
		for(int n = 0 ; n < Singleton<UserStatus>.GetInstance().characterList.Count ; n++)
		{
			if(Singleton<UserStatus>.GetInstance().characterList[n].characterId == m_backstageCtrlParam.idolSet[m_backstageCtrlParam.tgtId])
			{
				cd = Singleton<UserStatus>.GetInstance().characterList[n];
				break;
			}
		}

		ActiveDoorButton("Door_0", true);
		ActiveDoorButton("Door_1", true);
		ActiveDoorButton("Door_2", true);
		ChangeDoorAnim(m_backstageCtrlParam.tgtId, true);
		
		int nIdolId = m_backstageCtrlParam.GetTgtIdolId();

		// A max of 0 is replaced with 100 on the shared CharacterData so that the division below
		// cannot be by zero.
		if(cd.lovelyExpMax == 0)
		{
			cd.lovelyExpMax = 100;
		}
		// Each affection level is worth 100, plus the percentage of the current level. For
		// example, level 3 with exp 40 of 80 gives 200 + 50 = 250.
		int heart = (cd.lovelyLvNum -1) * 100 + (int)(((float)cd.lovelyExp / (float)cd.lovelyExpMax) * 100);
		m_heartGage.Set(heart);
		// The single gauge is moved under whichever door is open, then placed at a fixed offset.
		m_heartGage.transform.parent = AccessComponent<UIButton>( "Door_" + m_backstageCtrlParam.tgtId ).transform;
		m_heartGage.transform.localScale = Vector3.one;
		m_heartGage.transform.localPosition = new Vector3(18f, 126f, 0f);
		m_heartGage.gameObject.SetActive(true);

		m_idolEfTwAlphaDisp[m_backstageCtrlParam.tgtId].On();
		m_idolEfTwAlphaDisp[m_backstageCtrlParam.tgtId].Hide();

		if(m_isTutorial == false)
		{
			// Turns literal backslash-n sequences from the data into newlines, then prefixes a
			// face tag so the expression changes when the text is parsed.
			string message = Singleton<UserStatus>.GetInstance().giftCharList[m_backstageCtrlParam.tgtId].message.Replace("\\n", "\n");
			message = "[face:" + Singleton<UserStatus>.GetInstance().giftCharList[m_backstageCtrlParam.tgtId].faceType.ToString() + "]" + message;
			CharacterDataProfileTable.CharacterDataMainProfile charaDataMainProf = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)(m_backstageCtrlParam.idolSet[m_backstageCtrlParam.tgtId]));
			string name = charaDataMainProf.name;
			ChangeTextScriptCheck(m_backstageCtrlParam.tgtId, name, message);
			
			// Room 0's model is now visible behind the open door, so its door icon is hidden.
			if(m_backstageCtrlParam.tgtId == 0)
			{
				m_faceSpr.gameObject.SetActive(false);
			}
			
			
			Singleton<ValreTo>.GetInstance().PlaySE(Singleton<UserStatus>.GetInstance().giftCharList[m_backstageCtrlParam.tgtId].voice, AdxSoundManager.CueSheetType.VOICE);
		}
		else
		{
			string message = string.Empty;
			
			if(m_companyType == CharacterData.COMPANY_TYPE.DORVANIX)
			{
				message = "[face:1]………何の用だ。\n"
						+ "俺は振付の復習で忙しいんだが…";
			}
			else
			{
				message = "[face:1]良いところにいらっしゃいましたね。\n"
					    + "ちょうど休憩を取ろうと思っていました。";
			}
			ChangeTextScriptCheck(m_backstageCtrlParam.tgtId, cd.name, message);
			// In the tutorial the doors lock again and the touch panel returns, so the next tap
			// moves to the next tutorial page.
			ActiveDoorButton("Door_0", false);
			ActiveDoorButton("Door_1", false);
			ActiveDoorButton("Door_2", false);
			m_eventTrigger.gameObject.SetActive(true);
			ShowMessage();
		}
	}
	
	/// <summary>
	/// Copies plain characters into the display string and hands each '[' to MsgScriptWork, which
	/// consumes the whole tag. For example, "[face:1]Hi[br]" changes the face and yields "Hi" plus
	/// a newline.
	/// </summary>
	void ChangeTextScriptCheck(int tgtId_, string name_, string text_)
	{
		string disp = string.Empty;
		m_msgCnt = 0;
		for(; m_msgCnt < text_.Length ; )
		{
			if(text_[m_msgCnt] == '[' )
			{
				MsgScriptWork(tgtId_, text_ ,ref disp);
				continue;
			}
			disp += text_[m_msgCnt];
			m_msgCnt++;
		}
		
		m_menu.ChangeText(tgtId_, name_, disp);
	}
	
	/// <summary>
	/// Reads from m_msgCnt through the first ']' and leaves the cursor after it. A tag with ':' is
	/// reduced to its name: "[face:1]" becomes "[face]" with param [1]. Each value is read up to
	/// the next ':' or ']' and must parse as an int.
	/// </summary>
	void MsgScriptWork(int tgtId_, string text_, ref string disp_)
	{
		List<int> param = new List<int>();
		string script = string.Empty;
		for(; ; )
		{
			script += text_[m_msgCnt];
			
			m_msgCnt++;
			if(script.Contains("]"))
			{
				break;
			}
		}

		if(script.Contains(":"))
		{
			string[] scrpt = script.Split(':');
			script = scrpt[0] + "]";

			for(int i = 1 ; i < scrpt.Length ; i++)
			{
				string t = scrpt[i];
				string value = string.Empty;
				int c = 0;
				for(;;)
				{
					value += t[c];
					c++;
					if(t[c] == ':' || t[c] == ']')
						break;
				}
				param.Add(int.Parse(value));
			}
		}
		
		
		switch(script)
		{
		// Colour tags are rewritten as NGUI inline [RRGGBB] colour codes for the menu label.
		case "[br]":
			disp_ += "\n";
			break;
		case "[white]":
			disp_ += "[FFFFFF]";
			break;
		case "[black]":
			disp_ += "[343434]";
			break;
		case "[gray]":
			disp_ += "[969696]";
			break;
		case "[red]":
			disp_ += "[FA5064]";
			break;
		case "[green]":
			disp_ += "[14C800]";
			break;
		case "[blue]":
			disp_ += "[00AFFF]";
			break;
		case "[yellow]":
			disp_ += "[EBEB00]";
			break;
		// Uses the face controller of the selected room, which exists only for rooms with a
		// spawned model.
		case "[face]":
			m_idolFaceCtrl[tgtId_].ChangeFace((IdolFaceCtrl.FACE_TYPE)param[0]);
			break;
		// Voice and se tags are consumed without adding any output.
		case "[voice]":
			break;
		case "[se]":
			break;
		default:
			// An unknown tag is logged and produces no text.
			Debug.LogError("unknown message script.");
			break;
		}
	}

	/// <summary>
	/// Hands the selected character id and the tutorial flag to GiftMainController, then loads
	/// GiftMain. The room type was set earlier by OnClickDoor or OnClickOusetsuDoor.
	/// </summary>
	void OnFinishedFadeToGift()
	{
		int nIdolId = m_backstageCtrlParam.GetTgtIdolId();
		
		GiftMainController.SetGiftCharaID(nIdolId);
		GiftMainController.SetTutorialEnable(m_isTutorial);
		Application.LoadLevel("GiftMain");
	}

	/// <summary>
	/// Opens the STAFF item dialog. OpenBackStage is its success callback, and ErrorUsePass is its
	/// error callback.
	/// </summary>
	public void OnClickedHealButton()
	{
		m_itemUseDialogCtrl.Open("訪問回数の回復", "[FB60AA]スタッフパス[343434]を使用して訪問回数を回復しますか？", "楽屋の訪問回数を回復しました！", ItemData.TYPE.STAFF, OpenBackStage, ErrorUsePass);
	}

	/// <summary>
	/// Does nothing unless the dialog reports that the item was used. Otherwise it refreshes the
	/// count and reopens the doors only if they were closed.
	/// </summary>
	public void OpenBackStage()
	{
		if( !m_itemUseDialogCtrl.IsUse)
		{
			return;
		}
		
		TheaterSound.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_HEAL);
		
		//所持スタッフパス数再表示
		m_menu.RenewPresentNum();
		
		if( m_state == STATE.CLOSE )
		{
			SettingOpen();
		}
	}

	/// <summary>
	/// Builds a dialog with one confirm button; both it and the close button just close it.
	/// </summary>
	public void ErrorUsePass()
	{
		this.DialogBuilder().PartsAllActive( false );
		this.DialogBuilder()
					        .PartsActive<UISprite>(   "DialogBaseSpr" )                     .ChangeSpriteSize( "DialogBaseSpr", new Vector2( 680f, 320f ) )
							.PartsActive<UILabel>(    "TitleBaseLabel" )                    .ChangeLabel( "TitleBaseLabel", "アイテムを使用できません" )       .ChangePos<UILabel>("TitleBaseLabel", new Vector3(0f, 150f, 0f))
							.PartsActive<UILabel>(    "MessageBaseLabel" )                  .ChangeLabel( "MessageBaseLabel", "訪問回数が上限を超えてしまうため、使用できません。" )   .ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 28f, 0f))
							.PartsActive<UIButtonCustom>("DecideBtnBase" )                      .ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -110f, 0f))
							.PartsActive<UIButtonCustom>("CloseBtnBase" )                       .ChangePos<UIButtonCustom>("CloseBtnBase", new Vector3(327f, 145f, 0f))
							.Open();
		
		EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, this.OnClickDlgBtnCloseUsePassDialog );
		EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick,  this.OnClickDlgBtnCloseUsePassDialog );
	}

	void OnClickDlgBtnCloseUsePassDialog()
	{
	this.DialogBuilder().Close();
	}

	//	Profileボタン押下時呼ばれる
	public void OnClickCharacterProfile()
	{
		// Leaves this scene through the common menu's fade to the character profile screen.
		m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.CHARA_PROFILE );
	}
}
