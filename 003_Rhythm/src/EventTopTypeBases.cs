/*
 * Drives three event top screens, one each for drama, point and score events, built on
 * SystemCtrlBase. Each Awake sets up components, calls CreateData to fill an info object from
 * EventDataAccessor and UserStatus, and then writes labels, textures and panel visibility from it,
 * so CreateData must run before any display step. The drama screen also builds a horizontal list
 * of story cells and crossfades between its top and select panels. It scrolls that list in steps
 * clamped to a computed range, and both the crossfade and the scroll run as init/update/term tasks
 * driven by one shared m_tweenBase. A static flag lets the drama screen open directly on the
 * select panel.
 */
using UnityEngine;
using System.Collections.Generic;
using live2d;
using live2d.framework;

/// <summary>
/// ドラマ用イベントＴＯＰクラス.
/// </summary>
public class TypeDramaBase : SystemCtrlBase
{
	/// <summary>
	/// ドラマ用イベントＴＯＰ情報クラス.
	/// </summary>
	public class EVENT_DRAMA_TOP_INFO
	{
		/// <summary>
		/// Filled by CreateData and read by Awake. m_targetEvPt and m_openEvPt hold points still
		/// needed, not thresholds, and m_rewardAsset is null once no further point reward exists.
		/// </summary>
		public int							m_totalEvPt;			// 総イベントポイント.
		public int							m_rankingNow;			// 現在順位.
		public int							m_targetEvPt;			// 目標ポイント.
		public AssetData.Asset				m_rewardAsset;			// 目標達成報酬データ.
		public List<EVENT_DRAMA_CELL_INFO>	m_evDramaList;			// イベントドラマ情報.
		/// <summary>
		/// Index of the last unlocked story in m_evDramaList; Awake treats m_currentNo + 1 as the
		/// next drama and shows its name and point requirement.
		/// </summary>
		public int							m_currentNo;			// 現在進行中のセルID.
		public int							m_openEvPt;				// 次のクリア条件解放に要するポイント.
		
		/// <summary>
		/// Fills placeholder values without reading event data: 8 cells whose names embed i + 1, so
		/// the cell at i = 4 carries the number 5.
		/// </summary>
		public void SetDummyData()
		{
			m_totalEvPt = 0;
			m_rankingNow = 0;
			m_targetEvPt = 100;
			m_rewardAsset = new AssetData.Asset(1, 1001, 1);
			m_evDramaList = new List<EVENT_DRAMA_CELL_INFO>();
			for(int i = 0; i < 8; i++)
			{
				EVENT_DRAMA_CELL_INFO cellInfo = new EVENT_DRAMA_CELL_INFO();
				cellInfo.m_name = "第1章" + (i+1) + "幕";
				m_evDramaList.Add(cellInfo);
			}
			m_currentNo = 0;
			m_openEvPt = 500;
		}
	}

	/// <summary>
	/// モード定義.
	/// </summary>
	private enum MODE
	{
		TOP,
		SELECT,

		MAX
	}
	
	/// <summary>
	/// 目次表示モード定義.
	/// </summary>
	private enum SCROLL_MODE
	{
		LEFT,
		RIGHT,

		MAX
	}

	/// <summary>
	/// ドラマセル情報.
	/// </summary>
	public class EVENT_DRAMA_CELL_INFO
	{
		public string m_name;			// 表示名.
		public string m_flavorText;		// サブテキスト.
		public bool m_isRead;			// 読んでいるか.
		public bool m_isClear;			// クリアしているか.
		/// <summary>
		/// Copied from the user's contentsId in CreateData; OpenEventDrama and OnClickOpenDrama
		/// compare it with eventStoryContentsMstID to choose the story to load.
		/// </summary>
		public int m_id;				// トップ画面表示用ID.
	}

	private EVENT_DRAMA_TOP_INFO		m_evDramaTopInfo;										// ドラマイベントＴＯＰ情報.

	// アニメーション用.
	private TweenBase					m_tweenBase;											// トゥイーンベース.
	private TweenPosition				m_titleTweenPosition;									// 座標トゥイーン.

	private MODE						m_dispMode;												// 表示モード(現在の表示先).

	private SCROLL_MODE					m_scrollMode;											// スクロールの動作方法.
	/// <summary>
	/// Signed step for one button press: -472 for left and 472 for right, which is two cells at the
	/// 236 pitch.
	/// </summary>
	private float						m_scrollSize;											// スクロール量.

	/// <summary>
	/// clipOffset.x captured when a scroll button is pressed. UpdateScroll adds the tweened step to
	/// this fixed start each frame instead of accumulating, so the end point does not depend on
	/// frame count.
	/// </summary>
	private float						m_scrollStartPos;										// スクロールの開始座標を退避.

	/// <summary>
	/// Clip offset bounds set in Awake: 0 and 236 × (cell count − 4), because four cells fit in
	/// view. With 8 cells the range is 0 to 944.
	/// </summary>
	private float						m_minX;													// x最小値.
	private float						m_maxX;													// x最大値.

	private int							m_clearNum;												// クリア済み数.

	private bool						m_isPlayFirstDrama;										// 冒頭ドラマを再生したかどうか.

