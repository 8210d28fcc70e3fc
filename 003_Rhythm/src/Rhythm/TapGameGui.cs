/*
 * Drives the tap mini game's screen: a countdown label starting at 5, the tap button, the tutorial
 * finger, present effects and the closing animation. Awake shows or hides scene parts depending on
 * SelRhythmMusicalController.isTapGame. Once the fade animation plays, a coroutine opens the
 * curtain and enables the button. Each character click runs OnChangeCountLabel through the
 * callback that SDCharaAction registers, which lowers the count and decides whether that tap earns
 * a present. Later, that character's animation calls ShowGetPresentAnimation, which reads the
 * decision. When the count reaches 0, OnStartHarmAnimation plays and then sets
 * TapGameController.isTapGameOver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhythm {

	public class TapGameGui : MonoBehaviour {
		/// <summary>
		/// Number of taps per game; also the first label text and the pool from which reward-free
		/// taps are counted.
		/// </summary>
		private const int MAX_COUNT = 5;
		private UILabel m_labelCount;
        private GameObject m_dropCurtian = null;
        private Animation m_fadeAnime = null;
        private UIRoot root;
        private Transform m_dropCurtain;
        private EffectWrapper m_combolPw;
        private RhythmHitResultContoller m_tapEffectCtrl;
        private UILabel label01;

		private int m_count = MAX_COUNT;

		private bool runOnceflag = true;

		private TapGameData tapGameData;
		private List<Combo> comboList = new List<Combo>();
		/// <summary>
		/// Taps still allowed to pass without a present. It is set on the first OnGetPresent call,
		/// as 5 minus the number of rewards.
		/// </summary>
		private int leftTimes;
		private int curPresentIndex;

		private GameObject tutorialFinger;
		private bool canShowFinger;
		private bool isTouchOk;
		private TapGameController tapGameController;
		private UIButton buttonTap;
		private bool isPlayharmAnimation;
		public UITexture harmTexture;
		private Animation harmAnim;

		private RhythmGuiController m_guiCtrl;
		/// <summary>
		/// Written by OnChangeCountLabel at tap time and read later by ShowGetPresentAnimation.
		/// About 1.8 s pass between the two, inside the controller's 4 s tap lock, so no other tap
		/// can overwrite it in between.
		/// </summary>
		private bool isGetPresent;

		void Awake() {
			isPlayharmAnimation = false;
			canShowFinger = false;

			runOnceflag = true;
			leftTimes = 0;
			curPresentIndex = 0;
			tapGameController = transform.GetComponent<TapGameController>();
			// 子オブジェクトのコンポーネントを取得
			root = FindObjectOfType(typeof(UIRoot)) as UIRoot;
			if(root){
				this.m_dropCurtain = root.gameObject.transform.Find("DropCurtain");
			}
			if (GameObject.Find("RhythmController")) {
			    m_fadeAnime = GameObject.Find("RhythmController").GetComponent<RhythmController>().m_fadeAnime;
			}
			this.m_labelCount = (GameObject.Find("SpriteBaseTop/CenterTop/PanelCount/Label")) ? GameObject.Find("SpriteBaseTop/CenterTop/PanelCount/Label").GetComponent<UILabel>() :null;
			if (this.m_labelCount != null) {
				this.m_labelCount.text = MAX_COUNT.ToString();
			}

			// Outside the tap game, every tap-game object that is found is deactivated.
			if (!SelRhythmMusicalController.isTapGame) {
				// FindしてSetActive(false)
				if(GameObject.Find("DropCurtain") != null) {
					GameObject.Find("DropCurtain").SetActive(false);
				}
				if(GameObject.Find("TapGameCharacter") != null) {
					GameObject.Find("TapGameCharacter").SetActive(false);
				}
				if(GameObject.Find("PanelTap") != null) {
					GameObject.Find("PanelTap").SetActive(false);
				}
				if(GameObject.Find("PanelCount") != null) {
					GameObject.Find("PanelCount").SetActive(false);
				}
			}
			else {
				if (GameObject.Find("DropCurtain") != null) {
					GameObject.Find("DropCurtain").SetActive(true);
                }
                if(GameObject.Find("SpriteBaseTop/LeftTop") != null) {
                    GameObject.Find("SpriteBaseTop/LeftTop").SetActive(false);
                }
				if ((GameObject.Find("TapGameCharacter/Harm") != null)) {
          harmTexture = (GameObject.Find("TapGameCharacter/Harm")).GetComponent<UITexture>();
					this.harmAnim = harmTexture.gameObject.GetComponent<Animation>();
        }

        // エフェクト関係
        this.m_tapEffectCtrl = GameObject.Find("TapEffectBox").GetComponent<RhythmHitResultContoller>();

        // コンボランク変化
        Transform tapImgRank_trans = null;
        if(root){
            tapImgRank_trans = root.gameObject.transform.Find("ResultGui/ContainerRankCounter");
            if(tapImgRank_trans){
                tapImgRank_trans.gameObject.SetActive(false);
            }
            tapImgRank_trans = root.gameObject.transform.Find("ResultGui/SpritePanelScore/LabelCombo");
            if(tapImgRank_trans){
              tapImgRank_trans.gameObject.SetActive(false);
            }
        }
        this.tutorialFinger = GameObject.Find("SpriteTutorialFinger");
        if (this.tutorialFinger != null) {
            this.tutorialFinger.SetActive(false);
        }
      }

			// Runs in both branches: the tap button starts disabled until OnFinishedLayoutLoad
			// enables it.
			if(GameObject.Find("ButtonTap") != null) {
                this.buttonTap = GameObject.Find("ButtonTap").GetComponent<UIButton>();
                this.buttonTap.enabled = false;
			}
            this.m_guiCtrl = GameObject.Find("UI Root").GetComponent<RhythmGuiController>();
		}

		// Use this for initialization
		void Start() {
		}

		// Update is called once per frame
		void Update() {
			// Set on every frame while this component is active.
			SelRhythmMusicalController.isTapGame = true;
			// runOnceflag makes the curtain coroutine start only on the first frame in which the
			// fade animation is playing.
			if (this.m_fadeAnime != null && this.m_fadeAnime.isPlaying && runOnceflag) {
				this.runOnceflag = false;
				StartCoroutine(OnFinishedLayoutLoad());
			}
			// When the taps are used up and the game is not over yet, the closing animation starts
			// once, guarded by isPlayharmAnimation, and the button stays hidden.
			if (this.m_count <= 0 && !TapGameController.isTapGameOver) {
				if (!this.isPlayharmAnimation) {
          this.isPlayharmAnimation = true;
          StartCoroutine(this.OnStartHarmAnimation());
				}
				if (this.buttonTap != null) {
					this.buttonTap.gameObject.SetActive(false);
				}
			} else if (this.buttonTap != null) {
				// Otherwise the button is shown only while the game is neither paused nor over.
				this.buttonTap.gameObject.SetActive(!TapGameController.isTapGamePause && !TapGameController.isTapGameOver);
			}

			if (this.tutorialFinger != null) {
				this.tutorialFinger.SetActive(this.canShowFinger && this.tapGameController.IsIdolCanTap() && !TapGameController.isTapGameOver);
			}
		}

		/// <summary>
		/// Rebuilds the reward list on each call, taking entries with a nonzero asset_type in the
		/// order combo_1, combo_2, combo_3, solo. curPresentIndex moves through that list, one
		/// reward per call.
		/// </summary>
		public void OnGetPresent()
		{
			tapGameData = Singleton<UserStatus>.GetInstance().tapGameData;

			comboList.Clear();
			if (tapGameData.tapGameRewardData.combo_1.asset_type != 0) {
				comboList.Add (tapGameData.tapGameRewardData.combo_1);
			}
			if (tapGameData.tapGameRewardData.combo_2.asset_type != 0) {
				comboList.Add (tapGameData.tapGameRewardData.combo_2);
			}
			if (tapGameData.tapGameRewardData.combo_3.asset_type != 0) {
				comboList.Add (tapGameData.tapGameRewardData.combo_3);
			}
			if (tapGameData.tapGameRewardData.solo.asset_type != 0) {
				comboList.Add (tapGameData.tapGameRewardData.solo);
			}
			if (curPresentIndex == 0) {
				// Example: three rewards give leftTimes 5 - 3 = 2, so up to two taps may pass
				// without a present.
				this.leftTimes = MAX_COUNT - comboList.Count<Combo> ();
			}

			// Once every reward has been shown, further calls do nothing.
			if (curPresentIndex > (comboList.Count<Combo>() - 1)) {
				return;
			}

			// RhythmGameData.PutHitTriggerResult initialize.
			RhythmGameData.PutHitTriggerResult result = new RhythmGameData.PutHitTriggerResult();
			result.getComboPresentIndex = curPresentIndex;

			// Hit Effect
			if (this.m_tapEffectCtrl != null) {
				this.m_combolPw = this.m_tapEffectCtrl.ResuestEffect(1, new Vector3(-5.5f, 2.0f, 0.0f), MusicalData.NoteResult.BRAVO,
				                                                     new System.Collections.Generic.List<RhythmSkillController.SkillData> (), false, false, ref result);
				this.m_combolPw.Play(false);

				ParticleWrapper particleWrapper = this.m_combolPw as ParticleWrapper;
				if (particleWrapper) {
					particleWrapper.ParticleData.Play();
				}
			}

			//コンボGUI更新
			if (this.m_guiCtrl != null) {
				this.m_guiCtrl.UpdateDataByTapForTapGame(result, this.m_combolPw, comboList[curPresentIndex].rarity);
			}
			curPresentIndex++;
		}

		public void SetLabelCountValue(string value) {
			if (this.m_labelCount != null) {
				this.m_labelCount.text = value;
			}
		}

		/// <summary>
		/// Next(100) returns 0 to 99, and the values 0 to 40 pass, so 41 of 100 values succeed.
		/// </summary>
		private bool isTrueOrFalse()
		{
			System.Random ra = new System.Random ();
			int dice = ra.Next(100);
			
			return dice <= 40;
		}

		/// <summary>
		/// A tap skips its present only while taps remaining exceed skips remaining and a skip is
		/// still available, and then only on a 41% roll. The first tap always gets a present,
		/// because leftTimes is still 0 until the first OnGetPresent.
		/// </summary>
		public void OnChangeCountLabel() {
			if (this.m_count > 0) {
				if (m_count > leftTimes && leftTimes > 0 && isTrueOrFalse()) {
					leftTimes--;
					isGetPresent = false;
				} else {
					isGetPresent = true;
				}
				this.m_count -= 1;
				if (this.m_labelCount != null) {
					this.m_labelCount.text = (this.m_count).ToString();
				}
			}
		}

		public void ShowGetPresentAnimation()
		{
			if (isGetPresent) {
				OnGetPresent();
			}
		}
		
		public int getCount() {
			return this.m_count;
		}


    /// <summary>
    /// Five seconds after the fade is seen, the curtain opens. Two seconds later the finger hint
    /// and the button become available.
    /// </summary>
    IEnumerator OnFinishedLayoutLoad() {
      yield return new WaitForSeconds(5);
      if (this.m_dropCurtain != null) {
              this.m_dropCurtain.GetSafeComponent<TheatreCurtainCtrl>().Setting(this.OnFinishedCurtainOpen);
              this.m_dropCurtain.GetSafeComponent<TheatreCurtainCtrl>().Play();
      }
      yield return new WaitForSeconds(2);
          this.canShowFinger = true;
          this.buttonTap.enabled = true;
      yield return 0;
		}
    
		public void OnFinishedCurtainOpen() {
		}



		/// <summary>
		/// Waits 2 s. If a solo effect number is set, it loads texture "tapmahu0" plus that number
		/// and plays "Taphamu" once it arrives, then stops the animation 1.5 s later. It always
		/// finishes by hiding the texture and ending the game.
		/// </summary>
		IEnumerator OnStartHarmAnimation() {
			yield return new WaitForSeconds(2);
			if ((Singleton<UserStatus>.GetInstance().tapGameData != null) && (Singleton<UserStatus>.GetInstance().tapGameData.tapGameSoloEffect > 0)) {
        TextureAssetCallBack textureAssetCallback = new TextureAssetCallBack(
        	ref this.harmTexture,
        	"tapmahu0" + Singleton<UserStatus>.GetInstance().tapGameData.tapGameSoloEffect,
        	(texture) => {
        		this.isPlayharmAnimation = true;
        		if ((this.harmAnim != null) && (Singleton<UserStatus>.GetInstance().tapGameData != null) && (Singleton<UserStatus>.GetInstance().tapGameData.tapGameSoloEffect > 0)) {
        			this.harmAnim.Play("Taphamu");
        		}
        	});
        yield return new WaitForSeconds (1.5f);
        this.harmAnim.Stop ();
			}
			this.harmTexture.gameObject.SetActive(false);
			TapGameController.isTapGameOver = true;
		}
	}
}
