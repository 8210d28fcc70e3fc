/*
 * Runs a shop scene as a per-frame step machine. Awake wires up the scene objects and hides the
 * item base. Update then sends a first batch of server requests, waits until RequestManager stops
 * requesting, sends the shop batch, waits again, and finally shows the item base, common menu and
 * footer with a fade-in. Item-mode changes go through a queue, and UpdateItemMode applies one of
 * them across several frames; it can pause for a connection behind a guard mask and run a stored
 * callback when requests finish. The static LaunchShopType must be set before the scene loads: it
 * is passed to the main base and the shop list requests, then reset to NORMAL on destroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//----------------------------------------------
//	アイテムショップ全体を制御するクラス.
//----------------------------------------------
/// <summary>
/// <title> アイテムショップ全体を制御するクラス. </title>
/// </summary>
public class ItemShopController : MonoBehaviour
{
	//----------------------------------------------
	//	Const & Enum.
	//----------------------------------------------
	enum STEP
	{
		/// <summary>
		/// NO sends the first request batch, CONNECT sends the mode's batch, and MAIN shows the
		/// shop. The step history starts at MAX, so the first active Update always runs the entry
		/// actions for NO.
		/// </summary>
		NO = 0,
		CONNECT,
		MAIN,
		EXIT,
		MAX
	}

	//----------------------------------------------
	//	モード.
	//----------------------------------------------
	/// <summary>
	/// モード.
	/// </summary>
	public enum MODE
	{
		/// <summary>
		/// Chooses which request batch SetRequest sends: NO for player basics and master records,
		/// ITEM for the shop batch.
		/// </summary>
		NO = 0,
		ITEM,

		MAX,
	}

	#region ITEM MODE
	/// <summary>
	/// アイテムモード.
	/// </summary>
	public enum ITEM_MODE
	{
		/// <summary>
		/// MAIN is the only item mode defined here, and it is also the starting mode.
		/// </summary>
		MAIN = 0,
	}

	/// <summary>
	/// TERM runs leave actions or idles, CONNECT waits for requests and then runs the stored
	/// callback, and INIT runs entry actions and commits the new mode.
	/// </summary>
	private enum ITEM_MODE_WORK_STEP
	{
		TERM = 0,
		CONNECT,
		INIT,
	}
	#endregion

	//----------------------------------------------
	//	Public Valiable.
	//----------------------------------------------
	/// <summary>
	/// テストログインフラグ.
	/// </summary>
	public bool			isTestLogin = false;

	/// <summary>
	/// 開始ショップ種別.
	/// </summary>
	public static ItemShopData.ShopType LaunchShopType = ItemShopData.ShopType.NORMAL;

	//----------------------------------------------
	//	プロパティ.
	//----------------------------------------------
	/// <summary>
	/// アイテムモードのプロパティ.
	/// </summary>
    /// <value>The item mode.</value>
	public ITEM_MODE ItemMode
	{
		get { return m_itemMode; }
		// Setting this does not switch the mode at once; it queues the mode, and UpdateItemMode
		// applies it over later Update calls.
		set { SetItemMode(value); }
	}

	/// <summary>
	/// 前回のアイテムモードのプロパティ.
	/// </summary>
    /// <value>The item mode.</value>
	public ITEM_MODE PrevItemMode
	{
		// Changes only when UpdateItemMode commits a queued mode in its INIT step.
		get { return m_prevItemMode; }
	}

	// ゲットする.
	public MODE Mode
	{
		get { return m_mode; }
	}

	//----------------------------------------------
	//	Private Valiable.
	//----------------------------------------------
	/// <summary>
	/// 元になるあらゆるアイテムが乗ったトランスフォーム.
	/// </summary>
	public Transform	m_itemBase		= null;

	/// <summary>
	/// 全画面共通メニューコントロール.
	/// </summary>
	private	MenuCommonDisp		m_menuCommonDisp	= null;

	/// <summary>
	///	フッター.
	/// </summary>
	private	Transform			m_footer			= null;

	/// <summary>
	/// 通信弾きをするパネル.
	/// </summary>
	private	GameObject			m_guardMask			= null;

	/// <summary>
	/// フッターのポジションをセットするだけの処理
	/// </summary>
	private TweenPositionDisp m_dispFooter = null;

	//----------------------------------------------
	//	Private Valiable.
	//----------------------------------------------
	/// モード.
	private	MODE				m_mode				= MODE.NO;
	/// ステップ履歴.
	private	STEP				m_stepHis			= STEP.MAX;
	/// ステップ.
	private	STEP				m_step				= STEP.NO;
	/// 通信インジケータ
	private GameObject m_goConnect = null;
	private CheckTouch m_checkTouch = null;
	/// フェードフィルタ.
	private FadeCtrl m_fadeFillter;
	/// お店入場時のチュートリアル.
	private MiniTutorialCtrl m_miniTutorial = null;
	//----------------------------------------------------
	/// ショップのモード
	private ITEM_MODE m_itemMode = ITEM_MODE.MAIN;
	private ITEM_MODE m_prevItemMode = ITEM_MODE.MAIN;
	/// <summary>
	/// Queue of requested item modes, applied from the front; SetItemMode drops a request equal to
	/// the current mode or to the last queued one.
	/// </summary>
	private List<ITEM_MODE> m_OrderItemModeList = null;
	/// <summary>
	/// Set by SetItemModeConnectCallback, run once when requests finish in the CONNECT step, then
	/// cleared.
	/// </summary>
	private EventDelegate m_OrderItemModeDelegate = null;
	/// ショップ処理ステップ
	private ITEM_MODE_WORK_STEP m_itemModeStep = ITEM_MODE_WORK_STEP.TERM;


	/// 購入カードのベース枚数(ブック画面遷移用)
	int m_baseCount = 0;


    ///////////////////////////////////////////////////////////////////////////////////
    //
    //	Function.
    //
    ///////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
	{
		// The test login runs before the debug init and before any scene lookup.
		if (isTestLogin)
		{
			ValreTo library = Singleton<ValreTo>.GetInstance();
			library.TestLogin();
		}
		Boot.DebugInit();

		// ショップ種別の引き渡し
		m_itemBase.gameObject.SetActive(false);	// off until STEP.MAIN turns it on, so its lists wake with the shop data
		// LaunchShopType is copied to the main base only here, so it must be set before this Awake
		// runs.
		ItemShopMainBaseMain		main			= m_itemBase.Find("ItemShopMainBase").GetComponent<ItemShopMainBaseMain>();
		main.ShopType	= LaunchShopType;

		//--------------------------------------------------
		// Public.
		m_checkTouch = this.transform.GetSafeComponent<CheckTouch>();

		//--------------------------------------------------
		// Private.
		m_fadeFillter		= GameObject.Find("FadeFillter").GetSafeComponent<FadeCtrl>();
		// The guard mask starts hidden and is shown only while an item-mode connection is pending.
		m_guardMask			= GameObject.Find("GuardMaskPanel").gameObject;
		m_guardMask.SetActive(false);

		// 全画面共通メニュー.
		m_menuCommonDisp	= m_itemBase.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_menuCommonDisp.SetBgAsset("cast_bg_common_yellow");
		// The return button calls SetReturn by method name, so renaming that method breaks the
		// button.
		m_menuCommonDisp.SetReturnDelegate(this, "SetReturn");

		// 操作説明ポップ.
		m_miniTutorial		= m_itemBase.Find("MiniTutorial").GetSafeComponent<MiniTutorialCtrl>();

		// フッター.
		m_footer			= m_menuCommonDisp.transform.FindChild("Footer");
		m_dispFooter		= m_footer.GetSafeComponent<TweenPositionDisp>();

		// 通信中表示.
		var uiroot			= GameObject.Find("UI Root (2D)").transform;
		var indicator		= Utility.FindChild(uiroot, "Indicator");
		var indconnect		= indicator.SafeFind("IndConnect");
		m_goConnect			= indconnect.gameObject;
		// Hidden at start; SetDispConnect updates it every frame from the request state.
		m_goConnect.SetActive(false);

		//--------------------------------------------------
		// モード指定リスト.
		m_OrderItemModeList = new List<ITEM_MODE>();

		//--------------------------------------------------
		// 初期モードを決める.

		// ここからスタートで.
		m_itemMode = ITEM_MODE.MAIN;
		// TERM is the idle step that UpdateItemMode starts from when a mode is queued.
		m_itemModeStep = ITEM_MODE_WORK_STEP.TERM;
	}

	/// <summary>
	/// 破棄時処理.
	/// </summary>
	void OnDestroy()
	{
		// 開始ショップ種別をデフォルトに
		LaunchShopType = ItemShopData.ShopType.NORMAL;
	}

	// 開始処理.
	void Start()
	{
		// Only the step is reset; the history keeps MAX, so the NO entry actions still run on the
		// first Update that gets past the session check.
		m_step = STEP.NO;
	}

	// アイテムモードが指定されている時に, true.
	public bool IsOrderGoodsMode()
	{
		// True while any mode change is queued; gives the same result as IsItemModeOrder.
		if (m_OrderItemModeList.Count > 0)
		{
			return true;
		}
		return false;
	}

	// チェック関数：チェックタッチのコンポーネント.
	public CheckTouch GetCheckTouchCtrl()
	{
		return m_checkTouch;
	}

	// ゲット：フェードフィルタ.
	public FadeCtrl GetFadeCtrl()
	{
		return m_fadeFillter;
	}

	/// <summary>
	/// 戻るボタンを押した.
	/// </summary>
	public void SetReturn()
	{
		// Whatever the current step, the return button fades to the shop-all top level.
		STEP	step		= m_step;

		{
			{
                // ハブシーンに戻る
                m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.SHOP_ALL_TOP);
			}
		}
	}

	/// <summary>
	/// Sets the disp connect.
	/// </summary>
	private void SetDispConnect()
	{
		// Mirrors RequestManager's requesting flag and calls SetActive only when the state
		// actually changes.
		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
		{
			if (m_goConnect.activeSelf == false)
			{
				m_goConnect.SetActive(true);
			}
		}
		else
		{
			if (m_goConnect.activeSelf == true)
			{
				m_goConnect.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Sets the request.
	/// </summary>
	private void SetRequest()
	{
		switch (m_mode)
		{
			// 未設定
			case MODE.NO:	// ---------------
			{
				// The NO batch asks for basic player data and a fixed set of master records.
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic();

				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC);
				MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.THEATRE_AVATAR_MST);
			}
			break;

			// アイテム
			case MODE.ITEM:
			{
				ITEM_MODE itemMode = ItemMode;
				switch (itemMode)
				{
					case ITEM_MODE.MAIN:
						// The ITEM MAIN batch requests the shop and commercial lists for
						// LaunchShopType, plus items, the card pictorial and decks. Player state
						// is requested again after either batch.
						MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);

						MonoSingleton<RequestManager>.GetInstance().RequestItemList();
						MonoSingleton<RequestManager>.GetInstance().RequestGetItemShopList(LaunchShopType);
						MonoSingleton<RequestManager>.GetInstance().RequestGetItemCommercialList(LaunchShopType);
                        MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial();

						MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList();
						break;

					default:
						Singleton<LogCatcher>.GetInstance().LogError("unknown start item mode: " + ItemMode.ToString());
						break;
				}
			}
			break;
		}

		// プレイヤー状態.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
	}

	// Update.
	void Update()
	{
		// Until the session key is set, nothing runs here, including the step machine, the
		// item-mode queue and the indicator.
		if (Singleton<UserStatus>.GetInstance().sKey == null)
		{
			return;
		}

		Singleton<DorviTra>.GetInstance().Update();


		// Entry actions run once per step change. A step set later in this same Update gets its
		// entry actions on the next call, because this check comes first.
		if (m_step != m_stepHis)
		{
			m_stepHis = m_step;
			switch (m_step)
			{
				case STEP.NO:
					{
						// Both NO and CONNECT send SetRequest, but CONNECT starts only after the
						// mode has become ITEM, so it sends the shop batch.
						SetRequest();
					}
					break;

				case STEP.CONNECT:
					{
						SetRequest();
					}
					break;

				case STEP.MAIN:
					{
						// This matches the deactivation in Awake, so the item base first wakes up
						// only after both request batches have finished.
						m_itemBase.gameObject.SetActive(true);
						m_menuCommonDisp.gameObject.SetActive(true);
						m_menuCommonDisp.Init(true, false, false, false);
						m_menuCommonDisp.InitPlayerStateDisp();

						ITEM_MODE itemMode = ItemMode;
						switch (itemMode)
						{

							case ITEM_MODE.MAIN:
								{
								m_dispFooter.Show();
								// The fade-in starts only once the footer is shown and the menu is
								// initialised.
								m_fadeFillter.In();
							}
							break;


							default:
								Singleton<LogCatcher>.GetInstance().LogError("unknown start item mode: " + ItemMode.ToString());
								break;
						}
					}
					break;
			}
		}

		// ステップ.
		switch (m_step)
		{
			// 未設定.
			case STEP.NO:
				{
					// Once the NO batch is done, the mode switches to ITEM and the step to
					// CONNECT, whose entry sends the ITEM batch on the next Update.
					if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
					{
						m_mode = MODE.ITEM;
						m_step = STEP.CONNECT;
					}
				}
				break;

			// 通信中.
			case STEP.CONNECT:
				{
					// Waits for the ITEM batch to finish before moving to MAIN; no other mode
					// moves on from here.
					if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
					{
						switch (m_mode)
						{
							case MODE.ITEM:
								m_step = STEP.MAIN;
								break;
						}
					}
					else
					{
					}
				}
				break;

			// メイン.
			case STEP.MAIN:
				{
				}
				break;
		}

		// ここでシーン変えは発生しない前提.
		UpdateItemMode();

		// 通信中表示.
		SetDispConnect();
	}

	/// <summary>
	/// フェードイン終了時の処理
	/// </summary>
	public void OnFinishedFadeToMiniTutorialGoodsShop()
	{
		// Activates the tutorial popup that Awake found under the item base.
		m_miniTutorial.gameObject.SetActive(true);
	}

	#region ITEM MODE
	/// <summary>
	/// Stores the callback by target and method name, so the target must be a MonoBehaviour. It
	/// then forces the CONNECT step and shows the guard mask to block input until requests finish.
	/// </summary>
	private void SetItemModeConnectCallback(EventDelegate.Callback cb)
	{
		if(cb != null)
		{
			m_OrderItemModeDelegate = new EventDelegate();
			m_OrderItemModeDelegate.Set(cb.Target as MonoBehaviour, cb.Method.Name);
		}

		// コネクト状態にして, 
		m_itemModeStep = ITEM_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log("ItemMode[Connecting]");

		m_guardMask.SetActive(true);
	}

	void UpdateItemMode()
	{
		// With an empty queue, the current mode stays as it is.
		if (m_OrderItemModeList.Count <= 0)
		{
			return;
		}
		// リストに先にモード指定あり.

		// 次に登録しているモードを取得.
		var nextItemMode = m_OrderItemModeList[0];
		// A queued mode equal to the current one is removed without running any leave or entry
		// actions.
		if (nextItemMode == m_itemMode)
		{
			// モード変更しない.
			m_OrderItemModeList.RemoveAt(0);
			return;
		}

		// モードステップで分ける.
		switch (m_itemModeStep)
		{
			// Runs leave actions for the current mode, then moves to INIT unless a callback has
			// switched the step to CONNECT.
			case ITEM_MODE_WORK_STEP.TERM:
				{
					// 変更する処理.
					ITEM_MODE itemMode = m_itemMode;
					switch (itemMode)
					{
						case ITEM_MODE.MAIN:
							{
							}
							break;
					}
				}

				// 待機からスルー.
				if (m_itemModeStep != ITEM_MODE_WORK_STEP.CONNECT)
				{
					m_itemModeStep = ITEM_MODE_WORK_STEP.INIT;
				}
				break;
			// Returns early each frame while requests are in flight, so the callback runs only
			// after they finish.
			case ITEM_MODE_WORK_STEP.CONNECT:
				{
					// 通信中.
					if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true)
					{
						// 次のフレームでまた判定しなおす.
						return;
					}
                        
					// 通信完了時に呼ばれるべき処理
					if (m_OrderItemModeDelegate != null)
					{
						m_OrderItemModeDelegate.Execute();
					}

					// Cleared so the callback runs only once.
					m_OrderItemModeDelegate = null;

					m_itemModeStep = ITEM_MODE_WORK_STEP.INIT;
					m_guardMask.SetActive(false);
				}
				break;
			// Entry actions use the queued mode. For example, with MAIN current and another mode
			// queued, the first Update goes TERM to INIT and the second commits the mode, so a
			// change takes two Update calls without a connection.
			case ITEM_MODE_WORK_STEP.INIT:
				{
					// 変更後の処理.
					ITEM_MODE itemMode = nextItemMode;
					switch (itemMode)
					{
						case ITEM_MODE.MAIN:
							{
								m_dispFooter.Show();
							}
							break;
					}
				}

				// モード変更.
				// 履歴を更新する書き方なので変なことにはならないはず.
				m_prevItemMode = m_itemMode;
				m_itemMode = nextItemMode;
				Singleton<LogCatcher>.GetInstance().Log("ItemMode: " + m_prevItemMode + " -> " + m_itemMode);

				// The entry is removed only after the mode is committed, so the next queued mode
				// starts from TERM on a later frame.
				m_OrderItemModeList.RemoveAt(0);	// モード処理は終了

				m_itemModeStep = ITEM_MODE_WORK_STEP.TERM;
				break;
		}
	}

	/// <summary>
	/// アイテムモードのセッター.
	/// </summary>
	/// <param name="mode">Mode.</param>
	private void SetItemMode(ITEM_MODE mode)
	{
		// 次のモードの指定があるかどうかにかかわらず, 項目がいちいち変わってしまう.
		if (m_itemMode == mode)
		{
			// 現在のモードと等しい時は何もしない.
			return;
		}

		// 指定があって一つ前のモードと同じなら何もしない.
		if (m_OrderItemModeList.Count >= 1 && m_OrderItemModeList[m_OrderItemModeList.Count-1] == mode)
		{
			// A request equal to the last queued mode is ignored, so repeated sets do not stack
			// up.
			return;
		}

		// それ以外はリスト追加.
		m_OrderItemModeList.Add(mode);
		Singleton<LogCatcher>.GetInstance().Log("ItemMode[Change Order]:" + m_itemMode + " -> " + mode);
	}

	/// <summary>
	/// Same result as IsOrderGoodsMode: true while the queue holds any mode.
	/// </summary>
	public bool IsItemModeOrder()
	{
		return (m_OrderItemModeList.Count > 0) ? true : false;
	}
		#endregion
	}