	/// <summary>
	/// Static, so its value outlives this component instance. When Awake sees it true, the screen
	/// opens on the select panel and the flag is reset, so it applies to one Awake only.
	/// </summary>
	private static bool					m_bStartSelectMode = false;

// Unity標準関数.
// ※非推奨.
	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{
		// コンポーネントを検索.
		SearchBasicComponent();

		// Buttonコンポーネントの自動追加を設定.
		AppendComponent<UIButtonCustom>();

		// In drama test mode Awake stops after component setup, before the tweens are looked up or
		// data is built, so both tween fields and m_evDramaTopInfo stay null.
		if( Controller<EventAllTopController>().startTopMode == EventAllTopController.EVENT_TOP_MODE.DRAMA_TEST ){
			// ドラマテスト用.
			return;
		}

		// トゥイーン退避.
		m_tweenBase			= transform.GetSafeComponent<TweenBase>();
		// The header tween sits under the parent, not this object. TermChangeDisp plays it forward
		// when entering the select view and in reverse when returning to the top view.
		m_titleTweenPosition= transform.parent.SafeFind("Header/TitleBase").GetSafeComponent<TweenPosition>();

		// データを作成.
		CreateData();

		// Everything from here on reads m_evDramaTopInfo, so it relies on CreateData having just
		// run.
		ChangeLabel("NumTotalEvPtLabel", m_evDramaTopInfo.m_totalEvPt.ToString());								// イベント獲得ＰＴ.
		ChangeLabel("NumRankingLabel", m_evDramaTopInfo.m_rankingNow.ToString());								// イベント現在順位.
		// A null reward means GetNextPointReward returned nothing. In that case CompleteBaseSpr is
		// left as is, and the name, count and target labels show the all-achieved text, an empty
		// string and dashes.
		if( m_evDramaTopInfo.m_rewardAsset != null ){
			ChangeTexture("RewardTex", m_evDramaTopInfo.m_rewardAsset.fileIconS);// 報酬アイコン.
			ChangeLabel("RewardNameLabel", Singleton<ValreTo>.GetInstance().GetNameFromLocalMaster(m_evDramaTopInfo.m_rewardAsset.AssetType, m_evDramaTopInfo.m_rewardAsset.assetId, false));	// 報酬の名前.
			ChangeLabel("RewardNumLabel", m_evDramaTopInfo.m_rewardAsset.assetNum.ToString() + m_evDramaTopInfo.m_rewardAsset.unitString);				// 報酬の数.
			ChangeLabel("NumTargetEvPtLabel", m_evDramaTopInfo.m_targetEvPt.ToString());							// 報酬を貰うためのＰＴ.
			SetActiveObject<UISprite>("CompleteBaseSpr", false);
		}else{
			ChangeLabel("RewardNameLabel", "全て達成しました！");				// 報酬の名前.
			ChangeLabel("RewardNumLabel", string.Empty);						// 報酬の数.
			ChangeLabel("NumTargetEvPtLabel", "---"); 							// 報酬を貰うためのＰＴ.
		}

		// The texture name is built by appending the event master ID to a fixed prefix, giving a
		// per-event texture.
		ChangeTexture("RewardInfoTex", "event_top_copy_" + EventDataAccessor.Common.eventMstID); // 報酬獲得関連の説明文.
		// The drama list exists only when the event is enabled, so that check must short-circuit
		// first. With 8 dramas and m_currentNo 6, the name of cell 7 is shown; with m_currentNo 7
		// no next drama exists and dashes appear.
		if(EventDataAccessor.Common.isEventEnable && m_evDramaTopInfo.m_currentNo < m_evDramaTopInfo.m_evDramaList.Count - 1)
		{
			ChangeLabel("NameNextDramaLabel", m_evDramaTopInfo.m_evDramaList[m_evDramaTopInfo.m_currentNo + 1].m_name);	// 次のドラマタイトル.
			ChangeLabel("NumNextDramaEvPtLabel", m_evDramaTopInfo.m_openEvPt.ToString());								// 次のドラマが解放されるポイント.
		}else{
			ChangeLabel("NameNextDramaLabel", "---");							// 次のドラマタイトル.
			ChangeLabel("NumNextDramaEvPtLabel", "---");						// 次のドラマが解放されるポイント.
		}

		//全話クリア
		if(EventDataAccessor.Common.isEventEnable && m_evDramaTopInfo.m_evDramaList.Count > 0 && !m_evDramaTopInfo.m_evDramaList[ m_evDramaTopInfo.m_evDramaList.Count - 1 ].m_isClear )
		{
			SetActiveObject<UISprite>("ClearBaseSpr", false);
		}

		// 選択画面.
		if(EventDataAccessor.Common.isEventEnable)
		{
			// ドラマ攻略用目次を作成.
			// ドラマ情報横に配置できるエリアは４つ.
			// エリアの外側で２つ（左端と右端）、合計６つ配置可能エリアがある.
			// 画面外の2箇所に配置されるようにドラマ数によって位置を調整する.
			// スクロールできる最小値と最大値も計算する.

			// ドラマ登録ボタン格納位置.
			Transform regBaseTrans = transform.SafeFind("SelectPanel/ScrollPanel/CellBase");

			// i is the cell index used for layout and for comparison with m_currentNo. clearNum
			// counts cells that are both cleared and read. isFirst is true only on the first pass.
			int i = 0;
			int clearNum = 0;
			bool isFirst = true;

			// Each cell is cloned from the CellBase template into ScrollPanel and placed at x =
			// -350 + i × 236, so cell 0 sits at -350 and cell 4 at 594. SetValue stores the cell
			// info on the clone so OnClickOpenDrama can read it back later.
			foreach(EVENT_DRAMA_CELL_INFO cellInfo in m_evDramaTopInfo.m_evDramaList)
			{
				// ドラマセルを生成.
				SystemCtrlObject ctrlObj = InstantiateSystemCtrlObject(regBaseTrans.gameObject, this.AccessComponent<UIPanel>("ScrollPanel").transform, true, null, i);
					
				// 座標を調整.
				ctrlObj.transform.localPosition = new Vector3((-350f) + i * 236f, 0f, 0f);

				// 値を設定.
				ctrlObj.SetValue(cellInfo);

				// 最後のセルはラインを表示しない.
				if(i >= m_evDramaTopInfo.m_evDramaList.Count - 1)
				{
					// Only the final cell, i = Count − 1, hides its LineSpr.
					ctrlObj.SetActiveObject<UISprite>("LineSpr", false);
				}

				// クリア状況によって表示を設定.
				if(cellInfo.m_isClear)
				{
					// クリアした場合は!を消して、実装されているドラマを見れるようにする.
					ctrlObj.SetActiveObject<UISprite>("UnknownBaseSpr", false);
					// Cleared cells hide the unknown-state sprite and the group holding
					// DramaNameLabel, which leaves the open-button group visible.
					ctrlObj.AccessComponent<UILabel>("DramaNameLabel").transform.parent.gameObject.SetActive(false);

					// 未読か既読かで表示を分け、既読はそのまま遷移できるようにする.
					if(!cellInfo.m_isRead)
					{
						// 未読はタイトル構造をボタンに.
						ctrlObj.ChangeSprite("OpenDramaBtnSpr", "event_top_btn_unread");							// 未読背景.
						// Unread cleared cells switch to the unread button sprite, and their title
						// and flavor labels get white text plus a second color from DorviTra.
						ctrlObj.ChangeLabel("OpenDramaBtnLabel", cellInfo.m_name, Color.white, Singleton<DorviTra>.GetInstance().Color(178, 25, 0, 255));	// タイトル名.
						ctrlObj.ChangeLabel("OpenDramaBtnTitleLabel", cellInfo.m_flavorText, Color.white, Singleton<DorviTra>.GetInstance().Color(178, 25, 0, 255));	// サブテキスト名.
						ctrlObj.AccessComponent<UISprite>("OpenDramaBtnSepalatorSpr").color = Color.white;				// ライン.

						// Only cell 0 can reach this call. If the first drama is cleared but
						// unread, OpenEventDrama starts the scene transition during Awake while
						// the rest of the list is still being built.
						if(isFirst)
						{
							OpenEventDrama(cellInfo);
						}
					}else{
						// Read cells keep the default button styling, drop the new icon, and are
						// the only cells counted in clearNum.
						ctrlObj.ChangeLabel("OpenDramaBtnLabel", cellInfo.m_name);									// タイトル名.
						ctrlObj.ChangeLabel("OpenDramaBtnTitleLabel", cellInfo.m_flavorText);						// サブテキスト名.

						ctrlObj.SetActiveObject<UISprite>("NewIconSpr", false);

						clearNum++;
					}
				}else{
					// クリアしていない場合は鍵と?を消す.
					ctrlObj.AccessComponent<UISprite>("OpenDramaBtnSpr").transform.parent.gameObject.SetActive(false);

					// クリアしていないが、未読のシナリオの内容を見せる.
					if(i == m_evDramaTopInfo.m_currentNo + 1)
					{
						// Only the cell right after the last unlocked one, i == m_currentNo + 1,
						// reveals its title, flavor text and point threshold. For example, with
						// m_currentNo 2 this is cell 3.
						ctrlObj.ChangeLabel("UnknownInfoLabel", cellInfo.m_name);								// タイトル名.
						ctrlObj.ChangeLabel("UnknownTitleLabel", cellInfo.m_flavorText);						// サブテキスト名.

						EventDataAccessor.StoryContents eventDramaData = EventDataAccessor.Drama.GetNextStoryContents();

						// The bracketed codes are NGUI color markup around the number. point_range
						// here is the absolute threshold, unlike m_openEvPt, which holds the
						// points still needed.
						string strPt = "[00FF4B]" + eventDramaData.point_range + "[FFFFFF]pt到達";
						ctrlObj.ChangeLabel("TitleDramaNameLabel", strPt );
					}else{
					// クリア及び既読以外は情報を隠す.
						ctrlObj.ChangeLabel("UnknownInfoLabel", "？？？");										// タイトル名.
						// All other uncleared cells show question marks and also hide the lock
						// icon.
						ctrlObj.SetActiveObject<UISprite>("LockIconSpr", false);
						
						ctrlObj.ChangeLabel("TitleDramaNameLabel", "？？？");
					}
				}

				// i advances once per cell, so it always equals the cell's list index. After the
				// loop, NumAllClearLabel shows Count − clearNum; 8 cells with 3 cleared and read
				// gives 5. The scroll stop and drag start callbacks are then hooked, and the
				// arrows are checked once.
				i++;
				isFirst = false;
			}

			// 総クリア数を表示する.
			ChangeLabel("NumAllClearLabel", (m_evDramaTopInfo.m_evDramaList.Count - clearNum).ToString());								
		
			// スクロール終了のコールバックを登録.
			this.AccessComponent<UIScrollView>("ScrollPanel").onStoppedMoving	= OnScrollPanelStoppedMoving;

			// ドラッグ開始のコールバック.
			this.AccessComponent<UIScrollView>("ScrollPanel").onDragStarted		= OnScrollPanelDragStarted;

			// スクロールの最小値.
			m_minX = 0f;
			// スクロールの最大値（ボタン表示数ピッチ236）.
			m_maxX = 236f * (m_evDramaTopInfo.m_evDramaList.Count - 4);

			// ボタンを表示できるかチェック.
			CheckAllowDisp();
		}

		// When ranking is disabled, both the ranking button and its base sprite are hidden.
		if( EventDataAccessor.Common.isEnableRanking == false ){
			SetActiveObject<UIButtonCustom>("RankingBtn", false);
			SetActiveObject<UISprite>("RankingBaseSpr", false);
		}

		// Enters the select view without the crossfade task. It leaves the same state
		// TermChangeDisp leaves for MODE.SELECT: top panel off, select panel fully opaque, select
		// title text, header tween played forward.
		if( m_bStartSelectMode == true ){
			// ドラマ選択モードのみＯＮのとき.
			m_dispMode = MODE.SELECT;
			SetActiveObject<UIPanel>("TopPanel", false);
			SetActiveObject<UIPanel>("SelectPanel", true);
			AccessComponent<UIPanel>("SelectPanel").alpha = 1f;
			transform.parent.SafeFind("Header/TitleBase/BaseImage/TitleLabel").GetSafeComponent<UILabel>().text = "ドラマ攻略状況";
			m_titleTweenPosition.ResetToBeginning();
			m_titleTweenPosition.PlayForward();

			m_bStartSelectMode = false;
		}

		// 限定報酬受け取りボタン
		SetActiveObject<UIButtonCustom>( "MenuCheckRewardBtn", false );
		// For a disabled event, the drama start and target areas and RewardInfoTex are hidden. The
		// limited-reward button, hidden unconditionally just above, is shown instead.
		if( ! EventDataAccessor.Common.isEventEnable ){
			SetActiveObject<SystemSearchObject>( "StartDramaBase", false );
			SetActiveObject<SystemSearchObject>( "TargetEvPtBase", false );
			SetActiveObject<UIButtonCustom>( "MenuCheckRewardBtn", true );
			SetActiveObject<UITexture>( "RewardInfoTex", false );
		}
	}

