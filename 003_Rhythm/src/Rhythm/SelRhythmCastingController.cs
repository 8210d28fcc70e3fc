/*
 * Drives the casting (deck) selection screen shown before a rhythm musical starts. Awake finds the
 * scene widgets and picks the starting deck. UpdateParameter takes the chosen musical and friend,
 * resets the tension-bonus and event-item choices kept in the RhythmRamData singleton, and sets up
 * the two footer switches. Update runs a one-shot full refresh whenever isAllUpdate is set,
 * applies tutorial restrictions and reacts when the deck page changes. ButtonDecideCasting
 * confirms the deck through the event vote check and the owner's m_selectFinishDelegate.
 * RhythmRamData is the shared state that carries useTensionPoint, selectTensionBonus,
 * useEventItem, rateAP and selectDeckIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
	/// <summary>
	/// The full refresh in Update reads m_musicalGameData.mm_mstID, so UpdateParameter has to
	/// supply the musical before the first refresh runs.
	/// </summary>
	public class SelRhythmCastingController : MonoBehaviour
	{
		/// <summary>
		/// For m_selectFinishDelegate, a true return lets the deck decision go ahead and false
		/// rejects it. The return value of m_effectFinishDelegate is ignored.
		/// </summary>
		public delegate bool FinishDelegate();

		private const int MAX_PAGE = 5;

		/// <summary>
		/// A value of 2 locks the screen down to the decide button.
		/// RhythmController.TutorialMode.LAST starts the tension mini tutorial.
		/// OnFinishedMiniTutorialSelTension sets it back to 0.
		/// </summary>
		public int m_tutorialMode;

		/// <summary>
		/// Set to 1 once the lockdown message is requested, then to 2 when that message window
		/// closes and the emphasis sprite is shown.
		/// </summary>
		public int m_tutorialStep;

		/// <summary>
		/// Supplied by the owner and called only from ButtonDecideCasting.
		/// </summary>
		public SelRhythmCastingController.FinishDelegate m_selectFinishDelegate;

		private SelRhythmCastingController.FinishDelegate m_effectFinishDelegate;

		private TextureLoderWrapper m_textureLoderWrapper = new TextureLoderWrapper();

		private DeckMainListBase m_deckMainListBase;

		/// <summary>
		/// Stays -1 until a deck is decided. After that it freezes CurrentDeckIndex even if the
		/// list keeps moving.
		/// </summary>
		private int m_fixPanelIndex = -1;

		public SimpleDialogCtrl m_cmnDialog;

		private bool m_oldIsMovingPanel;

		/// <summary>
		/// The page index Update saw last. Setting it to -1 forces the page-change handling to run.
		/// </summary>
		private int m_oldPanelIndex;

		private UILabel m_LabelDeckName;

		private MusicalTitle m_MusicalTitle;

		private ParticleWrapper m_decideParticle;

		private SelRhythmTutorialContoroller m_selRhythmTutorial;

		private PlayerData.Friend m_friendData;

		private CardData m_friendCardData;

		/// <summary>
		/// Starts true, so the first full refresh also rebuilds the list through SetupByRhythm.
		/// </summary>
		private bool isAllUpdateFirst = true;

		private bool isAllUpdate;

		private MusicalGameData m_musicalGameData;

		private FooterSwitch m_guiTensionBonus;

		private FooterSwitch m_guiEventItem;

		public GameObject m_GuardMask;

		private UISprite m_voteCharaIcon;

		private UILabel m_voteCharaName;

		private TriangleDecideBtnController m_triangleDecideBtn;

		private MenuCommonDisp m_menuCommonDisp;

		private TensionSelectDialogCtrl m_tensionSelectDlg;

		private UITexture m_tensionSelectIconTex;

		private MiniTutorialCtrl m_miniTutorialCtrl;

		private Transform m_rateApTr;

		/// <summary>
		/// Set once the event vote check has run for a decide press, so the recursive call in
		/// ButtonDecideCasting skips the check. OnClickDialog clears it on any button other than
		/// index 1.
		/// </summary>
		private bool m_eventCheckFlag;

		/// <summary>
		/// After a decide made on page 3, this keeps returning 3 even if DeckSelectIndex moves on.
		/// Before any decide, it follows the live list index.
		/// </summary>
		public int CurrentDeckIndex
		{
			get
			{
				if (this.m_fixPanelIndex >= 0)
				{
					return this.m_fixPanelIndex;
				}
				return this.currentPanelIndex;
			}
		}

		private int currentPanelIndex
		{
			get
			{
				return this.m_deckMainListBase.DeckSelectIndex;
			}
		}

		private void Awake()
		{
			SelMusicalManager.SettingByNohost();
			this.m_LabelDeckName = base.transform.FindChild("SpriteDeckName").GetComponentInChildren<UILabel>();
			this.m_MusicalTitle = new MusicalTitle(base.transform.FindChild("SpriteMusicalTitle"));
			this.m_deckMainListBase = base.transform.FindChild("CardMainPanel/DeckMainListBase").GetComponent<DeckMainListBase>();
			// Reuses the saved selectDeckIndex unless the main deck was requested or that saved
			// deck is not usable for rhythm. In either of those cases it falls back to the deck
			// flagged MAIN. The saved index must be within playerDecks for this lookup to work.
			if (!Singleton<RhythmRamData>.GetInstance().isMainDeckSetting && Singleton<UserStatus>.GetInstance().playerDecks[Singleton<RhythmRamData>.GetInstance().selectDeckIndex].isEnableDeckByRhythm)
			{
				this.m_deckMainListBase.startKIndex = Singleton<RhythmRamData>.GetInstance().selectDeckIndex;
			}
			else
			{
				int startKIndex = Singleton<UserStatus>.GetInstance().playerDecks.FindIndex((DeckData item) => item.mainFlg == DeckData.TYPE.MAIN);
				// If no deck is flagged MAIN, FindIndex returns -1 and both the saved index and
				// the list start index are left unchanged.
				if (startKIndex != -1)
				{
					Singleton<RhythmRamData>.GetInstance().selectDeckIndex = startKIndex;
					this.m_deckMainListBase.startKIndex = startKIndex;
				}
			}
			// The main-deck request is used up here, so the next opening of the screen uses the
			// saved deck again.
			Singleton<RhythmRamData>.GetInstance().isMainDeckSetting = false;
			this.m_oldPanelIndex = this.currentPanelIndex;
			this.m_guiTensionBonus = new FooterSwitch(base.transform.FindChild("TensionBonus"));
			// Flipping either footer switch calls back into ButtonSwitchTension or
			// ButtonSwitchEventItem, which copy the switch value into RhythmRamData.
			this.m_guiTensionBonus.m_swtchCtrl.m_onChangeValueSw = new EventDelegate(new EventDelegate.Callback(this.ButtonSwitchTension));
			this.m_guiEventItem = new FooterSwitch(base.transform.FindChild("EventItem"));
			this.m_guiEventItem.m_swtchCtrl.m_onChangeValueSw = new EventDelegate(new EventDelegate.Callback(this.ButtonSwitchEventItem));
			// The guard mask lives under the global 2D UI root rather than under this object.
			// ButtonDecideCasting shows it once a deck is accepted.
			this.m_GuardMask = GameObject.Find("UI Root (2D)").transform.FindChild("GuardMask").gameObject;
			this.m_decideParticle = base.transform.FindChild("PanelButton/particle").GetComponent<ParticleWrapper>();
			this.m_selRhythmTutorial = GameObject.Find("TutorialGui").GetComponent<SelRhythmTutorialContoroller>();
			this.m_voteCharaIcon = base.transform.FindChild("PanelVote/SpriteCharaBase/SpriteCharaIcon").GetComponent<UISprite>();
			this.m_voteCharaName = base.transform.FindChild("PanelVote/LabelName").GetComponent<UILabel>();
			this.m_triangleDecideBtn = base.transform.FindChild("PanelButton/TriangleDecideBtn").GetComponent<TriangleDecideBtnController>();
			this.m_menuCommonDisp = base.transform.parent.SafeFind("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
			this.m_tensionSelectDlg = base.transform.FindChild("TensionSelectDlg").GetSafeComponent<TensionSelectDialogCtrl>();
			this.m_tensionSelectIconTex = base.transform.FindChild("TensionBonus/Container/SpriteBase/IconTex").GetSafeComponent<UITexture>();
			this.m_miniTutorialCtrl = base.transform.parent.SafeFind("MiniTutorial").GetSafeComponent<MiniTutorialCtrl>();
			this.m_rateApTr = base.transform.FindChild("RateAP");
		}

		private void Start()
		{
		}

		private void OnEnable()
		{
			// The multiplier badge appears only for rates above 1. For example, rateAP 3 shows
			// "3", while 1 or less hides the badge.
			if (Singleton<RhythmRamData>.GetInstance().rateAP > 1)
			{
				this.m_rateApTr.gameObject.SetActive(true);
				this.m_rateApTr.SafeFind("BaseSpr/NumLabel").GetSafeComponent<UILabel>().text = string.Empty + Singleton<RhythmRamData>.GetInstance().rateAP;
			}
			else
			{
				this.m_rateApTr.gameObject.SetActive(false);
			}
			this.m_selRhythmTutorial.SetSkipBgActive(false);
		}

		/// <summary>
		/// Asks for a full refresh, including a rebuild of the list, on the next Update.
		/// </summary>
		public void UpdateDeck()
		{
			this.isAllUpdate = true;
			this.isAllUpdateFirst = true;
		}

		private void Update()
		{
			// The full refresh runs once per request. isAllUpdate is cleared at the end of this
			// block.
			if (this.isAllUpdate)
			{
				if (this.isAllUpdateFirst)
				{
					this.isAllUpdateFirst = false;
					// -1 differs from the current list index, so the page-change block below also
					// runs in this same frame.
					this.m_oldPanelIndex = -1;
					this.m_deckMainListBase.SetupByRhythm();
				}
				foreach (GameObject current in this.m_deckMainListBase.cardDeckFrameList)
				{
					CardDeckFrame component = current.GetComponent<CardDeckFrame>();
					// Every deck frame recomputes its status against the current musical id and
					// the selected friend, who may be null.
					component.UpdateDeckStatusByRhythm(component.dackData, this.m_musicalGameData.mm_mstID, this.m_friendData);
				}
				// Tutorial mode 2 disables every BoxCollider under this object and then re-enables
				// only the decide button. It also hides both footers and asks the tutorial for
				// message 2.
				if (this.m_tutorialMode == 2)
				{
					this.m_deckMainListBase.BtnArrowLeft.SetActive(false);
					this.m_deckMainListBase.BtnArrowRight.SetActive(false);
					BoxCollider[] componentsInChildren = base.transform.GetComponentsInChildren<BoxCollider>();
					for (int i = 0; i < componentsInChildren.Length; i++)
					{
						BoxCollider boxCollider = componentsInChildren[i];
						boxCollider.enabled = false;
					}
					this.m_triangleDecideBtn.SetEnableCollider(true);
					this.m_guiTensionBonus.m_root.SetActive(false);
					this.m_guiEventItem.m_root.SetActive(false);
					this.m_selRhythmTutorial.RequestMeaage(2);
					this.m_tutorialStep = 1;
				}
				// In the last tutorial mode, outside the tap game, the tension mini tutorial runs
				// only if MINI027 is not yet complete. Otherwise its finish handler runs at once.
				if (this.m_tutorialMode == (int)RhythmController.TutorialMode.LAST && !SelRhythmMusicalController.isTapGame)
				{
					if (Singleton<UserStatus>.GetInstance().IsCompleteTutorialMini(PlayerData.TutorialMiniID.MINI027))
					{
						this.OnFinishedMiniTutorialSelTension();
					}
					else
					{
						this.m_miniTutorialCtrl.startType = MiniTutorialCtrl.TYPE.SEL_TENSION;
						this.m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.SEL_TENSION, true, new EventDelegate.Callback(this.OnFinishedMiniTutorialSelTension));
					}
				}
				this.isAllUpdate = false;
			}
			// Once the tutorial message window closes, emphasis sprite 2 is shown.
			// ButtonDecideCasting hides it again when a deck is accepted.
			if (this.m_tutorialMode == 2 && this.m_tutorialStep == 1 && !this.m_selRhythmTutorial.isMsgWindowActive)
			{
				this.m_selRhythmTutorial.m_emphasisSprite[2].SetActive(true);
				this.m_tutorialStep = 2;
			}
			// On a page change, this resets the leader-skill scroll labels in every frame. It then
			// re-enables the decide button according to whether the new deck is usable, and
			// refreshes the vote display.
			if (this.m_deckMainListBase.DeckSelectIndex != this.m_oldPanelIndex)
			{
				DeckData deckData = Singleton<UserStatus>.GetInstance().playerDecks[this.currentPanelIndex];
				foreach (GameObject current2 in this.m_deckMainListBase.cardDeckFrameList)
				{
					Transform transform = current2.transform.FindChild("MainFrame/CastFrame/LeaderRhythmSkillLabelFrame");
					transform.FindChild("ContainerMine/LabelDetail/ScrollLabel").GetComponent<ScrollLabel>().Reset();
					transform.FindChild("ContainerFreind/LabelDetail/ScrollLabel").GetComponent<ScrollLabel>().Reset();
				}
				bool isEnableDeckByRhythm = deckData.isEnableDeckByRhythm;
				this.m_triangleDecideBtn.Setup(isEnableDeckByRhythm, TriangleDecideBtnController.Type.MUSICAL);
				this.UpdateVoteInfo(this.currentPanelIndex);
			}
			// While card details are open, both footer particles are moved to a fixed x offset.
			// Otherwise they sit at their origin.
			if (this.m_deckMainListBase.mCardDetailDisp != null)
			{
				this.m_guiTensionBonus.m_particle.gameObject.transform.localPosition = new Vector3(-1650f, 0f, 0f);
				this.m_guiEventItem.m_particle.gameObject.transform.localPosition = new Vector3(-1650f, 0f, 0f);
			}
			else
			{
				this.m_guiTensionBonus.m_particle.gameObject.transform.localPosition = Vector3.zero;
				this.m_guiEventItem.m_particle.gameObject.transform.localPosition = Vector3.zero;
			}
			this.m_oldPanelIndex = this.currentPanelIndex;
		}

		/// <summary>
		/// Sends the main tutorial update and clears the tutorial type in RhythmRamData and the
		/// local mode and step, so Update stops taking the tutorial branches.
		/// </summary>
		private void OnFinishedMiniTutorialSelTension()
		{
			MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN009, false, true, false);
			Singleton<RhythmRamData>.GetInstance().tutorialType = 0;
			this.m_tutorialMode = 0;
			this.m_tutorialStep = 0;
		}

		private IEnumerator Wait(float time)
		{
			yield return new WaitForSeconds(time);
			this.m_tutorialStep++;
			yield break;
		}

		/// <summary>
		/// The vote panel is shown only when events are enabled, vote ranking is enabled and the
		/// musical type is EVENT. It first resets to an empty icon and "----" in white.
		/// </summary>
		private void UpdateVoteInfo(int currentPanelIndex)
		{
			DeckData deckData = Singleton<UserStatus>.GetInstance().playerDecks[currentPanelIndex];
			if (EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isEnableVoteRanking && this.m_musicalGameData.mm_type == MusicalData.Type.EVENT)
			{
				this.m_voteCharaName.parent.gameObject.SetActive(true);
				this.m_voteCharaIcon.spriteName = string.Empty;
				this.m_voteCharaName.text = "----";
				this.m_voteCharaName.color = Color.white;
				// The panel is filled in only for a usable deck whose leader is a vote character.
				// For example, characterId 12 gives sprite "icon_favorite_12". An icon left empty
				// later triggers the warning in ButtonDecideCasting.
				if (deckData.isEnableDeckByRhythm && deckData.leaderDeckDetail.cardData.isVoteCharacter)
				{
					int characterId = deckData.leaderDeckDetail.cardData.characterId;
					this.m_voteCharaIcon.spriteName = "icon_favorite_" + characterId;
					CharacterDataProfileTable.CharacterDataMainProfile mainProfile = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)characterId);
					this.m_voteCharaName.text = mainProfile.name;
					this.m_voteCharaName.color = mainProfile.main_color;
				}
			}
			else
			{
				this.m_voteCharaName.parent.gameObject.SetActive(false);
			}
		}

		private void SetupSkillInfo(Transform baseContainer, CardData cardData, bool isNgByNoFriend)
		{
			baseContainer.FindChild("LabelSkill").gameObject.SetActive(!isNgByNoFriend);
			baseContainer.FindChild("ImgSkill").gameObject.SetActive(!isNgByNoFriend);
			baseContainer.FindChild("ImgDetail").gameObject.SetActive(!isNgByNoFriend);
			baseContainer.FindChild("LabelDetail").gameObject.SetActive(!isNgByNoFriend);
			baseContainer.FindChild("LabelSkillNg").gameObject.SetActive(isNgByNoFriend);
			if (!isNgByNoFriend)
			{
				bool flag = cardData != null && cardData.isLeaderSkillEnable;
				baseContainer.FindChild("LabelSkill").GetComponent<UILabel>().text = ((!flag) ? string.Empty : cardData.leaderSkill[0].name);
				ScrollLabel component = baseContainer.FindChild("LabelDetail/ScrollLabel").GetComponent<ScrollLabel>();
				component.Setup((!flag) ? "---" : cardData.leaderSkill[0].text);
				UISprite component2 = baseContainer.FindChild("ImgSkill").GetComponent<UISprite>();
				if (flag)
				{
					component2.gameObject.SetActive(true);
					component2.GetComponent<UISprite>().spriteName = MusicalGameUtill.LeaderSkillType2SprName(cardData.leaderSkill[0].type);
				}
				else
				{
					component2.gameObject.SetActive(true);
					component2.GetComponent<UISprite>().spriteName = "musical_icon_skill_empty";
				}
			}
		}

		public void UpdateParameter(MusicalGameData mdata, ulong selectFriendId)
		{
			this.m_musicalGameData = mdata;
			this.m_friendCardData = new CardData();
			if (Singleton<UserStatus>.GetInstance().musicalFriendActorList != null)
			{
				// Find returns null when no friend has the id, which leaves m_friendCardData as a
				// fresh empty CardData. If the list itself is null, m_friendData is not touched.
				this.m_friendData = Singleton<UserStatus>.GetInstance().musicalFriendActorList.Find((PlayerData.Friend item) => item.id == selectFriendId);
				if (this.m_friendData != null)
				{
					this.m_friendCardData = this.m_friendData.leaderCardData;
				}
			}
			this.isAllUpdate = true;
			if (this.m_MusicalTitle != null)
			{
				this.m_MusicalTitle.m_LabelMusicTitle.text = mdata.mm_title;
				MusicalGameUtill.SetupUILabelByRank(this.m_MusicalTitle.m_LabelMusicDiffculty, mdata.mm_rank);
				this.m_MusicalTitle.m_SpriteElementType.spriteName = SelRhythmMusicalController.AttributeType2SprName(mdata.mm_attribute);
				this.m_MusicalTitle.m_LabelPart.text = ((!SelRhythmMusicalController.isTapGame) ? MusicalGameUtill.Segment2Name(mdata.mm_segment) : MusicalGameUtill.Segment2Name(MusicalData.Segment.TAPGAME));
			}
			// With a tension stock of zero, the NG overlay is shown and the switch stops taking
			// taps.
			int num = Singleton<UserStatus>.GetInstance().playerState.getTensionStockNum();
			bool flag = num != 0;
			// Every new musical starts with tension, the tension bonus and the event item all
			// switched off.
			Singleton<RhythmRamData>.GetInstance().useTensionPoint = false;
			Singleton<RhythmRamData>.GetInstance().selectTensionBonus = null;
			Singleton<RhythmRamData>.GetInstance().useEventItem = false;
			this.m_guiTensionBonus.m_ObjectNg.SetActive(!flag);
			this.m_guiTensionBonus.m_swtchCtrl.ColliderEnable = flag;
			// Without musical data, group 0 is used for the event-item lookups.
			int grpId = (this.m_musicalGameData == null) ? 0 : this.m_musicalGameData.mm_groupID;
			if (EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.CheckEventBonusItemEnable(grpId))
			{
				this.m_guiEventItem.m_root.SetActive(true);
				// The item is usable only if the held count is at least rateAP. For example,
				// holding 1 with rateAP 2 shows NG with the second message, because the count is
				// positive, and disables the switch.
				bool flag2 = EventDataAccessor.Common.GetUserEventBonusItemNum(grpId) >= Singleton<RhythmRamData>.GetInstance().rateAP;
				this.m_guiEventItem.m_ObjectNg.SetActive(!flag2);
				if (this.m_guiEventItem.m_ObjectNg.activeSelf)
				{
					// The first message covers a count of zero or less. The second covers a
					// positive count that is still below rateAP.
					if (EventDataAccessor.Common.GetUserEventBonusItemNum(grpId) <= 0)
					{
						this.m_guiEventItem.m_LabelNg.text = "イベントアイテム 未所持";
					}
					else
					{
						this.m_guiEventItem.m_LabelNg.text = "イベントアイテム 不足";
					}
				}
				this.m_guiEventItem.m_swtchCtrl.ColliderEnable = flag2;
				this.UpdateEventItem();
			}
			else
			{
				this.m_guiEventItem.m_ObjectNg.SetActive(false);
				this.m_guiEventItem.m_root.SetActive(false);
			}
			// useTensionPoint was just cleared, so this draws the tension switch in its off state.
			this.UpdateTensionButton();
			this.UpdateVoteInfo(this.currentPanelIndex);
		}

		/// <summary>
		/// When the tension switch is on, this drops any earlier bonus and opens the selection
		/// dialog with rateAP and the current stock; the choice comes back through
		/// OnFinishedTensionSelect. When the switch is off, it draws the off state with the plain
		/// stock count. In the tap game the tension footer is always hidden.
		/// </summary>
		private void UpdateTensionButton()
		{
			int tensionStockNum = Singleton<UserStatus>.GetInstance().playerState.getTensionStockNum();
			if (Singleton<RhythmRamData>.GetInstance().useTensionPoint)
			{
				Singleton<RhythmRamData>.GetInstance().selectTensionBonus = null;
				this.m_tensionSelectIconTex.gameObject.SetActive(false);
				this.m_tensionSelectDlg.Open(new EventDelegate.Callback(this.OnFinishedTensionSelect), Singleton<RhythmRamData>.GetInstance().rateAP, tensionStockNum);
			}
			else
			{
				this.m_tensionSelectIconTex.gameObject.SetActive(false);
				Singleton<RhythmRamData>.GetInstance().selectTensionBonus = null;
				this.m_guiTensionBonus.m_LabelInfo.text = "[FFFFFF]×" + tensionStockNum;
				this.m_guiTensionBonus.m_SpriteIcon.spriteName = "tension_button_icon_off";
				this.m_guiTensionBonus.m_particle.SetActive(false);
				this.m_guiTensionBonus.m_swtchCtrl.valueSw = false;
			}
			this.m_guiTensionBonus.m_root.SetActive(!SelRhythmMusicalController.isTapGame);
		}

		/// <summary>
		/// Applies the result of the tension dialog. DECIDE builds a new SelectTensionBonus from
		/// the chosen contents. BACKSTAGE and CANCEL both clear the bonus and switch tension off.
		/// </summary>
		private void OnFinishedTensionSelect()
		{
			int tensionStockNum = Singleton<UserStatus>.GetInstance().playerState.getTensionStockNum();
			switch (this.m_tensionSelectDlg.State.result)
			{
			case TensionSelectDialogCtrl.ResultState.Result.DECIDE:
				Singleton<RhythmRamData>.GetInstance().selectTensionBonus = new RhythmRamData.SelectTensionBonus();
				Singleton<RhythmRamData>.GetInstance().selectTensionBonus.mstId = this.m_tensionSelectDlg.State.contentsData.mstId;
				Singleton<RhythmRamData>.GetInstance().selectTensionBonus.usePt = this.m_tensionSelectDlg.State.contentsData.usePt;
				Singleton<RhythmRamData>.GetInstance().selectTensionBonus.effectType = this.m_tensionSelectDlg.State.contentsData.effectType;
				Singleton<RhythmRamData>.GetInstance().selectTensionBonus.effectValue = this.m_tensionSelectDlg.State.contentsData.effectValue;
				// Shows the stock before and after spending. For example, a stock of 5 and usePt 2
				// shows "×5→" followed by the down colour and "3".
				this.m_guiTensionBonus.m_LabelInfo.text = string.Concat(new object[]
				{
					"[FFFFFF]×",
					tensionStockNum,
					"→",
					Utility.ColorParameterDownStr,
					(tensionStockNum - Singleton<RhythmRamData>.GetInstance().selectTensionBonus.usePt).ToString()
				});
				this.m_guiTensionBonus.m_SpriteIcon.spriteName = "tension_button_icon_on";
				this.m_guiTensionBonus.m_particle.SetActive(true);
				this.m_guiTensionBonus.m_swtchCtrl.valueSw = true;
				// Requests the icon texture for the chosen bonus master id into
				// m_tensionSelectIconTex, then makes it visible.
				new TextureAssetCallBack(ref this.m_tensionSelectIconTex, MusicalGameUtill.GetTexNameTensionBonusIcon(this.m_tensionSelectDlg.State.contentsData.mstId), null);
				this.m_tensionSelectIconTex.gameObject.SetActive(true);
				break;
			case TensionSelectDialogCtrl.ResultState.Result.BACKSTAGE:
				Singleton<RhythmRamData>.GetInstance().selectTensionBonus = null;
				this.m_tensionSelectIconTex.gameObject.SetActive(false);
				Singleton<RhythmRamData>.GetInstance().useTensionPoint = false;
				// useTensionPoint is already false here, so UpdateTensionButton takes its off
				// branch before the scene fades to the backstage level.
				this.UpdateTensionButton();
				this.m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.BACKSTAGE);
				break;
			case TensionSelectDialogCtrl.ResultState.Result.CANCEL:
				Singleton<RhythmRamData>.GetInstance().selectTensionBonus = null;
				this.m_guiTensionBonus.m_LabelInfo.text = "[FFFFFF]×" + tensionStockNum;
				this.m_guiTensionBonus.m_SpriteIcon.spriteName = "tension_button_icon_off";
				this.m_guiTensionBonus.m_particle.SetActive(false);
				this.m_guiTensionBonus.m_swtchCtrl.valueSw = false;
				this.m_tensionSelectIconTex.gameObject.SetActive(false);
				Singleton<RhythmRamData>.GetInstance().useTensionPoint = false;
				this.UpdateTensionButton();
				break;
			}
		}

		/// <summary>
		/// Redraws the event-item footer for the musical's group. The "_on" or "_off" suffix on the
		/// group's sprite name follows useEventItem.
		/// </summary>
		private void UpdateEventItem()
		{
			int grpId = (this.m_musicalGameData == null) ? 0 : this.m_musicalGameData.mm_groupID;
			int num = EventDataAccessor.Common.GetUserEventBonusItemNum(grpId);
			this.m_guiEventItem.m_LabelTitle.text = EventDataAccessor.Common.GetEventBonusItemBtnTitle(grpId);
			if (Singleton<RhythmRamData>.GetInstance().useEventItem)
			{
				// Shows the held count and the count left after spending rateAP. For example,
				// holding 4 with rateAP 3 shows "×4→" followed by "1".
				this.m_guiEventItem.m_LabelInfo.text = string.Concat(new object[]
				{
					"[FFFFFF]×",
					num,
					"→",
					Utility.ColorParameterDownStr,
					(num - Singleton<RhythmRamData>.GetInstance().rateAP).ToString()
				});
				this.m_guiEventItem.m_SpriteIcon.spriteName = EventDataAccessor.Common.GetEventBonusItemSpriteName(grpId) + "_on";
				this.m_guiEventItem.m_particle.SetActive(true);
				this.m_guiEventItem.m_swtchCtrl.valueSw = true;
			}
			else
			{
				this.m_guiEventItem.m_LabelInfo.text = "[FFFFFF]×" + num;
				this.m_guiEventItem.m_SpriteIcon.spriteName = EventDataAccessor.Common.GetEventBonusItemSpriteName(grpId) + "_off";
				this.m_guiEventItem.m_particle.SetActive(false);
				this.m_guiEventItem.m_swtchCtrl.valueSw = false;
			}
		}

		public void ButtonSwitchTension()
		{
			Singleton<RhythmRamData>.GetInstance().useTensionPoint = this.m_guiTensionBonus.m_swtchCtrl.valueSw;
			this.UpdateTensionButton();
		}

		public void ButtonSwitchEventItem()
		{
			Singleton<RhythmRamData>.GetInstance().useEventItem = this.m_guiEventItem.m_swtchCtrl.valueSw;
			this.UpdateEventItem();
		}

		/// <summary>
		/// Index 1 re-enters ButtonDecideCasting while m_eventCheckFlag is still set, so the vote
		/// check is skipped. Any other index clears the flag, so the next press checks again.
		/// </summary>
		private void OnClickDialog(int idx)
		{
			if (idx == 1)
			{
				this.ButtonDecideCasting();
			}
			else
			{
				this.m_eventCheckFlag = false;
			}
		}

		/// <summary>
		/// Ignores the press while either footer switch is still animating. An unusable deck only
		/// plays a sound and goes no further.
		/// </summary>
		public void ButtonDecideCasting()
		{
			this.m_selRhythmTutorial.SkipEnabled = false;
			if (this.m_guiTensionBonus.m_swtchCtrl.IsTweenEnable)
			{
				return;
			}
			if (this.m_guiEventItem.m_swtchCtrl.IsTweenEnable)
			{
				return;
			}
			DeckData deckData = Singleton<UserStatus>.GetInstance().playerDecks[this.currentPanelIndex];
			if (!deckData.isEnableDeckByRhythm)
			{
				AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02", false);
			}
			else if (this.m_musicalGameData.mm_type == MusicalData.Type.EVENT && !this.m_eventCheckFlag)
			{
				this.m_eventCheckFlag = true;
				if (EventDataAccessor.Common.isEnableVoteRanking && this.m_voteCharaIcon.spriteName == string.Empty)
				{
					AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
					list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
					this.m_cmnDialog.Open("注意", "主演ランキング対象外のキャストが\n主演に設定されています。\n\n入手したイベントptが主演ランキングに反映されませんが\nよろしいですか？", list, false, new SimpleDialogCtrl.Callback(this.OnClickDialog), null, null);
				}
				else
				{
					this.ButtonDecideCasting();
				}
			}
			else if (this.m_selectFinishDelegate())
			{
				this.m_fixPanelIndex = this.currentPanelIndex;
				this.m_decideParticle.Play(false);
				this.m_selRhythmTutorial.m_emphasisSprite[2].SetActive(false);
				this.m_GuardMask.SetActive(true);
				this.m_guiTensionBonus.m_particle.gameObject.SetActive(false);
				this.m_guiEventItem.m_particle.gameObject.SetActive(false);
				AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_29", false);
				this.m_menuCommonDisp.HeaderButtonAllActive(false);
			}
			else
			{
				AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02", false);
			}
		}

		/// <summary>
		/// Becomes true once the decide particle has stopped, so the owner can poll it after a
		/// decision.
		/// </summary>
		public bool isFinishDecideParticle
		{
			get
			{
				return !this.m_decideParticle.isPlaying;
			}
		}

		/// <summary>
		/// Keeps the delegate and starts a coroutine that plays the TensionBonus animation and
		/// calls the delegate once it stops.
		/// </summary>
		public void RequestTensionBonusEffect(SelRhythmCastingController.FinishDelegate fd)
		{
			this.m_effectFinishDelegate = fd;
			base.StartCoroutine(this.TensionBonusEffect());
		}

		/// <summary>
		/// Yields one frame after Play before it starts polling isPlaying, then calls
		/// m_effectFinishDelegate exactly once.
		/// </summary>
		private IEnumerator TensionBonusEffect()
		{
			Animation anime = base.transform.FindChild("TensionBonus").GetComponent<Animation>();
			anime.Play();
			yield return null;
			while (anime.isPlaying)
			{
				yield return null;
			}
			this.m_effectFinishDelegate();
			yield break;
		}

		/// <summary>
		/// Clears the texture loader, then requests the cut-in file of every non-null card in every
		/// player deck.
		/// </summary>
		public void MakeDictionary()
		{
			this.m_textureLoderWrapper.Clear();
			List<DeckData> playerDecks = Singleton<UserStatus>.GetInstance().playerDecks;
			foreach (DeckData current in playerDecks)
			{
				foreach (DeckData.DeckDetail current2 in current.cardList)
				{
					if (current2.cardData != null)
					{
						this.m_textureLoderWrapper.RequestLoad(current2.cardData.fileCutin);
					}
				}
			}
		}
	}

	/// <summary>
	/// Wraps one footer toggle panel by looking up its child widgets at fixed paths under
	/// Container. m_ObjectNg and m_LabelNg refer to the same LabelNg child, and the switch is given
	/// the "yt_80" sound name.
	/// </summary>
	internal class FooterSwitch
	{
		public GameObject m_root;

		public UISprite m_SpriteIcon;

		public UITexture m_TextureIcon;

		public UILabel m_LabelInfo;

		public GameObject m_particle;

		public GameObject m_ObjectNg;

		public UILabel m_LabelNg;

		public UILabel m_LabelTitle;

		public ContainerSwitchCtrl m_swtchCtrl;

		public FooterSwitch(Transform tr)
		{
			this.m_root = tr.gameObject;
			this.m_SpriteIcon = tr.FindChild("Container/SpriteBase/MainIcon").GetComponent<UISprite>();
			this.m_TextureIcon = tr.FindChild("Container/SpriteBase/MainIcon").GetComponent<UITexture>();
			this.m_LabelInfo = tr.FindChild("Container/SpriteBase/MainIcon/LabelInfo").GetComponent<UILabel>();
			this.m_particle = tr.FindChild("Container/SpriteBase/MainIcon/particle").gameObject;
			this.m_ObjectNg = tr.FindChild("Container/LabelNg").gameObject;
			this.m_LabelNg = tr.FindChild("Container/LabelNg").GetSafeComponent<UILabel>();
			this.m_LabelTitle = tr.FindChild("Container/LabelTitle").GetComponent<UILabel>();
			this.m_swtchCtrl = tr.FindChild("Container/SpriteBase/ContainerSwitch").GetComponent<ContainerSwitchCtrl>();
			this.m_swtchCtrl.m_onSeName = "yt_80";
		}
	}
}
