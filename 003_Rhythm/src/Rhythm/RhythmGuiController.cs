/*
 * Runs the in-game rhythm HUD and the result sequence that follows a song. Awake finds the child
 * widgets by path, and SetGameData must run before Update does anything, because it sizes the
 * life-gauge segments, rank lines and bonus panels and then sets isSetOk. Each hit calls
 * UpdateDataByTap, which records the target score, combo and life; Update then brings the shown
 * score up to the target and moves the bonus panels through their effect steps. UpdateDataByTime
 * colours the score gauge and sets the part label. StartResultEffect runs the result
 * sub-controllers one after another, each waiting for the previous one to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm {
public class RhythmGuiController : MonoBehaviour
{
	private int m_dispScore;
	/// <summary>
	/// Target score for the label. ScoreEffect only ever raises it, and Update moves m_dispScore up
	/// to meet it.
	/// </summary>
	private int m_tagetScore;
	private UILabel m_labelScore;
	/// <summary>
	/// S-rank score border, set in SetGameData. Scores are divided by it to get the gauge fill and
	/// the rank-line positions.
	/// </summary>
	private float m_scoreBorderDenominator;
	private ParticleWrapper m_scoreParticle;
	private ParticleWrapper m_lifeParticle;
	private GameObject m_toughnessEffect;
	/// <summary>
	/// Combo value currently on the label. PlayComboEffect changes it only by a step of one or by a
	/// reset to zero.
	/// </summary>
	private int m_dispCombo;
	private UILabel m_labelCombo;
	private Animation m_comboAnime;
	private UILabel m_labelResumeCount;
	private Animation m_resumeCountAnime;
	private UISprite m_gageLife;
	private GameObject m_gageLifeSub;
	private UISprite m_spriteLifeSkill;
	private UISprite m_spriteComboSkill;
	private UISprite m_spriteScoreGage;
	private GameObject m_spriteBorderList;
	private UISprite m_spriteHighScore;
	private Animation m_scoreLoveAnime;
	/// <summary>
	/// True only for FULL-segment songs outside the explanation tutorial. It gates the part panel
	/// in UpdateDataByTime.
	/// </summary>
	private bool m_partEnable;
	private GameObject m_panelPart;
	private UISprite m_labelPart;
	/// <summary>
	/// Five panels built in Awake. Panels below MusicalData.MAX_COMBO_REWARD_NUM show combo
	/// rewards, and the last panel (index Count - 1) shows the mc present.
	/// </summary>
	private List<RhythmGuiController.PanelBonus> m_panelBonus = new List<RhythmGuiController.PanelBonus> ();
	private List<UISprite> m_spriteRankLine = new List<UISprite> ();
	private Animation m_animation;
	private RhythmGuiGameResultController m_rggrc;
	private RhythmGuiRewardController m_rgrc;
	private RhythmGuiBeliveUpController m_rgbuc;
	private RhythmGuiCloseToYouController m_rgctyc;
	private RhythmGuiRequestFriendController m_rgrfc;
	private RhythmGuiEventResultController m_rgerc;
	private RhythmGuiEventOrderController m_rgeoc;
	public GuiContinueWindow m_continueWindow;
	public RhythmPauseMenuContoller m_pauseMenuWindow;
	private SimpleDialogCtrl m_dialog;
	private BoxCollider m_pauseButtonCollision;
	private UISprite m_pauseButtonSprite;
	public GameObject m_buttomPanel;
	private GameObject m_snsButton;
	/// <summary>
	/// Life ratio from the previous LifeEffect call. It starts at 1, so the first call behaves as
	/// if life had been full.
	/// </summary>
	private float oldLifePow = 1f;
	/// <summary>
	/// True while the continue or pause window reports an open warning. Update compares it with the
	/// previous frame's value to detect changes.
	/// </summary>
	private bool m_isDispEffectByComboBonus;
	private RhythmGameData m_rhythmGameData;
	public Camera m_uiCamera;
	/// <summary>
	/// UpdateDataByTime uses index i + 1 once rank border i is reached, and index 0 is the colour
	/// before any border is reached. Reaching border 3 uses white and the max sprite instead.
	/// </summary>
	private static readonly Color32[] rankSprColor = new Color32[]
	{
		new Color32 (255, 98, 67, 255),
		new Color32 (255, 191, 67, 255),
		new Color32 (160, 255, 67, 255),
		new Color32 (67, 200, 255, 255)
	};
	/// <summary>
	/// LifeEffect uses index 0 at a ratio of 0.9 or more, 1 at 0.5 or more, 2 at 0.2 or more, and 3
	/// below 0.2.
	/// </summary>
	private static readonly Color32[] lifeSprColor = new Color32[]
	{
		new Color32 (0, 252, 255, 255),
		new Color32 (0, 255, 30, 255),
		new Color32 (255, 246, 0, 255),
		new Color32 (255, 54, 0, 255)
	};
	/// <summary>
	/// Width in pixels of one life segment: the gauge width divided by m_borderCount.
	/// </summary>
	private float m_borderPunctuation;
	/// <summary>
	/// Number of life segments, i.e. life divided by the per-hit damage, rounded up.
	/// </summary>
	private int m_borderCount;
	private bool m_isPlayResultEffect;
	/// <summary>
	/// Set at the end of SetGameData. Until then Update returns at once.
	/// </summary>
	private bool isSetOk;
	/// <summary>
	/// Stops the low-life sound from replaying until life has been back at full.
	/// </summary>
	private bool isPlayAssertSE;

	/// <summary>
	/// m_effStep 0 means idle. Step 1 means the reward is earned and the panel waits for the
	/// particle passed in at hit time to stop. Step 3 means the reward icon is shown. Step 2 is set
	/// briefly in Update, and the tap game leaves panels there.
	/// </summary>
	private class PanelBonus
	{
		public int m_effStep;

		public UILabel m_labelNum;

		public UISprite m_SpriteMain;

		public UISprite m_SpriteBack;

		public UISprite m_SpriteBack2;

		public ParticleWrapper m_ParticleOpen;

		public ParticleWrapper m_ParticleAppeal;

		public EffectWrapper m_obsParticle;

		public PanelBonus (Transform tr)
		{
			// With a null transform every field stays null and m_effStep keeps its default of 0.
			if (tr == null)
				return;
			this.m_effStep = 0;
			this.m_labelNum = tr.FindChild ("LabelNum").gameObject.GetComponent<UILabel> ();
			this.m_SpriteBack = tr.FindChild ("SpriteBack").gameObject.GetComponent<UISprite> ();
			this.m_SpriteBack2 = tr.FindChild ("SpriteBack2").gameObject.GetComponent<UISprite> ();
			this.m_SpriteMain = tr.FindChild ("SpriteBonus").gameObject.GetComponent<UISprite> ();
			this.m_ParticleOpen = tr.FindChild ("particle0").gameObject.GetComponent<ParticleWrapper> ();
			this.m_ParticleAppeal = tr.FindChild ("particle1").gameObject.GetComponent<ParticleWrapper> ();
		}
	}

	/// <summary>
	/// Hides the result title, the character texture and the result sub-controllers. The optional
	/// ones are null-checked, and the event result and event order controllers are not touched
	/// here.
	/// </summary>
	public void AllClear ()
	{
		base.transform.FindChild ("SpriteResultTitle").gameObject.SetActive (false);
		base.transform.FindChild ("TextureMainChara").gameObject.SetActive (false);
		this.m_rggrc.gameObject.SetActive (false);
		this.m_rgrc.gameObject.SetActive (false);
		this.m_rgbuc.gameObject.SetActive (false);
		this.m_rgctyc.gameObject.SetActive (false);
		if (this.m_rgrfc != null) {
			this.m_rgrfc.gameObject.SetActive (false);
		}
		if (this.m_snsButton != null) {
			this.m_snsButton.SetActive (false);
		}
	}

	/// <summary>
	/// Paths read through the ternary form are optional in the hierarchy. The rest must exist,
	/// because FindChild returns null and the following .gameObject or GetComponent would then
	/// throw.
	/// </summary>
	private void Awake ()
	{
		this.m_uiCamera = GameObject.Find ("UI Root/Camera").GetComponent<Camera> ();
		this.m_buttomPanel = ((!(base.transform.FindChild ("GameGui").FindChild ("SpriteBaseBottom") != null)) ? null : base.transform.FindChild ("GameGui").FindChild ("SpriteBaseBottom").gameObject);
		Transform centerTop = base.transform.FindChild ("GameGui").FindChild ("SpriteBaseTop").FindChild ("CenterTop");
		Transform leftTop = base.transform.FindChild ("GameGui").FindChild ("SpriteBaseTop").FindChild ("LeftTop");
		this.m_labelScore = leftTop.FindChild ("SpriteBaseGage/ContainerScore/LabelScore").gameObject.GetComponent<UILabel> ();
		this.m_labelScore.text = "0";
		this.m_scoreParticle = leftTop.FindChild ("SpriteBaseGage/ContainerScore/effect").gameObject.GetComponent<ParticleWrapper> ();
		this.m_lifeParticle = leftTop.FindChild ("SpriteBaseGage/LifeEffect").gameObject.GetComponent<ParticleWrapper> ();
		this.m_labelCombo = ((!(centerTop.FindChild ("PanelCombo") != null)) ? null : centerTop.FindChild ("PanelCombo").FindChild ("LabelCombo").gameObject.GetComponent<UILabel> ());
		if (this.m_labelCombo != null) {
			this.m_labelCombo.text = "0";
			this.m_comboAnime = this.m_labelCombo.transform.parent.GetComponent<Animation> ();
		}
		this.m_labelResumeCount = base.transform.FindChild ("GameGui/ResumeCount/LabelCount").GetComponent<UILabel> ();
		this.m_labelResumeCount.text = "3";
		this.m_resumeCountAnime = this.m_labelResumeCount.transform.parent.GetComponent<Animation> ();
		// The resume countdown stays hidden until ResumeCountEffect shows it.
		this.m_labelResumeCount.transform.parent.gameObject.SetActive (false);
		this.m_gageLife = leftTop.FindChild ("SpriteBaseGage/SpriteLifeGage").gameObject.GetComponent<UISprite> ();
		this.m_gageLifeSub = leftTop.FindChild ("SpriteBaseGage/SpriteLifeGageSub").gameObject;
		this.m_gageLife.color = RhythmGuiController.lifeSprColor [0];
		this.m_spriteBorderList = leftTop.FindChild ("SpriteBaseGage/SpriteLifeBorder").gameObject;
		this.m_spriteScoreGage = leftTop.FindChild ("SpriteBaseGage/SpriteScoreGage").gameObject.GetComponent<UISprite> ();
		this.m_spriteScoreGage.fillAmount = 0f;
		this.m_spriteScoreGage.color = RhythmGuiController.rankSprColor [0];
		this.m_spriteComboSkill = ((!(centerTop.FindChild ("PanelCombo/SpriteComboSkill") != null)) ? null : centerTop.FindChild ("PanelCombo/SpriteComboSkill").gameObject.GetComponent<UISprite> ());
		if (this.m_spriteComboSkill != null)
			this.m_spriteComboSkill.gameObject.SetActive (false);
		this.m_spriteHighScore = leftTop.FindChild ("SpriteBaseGage/ContainerScore/SpriteHighScore").gameObject.GetComponent<UISprite> ();
		this.m_spriteHighScore.gameObject.SetActive (false);
		this.m_scoreLoveAnime = leftTop.FindChild ("SpriteBaseGage/ContainerScore/SpriteLoveEffect").GetComponent<Animation> ();
		this.m_toughnessEffect = leftTop.FindChild ("SpriteBaseGage/ToughnessEffect").gameObject;
		// Looks up PanelBonus0 to PanelBonus4. A missing child still yields an entry, but with
		// null fields.
		for (int i = 0; i < 5; i++) {
			this.m_panelBonus.Add (new RhythmGuiController.PanelBonus (centerTop.FindChild ("PanelBonus" + i)));
		}
		for (int j = 0; j < 3; j++) {
			this.m_spriteRankLine.Add (leftTop.FindChild ("SpriteBaseGage/SpriteScoreGage/SpriteRankLine" + j).gameObject.GetComponent<UISprite> ());
		}
		this.m_animation = base.transform.FindChild ("GameGui").GetComponent<Animation> ();
		this.m_rggrc = base.transform.FindChild ("ResultGui").GetComponent<RhythmGuiGameResultController> ();
		this.m_rgrc = base.transform.FindChild ("RewardGui").GetComponent<RhythmGuiRewardController> ();
		this.m_rgbuc = base.transform.FindChild ("BeliveUpGui").GetComponent<RhythmGuiBeliveUpController> ();
		this.m_rgctyc = base.transform.FindChild ("CloseToYouGui").GetComponent<RhythmGuiCloseToYouController> ();
		this.m_rgrfc = ((!(base.transform.FindChild ("RequestFriendGui") != null)) ? null : base.transform.FindChild ("RequestFriendGui").GetComponent<RhythmGuiRequestFriendController> ());
		this.m_rgerc = ((!(base.transform.FindChild ("EventResultGui") != null)) ? null : base.transform.FindChild ("EventResultGui").GetComponent<RhythmGuiEventResultController> ());
		if (this.m_rgerc != null) {
			// The event result controller gets a reference to the game result controller.
			this.m_rgerc.rggrc = this.m_rggrc;
		}
		this.m_rgeoc = ((!(base.transform.FindChild ("EventOrderGui") != null)) ? null : base.transform.FindChild ("EventOrderGui").GetComponent<RhythmGuiEventOrderController> ());
		this.m_snsButton = ((!(base.transform.FindChild ("SNSButton") != null)) ? null : base.transform.FindChild ("SNSButton").gameObject);
		// The top and bottom bases start inactive.
		base.transform.FindChild ("GameGui").FindChild ("SpriteBaseTop").gameObject.SetActive (false);
		if (base.transform.FindChild ("GameGui").FindChild ("SpriteBaseBottom") != null) {
			base.transform.FindChild ("GameGui").FindChild ("SpriteBaseBottom").gameObject.SetActive (false);
		}
		this.m_pauseButtonCollision = ((!(centerTop.parent.FindChild ("RightTop/ButtonStop") != null)) ? null : centerTop.parent.FindChild ("RightTop/ButtonStop").GetComponent<BoxCollider> ());
		this.m_pauseButtonSprite = ((!(this.m_pauseButtonCollision != null)) ? null : this.m_pauseButtonCollision.transform.FindChild ("ButtonImage").GetComponent<UISprite> ());
		this.m_panelPart = ((!(base.transform.FindChild ("GameGui/SpriteBaseBottom/ContainerPart") != null)) ? null : base.transform.FindChild ("GameGui/SpriteBaseBottom/ContainerPart").gameObject);
		if (this.m_panelPart != null) {
			this.m_labelPart = this.m_panelPart.transform.FindChild ("Label/LabelPart").GetComponent<UISprite> ();
			this.m_panelPart.SetActive (false);
		}
	}

	private void Start ()
	{
	}

	private void Update ()
	{
		// Does nothing before SetGameData has finished, or while a calibration mode other than OFF
		// is active.
		if (!this.isSetOk || (this.m_rhythmGameData != null && this.m_rhythmGameData.m_calibrationMode != RhythmGameData.CalibrationMode.OFF))
			return;
		if (!SelRhythmMusicalController.isTapGame && this.m_dispScore < this.m_tagetScore) {
			// The step of 999999 is clamped to the target, so the label normally jumps in one
			// frame. For example, shown 1200 and target 1500 gives 1001199, which is clamped to
			// 1500.
			this.m_dispScore += 999999;
			this.m_dispScore = Mathf.Min (this.m_dispScore, this.m_tagetScore);
			this.m_labelScore.text = this.m_dispScore.ToString ();
			// The high-score badge appears once the shown score passes the stored high score,
			// except in the explanation tutorial. Nothing here hides it again.
			if (this.m_dispScore > this.m_rhythmGameData.m_highScore) {
				this.m_spriteHighScore.gameObject.SetActive (this.m_rhythmGameData.m_tutorialMode != RhythmGameData.TutorialMode.EXPLANATION && true);
			}
		}
		bool wasDispEffectByComboBonus = this.m_isDispEffectByComboBonus;
		this.m_isDispEffectByComboBonus = ((this.m_continueWindow != null && this.m_continueWindow.IsOpenWarning ()) || (this.m_pauseMenuWindow != null && this.m_pauseMenuWindow.IsOpenWarning ()));
		for (int i = 0; i < this.m_panelBonus.Count; i++) {
			// Step 1 waits until the particle captured at hit time stops playing, then switches to
			// the open particle and shows the reward icon.
			if (this.m_panelBonus [i].m_effStep == 1 && !this.m_panelBonus [i].m_obsParticle.isPlaying) {
				this.m_panelBonus [i].m_obsParticle = this.m_panelBonus [i].m_ParticleOpen;
				this.m_panelBonus [i].m_obsParticle.Play (false);
				this.m_panelBonus [i].m_effStep = 2;
				this.m_panelBonus [i].m_labelNum.gameObject.SetActive (false);
				this.m_panelBonus [i].m_SpriteBack.gameObject.SetActive (true);
				// The second back sprite is shown only on the first three panels, and only while
				// the next panel's count label is still active.
				if (i < 3 && this.m_panelBonus [i + 1].m_labelNum.gameObject.activeSelf) {
					this.m_panelBonus [i].m_SpriteBack2.gameObject.SetActive (true);
				}
				this.m_panelBonus [i].m_SpriteMain.gameObject.SetActive (true);
				// Combo panels take their icon from the combo reward list; the remaining panel
				// takes the mc reward icon.
				if (i < MusicalData.MAX_COMBO_REWARD_NUM) {
					this.m_panelBonus [i].m_SpriteMain.spriteName = this.m_rhythmGameData.m_personal.mm_comboRewardList [i].GetGameRarityIcon ();
				} else {
					this.m_panelBonus [i].m_SpriteMain.spriteName = this.m_rhythmGameData.m_personal.mm_mcReward.GetGameRarityIcon ();
				}
				// A panel goes from step 1 to step 3 within the same frame.
				this.m_panelBonus [i].m_effStep = 3;
			} else if (this.m_panelBonus [i].m_effStep != 2 || this.m_panelBonus [i].m_obsParticle.isPlaying) {
				// The appeal particle is changed only on the frame where the warning state flips,
				// and only for opened panels.
				if (this.m_panelBonus [i].m_effStep == 3 && this.m_isDispEffectByComboBonus != wasDispEffectByComboBonus) {
					if (this.m_isDispEffectByComboBonus) {
						// Adds a UIPanel with depth 7000 to the appeal particle's parent and then
						// shows the particle. The closing branch below destroys that panel again,
						// so a later opening can add a fresh one.
						this.m_panelBonus [i].m_ParticleAppeal.transform.parent.gameObject.AddComponent<UIPanel> ();
						this.m_panelBonus [i].m_ParticleAppeal.transform.parent.GetComponent<UIPanel> ().depth = 7000;
						this.m_panelBonus [i].m_ParticleAppeal.transform.parent.gameObject.SetActive (false);
						this.m_panelBonus [i].m_ParticleAppeal.transform.parent.gameObject.SetActive (true);
						this.m_panelBonus [i].m_ParticleAppeal.gameObject.SetActive (true);
					} else {
						UIPanel panel = this.m_panelBonus [i].m_ParticleAppeal.transform.parent.gameObject.GetComponent<UIPanel> ();
						if (panel != null) {
							UnityEngine.Object.Destroy (panel);
						}
						this.m_panelBonus [i].m_ParticleAppeal.transform.parent.gameObject.SetActive (false);
						this.m_panelBonus [i].m_ParticleAppeal.transform.parent.gameObject.SetActive (true);
						this.m_panelBonus [i].m_ParticleAppeal.gameObject.SetActive (false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets the shown score one below the target, so the next Update redraws the label. With a
	/// target of 0 it becomes -1, which Update raises back to 0.
	/// </summary>
	public void ForceUpdateScore ()
	{
		this.m_dispScore = this.m_tagetScore - 1;
	}

	public void StartBeginEffect ()
	{
		if (this.m_animation != null) {
			this.m_animation.Play ("guiGameGuiAnime1");
		}
	}

	public void StartResultEffect (RhythmGameData rgd, RhythmController tutorialController)
	{
		// The flag is set before the coroutine starts, and the last step of ResultEffect clears
		// it.
		this.m_isPlayResultEffect = true;
		base.StartCoroutine (this.ResultEffect (rgd, tutorialController));
	}

	public bool isPlayResultEffect ()
	{
		return this.m_isPlayResultEffect;
	}

	/// <summary>
	/// The isNextSkip result of each stage is passed to the next stage's StartEffect, except that
	/// the close-to-you stage reads the reward controller directly.
	/// </summary>
	public IEnumerator ResultEffect (RhythmGameData rgd, RhythmController tutorialController)
	{
		bool isNextSkip = false;
		// On mission clear, the info layer of the game result controller is shown and the menu
		// info is set first.
		if (Singleton<UserStatus>.GetInstance ().musicalFinishResult.isMissionClear) {
			this.m_rggrc.m_sdInfoLayer.parent.gameObject.SetActive (true);
			this.m_rggrc.m_sdInfoLayer.gameObject.SetActive (true);
			Singleton<UserStatus>.GetInstance ().SetMenuSdInfo (MenuSdInfoCtrl.MenuSdInfo.CreateBingoInfo (CharacterData.ID.GENESIS_MAX, null));
		}
		// Every later stage waits for this outgoing HUD animation to finish.
		this.m_animation.Play ("guiGameGuiAnime0");
		while (this.m_animation.isPlaying) {
			yield return 0;
		}
		// The SNS button is shown outside the tutorial, from here until the close-to-you stage has
		// ended.
		if (rgd.m_tutorialMode == RhythmGameData.TutorialMode.OFF && this.m_snsButton != null) {
			this.m_snsButton.SetActive (true);
		}
		// The event order stage runs only for score-battle plays that are not flagged to disable
		// it.
		if (rgd.IsScoreBattlePlay && !rgd.m_spFlag_isDisableScoreBattle) {
			if (this.m_rgeoc == null) {
				yield break;
			}
			this.m_rgeoc.SetParameter (rgd);
			this.m_rgeoc.StartEffect (false);
			while (this.m_rgeoc.isPlayEffect()) {
				yield return 0;
			}
			this.m_rgeoc.gameObject.SetActive (false);
		}
		this.m_rggrc.StartEffect (rgd);
		while (this.m_rggrc.isPlayEffect()) {
			yield return 0;
		}
		isNextSkip = this.m_rggrc.isNextSkip ();
		// The event result stage runs when there is no host, or when an event is enabled and the
		// config is DRAMA or POINT, or COOP with this musical group, or the musical type is EVENT.
		if (MonoSingleton<RequestManager>.GetInstance ().isNoHost || (EventDataAccessor.Common.isEventEnable && (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA || EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.POINT || (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.COOP && EventDataAccessor.Common.CheckEventMusicalByMusicalGroupId (rgd.m_groupMaster.group_mst_id)) || rgd.m_personal.mm_type == MusicalData.Type.EVENT))) {
			if (this.m_rgerc == null) {
				yield break;
			}
			this.m_rgerc.SetParameter (rgd);
			this.m_rgerc.StartEffect (isNextSkip);
			while (this.m_rgerc.isPlayEffect()) {
				yield return 0;
			}
			isNextSkip = this.m_rgerc.isNextSkip ();
		}
		// Tap-game plays use the reward controller's tap-game variants.
		if (!SelRhythmMusicalController.isTapGame) {
			this.m_rgrc.SetParameter (rgd, tutorialController);
			this.m_rgrc.StartEffect (isNextSkip);
		} else {
			this.m_rgrc.SetParameterTapGame (rgd, tutorialController);
			this.m_rgrc.StartEffectTapGame (isNextSkip);
		}
		while (this.m_rgrc.isPlayEffect()) {
			yield return 0;
		}
		this.m_rgctyc.SetParameter (rgd, tutorialController);
		this.m_rgctyc.StartEffect (this.m_rgrc.isNextSkip ());
		while (this.m_rgctyc.isPlayEffect()) {
			yield return 0;
		}
		if (this.m_snsButton != null) {
			this.m_snsButton.SetActive (false);
		}
		if (this.m_rgrfc != null) {
			this.m_rgrfc.SetParameter (rgd, tutorialController);
			this.m_rgrfc.StartEffect ();
			while (this.m_rgrfc.isPlayEffect()) {
				yield return 0;
			}
		}
		Debug.Log ("end");
		this.m_isPlayResultEffect = false;
		yield break;
	}

	public void SetGameData (RhythmGameData rgd, OptionMenuData.RhythmQuality rq)
	{
		this.m_rhythmGameData = rgd;
		// The continue cost comes from the perform master. It falls back to 5 when no master entry
		// is found.
		int retryJewelNum = Singleton<MasterStatus>.GetInstance ().GetPerformMst (this.m_rhythmGameData.m_personal.mm_mstID)?.retry_used_jewel_num ?? 5;
		this.m_continueWindow = new GuiContinueWindow (retryJewelNum);
		// Example: an S border of 100000 makes a shown score of 25000 fill the gauge to 0.25.
		this.m_scoreBorderDenominator = (float)this.m_rhythmGameData.m_personal.GetRankRewardPackData (MusicalData.ClearType.S).border;
		this.m_dialog = ((!(GameObject.Find ("DialogPanelSimple") != null)) ? null : GameObject.Find ("DialogPanelSimple").transform.FindChild ("Dialog").GetComponent<SimpleDialogCtrl> ());
		// The pause menu is built only when the simple dialog panel exists in the scene.
		if (this.m_dialog != null) {
			this.m_pauseMenuWindow = new RhythmPauseMenuContoller (this.m_dialog.transform.FindChild ("ContainerPause"), this.m_dialog, rgd.m_personal);
		}
		if (!SelRhythmMusicalController.isTapGame) {
			// Panels 0 to Count - 2 show combo border counts. A missing or non-positive border
			// hides the number label, and Update's SpriteBack2 check reads that label later.
			for (int i = 0; i < this.m_panelBonus.Count - 1; i++) {
				if (i < this.m_rhythmGameData.m_personal.mm_comboBorderList.Length && this.m_rhythmGameData.m_personal.mm_comboBorderList [i] > 0) {
					this.m_panelBonus [i].m_SpriteMain.spriteName = "present_base_combo";
					this.m_panelBonus [i].m_labelNum.text = this.m_rhythmGameData.m_personal.mm_comboBorderList [i].ToString ();
				} else {
					this.m_panelBonus [i].m_labelNum.gameObject.SetActive (false);
				}
			}
			// The last panel gets the mc base sprite only when an mc start time is set.
			if (this.m_rhythmGameData.m_mcStartTime != 0L) {
				this.m_panelBonus [this.m_panelBonus.Count - 1].m_SpriteMain.spriteName = "present_base_mc";
			}
		}
		// Rank lines are placed at gauge width × border / S border. For example, width 400, border
		// 50000 and S border 100000 gives x = 200. The first three rank borders must exist.
		for (int j = 0; j < this.m_spriteRankLine.Count; j++) {
			float rate = (float)this.m_rhythmGameData.m_personal.mm_rankBorderList [j] / this.m_scoreBorderDenominator;
			this.m_spriteRankLine [j].transform.localPosition = new Vector3 (this.m_spriteScoreGage.localSize.x * rate, -4f, 0f);
		}
		CardData leaderCardData = this.m_rhythmGameData.GetCardDataByLeader ();
		// The leader's cut-in texture, name and romanised name fill the character texture and the
		// close-to-you labels.
		if (leaderCardData != null) {
			UITexture charaTexture = base.transform.FindChild ("TextureMainChara").GetComponent<UITexture> ();
			new TextureAssetCallBack (ref charaTexture, leaderCardData.fileCutinByShowType, null);
			CharacterData characterData = Singleton<UserStatus>.GetInstance ().characterList.Find ((CharacterData item) => item.characterId == leaderCardData.characterId);
			if (characterData != null) {
				CharacterDataProfileTable.CharacterDataMainProfile mainProfile = Singleton<CharacterDataProfileTable>.GetInstance ().GetMainProfile ((CharacterData.ID)characterData.characterId);
				UILabel nameLabel = base.transform.FindChild ("CloseToYouGui/EffLines/LineH/CharaName/Label").GetComponent<UILabel> ();
				nameLabel.text = mainProfile.name;
				UILabel romeNameLabel = base.transform.FindChild ("CloseToYouGui/EffLines/LineH/CharaName/Label/Label").GetComponent<UILabel> ();
				romeNameLabel.text = mainProfile.rome_name;
				romeNameLabel.color = mainProfile.main_color;
			}
		}
		this.m_partEnable = (rgd.m_personal.mm_segment == MusicalData.Segment.FULL);
		// The explanation tutorial hides the combo and bonus area and disables the part panel. Its
		// FORE sub-mode, and practice mode, also hide the pause button.
		if (rgd.m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION) {
			Transform centerTop = base.transform.FindChild ("GameGui").FindChild ("SpriteBaseTop").FindChild ("CenterTop");
			centerTop.gameObject.SetActive (false);
			this.m_partEnable = false;
			if (rgd.m_tutorialModeSub == RhythmGameData.TutorialModeSub.FORE) {
				this.m_pauseButtonCollision.gameObject.SetActive (false);
			}
		} else if (rgd.m_tutorialMode == RhythmGameData.TutorialMode.PRACTICE) {
			this.m_pauseButtonCollision.gameObject.SetActive (false);
		}
		// Non-default quality settings hide both rhythm_base decorations, except in the tap game.
		if (rq != OptionMenuData.RhythmQuality.Default && !SelRhythmMusicalController.isTapGame) {
			base.transform.FindChild ("GameGui/SpriteBaseBottom/rhythm_base_info_bottom/rhythm_base").gameObject.SetActive (false);
			base.transform.FindChild ("GameGui/SpriteBaseTop/rhythm_base_info_top/rhythm_base").gameObject.SetActive (false);
		}
		if (this.m_rhythmGameData.m_personal.mm_damageList != null) {
			// Example: life 1000 and damage 300 gives 3 whole segments with a rest of 100, so 4
			// segments. With a gauge width of 400, each segment is 100 wide.
			int damage = this.m_rhythmGameData.m_personal.mm_damageList [1];
			this.m_borderCount = this.m_rhythmGameData.m_life / damage;
			int rest = this.m_rhythmGameData.m_life - this.m_borderCount * damage;
			if (rest > 0) {
				this.m_borderCount++;
			}
			this.m_borderPunctuation = (float)this.m_gageLife.width / (float)this.m_borderCount;
			GameObject borderSprite = this.m_spriteBorderList.transform.FindChild ("BorderSprite").gameObject;
			borderSprite.transform.localPosition = new Vector3 (0f, 0f, 0f);
			// Clones of the marker are placed at each segment edge: 100, 200, 300 and 400 in that
			// example. The original marker stays at 0.
			for (float n = 1f; n <= (float)this.m_borderCount; n += 1f) {
				GameObject border = UnityEngine.Object.Instantiate (borderSprite) as GameObject;
				border.transform.parent = this.m_spriteBorderList.transform;
				border.transform.localPosition = new Vector3 (this.m_borderPunctuation * n, 0f, 0f);
				border.transform.localScale = new Vector3 (1f, 1f, 1f);
			}
		}
		this.isSetOk = true;
	}

	/// <summary>
	/// In the tap game this returns without touching the container. Otherwise the container shows
	/// the selected tension bonus icon and text when tension points are used, and is hidden when
	/// they are not.
	/// </summary>
	public void SetGameDataTensionBonus (RhythmGameData rgd)
	{
		if (SelRhythmMusicalController.isTapGame)
			return;
		Transform container = base.transform.FindChild ("GameGui/SpriteBaseBottom/ContainerTesion");
		if (Singleton<RhythmRamData>.GetInstance ().useTensionPoint) {
			UITexture icon = container.FindChild ("TexIcon").GetComponent<UITexture> ();
			new TextureAssetCallBack (ref icon, MusicalGameUtill.GetTexNameTensionBonusIcon (Singleton<RhythmRamData>.GetInstance ().selectTensionBonus.mstId), null);
			container.FindChild ("TexIcon/LabelInfo").GetComponent<UILabel> ().text = MusicalData.TensionBonusResult.GetTensionBonusText (Singleton<RhythmRamData>.GetInstance ().selectTensionBonus.mstId);
			return;
		}
		container.gameObject.SetActive (false);
	}

	public void MakeDictionary (RhythmGameData rgd, TextureLoderWrapper tlw)
	{
		this.m_rgrc.MakeDictionary (rgd, tlw);
	}

	/// <summary>
	/// Returns early when there is no pause button or it is already in the requested state. A
	/// disabled button is tinted gray.
	/// </summary>
	public void SetPauseButtonEnable (bool e)
	{
		if (this.m_pauseButtonCollision == null) {
			return;
		}
		if (this.m_pauseButtonCollision.enabled == e) {
			return;
		}
		this.m_pauseButtonCollision.enabled = e;
		if (this.m_pauseButtonSprite != null) {
			this.m_pauseButtonSprite.color = ((!e) ? Color.gray : Color.white);
		}
	}

	/// <summary>
	/// Hides the pause button by moving its parent to x 1000, so its active state and the
	/// collider's enabled flag stay as they are.
	/// </summary>
	public void SetPauseDisp (bool e)
	{
		this.m_pauseButtonCollision.transform.parent.localPosition = ((!e) ? new Vector3 (1000f, 0f, 0f) : Vector3.zero);
	}

	public void UpdateDataByTap (RhythmGameData.PutHitTriggerResult putHitTriggerResult, EffectWrapper obsParticle)
	{
		bool isScoreParticle = false;
		bool isLifeParticle = false;
		bool isComboParticle = false;
		// Panels move to step 1 once their reward flag is set, storing the particle for Update to
		// watch. The reward list must not be longer than the panel list.
		for (int i = 0; i < this.m_rhythmGameData.m_getCombRewardList.Length; i++) {
			if (this.m_panelBonus [i].m_effStep == 0 && this.m_rhythmGameData.m_getCombRewardList [i]) {
				this.m_panelBonus [i].m_effStep = 1;
				this.m_panelBonus [i].m_obsParticle = obsParticle;
			}
		}
		if (putHitTriggerResult != null) {
			// The last panel does the same when this hit earned the mc present.
			if (this.m_panelBonus [this.m_panelBonus.Count - 1].m_effStep == 0 && putHitTriggerResult.getMcPresent) {
				this.m_panelBonus [this.m_panelBonus.Count - 1].m_effStep = 1;
				this.m_panelBonus [this.m_panelBonus.Count - 1].m_obsParticle = obsParticle;
			}
		}
		// The particle flags are always false here, so each coroutine runs to its end inside
		// StartCoroutine and its values apply at once.
		base.StartCoroutine (this.ScoreEffect (this.m_rhythmGameData.m_score, isScoreParticle, putHitTriggerResult != null && putHitTriggerResult.isLoveEffect));
		base.StartCoroutine (this.ComboEffect (this.m_rhythmGameData.m_combo, isComboParticle));
		base.StartCoroutine (this.LifeEffect (this.m_rhythmGameData.m_life, isLifeParticle));
	}

	/// <summary>
	/// Opens the indexed panel at once, without Update's wait, using an icon chosen by rarity. The
	/// panel stays at step 2, so Update neither reopens it nor toggles its appeal particle.
	/// </summary>
	public void UpdateDataByTapForTapGame (RhythmGameData.PutHitTriggerResult putHitTriggerResult, EffectWrapper obsParticle, int rarity)
	{
		int presentIndex = putHitTriggerResult.getComboPresentIndex;
		if (this.m_panelBonus [presentIndex].m_effStep == 0) {
			this.m_panelBonus [presentIndex].m_effStep = 1;
			this.m_panelBonus [presentIndex].m_obsParticle = obsParticle;
		}
		this.m_panelBonus [presentIndex].m_obsParticle = this.m_panelBonus [presentIndex].m_ParticleOpen;
		this.m_panelBonus [presentIndex].m_obsParticle.Play (false);
		this.m_panelBonus [presentIndex].m_effStep = 2;
		this.m_panelBonus [presentIndex].m_labelNum.gameObject.SetActive (false);
		this.m_panelBonus [presentIndex].m_SpriteBack.gameObject.SetActive (true);
		this.m_panelBonus [presentIndex].m_SpriteBack2.gameObject.SetActive (true);
		this.m_panelBonus [presentIndex].m_SpriteMain.gameObject.SetActive (true);
		this.m_panelBonus [presentIndex].m_SpriteMain.spriteName = MusicalData.RewardData.Rarity2SpriteName (rarity);
	}

	private IEnumerator ScoreEffect (int score, bool isEffect, bool isLoveEffect)
	{
		if (isEffect) {
			yield return new WaitForSeconds (0.3f);
			this.m_scoreParticle.Play (false);
		}
		// The love animation plays only when the target score actually rises.
		if (this.m_tagetScore < score) {
			this.m_tagetScore = score;
			if (isLoveEffect) {
				this.m_scoreLoveAnime.Play ();
			}
		}
		yield break;
	}

	private IEnumerator LifeEffect (int life, bool isEffect)
	{
		// Life is measured against total toughness, and any rise in the ratio plays the toughness
		// tween.
		float lifePow = (float)life / (float)this.m_rhythmGameData.m_totalToughness;
		if (lifePow > this.oldLifePow) {
			this.m_toughnessEffect.SetActive (true);
			this.m_toughnessEffect.GetComponent<UIPlayTween> ().Play (true);
		}
		if (isEffect) {
			yield return new WaitForSeconds (0.3f);
			this.m_lifeParticle.Play (false);
		}
		int damage = this.m_rhythmGameData.m_personal.mm_damageList [1];
		// Example: life 550 and damage 300 gives 1 whole segment with a rest of 250, so 2
		// segments. With a segment width of 100 and a gauge width of 400, the scale is 0.5.
		int m_borderRest = life % damage;
		int lifeCount = life / damage;
		if (m_borderRest != 0) {
			lifeCount++;
		}
		// A life ratio of 0 or less gives a scale of 0.
		this.m_gageLife.transform.localScale = new Vector3 ((lifePow <= 0f) ? 0f : (this.m_borderPunctuation * (float)lifeCount / (float)this.m_gageLife.width), 1f, 1f);
		if (lifePow < 0.2f) {
			this.m_gageLife.color = RhythmGuiController.lifeSprColor [3];
		} else if (lifePow < 0.5f) {
			this.m_gageLife.color = RhythmGuiController.lifeSprColor [2];
		} else if (lifePow < 0.9f) {
			this.m_gageLife.color = RhythmGuiController.lifeSprColor [1];
		} else {
			this.m_gageLife.color = RhythmGuiController.lifeSprColor [0];
		}
		// The sub gauge shows only below a 0.2 ratio while some life remains.
		this.m_gageLifeSub.SetActive (lifePow < 0.2f && life > 0);
		// The warning sound plays once when the ratio first drops below 0.2, and is armed again
		// only when life returns to full.
		if (this.oldLifePow >= 0.2f && lifePow < 0.2f && !this.isPlayAssertSE) {
			AdxSoundManager.GetInstance (true).PlayAdx (AdxSoundManager.CueSheetType.COMMON_SE, "yt_41", false);
			this.isPlayAssertSE = true;
		} else if (lifePow >= 1f) {
			this.isPlayAssertSE = false;
		}
		this.oldLifePow = lifePow;
		yield break;
	}

	private IEnumerator ComboEffect (int combo, bool isEffect)
	{
		if (isEffect) {
			yield return new WaitForSeconds (0.3f);
		}
		this.PlayComboEffect (combo);
		yield break;
	}

	/// <summary>
	/// Example: shown 10 and new 11 plays guiComboAnime0 and shows 11; a new value of 0 then plays
	/// guiComboAnime1 and shows 0. A jump of more than one, such as 10 to 12, leaves the display
	/// unchanged.
	/// </summary>
	public void PlayComboEffect (int toCombo)
	{
		if (Mathf.Abs (this.m_dispCombo - toCombo) == 1 || (toCombo == 0 && this.m_dispCombo != 0)) {
			if (this.m_comboAnime != null) {
				this.m_comboAnime.Play ((this.m_dispCombo >= toCombo) ? "guiComboAnime1" : "guiComboAnime0");
			}
			this.m_dispCombo = toCombo;
			if (this.m_labelCombo != null) {
				this.m_labelCombo.text = toCombo.ToString ();
			}
		}
	}

	/// <summary>
	/// The UI camera depth is raised to 8 during the countdown and set to 3 afterwards.
	/// </summary>
	public IEnumerator ResumeCountEffect ()
	{
		int count = 3;
		this.m_uiCamera.depth = 8f;
		this.m_labelResumeCount.transform.parent.gameObject.SetActive (true);
		// Every 0.75 seconds, if the countdown animation is not playing, it restarts with the next
		// number (3, then 2, then 1) and a sound. After that the coroutine waits for the last
		// animation before hiding the countdown.
		while (count > 0) {
			if (!this.m_resumeCountAnime.IsPlaying ("guiResumeCountAnime0")) {
				this.m_resumeCountAnime.Play ("guiResumeCountAnime0");
				this.m_labelResumeCount.text = count.ToString ();
				AdxSoundManager.GetInstance (true).PlayAdx (AdxSoundManager.CueSheetType.COMMON_SE, "yt_77", false);
				count--;
			}
			yield return new WaitForSeconds (0.75f);
		}
		while (this.m_resumeCountAnime.IsPlaying ("guiResumeCountAnime0")) {
			yield return null;
		}
		this.m_labelResumeCount.transform.parent.gameObject.SetActive (false);
		this.m_uiCamera.depth = 3f;
		yield break;
	}

	public void UpdateDataByTime (long nowTime, MusicalData.Segment segment, bool isMcMode)
	{
		// Fill and colour use the shown score, not the target.
		float fillAmount = (float)this.m_dispScore / this.m_scoreBorderDenominator;
		this.m_spriteScoreGage.fillAmount = fillAmount;
		// Scans from the highest rank border down and stops at the first one reached. If no border
		// is reached, the colour is left unchanged. The max sprite, once set, is not reset here.
		for (int i = this.m_rhythmGameData.m_personal.mm_rankBorderList.Length - 1; i >= 0; i--) {
			if (this.m_dispScore >= this.m_rhythmGameData.m_personal.mm_rankBorderList [i]) {
				if (i + 1 != 4) {
					this.m_spriteScoreGage.color = RhythmGuiController.rankSprColor [i + 1];
				} else {
					this.m_spriteScoreGage.color = Color.white;
					this.m_spriteScoreGage.spriteName = "score_gauge_max";
				}
				break;
			}
		}
		if (nowTime > 0L && this.m_partEnable) {
			if (this.m_panelPart != null) {
				this.m_panelPart.SetActive (true);
			}
			// The segment value is used directly as an index, and segments 0 to 2 all map to the
			// Parta sprite.
			string[] partSpriteNames = new string[]
			{
				"musical_select_Parta",
				"musical_select_Parta",
				"musical_select_Parta",
				"musical_select_Partb",
				"musical_select_Partc"
			};
			if (this.m_labelPart != null) {
				this.m_labelPart.spriteName = partSpriteNames [(int)segment];
			}
		} else if (this.m_panelPart != null) {
			this.m_panelPart.SetActive (false);
		}
	}

	/// <summary>
	/// Activates the object, then scales x and y from 0 to 1 over 0.2 seconds, keeping z at 1.
	/// </summary>
	public static void SetupTweenByOpenWindow (TweenScale ts)
	{
		ts.gameObject.SetActive (true);
		ts.duration = 0.2f;
		ts.from = new Vector3 (0f, 0f, 1f);
		ts.to = new Vector3 (1f, 1f, 1f);
		ts.ResetToBeginning ();
		ts.PlayForward ();
	}

	/// <summary>
	/// The reverse of the opening tween: x and y go from 1 to 0 over 0.2 seconds.
	/// </summary>
	public static void SetupTweenByCloseWindow (TweenScale ts)
	{
		ts.gameObject.SetActive (true);
		ts.duration = 0.2f;
		ts.from = new Vector3 (1f, 1f, 1f);
		ts.to = new Vector3 (0f, 0f, 1f);
		ts.ResetToBeginning ();
		ts.PlayForward ();
	}

	/// <summary>
	/// m_continueWindow is created in SetGameData, so that method must have run first.
	/// </summary>
	public void OnFinishShopDialog ()
	{
		this.m_continueWindow.OnFinishShopDialog ();
	}
}
}