	/// <summary>
	/// データを作成.
	/// </summary>
	private void CreateData()
	{
		// ポイント関係.
		m_evDramaTopInfo = new EVENT_DRAMA_TOP_INFO();
		// Remaining points are the threshold minus current points. For example, point_range 1500
		// with 1200 points gives m_targetEvPt 300.
		m_evDramaTopInfo.m_totalEvPt = EventDataAccessor.Common.UserEventPoint;
		m_evDramaTopInfo.m_rankingNow = Singleton<UserStatus>.GetInstance().playerState.eventRankingRank;

		EventDataAccessor.PointReward nextReward = EventDataAccessor.Common.GetNextPointReward();
		if(nextReward != null)
		{
			m_evDramaTopInfo.m_targetEvPt = nextReward.point_range - EventDataAccessor.Common.UserEventPoint;
			// Only the first entry of rewardList is displayed.
			m_evDramaTopInfo.m_rewardAsset = nextReward.rewardList[0];
		}else{
			m_evDramaTopInfo.m_rewardAsset = null;
		}

		// ドラマ関係.
		if(EventDataAccessor.Common.isEventEnable)
		{
			// The story list and the user's contents list are walked in parallel by index j. The
			// user list must therefore have at least as many entries as the story list, in the
			// same order. Entry j supplies the read flag (the negation of newFlg), the clear flag
			// and the id for story j.
			List<EventDataAccessor.StoryContents> eventDramaList = EventDataAccessor.Drama.GetStoryContentsList();

			m_evDramaTopInfo.m_evDramaList = new List<EVENT_DRAMA_CELL_INFO>();

			// 解禁済みの最終インデックス.
			m_evDramaTopInfo.m_currentNo = EventDataAccessor.Drama.UserReleaseStoryContentsLastIndex;

			List<DramaData.EventStory.Contents> eventContentsList = Singleton<UserStatus>.GetInstance().eventStoryContents.contents;

			int j = 0;
			// Reset before counting so that a repeated CreateData starts from zero.
			m_clearNum = 0;

			// ユーザーの表示用ドラマ情報を追加.
			foreach(EventDataAccessor.StoryContents storyContents in eventDramaList)
			{
				EVENT_DRAMA_CELL_INFO cellInfo = new EVENT_DRAMA_CELL_INFO();

				cellInfo.m_name = storyContents.story_event.title;								// ドラマ画面トップに表示する名称.
				cellInfo.m_flavorText = storyContents.story_event.flavor_text;					// ドラマ画面トップに表示する説明文.
				cellInfo.m_isRead = !eventContentsList[j].newFlg;			// ユーザーのオープン状態取得.
				cellInfo.m_isClear = eventContentsList[j].clearFlg;			// ユーザーのクリア状態取得.
				cellInfo.m_id = eventContentsList[j].contentsId;				// システム最新整合性管理ID.

				m_evDramaTopInfo.m_evDramaList.Add(cellInfo);

				if(eventContentsList[j].clearFlg)
				{
					m_clearNum++;
				}

				j++;
			}
		}

		// Runs whether or not the event is enabled. It stores the points still needed for the next
		// drama, or 0 when GetNextStoryContents returns null.
		EventDataAccessor.StoryContents nextDramaData = EventDataAccessor.Drama.GetNextStoryContents();
		if(nextDramaData != null)
		{
			m_evDramaTopInfo.m_openEvPt = nextDramaData.point_range - EventDataAccessor.Common.UserEventPoint;			// 次のドラマが開放されるポイント.
		}else{
			m_evDramaTopInfo.m_openEvPt = 0;
		}
	}

