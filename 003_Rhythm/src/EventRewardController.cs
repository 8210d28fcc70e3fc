/*
 * Builds the event reward screen. Update runs a step machine: it requests story data, waits until
 * the request ends, fills up to three tab windows with reward frames based on the event's config
 * type, and then selects the first tab. Each frame is a FramePrefab instance stacked downward
 * inside a window, with one ItemPrefab per reward asset and a badge that shows whether the
 * condition is met. Tab switches show one window, hide the others and reset the scroll view they
 * share. Awake must run first because the step machine and the frame builders use the windows and
 * tab manager it looks up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventRewardController : MonoBehaviour
{
	public GameObject FramePrefab;
	public GameObject ItemPrefab;

	/// <summary>
	/// One window per tab index 0 to 2. Awake fills them from ContainerWindow00 to
	/// ContainerWindow02, and the tab indices given to OnSwitchTab and UpdateFrame index straight
	/// into this array.
	/// </summary>
	private UnityEngine.GameObject[] m_window = new UnityEngine.GameObject[3];
	private UIScrollView m_scrollView;
	private TabButtonManager m_tabButton;
	/// <summary>
	/// Setup progress in Update: 0 sends the request, 1 waits, 2 builds frames, 3 selects the first
	/// tab and 4 idles. It defaults to 0, so setup starts on the first frame.
	/// </summary>
	private int m_step;

	private void Awake()
	{
		this.m_scrollView = base.transform.FindChild("PanelInfoFrame").GetComponent<UIScrollView>();
		this.m_tabButton = base.transform.FindChild("PanelTab/ContainerTabs").GetComponent<TabButtonManager>();
		this.m_tabButton.switchEvent = new TabButtonManager.SwitchDelegate(this.OnSwitchTab);
		for (int i = 0; i < m_window.Length; i++)
		{
			// The path is built by string concatenation, so i = 1 looks up
			// PanelInfoFrame/ContainerWindow01. Only single-digit indices fit this naming.
			this.m_window[i] = base.transform.FindChild("PanelInfoFrame/ContainerWindow0" + i).gameObject;
		}
	}

	private void OnSwitchTab(int index)
	{
		// Hiding every window first leaves exactly one active after the switch.
		foreach (GameObject obj2 in this.m_window)
		{
			obj2.gameObject.SetActive(false);
		}
		this.m_window[index].gameObject.SetActive(true);
		// All windows share one scroll view, so its position and scrollbars are reset for the
		// newly shown content.
		this.m_scrollView.ResetPosition();
		this.m_scrollView.UpdateScrollbars();
	}

	private void Update()
	{
		switch (this.m_step)
		{
			case 0:
				MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(false, true, true);
				// Moving to step 1 straight away keeps the request from being sent again on the
				// next frame.
				this.m_step = 1;
				break;

			case 1:
				// Polls once per frame, so frame building in step 2 runs only after the request
				// has ended.
				if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
				{
					this.m_step = 2;
				}
				break;

			case 2:
				{
					// Tab 0 is filled for every config type. Coop events compare rewards against
					// the ulong total event point, and the others compare point rewards against
					// the user's event point.
					if (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.COOP)
					{
						var rewardList = EventDataAccessor.Coop.GetCoopRewardList();
						UpdateFrameForCoop(0, rewardList, EventDataAccessor.Coop.GetTotalEventPoint());
						m_tabButton.SetTabLable(0, "到達報酬");
						m_tabButton.SetTabActive(0, true);

					}
					else
					{
						List<EventDataAccessor.PointReward> pointRewardList = EventDataAccessor.Common.GetPointRewardList();
						// The identity lambda in ConvertAll upcasts each PointReward to RewardIF,
						// so one UpdateFrame serves every reward kind.
						this.UpdateFrame(0, pointRewardList.ConvertAll<EventDataAccessor.RewardIF>(item => item), EventDataAccessor.Common.UserEventPoint);
						m_tabButton.SetTabLable(0, "pt到達報酬");
						m_tabButton.SetTabActive(0, true);
					}
					// Tabs 1 and 2 depend on the config type. SCORE fills ranking and vote ranking
					// when each is enabled. DRAMA fills story endings on tab 1 and ranking on tab
					// 2. POINT fills ranking on tab 1. Any other type, COOP included, leaves tabs
					// 1 and 2 untouched.
					switch (EventDataAccessor.Common.configType)
					{
						case EventDataAccessor.ConfigType.SCORE:
							if (EventDataAccessor.Common.isEnableRanking)
							{
								List<EventDataAccessor.RankingReward> rankingRewardList = EventDataAccessor.Common.GetRankingRewardList();
								// Passing -1 as progress makes UpdateFrame use clear type 0, which
								// hides the badge on every ranking frame.
								this.UpdateFrame(1, rankingRewardList.ConvertAll<EventDataAccessor.RewardIF>(item => item), -1);
								m_tabButton.SetTabLable(1, "総合ランキング");
								m_tabButton.SetTabActive(1, true);
							}
							else
							{
								m_tabButton.SetTabActive(1, false);
							}
							if (EventDataAccessor.Common.isEnableVoteRanking)
							{
								List<EventDataAccessor.RankingReward> voteRankingRewardList = EventDataAccessor.Common.GetVoteRankingRewardList();
								this.UpdateFrame(2, voteRankingRewardList.ConvertAll<EventDataAccessor.RewardIF>(item => item), -1);
								m_tabButton.SetTabLable(2, "キャラ貢献");
								m_tabButton.SetTabActive(2, true);
							}
							else
							{
								m_tabButton.SetTabActive(2, false);
							}
							break;

						case EventDataAccessor.ConfigType.DRAMA:
							{
								List<EventDataAccessor.StoryContents> storyContentsList = EventDataAccessor.Drama.GetStoryContentsList();
								// Endings are judged on the user's event point, and UpdateFrame
								// also requires that the story has been read.
								this.UpdateFrame(1, storyContentsList.ConvertAll<EventDataAccessor.RewardIF>(item => item), EventDataAccessor.Common.UserEventPoint);
								m_tabButton.SetTabLable(1, "エンディング報酬");
								m_tabButton.SetTabActive(1, true);
								if (EventDataAccessor.Common.isEnableRanking)
								{
									List<EventDataAccessor.RankingReward> rankingRewardList2 = EventDataAccessor.Common.GetRankingRewardList();
									this.UpdateFrame(2, rankingRewardList2.ConvertAll<EventDataAccessor.RewardIF>(item => item), -1);
									m_tabButton.SetTabLable(2, "ランキング報酬");
									m_tabButton.SetTabActive(2, true);
								}
								else
								{
									m_tabButton.SetTabActive(2, false);
								}
								break;
							}
						case EventDataAccessor.ConfigType.POINT:
							if (EventDataAccessor.Common.isEnableRanking)
							{
								List<EventDataAccessor.RankingReward> rankingRewardList3 = EventDataAccessor.Common.GetRankingRewardList();
								this.UpdateFrame(1, rankingRewardList3.ConvertAll<EventDataAccessor.RewardIF>(item => item), -1);
								m_tabButton.SetTabLable(1, "ランキング報酬");
								m_tabButton.SetTabActive(1, true);
							}
							else
							{
								m_tabButton.SetTabActive(1, false);
							}
							break;

						default:
							break;
					}
					this.m_step = 3;
					break;
				}
			case 3:
				// Runs one frame after the windows are filled, so the first tab opens on content
				// that is already built.
				this.m_tabButton.SelectTab(0, true);
				this.m_step = 4;
				break;

			case 4:
				break;
		}
	}

	/// <summary>
	/// Stacks one frame per reward entry that has assets, using x as the running downward offset.
	/// When num is -1, clear type 0 hides the badge. Otherwise the clear type is 2 when the terms
	/// are met and 1 when they are not. Example: entries with 2 and 1 assets get heights 220 and
	/// 140 and are placed at y 0 and y -225, and a following frame would go at y -370.
	/// </summary>
	private void UpdateFrame(int index, List<EventDataAccessor.RewardIF> rewardList, int num = -1)
	{
		int x = 0;
		for (int i = 0; i < rewardList.Count; i++)
		{
			// Entries with an empty reward list are skipped and take up no vertical space.
			if (rewardList[i].GetRewardList().Count != 0)
			{
				GameObject obj2 = UnityEngine.Object.Instantiate(this.FramePrefab) as GameObject;
				obj2.transform.parent = this.m_window[index].transform;
				obj2.transform.localScale = Vector3.one;
				obj2.transform.localPosition = new Vector3(0f, (float) x, 0f);
				SpriteFrame frame = new SpriteFrame(obj2.transform, this.ItemPrefab);
				bool isTermsMeet = rewardList[i].IsTermsMeet(num);
				// A story entry whose point terms are met still counts as unmet until the user has
				// read that story.
				if (rewardList[i] is EventDataAccessor.StoryContents && isTermsMeet && !EventDataAccessor.Drama.IsUserReadStory((EventDataAccessor.StoryContents) rewardList[i]))
				{
					isTermsMeet = false;
				}
				frame.SetParameter("獲得条件：" + rewardList[i].GetRewardTermsLabel(), rewardList[i].GetRewardList(), (num == -1) ? 0 : (isTermsMeet ? 2 : 1));
				// SetParameter has already set the height, so the offset moves past this frame
				// plus a 5-unit gap.
				x -= frame.m_SpriteFrame.height + 5;
			}
		}
	}

	/// <summary>
	/// Uses the same stacking as UpdateFrame, but progress is a ulong total and the badge is always
	/// shown: 2 when met, 1 when not.
	/// </summary>
	private void UpdateFrameForCoop(int index, List<EventDataAccessor.CoopReward> rewardList, ulong num)
	{
		int x = 0;
		for (int i = 0; i < rewardList.Count; i++)
		{
			if (rewardList[i].GetRewardList().Count != 0)
			{
				GameObject obj2 = UnityEngine.Object.Instantiate(this.FramePrefab) as GameObject;
				obj2.transform.parent = this.m_window[index].transform;
				obj2.transform.localScale = Vector3.one;
				obj2.transform.localPosition = new Vector3(0f, (float) x, 0f);
				SpriteFrame frame = new SpriteFrame(obj2.transform, this.ItemPrefab);
				bool isTermsMeet = rewardList[i].IsTermsMeet(num);
				frame.SetParameter("獲得条件：" + rewardList[i].GetRewardTermsLabel(), rewardList[i].GetRewardList(), isTermsMeet ? 2 : 1);
				x -= frame.m_SpriteFrame.height + 5;
			}
		}
	}

	/// <summary>
	/// Wraps one instantiated frame. The constructor looks up its sprite, title label, clear badge
	/// and reward container, and SetParameter then fills them and spawns one item per asset.
	/// </summary>
	private class SpriteFrame
	{
		public GameObject m_ItemPrefab;
		public UISprite m_SpriteClear;
		public UISprite m_SpriteFrame;
		public UILabel m_LabelTitle;
		public Transform m_ContainerReward;

		public SpriteFrame(Transform tr, GameObject prefab)
		{
			this.m_ItemPrefab = prefab;
			this.m_SpriteFrame = tr.GetComponent<UISprite>();
			this.m_LabelTitle = tr.FindChild("LabelTitle").GetComponent<UILabel>();
			this.m_SpriteClear = tr.FindChild("SpriteClear").GetComponent<UISprite>();
			this.m_ContainerReward = tr.FindChild("ContainerReward").transform;
		}

		public void OnFinishedLoadTex(UITexture tex_)
		{
			// Hides the texture's LoadingIcon child if it has one. The check covers items that
			// have no such child.
			Transform transform = tex_.transform.FindChild("LoadingIcon");
			if (transform != null)
			{
				transform.gameObject.SetActive(false);
			}
		}

		public void SetParameter(string title, List<AssetData.Asset> assetList, int clearType)
		{
			this.m_LabelTitle.text = title;
			// Height grows by 80 per asset plus 60, so 3 assets give 300. UpdateFrame reads this
			// value to place the next frame.
			this.m_SpriteFrame.height = (assetList.Count * 80) + 60;
			// Clear type 0 hides the badge. Type 2 shows the achieved sprite, and any other
			// nonzero value shows the not-achieved sprite.
			this.m_SpriteClear.gameObject.SetActive(clearType != 0);
			this.m_SpriteClear.spriteName = (clearType == 2) ? "event_reward_achieve" : "event_reward_noachieve";

			for (int i = 0; i < assetList.Count; i++)
			{
				GameObject obj2 = UnityEngine.Object.Instantiate(this.m_ItemPrefab) as GameObject;
				obj2.transform.parent = this.m_ContainerReward;
				obj2.transform.localScale = Vector3.one;
				obj2.transform.localPosition = new Vector3(0f, 0f, 0f);
				UITexture component = obj2.transform.GetComponent<UITexture>();
				UILabel label = obj2.transform.FindChild("_Sprite/LabelRewrd").GetComponent<UILabel>();
				UISprite sprite = obj2.transform.FindChild("_Sprite/SpriteAgree").GetComponent<UISprite>();
				component.gameObject.SetActive(true);
				// Loads the small icon into the item texture and registers OnFinishedLoadTex as
				// the callback. The callback object itself is not kept.
				new TextureAssetCallBack(ref component, assetList[i].fileIconS, new TextureAssetCallBack.CallBack(this.OnFinishedLoadTex));
				string nameText = Singleton<ValreTo>.GetInstance().GetNameFromLocalMaster((AssetData.TYPE) assetList[i].assetType, assetList[i].assetId, true);
				label.text = nameText + " ×" + assetList[i].assetNum;

				// Asset type 16 shows the name without a count and turns on a rarity line: 1 is
				// copper, 2 silver and 3 gold. Any other rarity leaves the sprite name unchanged.
				if (assetList[i].assetType == 16) {
					label.text = nameText;
					sprite.gameObject.SetActive(true);
					switch (assetList[i].dropRarity)
					{
						case 1:
						sprite.spriteName = "event_ranking_line_copper";
						break;

						case 2:
						sprite.spriteName = "event_ranking_line_silver";
						break;

						case 3:
						sprite.spriteName = "event_ranking_line_gold";
						break;
					}
				}
			}
		}
	}


}
