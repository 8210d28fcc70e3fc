/*
 * Drives the story menu: a top list of cast, main-drama, event and other entries leads either to a
 * chapter list or to the shared episode selector (EpSelectScript), and from there into story
 * playback. Moving between screens takes two calls. A Press method records m_SelectMode, sets the
 * controller's Mode and fades the current panel out with a named callback, and that Open or Close
 * callback then swaps panel visibility and fills the next panel from the UserStatus drama lists.
 * The inherited m_isDecide flag is a busy guard checked by most Press handlers, so taps during a
 * transition are ignored. GetIsReturn walks the same chain backwards, and the purchase methods
 * drive the exchange dialogs and a request coroutine that unlocks an episode for jewels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public class StoryMain : MenuBase
{
	/// <summary>
	/// Records which branch the episode selector was reached from; GetIsReturn switches on it to
	/// pick the back step, and _NONE means the top list is current.
	/// </summary>
	public enum SELMODE
	{
		_NONE,
		_CHARA,
		_OTHERS,
		_MAIN,
		_EXT
	}

	/// <summary>
	/// Which half of the cast list is visible: cast drama entries at indices 0 to 6 go to the dream
	/// frame, 7 and up to the genesis frame.
	/// </summary>
	public enum GROUPMODE
	{
		_NONE,
		_DREAM,
		_GENESIS
	}

	/// <summary>
	/// Played forward on every enable and in reverse when the menu closes.
	/// </summary>
	public UITweener[] ActiveTweeners;

	/// <summary>
	/// Full-screen mask faded in before playback starts; EventSetActiveFalse hides it again.
	/// </summary>
	public GameObject FadeMaskFull;

	/// <summary>
	/// Shown while a dialog is open or a purchase request is running, to block input behind it.
	/// </summary>
	public GameObject GuardMask;

	public GameObject DialogCharaBase;

	public GameObject DialogEventBase;

	public GameObject StoryListBase;

	public GameObject MainListBase;

	public GameObject MainList;

	public GameObject ExtListBase;

	public GameObject ExtList;

	public GameObject EpSelectBase;

	public StoryEpSelect EpSelectScript;

	public GameObject m_StoryFrameDream;

	public GameObject m_StoryFrameGenesis;

	public CommonDialogCtrl m_DramaExchangeDialog;

	public CommonDialogCtrl m_DramaExchangeSuccessDialog;

	public CommonDialogCtrl m_DramaExchangeConditionDialog;

	public CommonDialogCtrl m_StoryMainDramaReleaseConditionDialog;

	public GameObject StoryMainFramePrefab;

	public GameObject StoryExtFramePrefab;

	public UIButtonCustom m_StoryChangeDream;

	public UIButtonCustom m_StoryChangeGenesis;

	public GameObject m_StorySelectedDream;

	public GameObject m_StorySelectedGenesis;

	public StoryMainController m_Controller;

	private SELMODE m_SelectMode;

	/// <summary>
	/// Kept across InitStoryListBase calls, so returning to the top list reopens the last group
	/// unless only genesis has episodes.
	/// </summary>
	private GROUPMODE m_GroupMode;

	/// <summary>
	/// Meaning depends on the path: a one-based cast number on the chara path (OpenCharaEpList
	/// subtracts 1), a zero-based chapter index into MainDrama or EventDrama on the main and event
	/// paths.
	/// </summary>
	private int _selectedEpisodeIndex;

	/// <summary>
	/// Set after the first build of the main chapter frames; later visits refresh badges or reset
	/// the scroll instead of instantiating again.
	/// </summary>
	private bool _isInitMainStoryList;

	/// <summary>
	/// Holds the texture loaders of the event frames for the life of the component, sized to the
	/// EventDrama count at the first build.
	/// </summary>
	private TextureAssetCallBack[] m_extStoryListTexsCb;

	private UITexture[] m_extStoryListTexs;

	private bool m_bInitExtStoryList;

	/// <summary>
	/// Jewel cost of the unlock in flight; set and cleared inside UpdateDramaPurchase so
	/// OpenPurchaseSuccessDialog can rebuild the count before payment.
	/// </summary>
	private int unlock_asset_num;

	public SELMODE GetSelectMode => m_SelectMode;

	/// <summary>
	/// Sets the busy flag before the closing animation, so no handler acts until
	/// EventSetActiveFalse clears it.
	/// </summary>
	public void SetEnd()
	{
		m_isDecide = true;
		SetEndAnim();
	}

	private void SetBeginAnim()
	{
		// The forward, reset, forward sequence restarts each tweener from its start even if it was
		// mid-play or last ran in reverse.
		SetFadeIn(base.gameObject, null, 0.2f);
		UITweener[] activeTweeners = ActiveTweeners;
		foreach (UITweener uITweener in activeTweeners)
		{
			uITweener.PlayForward();
			uITweener.ResetToBeginning();
			uITweener.PlayForward();
		}
	}

	private void SetEndAnim()
	{
		// Mirror of SetBeginAnim; after the fade-out, EventSetActiveFalse deactivates the whole
		// menu.
		UITweener[] activeTweeners = ActiveTweeners;
		foreach (UITweener uITweener in activeTweeners)
		{
			uITweener.PlayReverse();
			uITweener.ResetToBeginning();
			uITweener.PlayReverse();
		}
		EventDelegate eventDelegate = new EventDelegate();
		eventDelegate.Set(this, "EventSetActiveFalse");
		SetFadeOut(base.gameObject, eventDelegate, 0.2f);
	}

	/// <summary>
	/// Runs by name as the fade-out callback from SetEndAnim and clears the busy flag that SetEnd
	/// raised.
	/// </summary>
	public void EventSetActiveFalse()
	{
		m_isDecide = false;
		FadeMaskFull.SetActive(false);
		base.gameObject.SetActive(false);
	}

	private void Awake()
	{
		// Starts idle so the first OnEnable leaves the handlers usable.
		m_isDecide = false;
	}

	private void OnEnable()
	{
		// Replays the entrance every time the menu object is reactivated.
		SetBeginAnim();
	}

	/// <summary>
	/// Shows the New badge on the main-drama entry when any episode of any main chapter is new,
	/// returning at the first hit.
	/// </summary>
	private void InitMainDramaIcon()
	{
		Transform transform = StoryListBase.transform.FindChild("StoryList/StoryFrameMain");
		List<DramaData.ChapterData> mainDrama = Singleton<UserStatus>.GetInstance().dramaList.MainDrama;
		GameObject gameObject = transform.FindChild("New").gameObject;
		// With no main chapters the click handlers are cleared, so the button only keeps its cue
		// name and opens nothing.
		if (Utility.IsNullOrEmpty(mainDrama))
		{
			gameObject.SetActive(value: false);
			UIButtonCustom safeComponent = transform.GetSafeComponent<UIButtonCustom>();
			safeComponent.onClick.Clear();
			safeComponent.adxCueNameByOnClick = "yt_04";
			return;
		}
		foreach (DramaData.ChapterData chapterData in mainDrama)
		{
			// Chapters with a null or empty episode list are skipped, not treated as errors.
			if (Utility.IsNullOrEmpty(chapterData.Episode))
			{
				continue;
			}
			foreach (DramaData.EpisodeData episodeData in chapterData.Episode)
			{
				if (episodeData.IsNew)
				{
					gameObject.SetActive(value: true);
					return;
				}
			}
		}
		gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Sets the event entry's badges; with no event chapters it masks the entry and routes clicks
	/// to PressCantOpenEventList.
	/// </summary>
	private void InitEventDramaIcon()
	{
		Transform transform = StoryListBase.transform.FindChild("StoryList/StoryFrameEvent");
		GameObject newBadge = transform.FindChild("New").gameObject;
		GameObject purchaseBadge = transform.FindChild("Purchase").gameObject;
		List<DramaData.ChapterData> eventDrama = Singleton<UserStatus>.GetInstance().dramaList.EventDrama;
		if (Utility.IsNullOrEmpty(eventDrama))
		{
			transform.FindChild("Mask").gameObject.SetActive(value: true);
			newBadge.SetActive(value: false);
			purchaseBadge.SetActive(value: false);
			UIButtonCustom safeComponent = transform.GetSafeComponent<UIButtonCustom>();
			safeComponent.onClick.Clear();
			EventDelegate eventDelegate = new EventDelegate();
			eventDelegate.Set(this, "PressCantOpenEventList");
			safeComponent.onClick.Add(eventDelegate);
			safeComponent.adxCueNameByOnClick = "yt_04";
			return;
		}
		bool hasNewEpisode = false;
		bool hasPurchaseEpisode = false;
		// Stops at the first chapter that has either a new or a purchasable episode, and New wins
		// inside that chapter because it is checked first. Example: chapters [A purchase only, B
		// new] stops at A, so hasNewEpisode stays false and the purchase badge shows.
		foreach (DramaData.ChapterData item in eventDrama)
		{
			if (item.HasNewEpisode())
			{
				hasNewEpisode = true;
				break;
			}
			if (item.HasPurchaseEpisode())
			{
				hasPurchaseEpisode = true;
				break;
			}
		}
		newBadge.SetActive(hasNewEpisode);
		// At most one badge is shown: the purchase badge only when no New badge is.
		bool active = !hasNewEpisode && hasPurchaseEpisode;
		purchaseBadge.SetActive(active);
	}

	/// <summary>
	/// Unmasks the other-cast entry when it has episodes; otherwise masks it and clears its click
	/// handlers.
	/// </summary>
	private void InitOtherCharaIcon()
	{
		Transform transform = StoryListBase.transform.FindChild("StoryList/StoryFrameOther");
		GameObject maskObj = transform.FindChild("Mask").gameObject;
		GameObject newBadge = transform.FindChild("New").gameObject;
		DramaData.CharaList otherCharaDrama = Singleton<UserStatus>.GetInstance().dramaList.OtherCharaDrama;
		if (otherCharaDrama.HasEpisode())
		{
			maskObj.SetActive(value: false);
			newBadge.SetActive(otherCharaDrama.HasNewEpisode());
			return;
		}
		maskObj.SetActive(value: true);
		newBadge.SetActive(value: false);
		UIButtonCustom safeComponent = transform.GetSafeComponent<UIButtonCustom>();
		safeComponent.onClick.Clear();
		safeComponent.adxCueNameByOnClick = "yt_04";
	}

	/// <summary>
	/// Maps each cast drama index to a frame: i &lt; 7 goes to dream StoryFrame{i+1}, else genesis
	/// StoryFrame{i-6}. Example: i=2 gives dream StoryFrame3, i=7 gives genesis StoryFrame1, i=9
	/// gives genesis StoryFrame3.
	/// </summary>
	private void InitMainCastIcon()
	{
		Transform transform;
		List<DramaData.CharaList> mainCharaDrama = Singleton<UserStatus>.GetInstance().dramaList.MainCharaDrama;
		for (int i = 0; i < mainCharaDrama.Count; i++)
		{
			DramaData.CharaList charaList = mainCharaDrama[i];
			transform = ((i >= 7) ? m_StoryFrameGenesis.transform.FindChild($"StoryFrame{i - 6}") : m_StoryFrameDream.transform.FindChild($"StoryFrame{i + 1}"));
			GameObject maskObj = transform.FindChild("Mask").gameObject;
			GameObject newBadge = transform.FindChild("New").gameObject;
			// A null entry and an entry without episodes get the same treatment: masked, no badge,
			// and the button message redirected to PressCantOpenCharaEpList.
			if (charaList == null)
			{
				maskObj.SetActive(value: true);
				newBadge.SetActive(value: false);
				transform.GetSafeComponent<BtnMessageID>().FunctionName = "PressCantOpenCharaEpList";
				transform.GetSafeComponent<UIButtonCustom>().adxCueNameByOnClick = "yt_04";
			}
			else if (charaList.HasEpisode())
			{
				maskObj.SetActive(value: false);
				newBadge.SetActive(charaList.HasNewEpisode());
			}
			else
			{
				maskObj.SetActive(value: true);
				newBadge.SetActive(value: false);
				transform.GetSafeComponent<BtnMessageID>().FunctionName = "PressCantOpenCharaEpList";
				transform.GetSafeComponent<UIButtonCustom>().adxCueNameByOnClick = "yt_04";
			}
		}
	}

	/// <summary>
	/// Chooses the cast group to show, using the same 7-entry split as InitMainCastIcon.
	/// </summary>
	private void InitActiveGroup()
	{
		List<DramaData.CharaList> mainCharaDrama = Singleton<UserStatus>.GetInstance().dramaList.MainCharaDrama;
		int count = mainCharaDrama.Count;
		bool hasDreamEpisode = false;
		bool hasGenesisEpisode = false;
		for (int i = 0; i < count; i++)
		{
			DramaData.CharaList charaList = mainCharaDrama[i];
			if (charaList != null && charaList.HasEpisode())
			{
				if (i < 7)
				{
					hasDreamEpisode = true;
				}
				else
				{
					hasGenesisEpisode = true;
				}
			}
		}
		// Switches to genesis only when no dream entry has episodes and some genesis entry does;
		// otherwise the stored m_GroupMode stays.
		if (!hasDreamEpisode && hasGenesisEpisode)
		{
			m_GroupMode = GROUPMODE._GENESIS;
		}
		// The mode is reset to _NONE before each call because PressOpenGroupDream and
		// PressOpenGroupGenesis return early when the mode already matches, which would skip
		// applying frame visibility. _NONE falls back to dream.
		switch (m_GroupMode)
		{
		case GROUPMODE._NONE:
			m_GroupMode = GROUPMODE._NONE;
			PressOpenGroupDream();
			break;
		case GROUPMODE._DREAM:
			m_GroupMode = GROUPMODE._NONE;
			PressOpenGroupDream();
			break;
		case GROUPMODE._GENESIS:
			m_GroupMode = GROUPMODE._NONE;
			PressOpenGroupGenesis();
			break;
		}
	}

	/// <summary>
	/// Rebuilds every badge and mask on the top list; each back step that ends at the top list
	/// comes through here.
	/// </summary>
	public void InitStoryListBase()
	{
		StoryListBase.SetActive(value: true);
		InitMainCastIcon();
		InitActiveGroup();
		InitOtherCharaIcon();
		InitMainDramaIcon();
		InitEventDramaIcon();
		SetFadeIn(StoryListBase, null, 0.2f);
	}

	/// <summary>
	/// Starts playback for a given episode id without the selector. It does not raise the busy
	/// flag; ChangeStoryScene clears it when the fade ends.
	/// </summary>
	public void PlayStoryScene(int episodeId, DramaData.STORY_TYPE storyType)
	{
		if (!m_isDecide)
		{
			m_Controller.StoryType = storyType;
			m_Controller.StoryID = episodeId;
			m_Controller.StoryFileName = DramaData.GetScriptFileName(storyType, episodeId);
			Debug.Log($"PlayStoryScene storyType={storyType} episodeId={episodeId} fileName={m_Controller.StoryFileName}");
			MonoSingleton<RequestManager>.GetInstance().RequestOrderStartStory(storyType, episodeId);
			ChangeStoryScene();
		}
	}

	/// <summary>
	/// Same as PlayStoryScene, but the episode and story type come from the selector's current
	/// choice.
	/// </summary>
	public void PressStoryScene()
	{
		if (m_isDecide)
		{
			return;
		}
		DramaData.STORY_TYPE selectedEpStoryType = EpSelectScript.GetSelectedEpStoryType();
		int id = EpSelectScript.GetSelectedEpisode().id;
		m_Controller.StoryType = selectedEpStoryType;
		m_Controller.StoryID = id;
		m_Controller.StoryFileName = DramaData.GetScriptFileName(selectedEpStoryType, id);
		MonoSingleton<RequestManager>.GetInstance().RequestOrderStartStory(selectedEpStoryType, id);
		ChangeStoryScene();
	}

	/// <summary>
	/// Fades FadeMaskFull from alpha 0 to 1 over 0.2 s, and only when that fade ends switches the
	/// controller to story_SCENE.
	/// </summary>
	private void ChangeStoryScene()
	{
		FadeMaskFull.SetActive(value: true);
		TweenAlpha component = null;
		SetTweenAlpha(FadeMaskFull, ref component, 0f, 1f, 0.2f, UITweener.Method.EaseIn);
		// Registered as one-shot so it fires once and not again on later runs of the same tween.
		EventDelegate.Add(component.onFinished, delegate
		{
			m_isDecide = false;
			m_Controller.Mode = StoryMainController.MODE.story_SCENE;
		}, oneShot: true);
	}

	/// <summary>
	/// Returns true only when the top list is showing and nothing is in progress. Any other state
	/// starts the fade back one level and returns false.
	/// </summary>
	public bool GetIsReturn()
	{
		if (m_isDecide)
		{
			return false;
		}
		if (StoryListBase.activeSelf)
		{
			return true;
		}
		switch (m_SelectMode)
		{
		case SELMODE._MAIN:
			// An open chapter list goes back to the top list; otherwise the selector is open and
			// goes back to the chapter list. m_SelectMode stays _MAIN in that second case.
			if (MainListBase.activeSelf)
			{
				m_isDecide = true;
				EventDelegate onFadeOut = new EventDelegate();
				onFadeOut.Set(this, "CloseMainListOpenStoryList");
				SetFadeOut(MainListBase, onFadeOut, 0.2f);
				m_SelectMode = SELMODE._NONE;
				m_Controller.Mode = StoryMainController.MODE.story_MAIN_TOP;
			}
			else
			{
				m_isDecide = true;
				EventDelegate onFadeOut = new EventDelegate();
				onFadeOut.Set(this, "CloseEpSelectOpenMainList");
				SetFadeOut(EpSelectBase, onFadeOut, 0.2f);
				m_Controller.Mode = StoryMainController.MODE.story_MAIN_MAIN_LIST;
			}
			break;
		case SELMODE._EXT:
			// Same two levels as the main path, for the event list.
			if (ExtListBase.activeSelf)
			{
				m_isDecide = true;
				EventDelegate onFadeOut = new EventDelegate();
				onFadeOut.Set(this, "CloseExtListOpenStoryList");
				SetFadeOut(ExtListBase, onFadeOut, 0.2f);
				m_SelectMode = SELMODE._NONE;
				m_Controller.Mode = StoryMainController.MODE.story_MAIN_TOP;
			}
			else
			{
				m_isDecide = true;
				EventDelegate onFadeOut = new EventDelegate();
				onFadeOut.Set(this, "CloseEpSelectOpenExtList");
				SetFadeOut(EpSelectBase, onFadeOut, 0.2f);
				m_Controller.Mode = StoryMainController.MODE.story_MAIN_EXT_LIST;
			}
			break;
		// Cast and other selectors were opened straight from the top list, so they go back there
		// in one step.
		case SELMODE._CHARA:
		case SELMODE._OTHERS:
		{
			m_isDecide = true;
			EventDelegate eventDelegate = new EventDelegate();
			eventDelegate.Set(this, "CloseEpSelectOpenStoryList");
			SetFadeOut(EpSelectBase, eventDelegate, 0.2f);
			m_SelectMode = SELMODE._NONE;
			m_Controller.Mode = StoryMainController.MODE.story_MAIN_TOP;
			break;
		}
		}
		// Also reached for _NONE when the top list is hidden, where nothing is started.
		return false;
	}

	/// <summary>
	/// Fade-out callback for leaving the chapter list: rebuilds the top list, then drops the busy
	/// flag that GetIsReturn raised.
	/// </summary>
	public void CloseMainListOpenStoryList()
	{
		MainListBase.SetActive(value: false);
		InitStoryListBase();
		m_isDecide = false;
	}

	/// <summary>
	/// The list may not be built yet when the selector was entered through SetOpenMainEpList, so a
	/// first visit builds it and later visits only refresh badges.
	/// </summary>
	public void CloseEpSelectOpenMainList()
	{
		EpSelectBase.SetActive(value: false);
		MainListBase.SetActive(value: true);
		if (_isInitMainStoryList)
		{
			ResetMainStoryList();
		}
		else
		{
			InitMainStoryList();
		}
		SetFadeIn(MainListBase, null, 0.2f);
		m_isDecide = false;
	}

	public void CloseExtListOpenStoryList()
	{
		ExtListBase.SetActive(value: false);
		InitStoryListBase();
		m_isDecide = false;
	}

	/// <summary>
	/// Only refreshes badges, relying on InitExtStoryList having built the frames when the event
	/// list was first opened.
	/// </summary>
	public void CloseEpSelectOpenExtList()
	{
		EpSelectBase.SetActive(value: false);
		ExtListBase.SetActive(value: true);
		ResetExtStoryList();
		SetFadeIn(ExtListBase, null, 0.2f);
		m_isDecide = false;
	}

	public void CloseEpSelectOpenStoryList()
	{
		EpSelectBase.SetActive(value: false);
		InitStoryListBase();
		m_isDecide = false;
	}

	/// <summary>
	/// _id is the one-based cast number. This handler does not raise the busy flag; the fade
	/// callback OpenCharaEpList builds the selector.
	/// </summary>
	public void PressOpenCharaEpList(int _id)
	{
		if (!m_isDecide)
		{
			_selectedEpisodeIndex = _id;
			m_SelectMode = SELMODE._CHARA;
			m_Controller.Mode = StoryMainController.MODE.story_MAIN_CHARA;
			EventDelegate eventDelegate = new EventDelegate();
			eventDelegate.Set(this, "OpenCharaEpList");
			SetFadeOut(StoryListBase, eventDelegate, 0.2f);
		}
	}

	/// <summary>
	/// Clearing onFinished drops any close callback still attached, so opening the dialog does not
	/// also run EventCloseCharaDialog.
	/// </summary>
	public void PressCantOpenCharaEpList(int _id)
	{
		if (!m_isDecide)
		{
			GuardMask.SetActive(value: true);
			DialogCharaBase.SetActive(value: true);
			UITweener safeComponent = DialogCharaBase.GetSafeComponent<UITweener>();
			safeComponent.onFinished.Clear();
			safeComponent.PlayForward();
			safeComponent.ResetToBeginning();
			safeComponent.PlayForward();
		}
	}

	/// <summary>
	/// Raises the busy flag and adds a one-shot close callback before playing the tween in reverse;
	/// EventCloseCharaDialog hides the dialog and clears the flag.
	/// </summary>
	public void PressCloseCharaDialog()
	{
		if (!m_isDecide)
		{
			m_isDecide = true;
			UITweener safeComponent = DialogCharaBase.GetSafeComponent<UITweener>();
			EventDelegate ev = new EventDelegate();
			ev.Set(this, "EventCloseCharaDialog");
			EventDelegate.Add(safeComponent.onFinished, ev, oneShot: true);
			safeComponent.PlayReverse();
			safeComponent.ResetToBeginning();
			safeComponent.PlayReverse();
		}
	}

	public void EventCloseCharaDialog()
	{
		DialogCharaBase.SetActive(value: false);
		GuardMask.SetActive(value: false);
		m_isDecide = false;
	}

	/// <summary>
	/// Event-list counterpart of PressCantOpenCharaEpList, opened from the masked event entry.
	/// </summary>
	public void PressCantOpenEventList()
	{
		if (!m_isDecide)
		{
			GuardMask.SetActive(value: true);
			DialogEventBase.SetActive(value: true);
			UITweener safeComponent = DialogEventBase.GetSafeComponent<UITweener>();
			safeComponent.onFinished.Clear();
			safeComponent.PlayForward();
			safeComponent.ResetToBeginning();
			safeComponent.PlayForward();
		}
	}

	/// <summary>
	/// Event-list counterpart of PressCloseCharaDialog, ending in EventCloseEventDialog.
	/// </summary>
	public void PressCloseEventDialog()
	{
		if (!m_isDecide)
		{
			m_isDecide = true;
			UITweener safeComponent = DialogEventBase.GetSafeComponent<UITweener>();
			EventDelegate ev = new EventDelegate();
			ev.Set(this, "EventCloseEventDialog");
			EventDelegate.Add(safeComponent.onFinished, ev, oneShot: true);
			safeComponent.PlayReverse();
			safeComponent.ResetToBeginning();
			safeComponent.PlayReverse();
		}
	}

	public void EventCloseEventDialog()
	{
		DialogEventBase.SetActive(value: false);
		GuardMask.SetActive(value: false);
		m_isDecide = false;
	}

	/// <summary>
	/// Builds up to three tabs for one cast member and opens the first one that has episodes.
	/// </summary>
	public void OpenCharaEpList()
	{
		StoryListBase.SetActive(value: false);
		EpSelectBase.SetActive(value: true);
		SetFadeIn(EpSelectBase, null, 0.2f);
		StoryEpSelect.TabBtnData[] array = new StoryEpSelect.TabBtnData[3]
		{
			new StoryEpSelect.TabBtnData
			{
				name = "恋愛ドラマ",
				type = DramaData.STORY_TYPE.LOVELY
			},
			new StoryEpSelect.TabBtnData
			{
				name = "キャストドラマ",
				type = DramaData.STORY_TYPE.MEMBER
			},
			new StoryEpSelect.TabBtnData
			{
				name = "お披露目ドラマ",
				type = DramaData.STORY_TYPE.NEWBIE
			}
		};
		// Subtracts 1 because the chara path stores a one-based number: _id 1 reads
		// MainCharaDrama[0].
		DramaData.CharaList charaList = Singleton<UserStatus>.GetInstance().dramaList.MainCharaDrama[_selectedEpisodeIndex - 1];
		// num becomes the first non-empty tab in order 0, 1, 2. Example: empty MainEpisode, three
		// SubEpisode items gives num = 1, so the cast drama tab opens first.
		int num = -1;
		if (charaList.MainEpisode != null && charaList.MainEpisode.Count > 0)
		{
			array[0].enable = true;
			array[0].episode = charaList.MainEpisode;
			num = 0;
		}
		if (charaList.SubEpisode != null && charaList.SubEpisode.Count > 0)
		{
			array[1].enable = true;
			array[1].episode = charaList.SubEpisode;
			if (num == -1)
			{
				num = 1;
			}
		}
		if (charaList.ExtEpisode != null && charaList.ExtEpisode.Count > 0)
		{
			array[2].enable = true;
			array[2].episode = charaList.ExtEpisode;
			if (num == -1)
			{
				num = 2;
			}
		}
		EpSelectScript.SetupTab(array);
		StoryEpSelect.TabBtnData tabBtnData = array[num];
		EpSelectScript.SetupEpList(tabBtnData.episode, tabBtnData.type, null, _selectedEpisodeIndex);
	}

	public void PressOpenOthersEpList()
	{
		if (!m_isDecide)
		{
			m_SelectMode = SELMODE._OTHERS;
			m_Controller.Mode = StoryMainController.MODE.story_MAIN_OTHER;
			EventDelegate eventDelegate = new EventDelegate();
			eventDelegate.Set(this, "OpenOthersEpList");
			SetFadeOut(StoryListBase, eventDelegate, 0.2f);
		}
	}

	/// <summary>
	/// Like OpenCharaEpList but without the first tab: slot 0 is null, so only index 1 or 2 can be
	/// chosen.
	/// </summary>
	public void OpenOthersEpList()
	{
		StoryListBase.SetActive(value: false);
		EpSelectBase.SetActive(value: true);
		SetFadeIn(EpSelectBase, null, 0.2f);
		StoryEpSelect.TabBtnData[] array = new StoryEpSelect.TabBtnData[3]
		{
			null,
			new StoryEpSelect.TabBtnData
			{
				name = "キャストドラマ",
				type = DramaData.STORY_TYPE.MEMBER
			},
			new StoryEpSelect.TabBtnData
			{
				name = "お披露目ドラマ",
				type = DramaData.STORY_TYPE.NEWBIE
			}
		};
		DramaData.CharaList otherCharaDrama = Singleton<UserStatus>.GetInstance().dramaList.OtherCharaDrama;
		int num = -1;
		if (otherCharaDrama.SubEpisode != null && otherCharaDrama.SubEpisode.Count > 0)
		{
			array[1].enable = true;
			array[1].episode = otherCharaDrama.SubEpisode;
			if (num == -1)
			{
				num = 1;
			}
		}
		if (otherCharaDrama.ExtEpisode != null && otherCharaDrama.ExtEpisode.Count > 0)
		{
			array[2].enable = true;
			array[2].episode = otherCharaDrama.ExtEpisode;
			if (num == -1)
			{
				num = 2;
			}
		}
		EpSelectScript.SetupTab(array);
		StoryEpSelect.TabBtnData tabBtnData = array[num];
		EpSelectScript.SetupEpList(tabBtnData.episode, tabBtnData.type, null);
	}

	public void PressOpenStoryMainList()
	{
		if (!m_isDecide)
		{
			m_SelectMode = SELMODE._MAIN;
			m_Controller.Mode = StoryMainController.MODE.story_MAIN_MAIN_LIST;
			EventDelegate eventDelegate = new EventDelegate();
			eventDelegate.Set(this, "OpenStoryMainList");
			SetFadeOut(StoryListBase, eventDelegate, 0.2f);
		}
	}

	/// <summary>
	/// Fade-out callback of PressOpenStoryMainList; on later visits InitMainStoryList only resets
	/// the scroll.
	/// </summary>
	public void OpenStoryMainList()
	{
		StoryListBase.SetActive(value: false);
		MainListBase.SetActive(value: true);
		SetFadeIn(MainListBase, null, 0.2f);
		InitMainStoryList();
	}

	/// <summary>
	/// id is the zero-based chapter index captured in AddMainStoryFrame, used directly to index
	/// MainDrama.
	/// </summary>
	public void PressOpenMainEpList(int id)
	{
		if (!m_isDecide)
		{
			_selectedEpisodeIndex = id;
			m_SelectMode = SELMODE._MAIN;
			m_Controller.Mode = StoryMainController.MODE.story_MAIN_MAIN;
			EventDelegate eventDelegate = new EventDelegate();
			eventDelegate.Set(this, "OpenMainEpList");
			SetFadeOut(MainListBase, eventDelegate, 0.2f);
		}
	}

	/// <summary>
	/// Jumps straight to the main selector from outside the menu and preselects the chapter holding
	/// episodeId. If no chapter holds it, _selectedEpisodeIndex keeps its previous value and
	/// nothing is preselected.
	/// </summary>
	public void SetOpenMainEpList(int episodeId)
	{
		base.gameObject.SetActive(value: true);
		StoryListBase.SetActive(value: false);
		MainListBase.SetActive(value: false);
		m_SelectMode = SELMODE._MAIN;
		m_Controller.Mode = StoryMainController.MODE.story_MAIN_MAIN;
		EpSelectBase.SetActive(value: true);
		SetFadeIn(EpSelectBase, null, 0.2f);
		EpSelectScript.SetupTab(null);
		DramaData.EpisodeData selectEpisodeData = null;
		List<DramaData.ChapterData> mainDrama = Singleton<UserStatus>.GetInstance().dramaList.MainDrama;
		for (int i = 0; i < mainDrama.Count; i++)
		{
			List<DramaData.EpisodeData> episode = mainDrama[i].Episode;
			for (int j = 0; j < episode.Count; j++)
			{
				DramaData.EpisodeData episodeData = episode[j];
				if (episodeData.id == episodeId)
				{
					_selectedEpisodeIndex = i;
					selectEpisodeData = episodeData;
					break;
				}
			}
			if (selectEpisodeData != null)
			{
				break;
			}
		}
		OpenMainEpList(selectEpisodeData);
	}

	/// <summary>
	/// A null selectEpisodeData leaves the choice of episode to the selector. There are no tabs on
	/// the main path.
	/// </summary>
	public void OpenMainEpList(DramaData.EpisodeData selectEpisodeData = null)
	{
		m_SelectMode = SELMODE._MAIN;
		m_Controller.Mode = StoryMainController.MODE.story_MAIN_MAIN;
		MainListBase.SetActive(value: false);
		EpSelectBase.SetActive(value: true);
		SetFadeIn(EpSelectBase, null, 0.2f);
		EpSelectScript.SetupTab(null);
		DramaData.ChapterData mainDramaChapterData = Singleton<UserStatus>.GetInstance().dramaList.MainDrama[_selectedEpisodeIndex];
		EpSelectScript.SetupMainDaramaEpisodeList(mainDramaChapterData, selectEpisodeData);
	}

	/// <summary>
	/// Refills the selector with the current chapter's plain episode list as MAIN type, without
	/// rebuilding the panel.
	/// </summary>
	public void RestMainEpList()
	{
		EpSelectScript.SetupTab(null);
		List<DramaData.EpisodeData> episode = Singleton<UserStatus>.GetInstance().dramaList.MainDrama[_selectedEpisodeIndex].Episode;
		EpSelectScript.SetupEpList(episode, DramaData.STORY_TYPE.MAIN, null);
	}

	/// <summary>
	/// Builds one frame per main chapter on the first call only; later calls just reset the scroll
	/// position.
	/// </summary>
	private void InitMainStoryList()
	{
		if (_isInitMainStoryList)
		{
			MainList.GetComponent<UIScrollView>().ResetPosition();
			return;
		}
		int count = Singleton<UserStatus>.GetInstance().dramaList.MainDrama.Count;
		List<DramaData.ChapterData> mainDrama = Singleton<UserStatus>.GetInstance().dramaList.MainDrama;
		for (int i = 0; i < count; i++)
		{
			AddMainStoryFrame(i, mainDrama[i]);
		}
		// Waits one frame before the grid Reposition and the scroll reset, after the newly added
		// frames exist under MainList.
		Observable.NextFrame().Subscribe(delegate
		{
			MainList.GetComponent<UIGrid>().Reposition();
			MainList.GetComponent<UIScrollView>().ResetPosition();
		});
		_isInitMainStoryList = true;
	}

	/// <summary>
	/// The StoryMainFrame{index} name is what ResetMainStoryList looks up to find an existing
	/// frame.
	/// </summary>
	private void AddMainStoryFrame(int index, DramaData.ChapterData chapterData)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(StoryMainFramePrefab);
		gameObject.name = $"StoryMainFrame{index}";
		gameObject.SetActive(value: true);
		gameObject.GetComponent<UIButtonColorCustom>().tweenTarget = gameObject;
		Transform transform = gameObject.transform;
		transform.SetParent(MainList.transform);
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		Transform chapterNum = transform.FindChild("SpriteChapterNum");
		chapterNum.GetSafeComponent<UISprite>().spriteName = $"drama_count_{chapterData.number}";
		UITexture imgChapter = transform.FindChild("ImgChapter").GetSafeComponent<UITexture>();
		// The D2 format pads the number to two digits: chapter 3 gives "dorama03", chapter 12
		// gives "dorama12".
		string texturePath = $"dorama{chapterData.number:D2}";
		// The chapter image stays hidden until its texture finishes loading.
		new TextureAssetCallBack(ref imgChapter, texturePath, delegate
		{
			imgChapter.gameObject.SetActive(value: true);
		});
		// A fully locked chapter shows its mask and lock icon, and clicking it opens the
		// release-condition dialog instead of the selector.
		bool isLocked = chapterData.IsAllLock();
		transform.FindChild("Mask").gameObject.SetActive(isLocked);
		transform.FindChild("New").gameObject.SetActive(chapterData.HasNewEpisode());
		transform.FindChild("Lock").gameObject.SetActive(isLocked);
		ObservableNGUITrigger orAddComponent = gameObject.AddComponent<ObservableNGUITrigger>();
		if (isLocked)
		{
			orAddComponent.OnClickAsObservable().Subscribe(delegate
			{
				Transform infoDialogBase = m_StoryMainDramaReleaseConditionDialog.transform.Find("DialogPanel/InfoDialogBase/");
				UILabel mainDramaLabel = infoDialogBase.Find("MainDramaLabel").GetComponent<UILabel>();
				DramaData.EpisodeData episodeData = chapterData.Episode.FirstOrDefault();
				// Uses the first episode's unlock_text, falling back to the fixed message when the
				// chapter has no episodes or the text is null.
				mainDramaLabel.text = ((episodeData == null) ? "演目をプレイしてランクをあげよう!" : (episodeData.unlock_text ?? "演目をプレイしてランクをあげよう!"));
				m_StoryMainDramaReleaseConditionDialog.Open();
			}).AddTo(this);
		}
		else
		{
			// Captured index is zero-based, matching the MainDrama lookup in OpenMainEpList.
			orAddComponent.OnClickAsObservable().Subscribe(delegate
			{
				PressOpenMainEpList(index);
			}).AddTo(this);
		}
	}

	/// <summary>
	/// Existing frames only get their New badge updated; their mask, lock and click handler stay as
	/// first built. A frame is added for any chapter beyond those built: growing from 5 to 6
	/// chapters creates StoryMainFrame5.
	/// </summary>
	private void ResetMainStoryList()
	{
		List<DramaData.ChapterData> mainDrama = Singleton<UserStatus>.GetInstance().dramaList.MainDrama;
		int count = mainDrama.Count;
		Transform transform = MainList.transform;
		for (int i = 0; i < count; i++)
		{
			DramaData.ChapterData chapterData = mainDrama[i];
			Transform newBadgeTrans = transform.FindChild("StoryMainFrame" + i + "/New");
			if (newBadgeTrans == null)
			{
				AddMainStoryFrame(i, chapterData);
			}
			else
			{
				newBadgeTrans.gameObject.SetActive(chapterData.HasNewEpisode());
			}
		}
		Observable.NextFrame().Subscribe(delegate
		{
			MainList.GetComponent<UIGrid>().Reposition();
		});
	}

	/// <summary>
	/// Unlike the main and cast paths, this raises the busy flag; OpenStoryExtList clears it once
	/// the list is shown.
	/// </summary>
	public void PressOpenStoryExtList()
	{
		if (!m_isDecide)
		{
			m_isDecide = true;
			m_SelectMode = SELMODE._EXT;
			m_Controller.Mode = StoryMainController.MODE.story_MAIN_EXT_LIST;
			EventDelegate eventDelegate = new EventDelegate();
			eventDelegate.Set(this, "OpenStoryExtList");
			SetFadeOut(StoryListBase, eventDelegate, 0.2f);
		}
	}

	public void OpenStoryExtList()
	{
		StoryListBase.SetActive(value: false);
		ExtListBase.SetActive(value: true);
		SetFadeIn(ExtListBase, null, 0.2f);
		InitExtStoryList();
		m_isDecide = false;
	}

	/// <summary>
	/// _id is a zero-based EventDrama index. The flag raised here is cleared at the end of
	/// OpenExtEpList.
	/// </summary>
	public void PressOpenExtEpList(int _id)
	{
		if (!m_isDecide)
		{
			m_isDecide = true;
			_selectedEpisodeIndex = _id;
			m_SelectMode = SELMODE._EXT;
			m_Controller.Mode = StoryMainController.MODE.story_MAIN_EXT;
			EventDelegate eventDelegate = new EventDelegate();
			eventDelegate.Set(this, "OpenExtEpList");
			SetFadeOut(ExtListBase, eventDelegate, 0.2f);
		}
	}

	public void OpenExtEpList()
	{
		ExtListBase.SetActive(value: false);
		EpSelectBase.SetActive(value: true);
		SetFadeIn(EpSelectBase, null, 0.2f);
		EpSelectScript.SetupTab(null);
		DramaData.ChapterData chapterData = Singleton<UserStatus>.GetInstance().dramaList.EventDrama[_selectedEpisodeIndex];
		EpSelectScript.SetupEventDaramaEpisodeList(chapterData);
		m_isDecide = false;
	}

	/// <summary>
	/// Builds one frame per event chapter on the first call only and keeps the texture loaders in
	/// the two arrays.
	/// </summary>
	private void InitExtStoryList()
	{
		if (m_bInitExtStoryList)
		{
			ExtList.GetSafeComponent<UIScrollView>().ResetPosition();
			return;
		}
		int count = Singleton<UserStatus>.GetInstance().dramaList.EventDrama.Count;
		m_extStoryListTexs = new UITexture[count];
		m_extStoryListTexsCb = new TextureAssetCallBack[count];
		for (int i = 0; i < count; i++)
		{
			DramaData.ChapterData chapterData = Singleton<UserStatus>.GetInstance().dramaList.EventDrama[i];
			bool isNew = false;
			// The purchase check runs only when the chapter has no new episode, so at most one
			// badge is set.
			isNew = IsNewEventChapter(chapterData);
			bool isPurchase = false;
			if (!isNew)
			{
				isPurchase = IsPurchaseEventChapter(chapterData);
			}
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(StoryExtFramePrefab);
			gameObject.transform.parent = ExtList.transform;
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			// Frames are laid out 290 units apart along x: i = 2 sits at x = 580.
			gameObject.transform.localPosition = new Vector3(290f * (float)i, 0f, 0f);
			gameObject.name = "StoryExtFrame" + i;
			m_extStoryListTexs[i] = gameObject.transform.FindChild("Texture").GetSafeComponent<UITexture>();
			m_extStoryListTexsCb[i] = new TextureAssetCallBack(ref m_extStoryListTexs[i], "drama_image_eventselector_" + chapterData.number);
			// Turns a literal backslash-n sequence and the [CR] and [cr] markers into real line
			// breaks.
			gameObject.transform.FindChild("Label").GetSafeComponent<UILabel>().text = chapterData.text.Replace("\\n", "\n").Replace("[CR]", "\n")
				.Replace("[cr]", "\n");
			if (isNew)
			{
				gameObject.transform.FindChild("New").gameObject.SetActive(value: true);
			}
			else
			{
				gameObject.transform.FindChild("New").gameObject.SetActive(value: false);
			}
			if (isPurchase)
			{
				gameObject.transform.FindChild("Purchase").gameObject.SetActive(value: true);
			}
			else
			{
				gameObject.transform.FindChild("Purchase").gameObject.SetActive(value: false);
			}
			// Each frame's button carries its chapter index and sends its message to this menu's
			// object.
			BtnMessageID safeComponent = gameObject.GetSafeComponent<BtnMessageID>();
			safeComponent.ID = i;
			safeComponent.MessageNotify = base.gameObject;
		}
		ExtList.GetSafeComponent<UIScrollView>().ResetPosition();
		m_bInitExtStoryList = true;
	}

	/// <summary>
	/// Looks up each event frame by the name InitExtStoryList gave it and re-applies the New and
	/// purchase badges by the same precedence.
	/// </summary>
	private void ResetExtStoryList()
	{
		int count = Singleton<UserStatus>.GetInstance().dramaList.EventDrama.Count;
		for (int i = 0; i < count; i++)
		{
			DramaData.ChapterData chapterData = Singleton<UserStatus>.GetInstance().dramaList.EventDrama[i];
			bool isNew = false;
			isNew = IsNewEventChapter(chapterData);
			GameObject newBadge = ExtList.transform.FindChild("StoryExtFrame" + i + "/New").gameObject;
			if (isNew)
			{
				newBadge.SetActive(value: true);
			}
			else
			{
				newBadge.SetActive(value: false);
			}
			bool isPurchase = false;
			if (!isNew)
			{
				isPurchase = IsPurchaseEventChapter(chapterData);
			}
			GameObject purchaseBadge = ExtList.transform.FindChild("StoryExtFrame" + i + "/Purchase").gameObject;
			if (isPurchase)
			{
				purchaseBadge.SetActive(value: true);
			}
			else
			{
				purchaseBadge.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// True as soon as one episode of the chapter is new.
	/// </summary>
	private bool IsNewEventChapter(DramaData.ChapterData _chap)
	{
		foreach (DramaData.EpisodeData item in _chap.Episode)
		{
			if (item.IsNew)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True as soon as one episode of the chapter is purchasable.
	/// </summary>
	private bool IsPurchaseEventChapter(DramaData.ChapterData _chap)
	{
		foreach (DramaData.EpisodeData item in _chap.Episode)
		{
			if (item.IsPurchase)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Fills the exchange dialog for the selected episode. Example: 50 jewels and a cost of 30
	/// shows "50→20" with the decide and cancel buttons; 20 jewels shows only the lack button.
	/// </summary>
	public void PressPurchaseBtn()
	{
		DramaData.EpisodeData selectedEpisode = EpSelectScript.GetSelectedEpisode();
		int jewel = Singleton<UserStatus>.GetInstance().playerState.jewel;
		string jewelText = jewel.ToString();
		string jewelAfterText = (jewel - selectedEpisode.StoneNum).ToString();
		Transform transform = m_DramaExchangeDialog.transform.SafeFind("DialogPanel/InfoDialogBase");
		GameObject decideBtn = transform.FindChild("DecideBtn").gameObject;
		GameObject cancelBtn = transform.FindChild("CancelBtn").gameObject;
		GameObject lackBtn = transform.FindChild("LackBtn").gameObject;
		string episodeTitle = $"{selectedEpisode.title}　{selectedEpisode.subtitle}";
		string stoneCostText = $"必要夢石×{selectedEpisode.StoneNum}";
		if (selectedEpisode.StoneNum <= jewel)
		{
			transform.SafeFind("MsgLabel").GetSafeComponent<UILabel>().text = $"[616161]下記のドラマと交換します。\n所持夢石：{jewelText}→[1b68f5]{jewelAfterText}";
			transform.FindChild("InfoRoot/LabelName").GetSafeComponent<UILabel>().text = episodeTitle;
			transform.FindChild("InfoRoot/LabelStone").GetSafeComponent<UILabel>().text = stoneCostText;
			decideBtn.SetActive(value: true);
			cancelBtn.SetActive(value: true);
			lackBtn.SetActive(value: false);
			(from a in m_DramaExchangeDialog.OnClose
				where a == "DecideBtn"
				select a).Subscribe(delegate
			{
				StartCoroutine(UpdateDramaPurchase());
			}).AddTo(this);
			m_DramaExchangeDialog.Open();
			return;
		}
		transform.SafeFind("MsgLabel").GetSafeComponent<UILabel>().text = $"[616161]交換に必要な夢石が不足しています。\n所持夢石：[e60e23]{jewelText}";
		transform.FindChild("InfoRoot/LabelName").GetSafeComponent<UILabel>().text = episodeTitle;
		transform.FindChild("InfoRoot/LabelStone").GetSafeComponent<UILabel>().text = stoneCostText;
		decideBtn.SetActive(value: false);
		cancelBtn.SetActive(value: false);
		lackBtn.SetActive(value: true);
		// In the lack case no request is made; closing the dialog only logs.
		m_DramaExchangeDialog.OnClose.Subscribe(delegate
		{
			UnityEngine.Debug.Log("DramaExchangeDialog OnClose");
		}).AddTo(this);
		m_DramaExchangeDialog.Open();
	}

	/// <summary>
	/// Shows the condition dialog for a locked event episode; a close through DecideBtn refreshes
	/// the selector cells and the stone display.
	/// </summary>
	public void PressLockedBtn()
	{
		DramaData.EpisodeData selectedEpisode = EpSelectScript.GetSelectedEpisode();
		Transform transform = m_DramaExchangeConditionDialog.transform.SafeFind("DialogPanel/InfoDialogBase");
		transform.SafeFind("MsgLabel").GetSafeComponent<UILabel>().text = "イベントポイントをためよう！";
		transform.FindChild("InfoRoot/LabelName").GetSafeComponent<UILabel>().text = selectedEpisode.subtitle;
		(from a in m_DramaExchangeConditionDialog.OnClose
			where a == "DecideBtn"
			select a).Subscribe(delegate
		{
			EpSelectScript.UpdateEventEpisodeCell();
			m_Controller.m_menuDisp.RenewDispStoneNum();
		}).AddTo(this);
		m_DramaExchangeConditionDialog.Open();
	}

	/// <summary>
	/// Sends the jewel unlock request and waits for it before deciding whether to show the success
	/// dialog.
	/// </summary>
	private IEnumerator UpdateDramaPurchase()
	{
		GuardMask.SetActive(value: true);
		DramaData.STORY_TYPE storyType = EpSelectScript.GetSelectedEpStoryType();
		DramaData.EpisodeData selectedEpisode = EpSelectScript.GetSelectedEpisode();
		unlock_asset_num = selectedEpisode.unlock_asset_num;
		MonoSingleton<RequestManager>.GetInstance().RequestOrderStoryUnlockByJewel(storyType, selectedEpisode.id, selectedEpisode.unlock_asset_num);
		// Polls once per frame until the request manager reports it is no longer requesting.
		while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
		{
			yield return null;
		}
		// Re-reads the selected episode so IsUnlock reflects the state after the request
		// completed.
		if (EpSelectScript.GetSelectedEpisode().IsUnlock)
		{
			OpenPurchaseSuccessDialog();
		}
		// Cleared only after OpenPurchaseSuccessDialog has run, because that method reads the cost
		// synchronously.
		unlock_asset_num = 0;
	}

	/// <summary>
	/// Treats the current jewel count as the amount after payment and adds unlock_asset_num back
	/// for the "before" figure. Example: 20 now with a cost of 30 shows "50→20".
	/// </summary>
	public void OpenPurchaseSuccessDialog()
	{
		int jewel = Singleton<UserStatus>.GetInstance().playerState.jewel;
		DramaData.EpisodeData selectedEpisode = EpSelectScript.GetSelectedEpisode();
		int num = jewel + unlock_asset_num;
		string text = jewel.ToString();
		Transform transform = m_DramaExchangeSuccessDialog.transform.SafeFind("DialogPanel/InfoDialogBase");
		transform.SafeFind("MsgLabel").GetSafeComponent<UILabel>().text = $"[616161]新しいドラマが開放されました！\n所持夢石：{num}→[1b68f5]{text}";
		transform.FindChild("InfoRoot/LabelName").GetSafeComponent<UILabel>().text = $"{selectedEpisode.title}　{selectedEpisode.subtitle}";
		transform.FindChild("InfoRoot/LabelStone").GetSafeComponent<UILabel>().text = string.Empty;
		// Closing the dialog refreshes the selector cells and the stone display and lowers the
		// GuardMask raised by UpdateDramaPurchase.
		m_DramaExchangeSuccessDialog.OnClose.Subscribe(delegate
		{
			EpSelectScript.UpdateEventEpisodeCell();
			m_Controller.m_menuDisp.RenewDispStoneNum();
			GuardMask.SetActive(value: false);
		});
		m_DramaExchangeSuccessDialog.Open();
	}

	/// <summary>
	/// No-op when dream is already active; otherwise shows the dream frame and its selected marker
	/// and hides the genesis ones.
	/// </summary>
	public void PressOpenGroupDream()
	{
		if (m_GroupMode != GROUPMODE._DREAM)
		{
			m_GroupMode = GROUPMODE._DREAM;
			m_StoryFrameDream.gameObject.SetActive(value: true);
			m_StoryFrameGenesis.gameObject.SetActive(value: false);
			m_StorySelectedDream.SetActive(value: true);
			m_StorySelectedGenesis.SetActive(value: false);
		}
	}

	/// <summary>
	/// Genesis counterpart of PressOpenGroupDream.
	/// </summary>
	public void PressOpenGroupGenesis()
	{
		if (m_GroupMode != GROUPMODE._GENESIS)
		{
			m_GroupMode = GROUPMODE._GENESIS;
			m_StoryFrameDream.gameObject.SetActive(value: false);
			m_StoryFrameGenesis.gameObject.SetActive(value: true);
			m_StorySelectedDream.SetActive(value: false);
			m_StorySelectedGenesis.SetActive(value: true);
		}
	}
}
