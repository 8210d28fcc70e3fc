/*
 * Drives the gift screen as a step machine. Static setters called before the scene loads fix the
 * character, room and tutorial mode that Awake sets up. Update then issues player and item
 * requests, waits for them and for the menu assets, and shows either the gift selection view or
 * the story scene that plays the gift result. Each step's entry work runs once, when the step
 * first differs from the one seen last frame. In tutorial mode a free local item list replaces the
 * item request, and taps walk through seven scripted messages. When the story scene ends,
 * SetReturn loads the Backstage level.
 */
using System;
using System.Collections.Generic;

using System.Collections.ObjectModel;

using UnityEngine;

public class GiftMainController : Base
{
	/// <summary>
	/// IsBackstage is true for the two GAKUYA values and IsGuestRoom for the two OUSETSU values, so
	/// GIFTROOM_MAX matches neither, and SetRoomInfo leaves the title and background unchanged for
	/// it.
	/// </summary>
	public enum GIFTROOM_TYPE
	{
		GIFTROOM_GAKUYA,
		GIFTROOM_OUSETSU,
		GIFTROOM_GAKUYA_GENESIS,
		GIFTROOM_OUSETSU_GENESIS,
		GIFTROOM_MAX,
	}

	/// <summary>
	/// Static, so it survives scene loads and must be set before Awake runs; its default is
	/// GIFTROOM_GAKUYA, the first enum value.
	/// </summary>
	static private GIFTROOM_TYPE m_GiftRoomType;
	/// <summary>
	/// Static and false by default. Awake reads it to decide whether the tutorial objects are
	/// looked up, so it must be set before the scene starts; Update also reads it on every step
	/// choice.
	/// </summary>
	static bool m_isTutorialEnable;
	public void OnFinishedDispCharaMsg()
	{
	}