	/// <summary>
	/// ドラマ開始処理.
	/// </summary>
	public void OnClickStartDrama()
	{
		// Shows the guard mask and queues the crossfade task; TermChangeDisp removes the mask.
		// Unlike OnClickReturn, this method does not check whether the tween is already running.
		DispGuardMaskLayer(true, 0.01f);

		AddTask(UpdateChangeDisp, InitChangeDisp, TermChangeDisp);
	}

	/// <summary>
	/// 表示の切り替え開始処理.
	/// </summary>
	/// <returns><c>true</c>, if change disp was inited, <c>false</c> otherwise.</returns>
	/// <param name="value_">Value.</param>
	private bool InitChangeDisp(object value_)
	{
		// 次のモードを算出.
		if(m_dispMode == MODE.TOP)
		{
			// Each run flips m_dispMode between TOP and SELECT. Both panels are then activated so
			// both stay visible during the fade, and the tween restarts from its beginning.
			m_dispMode = MODE.SELECT;
		}else{
			m_dispMode = MODE.TOP;
		}

		SetActiveObject<UIPanel>("TopPanel", true);
		SetActiveObject<UIPanel>("SelectPanel", true);

		m_tweenBase.ResetToBeginning();
		m_tweenBase.PlayForward();

		return true;
	}

