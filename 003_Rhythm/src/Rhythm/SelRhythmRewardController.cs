/*
 * Shows a popup with the rewards for one musical, split by part and by category (rank, combo, play
 * count, interior, tap game), next to a ranking tab and a world-setting tab. Awake caches the
 * child panels under SpriteWindow and hides the object. OpenWindow fills the per-part reward pages
 * through SetupWindow and SetupWorldSettingTab, then shows the window with a scale tween. While
 * the window is active, Update calls ScrollContents every frame to refresh the title and labels
 * for the part held in m_selectPart and to keep all five category scroll panels on that page.
 * OnClickBtnDecide plays the tween in reverse, and OnFinishedScale then hides the window and runs
 * m_finishCallback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
	/// <summary>
	/// Expects a child named SpriteWindow that holds the tab, reward, world and ranking panels; a
	/// missing path makes FindChild return null, and the chained GetComponent call then throws.
	/// </summary>
	public class SelRhythmRewardController : MonoBehaviour
	{
		/// <summary>
		/// Tab buttons map to these values by position through TabIndex2Segment, not by enum value.
		/// </summary>
		public enum TabType
		{
			NO	= 0,
			Reward,
			World,
			Ranking,
			MAX,
		}

		/// <summary>
		/// The sort-panel index picks a category through RewardIndex2Segment, so index 0 is Rank
		/// and index 4 is TapGame.
		/// </summary>
		public enum RewardType
		{
			NO	= 0,
			Rank,
			Combo,
			Special,
			Interior,
			TapGame,
			MAX
		}

		/// <summary>
		/// Run by OnFinishedScale after the closing tween ends; it may be left null.
		/// </summary>
		public EventDelegate m_finishCallback;

		private TabButtonManager	m_tabButtonManager;		// タブボタンマネージャー
		private TweenScale			m_tweenScale;			// 報酬/世界設定ウィンドウ開閉に使用するTween

		/// <summary>
		/// Indexed by tab position: 0 ranking, 1 reward, 2 world. This matches TabIndex2Segment, so
		/// OnSwitchTab can show m_informationPanel[m_tabIndex] directly.
		/// </summary>
		private UIPanel[]			m_informationPanel = new UIPanel[3];	// インフォメーションパネル
		/// <summary>
		/// Indexed by reward category in the same order as RewardIndex2Segment and SortTextList;
		/// OnSwitchReward shows only m_rewardPanel[m_selectReward].
		/// </summary>
		private UIPanel[]			m_rewardPanel = new UIPanel[5];			// 報酬パネル
		private PanelTitle			m_panelTitle;			// 曲名ランク表示用ウィンドウ
		private PanelRankReward		m_panelRankReward;		// ランク報酬表示用ウィンドウ
		private PanelComboReward	m_panelComboReward;		// コンボ報酬表示用ウィンドウ
		private PanelSpecialReward	m_panelSpecialReward;	// スペシャル報酬表示用ウィンドウ
		private PanelInteriorReward	m_panelInteriorReward;	// インテリア報酬ウィンドウ
		private PanelTapGameReward	m_panelTapGameReward;	// タップゲーム報酬ウィンドウ
		private PanelWorld			m_panelWorld;			// 世界設定表示用ウィンドウ
		/// <summary>
		/// Also supplies the per-segment MusicalGameData that ScrollContents reads every frame; it
		/// stays null until the first OpenWindow.
		/// </summary>
		private SelectorMusicalData	m_selectorMusicalData;	// 報酬ウィンドウに表示するSelectorMusicalData

		/// <summary>
		/// Category picker inside the reward panel. It receives its labels and OnSwitchReward only
		/// once, the first time the reward tab is shown.
		/// </summary>
		public SortPanelController	m_sortPanel;

		private PanelCommonReward				m_panelCommonReward;
		private SelRhythmRankingController		m_selRhythmRanking;	// ランキングのコントローラー

		/// <summary>
		/// Category labels for the sort panel. Their order must match m_rewardPanel and
		/// RewardIndex2Segment, because the picked index is used for all three.
		/// </summary>
		private readonly List<string> SortTextList = new List<string>()
		{
			"ランク",
			"コンボ",
			"上演回数",
			"インテリア",
			"簡単プレイ"
		};

		// タブに対応する表示内容のインデックス
		private static readonly List<MusicalData.Segment> PartIndex2Segment = new List<MusicalData.Segment>()
		{
			MusicalData.Segment.PART_A,
			MusicalData.Segment.PART_B,
			MusicalData.Segment.PART_C,
			MusicalData.Segment.FULL,
			MusicalData.Segment.TAPGAME};

		// パートの数
		public static int PartNum = 5;

		// Detailボタンの数
		public static int DetailButton = 5;

		// タブのインデックス
		private static readonly List<TabType> TabIndex2Segment = new List<TabType>()
		{
			TabType.Ranking,
			TabType.Reward,
			TabType.World,
		};

		//報酬のインデックス
		private static readonly List<RewardType> RewardIndex2Segment = new List<RewardType>()
		{
			RewardType.Rank,
			RewardType.Combo,
			RewardType.Special,
			RewardType.Interior,
			RewardType.TapGame,
		};

		/// <summary>
		/// Supplies reward textures by name in SetupWindow. It is not assigned in this class, so it
		/// must be set before OpenWindow.
		/// </summary>
		public TextureLoderWrapper m_textureLoderWrapper;

		/// <summary>
		/// Page index 0..4 into PartIndex2Segment (part A, B, C, full, tap game), also used to
		/// index the per-part UI arrays. A detail-button open starts at PartNum - 2 = 3, the full
		/// segment.
		/// </summary>
		private int		m_selectPart;		// 選択中のパート
		/// <summary>
		/// Kept across openings, so the window reopens on the last tab used; it starts at 0, the
		/// ranking tab.
		/// </summary>
		private int		m_tabIndex;			// タブのインデックス
		/// <summary>
		/// Set by SelectPage after all scroll panels are told to jump to m_selectPart.
		/// ScrollContents clears it once the current category's panel reports that page, and does
		/// not follow the panel's own page until then.
		/// </summary>
		private bool	isTabChange = false;// タブの移り変わり中
		/// <summary>
		/// When true, OpenWindow builds only the selected part, SetupWindow lets tap-game rewards
		/// appear on any part, and ScrollContents skips page syncing.
		/// </summary>
		private bool	isEventFlag	= false;// イベントかどうかの判定
		private bool	isRankingFlag = false;// ランキングかどうかの判定

		// Detailボタン判定用のフラグ
		private bool isDetailButtonFlag = false;

		//ソート用
		private int		m_selectReward;		// 選択中の報酬カテゴリー
		/// <summary>
		/// Guards the one-time m_sortPanel.Setting call in OnSwitchReward. It is never reset, so
		/// the labels and callback are registered once per instance.
		/// </summary>
		private bool	isFirstRewardOpen;	// 報酬ソート機能が始めてオープンされたか

		//メイン
		//------------------------------------------------------------------------------

		void Awake()
		{
			// Every path below is required, because each lookup result is used immediately.
			Transform trans					= transform.FindChild("SpriteWindow");
			m_tweenScale					= Extensions.GetSafeComponent<TweenScale>(trans);
			m_informationPanel[0]			= trans.FindChild("PanelRhythmRanking").GetComponent<UIPanel>();
			m_informationPanel[1]			= trans.FindChild("PanelReward").GetComponent<UIPanel>();
			m_informationPanel[2]			= trans.FindChild("PanelWorld").GetComponent<UIPanel>();
			m_rewardPanel[0]				= trans.FindChild("PanelReward/PanelRankReward").GetComponent<UIPanel>();
			m_rewardPanel[1]				= trans.FindChild("PanelReward/PanelComboReward").GetComponent<UIPanel>();
			m_rewardPanel[2]				= trans.FindChild("PanelReward/PanelSpecialReward").GetComponent<UIPanel>();
			m_rewardPanel[3]				= trans.FindChild("PanelReward/PanelInteriorReward").GetComponent<UIPanel>();
			m_rewardPanel[4]				= trans.FindChild("PanelReward/PanelTapGameReward").GetComponent<UIPanel>();
			m_panelTitle					= new PanelTitle(trans.FindChild("PanelTitle"));
			m_panelRankReward				= new PanelRankReward(trans.FindChild("PanelReward/PanelRankReward"));
			m_panelComboReward				= new PanelComboReward(trans.FindChild("PanelReward/PanelComboReward"));
			m_panelSpecialReward			= new PanelSpecialReward(trans.FindChild("PanelReward/PanelSpecialReward"));
			m_panelInteriorReward			= new PanelInteriorReward(trans.FindChild("PanelReward/PanelInteriorReward"));
			m_panelTapGameReward			= new PanelTapGameReward(trans.FindChild("PanelReward/PanelTapGameReward"));
			// Holds the shared part-tab buttons, arrows and scroll views used by every reward
			// page, so it is built from the window root rather than from a sub-panel.
			m_panelCommonReward				= new PanelCommonReward(trans);
			m_panelWorld					= new PanelWorld(trans.FindChild("PanelWorld"));
			m_selRhythmRanking				= trans.FindChild("PanelRhythmRanking").GetComponent<SelRhythmRankingController>();
			m_sortPanel						= trans.FindChild("PanelReward/SortPanel").GetComponent<SortPanelController>();

			// Starts hidden so Update and ScrollContents cannot run before OpenWindow has set
			// m_tabButtonManager and m_selectorMusicalData.
			gameObject.SetActive(false);
		}

		void Start()
		{
		}

		/// <summary>
		/// Runs only while the window is active, and ScrollContents relies on OpenWindow having
		/// finished.
		/// </summary>
		void Update()
		{
			ScrollContents();
		}

		//コントロール系
		//------------------------------------------------------------------------------

		// UIDragScrollViewが動作中であればfalseを返す(ボタンを押させない)
		public bool isMovingScrollView()
		{
			// Returns false as soon as any part scroll view is being dragged, and true otherwise;
			// null entries are skipped. ScrollContents uses the result directly as the enabled
			// state of button colliders, so taps are ignored during a drag.
			bool result = true;
			for(int i = 0;i < PartNum;i++)
			{
				if(m_panelCommonReward.m_scrollView[i] != null	&&
					m_panelCommonReward.m_scrollView[i].isDragging) { result = false; }
			}
			return result;
		}


		// タブ切り替え処理
		private void OnSwitchTab( int index )
		{
			// index is a tab position: 0 ranking, 1 reward, 2 world. All info panels are hidden
			// first, so only the chosen one stays visible.
			m_tabIndex = index;

			//表示されないタブのインフォメーションパネルを非表示にする
			foreach (UIPanel tmpPanel in m_informationPanel)
			{
				tmpPanel.gameObject.SetActive(false);
			}

			m_informationPanel[m_tabIndex].gameObject.SetActive(true);
			m_tabButtonManager.SelectTab(m_tabIndex, true);

			//報酬の切り替え処理
			OnSwitchReward(m_selectReward);

			// Reapplies the current part to every scroll panel and sets isTabChange, so
			// ScrollContents waits for the pages to arrive before following them.
			SelectPage();
		}


		// 報酬切り替え処理
		private bool OnSwitchReward( int index )
		{
			// Does nothing outside the reward tab, so m_selectReward keeps its old value.
			// OnSwitchTab passes the stored index, which brings back the last category when the
			// reward tab is chosen. The method always returns true.
			if (TabIndex2Segment[m_tabIndex] == TabType.Reward)
			{
				// index must be 0..4; a larger value throws in RewardIndex2Segment.
				m_selectReward = index;

				//ソート機能が初めてオープンされた時の処理
				if (!isFirstRewardOpen)
				{
					//ソート機能にイベント処理の登録
					m_sortPanel.Setting( SortTextList, OnSwitchReward, m_selectReward);
					// Set right after Setting, so later calls (including the sort panel's own
					// callbacks into this method) do not register again.
					isFirstRewardOpen = true;
				}

				// Hides every category panel before the switch shows the chosen one. Every case
				// does the same thing, so any index from 0 to 4 ends with one visible panel.
				foreach (UIPanel tmpPanel in m_rewardPanel)
				{
					tmpPanel.gameObject.SetActive(false);
				}

				//切り替えた時の処理
				switch (RewardIndex2Segment[m_selectReward])
				{
				case RewardType.Rank:
					m_rewardPanel[m_selectReward].gameObject.SetActive(true);
					break;

				case RewardType.Combo:
					m_rewardPanel[m_selectReward].gameObject.SetActive(true);
					break;

				case RewardType.Special:
					m_rewardPanel[m_selectReward].gameObject.SetActive(true);
					break;

				case RewardType.Interior:
					m_rewardPanel[m_selectReward].gameObject.SetActive(true);
					break;

				case RewardType.TapGame:
					m_rewardPanel[m_selectReward].gameObject.SetActive(true);
					break;
				}
			}
			return true;
		}


		// 開く
		public void OpenWindow(SelectorMusicalData _smgd, int _parts, bool _eventFlag = false, bool _rankingFlag = false)
		{
			// A second call while the window is open is ignored, which keeps the current data and
			// page.
			if ( gameObject.activeSelf ) return;

			// 完了時コールバック
			m_tweenScale.onFinished.Clear();
			// Plays the opening scale after onFinished is cleared, so a close handler added by
			// OnClickBtnDecide cannot run when this tween ends.
			m_tweenScale.PlayForward();

			Transform sprite				= transform.FindChild("SpriteWindow");
			// Fetched on every open. The switch event sends tab presses to OnSwitchTab.
			m_tabButtonManager				= sprite.FindChild("PanelTab/ContainerTabs").GetComponent<TabButtonManager>();
			m_tabButtonManager.switchEvent	= OnSwitchTab;
			m_selectorMusicalData			= _smgd;

			//変数のセット
			isEventFlag		= _eventFlag;
			isRankingFlag	= _rankingFlag;

			//選択パートの判定
			if (_parts == DetailButton)
			{
				// _parts equal to DetailButton (5) opens detail mode on page PartNum - 2 = 3, the
				// full segment, with swiping across all parts. Any other value from 0 to 4 opens
				// that single part.
				isDetailButtonFlag = true;
				m_selectPart = PartNum - 2;
			}
			else if(_parts != DetailButton)
			{
				isDetailButtonFlag = false;
				m_selectPart = _parts;
			}

			//パートボタン表示のリセット
			for(int i = 0; i < PartNum; i++)
			{
				// Part tabs, arrows and swiping start off; only the multi-part branch below turns
				// them back on.
				m_panelCommonReward.m_activeTab[i].SetActive(false);
				m_panelCommonReward.m_buttonArrow[i].SetActive(false);
				m_panelCommonReward.m_scrollView[i].enabled = false;
			}
			// Event opens use single-part mode even from the detail button, so isDetailButtonFlag
			// can be true here while only one page is built.
			if (isEventFlag || _parts != DetailButton)
			{
				// Copies the tap-game reward list from the entry at index PartNum (5) onto the
				// selected part's entry, which changes the passed SelectorMusicalData. SetupWindow
				// can then list tap-game rewards for this part when the event flag allows it.
				m_selectorMusicalData.m_mgdBySegment[(int)PartIndex2Segment[m_selectPart]].mm_tapGameRewardList 
					= m_selectorMusicalData.m_mgdBySegment[PartNum].mm_tapGameRewardList;
				
				//要素が一つのとき
				MusicalGameData mgd = m_selectorMusicalData.m_mgdBySegment[(int)PartIndex2Segment[m_selectPart]];
				// Only page m_selectPart is built; the other pages keep whatever they showed
				// before.
				SetupWindow(mgd, m_selectPart);
				SelectPage();				
			}
			else
			{
				//要素が複数あるとき

				//パートタブのアクティブ処理とウィンドウのセットアップ
				for (int i = 0; i < PartNum; i++)
				{
					// Detail mode builds all five pages in order. SelectPage inside the loop
					// resets every panel to the same m_selectPart on each pass.
					MusicalGameData mgd = m_selectorMusicalData.m_mgdBySegment[(int)PartIndex2Segment[i]];
					SetupWindow(mgd, i); 
					SelectPage();
				}
				for(int i = 0;i < PartNum;i++)
				{
					// Turns back on the part tabs, arrows and swiping that were switched off
					// above.
					m_panelCommonReward.m_activeTab[i].SetActive(true);
					m_panelCommonReward.m_buttonArrow[i].SetActive(true);
					m_panelCommonReward.m_scrollView[i].enabled = true;
				}
			}
			//世界設定ウィンドウのセットアップ
			SetupWorldSettingTab(_smgd);

			// Activated only after every page is built, so the first Update sees complete data.
			gameObject.SetActive(true);

			m_selRhythmRanking.OpenWindow(m_selectorMusicalData, m_selectPart, isRankingFlag);
			// Restores the previously chosen tab. Only the ranking info panel is toggled here,
			// based on whether that tab is 0; the reward and world panels keep the state from the
			// last OnSwitchTab.
			m_tabButtonManager.SelectTab(m_tabIndex, true);
			m_informationPanel[0].gameObject.SetActive(m_tabIndex == 0);
		}


		// SelectPage
		private void SelectPage()
		{
			// All five category scroll panels share one page index, so switching categories shows
			// the same part.
			m_panelRankReward.m_scrollPanel.SetPageNo(m_selectPart);
			m_panelComboReward.m_scrollPanel.SetPageNo(m_selectPart);
			m_panelSpecialReward.m_scrollPanel.SetPageNo(m_selectPart);
			m_panelInteriorReward.m_scrollPanel.SetPageNo(m_selectPart);
			m_panelTapGameReward.m_scrollPanel.SetPageNo(m_selectPart);
			// Marks a jump as pending for ScrollContents; see isTabChange.
			isTabChange = true;
		}

		// 決定ボタンを押した時
		public void OnClickBtnDecide()
		{
			// Registers OnFinishedScale by method name as a one-shot handler, then plays the scale
			// in reverse. The window is hidden only when the tween ends.
			EventDelegate finishEvent = new EventDelegate();
			finishEvent.Set(this, "OnFinishedScale");
			EventDelegate.Add(m_tweenScale.onFinished, finishEvent, true);
			m_tweenScale.PlayReverse();
		}

		// スケール終了
		public void OnFinishedScale()
		{
			// Disables the tween so it stops updating, then hides the window, which also stops
			// Update. m_finishCallback runs last, after the window is inactive.
			m_tweenScale.enabled = false;
			gameObject.SetActive(false);
			if (m_finishCallback != null)
				m_finishCallback.Execute();
		}

		// ウィドウのセットアップ
		private void SetupWindow(MusicalGameData mgd, int parts)
		{
			// ランク報酬
			for (int i = 0; i < 4; i++)
			{
				// Slot i is earned when the song is cleared and the integer value of the clear
				// rank is greater than i. For example, a rank value of 2 marks slots 0 and 1 as
				// got and slots 2 and 3 as locked.
				bool isGet = mgd.md_playStatus == MusicalData.PlayStatus.CLAER && (int)mgd.md_clearRank > i;
				GameObject gameObj = Extensions.SafeFind(m_panelRankReward.m_rewardContains[parts].transform, "_SpriteRankReward" + i).gameObject;

				// When the list exists it must hold at least four entries, because slots 0 to 3
				// are read by index.
				if(mgd.mm_rankRewardList != null)
				{
					Extensions.SafeFind(gameObj.transform, "SpriteOption").GetComponent<UISprite>().spriteName = isGet ? "rankpresent_got" : "rankpresent_lock";
					Extensions.SafeFind(gameObj.transform, "LabelInfo").GetComponent<UILabel>().text 
						= mgd.mm_rankRewardList[i].GetRewardText();
					Extensions.SafeFind(gameObj.transform, "SpriteReward").GetComponent<UITexture>().mainTexture 
						= m_textureLoderWrapper.GetTexture(mgd.mm_rankRewardList[i].GetTextureName(true));
					// The complete mark needs a clear at rank S. It gets the same value on every
					// pass of the loop.
					Extensions.SafeFind(m_panelRankReward.m_rewardContains[parts].transform, "SpriteComplete").gameObject.SetActive(mgd.md_playStatus == MusicalData.PlayStatus.CLAER && mgd.md_clearRank == MusicalData.ClearType.S);
					m_panelRankReward.m_rewardContains[parts].transform.FindChild("PanelNote").gameObject.SetActive(false);

				}
				else
				{
					// ランク報酬がない時
					gameObj.SetActive(false);
					// With no rank rewards, this hides the slot, the label next to the container
					// and the complete mark, and shows a note message instead. This repeats for
					// each of the four slots.
					m_panelRankReward.m_rewardContains[parts].transform.parent.transform.FindChild("PanelLabel").gameObject.SetActive(false);
					Extensions.SafeFind(m_panelRankReward.m_rewardContains[parts].transform, "SpriteComplete").gameObject.SetActive(false);
					m_panelRankReward.m_rewardContains[parts].transform.FindChild("PanelNote").gameObject.SetActive(true);
					m_panelRankReward.m_rewardContains[parts].transform.FindChild("PanelNote/Panel/_Label").GetComponent<UILabel>().text = "このPartにはランク報酬はありません";
				}

			}

			// コンボ報酬
			int[] intArray = {mgd.md_getComboRewardFlag};
			// Bit i of the earned flag marks combo slot i as obtained, and BitArray uses the
			// lowest bit of the int as index 0. A flag of 5 (binary 101) reveals slots 0 and 2 and
			// shows slot 1 as question marks. The array has 32 bits, so MAX_COMBO_REWARD_TYPE_NUM
			// above 32 would throw.
			BitArray comboBit = new BitArray(intArray);
			for (int i = 0; i < MusicalData.MAX_COMBO_REWARD_TYPE_NUM; i++)
			{
				GameObject gameObj = m_panelComboReward.m_PanelCombo[parts].transform.FindChild("SpriteComboReward" + i).gameObject;
				// A slot is shown only when the list exists, reaches index i and the entry's type
				// is non-zero; otherwise the else branch hides it.
				if (mgd.mm_allComboRewardList != null
					&& i < (int)mgd.mm_allComboRewardList.Length &&	(int)mgd.mm_allComboRewardList[i].type != 0)
				{
					UIPanel upanel = gameObj.transform.FindChild ("Panel").GetComponent<UIPanel>();
					upanel.transform.FindChild ("Sprite").GetComponent<UISprite>().spriteName = mgd.mm_allComboRewardList[i].GetSelectorRarityIcon();


					// Unearned rewards keep their rarity icon, but the text and texture are hidden
					// behind a pink placeholder.
					if(!comboBit[i])
					{
						upanel.transform.FindChild ("LabelInfo").GetComponent<UILabel>().color = new Color32(235, 84, 155, 255);
						upanel.transform.FindChild ("LabelInfo").GetComponent<UILabel>().text = "？？？";
						upanel.transform.FindChild ("TextureRewrd").GetComponent<UITexture>().mainTexture = null;
					}
					else
					{
						upanel.transform.FindChild ("LabelInfo").GetComponent<UILabel>().color = Color.black;
						upanel.transform.FindChild ("LabelInfo").GetComponent<UILabel>().text = mgd.mm_allComboRewardList[i].GetRewardText();
						upanel.transform.FindChild ("TextureRewrd").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture(mgd.mm_allComboRewardList[i].GetTextureName(true));
					}
						

					gameObj.gameObject.SetActive(true);
					// Redraws the panel after its widgets have changed.
					upanel.Refresh();
				}
				else
				{
					gameObj.gameObject.SetActive(false);
					// The section label stays on for hidden slots unless this page is the tap-game
					// part.
					m_panelComboReward.m_PanelCombo[parts].transform.parent.FindChild("PanelLabel").gameObject.SetActive(
						PartIndex2Segment[parts] != MusicalData.Segment.TAPGAME);
				}
			}

			// 特殊報酬
			int nextPlayNumRewardNum = 0;
			// Records whether any earlier slot was shown, so the no-reward note on the last pass
			// appears only when all four slots are empty.
			bool hasPlayNumReward = false;
			for (int i = 0; i < 4; i++)
			{
				int index = i;
				if (mgd.mm_playNumRewardList != null
					&& i < (int)mgd.mm_playNumRewardList.Length && (int)mgd.mm_playNumRewardList[i].type != 0)
				{
					GameObject gameObj = m_panelSpecialReward.m_rewardContains[parts].transform.FindChild ("SpriteSpecialReward" + index + "/Panel").gameObject;
					gameObj.transform.parent.gameObject.SetActive (true);
					gameObj.SetActive (true);
					hasPlayNumReward = true;

					// The title uses the play-count border of the same slot, so
					// mm_playNumBorderList must be at least as long as the shown entries.
					gameObj.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = "上演" + mgd.mm_playNumBorderList[index] + "回報酬";
					gameObj.transform.FindChild("TextureReward").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture(mgd.mm_playNumRewardList[index].GetTextureName(true));
					gameObj.transform.FindChild("SpriteOption").GetComponent<UISprite>().spriteName = mgd.md_totalClearNum >= mgd.mm_playNumBorderList[i] ? "rankpresent_got" : "rankpresent_lock";
					gameObj.transform.FindChild("LabelInfo").GetComponent<UILabel>().text = mgd.mm_playNumRewardList[i].GetRewardText();
					// Counts borders already reached; for example, borders 1, 5 and 20 with 10
					// clears give 2.
					if (mgd.md_totalClearNum >= mgd.mm_playNumBorderList[i])
						nextPlayNumRewardNum++;
					m_panelSpecialReward.m_rewardContains[parts].transform.FindChild("PanelNote").gameObject.SetActive(false);
					
				}
				else
				{
					m_panelSpecialReward.m_rewardContains[parts].transform.FindChild ("SpriteSpecialReward" + index).gameObject.SetActive(false);
					// 報酬がない時
					if (!hasPlayNumReward && i == 3)
					{
						// On the last slot with nothing shown, every child of the container is
						// hidden, including the complete mark, before the note is shown.
						foreach(Transform t in m_panelSpecialReward.m_rewardContains[parts].transform)
						{
							t.gameObject.SetActive(false);
						}
						m_panelSpecialReward.m_rewardContains[parts].transform.FindChild("PanelNote").gameObject.SetActive(true);
						m_panelSpecialReward.m_rewardContains[parts].transform.FindChild("PanelNote/Panel/_Label").GetComponent<UILabel>().text = "このPartには上演回数報酬はありません";
					}
				}
			}
			// The complete mark shows only when the number of reached borders equals the list
			// length. With borders 1, 5 and 20 and 10 clears, 2 is not 3, so it stays hidden. A
			// null list also hides it.
			Extensions.SafeFind(m_panelSpecialReward.m_rewardContains[parts].transform, "SpriteComplete").gameObject.SetActive(mgd.mm_playNumRewardList != null && mgd.mm_playNumRewardList.Length == nextPlayNumRewardNum);

			// インテリア報酬
			m_panelInteriorReward.m_maxInteriorNum[parts] = 0;
			// This page's counts start at zero. They are filled per unlock group below and read
			// later by ScrollContents for the unlock label.
			m_panelInteriorReward.m_unlockInteriorNum[parts] = 0;

			// Avatars are split into two groups by unlock condition: S-rank clear (panel 0) and
			// full combo (panel 1). Other unlock types are not shown.
			List<MusicalData.TheaterAvatarInfo> unlockAvatarList = mgd.GetUnlockAvatarList();
			
			List<MusicalData.TheaterAvatarInfo> getSRankInfoList
				= unlockAvatarList.FindAll(delegate(MusicalData.TheaterAvatarInfo item){
					return item.unlockType == MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.S_RANK_CLEAR;
				});
			List<MusicalData.TheaterAvatarInfo> getFullComboInfoList
				= unlockAvatarList.FindAll(delegate(MusicalData.TheaterAvatarInfo item){
					return item.unlockType == MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO;
				});

			// 報酬の仕切り
			List<MusicalData.TheaterAvatarInfo>[] getTypeInfoList = {
				getSRankInfoList,
				getFullComboInfoList
			};

			// 報酬情報（ランクとコンボ）
			PanelInteriorReward.PanelInterior[] panels = new PanelInteriorReward.PanelInterior[2];
			// Panel order must match getTypeInfoList: rank first, then combo.
			panels [0] = new PanelInteriorReward.PanelInterior(m_panelInteriorReward.m_rewardContains [parts].transform.FindChild ("_Container/_SpriteRank/Panel"));
			panels [1] = new PanelInteriorReward.PanelInterior(m_panelInteriorReward.m_rewardContains [parts].transform.FindChild ("_Container/_SpriteCombo/Panel"));
			for (int i = 0; i < getTypeInfoList.Length; i++) {
				// Group 0 unlocks on a clear at rank S; group 1 unlocks on a full or perfect
				// combo.
				bool isUnlock = false;
				// 開放判定
				if (i == 0) {
					isUnlock = ( mgd.md_playStatus == MusicalData.PlayStatus.CLAER && mgd.md_clearRank == MusicalData.ClearType.S);
				} else if (i == 1) {
					isUnlock = (mgd.md_comboStatus == MusicalData.ComboStatus.ACHIEVED_FULL || mgd.md_comboStatus == MusicalData.ComboStatus.ACHIEVED_PERFECT);
				}

				// Each non-empty group adds one to the maximum, so a page counts at most 2
				// interior rewards however many avatars a group holds.
				if(getTypeInfoList [i].Count > 0) {
					m_panelInteriorReward.m_maxInteriorNum[parts]++;
					if (isUnlock) {
						m_panelInteriorReward.m_unlockInteriorNum[parts]++;
					}

					// 表示用パネルオン
					panels [i].m_baseObj.SetActive (true);

					// サムネイル画像まわり
					for (int j = 0; j < 5; j++) {					
						// Reads up to five entries. Each valid entry overwrites the panel's name,
						// lock icon and texture, so the last one found stays shown, and a warning
						// is logged for every entry after the first.
						if (j < getTypeInfoList [i].Count) {
							MasterData.TheatreAvatarMst getItem;
							getItem = Singleton<MasterStatus>.GetInstance ().GetTheatreAvatarMst (getTypeInfoList [i][j].theaterAvatarMstID);

							// A missing master row only logs a warning and leaves the panel's
							// previous contents in place.
							if (getItem == null) {
								Debug.LogWarning ("Warning:インテリア報酬情報が取得できません。表示条件と開放条件を見直してください@ID:" + getTypeInfoList [i] [j].theaterAvatarMstID);
							} else {

								// 複数報酬確認
								if (j > 0) {
									Debug.LogWarning ("Warning:紐づくインテリアが2つ以上あります。表示条件と開放条件を見直してください@ID:" + getTypeInfoList [i] [j - 1].theaterAvatarMstID + "&" + getTypeInfoList [i] [j].theaterAvatarMstID);
								}
								panels [i].m_LabelInfo.text = getItem.name;
								panels [i].m_SpriteOption.spriteName = isUnlock ? "reward_icon_unlock" : "reward_icon_lock";
								// The texture name is the asset name with the icon_ prefix.
								panels [i].m_TextureReward.mainTexture = m_textureLoderWrapper.GetTexture ("icon_" + getItem.unityasset);

								// インテリアアイコンオン
								panels [i].m_SpriteInteriorReward.gameObject.SetActive (true);
							} // 取得できない場合
						} // 残り有無
					} // サムネイル画像(for)
				} else {
					// 報酬なしが設定されてしまったら非表示
					panels [i].m_baseObj.SetActive (false);
				} // 対象報酬情報存在
				// アイコンnGrid再設定
				panels [i].m_baseObj.transform.parent.GetComponent<UIGrid> ().repositionNow = true;
			}

			// コンテンツ有り無し
			if (m_panelInteriorReward.m_maxInteriorNum[parts] > 0) {
				// With at least one group, the note is hidden and the complete mark shows only
				// when every group is unlocked; for example, 1 of 2 keeps the mark hidden.
				m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("PanelNote").gameObject.SetActive(false);

				m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("SpriteComplete").gameObject.SetActive(m_panelInteriorReward.m_maxInteriorNum[parts] == m_panelInteriorReward.m_unlockInteriorNum[parts]);
			
			} else {
				// With no groups, the complete mark is hidden and the empty-part note is shown.
				m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("SpriteComplete").gameObject.SetActive(false);
				m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("PanelNote/Panel/_Label").GetComponent<UILabel>().text = "このPartにはインテリア報酬はありません";
				m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("PanelNote").gameObject.SetActive(true);
			}

			// タップゲーム報酬
			intArray = new int[]{mgd.md_getTapGameRewardFlag};
			// Tap-game rewards reuse the combo slot layout and bit test, but with their own earned
			// flag.
			comboBit = new BitArray(intArray);
			for (int i = 0; i < MusicalData.MAX_COMBO_REWARD_TYPE_NUM; i++)
			{
				GameObject gameObj = m_panelTapGameReward.m_PanelCombo[parts].transform.FindChild("SpriteComboReward" + i).gameObject;
				// Tap-game rewards appear only for event opens or on the tap-game page, need a
				// non-null entry with a non-zero type, and are never shown for a MASTER rank song.
				// The single | evaluates both of its operands.
				if ((isEventFlag | PartIndex2Segment[parts] == MusicalData.Segment.TAPGAME) && mgd.mm_tapGameRewardList != null
					&& i < mgd.mm_tapGameRewardList.Length && mgd.mm_tapGameRewardList[i] != null &&
					(int)mgd.mm_tapGameRewardList[i].type != 0 &&
				    mgd.mm_rank != MusicalData.Rank.MASTER)
				{
					UIPanel upanel = gameObj.transform.FindChild ("Panel").GetComponent<UIPanel>();
					upanel.transform.FindChild ("Sprite").GetComponent<UISprite>().spriteName = mgd.mm_tapGameRewardList[i].GetSelectorRarityIcon();
					if(!comboBit[i])
					{
						upanel.transform.FindChild ("LabelInfo").GetComponent<UILabel>().color = new Color32(235, 84, 155, 255);
						upanel.transform.FindChild ("LabelInfo").GetComponent<UILabel>().text = "？？？";
						upanel.transform.FindChild ("TextureRewrd").GetComponent<UITexture>().mainTexture = null;
					}
					else
					{
						upanel.transform.FindChild ("LabelInfo").GetComponent<UILabel>().color = Color.black;
						upanel.transform.FindChild ("LabelInfo").GetComponent<UILabel>().text = mgd.mm_tapGameRewardList[i].GetRewardText();
						upanel.transform.FindChild ("TextureRewrd").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture(mgd.mm_tapGameRewardList[i].GetTextureName(true));
					}

					gameObj.gameObject.SetActive(true);
					upanel.Refresh();
				}
				else
				{
					gameObj.gameObject.SetActive(false);
				}
			}
			// Repositions the grid so hidden slots leave no gaps.
			m_panelTapGameReward.m_PanelCombo[parts].GetComponent<UIGrid>().repositionNow = true;
		} // ウィンドウセットアップ

		// セットアップワールドセッティングタブ
		public void SetupWorldSettingTab(SelectorMusicalData _smgd)
		{
			// Null and empty commentary both fall back to the placeholder label.
			if( _smgd.m_mstGroup.commentary_text != null && _smgd.m_mstGroup.commentary_text != string.Empty)
			{ //Flavor 文がNULLでなかったらレスポンスシートのデータを表示
				m_panelWorld.m_worldInformation.SetActive(true);
				m_panelWorld.m_infoLabel.gameObject.SetActive(false);
				m_panelWorld.m_musicalLabel.text = _smgd.MusicalTitleByInformation;
				m_panelWorld.m_flavorText.text = _smgd.m_mstGroup.commentary_text;
				m_panelWorld.m_vocalLabel.text = _smgd.m_mstGroup.vocalist;
			}
			else
			{//NULLの時は暫定文を表示
				m_panelWorld.m_worldInformation.SetActive(false);
				m_panelWorld.m_infoLabel.gameObject.SetActive(true);
			}
		}

		// 試す
		public void OpenTest()
		{
			// Opens with dummy data for the first part, with the event and ranking flags off.
			OpenWindow(SelectorMusicalData.GetDummyData(0, MusicalData.Rank.EASY, false), 0, false, false);
		}

		// スクロールの内容を動かす処理
		public void ScrollContents()
		{
			//全体のボタン
			foreach(TabSwitchAction tabSwitch in m_tabButtonManager.m_tabSwitchActionList)
			{
				// The colliders of every tab and of the exit button turn off while any part scroll
				// view is being dragged. isMovingScrollView is called once per button each frame.
				tabSwitch.GetComponent<BoxCollider>().enabled = isMovingScrollView();
			}
			m_panelTitle.m_buttonExit.GetComponent<BoxCollider>().enabled = isMovingScrollView();


			//DetailButton判定のタグ
			if (isDetailButtonFlag && !isEventFlag)
			{
				// In detail mode outside events, the current category's scroll panel decides
				// m_selectPart. While a jump is pending, the part is kept until the panel reaches
				// that page and the flag clears. After that, m_selectPart follows the panel's page
				// while it scrolls. Each case repeats this for its own panel.
				switch(RewardIndex2Segment[m_selectReward])
				{
				case RewardType.Rank:
					if(isTabChange && m_panelRankReward.m_scrollPanel.GetPageNo() == m_selectPart)
					{
						m_selectPart = m_panelRankReward.m_scrollPanel.GetPageNo();
						isTabChange = false;
					}
					else if(!isTabChange && m_panelRankReward.m_scrollPanel.IsWorking())
					{
						m_selectPart = m_panelRankReward.m_scrollPanel.GetPageNo();
					}
					break;
				case RewardType.Combo:
					if(isTabChange && m_panelComboReward.m_scrollPanel.GetPageNo() == m_selectPart)
					{
						m_selectPart = m_panelComboReward.m_scrollPanel.GetPageNo();
						isTabChange = false;
					}
					else if(!isTabChange && m_panelComboReward.m_scrollPanel.IsWorking())
					{
						m_selectPart = m_panelComboReward.m_scrollPanel.GetPageNo();
					}
					// The max-combo label is hidden on the tap-game page.
					m_panelComboReward.m_LabelMaxCombo.gameObject.SetActive(PartIndex2Segment[m_selectPart] != MusicalData.Segment.TAPGAME);
					break;
				case RewardType.Special:
					if(isTabChange && m_panelSpecialReward.m_scrollPanel.GetPageNo() == m_selectPart)
					{
						m_selectPart = m_panelSpecialReward.m_scrollPanel.GetPageNo();
						isTabChange = false;
					}
					else if(!isTabChange && m_panelSpecialReward.m_scrollPanel.IsWorking())
					{
						m_selectPart = m_panelSpecialReward.m_scrollPanel.GetPageNo();
					}
					break;
				case RewardType.Interior:
					if(isTabChange && m_panelInteriorReward.m_scrollPanel.GetPageNo() == m_selectPart)
					{
						m_selectPart = m_panelInteriorReward.m_scrollPanel.GetPageNo();
						isTabChange = false;
					}
					else if(!isTabChange && m_panelInteriorReward.m_scrollPanel.IsWorking())
					{
						m_selectPart = m_panelInteriorReward.m_scrollPanel.GetPageNo();
					}
					break;
				case RewardType.TapGame:
					if(isTabChange && m_panelTapGameReward.m_scrollPanel.GetPageNo() == m_selectPart)
					{
						m_selectPart = m_panelTapGameReward.m_scrollPanel.GetPageNo();
						isTabChange = false;
					}
					else if(!isTabChange && m_panelTapGameReward.m_scrollPanel.IsWorking())
					{
						m_selectPart = m_panelTapGameReward.m_scrollPanel.GetPageNo();
					}
					break;
				}
			}

			// m_selectPart indexes PartIndex2Segment; if that segment has no entry, the refresh
			// stops for this frame.
			MusicalGameData mgd = m_selectorMusicalData.m_mgdBySegment[(int)PartIndex2Segment[m_selectPart]];
			if (mgd == null) { return; }

			//曲名とパートの表示
			m_panelTitle.m_LabelTitle.text		= mgd.mm_title;
			MusicalGameUtill.SetupUILabelByRank(m_panelTitle.m_LabelRank, mgd.mm_rank);
			// SegmentName takes a 1-based part number, hence the +1.
			m_panelTitle.m_LabelSegment.text	= MusicalGameUtill.SegmentName(m_selectPart+1);
			// In detail mode on tab 0, the ranking tab, the segment label reads Full whatever page
			// is shown.
			if(isDetailButtonFlag && m_tabButtonManager.GetCurrentTabIndex() == 0)
			{
				m_panelTitle.m_LabelSegment.text	= "Full";
			}
			//タップゲーム報酬の時は特別に文字を変えて表示する
			if(RewardIndex2Segment[m_selectReward] == RewardType.TapGame)
			{
				// The tap-game category always shows the tap-game segment name, overriding both
				// labels above.
				m_panelTitle.m_LabelSegment.text	= MusicalGameUtill.Segment2Name(MusicalData.Segment.TAPGAME);
			}

			//パート(ボタン名)の装飾を決める
			for(int i = 0; i < PartNum; i ++)
			{
				// Only the part button at m_selectPart shows its active sprite; all others show
				// the passive one.
				m_panelCommonReward.m_activeTab[i].transform.FindChild("ActiveSprite").gameObject.SetActive(m_selectPart == i);
				m_panelCommonReward.m_activeTab[i].transform.FindChild("PassiveSprite").gameObject.SetActive(!(m_selectPart == i));
			}

			//ランク報酬
			m_panelRankReward.m_LabelHighScore.text 	= mgd.md_highScore.ToString();
			m_panelRankReward.m_LabelHighRank.text 		= mgd.GetHighRankText();

			// A static flag on another controller switches the high score to the tap-game score.
			if (SelRhythmMusicalController.isTapGame) {
				m_panelRankReward.m_LabelHighScore.text 	= mgd.md_highScoreTapGame.ToString();
			}

			//コンボ報酬表示
			for (int i = 0; i < MusicalData.MAX_COMBO_REWARD_NUM; i++)
			{
				// Missing or non-positive borders show a cover with empty text. m_LabelCombo holds
				// one extra label past MAX_COMBO_REWARD_NUM, which is handled below.
				if (i < mgd.mm_comboBorderList.Length && mgd.mm_comboBorderList[i] > 0)
				{
					m_panelComboReward.m_LabelCombo[i].GetComponent<UILabel>().text = mgd.mm_comboBorderList[i].ToString();
					m_panelComboReward.m_LabelCombo[i].transform.FindChild("SpriteCover").gameObject.SetActive(false);
				}
				else
				{
					m_panelComboReward.m_LabelCombo[i].GetComponent<UILabel>().text = string.Empty;
					m_panelComboReward.m_LabelCombo[i].transform.FindChild("SpriteCover").gameObject.SetActive(true);
				}
			}

			// The extra label is covered unless this part is the full segment.
			m_panelComboReward.m_LabelCombo[MusicalData.MAX_COMBO_REWARD_NUM].transform.FindChild("SpriteCover").gameObject.SetActive(mgd.mm_segment != MusicalData.Segment.FULL);
			// Shown as the best combo over the note count.
			m_panelComboReward.m_LabelMaxCombo.text		= mgd.md_maxCombo.ToString() + "/" + mgd.mt_maxNote.ToString();
			m_panelComboReward.m_SpriteOptionIcon.gameObject.SetActive(true);
			switch(mgd.md_comboStatus){
			case MusicalData.ComboStatus.ACHIEVED_FULL:
				m_panelComboReward.m_SpriteOptionIcon.spriteName = "cmn_fcombo_icon";
				break;
			case MusicalData.ComboStatus.ACHIEVED_PERFECT:
				m_panelComboReward.m_SpriteOptionIcon.spriteName = "cmn_pcombo_icon";
				break;
			default:
				m_panelComboReward.m_SpriteOptionIcon.gameObject.SetActive(false);
				break;
			}
			//特殊報酬
			m_panelSpecialReward.m_LabelPlayNum.text	= mgd.md_totalClearNum.ToString() + "回";

			//インテリア報酬
			m_panelInteriorReward.m_LabelMaxCombo.text		= mgd.md_maxCombo.ToString() + "/" + mgd.mt_maxNote.ToString();
			m_panelInteriorReward.m_LabelHighRank.text 		= mgd.GetHighRankText();
			// Uses the counts that SetupWindow stored for this page; in single-part mode, only the
			// opened page was filled by this open.
			m_panelInteriorReward.m_LabelUnlockNum.text	= m_panelInteriorReward.m_unlockInteriorNum[m_selectPart].ToString() + "/" + m_panelInteriorReward.m_maxInteriorNum[m_selectPart].ToString();

			// LabelUnlockNumが0かどうか
			if (m_panelInteriorReward.m_maxInteriorNum[m_selectPart] > 0) {
				// Hidden when the page has no interior groups.
				m_panelInteriorReward.m_LabelUnlockNum.gameObject.SetActive(true);
			} else {
				// 0の時非表示
				m_panelInteriorReward.m_LabelUnlockNum.gameObject.SetActive(false);
			}

			// Uses the same full/perfect combo icon rule as the combo panel.
			m_panelInteriorReward.m_SpriteOptionIcon.gameObject.SetActive(true);
			switch(mgd.md_comboStatus){
			case MusicalData.ComboStatus.ACHIEVED_FULL:
				m_panelInteriorReward.m_SpriteOptionIcon.spriteName = "cmn_fcombo_icon";
				break;
			case MusicalData.ComboStatus.ACHIEVED_PERFECT:
				m_panelInteriorReward.m_SpriteOptionIcon.spriteName = "cmn_pcombo_icon";
				break;
			default:
				m_panelInteriorReward.m_SpriteOptionIcon.gameObject.SetActive(false);
				break;
			}

			//タップゲーム表示の処理
			m_panelRankReward.m_LabelHighScore.gameObject.SetActive(PartIndex2Segment[m_selectPart] != MusicalData.Segment.TAPGAME);
			m_panelRankReward.m_LabelHighRank.gameObject.SetActive(PartIndex2Segment[m_selectPart] != MusicalData.Segment.TAPGAME);
			m_panelComboReward.m_PanelCombo [m_selectPart].transform.parent.FindChild ("PanelNote").gameObject.SetActive(PartIndex2Segment[m_selectPart] == MusicalData.Segment.TAPGAME);
			m_panelComboReward.m_PanelCombo[m_selectPart].GetComponent<UIGrid>().repositionNow = true;
			m_panelSpecialReward.m_LabelPlayNum.gameObject.SetActive(PartIndex2Segment[m_selectPart] != MusicalData.Segment.TAPGAME);
			m_panelSpecialReward.m_LabelPlayNumInfo.gameObject.SetActive(PartIndex2Segment[m_selectPart] != MusicalData.Segment.TAPGAME);
			m_panelInteriorReward.m_LabelHighRank.gameObject.SetActive(PartIndex2Segment[m_selectPart] != MusicalData.Segment.TAPGAME);
			m_panelInteriorReward.m_LabelMaxCombo.gameObject.SetActive(PartIndex2Segment[m_selectPart] != MusicalData.Segment.TAPGAME);

			// タップゲーム報酬の中央文字
			if(m_panelTapGameReward.m_PanelCombo [m_selectPart].
				transform.FindChild("SpriteComboReward0").gameObject.activeSelf)
			{
				// The choice depends on slot 0 alone: when it is shown, the label appears and the
				// note hides; otherwise the note appears.
				m_panelTapGameReward.m_PanelCombo[m_selectPart].transform.parent.FindChild("PanelNote").gameObject.SetActive(false);
				m_panelTapGameReward.m_PanelCombo[m_selectPart].transform.parent.FindChild("PanelLabel").gameObject.SetActive(true);
			}
			else
			{
				m_panelTapGameReward.m_PanelCombo[m_selectPart].transform.parent.FindChild("PanelNote").gameObject.SetActive(true);
				m_panelTapGameReward.m_PanelCombo[m_selectPart].transform.parent.FindChild("PanelLabel").gameObject.SetActive(false);
			}

			//スクロールパネルの表示
			m_panelRankReward.m_scrollPanel.SetPageNo(m_selectPart);
			m_panelComboReward.m_scrollPanel.SetPageNo(m_selectPart);
			m_panelSpecialReward.m_scrollPanel.SetPageNo(m_selectPart);
			m_panelInteriorReward.m_scrollPanel.SetPageNo(m_selectPart);
			m_panelTapGameReward.m_scrollPanel.SetPageNo(m_selectPart);
		}
	}
}
