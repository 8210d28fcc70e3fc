/*
 * Runs the piece-selection screen of the rhythm game as a Unity component. SetupMusicalGameData
 * builds, for each musical type and rank, tables of SelectorMusicalData from user status and
 * master data, restores the last played piece, and lays out the scrolling list, the five-slot
 * "drum" of neighbouring titles and the jacket images. Update then runs the STEP state machine: it
 * waits for textures, plays any queued unlock effects and main quest clear dialogs, and settles in
 * POLLING, where the scroll position decides the current piece, its bars, jackets and preview
 * sound. Part buttons go through OnPartSelected, which checks lock, rank, period, AP or tickets
 * and daily limits before handing control to SelMusicalManager. When AP is short, the chosen part
 * is parked in cachePartIndex/cacheSMData until a recovery callback runs the selection again. Mode
 * and rank changes run as coroutines that hold the step away from POLLING and set it back to
 * POLLING when they finish.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhythm
{
	public class SelRhythmMusicalController : MonoBehaviour
	{
		/// <summary>
		/// Capacity of every per-rank selector array. SetupMusicalInternal ignores indices at or
		/// above it, and the setup loops stop there, so only the first 100 groups of a type can
		/// appear.
		/// </summary>
		public static readonly int MAX_DATA = 100;
		/// <summary>
		/// Number of jacket slots the list cycles through. The shown jacket slot is the data index
		/// modulo min(9, enabled count): with 12 pieces, data index 10 is drawn in slot 1.
		/// </summary>
		public static readonly int MAX_DISP_DATA = 9;
		/// <summary>
		/// Maps a part button index to the segment whose data that button plays or shows. Index 3
		/// is FULL and 4 is TAPGAME, so PlayTapGame's part index 3 reads the FULL segment.
		/// OnPartSelected, UpdateCurrentBar and ButtonOpenRewardWindow index into this list, so
		/// indices 0 to 4 are the only valid parts.
		/// </summary>
		private static readonly List<MusicalData.Segment> PartIndex2Segment = new List<MusicalData.Segment>{ 
			MusicalData.Segment.PART_A,
			MusicalData.Segment.PART_B,
			MusicalData.Segment.PART_C,
			MusicalData.Segment.FULL,
			MusicalData.Segment.TAPGAME,
		};
		/// <summary>
		/// The dummy-data block in SetupMusicalGameData runs only while this static is 0 and then
		/// sets it to 1, so at most one run per process injects that data.
		/// </summary>
		private static int m_debugCount = 2;
		/// <summary>
		/// Threshold for the wrapping list. At 7 or more enabled pieces a UIWrapContent is
		/// attached, drum neighbours wrap modulo the count, and both cursor buttons stay visible.
		/// Below it, the list stops at its first and last pieces.
		/// </summary>
		private static readonly int EnableWrapNum = 7;
		/// <summary>
		/// Static so that it outlives this component. OnPartSelected sets it, and GoToPlay,
		/// PlayTapGame(int) and the recovery callbacks read it; Awake clears it for each new
		/// screen.
		/// </summary>
		public static bool isTapGame = false;
		/// <summary>
		/// Part index kept while an AP recovery dialog is open, so that StoneUseFinishCallBack or
		/// ItemUseCallBack can run the selection again. -1 means nothing is pending.
		/// </summary>
		private int cachePartIndex = -1;
		/// <summary>
		/// Piece kept together with cachePartIndex; both are cleared at the start of every
		/// OnPartSelected call.
		/// </summary>
		private SelectorMusicalData cacheSMData = null;

        /// <summary>
        /// Screen states driven by Update. Their order matters: Update treats every value from
        /// POLLING onward (m_step &gt;= POLLING) as interactive when it decides whether to show the
        /// mini tutorial.
        /// </summary>
        private enum STEP
		{
			NO,
			LOAD_WAIT,
			POLLING,
			MUSICAL_OPEN_CHECK,
			MUSICAL_OPEN_EFFECT,
			MUSICAL_OPEN_EFFECT_WAIT,
            MAIN_QUEST_CLEAR_CHECK,
            MAIN_QUEST_CLEAR_EFFECT,
            MAIN_QUEST_CLEAR_EFFECT_WAIT,
			TUTORIAL_WAIT,
			CHANGE_MODE,
			EFFECT_WAIT,
			INFO_BY_STAMINA,
			
			MAX
		}

		/// <summary>
		/// Steps of the difficulty tutorial used when m_tutorialMode is 2. Update's TUTORIAL_WAIT
		/// case and the end of ChangeRank move it forward.
		/// </summary>
		private enum TUTORIALSTEP
		{
			NO,
			EXPLAN_DIFFICULT,
			SELECT_DIFFICULT,
			SELECT_PARTS,
			
			MAX
		}

		public SelMusicalManager			selMusicalManager;
		/// <summary>
		/// Selection data for one musical type. It holds a fixed-size array of pieces per rank, a
		/// count of filled entries per rank plus a group count under Rank.NO, per-group "new"
		/// flags, and the current rank and data index that the controller reads through
		/// currentData.
		/// </summary>
		public class SelectorModeData
		{
			/// <summary>
			/// Rank shown for this type. Mode changes and the difficulty button move it to the next
			/// rank that has entries.
			/// </summary>
			public MusicalData.Rank m_currentRankIndex = MusicalData.Rank.EASY;
			/// <summary>
			/// Data index of the piece at the centre of the list. UpdateDrumMenu derives it from
			/// the scroll position, wrapped into 0..count-1.
			/// </summary>
			public int m_currentDataIndex;
			MusicalData.Type m_musicalType;
			/// <summary>
			/// One array of MAX_DATA entries per rank. Entries stay null where a group has no data
			/// at that rank, which is why callers fall back to the EASY array.
			/// </summary>
			Dictionary<MusicalData.Rank, SelectorMusicalData[]> m_data = new Dictionary<MusicalData.Rank, SelectorMusicalData[]>();
			/// <summary>
			/// Per-rank counts are raised by setData. The Rank.NO entry counts distinct groups and
			/// is raised only by setMusicalGroupIdNew; the list layout, drum and jacket code all
			/// use that Rank.NO count.
			/// </summary>
			Dictionary<MusicalData.Rank, int> m_enableMusicalNum = new Dictionary<MusicalData.Rank, int>();
			/// <summary>
			/// Per-group "new" flag. Its value only ever falls from true to false, and HasNew
			/// reports whether any group still holds true.
			/// </summary>
			Dictionary<int,bool> m_musicalGroupIdNewDict = new Dictionary<int, bool>();

			public SelectorModeData(MusicalData.Type _type)
			{
				this.m_musicalType = _type;
				// Rank.NO is added separately because the loop below covers MusicalData.Ranks.
				// Dictionary.Add throws on a duplicate key, so this only works while Ranks does
				// not contain NO.
				m_enableMusicalNum.Add(MusicalData.Rank.NO, 0);
				foreach(MusicalData.Rank rank in MusicalData.Ranks)
				{
					m_data.Add(rank, new SelectorMusicalData[SelRhythmMusicalController.MAX_DATA]);
					m_enableMusicalNum.Add(rank, 0);
				}
			}

			/// <summary>
			/// Reads the centre piece of the current rank without a bounds check, so
			/// m_currentDataIndex must be within 0..MAX_DATA-1.
			/// </summary>
			public SelectorMusicalData currentData
			{
				get
				{
					return m_data[m_currentRankIndex][m_currentDataIndex];
				}
			}
			/// <summary>
			/// Passing Rank.NO (the default) selects the current rank, not the group counter. An
			/// index outside the array returns null instead of throwing, which UpdateAllBar relies
			/// on to hide drum bars past the ends.
			/// </summary>
			public SelectorMusicalData getData(int _dataIndex, MusicalData.Rank _rankIndex = MusicalData.Rank.NO)
			{
				MusicalData.Rank rank = (_rankIndex == MusicalData.Rank.NO ? m_currentRankIndex : _rankIndex);
				if(m_data[rank].Length <= _dataIndex || _dataIndex < 0)
				{
					return null;
				}
				return m_data[rank][_dataIndex];
			}

			/// <summary>
			/// Each call raises the rank count, so calling twice for the same slot counts it twice.
			/// RewriteMusicalDataByRandom stays at one entry only because incEnableMusicalNum pins
			/// counts to 1 during a random event.
			/// </summary>
			public void setData(int _dataIndex, MusicalData.Rank _rankIndex, SelectorMusicalData _data)
			{
				m_data[_rankIndex][_dataIndex] = _data;

				incEnableMusicalNum(_rankIndex);
			}

			/// <summary>
			/// Finds the array index of the entry whose segment data has master id _masterId. It
			/// writes the match to _data and returns -1 if there is none. Rank.MAX scans ranks in
			/// the order of MusicalData.Ranks and stops at the first hit; Rank.NO means the current
			/// rank.
			/// </summary>
			public int getIndex(int _masterId, ref MusicalGameData _data, MusicalData.Rank _rank = MusicalData.Rank.NO)
			{
				int ret = -1;
				// With Rank.MAX, an id present in several ranks resolves to the first rank in
				// enumeration order.
				if(_rank == MusicalData.Rank.MAX)
				{
					foreach(MusicalData.Rank rank in MusicalData.Ranks)
					{
						ret = getIndexWithSelectors(m_data[rank], _masterId, ref _data);
						if(ret != -1)
						{
							break;
						}
					}
				}
				else
				{
					MusicalData.Rank rank = (_rank == MusicalData.Rank.NO ? m_currentRankIndex : _rank);
					ret = getIndexWithSelectors(m_data[rank], _masterId, ref _data);
				}

				return ret;
			}

			/// <summary>
			/// Scans every slot and every segment entry of one rank. Null slots and null segment
			/// entries are skipped, and the first slot index containing the id wins.
			/// </summary>
			private int getIndexWithSelectors(SelectorMusicalData[] _selectors, int _masterId, ref MusicalGameData _data)
			{
				for(int i = 0; i < SelRhythmMusicalController.MAX_DATA; ++i)
				{
					if(_selectors[i] != null)
					{
						foreach(MusicalGameData data in _selectors[i].m_mgdBySegment)
						{
							if(data != null && data.mm_mstID == _masterId)
							{
								_data = data;
								return i;
							}
						}
					}
				}
				return -1;
			}

			/// <summary>
			/// Returns the jacket asset name for a data index in the current rank, or an empty
			/// string when the index or its entry is missing. Callers treat an empty string as
			/// "nothing to load".
			/// </summary>
			public string getJacketName(int dataIndex, bool randomEventCheck = true)
			{
				// While a random event is open and no random piece has been chosen yet, every
				// index of the EVENT type shares the event's placeholder jacket. Passing false
				// skips this so the real jacket can be loaded.
				if(randomEventCheck && m_musicalType == MusicalData.Type.EVENT && EventDataAccessor.Score.IsOpenRandomEvent() && EventDataAccessor.Score.GetRandomMusicalMstId() == 0)
				{
					return EventDataAccessor.Score.GetRandomJacketName();
				}
				if(m_data[m_currentRankIndex].Length <= dataIndex || dataIndex < 0)
				{
					return string.Empty;
				}
				if(m_data[m_currentRankIndex][dataIndex] == null || m_data[m_currentRankIndex][dataIndex].UnionData == null)
				{
					return string.Empty;
				}
				// The flag asks the union data for the dummy jacket name when running without a
				// host or when the test data requests dummy art.
				return m_data[m_currentRankIndex][dataIndex].UnionData.GetJacketFileName(RequestManager.GetInstance().isNoHost ||
		                                                                                 RhythmTestData.GetInstance().isDummyJacketAndBg);
			}

			/// <summary>
			/// Unlike getJacketName, this has no bounds check, so the index must be within the
			/// array; a null entry yields an empty string, which means "no label".
			/// </summary>
			public string getMusicLabelName(int dataIndex)
			{
				if(m_data[m_currentRankIndex][dataIndex] != null)
				{
					return MusicalData.GetMusicLabelAssetName(m_data[m_currentRankIndex][dataIndex].m_mstGroup.event_type);
				}
				return string.Empty;
			}

			/// <summary>
			/// True while at least one group added through setMusicalGroupIdNew still has its flag
			/// set.
			/// </summary>
			public bool HasNew()
			{
				return m_musicalGroupIdNewDict.ContainsValue(true);
			}

			/// <summary>
			/// Rank.NO returns the number of distinct groups; a real rank returns how many setData
			/// calls were made for it.
			/// </summary>
			public int getEnableMusicalNum(MusicalData.Rank _rank = MusicalData.Rank.NO)
			{
				return m_enableMusicalNum[_rank];
			}

			/// <summary>
			/// During an open random event the EVENT type is pinned to one entry per rank, so the
			/// list shows a single slot however many times data is written.
			/// </summary>
			public void incEnableMusicalNum(MusicalData.Rank _rank)
			{
				// Only the EVENT type is clamped; other types count each call.
				if(m_musicalType == MusicalData.Type.EVENT && EventDataAccessor.Score.IsOpenRandomEvent())
				{
					m_enableMusicalNum[_rank] = 1;
				}
				else
				{
					m_enableMusicalNum[_rank] += 1;
				}
			}

			/// <summary>
			/// The first sight of a group adds its flag and counts the group once under Rank.NO.
			/// Later calls AND the new value in: true, then false, then true leaves false. Because
			/// SetupMusicalInternal calls this once per rank, a group stays new only if it is new
			/// at every rank that has data.
			/// </summary>
			public void setMusicalGroupIdNew(int _groupId, bool _hasNew)
			{
				if(m_musicalGroupIdNewDict.ContainsKey(_groupId))
				{
					// Equivalent to flag && _hasNew, so a flag that has fallen to false stays
					// false.
					m_musicalGroupIdNewDict[_groupId] = (m_musicalGroupIdNewDict[_groupId] ? _hasNew : false);
				}
				else
				{
					m_musicalGroupIdNewDict.Add(_groupId, _hasNew);

					//追加されたらカウントアップ
					incEnableMusicalNum(MusicalData.Rank.NO);
				}
			}
		}

		/// <summary>
		/// Starts at NO, so OnEnable skips UpdateOption until SetupMusicalGameData has built
		/// m_musicalData and moved to LOAD_WAIT.
		/// </summary>
		STEP m_step = STEP.NO;
		TUTORIALSTEP m_tutorialStep = TUTORIALSTEP.NO;
		//===========================/
		/// ゲームステートデータ関連
		//===========================/
		public MusicalData.Type currentMusicalType
		{
			get { return m_currentMusicalType; }
		}
		MusicalData.Type m_currentMusicalType = MusicalData.Type.NORMAL;
		/// <summary>
		/// One SelectorModeData per musical type. SetupMusicalGameData adds every type from
		/// MusicalData.Types before any skip, so lookups by m_currentMusicalType find an entry.
		/// </summary>
		public Dictionary<MusicalData.Type, SelectorModeData> m_musicalData = new Dictionary<MusicalData.Type, SelectorModeData>();
		public SelectorMusicalData currentMusicalData
		{
			get{
				return m_musicalData[m_currentMusicalType].currentData;
			}
		}
		public MusicalData.Rank currentMusicalRank
		{
			get{return m_musicalData[m_currentMusicalType].m_currentRankIndex;}
		}
		/// <summary>
		/// Same value as currentMusicalRank, used internally for colours and rank checks.
		/// </summary>
		MusicalData.Rank CurrentRank
		{
			get{return m_musicalData[m_currentMusicalType].m_currentRankIndex;}
		}
		//===========================/
		//パーツ関連
		//===========================/
		TextureLoderWrapper m_textureLoderWrapper = new TextureLoderWrapper();
		/// <summary>
		/// Loader for jacket textures. UpdateJacketImage empties it after each load round, and the
		/// mode and random-piece coroutines also use it for their overlay jacket. isSetupFinish
		/// waits on it and on m_textureLoderWrapper.
		/// </summary>
		TextureLoderWrapper m_textureLoderWrapperByJacket = new TextureLoderWrapper();
		/// <summary>
		/// Loader for music label textures. It is emptied together with the jacket loader, but
		/// isSetupFinish does not wait on it.
		/// </summary>
		TextureLoderWrapper m_textureLoderWrapperByMusicLabel = new TextureLoderWrapper();
		
		//========================//
		//楽曲情報画面用を準備
		//========================//

		//UI配置情報用
		SelRhythmMusical m_guiData;
		
		//---------------------//
		//効果音オブジェクト
		SelRhythmSoundContoroller	m_selSoundController;

		//オープンダイアログ
		OpenMusicalDialogController m_openMusicalDialog;
		
		MainQuestClearDialogController m_mainQuestClearDialog;

		SelRhythmRewardController m_selRhythmReward;
		SelRhythmRankingController m_selRhythmRanking;
		SelRhythmTutorialContoroller m_selRhythmTutorial;
		public ItemUseDialogCtrl		m_itemUseDialog;
		public SimpleDialogCtrl		m_cmnDialog;
		public SimpleDialogCtrl		m_cmnDialog2;

		GameObject m_selRhythmRewardGameObject;

		/// <summary>
		/// Placeholder texture, also used as a marker. UpdateJacketImage treats any slot still
		/// showing it as not loaded yet and requests its texture.
		/// </summary>
		public Texture m_dummyJacketImage;
		
		/// <summary>
		/// Value 2 selects the difficulty tutorial. It routes LOAD_WAIT into TUTORIAL_WAIT, hides
		/// the event banner and campaign display, and skips the AP shortage dialogs.
		/// </summary>
		public int m_tutorialMode = 0;

		/// <summary>
		/// Assigned from outside; SetupMusicalGameData calls Setting on it except in tutorial mode
		/// 2.
		/// </summary>
		public CampaignBoostController m_campaignBoostController;
		
		private MiniTutorialCtrl m_miniTutorialCtrl;
		
		SelRhythmModeSelector		m_selRhythmModeSelector;
		//---------------------//
		//開始演出用フラグ
		bool m_isStartEffect = false;
		/// <summary>
		/// Set once the opening roll of the list has settled. Until then UpdateDrumMenu plays no
		/// tick sound and no preview, and Update leaves centring off.
		/// </summary>
		bool m_isStartEffectFinish = false;
		/// <summary>
		/// Direction of the opening roll chosen by InitDrum: 0 rolls the spring up by 640 to the
		/// target, 1 rolls it down by 640.
		/// </summary>
		int m_startEffectType = 0;
		//---------------------//
		//バナー情報用
		List<PlayerData.BannerInfo> m_infoList = new List<PlayerData.BannerInfo>();
		//---------------------//
		// 期間設定終了用フラグ・データ
		public MusicalGameData m_decideMusicalData = null;
		//---------------------//
		//ミニチュートリアル用
		private MenuCommonDisp m_menuDisp;
		
		//---------------------//
		bool dramaMusicalExist = false;
		
		//----------------------//
		//Unity設定項目
		Animation m_animation;
		Animation m_animationBack;
		//----------------------//
		
		public int m_apRecoveryJewelNum = 5;
		
		#region MUSICAL_SCREEN_AP_RICOVERY_RATE
		/// <summary>
		/// Set by UpdateCurrentBar when the current piece offers AP rate selection. It gates the
		/// top-screen mini tutorial and blocks easy play at a raised rate.
		/// </summary>
		bool m_isApRateSelect = false;
		#endregion
		
		#region TUTORIAL
		/// <summary>
		/// Keeps the top-screen mini tutorial from opening more than once for this component.
		/// </summary>
		bool m_IsDispTutorial = false;
		#endregion

		/// <summary>
		/// Last UIButtonCustom that triggered ButtonTapGame; it is only stored.
		/// </summary>
		UIButtonCustom buttonCustom;
		
		//========================//
		//イニシャライザ
		//========================//
		void Awake()
		{
			//タップ音声の設定変更を一時的に戻す
			OptionMenuController.RestoreTapSound();
			
			// The static flag would otherwise keep the easy-play choice from an earlier visit to
			// this screen.
			isTapGame = false;
			
			// Collects the screen's UI references from this transform; every later layout and
			// display method reads them through m_guiData.
			m_guiData = new SelRhythmMusical(transform);

			m_animation = transform.GetComponent<Animation>();
			// GameObject.Find looks these objects up by name in the loaded scene, so renaming them
			// breaks Awake with a null reference.
			m_animationBack = GameObject.Find("UI Root Back").GetComponent<Animation>();
			
			//デバッグパネル
			GameObject debugPanel = transform.FindChild("DebugPanel").gameObject;
			// The debug panel mirrors the current RhythmTestData settings, and its toggles and
			// popups start from those values.
			debugPanel.SetActive(RhythmTestData.GetInstance().isDebugDisp);
			debugPanel.transform.FindChild("ToggleAuto").GetComponent<UIToggle>().value = RhythmTestData.GetInstance().autoPlay;
			debugPanel.transform.FindChild("ToggleQuick").GetComponent<UIToggle>().value = RhythmTestData.GetInstance().quickPlay;
			debugPanel.transform.FindChild("ToggleInfo").GetComponent<UIToggle>().value = RhythmTestData.GetInstance().dispInfo;
			debugPanel.transform.FindChild("ContainerSimulate/PopupType").GetComponent<UIPopupList>().value = RhythmTestData.GetInstance().simulatePlayType.ToString();
			debugPanel.transform.FindChild("ContainerSimulate/PopupNum").GetComponent<UIPopupList>().value = RhythmTestData.GetInstance().simulatePlayNum.ToString();
			debugPanel.transform.FindChild("ContainerResult/PopupClearType").GetComponent<UIPopupList>().value = RhythmTestData.GetInstance().resultClearType.ToString();
			debugPanel.transform.FindChild("ContainerResult/PopupCombo").GetComponent<UIPopupList>().value = RhythmTestData.GetInstance().resultComboStatus.ToString();
			
			//=========================//
			//効果音オブジェクト
			//=========================//
			m_selSoundController = GameObject.Find("SelRhythmSoundContoroller").GetComponent<SelRhythmSoundContoroller>();
			
			//=========================//
			//オープンダイアログ
			//=========================//
			m_openMusicalDialog = transform.FindChild("OpenMusicalDialog").GetComponent<OpenMusicalDialogController>();
			// The clear dialog is looked up under the parent transform, not under this screen.
			m_mainQuestClearDialog = transform.parent.FindChild("MainQuestClearDialog").GetComponent<MainQuestClearDialogController>();
			
			//チュートリアルGUI
			m_selRhythmTutorial = GameObject.Find("TutorialGui").GetComponent<SelRhythmTutorialContoroller>();
			// Gives the tutorial controller a back reference so it can call into this screen.
			m_selRhythmTutorial.SelRhythmMusicalController = this;
			
			//主要機能スクリプトの取得
			m_selRhythmModeSelector = transform.SafeFind("ModeSelector").GetComponent<SelRhythmModeSelector>();
			
			//#################################/
			//MenuCommonDispの取得
			//#################################/
			m_menuDisp = GameObject.Find("MenuCommonDisp").GetComponent<MenuCommonDisp>();
		}
		
		//========================//
		//アップデータ
		//========================//
		public void FinishDialog()
		{
			// Called by the open and clear dialogs when they finish. Only the two dialog-wait
			// steps react; in any other step the call is ignored.
			switch(m_step)
			{
                case SelRhythmMusicalController.STEP.MUSICAL_OPEN_EFFECT_WAIT:
                    // Returning to the check step makes Update play the next queued unlock effect,
                    // if any.
                    m_step = SelRhythmMusicalController.STEP.MUSICAL_OPEN_CHECK;
                    break;
                case SelRhythmMusicalController.STEP.MAIN_QUEST_CLEAR_EFFECT_WAIT:
                    switch(m_mainQuestClearDialog.m_finishType)
                    {
                        case MainQuestClearDialogController.FinishType.CLOSE:
                            // Closing drops every remaining clear entry, so no more clear dialogs
                            // open on this visit.
                            RhythmRamData.GetInstance().m_mainQuestClearInfoList = null;
                            break;
                        case MainQuestClearDialogController.FinishType.REFRESH:
                            // Refresh consumes only the head entry, restarts the manager's prepare
                            // coroutine and closes the dialog. OnCloseDialog then moves the screen
                            // to LOAD_WAIT so it reloads.
                            RhythmRamData.GetInstance().m_mainQuestClearInfoList.RemoveAt(0);
                            StartCoroutine(this.selMusicalManager.StartPrepareAction());
                            m_mainQuestClearDialog.SetCloseCallback(this.OnCloseDialog);
                            m_mainQuestClearDialog.CloseDialog();
                            break;
                        case MainQuestClearDialogController.FinishType.DRAMA:
                            // The drama choice is honoured only for an unlock-drama reward.
                            // Otherwise the head entry is dropped and the screen refreshes as in
                            // the REFRESH case.
                            if(RhythmRamData.GetInstance().m_mainQuestClearInfoList [0].rewardType == PlayerData.MainQuestInfo.RewardType.UNLOCK_DORAMA)
                            {
                                EventStoryViewController.StoryType = DramaData.STORY_TYPE.MAIN;
                                EventStoryViewController.StoryID = RhythmRamData.GetInstance().m_mainQuestClearInfoList[0].rewardItemID;
                                RhythmRamData.GetInstance().m_mainQuestClearInfoList.RemoveAt(0);
                                m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_STORY_VIEW);
                            }
                            else
                            {
                                Debug.LogError("reward type error: not unlock drama");
                                RhythmRamData.GetInstance().m_mainQuestClearInfoList.RemoveAt(0);
                                StartCoroutine(this.selMusicalManager.StartPrepareAction());
                                m_mainQuestClearDialog.SetCloseCallback(this.OnCloseDialog);
                                m_mainQuestClearDialog.CloseDialog();
                            }
                            break;
                        // Confirm closes the dialog without touching the queue and without leaving
                        // the wait step.
                        case MainQuestClearDialogController.FinishType.CONFIRM:
                            m_mainQuestClearDialog.CloseDialog();
                            break;
                    }
                    // Whatever the choice, an exhausted queue is replaced by null.
                    if(!RhythmRamData.GetInstance().hasMainQuestClearInfo)
                    {
                        RhythmRamData.GetInstance().m_mainQuestClearInfoList = null;
                    }

                    // Only CLOSE moves on here. REFRESH waits for OnCloseDialog, DRAMA leaves the
                    // scene, and CONFIRM stays in the wait step.
                    if(m_mainQuestClearDialog.m_finishType == MainQuestClearDialogController.FinishType.CLOSE)
                    {
                        m_step = STEP.MAIN_QUEST_CLEAR_CHECK;
                    }
                    break;
			}
		}

        /// <summary>
        /// Close callback of the refresh path: going back to LOAD_WAIT makes Update wait for
        /// textures and run the open and clear checks again.
        /// </summary>
        public void OnCloseDialog()
        {
            m_step = STEP.LOAD_WAIT;
        }

        public void OpenConfirmDramaDialog()
        {
            // Button order fixes the callback index: the scene-move button reports 0 and the read
            // button reports 1.
            List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
            buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "未読のドラマへ"));
            buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "読む"));
            m_cmnDialog.Open("未読のドラマがあります", "これまでのドラマで読んでいないものがあります。\nこのまま最新のドラマを読みますか？",
                                    buttonTypes, false, OnClickConfirmDrama);
        }

        /// <summary>
        /// Both answers consume the head entry of the clear queue before leaving the scene.
        /// </summary>
        private void OnClickConfirmDrama(int idx)
        {
            // Reading the newest drama sets the story type and id from the head entry, then fades
            // to the story viewer.
            if (idx == 1)
            {
                if (RhythmRamData.GetInstance().m_mainQuestClearInfoList[0].rewardType == PlayerData.MainQuestInfo.RewardType.UNLOCK_DORAMA)
                {
                    EventStoryViewController.StoryType = DramaData.STORY_TYPE.MAIN;
                    EventStoryViewController.StoryID = RhythmRamData.GetInstance().m_mainQuestClearInfoList[0].rewardItemID;
                    RhythmRamData.GetInstance().m_mainQuestClearInfoList.RemoveAt(0);
                    m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_STORY_VIEW);
                }
                else
                {
                    Debug.LogError("reward type error: not unlock drama");
                    RhythmRamData.GetInstance().m_mainQuestClearInfoList.RemoveAt(0);
                    // With a non-drama reward, the flag asks the main story screen to show older
                    // stories.
                    RhythmRamData.GetInstance().m_isShowStoryOld = true;
                    m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.STORY_MAIN);
                }
            }
            else if (idx == 0)
            {
                // Choosing the unread dramas goes to the main story list with the older-story flag
                // set.
                RhythmRamData.GetInstance().m_mainQuestClearInfoList.RemoveAt(0);
                RhythmRamData.GetInstance().m_isShowStoryOld = true;
                m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.STORY_MAIN);
            }
        }

        /// <summary>
        /// Fills slot _index of one rank of one type with the group's game data. It returns true
        /// only when the type is SPECIAL or EVENT and the group has data at that rank; otherwise it
        /// returns false and changes nothing except the jewel cost.
        /// </summary>
        public bool SetupMusicalInternal(MusicalData.Type _type, MusicalData.Rank _rank, int _index, int groupId)
        {
            // The server-side current time selects the master rows that are valid now.
            int time = UserStatus.GetInstance().playerBasic.now();
            int systemId = UserStatus.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
            
            bool hasEventMusicalData = false;

            // SPの回復代を取得.
            MasterData.UserDataSystem system = MasterStatus.GetInstance().GetUserDataSystem(time, systemId);
            // With no system row the previous jewel cost is kept, which starts at 5.
            if(system!=null)
			{
                m_apRecoveryJewelNum = system.stamina_heal_jewel_num;
            }
            
            // Indices at or above MAX_DATA are ignored.
            if(_index < MAX_DATA)
            {
                // 演目選択肢の作成.
                List<MusicalGameData>mgdList = UserStatus.GetInstance().GetMusicalGameDataByGrpRank(groupId, _rank);

                // A group with no data at this rank leaves the slot null. The drum then shows the
                // EASY title or "？？？？" in its place, and UpdateCurrentBar shows the coming-soon
                // state.
                if(mgdList.Count > 0)
                {
                    //楽曲CpkローカルキャッシュもしくはCDNからダウンロードするフラグ判定
                    bool isNeedDownload = false;
                    //CPK名
                    string soundLabel = string.Empty;
                    string notesLabel = string.Empty;
                    // Fills the sound and notes archive prefixes by reference; an empty prefix
                    // skips that check.
                    UserStatus.GetMusicalCpkNameByGroupID(groupId, ref soundLabel, ref notesLabel);
                    
                    // Compares the sound and notes prefixes by value with string.Empty.
                    if(soundLabel != string.Empty)
                    {
                        //楽曲プレフィックスからCPKファイル名のリストを取得
                        List<MasterData.CpkVersion> cpkFileVersionList = MasterStatus.GetInstance().GetCpkFileVersionListByPrefixNameFast(soundLabel, time);
                        // Only files with download_stage 0 are checked. One such file missing from
                        // the local cache is enough to mark the piece as needing a download.
                        foreach(MasterData.CpkVersion cpkVer in cpkFileVersionList)
                        {
                            if(cpkVer.download_stage == 0)
                            {
                                //ローカルキャッシュにCpkファイルがあるか判定
                                if(!AdxFileManager.GetInstance().IsExsitCpkFile(cpkVer.cpk_file_name))
                                {
                                    isNeedDownload = true;
                                    break;
                                }
                            }
                        }
                    }
                    
                    // Notes archives follow the same rule; isNeedDownload is never reset, so a
                    // miss in either list counts.
                    if(notesLabel != string.Empty)
                    {
                        List<MasterData.CpkVersion> cpkFileVersionList = MasterStatus.GetInstance().GetCpkFileVersionListByPrefixNameFast(notesLabel, time);
                        foreach(MasterData.CpkVersion cpkVer in cpkFileVersionList)
                        {
                            if(cpkVer.download_stage == 0)
                            {
                                if(!AdxFileManager.GetInstance().IsExsitCpkFile(cpkVer.cpk_file_name))
                                {
                                    isNeedDownload = true;
                                    break;
                                }
                            }
                        }
                    }

                    // The return value only tells the caller that event-like data exists; the slot
                    // is filled for every type.
                    if(_type == MusicalData.Type.SPECIAL || _type == MusicalData.Type.EVENT)
                    {
                        hasEventMusicalData = true;
                    }
                    // setData raises the rank count as soon as the selector exists, before its
                    // segment arrays are filled.
                    m_musicalData[_type].setData(_index, _rank, new SelectorMusicalData(isNeedDownload));

                    // The segment that decides the "new" state: FULL for EVENT and PART_A
                    // otherwise, the same choice UpdateAllBar makes for its NEW badges.
                    MusicalData.Segment unlockResultSegment = _type == MusicalData.Type.EVENT ? MusicalData.Segment.FULL : MusicalData.Segment.PART_A;
                    bool hasNew = true;
                    // The loop goes through every segment entry of the group at this rank.
                    foreach(MusicalGameData mgd in mgdList)
                    {
                        m_musicalData[_type].getData(_index, _rank).m_mgdBySegment[(int)mgd.mm_segment] = mgd;
                        m_musicalData[_type].getData(_index, _rank).m_mstBySegment[(int)mgd.mm_segment] = MasterStatus.GetInstance().GetPerformMst(mgd.mm_mstID);
                        // Group and series masters come from the first entry, so every entry is
                        // assumed to share its group.
                        if(m_musicalData[_type].getData(_index, _rank).m_mstGroup == null)
                        {
                            m_musicalData[_type].getData(_index, _rank).m_mstGroup = MasterStatus.GetInstance().GetPerformMusicalGroup(mgd.mm_groupID);
                            m_musicalData[_type].getData(_index, _rank).m_mstSeries = MasterStatus.GetInstance().GetSeriesMst(m_musicalData[_type].getData(_index, _rank).m_mstGroup.series_mst_id);
                        }
                        // Only an existing entry of the deciding segment that is not new clears
                        // the flag. If the list has no such segment, the group counts as new.
                        if(mgd.mm_segment == unlockResultSegment && !mgd.isDispNew)
                        {
                            hasNew = false;
                        }
                    }

                    // Called once per rank for the same group, so the group is counted once under
                    // Rank.NO and stays new only if every rank agrees.
                    m_musicalData[_type].setMusicalGroupIdNew(groupId, hasNew);
                }
            }
            // Tells the caller whether SPECIAL or EVENT data was found.
            return hasEventMusicalData;
        }
        
        ///========================//
        ///曲込み初期化処理:公演をSetで置くための処理
        ///========================//
        
        public void SetupMusicalGameData(bool isStartEffect)
        {
            // Builds all selection data, restores the last played piece and lays out the screen,
            // ending in LOAD_WAIT. It runs each type and rank through SetupMusicalInternal, then
            // the merged special list, random rewrite, banners and campaign, initial index,
            // jackets, difficulty colour, list layout, mode selector and drum roll.
            m_isStartEffect = isStartEffect;

            bool hasEventMusicalData = false;
            
            // Groups in this list are left out of every type.
            List<int>exList = RhythmRamData.GetInstance().ExclusionGroupIdList;
            
            foreach(MusicalData.Type type in MusicalData.Types)
            {
                List<int> groupIdList = UserStatus.GetInstance().GetMusicalGroupIdList(type, exList);

                // The entry is created before the skips below, so skipped types still exist with
                // zero counts and lookups by type cannot fail.
                if(!m_musicalData.ContainsKey(type))
                {
                    m_musicalData.Add(type, new SelectorModeData(type));
                }

                // With no event running, the EVENT type stays empty.
                if(!EventDataAccessor.Common.isEventEnable && type == MusicalData.Type.EVENT)
                {
                    continue;
                }	
				// Drama and point events skip EVENT and SPECIAL here; both are merged into SPECIAL
				// further down.
				if(EventDataAccessor.Common.isEventEnable)
                {
                    if((EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA ||
                        EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.POINT) && (type == MusicalData.Type.EVENT || type == MusicalData.Type.SPECIAL))
                    {
                        continue;	
                    }
                }
                foreach(MusicalData.Rank rank in MusicalData.Ranks)
                {
                    // In this pass the array index equals the group's position in the group list,
                    // so a group sits at the same index in every rank, with null where it has no
                    // data at that rank.
                    for(int i = 0; i < groupIdList.Count && i < SelRhythmMusicalController.MAX_DATA; ++i)
                    {
                        if(SetupMusicalInternal(type, rank, i, groupIdList[i]))
                        {
                            hasEventMusicalData = true;
                        }
                    }
                }
            }

            // A random event that has already picked a piece overwrites slot 0 of EVENT with that
            // piece's group.
            if(EventDataAccessor.Common.isEventEnable && EventDataAccessor.Score.IsOpenRandomEvent() &&
                EventDataAccessor.Score.GetRandomMusicalMstId() != 0)
            {
                RewriteMusicalDataByRandom(EventDataAccessor.Score.GetRandomMusicalMstId());
            }

            if(EventDataAccessor.Common.isEventEnable)
            {
                // Drama and point events merge EVENT groups, then SPECIAL groups, into the SPECIAL
                // type. Each list is appended after the entries already counted for that rank, so
                // indices can differ between ranks: if only 2 of 3 event groups have HARD data,
                // the first special group lands at HARD index 2 but EASY index 3.
                if(EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA ||
                    EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.POINT)
                {
                    MusicalData.Type[] checkTypeArr = {
						MusicalData.Type.EVENT,
						MusicalData.Type.SPECIAL
					};

                    for(int j = 0 ; j < checkTypeArr.Length ; j++)
                    {
                        List<int> groupIdList = UserStatus.GetInstance().GetMusicalGroupIdList(checkTypeArr[j], exList);
                        foreach(MusicalData.Rank rank in MusicalData.Ranks)
                        {
                            // The start index is read per rank, so appending follows that rank's
                            // own count.
                            int startIndex = m_musicalData[MusicalData.Type.SPECIAL].getEnableMusicalNum(rank);

                            for(int i = 0; i < groupIdList.Count && i < SelRhythmMusicalController.MAX_DATA; ++i)
                            {
                                int index = startIndex + i;

                                // Appending stops at MAX_DATA even if groups remain.
                                if(index >= SelRhythmMusicalController.MAX_DATA)
                                {
                                    break;
                                }

                                if(SetupMusicalInternal(MusicalData.Type.SPECIAL, rank, index, groupIdList[i]))
                                {
                                    // Records that a drama-event piece made it into SPECIAL. It is
                                    // only set from the EVENT list.
                                    if(checkTypeArr[j] == MusicalData.Type.EVENT && groupIdList.Count > 0)
                                    {
                                        dramaMusicalExist = true;
                                    }
                                    hasEventMusicalData = true;
                                }
                            }
                        }
                    }
                }
            }
			
            if(EventDataAccessor.Common.isEventEnable)
            {
                if(EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE)
                {
                    // Score events preload the ticket icon that LOAD_WAIT puts on the ticket
                    // widgets.
                    m_textureLoderWrapper.RequestLoad(EventDataAccessor.Score.EventTicketNoFrameIconName);
                }
            }
            // 演目の下のバナー.
            m_infoList = UserStatus.GetInstance().bannerList;
            // Without a session key, or with no host, the server banner list is replaced by a
            // single local event-top banner.
            if(UserStatus.GetInstance().sKey == null || RequestManager.GetInstance().isNoHost)
            {
                m_infoList = new List<PlayerData.BannerInfo>();

                // Scene id EVENT_TOP makes this banner pass the search below.
                m_infoList.Add(new PlayerData.BannerInfo(@"event_00000_top",
					                                     (int)PlayerData.BannerInfo.SCENE_ID.EVENT_TOP));
            }


            // The banner is hidden by default and shown only for the first EVENT_TOP entry, and
            // never in tutorial mode 2.
            m_guiData.m_EventBanner.SetActive(false);
            if(m_tutorialMode != 2)
            {
                if(EventDataAccessor.Common.isEventEnable && m_infoList != null && m_infoList.Count > 0)
                {
                    // The loop stops at the first event-top banner; its list index becomes the
                    // banner's object name for ButtonEventBanner.
                    for(int i = 0 ; i < m_infoList.Count ; i++)
                    {
                        PlayerData.BannerInfo info = m_infoList[i];
                        if(info.scene_id == (int)PlayerData.BannerInfo.SCENE_ID.EVENT_TOP)
                        {
                            // ボタンコールバックでインデックスを取得するため名前に設定.
                            m_guiData.m_EventBanner.name = i.ToString();
                            m_guiData.m_EventBanner.SetActive(true);
                            break;
                        }
                    }
                }
            }

            //============================//
            //キャンペーンの表示
            //============================//
            if(m_tutorialMode != 2)
            {
                // The campaign display is set up only outside the difficulty tutorial.
                m_campaignBoostController.Setting();
            }

            // The debug block turns off the roll, loads a dummy clear queue and queues an unlock
            // effect from the NORMAL EASY slot 8. It runs only when the debug counter is 0.
            if(Rhythm.SelRhythmMusicalController.m_debugCount == 0)
            {
                Rhythm.SelRhythmMusicalController.m_debugCount = 1;
                m_isStartEffect = false;
                
                //デバッグ用情報の格納
                RhythmRamData.GetInstance().m_mainQuestClearInfoList = MainQuestClearDialogController.GetDummy();
                RhythmRamData.GetInstance().openMusicalDataList.Add(m_musicalData[MusicalData.Type.NORMAL]
                    .getData(8 , MusicalData.Rank.EASY).m_mgdBySegment[3]);
            }
            // Every type starts at data index 0 before the last played piece is looked up.
            foreach(MusicalData.Type type in m_musicalData.Keys)
            {
                m_musicalData[type].m_currentDataIndex = 0;
            }
            // Restores the type, rank and position of the last played piece. The lookup only
            // proceeds if the perform master exists and the user still has game data for that
            // piece.
            MasterData.PerformMst pmst = MasterStatus.GetInstance().GetPerformMst(RhythmRamData.GetInstance().playMusicalId);
            if(pmst != null && UserStatus.GetInstance().musicalGameDataList.Find(item => item.mm_mstID == pmst.perform_publicly_mst_id) != null)
            {
                // The perform master's type value is used directly as the list type.
                m_currentMusicalType = (MusicalData.Type)pmst.type;
                // Drama and point events list event pieces under SPECIAL, matching the merge
                // above.
                if(pmst.type == (int)MusicalData.Type.EVENT)
                {
                    if(EventDataAccessor.Common.isEventEnable)
                    {
                        if(EventDataAccessor.Common.configType==EventDataAccessor.ConfigType.DRAMA ||
                            EventDataAccessor.Common.configType==EventDataAccessor.ConfigType.POINT)
                        {
                            m_currentMusicalType = MusicalData.Type.SPECIAL;
                        }
                    }
                }
                // The rank comes from the master, so the screen reopens on the difficulty that was
                // played.
                m_musicalData[m_currentMusicalType].m_currentRankIndex = (MusicalData.Rank)pmst.rank;
                // EXTRA allows one fixed rank: the difficulty button loses its collider and fades
                // to alpha 0.01. MusicalChangeModeEffect plays the reverse animation when leaving
                // EXTRA.
                if(m_currentMusicalType == MusicalData.Type.EXTRA)//EXTRAはモードをFIXさせる
                {
                    m_guiData.m_ButtonDifficulty.transform.GetComponent<BoxCollider>().enabled = false;
                    UISprite bg = m_guiData.m_ButtonDifficulty.transform.SafeFind("Background").GetComponent<UISprite>();
                    bg.color = new Color(1f, 1f, 1f, 0.01f);
                    bg.transform.SafeFind("Sprite").GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0.01f);
                    bg.transform.SafeFind("TextSprite").GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0.01f);
                }
                if(pmst.type == (int)MusicalData.Type.EVENT)
                {
                    // An open random event has a single slot, so index 0 is used.
                    if(EventDataAccessor.Common.isEventEnable && EventDataAccessor.Score.IsOpenRandomEvent())
                    {
                        m_musicalData[m_currentMusicalType].m_currentDataIndex = 0;
                        m_currentJacketIndex = 0;

                    }
                    else
                    {
                        // The group is searched in the current rank's array, and the jacket slot
                        // is the index modulo min(9, group count). With 12 groups, index 10 gives
                        // slot 1.
                        int enableMusicalNum = Math.Min(MAX_DISP_DATA, m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO));
                        for(int i = 0; i < SelRhythmMusicalController.MAX_DATA; ++i)
                        {
                            SelectorMusicalData smd = m_musicalData[m_currentMusicalType].getData(i , MusicalData.Rank.NO);
                            if(smd != null && smd.UnionData.mm_groupID == pmst.perform_publicly_musical_group_mst_id)
                            {
                                m_musicalData[m_currentMusicalType].m_currentDataIndex = i;
                                // The loop stops at the first slot with the same group id.
                                m_currentJacketIndex = i % enableMusicalNum;
                                break;
                            }
                        }
                    }	
                }
                else
                {
                    // Non-event pieces use the same search as the event branch.
                    int enableMusicalNum = Math.Min(MAX_DISP_DATA, m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO));
                    for(int i = 0; i < SelRhythmMusicalController.MAX_DATA; ++i)
                    {
                        SelectorMusicalData smd = m_musicalData[m_currentMusicalType].getData(i , MusicalData.Rank.NO);
                        if(smd != null && smd.UnionData.mm_groupID == pmst.perform_publicly_musical_group_mst_id)
                        {
                            m_musicalData[m_currentMusicalType].m_currentDataIndex = i;
                            m_currentJacketIndex = i % enableMusicalNum;
                            break;
                        }
                    }
                }
            }
            

            // Forcing the load skips the usual 20-frame wait, so jackets near the start position
            // are requested at once.
            UpdateJacketImage(true);
            
            
            // The difficulty colour is set directly, without the tween.
            ButtonDifficultChange(false);
            
            
            // The list layout must match the new type's count before the drum and the scroll
            // position are set.
            UpdateMusicalListByCurrentMode();

            // Tells the mode selector which type is selected at start.
            m_selRhythmModeSelector.Initialize(this, m_currentMusicalType);

            // Places the scroll one item off the target so POLLING can roll it into place.
            InitDrum(m_musicalData[m_currentMusicalType].m_currentDataIndex, m_isStartEffect);
            // Pending clear dialogs cancel the roll and mark the start effect as finished straight
            // away.
            if(RhythmRamData.GetInstance().hasMainQuestClearInfo)
            {
                m_isStartEffect = false;
                m_isStartEffectFinish = true;
                
            }
            
            // With exactly two pieces the swipe hint is shown once the start effect has finished.
            if(m_isStartEffectFinish && m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) == 2)
            {
                m_guiData.m_IconSwipe.gameObject.SetActive(true);
            }
            
            // Update now waits for textures before running the open and clear checks.
            m_step = STEP.LOAD_WAIT;

            // Drum and bars are refreshed once for the starting position.
            UpdateDrumMenu();
            UpdateAllBar();
            
            UpdateOption(m_currentMusicalType);
        }
        
        /// <summary>
        /// Rebuilds the list for the current type. Backgrounds past the group count go to the
        /// inactive container, the rest stack 640 apart downwards, and a UIWrapContent is added
        /// only from EnableWrapNum up. With 3 groups, slots 0 to 2 sit at y 0, -640 and -1280.
        /// </summary>
        void UpdateMusicalListByCurrentMode()
        {
            // An existing wrap content is removed first, so it never repositions children that are
            // about to move.
            UIWrapContent wrapContent = m_guiData.m_ActiveBgContainer.GetComponent<UIWrapContent>();
            if(wrapContent != null)
            {
                // Clearing onClipMove and turning restrictWithinPanel back on undo the scroll-view
                // settings a wrap content relies on, so a short list stops at its ends.
                m_guiData.m_ContainerScrollView.GetComponent<UIPanel>().onClipMove = null;
                m_guiData.m_ContainerScrollView.restrictWithinPanel = true;
                Destroy(wrapContent);
            }
            
            for(int i = 0; i < m_guiData.m_ContainerBg.Length; ++i)
            {
                // The Rank.NO group count decides how many background slots are used.
                if(i >= m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO))
                {
                    m_guiData.m_ContainerBg[i].gameObject.SetActive(false);
                    m_guiData.m_ContainerBg[i].transform.parent = m_guiData.m_InactiveBgContainer;
                }
                else
                {
                    // 640 is the item pitch; it must match itemSize below, the spring steps and
                    // the drum arithmetic in UpdateDrumMenu.
                    m_guiData.m_ContainerBg[i].transform.localPosition = new Vector3(0f, (float)(i * -640), 0f);
                    m_guiData.m_ContainerBg[i].gameObject.SetActive(true);
                    m_guiData.m_ContainerBg[i].transform.parent = m_guiData.m_ActiveBgContainer;
                }
            }
            
            // Wrapping is enabled only for 7 or more groups, matching the wrap checks in
            // UpdateAllBar and ButtonUDCursor.
            if(m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) >= EnableWrapNum)
            {
                UIWrapContent wc = m_guiData.m_ActiveBgContainer.gameObject.AddComponent<UIWrapContent>();
                // SortBasedOnScrollMovement reorders the children for the current scroll position.
                wc.itemSize = 640;
                wc.SortBasedOnScrollMovement();
            }
        }
        
        ///=============/
        ///有効時のデータを更新する
        ///=============/
        void OnEnable()
        {
            // Steps that hand off to another screen leave EFFECT_WAIT set, so coming back to this
            // screen resumes in POLLING.
            if(m_step == STEP.EFFECT_WAIT)
            {
                m_step = STEP.POLLING;
            }
            
            // Before setup has run there is no type data, so the title update is skipped.
            if(m_step != STEP.NO)
            {
                UpdateOption(m_currentMusicalType);
            }
            // The tutorial's skip background is always hidden when this screen becomes active.
            m_selRhythmTutorial.SetSkipBgActive(false);
        }
        
        void OnDisable()
        {
            // Hides the part-selection highlight that the tutorial turns on.
            m_selRhythmTutorial.m_emphasisSprite[0].SetActive(false);
        }

        /// <summary>
        /// Requests the badge state and waits for it, then refreshes the footer badges. Update
        /// starts it when no clear dialogs remain.
        /// </summary>
        private IEnumerator UpdateStoryBadge()
        {
            RequestManager.GetInstance().RequestPlayerBadgeState(false, true, false);
            // Waits one frame at a time while any request is running.
            while(RequestManager.GetInstance().GetIsRequesting())
            {
                yield return null;
            }

            // The footer is refreshed only if MenuCommonDisp was found in Awake.
            if(m_menuDisp != null)
            {
                m_menuDisp.FooterBadgeCheck();
            }
        }


        ///=============/
        void Start()
        {
        }
        
        
        /// <summary>
        /// False while the opening roll runs; UpdateDrumMenu sets it once the spring stops in
        /// POLLING.
        /// </summary>
        public bool isStartEffectFinish
        {
            get{return m_isStartEffectFinish;}
        }
        
        /// <summary>
        /// True when neither the ticket icon loader nor the jacket loader is loading; the music
        /// label loader is not checked.
        /// </summary>
        public bool isSetupFinish
        {
            get{return !m_textureLoderWrapper.IsLoading && !m_textureLoderWrapperByJacket.IsLoading;}
        }
        
        /// <summary>
        /// Runs the STEP machine. It then updates the mini tutorial, the input guard masks and the
        /// boost timer in every frame.
        /// </summary>
        void Update()
        {
            switch(m_step)
            {
                //ロード待ち
            case STEP.LOAD_WAIT:
                // LOAD_WAIT stays put until the initial texture requests finish.
                if(!isSetupFinish)
                {
                    break;
                }

                // Continues the jacket load cycle that the forced load in setup started.
                UpdateJacketImage(false);

                // Score events show the user's ticket count and put the ticket icon on every
                // ticket widget.
                if(EventDataAccessor.Common.isEventEnable)
                {
                    if(EventDataAccessor.Common.configType==EventDataAccessor.ConfigType.SCORE)
                    {
                        m_guiData.m_LabelEventHaveTicket.text = EventDataAccessor.Score.UserTicketNum.ToString();
                        foreach(UITexture icon in m_guiData.m_TextureEventTicketIcon)
                        {
                            icon.mainTexture = m_textureLoderWrapper.GetTexture( EventDataAccessor.Score.EventTicketNoFrameIconName );
                        }
                    }
                }

                // The difficulty tutorial shows its first message, goes to TUTORIAL_WAIT, and
                // starts the preview at once, since the drum will not request it in that step.
                if(m_tutorialMode == 2)
                {
                    m_selRhythmTutorial.RequestMeaage((int)SelRhythmTutorialContoroller.TUTORIALTYPE.SELECT_PARTS);
                    m_tutorialStep = TUTORIALSTEP.EXPLAN_DIFFICULT;
                    m_step = STEP.TUTORIAL_WAIT;

                    // getData with the default rank reads the current rank.
                    SelectorMusicalData smd = m_musicalData[m_currentMusicalType].getData(m_musicalData[m_currentMusicalType].m_currentDataIndex);
                    // A piece that still needs a download has no local sound, so playback is
                    // stopped instead.
                    if(smd != null && !smd.m_isNeedDownload)
                    {
                        m_selSoundController.RequestSound(smd.UnionData.GetSoundPrefix(), smd.UnionData.GetNotePrefix(), SelRhythmSoundContoroller.SOUND_TYPE.MUSICAL);
                    }
                    else
                    {
                        m_selSoundController.StopSound();
                    }
                }
                else
                {
                    // Normal flow goes from loading to the queued unlock effects and then to the
                    // clear dialogs.
                    m_step = STEP.MUSICAL_OPEN_CHECK;
                }
                break;

                //チュートリアル待ち
            case STEP.TUTORIAL_WAIT:
                // Acts every frame once the tutorial message window is closed. All colliders under
                // this screen are disabled first, then only the collider of the current tutorial
                // target is enabled.
                if(!m_selRhythmTutorial.isMsgWindowActive)
                {
                    // GetComponentsInChildren without arguments returns only active objects, so
                    // inactive ones keep their collider state.
                    foreach(BoxCollider collider in transform.GetComponentsInChildren<BoxCollider>())
                    {
                        collider.enabled = false;
                    }

                    if(m_tutorialMode == 2)
                    {
                        switch(m_tutorialStep)
                        {
                        // The first step lets the user press only the difficulty button and
                        // highlights it. ChangeRank moves the tutorial on when HARD is reached.
                        case TUTORIALSTEP.EXPLAN_DIFFICULT:
                            m_guiData.m_ButtonDifficulty.gameObject.GetComponent<BoxCollider>().enabled = true;
                            m_selRhythmTutorial.m_emphasisSprite[7].SetActive(true);
                            m_selRhythmTutorial.m_emphasisSprite[8].SetActive(false);
                            break;
                        // After the HARD message the rank is forced back to EASY with the rank
                        // animation, and the next close of the message advances to part selection.
                        case TUTORIALSTEP.SELECT_DIFFICULT:
                            m_selRhythmTutorial.RequestMeaage((int)SelRhythmTutorialContoroller.TUTORIALTYPE.SELECT_DIFFICULT);
                            m_musicalData[m_currentMusicalType].m_currentRankIndex = MusicalData.Rank.EASY;
                            ButtonDifficultChange();
                            StopCoroutine("ChangeRank");
                            // The coroutine is stopped and started by name so that a running rank
                            // animation is replaced instead of doubled.
                            StartCoroutine("ChangeRank");
                            m_tutorialStep = TUTORIALSTEP.SELECT_PARTS ;
                            m_step = STEP.TUTORIAL_WAIT;
                            break;
                        // Only the first part panel stays clickable, and polling resumes with it
                        // highlighted.
                        case TUTORIALSTEP.SELECT_PARTS:
                            m_guiData.m_SpritePartPanel[0].gameObject.GetComponent<BoxCollider>().enabled = true;
                            m_selRhythmTutorial.m_emphasisSprite[0].SetActive(true);
                            m_step = STEP.POLLING;
                            break;
                        }
                    }
                }
                break;

                //ローテーション処理
            case STEP.POLLING:
                // Starts the opening roll once: the spring target moves 640 back toward the item
                // InitDrum placed the scroll beside. For index 3, the scroll starts at 2560 and
                // the spring heads to 1920.
                if(m_isStartEffect)
                {
                    m_guiData.m_SpringPanel.strength = 6;
                    // Effect type 0 subtracts 640 and type 1 adds 640, reversing the offset
                    // InitDrum applied.
                    m_guiData.m_SpringPanel.target.y = (m_startEffectType == 0) ?
									m_guiData.m_SpringPanel.target.y - 640f : m_guiData.m_SpringPanel.target.y + 640f;
                    m_guiData.m_SpringPanel.enabled = true;
                    m_isStartEffect = false;
                }
                // Snapping to the centre child is turned on only after the roll finishes, so it
                // does not fight the spring during the roll.
                if(m_guiData!=null && !m_guiData.m_UICenterOnChild.enabled && m_isStartEffectFinish)
                {
                    m_guiData.m_UICenterOnChild.enabled = true;
                }

                // Jackets follow the centre slot while the list scrolls.
                UpdateJacketImage(false);

                // The drum, current index, bars and preview all follow the scroll position each
                // frame.
                UpdateDrumMenu();
                //デバッグ用
                if(Input.GetKeyDown(KeyCode.T))
                {
                    // The T key replays the opening roll toward index 1.
                    InitDrum(1, true);
                }

                break;

                //スタミナ回復アイテム使用完了判定
            case STEP.INFO_BY_STAMINA:
                // Waits for the jewel-heal request started in StoneUseCallBack. When no request is
                // running, it shows AP before and after and the jewel count; the earlier jewel
                // count is the current count plus the cost.
                if(this.isRequestHealStamina)
                {
                    // The flag is cleared in the same frame the dialog opens, so the dialog
                    // appears once.
                    if(!RequestManager.GetInstance().GetIsRequesting())
                    {
                        this.isRequestHealStamina = false;
                        
                        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                        buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
                        // StoneUseFinishCallBack is the close callback; it runs the parked part
                        // selection again.
                        m_cmnDialog.Open("ＡＰの回復完了", Utility.ColorDefaultTextStr + "ＡＰを回復しました！\n" +
										 "ＡＰ：" + m_preSp + "→" + Utility.ColorParameterUpStr + UserStatus.GetInstance().playerState.localSp + Utility.ColorDefaultTextStr + "\n" +
										 "夢石：" + (UserStatus.GetInstance().playerState.jewel + m_apRecoveryJewelNum) + "個" + "→" + Utility.ColorParameterDownStr + UserStatus.GetInstance().playerState.jewel + "個",
										 buttonTypes, false, StoneUseFinishCallBack, Color.white, new Vector2(680, 300));
						// Refreshes the header's player state display to show the new AP and
						// jewels.
						m_menuDisp.InitPlayerStateDisp();
                    }
                }
                break;
            // When no clear entries remain, the story badge refresh starts and the screen becomes
            // interactive.
            case STEP.MAIN_QUEST_CLEAR_CHECK:
                if(RhythmRamData.GetInstance().hasMainQuestClearInfo)
                {
                    m_step = STEP.MAIN_QUEST_CLEAR_EFFECT;
                }
                else
                {
                    StartCoroutine(this.UpdateStoryBadge());
					m_step = STEP.POLLING;
                }
                break;
            // Opens the clear dialog with the whole queue for one frame, then waits for
            // FinishDialog.
            case STEP.MAIN_QUEST_CLEAR_EFFECT:
                m_mainQuestClearDialog.OpenDialog(RhythmRamData.GetInstance().m_mainQuestClearInfoList);
                m_step = STEP.MAIN_QUEST_CLEAR_EFFECT_WAIT;

                break;
            case STEP.MAIN_QUEST_CLEAR_EFFECT_WAIT:
                //ダイアログ待ち
                break;

            // Pending unlock effects are handled one group at a time before any clear dialog.
            case STEP.MUSICAL_OPEN_CHECK:
                if(RhythmRamData.GetInstance().openMusicalDataList.Count > 0)
                {
                    m_step = STEP.MUSICAL_OPEN_EFFECT;
                }
                else
                {
                    m_step = STEP.MAIN_QUEST_CLEAR_CHECK;
                }
                break;
            // Takes the head entry and removes every queued entry of the same group, so one effect
            // covers all parts of a group. For a queue of group 5 part A, group 5 part B and group
            // 7 FULL, only the group 7 entry remains.
            case STEP.MUSICAL_OPEN_EFFECT:
                List<MusicalGameData> mdgList = RhythmRamData.GetInstance().openMusicalDataList;
                MusicalGameData openData = mdgList[0];
                List<MusicalGameData> newList = mdgList.Where(data => data.mm_groupID != openData.mm_groupID).ToList();
                RhythmRamData.GetInstance().openMusicalDataList = newList;
                m_step = STEP.MUSICAL_OPEN_EFFECT_WAIT;
                // The effect plays only when the unlocked entry belongs to the centre piece, by
                // master id in its segment or by group. Otherwise the entry is dropped and the
                // next one is checked.
                if(openData.mm_mstID == currentMusicalData.m_mgdBySegment[(int)openData.mm_segment].mm_mstID ||
                   openData.mm_groupID == currentMusicalData.m_mstGroup.group_mst_id)
                {
                    // The coroutine sets the step back to MUSICAL_OPEN_CHECK when it ends.
                    StartCoroutine( MusicalSegmentOpenEffect(openData) );
                }
                else
                {
                    m_step = STEP.MUSICAL_OPEN_CHECK;
                }
                break;
            case STEP.MUSICAL_OPEN_EFFECT_WAIT:
                break;
            default:
                break;
            }
            
            // Every step from POLLING on counts here, including effect and dialog waits.
            if(m_step >= STEP.POLLING)
            {
                #region DISP_MINI_TUTORIAL
				// The top-screen mini tutorial needs AP rate selection on the current piece;
				// m_IsDispTutorial limits it to one showing.
				if(m_isApRateSelect && !m_IsDispTutorial &&
				   MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.SEL_MUSICAL_TOP))
				{
					this.m_IsDispTutorial = true;
					this.selMusicalManager.m_miniTutorialCtrl.Setting(
						MiniTutorialCtrl.TYPE.SEL_MUSICAL_TOP, true);
				}	
                #endregion
            }

            // The guard mask blocks input in every step except POLLING; the secondary mask blocks
            // while the list is moving.
            if( m_guiData != null )
            {
                if(m_step== STEP.POLLING)
                {
                    m_guiData.m_GuardMask.SetActive(false);
                }
                else
                {
                    m_guiData.m_GuardMask.SetActive(true);
                }
                m_guiData.m_GuardMaskSub.SetActive(isMovingScrollView);
            }

            // The countdown label is refreshed only while one of the boost timers is shown.
            if(m_guiData.m_PtBoostTime.activeSelf || m_guiData.m_TicketBoostTime.activeSelf)
            {
                this.UpdateBoostTime();
            }
        }
        
        /// <summary>
        /// True while the list is being dragged or pressed, or while the spring target is more than
        /// 100 units from the current position.
        /// </summary>
        public bool isMovingScrollView
        {
            get{
                if(m_guiData.m_ContainerScrollView != null)
                {
                    if(m_guiData.m_ContainerScrollView.isDragging || m_guiData.m_ContainerScrollView.isPressed){
                        return true;
                    }
                }
                if(m_guiData.m_SpringPanel != null)
                {
                    // Small remaining distances do not count as movement, so input is allowed
                    // during the last part of a settle.
                    return Mathf.Abs(m_guiData.m_SpringPanel.target.y - m_guiData.m_SpringPanel.transform.localPosition.y) > 100f;
                }
                return false;
            }
        }

		/// <summary>
		/// Shows the remaining boost time as minutes and seconds, and hides both timers once the
		/// end has passed. With an end of 1000 and now 875, 125 seconds show as "02:05"; minutes
		/// are not capped, so 6000 seconds show as "100:00".
		/// </summary>
		void UpdateBoostTime()
		{
			var eventEndDate = UserStatus.GetInstance().playerState.eventPointBoostSec;
			var currentTime = UserStatus.GetInstance().playerBasic.now();
			
			// The end time is an unsigned second count, so the current time is cast before
			// comparing.
			if((ulong)currentTime > eventEndDate)
			{
				m_guiData.m_PtBoostTime.SetActive(false);
                m_guiData.m_TicketBoostTime.SetActive(false);
				return;
			}
			
			ulong date = eventEndDate - (ulong)currentTime;
			// A point boost takes priority over a ticket boost for the same boost id.
			if(EventDataAccessor.Common.GetEventPointBoost(UserStatus.GetInstance().playerState.eventPointBoostId) != 0f)
            {
                m_guiData.m_PtBoostTimeLabel.text =  string.Format("{0:D2}", (date / 60)) + ":" + string.Format("{0:D2}", (date % 60));
            }
            else if(EventDataAccessor.Common.GetEventTicketBoost(UserStatus.GetInstance().playerState.eventPointBoostId) != 0f)
			{
				m_guiData.m_TicketBoostTimeLabel.text =  string.Format("{0:D2}", (date / 60)) + ":" + string.Format("{0:D2}", (date % 60));
			}
		}

        /// <summary>
        /// Lets the unlock effect be triggered from the Inspector context menu.
        /// </summary>
        [ContextMenu("OpenEffectExecute")]
        public void Exec()
        {
            StartCoroutine( MusicalSegmentOpenEffect(null) );
        }

        /// <summary>
        /// Plays the part unlock effect. It covers every part, then plays each part's particle and
        /// uncovers it at 0.1 s intervals, refreshes the current bar, and returns to
        /// MUSICAL_OPEN_CHECK about 1.6 s after starting.
        /// </summary>
        IEnumerator MusicalSegmentOpenEffect(MusicalGameData openData)
        {
            UpdateDrumMenu();

            // GetLength(0) is the number of parts in the option grid; column 0 is the lock cover.
            for(int i=0; i < m_guiData.m_SpritePartOption.GetLength(0) ; i++)
            {
                m_guiData.m_SpritePartOption[i,0].gameObject.SetActive(true);
            }
            
            yield return new WaitForSeconds(0.1f);

            for(int i=0; i < PartIndex2Segment.Count ; i++)
            {
                // Parts without a panel are skipped so the loop can run over the full segment
                // list.
                if(i>=m_guiData.m_SpritePartPanel.Length)
                {
                    continue;
                }
                UIWidget openPanel = m_guiData.m_SpritePartPanel[i];
                // Each panel needs a child at "SpritePartPanel/particle" with a ParticleWrapper,
                // or this throws.
                ParticleWrapper pw = openPanel.transform.FindChild("SpritePartPanel/particle").GetComponent<ParticleWrapper>();
                pw.Play(false);
                yield return new WaitForSeconds(0.1f);

                // Parts without option sprites keep their particle but have no cover to remove.
                if(i>=m_guiData.m_SpritePartOption.GetLength(0))
                {
                    continue;
                }
                if(m_guiData.m_SpritePartOption[i,0].gameObject.activeSelf)
                {
                    m_guiData.m_SpritePartOption[i,0].gameObject.SetActive(false);
                }
            }

            yield return new WaitForSeconds(0.5f);

            // Redraws the centre bar so the newly unlocked part shows its real state.
            UpdateCurrentBar();

            yield return new WaitForSeconds(0.5f);

            // Returning to the check step lets the next queued unlock effect play.
            m_step = STEP.MUSICAL_OPEN_CHECK;
        }
        
        /// <summary>
        /// Shows the rank label with the unlock suffix and replays its scale and alpha tweens, then
        /// returns to MUSICAL_OPEN_CHECK.
        /// </summary>
        void MusicalRankOpenEffect(MusicalGameData openData)
        {
            TweenScale ts = m_guiData.m_ContainerEffect.transform.FindChild("SpriteEffect").GetComponent<TweenScale>();
            TweenAlpha ta = m_guiData.m_ContainerEffect.transform.FindChild("SpriteEffect").GetComponent<TweenAlpha>();
            UILabel label = m_guiData.m_ContainerEffect.transform.FindChild("SpriteEffect/LabelInfo").GetComponent<UILabel>();
            // Sets up the label text for the unlocked rank before the suffix is appended.
            MusicalGameUtill.SetupUILabelByRank(label, openData.mm_rank);
            label.text += "開放";
            m_guiData.m_ContainerEffect.gameObject.SetActive(true);
            ts.ResetToBeginning();
            ta.ResetToBeginning();
            ts.PlayForward();
            m_step = STEP.MUSICAL_OPEN_CHECK;
        }

        /// <summary>
        /// 演目タイプに応じた表示の更新
        /// </summary>
        void UpdateOption(MusicalData.Type _type)
        {
            // Score and co-op events count as score-play events here.
            bool isDispScorePlayInfo = false;
            if(EventDataAccessor.Common.isEventEnable)
            {
                if(EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE ||
                   EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.COOP)
                {
                    isDispScorePlayInfo = true;
                }
            }

            // The ticket panel appears only for the EVENT type during a score event.
            bool isDispTicket = false;
            if(_type == MusicalData.Type.EVENT && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE)
            {
                isDispTicket = true;
            }

            m_guiData.m_panelTicket.SetActive(isDispTicket);

            bool isDispEventDrama = dramaMusicalExist && _type == MusicalData.Type.NO;
            bool isDispEvent = isDispScorePlayInfo && _type == MusicalData.Type.SPECIAL ||
				isDispScorePlayInfo && (int)_type == 0 &&
				m_musicalData[MusicalData.Type.SPECIAL].getEnableMusicalNum(MusicalData.Rank.NO) == 0;

            // The header title is the type's display name.
            m_menuDisp.InitTitle(true, _type.ToName(), true);
        }

        /// <summary>
        /// Overwrites slot 0 of the EVENT type, at every rank, with the group of the given perform
        /// master. It acts only while an event with an open random draw is enabled.
        /// </summary>
        void RewriteMusicalDataByRandom(int _masterId)
        {
            if(EventDataAccessor.Common.isEventEnable && EventDataAccessor.Score.IsOpenRandomEvent())
            {
                MasterData.PerformMst pmst = MasterStatus.GetInstance().GetPerformMst(_masterId);

                if(pmst != null)
                {
                    MusicalData.Type type = MusicalData.Type.EVENT;
                    foreach(MusicalData.Rank rank in MusicalData.Ranks)
                    {
                        // Repeated setData calls do not grow the counts, because
                        // incEnableMusicalNum pins EVENT counts to 1 during a random event.
                        SetupMusicalInternal(type , rank, 0, pmst.perform_publicly_musical_group_mst_id);
                    }
                }
            }
        }

        /// <summary>
        /// モード切り替えエフェクト
        /// </summary>
        IEnumerator MusicalChangeModeEffect(MusicalData.Type _mode)
        {
            // Switches the list to another musical type with a disc animation. It runs while the
            // step is CHANGE_MODE and ends by setting POLLING.
            m_guiData.m_ContainerEffect.gameObject.SetActive(false);
            
            // Computed but only kept as a local value.
            bool isDispEventTab = EventDataAccessor.Common.isEventEnable &&
				(EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE ||
				 EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.COOP);

            // Keeps the target type's rank if it has entries; otherwise it steps with Next() until
            // one does.
            MusicalData.Rank targetRank = m_musicalData[_mode].m_currentRankIndex;

            //総公演数が0のrankならNextRankを取得する
            while(m_musicalData[_mode].getEnableMusicalNum(targetRank) == 0)
            {
                // Next() cycles through the ranks, so the loop ends when it finds a filled rank or
                // comes back to the start.
                targetRank = targetRank.Next();

                // Back at the starting rank means no rank has entries; the error is logged and the
                // starting rank is kept.
                if(targetRank == m_musicalData[_mode].m_currentRankIndex)
                {
                    Debug.LogError("指定された演目タイプ内に演目が1曲も存在しない");
                    break;
                }
            }
            // Stored before the jacket lookups so they read the chosen rank.
            m_musicalData[_mode].m_currentRankIndex = targetRank;
            
            // The jacket of the target type's current piece is loaded into the overlay texture
            // shown during the animation.
            string jacketName = m_musicalData[_mode].getJacketName(m_musicalData[_mode].m_currentDataIndex, true);
            if(jacketName!=string.Empty)
            {
                m_textureLoderWrapperByJacket.RequestLoad(m_musicalData[_mode].getJacketName(m_musicalData[_mode].m_currentDataIndex, true));
            }
            // Waits one frame at a time until the jacket loader is idle.
            while(m_textureLoderWrapperByJacket.IsLoading)
            {
                yield return null;
            }
            
            if(jacketName!=string.Empty)
            {
                Texture jacketTexture = m_textureLoderWrapperByJacket.GetTexture(m_musicalData[_mode].getJacketName(m_musicalData[_mode].m_currentDataIndex, true));
                if(jacketTexture != null)
                {
                    m_guiData.m_TextureJacketDummy.mainTexture = jacketTexture;
                }
            }
            
            // The music label uses the same preload; an empty name hides the overlay label.
            string musicLabelName = m_musicalData[_mode].getMusicLabelName(m_musicalData[_mode].m_currentDataIndex);
            if(musicLabelName != string.Empty)
            {
                m_textureLoderWrapperByMusicLabel.RequestLoad(musicLabelName);
            }
            while(m_textureLoderWrapperByMusicLabel.IsLoading)
            {
                yield return null;
            }
            
            if(musicLabelName != string.Empty)
            {
                Texture musiacLabelTexture = m_textureLoderWrapperByMusicLabel.GetTexture(m_musicalData[_mode].getMusicLabelName(m_musicalData[_mode].m_currentDataIndex));

                if(musiacLabelTexture != null)
                {
                    m_guiData.m_TextureMusicLabelDummy.mainTexture = musiacLabelTexture;
                    m_guiData.m_TextureMusicLabelDummy.gameObject.SetActive(true);
                }
            }
            else
            {
                m_guiData.m_TextureMusicLabelDummy.gameObject.SetActive(false);
            }
            
            // The overlay panel starts almost transparent at alpha 0.1.
            m_guiData.m_TextureJacketDummy.transform.parent.gameObject.SetActive(true);
            m_guiData.m_TextureJacketDummy.transform.parent.GetComponent<UIPanel>().alpha = 0.1f;


            //演目背景の更新
            m_guiData.m_ActiveBgContainer.gameObject.SetActive(false);
            // Turning the background container off and on again makes Unity run its children's
            // disable and enable callbacks.
            m_guiData.m_ActiveBgContainer.gameObject.SetActive(true);
            
            Animation btnDifficultyAnim = m_guiData.m_ButtonDifficulty.GetComponent<Animation>();
            // Entering EXTRA plays the difficulty button's hide animation. Leaving it while the
            // collider is still disabled plays the same clip backwards from its end.
            if(_mode == MusicalData.Type.EXTRA)
            {
                btnDifficultyAnim["guiSelRhythmBtnDifficulty"].speed = 1f;
                btnDifficultyAnim.Play("guiSelRhythmBtnDifficulty");
            }
            else if(!m_guiData.m_ButtonDifficulty.GetComponent<BoxCollider>().enabled)
            {
                //戻す
                btnDifficultyAnim["guiSelRhythmBtnDifficulty"].time = (btnDifficultyAnim["guiSelRhythmBtnDifficulty"].length);
                // A speed of -1 from the clip's end plays the animation in reverse.
                btnDifficultyAnim["guiSelRhythmBtnDifficulty"].speed = -1f;
                btnDifficultyAnim.Play("guiSelRhythmBtnDifficulty");
            }

            
            //ディスクアニメーション
            m_animation.Play("guiSelRhythm1");
            // The type is switched only after the first disc animation completes.
            while(m_animation.isPlaying)
            {
                yield return null;
            }
            // Plays a common sound effect cue at the midpoint of the disc animation.
            AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_22");
            
            m_animation.Play("guiSelRhythm1_1");

            // m_currentMusicalType still holds the old type here, so this tells entering SPECIAL
            // apart from leaving it.
            if(_mode == MusicalData.Type.SPECIAL)
            {
                m_animationBack.Play("guiSelRhythm2");
            }
            else if(m_currentMusicalType == MusicalData.Type.SPECIAL)
            {
                m_animationBack.Play("guiSelRhythm3");
            }

            // From here on every helper reads the new type.
            m_currentMusicalType = _mode;
            
            // Title and ticket panel follow the new type.
            UpdateOption(m_currentMusicalType);
            // Rebuilds the list slots for the new group count before positioning.
            UpdateMusicalListByCurrentMode();
            
            UIScrollView sc = m_guiData.m_ContainerScrollView;
            // Moves the scroll to the stored index of the new type: index 4 puts the view at y
            // 2560 with clip offset -2560, and the spring target matches so it does not pull back.
            sc.transform.localPosition = new Vector3(0f, 640 * m_musicalData[m_currentMusicalType].m_currentDataIndex, 0f);
            sc.transform.GetComponent<UIPanel>().clipOffset = new Vector2(0f, -640 * m_musicalData[m_currentMusicalType].m_currentDataIndex);
            m_guiData.m_SpringPanel.target.y = m_musicalData[m_currentMusicalType].m_currentDataIndex * 640;
			
			
            // The swipe hint stays only for a list of exactly two pieces.
            if(m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) != 2)
            {
                m_guiData.m_IconSwipe.gameObject.SetActive(false);
            }
            
            //=========================/
            //曲情報情報を更新
            ButtonDifficultChange();
            // Recomputes the drum from the new scroll position; this also resets the current index
            // from that position.
            UpdateDrumMenu();
            UpdateAllBar();
            ResetJacket();
            
            // Waits for the second disc animation to finish.
            while(m_animation.isPlaying)
            {
                yield return null;
            }

            // Releasing the press clears any drag the scroll view registered during the change.
            m_guiData.m_ContainerScrollView.Press(false);
            yield return null;

            // The overlay is hidden only after one more frame.
            m_guiData.m_TextureJacketDummy.transform.parent.gameObject.SetActive(false);
            m_guiData.m_ContainerBgGroup.alpha = 1f;
            
            // The screen becomes interactive again.
            m_step = STEP.POLLING;
        }
        
        /// <summary>
        /// ジャケットをリセットする
        /// </summary>
        /// <param name="_isCurrentDummy">中央のジャケットをダミー画像に入れ替えるかどうか</param>
        public void ResetJacket(bool _isCurrentDummy=true)
        {
            // The centre slot takes the overlay's preloaded jacket and label. Every other slot
            // returns to the placeholder with its loading icon, so UpdateJacketImage will load
            // them again.
            for(var i = 0; i < MAX_DISP_DATA; ++i)
            {
                // With _isCurrentDummy false, the centre slot is treated like the others.
                if(i == m_currentJacketIndex && _isCurrentDummy)
                {
                    m_guiData.m_TextureJacket[m_currentJacketIndex].mainTexture = m_guiData.m_TextureJacketDummy.mainTexture;
                    if(m_musicalData[m_currentMusicalType].getMusicLabelName(m_currentJacketIndex) != string.Empty)
                    {
                        m_guiData.m_TextureMusicLabel[m_currentJacketIndex].mainTexture = m_guiData.m_TextureMusicLabelDummy.mainTexture;
                        m_guiData.m_TextureMusicLabel[m_currentJacketIndex].gameObject.SetActive(true);
                    }
                    else
                    {
                        m_guiData.m_TextureMusicLabel[m_currentJacketIndex].mainTexture = m_dummyJacketImage;
                        m_guiData.m_TextureMusicLabel[m_currentJacketIndex].gameObject.SetActive(false);
                    }
                    m_guiData.m_LoadingIcon[m_currentJacketIndex].SetActive(false);
                }
                else
                {
                    // Slots set to the placeholder count as unloaded for the next load round.
                    m_guiData.m_TextureJacket[i].mainTexture = m_dummyJacketImage;
                    
                    m_guiData.m_TextureMusicLabel[i].mainTexture = m_dummyJacketImage;
                    // Label visibility of the other slots follows whether the centre index has a
                    // label.
                    if(m_musicalData[m_currentMusicalType].getMusicLabelName(m_currentJacketIndex) != string.Empty)
                    {
                        m_guiData.m_TextureMusicLabel[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        m_guiData.m_TextureMusicLabel[i].gameObject.SetActive(false);
                    }
                    
                    // Loading icons stay on until UpdateJacketImage assigns a real jacket.
                    m_guiData.m_LoadingIcon[i].SetActive(true);
                }
                //Textureの更新を反映させるためJacket表示をOFFONで設定
                m_guiData.m_TextureJacket[i].enabled = false;
                m_guiData.m_TextureMusicLabel[i].enabled = false;
                
                
                m_guiData.m_TextureJacket[i].enabled = true;
                m_guiData.m_TextureMusicLabel[i].enabled = true;
                
            }
            // Restarts the 20-frame wait before the next jacket request.
            m_jacketLoadTimeCounter = 0;
        }
        
        /// <summary>
        /// ランダムデータ選択したときの初期化処理
        /// </summary>
        /// <returns>The selected random musical.</returns>
        /// <param name="_masterId">Master identifier.</param>
        public IEnumerator SetSelectedRandomMusical(int _masterId)
        {
            // 演目情報を逆検索して取得しておく.
            MasterData.PerformMst _randomMusicalMst =
                MasterStatus.GetInstance().GetPerformMst(EventDataAccessor.Score.GetRandomMusicalMstId());

            // Group of the random piece already chosen before this call, or 0 when none is chosen.
            int groupId = _randomMusicalMst != null ? _randomMusicalMst.perform_publicly_musical_group_mst_id : 0;

            // Finds the slot in the current rank that holds the drawn master id and stores its
            // game data in m_decideMusicalData. getIndex returns -1 when the id is absent.
            m_musicalData[m_currentMusicalType].m_currentDataIndex =
                m_musicalData[m_currentMusicalType].getIndex(_masterId, ref m_decideMusicalData, MusicalData.Rank.NO);

            // Drawing the same group as before leaves the screen unchanged.
            if(m_decideMusicalData.mm_groupID == groupId) //変化なし
            {
                yield break;
            }
            
            //プレフィックス
            SelectorMusicalData mdata = currentMusicalData;
            // The drawn piece's preview starts immediately.
            m_selSoundController.RequestSound(mdata.UnionData.GetSoundPrefix(),
					mdata.UnionData.GetNotePrefix(), SelRhythmSoundContoroller.SOUND_TYPE.MUSICAL);
            
            
            //ジャケット画像準備
            string jacketName = m_musicalData[m_currentMusicalType].getJacketName(m_musicalData[m_currentMusicalType].m_currentDataIndex, false);
            // False skips the random placeholder jacket so the drawn piece's own jacket is loaded.
            if(jacketName!=string.Empty)
            {
                m_textureLoderWrapperByJacket.RequestLoad(m_musicalData[m_currentMusicalType].getJacketName(m_musicalData[m_currentMusicalType].m_currentDataIndex, false));
            }
            // Waits one frame at a time until the jacket loader is idle.
            while(m_textureLoderWrapperByJacket.IsLoading)
            {
                yield return null;
            }
            
            if(jacketName!=string.Empty)
            {
                Texture jacketTexture = m_textureLoderWrapperByJacket.GetTexture(m_musicalData[m_currentMusicalType].getJacketName(m_musicalData[m_currentMusicalType].m_currentDataIndex, false));
                if(jacketTexture != null)
                {
                    m_guiData.m_TextureJacketDummy.mainTexture = jacketTexture;
                }
            }
            
            //それ以外の演出の準備
            m_guiData.m_TextureJacketDummy.transform.parent.gameObject.SetActive(true);
            // The overlay starts at alpha 0.1 and fades in with the loop below.
            m_guiData.m_TextureJacketDummy.transform.parent.GetComponent<UIPanel>().alpha = 0.1f;
            m_guiData.m_ContainerEffect.gameObject.SetActive(false);
            
            // A missing current piece shows level 0.
            int currentDifficulty = (currentMusicalData == null) ? 0 : currentMusicalData.UnionData.mm_level;
            m_guiData.m_SpriteDirricultyPanel.color = new Color32(0,0,0,255);
            
            //レベルアイコン背景を黒に
            m_guiData.m_SpriteDirricultyPanel.color = new Color32(0,0,0,255);
            
            // The fade runs one step per possible level, each 0.01 s apart.
            float cnt = MusicalData.MAX_MUSICAL_LEVEL_NUM;
            
            // The current rank's colour is the target of the fade.
            Color32 onStartColor = CurrentRank.ToColor();
            
            m_guiData.m_LevelTweenColor.from = onStartColor;
            
            // pow runs from 0 up to (cnt-1)/cnt, so the last step does not reach full strength;
            // the final colours are set after the loop. With 10 steps, pow goes 0, 0.1 … 0.9.
            for(int i= 0; i < cnt; ++i)
            {
                // The same factor drives the overlay alpha, the part panel alpha and every colour
                // below.
                float pow = i / cnt;
                m_guiData.m_TextureJacketDummy.transform.parent.GetComponent<UIPanel>().alpha = pow;
                
                for(int j=0; j < m_guiData.m_SpritePartPanel.Length; j++)
                {
                    m_guiData.m_SpritePartPanel[j].color = new Color(1f, 1f, 1f, pow);
                }
                
                yield return new WaitForSeconds(0.01f);
                // Title, subtitle and attribute come from the drawn piece's group and union data.
                m_guiData.m_LabelCurrentTitle.text = mdata.m_mstGroup.name;
                m_guiData.m_LabelCurrentSubTitle.text = mdata.m_mstGroup.flavor_text;
                m_guiData.m_SpriteAttribute.spriteName = SelRhythmMusicalController.AttributeType2SprName(mdata.UnionData.mm_attribute);
                m_guiData.m_SpriteAttribute.gameObject.SetActive(true);
                
                // White text fades in over 0..255 and the reward button over 0..128.
                byte whiteVal = (byte)(255f * pow);
                byte grayVal = (byte)(128f * pow);

                //報酬ボタンの色の変化
                m_guiData.m_ButtonRewardSprite.color = new Color32(grayVal, grayVal, grayVal, 255);

                //現在の難易度の設定
                m_guiData.m_SpriteDirricultyPanel.color = new Color32((byte)(onStartColor.r * pow), (byte)(onStartColor.g * pow), (byte)(onStartColor.b * pow), 255);
                m_guiData.m_LabelCurrentSubTitle.color = new Color32(whiteVal, whiteVal, whiteVal, 255);
                m_guiData.m_SpriteAttribute.color = new Color32(whiteVal, whiteVal, whiteVal, 255);
                
                // Lighting one level icon per step makes the level display build up during the
                // fade.
                SetDifficultyIcon(i, currentDifficulty);
            }
            
            // Slots other than the centre go back to the placeholder so they reload for the drawn
            // piece.
            ResetJacket();
            
            // Stops any playing common sound effect before playing the reveal cue.
            AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.COMMON_SE);
            AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_95");
            
            
            // Sets the full-strength colours that the loop stopped just short of.
            m_guiData.m_SpriteDirricultyPanel.color = onStartColor;
            m_guiData.m_LabelCurrentSubTitle.color = Color.white;
            m_guiData.m_SpriteAttribute.color = Color.white;
            for(int j=0; j < m_guiData.m_SpritePartPanel.Length; j++)
            {
                m_guiData.m_SpritePartPanel[j].color = Color.white;
            }
            
            // Hides the overlay once the real jacket is in place.
            m_guiData.m_TextureJacketDummy.transform.parent.gameObject.SetActive(false);
            m_guiData.m_ContainerBgGroup.alpha = 1f;
            
            //イベントMstIDがあるならそっちを使う.
            RewriteMusicalDataByRandom(_masterId);
        }
        
        /// <summary>
        /// ドラム表示の更新
        /// </summary>
        void UpdateDrumMenu()
        {
            // Kept to detect whether the centre piece changed during this call.
            int beforeDataIndex = m_musicalData[m_currentMusicalType].m_currentDataIndex;
            
            // Each of the five drum bars is 48 units tall.
            float barSize = 48f;
            int drumNum = 5;
            
            Vector3 scrollViewPos = m_guiData.m_ContainerScrollView.transform.localPosition;
            
            // Converts the list scroll into drum movement: every 640 units of list scroll moves
            // the drum one bar.
            float effectOffset = ((scrollViewPos.y / 640f) * barSize);
            // Rounding picks the nearest bar. At y 1300 the offset is 97.5, so the bar index is
            // round(2.03) = 2.
            int checkBarIndex = (int)Mathf.Round(effectOffset / barSize);
            // The group count under Rank.NO is the modulus for the data index.
            int enableNum = m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO);

            //中央のジャケットインデックス
            int enableMusicalNum = Math.Min(MAX_DISP_DATA, enableNum);
            // Two modulo steps keep negative positions in range: bar -1 with 5 slots gives ((-1 %
            // 5) + 5) % 5 = 4.
            m_currentJacketIndex = ((checkBarIndex % enableMusicalNum) + enableMusicalNum) % enableMusicalNum;
            
            
            //中央のMusicalDataIndex   
            m_musicalData[m_currentMusicalType].m_currentDataIndex = checkBarIndex;
            // The data index wraps over the full group count, while the jacket slot wraps over at
            // most nine.
            m_musicalData[m_currentMusicalType].m_currentDataIndex = ((m_musicalData[m_currentMusicalType].m_currentDataIndex 
                  % enableNum) + enableNum) % enableNum;
            
            //Indexを更新
            m_guiData.m_ContainerBTopIndex = checkBarIndex;
            // The index of the bottom container at the centre moves with the bar index.
            m_guiData.m_ContainerBTopIndex = ((m_guiData.m_ContainerBTopIndex % drumNum) + drumNum) % drumNum;
            
            
            // The top containers run the other way, so their centre index uses the negated bar
            // index.
            m_guiData.m_ContainerTBottomIndex = -checkBarIndex;
            m_guiData.m_ContainerTBottomIndex =  ((m_guiData.m_ContainerTBottomIndex % drumNum) + drumNum) % drumNum;
            
            
            //位置の更新
            for(int i=0; i < m_guiData.m_ContainerB.Length; ++i)
            {
                // Each container's base position plus the offset gives its place. A container that
                // passes one bar above or five bars below has its stored base moved by five bars,
                // so the five containers recycle.
                Vector3 pos = m_guiData.m_ContainerBPos[i];
                
                
                //下端にあるもの
                pos.y += effectOffset;
                if(pos.y >= (barSize * 1f))
                {
                    // Example: a base of 0 with an offset of 60 gives 60, which is at least 48, so
                    // the base becomes -240 and the drawn position -180.
                    m_guiData.m_ContainerBPos[i].y -= (barSize * 5);
                    
                    pos = m_guiData.m_ContainerBPos[i];
                    pos.y += effectOffset;
                }
                else if(pos.y <= -(barSize * 5f))
                {
                    m_guiData.m_ContainerBPos[i].y += (barSize * 5);

                    pos = m_guiData.m_ContainerBPos[i];
                    pos.y += effectOffset;
                }


                //バーの上下サイズの違いを防ぐ
                if(m_guiData.m_ContainerBTopIndex != i)
                {
                    // Containers off the centre sit 30 units lower, and the centre container is
                    // pinned at 0.
                    pos.y -= 30f;
                }
                else
                {
                    // Pinning the centre container to 0 keeps the current bar fixed in place.
                    pos.y = 0f;
                }
                m_guiData.m_ContainerB[i].transform.localPosition = pos;
                
                //上端にあるもの
                Vector3 topPos = m_guiData.m_ContainerTPos[i];
                
                // Top containers move with the same offset as the bottom ones.
                topPos.y += effectOffset;
                
                // Top containers use while loops, so a jump of more than five bars still ends
                // inside the window.
                while(topPos.y >= (barSize * 1f))
                {
                    m_guiData.m_ContainerTPos[i].y -= (barSize * 5);
                    
                    topPos = m_guiData.m_ContainerTPos[i];
                    topPos.y += effectOffset;
                }
                // The lower bound repeats the shift as often as needed.
                while(topPos.y <= -(barSize * 5f))
                {
                    m_guiData.m_ContainerTPos[i].y += (barSize * 5);
                    
                    topPos = m_guiData.m_ContainerTPos[i];
                    topPos.y += effectOffset;
                }
                
                
                //バーの上下サイズの違いを防ぐ
                if(m_guiData.m_ContainerTBottomIndex != i)
                {
                    // Off-centre top containers are raised 30 units, and the centre one is pinned
                    // at -192, four bar heights down.
                    topPos.y += 30f;
                }
                else
                {
                    // The centre top container is pinned at -192.
                    topPos.y = -192f;
                }
                m_guiData.m_ContainerT[i].transform.localPosition = topPos;
            }
            
            
            // A new centre piece redraws every bar, and plays the tick sound only after the
            // opening roll has finished.
            if(beforeDataIndex != m_musicalData[m_currentMusicalType].m_currentDataIndex)
            {
                UpdateAllBar();
                // The tick sound is skipped during the opening roll.
                if(isStartEffectFinish)
                {
                    AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08");
                }
            }
            
            // While the spring moves, the rank effect label is hidden.
            if(m_guiData.m_SpringPanel.enabled)
            {
                m_guiData.m_ContainerEffect.gameObject.SetActive(false);
            }
            else if(m_step == STEP.POLLING && !m_isStartEffectFinish)
            {
                // The first POLLING frame with the spring at rest ends the opening roll; the swipe
                // hint appears for a two-piece list.
                m_isStartEffectFinish = true;
                if(m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) == 2)
                {
                    m_guiData.m_IconSwipe.gameObject.SetActive(true);
                }
                // Returning here means the preview starts on the next frame.
                return;
            }

            // Chooses the preview sound. A downloaded piece plays its own sound. A random event
            // with nothing drawn plays fixed background music, and a drawn piece plays its own
            // sound. Anything else stops playback.
            if(isStartEffectFinish)
            {
                SelectorMusicalData smd = m_musicalData[m_currentMusicalType].getData(
                                                                                      m_musicalData[m_currentMusicalType].m_currentDataIndex, 
                                                                                      MusicalData.Rank.NO);
                // The preview only plays in POLLING, and only for pieces that need no download.
                if(m_step == STEP.POLLING && smd != null && !smd.m_isNeedDownload &&
                   (m_currentMusicalType != MusicalData.Type.EVENT || !EventDataAccessor.Score.IsOpenRandomEvent()))
                {
                    m_selSoundController.RequestSound(smd.UnionData.GetSoundPrefix(), smd.UnionData.GetNotePrefix(), 
					                                  SelRhythmSoundContoroller.SOUND_TYPE.MUSICAL);
                }
                else if(m_currentMusicalType == MusicalData.Type.EVENT && EventDataAccessor.Score.IsOpenRandomEvent())
                {
                    // A draw id of 0 means no piece has been drawn yet.
                    if(EventDataAccessor.Score.GetRandomMusicalMstId() == 0)
                    {
                        m_selSoundController.RequestSound("bgm_dressroom01", "bgm_dressroom01", SelRhythmSoundContoroller.SOUND_TYPE.BGM);
                    }
                    else
                    {
                        m_selSoundController.RequestSound(smd.UnionData.GetSoundPrefix(), smd.UnionData.GetNotePrefix(),
					                                      SelRhythmSoundContoroller.SOUND_TYPE.MUSICAL);
                    }
                }
                else
                {
                    // Covers pieces that still need a download, empty slots and steps other than
                    // POLLING.
                    m_selSoundController.StopSound();
                }
            }
        }
        
        /// <summary>
        /// ドラム内の曲のバーを更新する
        /// </summary>
        void UpdateAllBar()
        {
            // Fills the five lower bars with the centre piece and the next four, and the five
            // upper bars with the centre piece and the previous four. It then places the cursor
            // buttons and redraws the centre bar.
            int drumNum = 5;
            // The NEW badge reads FULL for EVENT and PART_A otherwise, matching the "new" rule in
            // SetupMusicalInternal.
            int segment = (m_currentMusicalType == MusicalData.Type.EVENT) ? (int)MusicalData.Segment.FULL : (int)MusicalData.Segment.PART_A;

            // The lower bars cover the centre index and the next four.
            for(int i = 0; i < drumNum; ++i)
            {
                // From 7 groups up, indices wrap: with 8 groups and centre 6, the lower bars show
                // 6, 7, 0, 1, 2. Below 7, indices past the end give null from getData and their
                // bar is hidden.
                int tmpEnableIndex = m_musicalData[m_currentMusicalType].m_currentDataIndex + i;
                
                //最大値以上は０番目になる
                if(m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) >= EnableWrapNum)
                {
                    // The modulo applies only in wrapping mode.
                    tmpEnableIndex = tmpEnableIndex % m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO);
                }
                // Rank.NO here means the current rank.
                SelectorMusicalData bottomMusicalData = m_musicalData[m_currentMusicalType].getData(tmpEnableIndex, MusicalData.Rank.NO);
                //配置位置を下から上へ更新
                int index = (m_guiData.m_ContainerBTopIndex + i) % drumNum;

                //ドラム内演目表示 上
                if(m_currentMusicalType == MusicalData.Type.EVENT && EventDataAccessor.Score.IsOpenRandomEvent())
                {
                    // A random event hides the neighbouring titles.
                    m_guiData.m_ContainerB[index].gameObject.SetActive(false);
                }
                else if(bottomMusicalData != null)
                {
                    m_guiData.m_LabelSubBarTitleB[index].text = bottomMusicalData.UnionData.mm_title;
                    m_guiData.m_SpriteSubBarOptionB[index].gameObject.SetActive(bottomMusicalData.m_mgdBySegment[segment].isDispNew);
                    m_guiData.m_ContainerB[index].gameObject.SetActive(true);
                }
                else if(tmpEnableIndex >= 0 && tmpEnableIndex < m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO))
                {
                    // A null slot inside the group count means the group has no data at this rank,
                    // so the EASY title is shown without a badge, or "？？？？" if EASY is empty too.
                    bottomMusicalData = m_musicalData[m_currentMusicalType].getData(tmpEnableIndex, MusicalData.Rank.EASY);

                    m_guiData.m_LabelSubBarTitleB[index].text = bottomMusicalData != null ?
                        bottomMusicalData.UnionData.mm_title : "？？？？";
                    m_guiData.m_SpriteSubBarOptionB[index].gameObject.SetActive(false);
                    m_guiData.m_ContainerB[index].gameObject.SetActive(true);
                }
                else
                {
                    // Indices past the list end hide their bar.
                    m_guiData.m_ContainerB[index].gameObject.SetActive(false);
                }
            }
            
            // The upper bars cover the centre index and the previous four.
            for(int i = 0; i < drumNum; ++i)
            {
                // Counting down from the centre index.
                int tmpEnableIndex = m_musicalData[m_currentMusicalType].m_currentDataIndex - i;
                // In wrapping mode a negative index counts back from the end: with 8 groups,
                // centre 1 and step 3, -2 becomes 6.
                if(tmpEnableIndex < 0 && m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) >= EnableWrapNum)
                {
                    tmpEnableIndex = (m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) + tmpEnableIndex);
                }
                // Non-wrapping lists leave negative indices in place, so getData returns null and
                // the bar is hidden.
                SelectorMusicalData topMusicalData = m_musicalData[m_currentMusicalType].getData(tmpEnableIndex, MusicalData.Rank.NO);
                
                //配置位置を下から上へ更新
                int index = (m_guiData.m_ContainerTBottomIndex + i) % drumNum;

                //ドラム内演目表示 下
                if(m_currentMusicalType == MusicalData.Type.EVENT && EventDataAccessor.Score.IsOpenRandomEvent())
                {
                    m_guiData.m_ContainerT[index].gameObject.SetActive(false);
                }
                else if(topMusicalData != null)
                {
                    // Both operands are non-negative, so the modulo result is never below 0.
                    if(index < 0)
                    {
                        index = drumNum - index;
                    }
                    
                    m_guiData.m_LabelSubBarTitleT[index].text = topMusicalData.UnionData.mm_title;
                    m_guiData.m_SpriteSubBarOptionT[index].gameObject.SetActive(topMusicalData.m_mgdBySegment[segment].isDispNew);
                    m_guiData.m_ContainerT[index].gameObject.SetActive(true);
                }
                else if(tmpEnableIndex >= 0 && tmpEnableIndex < m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO))
                {
                    // Same EASY fallback as the lower bars.
                    topMusicalData = m_musicalData[m_currentMusicalType].getData(tmpEnableIndex, MusicalData.Rank.EASY);
                    m_guiData.m_LabelSubBarTitleT[index].text = topMusicalData != null ?
                        topMusicalData.UnionData.mm_title : "？？？？";
                    m_guiData.m_SpriteSubBarOptionT[index].gameObject.SetActive(false);
                    m_guiData.m_ContainerT[index].gameObject.SetActive(true);
                }
                else
                {
                    m_guiData.m_ContainerT[index].gameObject.SetActive(false);
                }
            }
            
            // In a non-wrapping list the up cursor is moved to x -2000, out of view, at the first
            // piece, and the down cursor at the last.
            if(m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) < EnableWrapNum)
            {
                m_guiData.m_ButtonCursorU.transform.localPosition = new Vector3(m_musicalData[m_currentMusicalType].m_currentDataIndex > 0 ?
                                                                                0 : -2000, 0f, 0f);
                m_guiData.m_ButtonCursorD.transform.localPosition = new Vector3(m_musicalData[m_currentMusicalType].m_currentDataIndex < m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) - 1 ?
                                                                                0 : -2000, 0f, 0f);
            }
            else
            {
                // A wrapping list keeps both cursors in place.
                m_guiData.m_ButtonCursorU.transform.localPosition = new Vector3(0, 0f, 0f);
                m_guiData.m_ButtonCursorD.transform.localPosition = new Vector3(0, 0f, 0f);
            }
            
            //情報領域：現在のバーを更新    
            UpdateCurrentBar();
        }
        
        ///<summary>
        ///演出開始用ドラム初期化処理
        ///</summary>
        public void InitDrum(int _soundIndex, bool isRolling)
        {
            // Places the list next to _soundIndex so that POLLING rolls it in. With rolling off,
            // or one piece or none, the scroll goes straight to the target and the start effect
            // counts as finished.
            m_isStartEffect = true;
            m_isStartEffectFinish = false;
            UIScrollView sc = m_guiData.m_ContainerScrollView;
            

            // The list pitch is 640 per piece.
            float targetPos = _soundIndex * 640;
            // Rolling needs more than one piece, since it starts from a neighbour.
            if(isRolling && m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) > 1)
            {
                // The start point is one item past the target. For the last piece it is one item
                // before instead: with 4 pieces and index 3, the scroll starts at 1280 and rolls
                // to 1920.
                if(_soundIndex != (m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) - 1))
                {
                    m_startEffectType = 0;
                    targetPos += 640;
                }
                else
                {
                    m_startEffectType = 1;
                    targetPos -= 640;
                }
            }
            else
            {
                // Without rolling, the start effect counts as finished immediately.
                m_isStartEffect = false;
                m_isStartEffectFinish = true;

            }

            // The panel's clip offset is set to the negative of the position so the clipped area
            // stays on the content.
            sc.transform.localPosition = new Vector3(0f, targetPos, 0f);
            sc.transform.GetComponent<UIPanel>().clipOffset = new Vector2(0f, -targetPos);

            // The spring target starts at the same place; POLLING then moves it by 640.
            m_guiData.m_SpringPanel.target.y = targetPos;
            
            // Bars are drawn for the starting position.
            UpdateAllBar();
        }
        
        /// <summary>
        /// ジャケットの更新
        /// - ロード
        /// - アンロード
        /// </summary>
        int					m_jacketLoadStep = 0;
        /// <summary>
        /// Jacket slot at the centre, in the range 0..min(9, count)-1; UpdateDrumMenu sets it.
        /// </summary>
        int					m_currentJacketIndex = 0;
        /// <summary>
        /// Last centre slot UpdateJacketImage saw; a change means slots left the load window.
        /// </summary>
        int					m_oldCurrentJacketIndex = 0;
        
        /// <summary>
        /// Frames counted in load step 0. A round starts only when it equals 20 exactly, and the
        /// round sets it to 20, so a new round needs a reset from a centre change or ResetJacket.
        /// </summary>
        int					m_jacketLoadTimeCounter = 0;
        /// <summary>
        /// Unload started at the end of a round; step 2 polls isDone.
        /// </summary>
        AsyncOperation		m_jacketUnloadOperation;
        
        /// <summary>
        /// Slots within two of the centre are loaded.
        /// </summary>
        static readonly int	JACKET_LOAD_SCOPE = 2;
        /// <summary>
        /// The load window is 2*2+1 = 5 slots wide.
        /// </summary>
        static readonly int JACKET_LOAD_LENGTH = JACKET_LOAD_SCOPE*2+1;

        //ジャケットの読込範囲
        void UpdateJacketImage(bool loadForce)
        {
            // Runs the jacket cycle over three steps. Step 0 waits 20 frames, or none when forced,
            // then requests the jacket and label for each of the 5 window slots still on the
            // placeholder. Step 1 waits for both loaders, assigns the textures, empties the
            // loaders and unloads unused assets. Step 2 waits for that unload.
            int currentJacketIndex = m_currentJacketIndex;   
            // The slot count is the group count, capped at nine.
            int enableMusicalNum = Math.Min(MAX_DISP_DATA, m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO));
            
            //読込範囲外をダミーに差し換え
            if(currentJacketIndex != m_oldCurrentJacketIndex)
            {
                // When the centre moves, slots outside the window go back to the placeholder. With
                // 9 slots and centre 0, i runs from 5 to 8 and resets slots 3 to 6, leaving 7, 8,
                // 0, 1 and 2. With 5 slots or fewer, nothing is reset.
                for(int i = JACKET_LOAD_LENGTH; i < enableMusicalNum; ++i)
                {
                    // Adding the slot count keeps the modulo operand non-negative.
                    int index = (currentJacketIndex - JACKET_LOAD_SCOPE + i + enableMusicalNum) % enableMusicalNum;
                    // Only slots not already on the placeholder are reset, and their loading icon
                    // reappears.
                    if(m_guiData.m_TextureJacket[index].mainTexture != m_dummyJacketImage)
                    {
                        m_guiData.m_TextureJacket[index].mainTexture = m_dummyJacketImage;
                        m_guiData.m_LoadingIcon[index].SetActive(true);
                    }
                    
                    if(m_guiData.m_TextureMusicLabel[index].mainTexture != m_dummyJacketImage)
                    {
                        m_guiData.m_TextureMusicLabel[index].mainTexture = m_dummyJacketImage;
                    }
                }
                // A centre change restarts the 20-frame wait.
                m_jacketLoadTimeCounter=0;
            }
            
            switch(m_jacketLoadStep)
            {
                //ロード開始ウエイト
            case 0:
                // The counter counts frames until it reaches 20.
                m_jacketLoadTimeCounter++;

                // Forced loads skip the wait, and the counter is set to 20 either way.
                if(m_jacketLoadTimeCounter == 20 || loadForce)
                {
                    m_jacketLoadTimeCounter =  20;
                    
                    // A slot and its piece are paired by offset from the centre. With 12 groups,
                    // data index 10 in slot 1: offset 0 pairs slot 8 with piece 8, and offset 4
                    // pairs slot 3 with piece 0.
                    for(int i = 0; i < JACKET_LOAD_LENGTH; ++i)
                    {
                        
                        //絵のIndex算出
                        int imageIndex=(currentJacketIndex - JACKET_LOAD_SCOPE + i + enableMusicalNum) % enableMusicalNum;
                        //曲のIndex算出
                        int musicalIndex = (m_musicalData[m_currentMusicalType].m_currentDataIndex - JACKET_LOAD_SCOPE + i + 
                                            m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO)) % 
                            m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO);
                        
                        //ジャケットを取得
                        if(m_guiData.m_TextureJacket[imageIndex].mainTexture == m_dummyJacketImage)
                        {
                            // Only slots still on the placeholder are requested.
                            m_textureLoderWrapperByJacket.RequestLoad(m_musicalData[m_currentMusicalType].getJacketName(musicalIndex));
                        }
                        if(m_guiData.m_TextureMusicLabel[imageIndex].mainTexture == m_dummyJacketImage)
                        {
                            string labelName = m_musicalData[m_currentMusicalType].getMusicLabelName(musicalIndex);
                            // Pieces without a label name request nothing.
                            if(labelName != string.Empty)
                            {
                                m_textureLoderWrapperByMusicLabel.RequestLoad(labelName);
                            }
                        }
                    }
                    // Step 1 runs on later frames until both loaders are idle.
                    m_jacketLoadStep = 1;
                }
                
                break;
            // Step 1 waits for both loaders.
            case 1:
                // ロードし終わるまで待つ.
                if(!m_textureLoderWrapperByJacket.IsLoading && !m_textureLoderWrapperByMusicLabel.IsLoading)
                {  
                    // The slot and piece pairs are computed again from the current centre.
                    for(int i = 0; i < JACKET_LOAD_LENGTH; ++i)
                    {   
						//絵のIndex算出
                        int imageIndex=(currentJacketIndex - JACKET_LOAD_SCOPE + i + enableMusicalNum) % enableMusicalNum;
						//曲のIndex算出
                        int musicalIndex = (m_musicalData[m_currentMusicalType].m_currentDataIndex - JACKET_LOAD_SCOPE + i + 
							                    m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO)) % 
                                                    m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO);
                                                                        
                        //ジャケットを取得
						string jacketName = m_musicalData[m_currentMusicalType].getJacketName(musicalIndex);
                        // A texture that failed to load comes back null and leaves the slot on the
                        // placeholder with its loading icon.
                        Texture jacketTexture = m_textureLoderWrapperByJacket.GetTexture(jacketName);
                        // Slots already showing a real jacket keep it.
                        if(jacketTexture != null && m_guiData.m_TextureJacket[imageIndex].mainTexture == m_dummyJacketImage)
                        {
                            m_guiData.m_TextureJacket[imageIndex].mainTexture = jacketTexture;
                            m_guiData.m_LoadingIcon[imageIndex].SetActive(false);
                        }

                        //曲タイトル画像を取得
                        string musicLabelName = m_musicalData[m_currentMusicalType].getMusicLabelName(musicalIndex);
                        // An empty label name gets the placeholder and hides its label object.
                        if(musicLabelName != string.Empty)
                        {
                            Texture musiacLabelTexture = m_textureLoderWrapperByMusicLabel.GetTexture(musicLabelName);
                            if(musiacLabelTexture != null && m_guiData.m_TextureMusicLabel[imageIndex].mainTexture == m_dummyJacketImage)
                            {
                                m_guiData.m_TextureMusicLabel[imageIndex].mainTexture = musiacLabelTexture;
                                m_guiData.m_TextureMusicLabel[imageIndex].gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            m_guiData.m_TextureMusicLabel[imageIndex].mainTexture = m_dummyJacketImage;
                            m_guiData.m_TextureMusicLabel[imageIndex].gameObject.SetActive(false);
                        }
                    }
                    
                    // The loaders are emptied once the textures are on the UI.
                    m_textureLoderWrapperByJacket.UnloadAllTexture();
                    m_textureLoderWrapperByMusicLabel.UnloadAllTexture();
                    
                    // Resources.UnloadUnusedAssets runs asynchronously; step 2 waits on the
                    // returned operation.
                    m_jacketUnloadOperation = Resources.UnloadUnusedAssets();
                    // No new load round starts until the unload finishes.
                    m_jacketLoadStep = 2;
                }               
                
                break;
            // Step 2 waits for the asset unload.
            case 2:
                //アンロード完了待ち
                if(m_jacketUnloadOperation.isDone)
                {
                    //ロード開始ウエイトへ
                    m_jacketLoadStep = 0;
                }
                break;
            }
            
            // Stored for the centre-change test on the next call.
            m_oldCurrentJacketIndex = currentJacketIndex;
        }

        //currentBarの各情報表示を行う
        public void UpdateCurrentBar()
        {
            // Draws the centre piece's info panel. Part buttons appear only for non-score-event
            // pieces; score events show ticket play buttons instead. A missing piece shows coming
            // soon with dummy values.
            Color32 diffColor = CurrentRank.ToColor();
            m_guiData.m_LevelTweenColor.from = diffColor;
            
            #region UPDATE SCORE
            // Slot PartNum of the segment array is filled on demand with a synthetic entry copied
            // from the entry at index 1: title, combo rewards, play status, rank, reward flag and
            // AP, with clear rank NO.
            int tutorialNum = SelRhythmRewardController.PartNum;
            if(currentMusicalData != null && currentMusicalData.m_mgdBySegment[tutorialNum] == null)
            {
                currentMusicalData.m_mgdBySegment[tutorialNum] = new MusicalGameData();
                currentMusicalData.m_mgdBySegment[tutorialNum].mm_allComboRewardList = null;
                currentMusicalData.m_mgdBySegment[tutorialNum].mm_comboRewardList = null;
                currentMusicalData.m_mgdBySegment[tutorialNum].mm_playNumRewardList = null;
                currentMusicalData.m_mgdBySegment[tutorialNum].mm_rankRewardList = null;
                currentMusicalData.m_mgdBySegment[tutorialNum].mm_title = currentMusicalData.m_mgdBySegment[1].mm_title;
                
                // The array length follows the source list, and the loop copies
                // MAX_COMBO_REWARD_TYPE_NUM entries into it.
                currentMusicalData.m_mgdBySegment[tutorialNum].mm_tapGameRewardList = new MusicalData.RewardData[currentMusicalData.m_mgdBySegment[1].mm_allComboRewardList.Length];
                for(int i = 0; i < MusicalData.MAX_COMBO_REWARD_TYPE_NUM; ++i)
                {
                    currentMusicalData.m_mgdBySegment[tutorialNum].mm_tapGameRewardList[i] = currentMusicalData.m_mgdBySegment[1].mm_allComboRewardList[i];
                }
                
                currentMusicalData.m_mgdBySegment[tutorialNum].md_playStatus = currentMusicalData.m_mgdBySegment[1].md_playStatus;
                currentMusicalData.m_mgdBySegment[tutorialNum].md_clearRank = MusicalData.ClearType.NO;
                currentMusicalData.m_mgdBySegment[tutorialNum].mm_rank = currentMusicalData.m_mgdBySegment[1].mm_rank;
                currentMusicalData.m_mgdBySegment[tutorialNum].md_getTapGameRewardFlag = currentMusicalData.m_mgdBySegment[1].md_getTapGameRewardFlag;
                currentMusicalData.m_mgdBySegment[tutorialNum].mm_needAP = currentMusicalData.m_mgdBySegment[1].mm_needAP;
            }
            
            // Everything below reads the centre piece of the current rank.
            SelectorMusicalData smd = currentMusicalData;     
            
            //全てのボタン枠の表示をOFFする
            for(int i = 0; i < m_guiData.m_SpritePartPanel.Length; ++i)
            {
                // Every part panel, the download button, the event buttons and the labels start
                // hidden, and each branch turns on what it needs.
                m_guiData.m_SpritePartPanel[i].gameObject.SetActive(false);
            }
            
            //ダウンロードボタン表示をOFFにする
            m_guiData.m_ButtonDownLoad.gameObject.SetActive(false);
            
            m_guiData.m_ButtonEventPlay.gameObject.SetActive(false);
            m_guiData.m_ButtonEventPlay2.gameObject.SetActive(false);
            m_guiData.m_SpriteComingSoon.gameObject.SetActive(false);
            m_guiData.m_LabelTimeLimit.transform.parent.gameObject.SetActive(false);
            m_guiData.m_EventPtUp.SetActive(false);
            m_guiData.m_LimitCount.SetActive(false);
            // A non-null piece means the group has data at the current rank.
            if(smd != null)
            {
                // Title and subtitle come from the group master, not from the segment data.
                m_guiData.m_LabelCurrentTitle.text = smd.m_mstGroup.name;
                m_guiData.m_LabelCurrentSubTitle.text = smd.m_mstGroup.flavor_text;
                m_guiData.m_SpriteAttribute.spriteName = SelRhythmMusicalController.AttributeType2SprName(smd.UnionData.mm_attribute);
                m_guiData.m_SpriteAttribute.gameObject.SetActive(true);
                m_guiData.m_ButtonRewardSprite.color = Color.white;
                m_guiData.m_ButtonRewardSprite.transform.parent.GetComponent<UIButtonCustom>().enabled = true;

                // Lights level icons up to the union data's level.
                for(int i= 0; i < MusicalData.MAX_MUSICAL_LEVEL_NUM; ++i)
                {
                    SetDifficultyIcon(i, smd.UnionData.mm_level);
                }

				#region ADD_BOOST_EVENTPOINT
				// Boost timers are hidden unless the player has a boost id. A point boost wins
				// over a ticket boost, and Update counts the shown timer down.
				m_guiData.m_PtBoostTime.SetActive(false);
				m_guiData.m_TicketBoostTime.SetActive(false);
				if(UserStatus.GetInstance().playerState != null && UserStatus.GetInstance().playerState.eventPointBoostId != 0)
				{
					if(EventDataAccessor.Common.GetEventPointBoost(UserStatus.GetInstance().playerState.eventPointBoostId) != 0f)
					{
						m_guiData.m_PtBoostTime.SetActive(true);
						m_guiData.m_TicketBoostTime.SetActive(false);
					}
					else if(EventDataAccessor.Common.GetEventTicketBoost(UserStatus.GetInstance().playerState.eventPointBoostId) != 0f)
					{
						m_guiData.m_PtBoostTime.SetActive(false);
						m_guiData.m_TicketBoostTime.SetActive(true);
					}
				}
				#endregion

                #region APRATE
                // AP rate selection is offered when the group has stamina boost data.
                MusicalStaminaBoostData boostGroup = UserStatus.GetInstance().GetStaminaBoostData(smd.m_mstGroup.group_mst_id);
                //APRATEを使うかどうか
                bool isApRate = boostGroup != null;
                // Only the NORMAL and CASTING tutorial types keep the rate; every other mode
                // forces a rate of 1.
                switch(RhythmRamData.GetInstance().tutorialType)
                {
                case (int)SelMusicalManager.MODE.NORMAL:
                case (int)SelMusicalManager.MODE.CASTING:
                    
                    break;
                default:
                    isApRate = false;//TUTORIAL中なら使わない
                    break;
                }
                
                //APRATEを表示するかどうか
                m_guiData.m_ApRateRoot.SetActive(isApRate);
                // The saved default rate is used if the boost data allows it; otherwise the rate
                // falls back to 1.
                if(isApRate)
                {
                    int rate = RhythmRamData.GetInstance().rateAPDefault;
                    if(!boostGroup.IsBoostRateON(rate))
                    {
                        rate = 1;
                    }
                    // rateAP is the multiplier every AP and ticket cost below uses.
                    RhythmRamData.GetInstance().rateAP = rate;
                    
                    if(m_guiData.m_ApRateText2 != null)
                    {
                        // For score event pieces the rate title reads as a ticket rate.
                        if(EventDataAccessor.Common.isEventEnable &&
                            EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE && smd.UnionData.mm_type == MusicalData.Type.EVENT)
                        {
                            m_guiData.m_ApRateText2.text = RhythmRamData.GetInstance().GetRateEventTicketTitleText;
                        }
                        else
                        {
                            m_guiData.m_ApRateText2.text = RhythmRamData.GetInstance().GetRateAPTitleText;
                        }
                    }
                    
                    if(m_guiData.m_ApRateText != null)
                    {
                        m_guiData.m_ApRateText.text = RhythmRamData.GetInstance().GetRateAPText;
                    }
                }
                else
                {
                    // Without rate selection the multiplier is 1.
                    RhythmRamData.GetInstance().rateAP = 1;
                }
                // OnPartSelected and the mini tutorial read this to block easy play at a raised
                // rate.
                m_isApRateSelect = isApRate;
                #endregion
                #region SCORE_EVENT_PLAYBUTTON
                //必要APを取得
                int maxParts = 5;
                // Becomes true when the daily limit is used up, which shows the extra option
                // badge.
                bool isAP = false;
                // Score event pieces use ticket play buttons instead of part panels. The ticket
                // cost is rate times the piece's AP cost: rate 2 and a cost of 15 give 30.
                if(m_currentMusicalType == MusicalData.Type.EVENT &&
                   EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE)
                {
                    m_guiData.m_ButtonEventPlay.gameObject.SetActive(true);
                    m_guiData.m_ButtonEventPlay2.gameObject.SetActive(true);
                    m_guiData.m_ButtonEventPlayOption.gameObject.SetActive(false);
                    m_guiData.m_ButtonEventPlayOption2.gameObject.SetActive(false);
                    int needTicket =  RhythmRamData.GetInstance().rateAP * smd.UnionData.mm_needAP;
                    m_guiData.m_LabelEventPlayTicket.text = needTicket.ToString();
                    m_guiData.m_LabelEventPlayTicket2.text = needTicket.ToString();

                    // A positive limit shows the remaining plays; at zero or less the option
                    // badges appear.
                    if(smd.UnionData.mm_playLimitNum > 0)
                    {
                        m_guiData.m_LimitCount.SetActive(true);
                        
                        m_guiData.m_LimitCountLabel.text = string.Format("[000000]難易度共通 本日残り[ec5592]{0:d}[000000]回", smd.UnionData.md_playRemainingNum);
                        if(smd.UnionData.md_playRemainingNum <= 0)
                        {
                            m_guiData.m_ButtonEventPlayOption.gameObject.SetActive(true);
                            m_guiData.m_ButtonEventPlayOption2.gameObject.SetActive(true);
                            isAP = true;
                        }
                    }
                        
                    // The secondary option badge appears for MASTER, for an exhausted limit or for
                    // a raised rate, the same conditions that block easy play.
                    if(CurrentRank == MusicalData.Rank.MASTER || isAP || RhythmRamData.GetInstance().rateAP > 1)
                    {
                        m_guiData.m_ButtonEventPlayOption2.gameObject.SetActive(true);
                    }

                    #region SCORE_EVENT_POINT_RANDOM

                    // Before a draw, the random event hides the title, attribute, reward button
                    // and levels behind placeholders.
                    if(EventDataAccessor.Score.IsOpenRandomEvent() && EventDataAccessor.Score.GetRandomMusicalMstId() == 0)
                    {
                        m_guiData.m_SpriteAttribute.gameObject.SetActive(false);
                        
                        m_guiData.m_LabelCurrentTitle.text = "？？？？";
                        m_guiData.m_LabelCurrentSubTitle.text = "？？？？？？？？";
                        m_guiData.m_ButtonRewardSprite.color = Color.gray;
                        m_guiData.m_ButtonRewardSprite.transform.parent.GetComponent<UIButtonCustom>().enabled = false;
                        for(int i= 0; i < m_guiData.m_SpriteLevelIcon.Length; ++i)
                        {
                            m_guiData.m_SpriteLevelIcon[i].transform.GetSafeComponent<SelRhythmLevelIcon>().SetState(SelRhythmLevelIcon.State.Off,CurrentRank);
                        }
                    }
                    #endregion
                }
                #endregion
                #region UPDATE_COLLECTION
                else
                {
                    // Other types show all part panels, with one state per part.
                    for(int i = 0; i < m_guiData.m_SpritePartPanel.Length; ++i)
                    {
                        m_guiData.m_SpritePartPanel[i].gameObject.SetActive(true);
                    }
                    
                    //スコアを更新
                    for(int i=0; i < maxParts; ++i)
                    {
                        // Parts are read through PartIndex2Segment, so the five parts are PART_A,
                        // PART_B, PART_C, FULL and TAPGAME.
                        MusicalGameData mgd = smd.m_mgdBySegment[(int)PartIndex2Segment[i]];
                        // A locked part, or one still queued for the unlock effect, keeps its
                        // cover until MusicalSegmentOpenEffect removes it.
                        if(mgd.md_playStatus == MusicalData.PlayStatus.LOCK
                           || RhythmRamData.GetInstance().openMusicalDataList.Find(item => item.mm_mstID == mgd.mm_mstID) != null)
                        {
                            m_guiData.m_SpritePartOption[i,0].gameObject.SetActive(true);
                            m_guiData.m_SpritePartOption[i,1].gameObject.SetActive(false);
                            m_guiData.m_SpritePartOption[i,2].gameObject.SetActive(false);
                            m_guiData.m_SpritePartOption[i,3].gameObject.SetActive(false);
                            m_guiData.m_SpriteRank[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            // A new part shows only its NEW badge.
                            if(mgd.isDispNew)
                            {
                                m_guiData.m_SpritePartOption[i,0].gameObject.SetActive(false);
                                m_guiData.m_SpritePartOption[i,1].gameObject.SetActive(false);
                                m_guiData.m_SpriteRank[i].gameObject.SetActive(false);
                                m_guiData.m_SpritePartOption[i,2].gameObject.SetActive(true);
                                m_guiData.m_SpritePartOption[i,3].gameObject.SetActive(false);
                            }
                            else
                            {
                                //演目討伐印表示と討伐ランク
                                m_guiData.m_SpritePartOption[i,0].gameObject.SetActive(false);
                                m_guiData.m_SpritePartOption[i,2].gameObject.SetActive(false);
                                m_guiData.m_SpritePartOption[i,3].gameObject.SetActive(false);
                                m_guiData.m_SpriteRank[i].gameObject.SetActive(true);
                                // A played part shows its clear rank and, for full or perfect
                                // combo, the combo badge.
                                m_guiData.m_SpriteRank[i].spriteName = ClearRankType2SprName(mgd.md_clearRank);
                                //討伐印
                                m_guiData.m_SpritePartOption[i,1].gameObject.SetActive(true);
                                if(mgd.md_comboStatus == MusicalData.ComboStatus.ACHIEVED_FULL)
                                {
                                    m_guiData.m_SpritePartOption[i,1].spriteName = "cmn_fcombo_icon";
                                }
                                else if(mgd.md_comboStatus == MusicalData.ComboStatus.ACHIEVED_PERFECT)
                                {
                                    m_guiData.m_SpritePartOption[i,1].spriteName = "cmn_pcombo_icon";
                                }
                                else
                                {
                                    m_guiData.m_SpritePartOption[i,1].gameObject.SetActive(false);
                                }
                                
                            }
                        }
                        // The daily limit is shown from the FULL part, and an exhausted limit
                        // marks that part's option badge.
                        if(mgd.mm_segment == MusicalData.Segment.FULL)
                        {
                            //limit Countの表示.
                            if(mgd.mm_playLimitNum > 0)
                            {
                                m_guiData.m_LimitCount.SetActive(true);
                                m_guiData.m_LimitCountLabel.text = string.Format("[000000]難易度共通 本日残り[ec5592]{0:d}[000000]回", mgd.md_playRemainingNum);
                                if(mgd.md_playRemainingNum <= 0)
                                {
                                    m_guiData.m_SpritePartOption[i, 3].gameObject.SetActive(true);
                                    isAP = true;
                                }
                            }
                        }
                        
                        //必要AP表示
                        int needAP = 0;
                        //タップゲーム公演のための処理
                        if(i == 4)
                        {
                            // The tap game part (index 4) shows its option badge under the same
                            // conditions as the score event buttons and never shows a clear rank.
                            if(CurrentRank == MusicalData.Rank.MASTER || isAP || RhythmRamData.GetInstance().rateAP > 1)
                            {
                                m_guiData.m_SpritePartOption[i,3].gameObject.SetActive(true);
                            }
                            m_guiData.m_SpriteRank[i].gameObject.SetActive(false);
                            // Tap game master id 1 supplies the AP multiplier.
                            MasterData.TapGameMst tapGameMst = MasterStatus.GetInstance().GetTapGame(1);
                            if(tapGameMst != null)
                            {
                                // The multiplier is a percentage: ap_magni 50 turns a cost of 20
                                // into ceil(20*0.5) = 10, which rate 2 doubles to 20. Without the
                                // master, the cost shown is 0.
                                double magni =Convert.ToDouble(tapGameMst.ap_magni / 100.0);
                                needAP = (int)Math.Ceiling(mgd.mm_needAP * magni );
                                needAP *= RhythmRamData.GetInstance().rateAP;
                            }
                            
                        }
                        else
                        {
                            // Other parts cost rate times the segment's AP.
                            needAP = RhythmRamData.GetInstance().rateAP * mgd.mm_needAP;
                        }
                        // Each part shows its own AP cost.
                        m_guiData.m_LabelAP[i].text = "AP:" + needAP;
                        
                        // The tap game part never shows a NEW badge.
                        m_guiData.m_SpritePartOption[maxParts - 1,2].gameObject.SetActive(false);
                    }
                    
                    // The point-up badge appears when the event is enabled and this piece's drama
                    // bonus ratio is above 1.
                    m_guiData.m_EventPtUp.SetActive(EventDataAccessor.Common.isEventEnable &&
                        EventDataAccessor.Drama.MusicalMstId2BonusRatio(smd.UnionData) > 1f);
                }
                #endregion
                
                #region DEFAULT
                //ここからは共通処理
                //難易度を表示
                MusicalGameUtill.SetupUILabelByRank(m_guiData.m_LabelDifficultyRank, CurrentRank);
                
                // The play count comes from the entry at index 1.
                m_guiData.m_LabelPlayNum.text = smd.m_mgdBySegment[1].md_totalClearNum + "回";
                //色替え処理
                m_guiData.m_SpriteDirricultyPanel.color = CurrentRank.ToColor();
                
                string timeLabel = string.Empty;
                // A non-empty label means the piece has a time window, which is shown under the
                // title.
                MusicalGameUtill.IsEnableByTime(smd.UnionMstData, ref timeLabel);
                if(timeLabel != string.Empty)
                {
                    m_guiData.m_LabelTimeLimit.text = timeLabel;
                    m_guiData.m_LabelTimeLimit.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    m_guiData.m_LabelTimeLimit.transform.parent.gameObject.SetActive(false);
                }
                #endregion
            }
            else
            {
                // The current rank has no data for this group. Title and attribute come from the
                // EASY entry when present, otherwise from placeholders.
                smd = m_musicalData[m_currentMusicalType].getData(m_musicalData[m_currentMusicalType].m_currentDataIndex, MusicalData.Rank.EASY);
                m_guiData.m_LabelCurrentTitle.text = smd != null ? smd.UnionData.mm_title : "？？？？";
                
                m_guiData.m_SpriteDirricultyPanel.color = CurrentRank.ToColor();
                
                // Overwrites the title just set with the group name.
                m_guiData.m_LabelCurrentTitle.text = smd != null ? smd.m_mstGroup.name : "？？？？";
                m_guiData.m_LabelCurrentSubTitle.text = smd != null ? smd.m_mstGroup.flavor_text : "？？？？？？？？";
                if(smd != null)
                {
                    m_guiData.m_SpriteAttribute.spriteName = SelRhythmMusicalController.AttributeType2SprName(smd.UnionData.mm_attribute);
                }
                
                //難易度を表示
                MusicalGameUtill.SetupUILabelByRank(m_guiData.m_LabelDifficultyRank, CurrentRank);
                // All level icons are switched off.
                for(int i= 0; i < m_guiData.m_SpriteLevelIcon.Length; ++i)
                {
                    m_guiData.m_SpriteLevelIcon[i].transform.GetSafeComponent<SelRhythmLevelIcon>().SetState(SelRhythmLevelIcon.State.Off,CurrentRank);
                }
                
                //未配信表示
                if(smd	 != null)
                {
                    // Coming soon appears only when the group exists at EASY.
                    m_guiData.m_SpriteComingSoon.gameObject.SetActive(true);
                }
                
                //ダミーデータを使う
                m_guiData.m_ButtonRewardSprite.color = Color.gray;
                // All five parts show only the cover.
                for(int i = 0,max = 5; i < max; ++i)
                {
                    //全てのボタン枠の表示をOnにする
                    m_guiData.m_SpritePartOption[i,0].gameObject.SetActive(true);
                    m_guiData.m_SpritePartOption[i,1].gameObject.SetActive(false);
                    m_guiData.m_SpritePartOption[i,2].gameObject.SetActive(false);
                    m_guiData.m_SpriteRank[i].gameObject.SetActive(false);
                }
            }
            #endregion
        }
        
        /// <summary>
        /// ダウンロードボタンの処理
        /// </summary>
        public void OnClickDownloadButton()
        {
            // NEGATIVE reports index 0 and POSITIVE reports index 1.
            List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
            buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
            buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
            // OnClickDownloadDialog handles the answer.
            m_cmnDialog.Open("楽曲データのダウンロード", "楽曲データをダウンロードします。\nよろしいですか？",
                             buttonTypes, false, OnClickDownloadDialog,null, new Vector2(680, 300));
        }

        /// <summary>
        /// On OK, a piece that still needs a download stores its master id and goes to the download
        /// screen. Otherwise a retry notice opens with this same callback, and its single OK button
        /// reports 0, which does nothing.
        /// </summary>
        private void OnClickDownloadDialog(int idx)
        {
            if(idx == 1) {
                if(currentMusicalData.m_isNeedDownload)
                {
                    //ダウンロード画面へ
                    RhythmRamData.GetInstance().playMusicalId = currentMusicalData.UnionData.mm_mstID;
                    // Hands control to the manager's download step.
                    this.selMusicalManager.GoToDonwLoad();
                }
                
                else
                {
                    // The retry notice has a single OK button.
                    List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                    buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
                    m_cmnDialog.Open("楽曲データのダウンロード", "ダウンロードできませんでした。\nもう一度ダウンロードボタンを押してください。",
                                     buttonTypes, false, OnClickDownloadDialog, null, new Vector2(680, 300));
                }
            }
        }
        
        
        /// <summary>
        /// Maps the name of the pressed or hovered object to a part index, or -1 for unknown names,
        /// which callers ignore.
        /// </summary>
        int ButtonName2PartIndex(string name)
        {
            int val = -1;
            switch(name)
            {
            case "SpritePartPanel0":
                val = 0;
                break;
            case "SpritePartPanel1":
                val = 1;
                break;
            case "SpritePartPanel2":
                val = 2;
                break;
            case "SpritePartPanel3":
                val = 3;
                break;
            // The third event play button maps to part 3, the same index as the FULL panel.
            case "ButtonEventPlay3":
                val = 3;
                break;
            // 5 and 6 stand for the reward detail and ranking buttons, which have no entry in
            // PartIndex2Segment.
            case "ButtonReward_5":
                val = 5;
                break;
            case "ButtonRanking":
                val = 6;
                break;
            default:
                break;
            }

            return val;
        }

        /// <summary>
        /// Preloads reward textures for every piece, then opens the reward window for the given
        /// part without ranking.
        /// </summary>
        IEnumerator LoadRewardData(SelectorMusicalData _smdata, int _part, bool _eventFlag)
        {
            // The named request flag is set during the preload, and the flag is cleared when
            // loading ends.
            RequestManager.GetInstance().setRequest("LoadRankingData", true);
            //楽曲報酬画像を先読み
            foreach(MusicalGameData mgd in UserStatus.GetInstance().musicalGameDataList)
            {
                // The rank and all-combo reward lists are iterated without a null check;
                // play-count rewards are checked.
                foreach(MusicalData.RewardData reward in mgd.mm_rankRewardList)
                {
                    m_textureLoderWrapper.RequestLoad(reward.GetTextureName());
                }
                foreach(MusicalData.RewardData reward in mgd.mm_allComboRewardList)
                {
                    m_textureLoderWrapper.RequestLoad(reward.GetTextureName());
                }
                if(mgd.mm_playNumRewardList != null)
                {
                    foreach(MusicalData.RewardData reward in mgd.mm_playNumRewardList)
                    {
                        m_textureLoderWrapper.RequestLoad(reward.GetTextureName());
                    }
                }
                // Avatar rewards load their icons by the "icon_" prefix plus the asset name;
                // missing avatar masters are skipped.
                foreach(var reward in mgd.GetUnlockAvatarList())
                {
                    MasterData.TheatreAvatarMst _interior = MasterStatus.GetInstance().GetTheatreAvatarMst(reward.theaterAvatarMstID);
                    if(_interior == null)
					{
                        continue;
                    }
                    m_textureLoderWrapper.RequestLoad("icon_" + _interior.unityasset);
                }
            }
            // Waits one frame at a time until the shared loader is idle.
            while(m_textureLoderWrapper.IsLoading)
            {
                yield return null;
            }
            RequestManager.GetInstance().setRequest("LoadRankingData", false);
            // The reward prefab is created once per screen and reused; OnDestroy destroys it.
            if(m_selRhythmReward == null)
            {
                m_selRhythmRewardGameObject = (GameObject)Instantiate(Resources.Load("Prefab/SelRhythm/SelRhythmReward"));
                m_selRhythmReward = m_selRhythmRewardGameObject.GetComponent<SelRhythmRewardController>();
            }
            // The window is parented to this screen at unit scale and the origin.
            m_selRhythmReward.transform.parent = this.transform;
            m_selRhythmReward.transform.localScale = Vector3.one;
            m_selRhythmReward.transform.localPosition = new Vector3(0f, 0f, 0f);
            // The window shares this screen's loader, so it uses the preloaded textures.
            m_selRhythmReward.m_textureLoderWrapper = m_textureLoderWrapper;
            // The last argument tells the window that no ranking was loaded.
            m_selRhythmReward.OpenWindow(_smdata, _part, _eventFlag, false);
        }

        /// <summary>
        /// Requests the ranking for the FULL segment's ranking id and waits for it. It then runs
        /// the same preload as LoadRewardData and opens the window with ranking.
        /// </summary>
        IEnumerator LoadRankingData(SelectorMusicalData _smdata, int _part, bool _eventFlag)
        {
            #region RANKING_REQUEST
            // Waits for the ranking request before the textures are preloaded.
            RequestManager.GetInstance().RequestMusicalRankingList(_smdata.m_mgdBySegment[(int)MusicalData.Segment.FULL].md_ranking_manager_id, true, true, true);
            while(RequestManager.GetInstance().GetIsRequesting())
            {
                yield return null;
            }
            SelectorMusicalData smd = currentMusicalData;
            RequestManager.GetInstance().setRequest("LoadRankingData", true);
            //楽曲報酬画像を先読み
            foreach(MusicalGameData mgd in UserStatus.GetInstance().musicalGameDataList)
            {
                foreach(MusicalData.RewardData reward in mgd.mm_rankRewardList)
                {
                    m_textureLoderWrapper.RequestLoad(reward.GetTextureName());
                }
                foreach(MusicalData.RewardData reward in mgd.mm_allComboRewardList)
                {
                    m_textureLoderWrapper.RequestLoad(reward.GetTextureName());
                }
                if(mgd.mm_playNumRewardList != null)
                {
                    foreach(MusicalData.RewardData reward in mgd.mm_playNumRewardList)
                    {
                        m_textureLoderWrapper.RequestLoad(reward.GetTextureName());
                    }
                }
                foreach(var reward in mgd.GetUnlockAvatarList())
                {
                    MasterData.TheatreAvatarMst _interior = MasterStatus.GetInstance().GetTheatreAvatarMst(reward.theaterAvatarMstID);
                    if(_interior == null)
					{
						continue;
                    }
                    m_textureLoderWrapper.RequestLoad("icon_" + _interior.unityasset);
                }
            }
            while(m_textureLoderWrapper.IsLoading)
            {
                yield return null;
            }
            RequestManager.GetInstance().setRequest("LoadRankingData", false);
            #endregion
            #region OPEN_REWARD
            if(m_selRhythmReward == null)
            {
                m_selRhythmRewardGameObject = (GameObject)Instantiate(Resources.Load("Prefab/SelRhythm/SelRhythmReward"));
                m_selRhythmReward = m_selRhythmRewardGameObject.GetComponent<SelRhythmRewardController>();
            }
            m_selRhythmReward.transform.parent = this.transform;
            m_selRhythmReward.transform.localScale = Vector3.one;
            m_selRhythmReward.transform.localPosition = new Vector3(0f, 0f, 0f);
            m_selRhythmReward.m_textureLoderWrapper = m_textureLoderWrapper;
            // True shows the ranking data that was just requested.
            m_selRhythmReward.OpenWindow(_smdata, _part, _eventFlag, true);
            #endregion
        }
        
        /// <summary>
        /// Opens the reward window for the hovered part. FULL parts with a ranking id load rankings
        /// first; other parts open plain rewards. With no piece in the current rank, a
        /// not-yet-delivered notice appears.
        /// </summary>
        public void ButtonOpenRewardWindow()
        {
            if(UICamera.hoveredObject != null)
            {
                SelectorMusicalData smd = currentMusicalData;
                if(smd != null)
                {
                    int partIndex = ButtonName2PartIndex(UICamera.hoveredObject.name);

                    // Unknown button names are ignored.
                    if(partIndex >= 0)
                    {
                        // Only score event pieces are flagged as event pieces.
                        bool isEventMusical = m_currentMusicalType == MusicalData.Type.EVENT &&
                                                                  EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE;

                        // The detail button is treated as part 3, the FULL segment, when choosing
                        // the path.
                        int everyPartIndex = (partIndex == SelRhythmRewardController.DetailButton) ? 3 : partIndex;
                        // Ranking is loaded only when the FULL segment has a nonzero ranking id.
                        if(PartIndex2Segment[everyPartIndex] == MusicalData.Segment.FULL 
                           && smd.m_mgdBySegment[(int)MusicalData.Segment.FULL].md_ranking_manager_id != 0
                           && smd.m_mgdBySegment[(int)MusicalData.Segment.FULL] != null
                          )
                        {
                            StartCoroutine( LoadRankingData(smd, partIndex, isEventMusical) );
                        }
                        else
                        {
                            StartCoroutine( LoadRewardData(smd, partIndex, isEventMusical) );
                        }
                    }
                }
                else
                {
                    // The notice has a single OK button and no callback.
                    List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                    buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
                    m_cmnDialog.Open("未配信です", "この演目はまだ配信されていません。\n情報公開を待っててね！",
                        buttonTypes, false, null,null, new Vector2(800, 300));
                }
            }
        }

        public void ButtonOpenRankingWindow()
        {

            // Acts only for a hovered object with a valid part and an existing piece.
            if(UICamera.hoveredObject != null)
            {
                SelectorMusicalData smd = currentMusicalData;
                if(smd != null)
                {
                    int partIndex = ButtonName2PartIndex(UICamera.hoveredObject.name);

                    if(partIndex >= 0)
                    {
                        bool isEventMusical = m_currentMusicalType == MusicalData.Type.EVENT && 
                                                                  EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE;
                        // Hands the centre piece and part to the ranking controller.
                        m_selRhythmRanking.OpenWindow(smd, partIndex, isEventMusical);
                    }
                }
            }
        }

        /// <summary>
        /// Advances the AP rate to the group's next allowed value and saves it as the default, so
        /// UpdateCurrentBar keeps it. Groups without boost data go back to 1.
        /// </summary>
        public void OnNextApRateChange()
        {
            SelectorMusicalData smd = currentMusicalData;
            // Needs a non-null centre piece.
            MusicalStaminaBoostData boostGroup = UserStatus.GetInstance().GetStaminaBoostData(smd.m_mstGroup.group_mst_id);
            bool isApRate = boostGroup != null;
            int rate = RhythmRamData.GetInstance().rateAP;
            if(isApRate)
            {
                rate = boostGroup.GetNextRate(rate);
                // The saved default is what UpdateCurrentBar restores for later pieces.
                RhythmRamData.GetInstance().rateAPDefault = rate;
            }
            else
            {
                rate = 1;
            }
            RhythmRamData.GetInstance().rateAP = rate;
            // Redraws the costs with the new rate.
            UpdateCurrentBar();
        }
        
        public void ButtonTapGame()
        {
            // Reacts only to an actual UIButtonCustom press.
            buttonCustom = UIButtonCustom.current;
            if(buttonCustom != null)
            {
                PlayTapGame();
            }
        }



        void PlayTapGame()
        {
            // Easy play uses part 3, the FULL segment, with the tap game flag set.
            int partIndex = 3;
            SelectorMusicalData smd = currentMusicalData;
            OnPartSelected(smd, partIndex, true);
        }

        /// <summary>
        /// Callback of the boost warning dialog. The button index is ignored, and it leaves the
        /// screen to random select or casting.
        /// </summary>
        void PlayTapGame(int idx)
        {
            // EFFECT_WAIT holds the screen until OnEnable on return.
            m_step = STEP.EFFECT_WAIT;
            if(EventDataAccessor.Score.IsOpenRandomEvent())
            {
                selMusicalManager.GoToRandomMusicalSelect();
            }
            else
            {
                selMusicalManager.GoToCasting(isTapGame);
            }
        }

        public void ButtonDecideMusical()
        {
            if(UIButtonCustom.current != null)
            {
                // The part comes from the name of the pressed button.
                int partIndex = ButtonName2PartIndex(UIButtonCustom.current.transform.name);
                SelectorMusicalData smd = currentMusicalData;
                ButtonDecideMusicalInSMdata(smd, partIndex, false);
            }
        }
        #region TAPGAMEMST変更
        /// <summary>
        /// Normal part buttons and recovery retries both go through OnPartSelected.
        /// </summary>
        void ButtonDecideMusicalInSMdata(SelectorMusicalData smdata, int partIndex, bool isTapGame)
        {
            OnPartSelected(smdata, partIndex, isTapGame);
        }
        
        /// <summary>
        /// 演目パート選択時の処理
        /// </summary>
        void OnPartSelected(SelectorMusicalData smdata, int partIndex, bool _isTapGame)
        {
            // Any earlier parked choice is dropped; only the AP shortage path parks a new one.
            cachePartIndex = -1;
            cacheSMData = null;
            // Sets the static easy-play flag used by GoToPlay and the retries.
            isTapGame = _isTapGame;
            
            // A piece without local data only offers the download dialog.
            if(smdata.m_isNeedDownload)
            {
                //ダウンロードを促す
                OnClickDownloadButton();
            }
            else
            {
                // A part index of -1 or a missing piece does nothing.
                if(smdata != null && partIndex >= 0)
                {
                    string errorLabel = string.Empty;
                    // Entry and master for the chosen part's segment.
                    MusicalGameData mgd = smdata.m_mgdBySegment[(int)PartIndex2Segment[partIndex]];
                    MasterData.PerformMst masterData = smdata.m_mstBySegment[(int)PartIndex2Segment[partIndex]];
                    //decide music setting
                    m_decideMusicalData = mgd;
                    
                    //#AP計算
                    int needAP = 0;
                    // Easy play cost is ceil(rate * AP * ap_magni / 100); tap game master 1 must
                    // exist here.
                    if(isTapGame)
                    {
                        MasterData.TapGameMst tapGameMst = MasterStatus.GetInstance().GetTapGame(1);
                        double magni = Convert.ToDouble(tapGameMst.ap_magni / 100.0);
						needAP = (int)Math.Ceiling(RhythmRamData.GetInstance().rateAP * mgd.mm_needAP * magni);
                    }
                    else
                    {
                        // Normal cost is rate times AP.
                        needAP = RhythmRamData.GetInstance().rateAP * mgd.mm_needAP;
                    }
                    
                    // The checks run in this order and the first match shows its dialog: locked,
                    // MASTER easy play, outside the time window, easy play at a raised rate, too
                    // few tickets, cost above both current and maximum AP, daily limit reached.
                    if(mgd.md_playStatus == MusicalData.PlayStatus.LOCK)
                    {
                        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                        buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
                        m_cmnDialog.Open("開放条件", Utility.ColorDefaultTextStr + mgd.mm_unlockText,
                                         buttonTypes, false, null, Color.white, new Vector2(800, 300));
                    }
                    else if(isTapGame && CurrentRank == MusicalData.Rank.MASTER)
                    {
                        // Easy play is refused at MASTER.
                        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                        buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
                        m_cmnDialog.Open("プレイできません", "簡単プレイでは難易度：MASTERのプレイはできません",
                                         buttonTypes, false,null, null, new Vector2(680, 300));
                    }
                    else if(!MusicalGameUtill.IsEnableByTime(masterData, ref errorLabel))
                    {
                        // The master's time window is checked; errorLabel receives a message that
                        // is not shown.
                        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                        buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
                        m_cmnDialog.Open("プレイ期間外です", "この演目は期間外のため\nプレイできません。",
                                         buttonTypes, false, null, null, new Vector2(680, 300));
                    }
                    
                    #region NOT_USE_PLAY_CONDITION
                    else if(isTapGame && m_isApRateSelect && RhythmRamData.GetInstance().rateAP > 1)
                    {
                        // The raised-rate block applies only when rate selection is active and the
                        // rate is above 1; the wording depends on whether tickets or AP are spent.
                        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                        buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
                        if(m_currentMusicalType == MusicalData.Type.EVENT && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE)
                        {
                            m_cmnDialog.Open("プレイできません", "チケット消費倍率を変更した状態では\n簡単プレイを開始できません",
                                         buttonTypes, false, null);
                        }
                        else
                        {
                            m_cmnDialog.Open("プレイできません", "AP消費倍率を変更した状態では\n簡単プレイを開始できません",
                                         buttonTypes, false, null);
                        }
                        
                    }
                    #endregion
                    else if(m_currentMusicalType == MusicalData.Type.EVENT && EventDataAccessor.Common.configType == 
                            EventDataAccessor.ConfigType.SCORE && needAP > EventDataAccessor.Score.UserTicketNum)
                    {
                        // Score events compare the cost with the user's tickets.
                        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                        buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
                        m_cmnDialog.Open("注意", "プレイするために必要なチケット数が足りません。\n\n通常演目や特別演目をプレイすると\nチケットを入手できます",
                                         buttonTypes, false, null);
                    }
                    else if(UserStatus.GetInstance().playerState != null && needAP > UserStatus.GetInstance().playerState.localSp 
                            && needAP > UserStatus.GetInstance().playerState.SpMax && m_currentMusicalType != MusicalData.Type.EVENT)
                    {
                        // A cost above both current and maximum AP cannot be recovered, so only a
                        // notice is shown; EVENT pieces skip this check.
                        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                        buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
                        m_cmnDialog.Open("最大ＡＰが不足しています", Utility.ColorDefaultTextStr + "この演目をプレイするには\n" +
										 "ＡＰが " + needAP + " 必要です", buttonTypes, false, null, Color.white, new Vector2(670, 300));
                    }
                    //max回数をこえている場合
                    else if(mgd.mm_playLimitNum > 0 && mgd.md_playRemainingNum <= 0)
                    {
                        // Reached when the daily limit is set and used up.
                        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                        buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
                        m_cmnDialog.Open("プレイできません", "回数が上限に達したため\n本日はこれ以上プレイできません",
                                         buttonTypes, false, null, null, new Vector2(680, 300));
                    }
                    else
                    {
                        //AP不足の判定＆AP回復選択ダイアログ
                        if(m_tutorialMode != 2 && UserStatus.GetInstance().playerState != null && needAP>UserStatus.GetInstance().playerState.localSp)
                        {
                            // AP shortage outside the difficulty tutorial, and not for score
                            // events, opens recovery. With no heal items it goes straight to the
                            // jewel dialog; otherwise the user chooses jewels or items.
                            if(m_currentMusicalType != MusicalData.Type.EVENT || EventDataAccessor.Common.configType != EventDataAccessor.ConfigType.SCORE)
                            {
                                if(UserStatus.GetInstance().GetItemStockNumByType(ItemData.TYPE.HEAL) == 0)
                                {
                                    OpenStaminaRecoveryWindowByStone();
                                }
                                else
                                {
                                    // PURCHASE reports 0 and MOVE_SCENE reports 1 to
                                    // StaminaRecoveryCallBack; -1 comes from closing.
                                    List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                                    buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "夢石で回復する"));
                                    buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "AP回復薬で回復する"));
                                    m_cmnDialog2.Open("ＡＰが不足しています", Utility.ColorDefaultTextStr + "APを回復する方法を選んでください\n\n\n\n",
                                                      buttonTypes, true, StaminaRecoveryCallBack, Color.white);
                                }                                
                                
                                // The choice is parked so a successful recovery can run it again
                                // through ButtonDecideMusicalInSMdata.
                                cachePartIndex = partIndex;
                                cacheSMData = smdata;
                                // INFO_BY_STAMINA holds the screen and lets Update show the result
                                // after a jewel heal.
                                m_step = STEP.INFO_BY_STAMINA;
                                
                                return;
                            }
                        }
					
                        // The first easy play shows the tap game mini tutorial, which calls
                        // GoToPlay when closed.
                        if(isTapGame && !this.selMusicalManager.m_miniTutorialCtrl.isOpenedOnce(MiniTutorialCtrl.TYPE.TAP_GAME))
                        {
                            this.selMusicalManager.m_miniTutorialCtrl.Open(MiniTutorialCtrl.TYPE.TAP_GAME, true, GoToPlay);
                        }
                        else
                        {
                            if(isTapGame)
                            {
                                // Easy play during a boost shows a warning first; its OK continues
                                // through PlayTapGame(int).
                                if(m_guiData.m_PtBoostTime.activeSelf || m_guiData.m_TicketBoostTime.activeSelf)
                                {
                                    List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                                    buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
                                    m_cmnDialog.Open("注意!!", "簡単プレイでは\nブーストタイムの効果はありません", buttonTypes, false, PlayTapGame, null, new Vector2(680, 300));
                                    return;
                                }
                            }
                            // All checks passed.
                            GoToPlay();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Leaves for the next screen with the step at EFFECT_WAIT. Easy play and score events go
        /// to random select while a random event is open, otherwise to casting; everything else
        /// goes to friend selection.
        /// </summary>
        private void GoToPlay()
        {
            m_step = STEP.EFFECT_WAIT;
            // Easy play and score events both take the casting route.
            if(isTapGame || (m_currentMusicalType == MusicalData.Type.EVENT && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE))
            {
                if(EventDataAccessor.Score.IsOpenRandomEvent())
                {
                    this.selMusicalManager.GoToRandomMusicalSelect();
                }
                else
                {
                    this.selMusicalManager.GoToCasting(isTapGame);
                }
            }
            else
            {
                // Other plays go to friend selection.
                this.selMusicalManager.GoToFriend();
            }
        }

#endregion

        /// <summary>
        /// -1 is a close and returns to polling; 1 opens the heal item dialog; any other index goes
        /// to the jewel dialog.
        /// </summary>
        public void StaminaRecoveryCallBack(int idx)
        {
            if(idx == -1)
            {
                m_step = STEP.POLLING;
            }
            else if(idx == 1)
            {
                // ItemUseCallBack receives the result.
                m_itemUseDialog.Open("ＡＰの回復", "[FB60AA]ＡＰ回復薬[343434]を使用しますか？", "ＡＰを回復しました！",
                                     ItemData.TYPE.HEAL, ItemUseCallBack);
            }
            else
            {
                // Index 0, the jewel button, goes to the jewel dialog.
                OpenStaminaRecoveryWindowByStone();
            }
        }

        /// <summary>
        /// Offers a full AP refill for m_apRecoveryJewelNum jewels when the player has enough, and
        /// otherwise offers a jewel purchase.
        /// </summary>
        void OpenStaminaRecoveryWindowByStone()
        {
            if(UserStatus.GetInstance().playerState.jewel >= m_apRecoveryJewelNum)
            {
                List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
                buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "使う"));

                // 夢石で回復.
                m_cmnDialog.Open("ＡＰが不足しています", Utility.ColorDefaultTextStr + "夢石を" + Utility.ColorStoneTextStr + m_apRecoveryJewelNum + "個" + Utility.ColorDefaultTextStr + " 使うと\n" +
                                 "ＡＰを全回復することができます。\n\n" + "所持夢石：" + Utility.ColorStoneTextStr + UserStatus.GetInstance().playerState.jewel + "個",
					buttonTypes, false, StoneUseCallBack, Color.white);
            }
            else
            {
                // Not enough jewels: the dialog offers the shop instead.
                List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonTypes = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
                buttonTypes.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "購入する"));
                
                // 夢石が足りない時.
                m_cmnDialog.Open("ＡＰが不足しています", Utility.ColorDefaultTextStr + "夢石を" + Utility.ColorStoneTextStr + m_apRecoveryJewelNum + "個" + Utility.ColorDefaultTextStr + " 使うと\n" +
                                 "ＡＰを全回復することができます。\n\n" + "夢石を購入しますか？\n\n" + "所持夢石：" + Utility.ColorStoneTextStr + UserStatus.GetInstance().playerState.jewel + "個",
					buttonTypes, false, StoneBuyCallBack, Color.white);
            }
        }
        
        /// <summary>
        /// AP before the heal, shown in the result dialog.
        /// </summary>
        int m_preSp = 0;
        /// <summary>
        /// Set when the heal request is sent; Update's INFO_BY_STAMINA clears it after the request
        /// finishes and shows the result.
        /// </summary>
        bool isRequestHealStamina = false;
        /// <summary>
        /// The second button, index 1, confirms the jewel heal. Any other answer returns to polling
        /// and drops the parked choice.
        /// </summary>
        public void StoneUseCallBack(int idx)
        {
            if(idx == 1)
            {
                // ＡＰの回復リクエストを送る
                m_preSp = UserStatus.GetInstance().playerState.localSp;
                // Requests the heal and a refresh of player basics, then lets Update wait for
                // them.
                RequestManager.GetInstance().RequestOrderHealStamina(false, true, true);
                RequestManager.GetInstance().RequestPlayerBasic(true, true, true);
                // The step stays at INFO_BY_STAMINA until Update sees the flag.
                isRequestHealStamina = true;
            }
            else
            {
                // Cancelling returns to polling.
                m_step = STEP.POLLING;
            }
        }
        
        /// <summary>
        /// Close callback of the heal result. With a parked choice it returns to polling and runs
        /// the selection again, which now sees the recovered AP.
        /// </summary>
        public void StoneUseFinishCallBack(int idx)
        {
            if(cacheSMData != null && cachePartIndex >= 0)
            {
                m_step = STEP.POLLING;
                // Runs the parked selection with the static easy-play flag.
                ButtonDecideMusicalInSMdata(cacheSMData, cachePartIndex, isTapGame);
            }
            else
            {
                m_step = STEP.POLLING;
            }
        }
        
        /// <summary>
        /// Index 1 opens the shop dialog under the common menu; both answers return to polling.
        /// </summary>
        public void StoneBuyCallBack(int idx)
        {
            if(idx == 1)
            {
                // ShopDialog must be a child of MenuCommonDisp.
                m_menuDisp.transform.FindChild("ShopDialog").gameObject.SetActive(true);
                m_step = STEP.POLLING;
            }
            else
            {
                m_step = STEP.POLLING;
            }
        }

        /// <summary>
        /// After the item dialog, a used item runs the parked selection again; otherwise the screen
        /// returns to polling.
        /// </summary>
        public void ItemUseCallBack()
        {
			// IsUse tells whether the item was actually consumed.
			if(m_itemUseDialog.IsUse)
			{
				if(cacheSMData != null && cachePartIndex >= 0)
				{
					m_step = STEP.POLLING;
					ButtonDecideMusicalInSMdata(cacheSMData, cachePartIndex, isTapGame);
				}
				else
				{
					m_step = STEP.POLLING;
				}
			}
			else
			{
				// Not using the item returns to polling.
				m_step = STEP.POLLING;
			}
        }

        /// <summary>
        /// 難易度変更ボタンの処理
        /// </summary>
        public void ButtonChangeDifficulty()
        {
            // Moves to the next rank that has entries, wrapping around; if none does, the rank
            // stays. The button is disabled until ChangeRank finishes, and the screen waits in
            // EFFECT_WAIT.
            MusicalData.Rank targetRank = m_musicalData[m_currentMusicalType].m_currentRankIndex.Next();
            
            //総公演数が0のrankならNextRankを取得する
            while(m_musicalData[m_currentMusicalType].getEnableMusicalNum(targetRank) == 0)
            {
                targetRank = targetRank.Next();
                
                // Coming back to the current rank means every other rank is empty; the error is
                // logged and the loop stops.
                if(targetRank == m_musicalData[m_currentMusicalType].m_currentRankIndex)
                {
                    Debug.LogError("演目タイプ内に演目が1曲も存在しない");
                    break;
                }
            }
            // The new rank is stored before the colour and the animation read it.
            m_musicalData[m_currentMusicalType].m_currentRankIndex = targetRank;
            
            ButtonDifficultChange();
            // Disabled until ChangeRank enables it after its tween.
            m_guiData.m_ButtonDifficulty.GetComponent<BoxCollider>().enabled = false;
            m_step = STEP.EFFECT_WAIT;
            // Stopping and starting by name replaces a rank animation that is still running.
            StopCoroutine("ChangeRank");
            StartCoroutine("ChangeRank");
        }
        
        /// <summary>
        /// 難易度変更の演出
        /// </summary>
        List<UIWidget> dummyList = new List<UIWidget>();
        /// <summary>
        /// Animates the rank switch. Clones of the part panels and the coming-soon sprite fade out
        /// while the originals, moved 130 units left, slide back and fade in. Colours rise from
        /// black to the new rank's colour, and the clones are destroyed at the end.
        /// </summary>
        IEnumerator ChangeRank()
        {
            // Hides the rank effect label before the switch.
            m_guiData.m_ContainerEffect.gameObject.SetActive(false);
            
            //変更対象
            float offset = 130f;
            
            // Each clone is left at the old place while its original moves 130 units left.
            for(int i=0; i < m_guiData.m_SpritePartPanel.Length; ++i)
            {
                // Instantiate copies the whole panel object, children included.
                GameObject go = (GameObject)Instantiate(m_guiData.m_SpritePartPanel[i].gameObject);
                go.transform.parent = m_guiData.m_SpritePartPanel[i].transform.parent;
                dummyList.Add(go.transform.GetComponent<UIWidget>());
                go.transform.localPosition = m_guiData.m_SpritePartPanel[i].transform.localPosition;
                go.transform.localScale = m_guiData.m_SpritePartPanel[i].transform.localScale;
                
                // The original starts 130 units left of its rest place.
                m_guiData.m_SpritePartPanel[i].transform.localPosition -= new Vector3(offset, 0f, 0f);
            }
			
            // The coming-soon sprite gets the same clone and offset.
            GameObject go2 = (GameObject)Instantiate(m_guiData.m_SpriteComingSoon.gameObject);
            go2.transform.parent = m_guiData.m_SpriteComingSoon.transform.parent;
            dummyList.Add(go2.transform.GetComponent<UIWidget>());
            go2.transform.localPosition = m_guiData.m_SpriteComingSoon.transform.localPosition;
            go2.transform.localScale = m_guiData.m_SpriteComingSoon.transform.localScale;
            m_guiData.m_SpriteComingSoon.transform.localPosition -= new Vector3(offset, 0f, 0f);

            // Before a random draw, the level is 0 and the reward button is gray.
            int currentDifficulty = (currentMusicalData == null) ? 0 : currentMusicalData.UnionData.mm_level;
            Color32 rewardBtnColor = currentMusicalData != null ? Color.white : Color.gray;
            if(m_currentMusicalType == MusicalData.Type.EVENT && EventDataAccessor.Score.IsOpenRandomEvent() && EventDataAccessor.Score.GetRandomMusicalMstId() == 0)
            {
                currentDifficulty = 0;
                rewardBtnColor = Color.gray;
            }
            
            Color32 diffColor = CurrentRank.ToColor();
            
            //レベルアイコン背景を黒に
            m_guiData.m_SpriteDirricultyPanel.color = new Color32(0,0,0,255);			
            
            // Redraws the bars and the centre panel for the new rank before the fade.
            UpdateAllBar();
            
            for(int i= 0; i < m_guiData.m_SpriteLevelIcon.Length; ++i)
            {
                m_guiData.m_SpriteLevelIcon[i].transform.GetSafeComponent<SelRhythmLevelIcon>().SetState(SelRhythmLevelIcon.State.Off,CurrentRank);
            }
            
            //レベルアイコン背景を黒に
            m_guiData.m_SpriteDirricultyPanel.color = new Color32(0,0,0,255);
            
            // One step per possible level.
            float cnt = MusicalData.MAX_MUSICAL_LEVEL_NUM;
            
            Color32 onStartColor = CurrentRank.ToColor();
            
            m_guiData.m_LevelTweenColor.from = onStartColor;
            
            // Level icons light up in a separate coroutine at 0.02 s per icon while the fade runs.
            StartCoroutine( SetDifficultyIconByAnime(currentDifficulty) );
            
            // Each step moves the panels offset/cnt units right, so after cnt steps they are back
            // at rest: 10 steps move them 13 units each.
            for(int i= 0; i < (int)cnt; ++i)
            {
                float pow = i / cnt;
                
                for(int j=0; j < m_guiData.m_SpritePartPanel.Length; j++)
                {
                    // Originals slide right and fade in by pow.
                    m_guiData.m_SpritePartPanel[j].transform.localPosition += new Vector3(offset/cnt, 0f, 0f);
                    m_guiData.m_SpritePartPanel[j].color = new Color(1f, 1f, 1f, pow);
                }
                
                m_guiData.m_SpriteComingSoon.transform.localPosition += new Vector3(offset/cnt, 0f, 0f);
                m_guiData.m_SpriteComingSoon.color = new Color(1f, 1f, 1f, pow);
				
				//ダミーをフェードアウト
				for(int j=0; j < dummyList.Count; j++)
				{
					dummyList[j].transform.localPosition += new Vector3(offset/cnt, 0f, 0f);
					// Clones slide the same way and fade out by 1 - pow.
					dummyList[j].color = new Color(1f, 1f, 1f, 1f-pow);
				}
                // Each step waits 0.01 s.
                yield return new WaitForSeconds(0.01f);
                
				//報酬ボタンの色の変化
                m_guiData.m_ButtonRewardSprite.color = new Color32((byte)(rewardBtnColor.r*pow), (byte)(rewardBtnColor.g*pow), (byte)(rewardBtnColor.b*pow), 255);
                //現在の難易度の設定
                m_guiData.m_SpriteDirricultyPanel.color = new Color32((byte)(diffColor.r*pow), (byte)(diffColor.g*pow), (byte)(diffColor.b*pow), 255);
                //CurrentBar2行目の設定
                m_guiData.m_LabelCurrentSubTitle.color = new Color32((byte)(255f*pow), (byte)(255f*pow), (byte)(255f*pow), 255);
                m_guiData.m_SpriteAttribute.color = new Color32((byte)(255f*pow), (byte)(255f*pow), (byte)(255f*pow), 255);
                
                //AP回復レート周り.
                Color32 ApRateColor = new Color32((byte)(255f*pow), (byte)(255f*pow), (byte)(255f*pow), 255);
                m_guiData.m_ApRateText.color = ApRateColor;
                m_guiData.m_ApRateText2.color = ApRateColor;
                m_guiData.m_ApRateButton.color = ApRateColor;
                m_guiData.m_ApRateTitleText.color = ApRateColor;
            }
            
            // Final colours at full strength after the loop.
            m_guiData.m_SpriteDirricultyPanel.color = onStartColor;
            m_guiData.m_LabelCurrentSubTitle.color = Color.white;
            m_guiData.m_ButtonRewardSprite.color = rewardBtnColor;
            
            //AP回復レート周り.
            m_guiData.m_ApRateText.color = Color.white;
            m_guiData.m_ApRateText2.color = Color.white;
            m_guiData.m_ApRateButton.color = Color.white;
            m_guiData.m_ApRateTitleText.color = Color.white;
            
            m_guiData.m_SpriteAttribute.color = Color.white;
			
			for(int j=0; j < m_guiData.m_SpritePartPanel.Length; j++)
			{
				m_guiData.m_SpritePartPanel[j].color = Color.white;
			}
			
			// Removes the clones and empties the list for the next run.
			for(int j=0; j < dummyList.Count; j++)
			{
				Destroy(dummyList[j].gameObject);
			}
			dummyList.Clear();
            
            //誤反応を起こさないためTween終了後にフラグを立てる
            m_guiData.m_ButtonDifficulty.GetComponent<BoxCollider>().enabled = true;
            
            // The screen becomes interactive unless the tutorial takes over below.
            m_step = STEP.POLLING;
            
            // In the difficulty tutorial, reaching HARD during the first step shows the end
            // message and moves to the next step. Coming back to EASY during part selection waits
            // for the message again.
            if(m_tutorialMode == 2)
            {
                // Reaching HARD ends the first tutorial step.
                if(m_musicalData[m_currentMusicalType].m_currentRankIndex == MusicalData.Rank.HARD && m_tutorialStep == TUTORIALSTEP.EXPLAN_DIFFICULT)
                {
                    m_selRhythmTutorial.RequestMeaage((int)SelRhythmTutorialContoroller.TUTORIALTYPE.SELECT_DIFFICULTY_END);
                    m_selRhythmTutorial.m_emphasisSprite[7].SetActive(false);
                    m_tutorialStep = TUTORIALSTEP.SELECT_DIFFICULT;
                    m_step = STEP.TUTORIAL_WAIT;
                }
                else if(m_musicalData[m_currentMusicalType].m_currentRankIndex == MusicalData.Rank.EASY && m_tutorialStep == TUTORIALSTEP.SELECT_PARTS)
                {
                    // Back at EASY during part selection, TUTORIAL_WAIT lets Update set up the
                    // part step.
                    m_step = STEP.TUTORIAL_WAIT;
                }
            }
        }

        /// <summary>
        /// Lights level icons one at a time with a 0.02 s delay.
        /// </summary>
        IEnumerator SetDifficultyIconByAnime(int _level)
        {
            for(int i = 0; i < MusicalData.MAX_MUSICAL_LEVEL_NUM; ++i)
            {
                yield return new WaitForSeconds(0.02f);
                SetDifficultyIcon(i, _level);
            }
        }
        
        /// <summary>
        /// 難易度ボタンの色の更新
        /// </summary>
        public void ButtonDifficultChange(bool _isTween = true)
        {
            // Colours the difficulty button with the current rank's colour, tweened over 0.2 s or
            // set directly.
            UISprite diffColor = m_guiData.m_ButtonDifficultyColor.GetComponent<UISprite>();
            // The tween animates the button colour; without it the colour is set directly.
            if(_isTween)
            {
                TweenColor.Begin(m_guiData.m_ButtonDifficultyColor, 0.2f, m_musicalData[m_currentMusicalType].m_currentRankIndex.ToColor());
            }
            else
            {
                // Direct assignment when no tween is wanted.
                diffColor.color = m_musicalData[m_currentMusicalType].m_currentRankIndex.ToColor();
            }
        }
        
        /// <summary>
        /// Sets one level icon for an index. The first half of the level range uses small icons,
        /// and the second half reuses the same icons in their big state. With a maximum of 10 and
        /// level 7, icons 0 and 1 turn big and 2 to 4 stay small.
        /// </summary>
        void SetDifficultyIcon(int _index, int _level)
        {
            // Indices in the upper half are big icons.
            bool isBigIcon = (_index >= MusicalData.MAX_MUSICAL_LEVEL_NUM / 2);
            // Upper-half indices map back onto the first half's icons.
            int index = isBigIcon ? _index - MusicalData.MAX_MUSICAL_LEVEL_NUM / 2 : _index;
            SelRhythmLevelIcon icon = m_guiData.m_SpriteLevelIcon[index].transform.GetSafeComponent<SelRhythmLevelIcon>();
            // Levels above the index turn the icon on.
            if(_level > _index)
            {   
                icon.SetState(isBigIcon ? SelRhythmLevelIcon.State.OnBig : SelRhythmLevelIcon.State.OnSmall, CurrentRank);
            }
            else if(!isBigIcon)
            {
                // Only small positions switch off; a big position below the level leaves the icon
                // in its small state.
                icon.SetState(SelRhythmLevelIcon.State.Off,CurrentRank);
            }
        }
        
        #region SCORE_EVENT_POINT
        public void ButtonOpenModeSelector()
        {
        }

        /// <summary>
        /// Starts a mode change only in POLLING; CHANGE_MODE blocks further changes until the
        /// coroutine sets POLLING.
        /// </summary>
        public void ButtonChangeMode(ModeParameter _param)
        {
            if(m_step == STEP.POLLING)
            {   
                m_step = STEP.CHANGE_MODE;
                m_selRhythmModeSelector.Mode = _param.Mode;
                // The selector is updated first, then the animation runs.
                StartCoroutine( MusicalChangeModeEffect(_param.Mode) );
            }
        }

        /// <summary>
        /// Moves the spring target one item up or down from the item nearest the current target,
        /// within the list unless it wraps.
        /// </summary>
        public void ButtonUDCursor()
        {
            // 負の位置でも切り捨てが揃うように補正する.
            SpringPanel sp = m_guiData.m_SpringPanel;
            // The 3-unit nudge toward the target's sign keeps truncation from dropping a step:
            // 1278 becomes 1281, which still snaps to 1280.
            int tmpNextIndex = (int)(sp.target.y + (sp.target.y >= 0 ? 3 : -3));
            // Integer division truncates toward zero, so -637 becomes -640 and snaps to -640.
            tmpNextIndex = tmpNextIndex / 640 * 640;
            // The down cursor adds 640 and the up cursor subtracts 640.
            tmpNextIndex += (UIButtonCustom.current.name == "ButtonCursorD") ? 640 : -640;

            // Non-wrapping lists accept only targets from 0 to (count-1)*640.
            if(m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) >= EnableWrapNum || 
               (0 <= tmpNextIndex && tmpNextIndex < (m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) * 640)))
            {
                // The spring moves to the new target.
                sp.target.y = tmpNextIndex;
                sp.enabled = true;
            }
        }

        /// <summary>
        /// Opens the target of the pressed banner. The banner's object name holds its list index.
        /// Without a session key or with no host, the press is ignored.
        /// </summary>
        public void ButtonEventBanner()
        {	
            if(m_infoList != null && m_infoList.Count >= 1)
            {
                // Without a session key, or with no host, nothing happens.
                if(UserStatus.GetInstance().sKey == null || RequestManager.GetInstance().isNoHost)
                {
                    return;
                }
                // The banner's name holds its list index; SetupMusicalGameData sets it.
                int idx = int.Parse(UIButton.current.transform.name);
                ValreTo.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false);
                // Picks the target scene from the banner's scene id.
                switch((PlayerData.BannerInfo.SCENE_ID)m_infoList[idx].scene_id)
                {
                case PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST:
                    UserStatus.GetInstance().missionQuestTabType = MissionQuestData.TabType.Start;
                    m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MISSION_QUEST);
                    break;
                // The event top screen depends on the running event's type.
                case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP: // イベントトップ（開催中）
                    switch(EventDataAccessor.Common.configType)
                    {
                    case EventDataAccessor.ConfigType.SCORE:
                        m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_SCORE);
                        break;
                    case EventDataAccessor.ConfigType.DRAMA:
                        m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_DRAMA);
                        break;
                    case EventDataAccessor.ConfigType.THEATER:
                        m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_SNS);
                        break;
                    case EventDataAccessor.ConfigType.POINT:
                        m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_POINT);
                        break;
                    case EventDataAccessor.ConfigType.COOP:
                        m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_COOP);
                        break;
                    }
                    break;
                case PlayerData.BannerInfo.SCENE_ID.GACHA:
                    m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GACHA);
                    break;
                default:
                    break;
                }
            }
        }

		#endregion


        #region BASIC_IMPLEMENTATION_PROCESS TO CAL
        // 楽曲ごとに作品グループのマスターと譜面のCPKがあるかを確かめ、無いものをログに出す(デバッグ用)
        public static IEnumerator CheckConsistency(MonoBehaviour mb)
        {
            // For every piece, logs a missing group master and checks that its notes archive
            // exists, waiting for each check to finish before the next.
            foreach (MusicalGameData mgd in UserStatus.GetInstance().musicalGameDataList)
            {
                if (MasterStatus.GetInstance().GetPerformMusicalGroup(mgd.mm_groupID) == null)
                {
                    Debug.LogError("CheckConsistency: musical " + mgd.mm_mstID + " has no group " + mgd.mm_groupID);
                }
                // The "_000" suffix is added to the notes archive name taken from the piece's
                // notes prefix.
                string cpkName = UserStatus.GetNoteCpkNameByNotePrefix(mgd.GetNotePrefix()) + "_000";
                AdxFileManager.GetInstance(true).CheckExistCpkFile(cpkName);
                // Waits one frame at a time until all archive checks are done.
                while (!AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll())
                {
                    yield return null;
                }
                // Logs pieces whose notes archive is not present.
                if (!AdxFileManager.GetInstance(true).IsExsitCpkFile(cpkName))
                {
                    Debug.LogError("CheckConsistency: musical " + mgd.mm_mstID + " has no notes " + cpkName);
                }
            }
        }

        /// <summary>
        /// Attribute types other than ALL, MUSIC and DANCE get the story icon.
        /// </summary>
        public static string AttributeType2SprName(CardData.ATTRIBUTE type)
        {
            switch(type)
            {
            case CardData.ATTRIBUTE.ALL:
                return "common_all_icon";
            case CardData.ATTRIBUTE.MUSIC:
                return "common_music_icon";
            case CardData.ATTRIBUTE.DANCE:
                return "common_dance_icon";
            }
            return "common_story_icon";
        }
        
        /// <summary>
        /// Clear types other than S to C get the D sprite.
        /// </summary>
        public static string ClearRankType2SprName(MusicalData.ClearType type)
        {
            switch(type)
            {
            case MusicalData.ClearType.S:
                return "musical_select_rank_s";
            case MusicalData.ClearType.A:
                return "musical_select_rank_a";
            case MusicalData.ClearType.B:
                return "musical_select_rank_b";
            case MusicalData.ClearType.C:
                return "musical_select_rank_c";
            default:
                return "musical_select_rank_d";
            }
        }
        
        /// <summary>
        /// Pattern 0 returns star sprites and pattern 1 returns text sprites. Other patterns, or
        /// ranks other than EASY, NORMAL and HARD, return an empty string.
        /// </summary>
        public static string RankType2SprName(MusicalData.Rank type, int pattern)
        {
            switch(pattern)
            {
            case 0:
                switch(type)
                {
                case MusicalData.Rank.EASY:
                    return "star_easy";
                case MusicalData.Rank.NORMAL:
                    return "star_normal";
                case MusicalData.Rank.HARD:
                    return "star_hard";
                }
                break;
            case 1:
                switch(type)
                {
                case MusicalData.Rank.EASY:
                    return "text_easy_difficulty";
                case MusicalData.Rank.NORMAL:
                    return "text_normal_difficulty";
                case MusicalData.Rank.HARD:
                    return "text_hard_difficulty";
                }
                break;
            }
            
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// Destroys the reward window that LoadRewardData may have created and clears both
        /// references.
        /// </summary>
        void OnDestroy()
        {
            Destroy(m_selRhythmRewardGameObject);
            m_selRhythmReward = null;
            m_selRhythmRewardGameObject = null;
        }
    }    
}