	/// <summary>
	/// 表示の切り替え更新処理.
	/// </summary>
	/// <returns><c>true</c>, if change disp was updated, <c>false</c> otherwise.</returns>
	/// <param name="value_">Value.</param>
	private bool UpdateChangeDisp(object value_)
	{
		// The target panel gets alpha tweenFactor and the other gets 1 − tweenFactor, so the two
		// always sum to 1. For example, at factor 0.25 while going to SELECT, the top panel is
		// 0.75 and the select panel 0.25. The method returns false while the tween is enabled and
		// true once it stops.
		if(m_dispMode == MODE.TOP)
		{
			this.AccessComponent<UIPanel>("TopPanel").alpha = m_tweenBase.tweenFactor;
			this.AccessComponent<UIPanel>("SelectPanel").alpha = 1f - m_tweenBase.tweenFactor;
		}else{
			this.AccessComponent<UIPanel>("TopPanel").alpha = 1f - m_tweenBase.tweenFactor;
			this.AccessComponent<UIPanel>("SelectPanel").alpha = m_tweenBase.tweenFactor;
		}
		
		if (m_tweenBase.enabled == true) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// 表示の切り替え終了処理.
	/// </summary>
	/// <returns><c>true</c>, if change disp was termed, <c>false</c> otherwise.</returns>
	/// <param name="value_">Value.</param>
	private bool TermChangeDisp(object value_)
	{
		// After the fade, only the target panel stays active, and the title text and header tween
		// direction are set to match it.
		if(m_dispMode == MODE.TOP)
		{
			SetActiveObject<UIPanel>("TopPanel", true);
			SetActiveObject<UIPanel>("SelectPanel", false);

			transform.parent.SafeFind("Header/TitleBase/BaseImage/TitleLabel").GetSafeComponent<UILabel>().text = "イベントＴＯＰ";
			m_titleTweenPosition.PlayReverse();
		}else{
			SetActiveObject<UIPanel>("TopPanel", false);
			SetActiveObject<UIPanel>("SelectPanel", true);

			transform.parent.SafeFind("Header/TitleBase/BaseImage/TitleLabel").GetSafeComponent<UILabel>().text = "ドラマ攻略状況";
			m_titleTweenPosition.PlayForward();
		}

		// Removes the guard mask shown when the switch began.
		DispGuardMaskLayer(false, 0.5f);

		return true;
	}

	/// <summary>
	/// 読み込んだドラマイベントの表示を開始する.
	/// </summary>
	private void OpenEventDrama(EVENT_DRAMA_CELL_INFO _info)
	{
		// Clears the select-mode flag and sets the static view settings. It then picks StoryID by
		// matching m_id against the story list: if several match, the last one wins; if none
		// match, this method does not assign StoryID. Finally it fades to the story view scene.
		m_bStartSelectMode = false;

		// シナリオ進行度確認フラグ.
		EventStoryViewController.EventEnableCheck = true;
		EventStoryViewController.StoryType = DramaData.STORY_TYPE.EVENT;

		List<EventDataAccessor.StoryContents> eventDramaList = EventDataAccessor.Drama.GetStoryContentsList();
		
		foreach(EventDataAccessor.StoryContents storyContents in eventDramaList)
		{
			if(storyContents.eventStoryContentsMstID == _info.m_id)
			{
				EventStoryViewController.StoryID = storyContents.story_event_mst_id;
			}
		}

		//	シーン遷移.
		transform.parent.SafeFind("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>().FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_STORY_VIEW);
	}

	/// <summary>
	/// 読み込んだドラマイベントの表示を開始する.
	/// </summary>
	public void OnClickOpenDrama()
	{
		// The cell info comes from the SystemCtrlObject on the pressed button's parent, which is
		// the value stored by SetValue in Awake. The rest mirrors OpenEventDrama.
		EVENT_DRAMA_CELL_INFO _info = (EVENT_DRAMA_CELL_INFO)UIButtonCustom.current.transform.parent.GetSafeComponent<SystemCtrlObject>().GetValue();

		m_bStartSelectMode = false;

		// シナリオ進行度確認フラグ.
		EventStoryViewController.EventEnableCheck = true;
		EventStoryViewController.StoryType = DramaData.STORY_TYPE.EVENT;

		List<EventDataAccessor.StoryContents> eventDramaList = EventDataAccessor.Drama.GetStoryContentsList();

		foreach(EventDataAccessor.StoryContents storyContents in eventDramaList)
		{
			if(storyContents.eventStoryContentsMstID == _info.m_id)
			{
				EventStoryViewController.StoryID = storyContents.story_event_mst_id;
			}
		}

		//	シーン遷移.
		transform.parent.SafeFind("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>().FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_STORY_VIEW);
	}

	/// <summary>
	/// 戻るを押下して、トップ画面へ戻る.
	/// </summary>
	public void OnClickReturn()
	{
		// 実行中なら中断.
		if(m_tweenBase == null || m_tweenBase.enabled == true)
		{
			// Ignored when the tween was never looked up (test mode) or while a fade or scroll is
			// running, since both use m_tweenBase.
			return;
		}

		// ドラマ攻略状況画面へ戻る.
		DispGuardMaskLayer(true, 0.01f, null);

		AddTask(UpdateChangeDisp, InitChangeDisp, TermChangeDisp);
	}

	/// <summary>
	/// 左スクロールボタンを押下したら、左に1TABスクロール.
	/// </summary>
	public void OnClickScrollLeft()
	{
		// トゥイーンが動いている最中は以下の処理をしない.
		if(m_tweenBase.enabled == true)
		{
			// The shared tween check keeps a scroll from overlapping another scroll or a panel
			// fade.
			return;
		}

		Singleton<ValreTo>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE);

		// ガードマスク起動.
		DispGuardMaskLayer(true, 0.01f, null);

		// スクロール方向"左".
		m_scrollMode = SCROLL_MODE.LEFT;

		// 移動量を算出（ボタン表示数幅のピッチ472）.
		m_scrollSize = -472f;
		// Snapshot of the current offset used as the scroll start. From 0, a right scroll targets
		// 472.
		m_scrollStartPos = this.AccessComponent<UIPanel>("ScrollPanel").clipOffset.x;

		// タスクを追加.
		AddTask(UpdateScroll, InitScroll, TermScroll);
	}

	/// <summary>
	/// 右スクロールボタンを押下したら、右に1TABスクロール.
	/// </summary>
	public void OnClickScrollRight()
	{
		// トゥイーンが動いている最中は以下の処理をしない.
		if(m_tweenBase.enabled == true)
		{
			return;
		}

		Singleton<ValreTo>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE);

		// ガードマスク起動.
		DispGuardMaskLayer(true, 0.01f, null);

		// スクロール方向"右".
		m_scrollMode = SCROLL_MODE.RIGHT;

		// 移動量を算出（ボタン表示数幅のピッチ472）.
		m_scrollSize = 472f;
		m_scrollStartPos = this.AccessComponent<UIPanel>("ScrollPanel").clipOffset.x;

		// タスクを追加.
		AddTask(UpdateScroll, InitScroll, TermScroll);
	}

	/// <summary>
	/// スクロールの初期化.
	/// </summary>
	/// <returns><c>true</c>, if scroll was initialized, <c>false</c> otherwise.</returns>
	/// <param name="value_">Value.</param>
	private bool InitScroll(object value_)
	{
		// スクロールの演出開始.
		m_tweenBase.ResetToBeginning();
		// Restarting the tween makes tweenFactor run from its beginning on every press.
		m_tweenBase.PlayForward();

		return true;
	}

	/// <summary>
	/// スクロールの更新.
	/// </summary>
	/// <returns><c>true</c>, if scroll was updated, <c>false</c> otherwise.</returns>
	/// <param name="value_">Value.</param>
	private bool UpdateScroll(object value_)
	{
		// 指定数分スクロール.
		float scrollContainer = Mathf.Clamp(m_scrollStartPos + m_scrollSize * m_tweenBase.tweenFactor, m_minX, m_maxX);
		// The offset is start + step × tweenFactor, clamped to [m_minX, m_maxX]. For example,
		// start 708, step 472 and factor 1 give 1180, which clamps to 944 with 8 cells. The panel
		// is then moved by the negative offset to compensate.
		this.AccessComponent<UIPanel>("ScrollPanel").clipOffset = new Vector2(scrollContainer, this.AccessComponent<UIPanel>("ScrollPanel").clipOffset.y);

		// 移動分ついてくるので、移動分を引いてやらないとドラマが動いてしまう.
		this.AccessComponent<UIPanel>("ScrollPanel").transform.localPosition = new Vector3(-scrollContainer, this.AccessComponent<UIPanel>("ScrollPanel").transform.localPosition.y, 0f);

		// Returns false while the tween runs, so the task keeps updating; it returns true once the
		// tween is disabled.
		if (m_tweenBase.enabled == true) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// スクロールパネルが指で触れた時のリスナー.
	/// </summary>
	private void OnScrollPanelDragStarted()
	{
		// Plays the same sound as the scroll buttons when a finger drag begins.
		Singleton<ValreTo>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE);
	}

	/// <summary>
	/// スクロールが終了した時のリスナー.
	/// </summary>
	private void OnScrollPanelStoppedMoving()
	{
		// ボタンを表示できるかチェック.
		CheckAllowDisp();
	}
	
	/// <summary>
	/// スクロールの終了.
	/// </summary>
	/// <returns><c>true</c>, if scroll was termed, <c>false</c> otherwise.</returns>
	/// <param name="value_">Value.</param>
	private bool TermScroll(object value_)
	{
		// ガードマスク消去.
		DispGuardMaskLayer(false, 0.5f);

		// ボタンを表示できるかチェック.
		CheckAllowDisp();

		return true;
	}

	/// <summary>
	/// 左右スクロールボタンを表示できるかのチェック.
	/// </summary>
	private void CheckAllowDisp()
	{
		// Both arrows are enabled first, then each one is disabled at its own bound, so the result
		// depends only on the current offset. Offset 0 hides the left arrow; 944 with 8 cells
		// hides the right arrow.
		Vector2 _clipOffset = this.AccessComponent<UIPanel>("ScrollPanel").clipOffset;	// 現在の座標.

		this.SetActiveObject<UIPanel>("AllowBtnL", true);
		this.SetActiveObject<UIPanel>("AllowBtnR", true);

		if(_clipOffset.x <= m_minX)
		{// 接続数文のスクロールを超えた場合はスクロールはそれ以上動かさない.
			this.SetActiveObject<UIPanel>("AllowBtnL", false);
		}
		if(_clipOffset.x >= m_maxX)
		{// 接続数文のスクロールを超えた場合はスクロールはそれ以上動かさない.
			this.SetActiveObject<UIPanel>("AllowBtnR", false);
		}
	}
}

/// <summary>
/// 点数用イベントＴＯＰクラス.
/// </summary>
public class TypePointBase : SystemCtrlBase
{
	/// <summary>
	/// 点数用イベントＴＯＰ情報クラス.
	/// </summary>
	public class EVENT_POINT_TOP_INFO
	{
		/// <summary>
		/// Same meaning as the drama info fields; filled by CreateData with the same
		/// remaining-points rule.
		/// </summary>
		public int				m_totalEvPt;			// 総イベントポイント.
		public int				m_rankingNow;			// 現在順位.
		public int				m_targetEvPt;			// 目標ポイント.
		public AssetData.Asset	m_rewardAsset;			// 目標達成報酬データ.
		