	/// <summary>
	/// A tap while the text is still being revealed only shows the whole message. Only a tap on a
	/// fully shown message sets m_bTapScreen, which Update uses to advance one tutorial step. The
	/// sound plays in both cases.
	/// </summary>
	public void OnClickText()
	{
		if( m_charaMsgWndCtrl.IsDispFinished() == false )
		{
			m_charaMsgWndCtrl.SetDispAllMes();
		}
		else
		{
			m_bTapScreen = true;
		}
		AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false );
	}

	/// <summary>
	/// Used when CardData.IsDreamCompanyCharacterID accepts the gift character. Update indexes
	/// entries 0 to 6, so the list needs exactly seven.
	/// </summary>
	readonly ReadOnlyCollection<string> TutorialMessageListYumeiro = new List<string>()
	{
		"[chara:1][face:1][black]それじゃあ、伊織に[red]差し入れ[black]してみよう。[wait:30][br][red]キャラが好きなもの[black]をあげると、いいことがあるかも！?[wait:30][br]",
		"[chara:1][face:2][black]今はあげられるものが少ないけど、[wait:30][br][red]RankUP[black]したり、[red]ラブLV[black]が上がるとラインナップが増えてくよ。[wait:30][br]",
		"[chara:1][face:2][black]差し入れは、[red]観客から貰える☆[black]で購入するんだけど、[wait:30][br][black]今回はタダ！さぁ、渡してみて！[wait:30][br]",
		"[chara:1][face:2][black]良かった！喜んでくれたみたいだね！[wait:30][br][black]差し入れをあげると[red]テンションが上がる[black]んだ。[wait:30][br]",
		"[chara:1][face:2][black]テンションゲージが満タンになると、[wait:30][br][green]ミュージカルですごくイイコト[black]があるらしいよ！[wait:30][br]",
		"[chara:1][face:2][black]さらに！ラブptが貰えることがあるんだ。[wait:30][br][red]好きなものをあげる[black]と、[red]貰えるptがアップ[black]するみたいだよ！[wait:30][br]",
		"[black]これで楽屋の説明はおしまい。[wait:30][br][black]差し入れによって色んな反応をするから色々試してみてね！[wait:30][br]"
	}.AsReadOnly();

	/// <summary>
	/// Matches the list above except for the first message, and is used for any character that
	/// check rejects.
	/// </summary>
	readonly ReadOnlyCollection<string> TutorialMessageListGenesis = new List<string>()
	{
		"[chara:1][face:1][black]それじゃあ、灰羽さんに[red]差し入れ[black]してみよう。[wait:30][br][red]キャラが好きなもの[black]をあげると、いいことがあるかも！?[wait:30][br]",
		"[chara:1][face:2][black]今はあげられるものが少ないけど、[wait:30][br][red]RankUP[black]したり、[red]ラブLV[black]が上がるとラインナップが増えてくよ。[wait:30][br]",
		"[chara:1][face:2][black]差し入れは、[red]観客から貰える☆[black]で購入するんだけど、[wait:30][br][black]今回はタダ！さぁ、渡してみて！[wait:30][br]",
		"[chara:1][face:2][black]良かった！喜んでくれたみたいだね！[wait:30][br][black]差し入れをあげると[red]テンションが上がる[black]んだ。[wait:30][br]",
		"[chara:1][face:2][black]テンションゲージが満タンになると、[wait:30][br][green]ミュージカルですごくイイコト[black]があるらしいよ！[wait:30][br]",
		"[chara:1][face:2][black]さらに！ラブptが貰えることがあるんだ。[wait:30][br][red]好きなものをあげる[black]と、[red]貰えるptがアップ[black]するみたいだよ！[wait:30][br]",
		"[black]これで楽屋の説明はおしまい。[wait:30][br][black]差し入れによって色んな反応をするから色々試してみてね！[wait:30][br]"
	}.AsReadOnly();

	/// <summary>
	/// gift_MAIN and gift_SCENE are switched through the Mode property, and a change away from the
	/// current value is what ends the gift_MAIN or gift_SCENE steps in Update.
	/// </summary>
	public enum MODE
	{
		NO,
		gift_MAIN,
		gift_SCENE,
		MAX
	}

	private MODE m_mode;

	private STEP m_step = STEP.NO;
	/// <summary>
	/// Starts at MAX, a value m_step is never given, so the entry work for STEP.NO runs on the
	/// first frame.
	/// </summary>
	private STEP m_stepHis = STEP.MAX;

	private MenuCommonDisp m_menuDisp;

	private GiftMain m_giftMain;

	private StorySceneMain m_StorySceneMain;

	/// <summary>
	/// The TUTORIAL steps are reached only when m_isTutorialEnable is set; they replace gift_MAIN
	/// and gift_SCENE with chains that advance on taps.
	/// </summary>
	private enum STEP
	{
		NO,
		CONNECT,
		gift_MAIN,
		gift_MAIN_TUTORIAL_1,
		gift_MAIN_TUTORIAL_2,
		gift_MAIN_TUTORIAL_3,
		gift_MAIN_TUTORIAL_4,
		gift_SCENE,
		gift_SCENE_TUTORIAL_1,
		gift_SCENE_TUTORIAL_2,
		gift_SCENE_TUTORIAL_3,
		gift_SCENE_TUTORIAL_4,
		gift_SCENE_TUTORIAL_5,
		MAX
	}

	/// <summary>
	/// Static with a default of 1. Awake passes it to GiftMain and uses it to pick the tutorial
	/// message list.
	/// </summary>
	static private int m_GiftCharaID = 1;

	public static void SetGiftCharaID( int _id )
	{
		m_GiftCharaID = _id;
	}

	public static void SetGiftRoomType( GIFTROOM_TYPE id )
	{
		m_GiftRoomType = id;
	}

	public static GIFTROOM_TYPE GetGiftRoomType()
	{
		return m_GiftRoomType;
	}

	public static bool IsGuestRoom()
	{
		return ( m_GiftRoomType == GIFTROOM_TYPE.GIFTROOM_OUSETSU || m_GiftRoomType == GIFTROOM_TYPE.GIFTROOM_OUSETSU_GENESIS );
	}

	public static bool IsBackstage()
	{
		return ( m_GiftRoomType == GIFTROOM_TYPE.GIFTROOM_GAKUYA || m_GiftRoomType == GIFTROOM_TYPE.GIFTROOM_GAKUYA_GENESIS );
	}

	public static int GetGiftCharaID()
	{
		return m_GiftCharaID;
	}

	public static void SetTutorialEnable(bool _flag)
	{
		m_isTutorialEnable = _flag;
	}
    /// <summary>
    /// Reads the static flag, so every instance reports the same value.
    /// </summary>
    public bool IsTutorial()
    {
        return m_isTutorialEnable;
    }

	/// <summary>
	/// Public and not looked up in Awake, so when the tutorial is on it has to be assigned before
	/// Awake, which then activates it.
	/// </summary>
	public CharaMsgWndCtrl m_charaMsgWndCtrl;
	private GameObject m_touchMask;
	private GameObject m_touchMaskSelect;

	private GameObject m_tutorialArrow1;
	private GameObject m_tutorialArrow2;
	private GameObject m_tutorialArrow3;

	private ReadOnlyCollection<string> m_tutorialMessageList;

	/// <summary>
	/// Set by OnClickText and cleared at the end of every completed Update, so one tap advances at
	/// most one step.
	/// </summary>
	private bool m_bTapScreen = false;

	private GameObject m_goConnect;

	UITexture m_bgTex;

	/// <summary>
	/// SetRoomInfo overwrites this in Awake, before OnEnable and Update pass it to the menu header.
	/// </summary>
	private string m_roomName = "楽屋";

	public GiftMainController.MODE Mode
	{
		get
		{
			return m_mode;
		}
		set
		{
			m_mode = value;
		}
	}

	/// <summary>
	/// Registered in Awake as the story scene's end callback.
	/// </summary>
	public void StorySceneEnd()
	{
		SetReturn();
	}

    void Awake()
	{
        Boot.DebugInit(false);

		// Requires an object named GiftMainPanel with the children MenuCommonDisp, GiftMain and
		// StoryScene. In tutorial mode it also needs the two touch masks and three arrows.
		Transform baseTrans = GameObject.Find( "GiftMainPanel" ).transform;

		m_menuDisp = baseTrans.Find("MenuCommonDisp").GetSafeComponent< MenuCommonDisp >();

		m_giftMain = baseTrans.Find( "GiftMain" ).GetComponent<GiftMain>();
		// Both views start hidden. Update shows GiftMain on entering a gift_MAIN step and hides it
		// again when the story scene starts.
		m_giftMain.gameObject.SetActive( false );
		m_giftMain.SetChara( m_GiftCharaID );

		m_StorySceneMain = baseTrans.Find( "StoryScene" ).GetComponent<StorySceneMain>();
		m_StorySceneMain.gameObject.SetActive( false );
		m_StorySceneMain.SetSceneEndCallback( StorySceneEnd );

		if (m_isTutorialEnable)
		{
			m_charaMsgWndCtrl.gameObject.SetActive(true);
			m_charaMsgWndCtrl.SetDispFinishCallback( OnFinishedDispCharaMsg);
		}

		if (m_isTutorialEnable)
		{
			m_touchMask = baseTrans.Find("TouchMask").gameObject;
			m_touchMask.SetActive(true);
			m_touchMaskSelect = baseTrans.Find("TouchMaskSelect").gameObject;
			m_touchMaskSelect.SetActive(false);

			m_tutorialArrow1 = baseTrans.Find("AttentionArrow1").gameObject;
			m_tutorialArrow1.SetActive(false);
			m_tutorialArrow2 = baseTrans.Find("AttentionArrow2").gameObject;
			m_tutorialArrow2.SetActive(false);
			m_tutorialArrow3 = baseTrans.Find("AttentionArrow3").gameObject;
			m_tutorialArrow3.SetActive( false );

			m_tutorialMessageList = CardData.IsDreamCompanyCharacterID(m_GiftCharaID)
										? TutorialMessageListYumeiro
										: TutorialMessageListGenesis;

			// This check only logs. A shorter list would throw once Update indexes past its end.
			if (m_tutorialMessageList.Count != 7)
			{
				Debug.LogWarning("need to be message list length = 7");
			}
		}

		// Fetched before SetRoomInfo, which loads the room background into this texture.
		m_bgTex = m_giftMain.transform.SafeFind("GyroBG/Image").GetSafeComponent<UITexture>();

		SetRoomInfo(m_GiftRoomType);

		// The connection indicator lives under the shared UI root rather than the gift panel;
		// SetDispConnect toggles it every frame.
		Transform uiRoot = GameObject.Find("UI Root (2D)").transform;
		Transform gameObjectIndicator = Utility.FindChild(uiRoot, "Indicator");
		m_goConnect = gameObjectIndicator.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive(false);

	}

	/// <summary>
	/// Sets the header title and starts the background load for each room. GIFTROOM_MAX, or any
	/// other value, keeps the initial title and starts no load.
	/// </summary>
	void SetRoomInfo(GIFTROOM_TYPE roomType)
	{
		switch (roomType)
		{
			case GIFTROOM_TYPE.GIFTROOM_GAKUYA:
				m_roomName = "楽屋";
				new TextureAssetCallBack(ref m_bgTex, "backstage_bg", null);
				break;
			case GIFTROOM_TYPE.GIFTROOM_OUSETSU:
				m_roomName = "応接室";
				new TextureAssetCallBack(ref m_bgTex, "ousetusitu_bg", null);
				break;
			case GIFTROOM_TYPE.GIFTROOM_GAKUYA_GENESIS:
				m_roomName = "楽屋";
				new TextureAssetCallBack(ref m_bgTex, "backstage_genesis_bg", null);
				break;
			case GIFTROOM_TYPE.GIFTROOM_OUSETSU_GENESIS:
				m_roomName = "応接室";
				new TextureAssetCallBack(ref m_bgTex, "ousetusitu_genesis_bg", null);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Unity calls OnEnable after Awake, so m_roomName already holds the title that SetRoomInfo
	/// chose.
	/// </summary>
	void OnEnable()
	{
		m_menuDisp.Init(false, true);

		m_menuDisp.InitTitle(true, m_roomName);

		m_menuDisp.SetHeaderEpDisp(true);
		m_menuDisp.SetHeaderTpDisp(true);

		m_menuDisp.RenewPresentNum(1);
	}

	/// <summary>
	/// Resets to the first step. m_stepHis is left alone, so while it still holds MAX, the NO entry
	/// work runs on the next Update.
	/// </summary>
	void Start()
	{
		m_step = STEP.NO;
	}

	// Update is called once per frame
	void Update()
	{
		// Until UserStatus.sKey is set nothing runs, including the clearing of m_bTapScreen, so an
		// earlier tap stays pending.
		if (Singleton<UserStatus>.GetInstance().sKey == null)
		{
			return;
		}

		// m_stepHis is updated first, so this block runs once per step change. Entering NO or
		// CONNECT sends the requests that m_mode selects.
		if ( m_step != m_stepHis )
		{
			m_stepHis = m_step;

			switch ( m_step )
			{
				case STEP.NO:
					SetRequest();
					break;
				case STEP.CONNECT:
					SetRequest();
					break;
				// The plain step and the first tutorial step both show the gift view and call
				// GiftMain.Init on entry.
				case STEP.gift_MAIN:
					m_giftMain.gameObject.SetActive(true);
					m_giftMain.Init();
					m_menuDisp.gameObject.SetActive( true );
					break;
				case STEP.gift_MAIN_TUTORIAL_1:
					m_giftMain.gameObject.SetActive(true);
					m_giftMain.Init();
					m_menuDisp.gameObject.SetActive(true);
					m_charaMsgWndCtrl.Open(m_tutorialMessageList[0]);
					break;
				case STEP.gift_MAIN_TUTORIAL_2:
					m_charaMsgWndCtrl.Open(m_tutorialMessageList[1]);
					break;
				case STEP.gift_MAIN_TUTORIAL_3:
					m_charaMsgWndCtrl.Open(m_tutorialMessageList[2]);
					break;
				// Step 4 opens no message. It shows the first arrow and swaps the full touch mask
				// for the select mask.
				case STEP.gift_MAIN_TUTORIAL_4:
					m_tutorialArrow1.SetActive(true);
					m_touchMask.SetActive(false);
					m_touchMaskSelect.SetActive(true);
					break;
				case STEP.gift_SCENE:
				// The plain and tutorial scene steps both start the story scene from the gift
				// result stored in UserStatus. They also pass whether the current room is a guest
				// room.
				case STEP.gift_SCENE_TUTORIAL_1:
					m_giftMain.gameObject.SetActive(false);
					m_StorySceneMain.AwakeStoryScene();
					string resultScriptName = Singleton<UserStatus>.GetInstance().giftResult.result_script_file_name;
					m_StorySceneMain.LoadScript( resultScriptName );
					m_StorySceneMain.SetResultData( Singleton<UserStatus>.GetInstance().giftResult, IsGuestRoom() );
					
					m_menuDisp.gameObject.SetActive( true );
					
					// ヒロインストーリー解放チェック
					if (
						Singleton<UserStatus>.GetInstance().giftResult.love_storyList != null &&
						0 < Singleton<UserStatus>.GetInstance().giftResult.love_storyList.Count
					)
					{
						// Null and empty story lists both skip the refresh.
						StoryMainController.RefreshStoryList();
					}
					
					break;
				// Tutorial scene steps 2 to 5 show messages 3 to 6. Arrows 2 and 3 appear here and
				// are hidden by the taps that leave steps 3 and 4.
				case STEP.gift_SCENE_TUTORIAL_2:
					m_charaMsgWndCtrl.Open(m_tutorialMessageList[3]);
					m_tutorialArrow2.SetActive(true);
					break;
				case STEP.gift_SCENE_TUTORIAL_3:
					m_charaMsgWndCtrl.Open(m_tutorialMessageList[4]);
					break;
				case STEP.gift_SCENE_TUTORIAL_4:
					m_charaMsgWndCtrl.Open(m_tutorialMessageList[5]);
					m_tutorialArrow3.SetActive( true );
					break;
				case STEP.gift_SCENE_TUTORIAL_5:
					m_charaMsgWndCtrl.Open(m_tutorialMessageList[6]);
					break;
				default:
					break;
			}
		}

		switch ( m_step )
		{
			// NO waits until no request is in flight, and the entry block has just sent the first
			// requests. It then sets gift_MAIN and moves to CONNECT, whose entry sends only
			// RequestPlayerState.
			case STEP.NO:
				if ( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false )
				{
					m_mode = MODE.gift_MAIN;

					m_menuDisp.Init(false, true);

					m_menuDisp.InitTitle(true, m_roomName);

					m_step = STEP.CONNECT;
				}
				break;
			case STEP.CONNECT:
				// CONNECT is left only when the requests are done and the menu has its assets.
				// m_mode picks the view and the tutorial flag picks the variant; for example, a
				// first pass with the tutorial on goes NO, then CONNECT, then
				// gift_MAIN_TUTORIAL_1.
				if ( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false && m_menuDisp.GetIsReceivedAssets() )
				{
					switch ( m_mode )
					{
						case MODE.gift_MAIN:
							if ( m_isTutorialEnable )
							{
								m_step = STEP.gift_MAIN_TUTORIAL_1;
							}
							else
							{
								m_step = STEP.gift_MAIN;
							}
							break;
						case MODE.gift_SCENE:
							if (m_isTutorialEnable)
							{
								m_step = STEP.gift_SCENE_TUTORIAL_1;
							}
							else
							{
								m_step = STEP.gift_SCENE;
							}
							break;
						default:
							break;
					}
				}
				break;
			case STEP.gift_MAIN_TUTORIAL_1:
				if( m_bTapScreen )
				{
					m_step = STEP.gift_MAIN_TUTORIAL_2;
				}
				break;
			case STEP.gift_MAIN_TUTORIAL_2:
				if( m_bTapScreen )
				{
					m_step = STEP.gift_MAIN_TUTORIAL_3;
				}
				break;
			case STEP.gift_MAIN_TUTORIAL_3:
				if( m_bTapScreen )
				{
					// The third tap closes the message window, so step 4 shows only the arrow.
					m_step = STEP.gift_MAIN_TUTORIAL_4;
					m_charaMsgWndCtrl.Close();
				}
				break;
			case STEP.gift_MAIN_TUTORIAL_4:
				// Waits for a caller of the Mode setter to change the mode. It then clears the
				// header title and the tutorial objects, switches to gift_SCENE, reconnects and
				// records tutorial progress with MAIN008.
				if (Mode != MODE.gift_MAIN)
				{
					m_menuDisp.Init(false, false);
					m_menuDisp.InitTitle(false, string.Empty);
					m_tutorialArrow1.SetActive(false);

					m_touchMask.SetActive(false);
					m_touchMaskSelect.SetActive( false );

					Mode = MODE.gift_SCENE;

					m_step = STEP.CONNECT;

					MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN008, false);
				}
				break;
			case STEP.gift_MAIN:
				// Going back through CONNECT routes to gift_SCENE when that is the new Mode.
				if ( Mode != MODE.gift_MAIN )
				{
					m_menuDisp.Init(false, false);
					m_menuDisp.InitTitle(false, string.Empty);
					m_step = STEP.CONNECT;
				}
				break;
			case STEP.gift_SCENE_TUTORIAL_1:
				// Turns the full touch mask back on once the result window is open; this is
				// checked every frame while in this step.
				if (m_StorySceneMain.IsOpenResultWindow() == true)
				{
					m_touchMask.SetActive(true);
				}
				if (m_bTapScreen)
				{
					m_step = STEP.gift_SCENE_TUTORIAL_2;
				}
				break;
			case STEP.gift_SCENE_TUTORIAL_2:
				if (m_bTapScreen)
				{
					m_step = STEP.gift_SCENE_TUTORIAL_3;
				}
				break;
			case STEP.gift_SCENE_TUTORIAL_3:
				if (m_bTapScreen)
				{
					m_step = STEP.gift_SCENE_TUTORIAL_4;
					m_tutorialArrow2.SetActive(false);
				}
				break;
			case STEP.gift_SCENE_TUTORIAL_4:
				if (m_bTapScreen)
				{
					m_step = STEP.gift_SCENE_TUTORIAL_5;
					m_tutorialArrow3.SetActive(false);
				}
				break;
			case STEP.gift_SCENE_TUTORIAL_5:
				// A tap closes the result window and the message but stays in this step. Leaving
				// it needs Mode to change away from gift_SCENE, which also restores the titled
				// header.
				if (m_bTapScreen)
				{
					m_StorySceneMain.CloseResultWindow();
					m_charaMsgWndCtrl.Close();
					m_touchMask.SetActive(false);
				}
				if (Mode != MODE.gift_SCENE)
				{
					m_menuDisp.Init(false, true);
					m_menuDisp.InitTitle(true, m_roomName);
					m_step = STEP.CONNECT;
				}
				break;
			case STEP.gift_SCENE:
				if (Mode != MODE.gift_SCENE)
				{
					m_menuDisp.Init(false, true);
					m_menuDisp.InitTitle(true, m_roomName);
					m_step = STEP.CONNECT;
				}
				break;
			default:
				break;
		}

		// The indicator and the tap flag are updated after the step logic, so the flag covers
		// exactly one Update.
		SetDispConnect();

		m_bTapScreen = false;
	}

	/// <summary>
	/// Acts only in gift_SCENE or gift_SCENE_TUTORIAL_5, where it refreshes player state and loads
	/// the Backstage level. Called at any earlier step, for example mid-tutorial, it does nothing.
	/// </summary>
	public void SetReturn()
	{
		switch ( m_step )
		{
			case STEP.gift_SCENE:
            case STEP.gift_SCENE_TUTORIAL_5:
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( true );
				Application.LoadLevel("Backstage");
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// SetActive is called only when the indicator's state has to change.
	/// </summary>
	private void SetDispConnect()
	{
		if ( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true )
		{
			if ( m_goConnect.activeSelf == false )
			{
				m_goConnect.SetActive( true );
			}
		}
		else
		{
			if ( m_goConnect.activeSelf == true )
			{
				m_goConnect.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Builds one item with price 0 and count 1 and writes it to UserStatus.giftItemList, replacing
	/// any existing list. It is used instead of RequestGiftItemList in tutorial mode.
	/// </summary>
	void SetTutorialItemList()
	{
		var item_list = new List<GiftData.GiftItem>();
		{
			var item_1 = new GiftData.GiftItem();
			item_1.uid = 0;
			item_1.name = "プレミアムウォーター";
			item_1.price = 0;
			item_1.newbie = false;
			item_1.isopen = true;
			item_1.salable = false;

			item_1.num = 1;
			item_1.stdId = 1003;
			item_1.iconType = 1001;
			item_1.tension = 100;

			item_1.isYumeiro = true;
			item_1.isGenesis = true;
			item_1.roomType = GiftData.GiftItem.ROOM_TYPE.Backstage;
			item_1.favList = new List<GiftData.GiftItem.favData>();

			var fav_1 = new GiftData.GiftItem.favData();
			fav_1.charaID = 9999;
			fav_1.type = GiftData.GiftItem.FAVTYPE._GREAT;

			var fav_2 = new GiftData.GiftItem.favData();
			fav_2.charaID = 0;
			fav_2.type = GiftData.GiftItem.FAVTYPE._NORMAL;

			item_1.favList.Add( fav_1 );
			item_1.favList.Add( fav_2 );

			item_1.sendCharaIDs = new List<int>();

			item_list.Add(item_1);
		}

		Singleton<UserStatus>.GetInstance().giftItemList = item_list;
	}

	/// <summary>
	/// Only MODE.NO sends the user data master, basic player and item requests. Every mode, NO
	/// included, then requests player state, so entering CONNECT with gift_MAIN sends only
	/// RequestPlayerState.
	/// </summary>
	private void SetRequest()
	{
		switch (m_mode)
		{
			case MODE.NO:
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic();

				if (!m_isTutorialEnable)
				{
					MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList();
				}
				else
				{
					SetTutorialItemList();
				}
				break;
			case MODE.gift_MAIN:
				break;
			case MODE.gift_SCENE:
				break;
			default:
				break;
		}

		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();
	}
}
