/*
 * Plays the end-of-musical love-level screen for the leader character. SetParameter compares a
 * snapshot from before the game with the user status after it, and it either prepares the gauge or
 * sets effectStep to 9999 so the screen is skipped. Update runs effectStep as a state machine:
 * character and line animations, the GageEffect coroutine filling the gauge across level-ups,
 * love-point and story dialogs, a level-up dialog and a tutorial. Dialog callbacks, WaitTime and
 * GageEffect move effectStep forward from outside Update. Step values multiplied by 100 park the
 * machine until a callback adds one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Rhythm
{
	// ラブレポート
	// ゲージに○○pを加算するとIYIYIYIYヒエーッ!!
	public class RhythmGuiCloseToYouController : MonoBehaviour
	{
		public SimpleDialogCtrl m_dialog;

		// チュートリアル制御クラスへの参照
		RhythmController m_tutorialController;

		//gui側のシナリオタイミング管理.最後まで通せていれば9999になる
		public int effectStep;
		private Animation m_animation;
		private Animation m_obsAnimation;
		/// <summary>
		/// Ensures the tap-game notice about member dramas is shown at most once per screen.
		/// </summary>
		private bool isTapGameDramOpened = false;

		RhythmGameData m_gameData;
		RhythmSnapGameData m_rhythmPreGameData = new RhythmSnapGameData();
		RhythmSnapGameData m_rhythmPostGameData = new RhythmSnapGameData();
		private OpenStoryDialogController m_openStoryDialog;
		private int m_storyOffsetCount = 0;

		GameObject baseLineGo;
		Transform m_panelGage;
		int param_addExp;
		bool m_skipFlag = false;
		bool m_buttonEnable = false;

		/// <summary>
		/// Index 0 holds the next story level for the pre-game level and index 1 for the post-game
		/// level. A value of 0 means there is no further story, and the level label is then hidden.
		/// </summary>
		private int[] m_nextOpenStoryLevel = new int[2];
		/// <summary>
		/// Scans master levels from nowLevel up to Count. It returns one more than the first level
		/// whose entry has a story id, or 0 if none does. Example: nowLevel 3 with level 3 having
		/// no story and level 4 having one gives 5.
		/// </summary>
		private int calcNextOpenStoryLevel(List<MasterData.CharacterLovely> mstList, int nowLevel)
		{
			if (mstList != null)
			{
				for (int i = nowLevel; i < mstList.Count + 1; i++)
				{
					var element = mstList.Find((item) =>
					{
						return item.level == i;
					});
					if (element != null && element.story_mst_id != 0)
					{
						return element.level + 1;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// ミュージカル開始の準備
		/// </summary>
		public void SetParameter(RhythmGameData mgd, RhythmController tutorialController)
		{
			m_gameData = mgd;
			m_rhythmPreGameData = mgd.m_preGameData;
			m_tutorialController = tutorialController;

			// The post snapshot comes from the current user status, while the pre snapshot comes
			// from the game data.
			m_rhythmPostGameData.SnapParameter(Singleton<UserStatus>.GetInstance(), mgd.m_preGameData.m_leaderCharaId);

			param_addExp = mgd.GetRewardPoint(AssetData.TYPE.LOVELY, SelRhythmMusicalController.isTapGame);

			Debug.Log("lv:" + m_rhythmPreGameData.m_lovelyLevel + " exp:" + m_rhythmPreGameData.m_lovelyExp + " expmax:" + m_rhythmPreGameData.m_lovelyExpMax);
			Debug.Log("lv:" + m_rhythmPostGameData.m_lovelyLevel + " exp:" + m_rhythmPostGameData.m_lovelyExp + " expmax:" + m_rhythmPostGameData.m_lovelyExpMax);
			// DEBUG
			CardData cardDataLoveLevel = mgd.GetCardDataByLeader();
			if (MonoSingleton<RequestManager>.GetInstance().isNoHost)
			{
				m_rhythmPreGameData.m_lovelyLevel = 2;
				m_rhythmPreGameData.m_lovelyLevelMax = 2;
				m_rhythmPreGameData.m_lovelyExp = 10;
				m_rhythmPreGameData.m_lovelyExpMax = 30;
				m_rhythmPostGameData.m_lovelyLevel = 4;
				m_rhythmPostGameData.m_lovelyLevelMax = 4;
				m_rhythmPostGameData.m_lovelyExp = 0;
				m_rhythmPostGameData.m_lovelyExpMax = 0;
				// なお前はレベル3からシナリオ始まるので必要経験値とか下記で
				m_nextOpenStoryLevel[0] = 3;
				m_nextOpenStoryLevel[1] = 0;
			}
			else if (cardDataLoveLevel != null && cardDataLoveLevel.hasLoveLevel && m_rhythmPreGameData.m_lovelyExpMax > 0 && param_addExp > 0)
			{
				// The animated path needs a leader with a love level, a positive pre-game max and
				// positive reward points. This keeps the pre-game fill division off zero.
				var storyCharaLevel = Singleton<MasterStatus>.GetInstance().GetCharacterLovely(cardDataLoveLevel.characterId);
				m_nextOpenStoryLevel[0] = calcNextOpenStoryLevel(storyCharaLevel, m_rhythmPreGameData.m_lovelyLevel);
				m_nextOpenStoryLevel[1] = calcNextOpenStoryLevel(storyCharaLevel, m_rhythmPostGameData.m_lovelyLevel);
			}
			else
			{
				// 表示をスキップして即終了
				GameObject.Find("Panels").gameObject.SetActive(false);
				// Marks the screen finished before it starts. StartEffect then shows only the
				// tap-game love-point dialog, if the game was a tap game.
				effectStep = 9999;
			}

			// UIセット
			m_panelGage.FindChild("LabelExp").GetComponent<UILabel>().text = param_addExp.ToString();
			SetLoveLevelLabel(m_rhythmPreGameData.m_lovelyLevel);
			// Fill shows pre-game progress, so 10/30 gives about 0.33.
			m_panelGage.FindChild("SpriteGage").GetComponent<UISprite>().fillAmount = (float)m_rhythmPreGameData.m_lovelyExp / (float)m_rhythmPreGameData.m_lovelyExpMax;
			transform.FindChild("EffLines/LineH/CharaName/LabelLv").GetComponent<UILabel>().text = m_nextOpenStoryLevel[0].ToString();
			if (m_nextOpenStoryLevel[0] == 0)
			{
				transform.FindChild("EffLines/LineH/CharaName/LabelLv").gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// ミュージカル開始
		/// </summary>
		public void StartEffect(bool firstSkip)
		{
			// A skip passed in here speeds up the early animations too.
			m_skipFlag = firstSkip;

			// This branch is taken only after SetParameter chose the skip path. 9998 is a holding
			// value that the once-only dialog callback turns into 9999.
			if (isPlayEffect() == false)
			{
				if (SelRhythmMusicalController.isTapGame)
				{
					effectStep = 9998;
					OpenLovePointDialog(true);
				}
				return;
			}
			gameObject.SetActive(true);
			effectStep = 1;
			m_animation["guiCloseToYouAnime0"].speed = firstSkip ? 100.0f : 1.0f;
		}

		/// <summary>
		/// 演出再生中かどうか
		/// </summary>
		public bool isPlayEffect()
		{
			return effectStep != 9999;
		}

		public void FinishCallBack()
		{
			++effectStep;
		}

		//指定秒数後にeffectStepの値を増やすようコールバック登録する
		IEnumerator WaitTime(float time)
		{
			yield return new WaitForSeconds(time);
			++effectStep;
		}

		void Awake()
		{
			isTapGameDramOpened = false;
			m_animation = gameObject.GetComponent<Animation>();
			baseLineGo = GameObject.Find("Lines");
			m_panelGage = transform.FindChild("PanelGage");
			// Deactivating here triggers OnDisable before the tutorial controller is set, which is
			// why both handlers check it for null.
			gameObject.SetActive(false);

			GameObject dialogs = GameObject.Find("Dialogs");
			if (dialogs != null)
			{
				m_openStoryDialog = dialogs.transform.FindChild("OpenStoryDialog").GetComponent<OpenStoryDialogController>();
			}
		}

		void OnEnable()
		{
			// Turns the tutorial skip background on only while this screen is active.
			if (m_tutorialController != null)
			{
				m_tutorialController.TutorialSkipBgActive(true);
			}
		}
		void OnDisable()
		{
			if (m_tutorialController != null)
			{
				m_tutorialController.TutorialSkipBgActive(false);
			}
		}

		// ミュージック開始
		void Start()
		{
			//貯まった恋愛pで現在のレベルが変えるかどうかの計算はしてある前提良
		}

		/// <summary>
		/// 全体をスキップするかどうか
		/// </summary>
		private bool isSkipAction()
		{
			return m_skipFlag;
		}

		private void PlayLoveVoice()
		{
			// Integer division picks a voice cue per band of 15 levels. Example: level 32 gives
			// cue 803.
			int targetNo = m_rhythmPostGameData.m_lovelyLevel / 15;
			int cueNo = 801 + targetNo;

			AdxSoundManager.GetInstance().PlayVoice(m_rhythmPostGameData.m_leaderCharaId, cueNo, "sv_");
		}

		void Update()
		{
			if (TapFallThrough.IsMouseButtonDown)
			{
				m_skipFlag = true;
			}


			// キャラ出現演出再生
			// ------------------------
			if (effectStep == 1)
			{
				++effectStep;

				var t = (GameObject.Find("Panels") != null) ? GameObject.Find("Panels").transform : null;
				// Animation number per panel slot. Slots 2 and 6 are skipped.
				int[] anima = { 3, 3, 4, 4, 3, 3, 4, 4 };
				if (t)
				{
					for (int i = 0; i < 8; i++)
					{
						var p = t.FindChild("PEx" + i).gameObject;
						if (p && i != 2 && i != 6)
						{
							p.SetActive(true);
							m_obsAnimation = p.transform.FindChild("BackLayer").FindChild("Chara").GetComponent<Animation>();
							m_obsAnimation.Play("charaAnime" + anima[i]);
							// m_obsAnimation keeps the last panel animated, and step 2 waits on
							// that one.
							m_obsAnimation["charaAnime"+anima[i]].speed = (m_skipFlag ? 100 : 1);
						}
					}
				}

				m_animation.Play("guiCloseToYouAnime0");
			}
			// 終了演出を再生
			// ------------------------
			else if (effectStep == 2)
			{
				if (m_obsAnimation != null && !m_obsAnimation.isPlaying)
				{
					if (!m_obsAnimation.isPlaying)
					{
						++effectStep;

						if (baseLineGo != null)
						{
							m_obsAnimation = baseLineGo.transform.GetComponent<Animation>();
							// Starting at the clip end with a negative speed plays the line
							// animation backwards. -100 makes it nearly instant when skipping.
							m_obsAnimation["lineAnimeAll"].time = m_obsAnimation.clip.length;
							m_obsAnimation["lineAnimeAll"].speed = (m_skipFlag ? -100.0f : -2.0f);
							m_obsAnimation.Play("lineAnimeAll");
						}

					}
				}
			}
			// 線の退場を待ちます
			// ------------------------
			else if (effectStep == 3)
			{
				if (m_obsAnimation != null && !m_obsAnimation.isPlaying)
				{
					m_obsAnimation = GameObject.Find("UI Root").GetComponent<Animation>();
					m_obsAnimation.Play("guiGameResultCharaAnime3");
					m_obsAnimation["guiGameResultCharaAnime3"].speed = (m_skipFlag ? 100 : 1);
					m_animation.Play("guiCloseToYouAnime1");
					m_animation["guiCloseToYouAnime1"].speed = (m_skipFlag ? 100 : 1);

					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08");
					// Step 256 waits for anime1. It then moves to 257, and WaitTime brings it to
					// 258.
					effectStep = 256;
				}
			}
			// その間SE出してます
			// キャラ出現演出終了待ち
			else if (effectStep == 256)
			{
				if (!m_animation.isPlaying)
				{
					m_skipFlag = false;

					StartCoroutine(WaitTime(0.5f));
					++effectStep;
				}
			}
			else if (effectStep == 258)
			{
				if (!m_animation.isPlaying)
				{
					effectStep = 5;
					// GageEffect sets effectStep to 6 when the gauge animation ends.
					StartCoroutine(GageEffect());
				}
			}
			// 判定開始前のラグ（これが無いと不自然に見える）
			else if (effectStep == 6)
			{
				if (SelRhythmMusicalController.isTapGame)
				{
					OpenLovePointDialog();
					// Parks at 600. The dialog's OverB callback makes it 601, which leads to step
					// 9.
					effectStep *= 100;
				}
				else
				{
					effectStep = 601;
				}
			}
			// ここの101ずらしは再生し忘れた演出分を表示させるために必要です
			else if (effectStep == 601)
			{
				effectStep = 9;
			}
			// ドラマ開放演出（レベルアップ）
			// ------------------------
			else if (effectStep == 8)
			{
				// Replaces the dialog callback so closing a story dialog adds one to the parked
				// value 800.
				if (m_openStoryDialog != null)
				{//マージが必ず必要なので式場に一旦コールバック登録を消しておきましょう。
					m_openStoryDialog.m_finishCallback.Clear();
					m_openStoryDialog.m_finishCallback = new EventDelegate(new EventDelegate.Callback(this.FinishCallBack));
					string desText = string.Empty;
					if (Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList != null
						&& Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList.Count > m_storyOffsetCount)
					{
						PlayLoveVoice();
						desText = Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList[m_storyOffsetCount];
						++m_storyOffsetCount;

						transform.FindChild("EffLines/LineH/CharaName/LabelLv").GetComponent<UILabel>().text = m_nextOpenStoryLevel[1].ToString();
						if (m_nextOpenStoryLevel[1] == 0)
						{
							transform.FindChild("EffLines/LineH/CharaName/LabelLv").gameObject.SetActive(false);
						}
						m_openStoryDialog.OpenDialog(DramaData.STORY_TYPE.LOVELY, desText);
					}
					else if (isTapGameDramOpened == false && SelRhythmMusicalController.isTapGame
						&& Singleton<UserStatus>.GetInstance().musicalFinishResult.TapGameResultMemberLoveStoryOpenFlg)
					{
						// Picks one of two group names for the message, depending on whether the
						// leader is a Genesis character.
						string vocaloidName = "夢色カンパニー";
						if (CardData.IsGenesisCharacterID(m_rhythmPreGameData.m_leaderCharaId))
						{
							vocaloidName = "ジェネシス";
						}

						// desText is always empty on this branch, so the first form of the message
						// is used.
						desText = (desText == string.Empty) ? "主演以外の" + vocaloidName + "のキャストの\n恋愛ドラマが開放されました！" : desText + "\n主演以外の" + vocaloidName + "のキャストの\n恋愛ドラマも開放されました！";
						m_openStoryDialog.OpenDialog(desText);
						isTapGameDramOpened = true;
					}
					else
					{
						// Nothing to open, so the step becomes 9, and the multiply below turns it
						// into 900.
						++effectStep;
					}
				}
				else
				{
					++effectStep;
				}
				// 800 waits for the dialog callback to reach 801, while 900 is handled by the
				// separate check just below in the same frame.
				effectStep *= 100;
			}

			// This check is separate from the else-if chain, so it also catches values set earlier
			// in this same frame.
			if (effectStep == 801 || effectStep == 900)
			{
				//何も開放対象のものが無い場合はこの処理を通過してしまうのでポイントアップの説明を実行
				effectStep = 9;
			}
			// ドラマ開放演出の終了を検出
			// ------------------------
			// ここのドラかをマージが終わったらポイントアップの説明に行く
			else if (effectStep == 9)
			{
				// Keeps returning to step 8 while love stories or the one-time tap-game notice
				// remain.
				if (m_openStoryDialog != null && ((Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList != null
					&& Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList.Count > m_storyOffsetCount)
					|| (isTapGameDramOpened == false && SelRhythmMusicalController.isTapGame
					&& Singleton<UserStatus>.GetInstance().musicalFinishResult.TapGameResultMemberLoveStoryOpenFlg)))
				{
					// まだ開放演出ある場合
					effectStep = 8;
				}
				else if (m_storyOffsetCount == 0 && m_rhythmPreGameData.m_lovelyLevel != m_rhythmPostGameData.m_lovelyLevel)
				{
					// レベルアップ演出
					effectStep = 15;
				}
				else
				{
					// Goes to 10 now, and WaitTime makes it 11 after 0.3 seconds.
					StartCoroutine(WaitTime(0.3f));
					++effectStep;
				}
			}
			// LV UP! Dialog
			// ------------------------
			else if (effectStep == 15)
			{
				// Reached only when no story dialog was shown and the level changed.
				PlayLoveVoice();

				// もんのすごく雑だぜ・・・
				string charaName = transform.FindChild("EffLines/LineH/CharaName/Label").GetComponent<UILabel>().text;

				List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btns = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
				btns.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
				m_dialog.Open(
					"ラブＬｖ ＵＰ！",
					"きずなが深まり、\nミュージカルで「" + charaName + "」をタップしたとき、\nより力を発揮できるようになった！",
					btns,false,ClickDialogButton);
				// Parks at 1500. ClickDialogButton adds one, and step 1501 then joins the path at
				// 11.
				effectStep *= 100;
				m_buttonEnable = true;
			}
			else if (effectStep == 1501)
			{
				effectStep = 11;
			}
			// ボタン押してもらうまで待機
			else if (effectStep == 11)
			{
				// Parks at 1100, which the next branch handles in the following frame.
				effectStep = 11;
				effectStep *= 100;
			}
			// チュートリアル
			// ------------------------
			else if (effectStep == 1100)
			{
				// Sets up tutorial 5, and step 101 polls it until it reports done.
				m_tutorialController.SetupTutorial(5);
				effectStep = 101;
			}
			else if (effectStep == 101)
			{
				//「ドラマを見て「ラブポイント」を集めよう」メッセージ表示ー＞タップでチュートリアルを閉じる

				bool isCompleted = false;
				if (m_tutorialController.UpdateTutorial(ref isCompleted))
				{
					transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
					effectStep = 12;
				}
			}
			else if (effectStep == 12)
			{
				if (TapFallThrough.IsMouseButtonDown)
				{
					transform.parent.FindChild("SpriteTap").gameObject.SetActive(false);
					// A tap after the tutorial ends the whole screen.
					effectStep = 9999;
				}
			}
		}

		/// <summary>
		/// With isOnce the close callback ends the screen at 9999. Without it, the callback only
		/// adds one to the parked step 600.
		/// </summary>
		void OpenLovePointDialog(bool isOnce = false)
		{
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btns = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			btns.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			string vocaloidName = "夢色カンパニー";
			if (CardData.IsGenesisCharacterID(m_rhythmPreGameData.m_leaderCharaId))
			{
				vocaloidName = "ジェネシス";
			}
			if (isOnce)
			{
				m_dialog.Open(
				"ラブｐｔＵＰ！",
					vocaloidName + "のキャスト達のラブptが\nそれぞれ" + Singleton<UserStatus>.GetInstance().musicalFinishResult.TapGameResultMemberLovePt + "ptアップしました！",
				btns, false, OpenLovePointDialogOver);
			}
			else
			{
				m_dialog.Open(
					"ラブｐｔＵＰ！",
						vocaloidName + "のキャスト達のラブptが\nそれぞれ" + Singleton<UserStatus>.GetInstance().musicalFinishResult.TapGameResultMemberLovePt + "ptアップしました！",
					btns, false, OpenLovePointDialogOverB);
			}
		}

		private void OpenLovePointDialogOver(int idx)
		{
			effectStep = 9999;
		}
		private void OpenLovePointDialogOverB(int idx)
		{
			effectStep++;
		}

		/// <summary>
		/// m_buttonEnable makes sure only the first click advances the step.
		/// </summary>
		public void ClickDialogButton(int idx)
		{
			if (m_buttonEnable)
			{
				m_buttonEnable = false;
				effectStep++;
			}
		}

		private void SetLoveLevelLabel(int targetLevel)
		{
			// Shows the MAX sprite instead of a number when the level equals the post-game
			// maximum.
			if (m_rhythmPostGameData.m_lovelyLevelMax == targetLevel)
			{
				m_panelGage.FindChild("LabelLv").gameObject.SetActive(false);
				m_panelGage.FindChild("SpriteLevelMax").gameObject.SetActive(true);
			}
			else
			{
				m_panelGage.FindChild("LabelLv").gameObject.SetActive(true);
				m_panelGage.FindChild("LabelLv").GetComponent<UILabel>().text = targetLevel.ToString();
				m_panelGage.FindChild("SpriteLevelMax").gameObject.SetActive(false);
			}
		}

		private IEnumerator GageEffect()
		{
			var spe = transform.FindChild("PanelGage");
			UISprite spriteExpGage = spe.FindChild("SpriteGage").GetComponent<UISprite>();
			ParticleWrapper rankupParticle = spe.FindChild("effect").GetComponent<ParticleWrapper>();
			// pre情報
			int preLv = m_rhythmPreGameData.m_lovelyLevel;
			int preExp = m_rhythmPreGameData.m_lovelyExp;
			int preExpMax = m_rhythmPreGameData.m_lovelyExpMax;

			// post情報
			int postLv = m_rhythmPostGameData.m_lovelyLevel;
			int postExp = m_rhythmPostGameData.m_lovelyExp;
			int postExpMax = m_rhythmPostGameData.m_lovelyExpMax;

			// Pre and post ratios of the gauge. On a level-up the first sweep goes to full, and
			// the post ratio is used later.
			float nowFill = (float)preExp / (preExpMax);
			float targetFill = (float)postExp / (postExpMax);
			//↓おまじない
			if (preLv < postLv)
			{
				targetFill = 1.0f;
			}

			// The half-second pause before the sweep is left out when skipping.
			if (!isSkipAction())
			{
				yield return new WaitForSeconds(0.5f);
			}
			// 消化中音鳴らす
			var cep = AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_81");
			spriteExpGage.fillAmount = nowFill;
			// Twenty steps of 0.01 seconds each move the fill a twentieth of the way. Example:
			// 0.33 to 1.0 adds about 0.033 per step.
			for (int i = 0; i < 20; i++)
			{
				yield return new WaitForSeconds(0.01f);

				spriteExpGage.fillAmount += (targetFill - nowFill) / 20.0f;

				if (isSkipAction())
				{
					// Under skip the sweep ends early only once the SE playback has been removed.
					if (cep.Value.status == CriAtomExPlayback.Status.Removed)
					{
						break;
					}
				}
			}
			// Snaps to the exact target whether the loop finished or broke early.
			spriteExpGage.fillAmount = targetFill;

			//レベルが上昇した場合はレベルが上がる瞬間のキラキラも表示する
			if (preLv < postLv)
			{
				// Example: level 2 at 10/30 to level 4 at 5/40. The first sweep fills and labels
				// 3, the loop below runs once and labels 4, and the last sweep fills to 0.125.
				cep.Value.Stop();

				//ボーナス次第で二回以上上がる場合あり
				//もしくは例えば0/20→0/10のようにレベルのみが増えるだけの場合がある。
				rankupParticle.gameObject.SetActive(true);
				SetLoveLevelLabel(preLv+1);
				while (rankupParticle.isPlaying)	yield return null;
				rankupParticle.gameObject.SetActive(false);

				//preLv+1から始まってpostLvに行くまでの間は、ゲージを0から埋めていってlvupパーティクルを表示
				if (preLv + 1 < postLv)
				{
					// Runs once for each intermediate level between preLv+1 and postLv, filling
					// from 0 to full each time.
					for (int i = 0; i < ((postLv - preLv) - 1); i++)
					{
						cep = AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_81");
						spriteExpGage.fillAmount = 0f;
						for (int j = 0; j < 20; j++)
						{
							spriteExpGage.fillAmount += (1f/20f);
							if (isSkipAction()) {	break;	}
							yield return new WaitForSeconds(0.01f);
						}
						spriteExpGage.fillAmount = 1f;

						cep.Value.Stop();

						rankupParticle.gameObject.SetActive(true);
						SetLoveLevelLabel(preLv + 2 + i);
						cep.Value.Stop();
						while (rankupParticle.isPlaying) yield return null;
						rankupParticle.gameObject.SetActive(false);
					}
				}

				//ポストゲーム後でのゲージに切り替える
				spriteExpGage.fillAmount = 0f;
				// A post-game max of 0 shows a full gauge instead of dividing by zero.
				targetFill = (postExpMax > 0) ? (float)postExp / (postExpMax) : 1.0f;
				cep = AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_81");
				for (int i = 0; i < 20; i++)
				{
					spriteExpGage.fillAmount += (targetFill) / 20.0f;
					if (isSkipAction()){	break;	}
					yield return new WaitForSeconds(0.01f);
				}
				spriteExpGage.fillAmount = targetFill;
				yield return new WaitForSeconds(0.2f);
			}

			// Hands control back to Update at step 6.
			effectStep = 6;
		}
	}
}