		/// <summary>
		/// Placeholder values; m_rankingNow keeps its default.
		/// </summary>
		public void SetDummyData()
		{
			m_totalEvPt = 0;
			m_targetEvPt = 100;
			m_rewardAsset = new AssetData.Asset(1, 1001, 1);
		}
	}

	/// <summary>
	/// モード定義.
	/// </summary>
	private enum MODE
	{
		TOP,

		MAX
	}

	private EVENT_POINT_TOP_INFO		m_evPointTopInfo;										// 点数用イベントＴＯＰ情報.
	
	// アニメーション用.
	private TweenBase					m_tweenBase;											// トゥイーンベース.
	private TweenPosition				m_titleTweenPosition;									// 座標トゥイーン.

	private MODE						m_dispMode;												// 表示モード(現在の表示先).

	private int							m_clearNum;												// クリア済み数.

	private static bool					m_bStartSelectMode = false;


// Unity標準関数.
// ※非推奨.
	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{
		// コンポーネントを検索.
		SearchBasicComponent();

		// Buttonコンポーネントの自動追加を設定.
		AppendComponent<UIButtonCustom>();

		// Returns early in the drama test mode, before the tweens are looked up or data is
		// created.
		if( Controller<EventAllTopController>().startTopMode == EventAllTopController.EVENT_TOP_MODE.DRAMA_TEST ){
			// ドラマテスト用.
			return;
		}

		// トゥイーン退避.
		m_tweenBase			= transform.GetSafeComponent<TweenBase>();
		m_titleTweenPosition= transform.parent.SafeFind("Header/TitleBase").GetSafeComponent<TweenPosition>();

		// データを作成.
		CreateData();

		ChangeLabel("NumTotalEvPtLabel", m_evPointTopInfo.m_totalEvPt.ToString());								// イベント獲得ＰＴ.
		ChangeLabel("NumRankingLabel", m_evPointTopInfo.m_rankingNow.ToString());								// イベント現在順位.
		// A null reward means no further point reward exists, and the labels show the all-achieved
		// text and dashes.
		if( m_evPointTopInfo.m_rewardAsset != null ){
			ChangeTexture("RewardTex", m_evPointTopInfo.m_rewardAsset.fileIconS);// 報酬アイコン.
			ChangeLabel("RewardNameLabel", Singleton<ValreTo>.GetInstance().GetNameFromLocalMaster(m_evPointTopInfo.m_rewardAsset.AssetType, m_evPointTopInfo.m_rewardAsset.assetId, false));	// 報酬の名前.
			ChangeLabel("RewardNumLabel", m_evPointTopInfo.m_rewardAsset.assetNum.ToString() + m_evPointTopInfo.m_rewardAsset.unitString);																// 報酬の数.
			ChangeLabel("NumTargetEvPtLabel", m_evPointTopInfo.m_targetEvPt.ToString());							// 報酬を貰うためのＰＴ.
			SetActiveObject<UISprite>("CompleteBaseSpr", false);
		}else{
			ChangeLabel("RewardNameLabel", "全て達成しました！");				// 報酬の名前.
			ChangeLabel("RewardNumLabel", string.Empty);						// 報酬の数.
			ChangeLabel("NumTargetEvPtLabel", "---"); 							// 報酬を貰うためのＰＴ.
		}

		if( EventDataAccessor.Common.isEnableRanking == false ){
			SetActiveObject<UIButtonCustom>("RankingBtn", false);
			SetActiveObject<UISprite>("RankingBaseSpr", false);
		}

		// 限定報酬受け取りボタン
		SetActiveObject<UIButtonCustom>( "MenuCheckRewardBtn", false );
		// For a disabled event, the drama start and target areas and RewardInfoTex are hidden, and
		// the limited-reward button is shown.
		if( ! EventDataAccessor.Common.isEventEnable ){
			SetActiveObject<SystemSearchObject>( "StartDramaBase", false );
			SetActiveObject<SystemSearchObject>( "TargetEvPtBase", false );

			SetActiveObject<UIButtonCustom>( "MenuCheckRewardBtn", true );
			SetActiveObject<UITexture>( "RewardInfoTex", false );
		}
	}

