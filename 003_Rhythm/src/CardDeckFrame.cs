/*
 * Builds and refreshes one deck panel of seven card thumbnails, and can show the deck's
 * performance and toughness as labels or as a stacked gauge. Init creates the thumbnails from the
 * deck's card list and then calls UpdateDeckStatus, which computes neutral deck parameters and
 * fills the name, team and leader-skill widgets. UpdateDeckStatusByRhythm recomputes the
 * parameters for one performance and friend, toggles the per-card effects, shows the tab bar and
 * feeds the nested ParamGageController. Setting caches child components once behind mIsSetting,
 * and both Awake and Init call it, so Init works even before Awake has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardDeckFrame : MonoBehaviour
{
	/// <summary>
	/// Local positions of the thumbnail slots, relative to CastFrame; slot 0 is the leader slot.
	/// Its length sets how many thumbnails Init creates, so the deck's cardList needs at least this
	/// many entries.
	/// </summary>
	private readonly Vector3[] CastFramePos = new Vector3[]
	{
		new Vector3(118f, -26f, 0f),
		new Vector3(-120f, 38f, 0f),
		new Vector3(356f, 38f, 0f),
		new Vector3(-356f, 38f, 0f),
		new Vector3(-120f, -89f, 0f),
		new Vector3(356f, -89f, 0f),
		new Vector3(-356f, -89f, 0f)
	};

	public GameObject MainFrame;

	public GameObject CastFrame;

	/// <summary>
	/// Index 1 is instantiated for slot 0 and index 0 for every other slot.
	/// </summary>
	public GameObject[] CastFramePrefab = new GameObject[2];

	public GameObject NameLabelFrame;

	public GameObject NameSubLabelFrame;

	public GameObject TeamLabelFrame;

	public GameObject LabelStaminaFrame;

	public GameObject LabelPerformanceFrame;

	public GameObject InfoButtonContainer;

	public UISprite MainDeckFrame;

	public GameObject LabelLeaderSkillFrame;

	public GameObject BtnPositionFrame;

	public GameObject BtnAutoFrame;

	public GameObject BtnSelectEnabledFrame;

	public GameObject BtnSelectDisabledFrame;

	public GameObject BtnResetFrame;

	public UIButtonCustom BtnDeckDispType;

	/// <summary>
	/// Value labels are found in Setting; the friend and series labels are only made visible by
	/// UpdateDeckStatusByRhythm.
	/// </summary>
	private UILabel m_labelPerformance;

	private UILabel m_labelToughness;

	private UILabel m_labelPerformanceFriend;

	private UILabel m_labelToughnessFriend;

	private UILabel m_labelPerformanceSeries;

	private UILabel m_labelToughnessSeries;

	private UILabel m_labelinfoButton;

	private Animation m_animPerformanceParam;

	private Animation m_animToughnessParam;

	[SerializeField]
	public TabButtonManager m_tabButtonManager;

	private CardMainController mController;

	private DeckMainListBaseInterface mDeckMainListBaseInterface;

	private CardDialogCtrl mDialogCtrl;

	private CardThumbnailInterface mCardThumbnailDefaultInterface;

	private CardThumbnailMoveInterface mCardThumbnailMoveInterface;

	private CardDeckFrame.TYPE kDeckFrameType;

	private List<CardThumbnail> mThumbnailList = new List<CardThumbnail>();

	/// <summary>
	/// Set by Init and UpdateDeckStatus; the rename dialog reads its name for the first prompt.
	/// </summary>
	private DeckData mDackData;

	/// <summary>
	/// Replaced with a new instance on each status update, so callers of deckParameter see the most
	/// recent calculation.
	/// </summary>
	private Rhythm.RhythmGameData.DeckParameter mDeckParameter;

	private int m_musicalGroupMstId;

	/// <summary>
	/// Null means the rename dialog opens fresh; a non-null value holds the prompt for a reopen
	/// after a rejected name, and the previous input is kept.
	/// </summary>
	private string mDialogNameChangeMsg;

	private CardDeckFrame.ParamGageController m_paramGageController;

	/// <summary>
	/// Passed to every thumbnail created in SetCastFrame and overwritten by ChangeDeckDispType.
	/// </summary>
	private CardThumbnail.DeckParameterType m_currentDeckParameterType;

	/// <summary>
	/// Guards Setting so the component lookups and the tab event wiring run once, whichever of
	/// Awake or Init comes first.
	/// </summary>
	private bool mIsSetting;

	public void SetCardMainController(CardMainController _controller)
	{
		this.mController = _controller;
	}

	public void SetDeckMainListBase(DeckMainListBaseInterface _interface)
	{
		this.mDeckMainListBaseInterface = _interface;
	}

	public void SetDialogCtrl(CardDialogCtrl _dialog)
	{
		this.mDialogCtrl = _dialog;
	}

	public void SetCardThumbnailInterface(CardThumbnailInterface _default, CardThumbnailMoveInterface _move = null)
	{
		this.mCardThumbnailDefaultInterface = _default;
		this.mCardThumbnailMoveInterface = _move;
	}

	public List<CardThumbnail> thumbnailList
	{
		get
		{
			return this.mThumbnailList;
		}
	}

	public DeckData dackData
	{
		get
		{
			return this.mDackData;
		}
	}

	public Rhythm.RhythmGameData.DeckParameter deckParameter
	{
		get
		{
			return this.mDeckParameter;
		}
	}

	/// <summary>
	/// Caches the value labels, the info-button label, the tab manager and the two parameter
	/// animations. The FindChild paths are fixed, so a missing child makes the following
	/// GetComponent call throw.
	/// </summary>
	private void Setting()
	{
		if (this.mIsSetting)
		{
			return;
		}
		this.mIsSetting = true;
		this.m_paramGageController = new CardDeckFrame.ParamGageController(base.transform.FindChild("MainFrame/CastFrame/ParamGageContainer"));
		this.m_labelPerformance = this.LabelPerformanceFrame.transform.SafeFind("ImgIcon/LabelValue").GetComponent<UILabel>();
		this.m_labelPerformanceFriend = this.LabelPerformanceFrame.transform.SafeFind("ImgIconFriend/LabelValue").GetComponent<UILabel>();
		this.m_labelPerformanceSeries = this.LabelPerformanceFrame.transform.SafeFind("ImgIconSeries/LabelValue").GetComponent<UILabel>();
		this.m_labelToughness = this.LabelStaminaFrame.transform.SafeFind("ImgIcon/LabelValue").GetComponent<UILabel>();
		this.m_labelToughnessFriend = this.LabelStaminaFrame.transform.SafeFind("ImgIconFriend/LabelValue").GetComponent<UILabel>();
		this.m_labelToughnessSeries = this.LabelStaminaFrame.transform.SafeFind("ImgIconSeries/LabelValue").GetComponent<UILabel>();
		this.m_labelinfoButton = this.CastFrame.transform.FindChild("InfoButtonContainer/SubButton/ButtonImage/ButtonLabel").GetComponent<UILabel>();
		this.m_labelinfoButton.text = "キャストLv";
		this.m_tabButtonManager = this.CastFrame.transform.FindChild("ContainerTabs").GetComponent<TabButtonManager>();
		// The tab bar stays hidden until UpdateDeckStatusByRhythm shows it.
		this.m_tabButtonManager.switchEvent = new TabButtonManager.SwitchDelegate(this.OnSwitchTab);
		this.m_tabButtonManager.gameObject.SetActive(false);
		this.m_animPerformanceParam = this.LabelPerformanceFrame.transform.GetComponent<Animation>();
		this.m_animToughnessParam = this.LabelStaminaFrame.transform.GetComponent<Animation>();
	}

	private void Awake()
	{
		this.Setting();
	}

	private void Start()
	{
	}

	/// <summary>
	/// Tab 0 shows the gauge and hides the numeric labels; any other index does the reverse and
	/// replays the label animation from time 0. The gauge stays hidden even on tab 0 if its Setup
	/// found no S border.
	/// </summary>
	public void OnSwitchTab(int index)
	{
		if (index == 0)
		{
			this.LabelStaminaFrame.gameObject.SetActive(false);
			this.LabelPerformanceFrame.gameObject.SetActive(false);
			this.m_paramGageController.SetActive(true);
		}
		else
		{
			this.LabelStaminaFrame.gameObject.SetActive(true);
			this.LabelPerformanceFrame.gameObject.SetActive(true);
			this.m_paramGageController.SetActive(false);
			this.m_animPerformanceParam["guiRhythmDeckParamAnime0"].time = 0f;
			this.m_animToughnessParam["guiRhythmDeckParamAnime0"].time = 0f;
			this.m_animPerformanceParam.Play("guiRhythmDeckParamAnime0");
			this.m_animToughnessParam.Play("guiRhythmDeckParamAnime0");
		}
	}

	/// <summary>
	/// Reads slot 0, so the thumbnail list must not be empty; returns null when the leader slot
	/// holds no card.
	/// </summary>
	public CardData GetLeaderCardData()
	{
		CardData thumbnailCardData = this.mThumbnailList[0].ThumbnailCardData;
		if (thumbnailCardData == null)
		{
			return null;
		}
		return thumbnailCardData;
	}

	/// <summary>
	/// Empty slots are skipped, so the result can hold fewer than seven ids; the order follows the
	/// slots.
	/// </summary>
	public List<ulong> GetCardDataIdList()
	{
		List<ulong> list = new List<ulong>();
		foreach (CardThumbnail current in this.mThumbnailList)
		{
			CardData thumbnailCardData = current.ThumbnailCardData;
			if (thumbnailCardData != null)
			{
				list.Add(thumbnailCardData.dataId);
			}
		}
		return list;
	}

	/// <summary>
	/// Destroys the thumbnail objects and empties the list, so Init can rebuild them. Init adds to
	/// the list without clearing it, so Reset is needed before a second Init.
	/// </summary>
	public void Reset()
	{
		foreach (CardThumbnail current in this.mThumbnailList)
		{
			UnityEngine.Object.Destroy(current.gameObject);
		}
		while (this.mThumbnailList.Count > 0)
		{
			this.mThumbnailList.RemoveAt(0);
		}
	}

	/// <summary>
	/// Creates one thumbnail for each CastFramePos entry, applies the frame type, then refreshes
	/// labels. When CastFrame is null, no thumbnails are created, but UpdateDeckStatus still runs.
	/// </summary>
	public void Init(DeckData _data, CardDeckFrame.TYPE _type)
	{
		this.Setting();
		this.mDackData = _data;
		if (this.CastFrame != null)
		{
			// The leader slot uses the other prefab and is named "0"; the rest are named by their
			// slot index.
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.CastFramePrefab[1]);
			gameObject.name = "0";
			this.SetCastFrame(this.CastFrame.transform, gameObject, 0, _data);
			for (int i = 1; i < this.CastFramePos.Length; i++)
			{
				gameObject = (GameObject)UnityEngine.Object.Instantiate(this.CastFramePrefab[0]);
				gameObject.name = i.ToString();
				this.SetCastFrame(this.CastFrame.transform, gameObject, i, _data);
			}
			this.SetDeckFrameType(_type);
		}
		this.UpdateDeckStatus(_data);
	}

	/// <summary>
	/// Looks the slot's card up by cardDataId in UserStatus; the thumbnail receives whatever that
	/// returns, and the null checks elsewhere in this class treat null as an empty slot. Thumbnails
	/// are numbered from 1, so slot 0 shows number 1.
	/// </summary>
	private void SetCastFrame(Transform _parent, GameObject _obj, int _idx, DeckData _deck_data)
	{
		CardThumbnail component = _obj.GetComponent<CardThumbnail>();
		DeckData.DeckDetail deckDetail = _deck_data.cardList[_idx];
		CardData cardData = Singleton<UserStatus>.GetInstance().GetCardData(deckDetail.cardDataId);
		CardThumbnail.CardThumbnailInitParam param = new CardThumbnail.CardThumbnailInitParam(_idx + 1, cardData)
		{
			isUseNumber = true,
			isDispLevel = true,
			dpt = this.m_currentDeckParameterType
		};
		component.Init(param);
		component.SetInterface(this.mCardThumbnailDefaultInterface, this.mCardThumbnailMoveInterface);
		this.mThumbnailList.Add(component);
		// Assigning parent keeps the world position, so the local position and scale are set
		// afterwards to place the thumbnail relative to CastFrame.
		_obj.transform.parent = _parent;
		_obj.transform.localPosition = this.CastFramePos[_idx];
		_obj.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	/// <summary>
	/// SELECT leaves the thumbnails as they are; EXCHANGE switches every thumbnail already in the
	/// list to DECK_POSITION. Thumbnails created later are not changed.
	/// </summary>
	public void SetDeckFrameType(CardDeckFrame.TYPE _type)
	{
		this.kDeckFrameType = _type;
		switch (_type)
		{
		case CardDeckFrame.TYPE.SELECT:
			break;
		case CardDeckFrame.TYPE.EXCHANGE:
			foreach (CardThumbnail current in this.mThumbnailList)
			{
				current.SetThumbnailType(CardThumbnail.TYPE.DECK_POSITION);
			}
			break;
		}
	}

	/// <summary>
	/// Leaves the panel unchanged when the performance or its musical group is missing from the
	/// master data. Otherwise the parameters include that group's series, the performance's
	/// attribute and the friend.
	/// </summary>
	public void UpdateDeckStatusByRhythm(DeckData _data, int musicalMstId, PlayerData.Friend friendData)
	{
		MasterData.PerformMst performMst = Singleton<MasterStatus>.GetInstance().GetPerformMst(musicalMstId);
		if (performMst == null)
		{
			return;
		}
		MasterData.PerformMusicalGroup performMusicalGroup = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup(performMst.perform_publicly_musical_group_mst_id);
		if (performMusicalGroup == null)
		{
			return;
		}
		this.m_musicalGroupMstId = performMusicalGroup.group_mst_id;
		this.mDeckParameter = new Rhythm.RhythmGameData.DeckParameter();
		this.mDeckParameter.CalcDeckParameter(Singleton<UserStatus>.GetInstance(), _data, performMusicalGroup.series_mst_id, (CardData.ATTRIBUTE)performMst.attribute, friendData);
		this.m_labelPerformance.text = this.deckParameter.TotalPerformance.ToString();
		this.m_labelToughness.text = this.deckParameter.TotalToughness.ToString();
		// The friend and series breakdown and the label animations are shown only when this
		// component is active and enabled; otherwise they are hidden and the animations stop.
		if (base.isActiveAndEnabled)
		{
			this.m_labelPerformanceFriend.parent.gameObject.SetActive(true);
			this.m_labelToughnessFriend.parent.gameObject.SetActive(true);
			this.m_labelPerformanceSeries.parent.gameObject.SetActive(true);
			this.m_labelToughnessSeries.parent.gameObject.SetActive(true);
			this.m_labelPerformanceFriend.text = "(" + CardDeckFrame.ParamGageController.GetFriendAddPerformance(this.deckParameter).ToString() + ")";
			this.m_labelToughnessFriend.text = "(" + CardDeckFrame.ParamGageController.GetFriendAddToughness(this.deckParameter).ToString() + ")";
			this.m_labelPerformanceSeries.text = this.mDeckParameter.SeriesBonusPerformance.ToString();
			this.m_labelToughnessSeries.text = "--";
			// Playback starts only when the Animation is disabled, so a second update does not
			// restart a running animation.
			if (!this.m_animPerformanceParam.enabled)
			{
				this.m_animPerformanceParam.enabled = true;
				this.m_animPerformanceParam.Play("guiRhythmDeckParamAnime0");
			}
			if (!this.m_animToughnessParam.enabled)
			{
				this.m_animToughnessParam.enabled = true;
				this.m_animToughnessParam.Play("guiRhythmDeckParamAnime0");
			}
		}
		else
		{
			this.m_labelPerformanceFriend.parent.gameObject.SetActive(false);
			this.m_labelToughnessFriend.parent.gameObject.SetActive(false);
			this.m_labelPerformanceSeries.parent.gameObject.SetActive(false);
			this.m_labelToughnessSeries.parent.gameObject.SetActive(false);
			this.m_animPerformanceParam.Stop();
			this.m_animToughnessParam.Stop();
		}
		CardDeckFrame.UpdateDeckLeaderSkill(base.transform.FindChild("MainFrame/CastFrame/LeaderRhythmSkillLabelFrame/ContainerMine"), this.GetLeaderCardData(), false);
		// The friend container shows the NG state only when friend data exists and its friend flag
		// is false; with no friend data it shows the empty-skill state.
		CardDeckFrame.UpdateDeckLeaderSkill(base.transform.FindChild("MainFrame/CastFrame/LeaderRhythmSkillLabelFrame/ContainerFreind"), (friendData != null) ? friendData.leaderCardData : null, friendData != null && !friendData.friend);
		foreach (CardThumbnail current in this.thumbnailList)
		{
			// Each effect is turned off before it is tested, so thumbnails do not keep effects
			// from an earlier performance.
			current.ShowAttributeEffect(false);
			// A performance attribute value of 4 lights the attribute effect on every slot that
			// holds a card.
			if (current.ThumbnailCardData != null && ((int)current.ThumbnailCardData.attribute == performMst.attribute || performMst.attribute == 4))
			{
				current.ShowAttributeEffect(true);
			}
			current.ShowSeriesEffect(false, 0);
			// A series id of 0 never matches, even when the group's series id is also 0.
			if (current.ThumbnailCardData != null && current.ThumbnailCardData.seriesMstId != 0 && current.ThumbnailCardData.seriesMstId == performMusicalGroup.series_mst_id)
			{
				current.ShowSeriesEffect(true, current.ThumbnailCardData.awake);
			}
			current.ShowEventEffect(false, true);
			if (current.ThumbnailCardData != null && EventDataAccessor.Common.isEventEnable)
			{
				MasterData.EventSpecialEffectCard eventSpecialEffectCard = EventDataAccessor.Common.GetEventSpecialEffectCard(current.ThumbnailCardData.mstId);
				if (eventSpecialEffectCard != null)
				{
					// In SCORE events, groups that are not event musicals show the ticket flavour
					// of the effect if ticket_magni is positive; every other case shows the point
					// flavour if point_magni is positive.
					if (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE && !EventDataAccessor.Common.CheckEventMusicalByMusicalGroupId(performMusicalGroup.group_mst_id))
					{
						if (eventSpecialEffectCard.ticket_magni > 0f)
						{
							current.ShowEventEffect(true, false);
						}
					}
					else if (eventSpecialEffectCard.point_magni > 0f)
					{
						current.ShowEventEffect(true, true);
					}
				}
			}
			if (current.ThumbnailCardData != null)
			{
				current.ShowComboRewardBoostEffect(current.ThumbnailCardData.IsEnableComboRewardBoost(performMusicalGroup.group_mst_id));
			}
		}
		// The gauge is configured after the tab is selected; Setup sets its visibility itself from
		// the S border.
		this.m_tabButtonManager.gameObject.SetActive(true);
		this.m_tabButtonManager.SelectTab(0, true);
		this.m_paramGageController.Setup(this.mDeckParameter, performMst.performance_border_s, performMst.performance_border_c);
	}

	/// <summary>
	/// Computes neutral parameters with series 0, ATTRIBUTE.NO and no friend, and shows base values
	/// that exclude the friend.
	/// </summary>
	public void UpdateDeckStatus(DeckData _data)
	{
		this.mDeckParameter = new Rhythm.RhythmGameData.DeckParameter();
		this.mDeckParameter.CalcDeckParameter(Singleton<UserStatus>.GetInstance(), _data, 0, CardData.ATTRIBUTE.NO, null);
		this.mDackData = _data;
		this.NameLabelFrame.transform.SafeFind("LabelName").GetSafeComponent<UILabel>().text = _data.name;
		this.NameSubLabelFrame.transform.SafeFind("LabelName").GetSafeComponent<UILabel>().text = _data.name;
		this.TeamLabelFrame.transform.SafeFind("LabelName").GetSafeComponent<UILabel>().text = _data.nickname;
		this.m_labelPerformance.text = this.deckParameter.BasePerformanceExceptFriend.ToString();
		this.m_labelToughness.text = this.deckParameter.BaseToughnessExceptFriend.ToString();
		// With a controller, the main-deck icons and frame follow mainFlg, and the frame's
		// position and height depend on the controller mode; in modes not listed here, the frame
		// keeps its current layout. Without a controller, the icons are hidden and the frame is
		// made transparent.
		if (this.mController != null)
		{
			this.NameLabelFrame.transform.SafeFind("IconMain").gameObject.SetActive(_data.mainFlg == DeckData.TYPE.MAIN);
			this.NameSubLabelFrame.transform.SafeFind("IconMain").gameObject.SetActive(_data.mainFlg == DeckData.TYPE.MAIN);
			this.SetActiveByMainDeckFrame(_data.mainFlg == DeckData.TYPE.MAIN);
			UISprite mainDeckFrame = this.MainDeckFrame;
			if (this.mController.Mode == CardMainController.MODE.DECK_POSITION_CHENGE)
			{
				mainDeckFrame.transform.localPosition = new Vector3(0f, -42f, 0f);
				mainDeckFrame.height = 315;
			}
			else if (this.mController.Mode == CardMainController.MODE.DECK_MAIN)
			{
				if (this.mController is CardMainPanelByRhythm)
				{
					mainDeckFrame.transform.localPosition = new Vector3(0f, -41f, 0f);
					mainDeckFrame.height = 402;
				}
				else
				{
					mainDeckFrame.transform.localPosition = new Vector3(0f, -20f, 0f);
					mainDeckFrame.height = 360;
				}
			}
			else if (this.mController.Mode == CardMainController.MODE.DIALOG)
			{
				mainDeckFrame.transform.localPosition = new Vector3(0f, -40f, 0f);
				mainDeckFrame.height = 403;
			}
		}
		else
		{
			this.NameLabelFrame.transform.SafeFind("IconMain").gameObject.SetActive(false);
			this.NameSubLabelFrame.transform.SafeFind("IconMain").gameObject.SetActive(false);
			this.SetActiveByMainDeckFrame(false);
		}
		CardDeckFrame.UpdateDeckLeaderSkill(this.LabelLeaderSkillFrame.transform, this.GetLeaderCardData(), false);
	}

	/// <summary>
	/// Each thumbnail switches its own display type and returns it. The field keeps the value from
	/// the last thumbnail, and the info label follows that value. With an empty list, the field is
	/// unchanged and the label is set for its current value.
	/// </summary>
	public void ChangeDeckDispType()
	{
		bool isEventEnable = EventDataAccessor.Common.isEventEnable;
		foreach (CardThumbnail current in this.mThumbnailList)
		{
			this.m_currentDeckParameterType = current.ChangeDeckParameter(isEventEnable);
		}
		// Any type not listed in the switch leaves the label empty.
		string text = string.Empty;
		switch (this.m_currentDeckParameterType)
		{
		case CardThumbnail.DeckParameterType.LEVEL:
			text = "キャストLv";
			break;
		case CardThumbnail.DeckParameterType.PERFORMANCE:
			text = "パフォーマンス";
			break;
		case CardThumbnail.DeckParameterType.TOUGHNESS:
			text = "タフネス";
			break;
		case CardThumbnail.DeckParameterType.SKILL:
			text = "スキル";
			break;
		case CardThumbnail.DeckParameterType.LOVE_LEVEL:
			text = "ラブLv";
			break;
		case CardThumbnail.DeckParameterType.POINT_BONUS:
			text = "ポイントボーナス";
			break;
		case CardThumbnail.DeckParameterType.TICKET_BONUS:
			text = "チケットボーナス";
			break;
		}
		this.m_labelinfoButton.text = text;
	}

	/// <summary>
	/// Keeps the frame object active and only switches its colour between clear and white, so the
	/// layout set in UpdateDeckStatus still applies while it is invisible.
	/// </summary>
	private void SetActiveByMainDeckFrame(bool isActive)
	{
		this.MainDeckFrame.gameObject.SetActive(true);
		this.MainDeckFrame.color = ((!isActive) ? Color.clear : Color.white);
	}

	/// <summary>
	/// Shared by the own and friend leader-skill containers. When isNgByNoFriend is true, the skill
	/// widgets are hidden and LabelSkillNg is shown if it exists. Otherwise only the card's first
	/// leader skill is shown; a null card or an empty list gives an empty name, "---" detail text
	/// and the empty-skill icon.
	/// </summary>
	public static void UpdateDeckLeaderSkill(Transform LeaderSkillFrame, CardData _cardData, bool isNgByNoFriend)
	{
		UILabel skillNameLabel = LeaderSkillFrame.SafeFind("LabelSkill").GetComponent<UILabel>();
		ScrollLabel skillDetailLabel = LeaderSkillFrame.SafeFind("LabelDetail/ScrollLabel").GetComponent<ScrollLabel>();
		UISprite skillIcon = LeaderSkillFrame.SafeFind("ImgSkill").GetComponent<UISprite>();
		GameObject gameObject = LeaderSkillFrame.FindChild("ImgDetail").gameObject;
		Transform transform = LeaderSkillFrame.FindChild("LabelSkillNg");
		if (LeaderSkillFrame != null)
		{
			skillNameLabel.gameObject.SetActive(!isNgByNoFriend);
			skillIcon.gameObject.SetActive(!isNgByNoFriend);
			skillDetailLabel.gameObject.SetActive(!isNgByNoFriend);
			gameObject.gameObject.SetActive(!isNgByNoFriend);
			if (transform != null)
			{
				transform.gameObject.SetActive(isNgByNoFriend);
			}
			if (!isNgByNoFriend)
			{
				List<CardData.LeaderSkill> list = (_cardData == null) ? null : _cardData.leaderSkill;
				bool hasLeaderSkill = list != null && list.Count > 0;
				skillNameLabel.text = ((!hasLeaderSkill) ? string.Empty : list[0].name);
				skillDetailLabel.Setup((!hasLeaderSkill) ? "---" : list[0].text);
				skillIcon.spriteName = ((!hasLeaderSkill) ? "musical_icon_skill_empty" : MusicalGameUtill.LeaderSkillType2SprName(list[0].type));
			}
		}
	}

	/// <summary>
	/// Resets the scrolling detail text of the deck's own leader skill.
	/// </summary>
	public void OnCurrentMine()
	{
		ScrollLabel component = this.LabelLeaderSkillFrame.transform.FindChild("LabelDetail/ScrollLabel").GetComponent<ScrollLabel>();
		if (component != null)
		{
			component.Reset();
		}
	}

	/// <summary>
	/// Opens the team-name dialog. On a fresh open, the prompt shows the current name and the input
	/// is cleared. After a rejected name, the prompt shows the error and keeps the typed text.
	/// Rejected names register an after-close callback that calls this method again, so the dialog
	/// reopens until a name is accepted or cancelled.
	/// </summary>
	public void PressOpenDeckRename()
	{
		Debug.Log("PressOpenDeckRename");
		string inputText = this.mDialogCtrl.GetInputText();
		if (this.mDialogNameChangeMsg == null)
		{
			this.mDialogNameChangeMsg = "\n現在のチーム名：" + this.mDackData.name;
			inputText = string.Empty;
		}
		this.mDialogCtrl.OpenInputText("チーム名変更", this.mDialogNameChangeMsg, inputText);
		this.mDialogCtrl.SetPositiveCallback(delegate
		{
			string text = this.mDialogCtrl.GetInputText();
			// Half-width and full-width spaces are removed only for the emptiness test; the length
			// checks below and the value forwarded use the raw input. For example, "ab cd" has
			// trimmed length 4 and raw length 5, so it is accepted and forwarded with its space.
			text = text.Replace(" ", string.Empty).Replace("　", string.Empty);
			if (text.Length <= 0)
			{
				this.mDialogCtrl.GetInputTextUI().label.text = string.Empty;
				this.mDialogNameChangeMsg = "\nチーム名は１文字以上で設定してください。";
				this.mDialogCtrl.SetAfterCloseCallback(delegate
				{
					this.PressOpenDeckRename();
				});
			}
			else if (0 < this.mDialogCtrl.GetInputText().Length && this.mDialogCtrl.GetInputText().Length <= 8)
			{
				this.mDialogNameChangeMsg = null;
				// Clearing the message makes the next rename start fresh.
				this.mDeckMainListBaseInterface.onPressOpenDeckRename(this, this.mDialogCtrl.GetInputText());
			}
			else if (this.mDialogCtrl.GetInputText().Length > 8)
			{
				this.mDialogNameChangeMsg = "\nチーム名は８文字以内で設定してください。";
				this.mDialogCtrl.SetAfterCloseCallback(delegate
				{
					this.PressOpenDeckRename();
				});
			}
			else
			{
				this.mDialogNameChangeMsg = "\nチーム名は１文字以上で設定してください。";
				this.mDialogCtrl.SetAfterCloseCallback(delegate
				{
					this.PressOpenDeckRename();
				});
			}
		});
		this.mDialogCtrl.SetNegativeCallback(delegate
		{
			// Cancelling clears the pending message, so the next open shows the current name
			// again.
			this.mDialogNameChangeMsg = null;
		});
		this.mDialogCtrl.SetCloseCallback(delegate
		{
		});
	}

	/// <summary>
	/// Draws up to five coloured segments side by side in a 500-pixel bar, where 500 pixels equals
	/// the performance's S border. A second marker is placed at the C border.
	/// </summary>
	private class ParamGageController
	{
		private bool m_borderEnable;

		private GameObject m_baseObject;

		private GameObject m_overSprite;

		/// <summary>
		/// Segment order matches the value array in Setup: base, attribute, leader skill, friend,
		/// series.
		/// </summary>
		private UISprite[] m_gageSprite = new UISprite[5];

		/// <summary>
		/// Setup positions only index 0, at the C border.
		/// </summary>
		private UISprite[] m_borderSprite = new UISprite[2];

		public ParamGageController(Transform baseTr)
		{
			this.m_baseObject = baseTr.gameObject;
			for (int i = 0; i < this.m_gageSprite.Length; i++)
			{
				this.m_gageSprite[i] = baseTr.FindChild("SpriteBase/ContainerBase/SpriteGage" + i).GetComponent<UISprite>();
			}
			for (int j = 0; j < this.m_borderSprite.Length; j++)
			{
				this.m_borderSprite[j] = baseTr.FindChild("SpriteBase/ContainerBase/SpriteBorder" + j).GetComponent<UISprite>();
			}
			this.m_overSprite = baseTr.FindChild("SpriteBase/SpriteEffect").gameObject;
		}

		/// <summary>
		/// Adds the friend's base, series, attribute and leader-skill performance parts.
		/// </summary>
		public static int GetFriendAddPerformance(Rhythm.RhythmGameData.DeckParameter deckParam)
		{
			return deckParam.FriendBasePerformance + deckParam.FriendSeriesBonusPerformance + deckParam.FriendAttributeBonusPerformance + deckParam.FriendLeaderSkillPerformance;
		}

		public static int GetFriendAddToughness(Rhythm.RhythmGameData.DeckParameter deckParam)
		{
			return deckParam.FriendBaseToughness + deckParam.FriendLeaderSkillToughness;
		}

		/// <summary>
		/// Becomes visible only after a Setup call that found a nonzero S border.
		/// </summary>
		public void SetActive(bool flag)
		{
			this.m_baseObject.SetActive(flag && this.m_borderEnable);
		}

		/// <summary>
		/// An S border of 0 disables the gauge and logs an error before any division by it. The
		/// over-border effect lights when the total performance reaches the S border.
		/// </summary>
		public void Setup(Rhythm.RhythmGameData.DeckParameter deckParam, int borderScoreS, int borderScoreC)
		{
			if (borderScoreS == 0)
			{
				this.m_borderEnable = false;
				this.m_baseObject.SetActive(false);
				Debug.LogError("Error : 演目マスタにボーダーが設定されていません");
				return;
			}
			this.m_borderEnable = true;
			this.m_baseObject.SetActive(true);
			this.m_overSprite.SetActive(false);
			int friendAddPerformance = CardDeckFrame.ParamGageController.GetFriendAddPerformance(deckParam);
			int basePerformance = deckParam.BasePerformanceExceptFriend;
			int seriesPerformance = deckParam.SeriesBonusPerformanceExceptFriend;
			int attributePerformance = deckParam.AttributeBonusPerformanceExceptFriend;
			int leaderSkillPerformance = deckParam.LeaderSkillPerformance;
			this.m_overSprite.SetActive(deckParam.TotalPerformance >= borderScoreS);
			// In the tap game, each part is scaled by score_magni / 100 and rounded up, and the
			// over check subtracts what was cut. For example, with a rate of 0.8, a base of 1001
			// becomes 801, a cut of 200.
			if (Rhythm.SelRhythmMusicalController.isTapGame)
			{
				MasterData.TapGameMst tapGame = Singleton<MasterStatus>.GetInstance().GetTapGame(1);
				double scoreRate = Convert.ToDouble(tapGame.score_magni / 100d);
				int baseCut = basePerformance - (int)Math.Ceiling((double)basePerformance * scoreRate);
				int attributeCut = attributePerformance - (int)Math.Ceiling((double)attributePerformance * scoreRate);
				int leaderSkillCut = leaderSkillPerformance - (int)Math.Ceiling((double)leaderSkillPerformance * scoreRate);
				int friendCut = friendAddPerformance - (int)Math.Ceiling((double)friendAddPerformance * scoreRate);
				int seriesCut = seriesPerformance - (int)Math.Ceiling((double)seriesPerformance * scoreRate);
				basePerformance = (int)Math.Ceiling((double)basePerformance * scoreRate);
				attributePerformance = (int)Math.Ceiling((double)attributePerformance * scoreRate);
				leaderSkillPerformance = (int)Math.Ceiling((double)leaderSkillPerformance * scoreRate);
				friendAddPerformance = (int)Math.Ceiling((double)friendAddPerformance * scoreRate);
				seriesPerformance = (int)Math.Ceiling((double)seriesPerformance * scoreRate);
				this.m_overSprite.SetActive(deckParam.TotalPerformance - baseCut - attributeCut - leaderSkillCut - friendCut - seriesCut >= borderScoreS);
			}
			int gaugeWidthTotal = 0;
			int[] array = new int[]
			{
				basePerformance,
				attributePerformance,
				leaderSkillPerformance,
				friendAddPerformance,
				seriesPerformance
			};
			int prevShownIndex = -1;
			for (int i = 0; i < array.Length; i++)
			{
				// Width = round(value × 500 / S). With S = 10000, a base of 6000 gives 300 and an
				// attribute of 5000 gives 250. The total reaches 550, so the second segment is
				// trimmed to 200, and the later segments are hidden because the total is no longer
				// below 500.
				int segmentWidth = Mathf.RoundToInt((float)(array[i] * 500) / (float)borderScoreS);
				if (segmentWidth != 0 && gaugeWidthTotal < 500)
				{
					this.m_gageSprite[i].gameObject.SetActive(true);
					this.m_gageSprite[i].width = segmentWidth;
					gaugeWidthTotal += this.m_gageSprite[i].width;
					if (gaugeWidthTotal >= 500)
					{
						this.m_gageSprite[i].width = this.m_gageSprite[i].width - (gaugeWidthTotal - 500);
					}
					// Each shown segment starts at the right edge of the previous shown one; the
					// first keeps its own position from the layout.
					if (prevShownIndex >= 0)
					{
						Vector3 localPosition = this.m_gageSprite[prevShownIndex].transform.localPosition;
						localPosition.x += this.m_gageSprite[prevShownIndex].width;
						this.m_gageSprite[i].transform.localPosition = localPosition;
					}
					prevShownIndex = i;
				}
				else
				{
					this.m_gageSprite[i].gameObject.SetActive(false);
				}
			}
			// Integer arithmetic, so the position truncates: C = 4000 and S = 10000 give x = 200.
			Vector3 borderCPosition = new Vector3((float)(borderScoreC * 500 / borderScoreS), 0f, 0f);
			this.m_borderSprite[0].transform.localPosition = borderCPosition;
		}
	}

	/// <summary>
	/// Only EXCHANGE changes thumbnails in SetDeckFrameType; SELECT does nothing there, and NONE
	/// and MAX are not handled.
	/// </summary>
	public enum TYPE
	{
		NONE,
		SELECT,
		EXCHANGE,
		MAX
	}
}