	/// <summary>
	/// データを作成.
	/// </summary>
	private void CreateData()
	{
		// ポイント関係.
		m_evPointTopInfo = new EVENT_POINT_TOP_INFO();
		m_evPointTopInfo.m_totalEvPt = EventDataAccessor.Common.UserEventPoint;
		m_evPointTopInfo.m_rankingNow = Singleton<UserStatus>.GetInstance().playerState.eventRankingRank;

		EventDataAccessor.PointReward nextReward = EventDataAccessor.Common.GetNextPointReward();
		if(nextReward != null)
		{
			// Remaining points are the threshold minus current points; only the first reward in
			// rewardList is kept.
			m_evPointTopInfo.m_targetEvPt = nextReward.point_range - EventDataAccessor.Common.UserEventPoint;
			m_evPointTopInfo.m_rewardAsset = nextReward.rewardList[0];
		}else{
			m_evPointTopInfo.m_rewardAsset = null;
		}
	}
}

/// <summary>
/// スコア用イベントＴＯＰクラス.
/// </summary>
public class TypeScoreBase : SystemCtrlBase
{
	/// <summary>
	/// 点数用イベントＴＯＰ情報クラス.
	/// </summary>
	public class EVENT_SCORE_TOP_INFO
	{
		/// <summary>
		/// Like the point info, but it adds the event ticket icon name and count, which CreateData
		/// reads from EventDataAccessor.Score.
		/// </summary>
		public int				m_totalEvPt;			// 総イベントポイント.
		public string			m_evItemAssetName;		// 所持イベントアイテムのアセット名.
		public int				m_evItemNum;			// 所持イベントアイテムの数.
		public int				m_rankingNow;			// 現在順位.
		public int				m_targetEvPt;			// 目標ポイント.
		public AssetData.Asset	m_rewardAsset;			// 目標達成報酬データ.
		public string			m_performName;			// 始動可能な演出名.
		
		/// <summary>
		/// Placeholder values, including a placeholder performance name.
		/// </summary>
		public void SetDummyData()
		{
			m_totalEvPt = 0;
			m_rankingNow = 0;
			m_targetEvPt = 100;
			m_rewardAsset = new AssetData.Asset(1, 1001, 1);
			m_performName = "ダミーパフォーマンス";
		}
	}

	private EVENT_SCORE_TOP_INFO		m_evScoreTopInfo;										// 点数用イベントＴＯＰ情報.

// Unity標準関数.
// ※非推奨.
	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{
		// コンポーネントを検索.
		SearchBasicComponent();

		// Buttonコンポーネントの自動追加を設定.
		AppendComponent<UIButtonCustom>();

		// This screen returns early only in the score test mode, before CreateData runs.
		if( Controller<EventAllTopController>().startTopMode == EventAllTopController.EVENT_TOP_MODE.SCORE_TEST ){
			// スコアテスト用.
			return;
		}

		// データを作成.
		CreateData();

		ChangeLabel("NumTotalEvPtLabel", m_evScoreTopInfo.m_totalEvPt.ToString());								// イベント獲得ＰＴ.
		// The ticket icon and held count come from the values CreateData stored.
		ChangeTexture("IconEvItemTex", m_evScoreTopInfo.m_evItemAssetName);		// アセットアイコン.
		ChangeLabel("NumTotalEvItemLabel", m_evScoreTopInfo.m_evItemNum.ToString());							// 所有数.
		ChangeLabel("NumRankingLabel", m_evScoreTopInfo.m_rankingNow.ToString());								// イベント現在順位.
		if( m_evScoreTopInfo.m_rewardAsset != null ){
			ChangeTexture("RewardTex", m_evScoreTopInfo.m_rewardAsset.fileIconS);// 報酬アイコン.
			ChangeLabel("RewardNameLabel", Singleton<ValreTo>.GetInstance().GetNameFromLocalMaster(m_evScoreTopInfo.m_rewardAsset.AssetType, m_evScoreTopInfo.m_rewardAsset.assetId, false));	// 報酬の名前.
			ChangeLabel("RewardNumLabel", m_evScoreTopInfo.m_rewardAsset.assetNum.ToString() + m_evScoreTopInfo.m_rewardAsset.unitString);																// 報酬の数.
			ChangeLabel("NumTargetEvPtLabel", m_evScoreTopInfo.m_targetEvPt.ToString());							// 報酬を貰うためのＰＴ.
			SetActiveObject<UISprite>("CompleteBaseSpr", false);
		}else{
			ChangeLabel("RewardNameLabel", "全て達成しました！");				// 報酬の名前.
			ChangeLabel("RewardNumLabel", string.Empty);						// 報酬の数.
			ChangeLabel("NumTargetEvPtLabel", "---"); 							// 報酬を貰うためのＰＴ.
		}

		// Appends the event master ID to a fixed prefix to pick a per-event texture.
		ChangeTexture("RewardInfoTex", "event_top_copy_" + EventDataAccessor.Common.eventMstID); // 報酬獲得関連の説明文.

		if( EventDataAccessor.Common.isEnableRanking == false ){
			SetActiveObject<UIButtonCustom>("RankingBtn", false);
			SetActiveObject<UISprite>("RankingBaseSpr", false);
		}

		// 限定報酬受け取りボタン
		SetActiveObject<UIButtonCustom>( "MenuCheckRewardBtn", false );
		// For a disabled event, StartMusicBase and the target area are hidden, and the
		// limited-reward button replaces RewardInfoTex.
		if( ! EventDataAccessor.Common.isEventEnable ){
			SetActiveObject<SystemSearchObject>( "StartMusicBase", false );
			SetActiveObject<SystemSearchObject>( "TargetEvPtBase", false );

			SetActiveObject<UIButtonCustom>( "MenuCheckRewardBtn", true );
			SetActiveObject<UITexture>( "RewardInfoTex", false );
		}
	}

	/// <summary>
	/// データを作成.
	/// </summary>
	private void CreateData()
	{
		// ポイント関係.
		m_evScoreTopInfo = new EVENT_SCORE_TOP_INFO();
		m_evScoreTopInfo.m_totalEvPt = EventDataAccessor.Common.UserEventPoint;

		// The ticket icon name and the user's ticket count are taken as they are from
		// EventDataAccessor.Score.
		m_evScoreTopInfo.m_evItemAssetName = EventDataAccessor.Score.EventTicketNoFrameIconName;

		m_evScoreTopInfo.m_evItemNum = EventDataAccessor.Score.UserTicketNum;

		m_evScoreTopInfo.m_rankingNow = Singleton<UserStatus>.GetInstance().playerState.eventRankingRank;

		EventDataAccessor.PointReward nextReward = EventDataAccessor.Common.GetNextPointReward();
		if(nextReward != null)
		{
			// Same remaining-points rule as the other screens: threshold minus current points,
			// with only the first listed reward shown.
			m_evScoreTopInfo.m_targetEvPt = nextReward.point_range - EventDataAccessor.Common.UserEventPoint;
			m_evScoreTopInfo.m_rewardAsset = nextReward.rewardList[0];
		}else{
			m_evScoreTopInfo.m_rewardAsset = null;
		}
	}

	/// <summary>
	/// 演出スタートボタン押下処理.
	/// </summary>
	public void OnClickStartPerform()
	{
	}
}
