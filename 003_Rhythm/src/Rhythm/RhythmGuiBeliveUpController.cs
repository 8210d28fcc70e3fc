/*
 * Runs the end-of-musical bond-point screen for seven character plates. SetParameter loads each
 * plate's current points and the reward. Update then walks the integer effectStep through an intro
 * animation, parallel number count-ups, a MAX effect for whichever plate fills first, any member
 * story dialogs and a tutorial, and it finishes at 9999. Coroutines, the count-up callbacks and
 * the story dialog move the machine on by calling FinishCallBack or WaitTime, so some step numbers
 * are only reached from outside Update. Awake must run before SetParameter, and StartEffect begins
 * the sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Rhythm
{
	public class RhythmGuiBeliveUpController : MonoBehaviour
	{
		// チュートリアル制御クラスへの参照
		RhythmController m_tutorialController;
		/// <summary>
		/// UI references for one plate. isHapenEvent becomes true once the plate is shown as MAX,
		/// and after that it is left out of the intro animation and out of the fill-first
		/// selection.
		/// </summary>
		private class CharaPlateData
		{
			public Transform baseTr;
			public UISprite gageSpr;
			// ゲージ表示の演出をしたかどうか
			public bool isHapenEvent;
		}
		private CharaPlateData[] charaPlate = new CharaPlateData[7];
		/// <summary>
		/// Maps each plate index to a rhythm slot index, and slot 2 has no plate. The plate-indexed
		/// arrays charaExp, charaExpMax and charaGetExp all line up with these seven entries.
		/// </summary>
		private int[] charaPanel = new int[]{ 0, 1, 3, 4, 5, 6, 7 };
		private int[] charaExp = new int[7];
		private int[] charaExpMax = new int[7];
		private int[] charaGetExp = new int[7];
		//gui側のシナリオタイミング管理.最後まで通せていれば9999になる
		public int effectStep;
		/// <summary>
		/// Holds the plate chosen in the current count-up pass to reach its max first, or -1 when
		/// no plate is chosen. addExpOffset holds the points that plate still needs.
		/// </summary>
		private int effectCharaIndex = -1;
		private Animation m_animation;
		private Animation m_obsAnimation;
		private ParticleWrapper m_obsParticle;
		private OpenStoryDialogController m_openStoryDialog;
		private int m_storyOffsetCount = 0;

		bool m_skipFlag = false;
		int addExpOffset = 0;

		/// <summary>
		/// ミュージカル開始の準備
		/// </summary>
		public void SetParameter(RhythmGameData rgd, RhythmController tutorialController)
		{
			// Reads charaPlate entries, so Awake must already have built them.
			m_tutorialController = tutorialController;

			// DEBUG
			if (MonoSingleton<RequestManager>.GetInstance().isNoHost)
			{
				for (int i = 0; i < 8; i++)
				{
					rgd.GetCardDataByRhythmIndex(i).kizunaNum = 20;
				}
			}

			// inspect character panel
			for (int i = 0; i < charaPanel.Length; i++)
			{
				// A slot with no card data leaves that plate's charaExp unchanged, which is 0 on
				// the first call.
				var cardData = rgd.GetCardDataByRhythmIndex(charaPanel[i]);
				if (cardData != null)
				{
					charaExp[i] = cardData.kizunaNum;
				}
			}

			// キズナptをセット
			int reqExp = rgd.GetRewardPoint(AssetData.TYPE.FRIENDLY);
			// 場にいないキャラと不在足してます
			for (int i = 0; i < charaPlate.Length; i++)
			{
				// Every plate gets the same reward value, including plates whose slot has no card.
				charaGetExp[i] = reqExp;

				var node = charaPlate[i].baseTr.FindChild("LabelNum");
				node.GetComponent<UILabel>().text = "+" + charaGetExp[i].ToString();
				node.gameObject.SetActive(false);
				// A plate already at or above its max shows MAX right away and is flagged, so the
				// later steps skip its intro and count-up selection.
				charaPlate[i].gageSpr.fillAmount = (float)charaExp[i] / (float)charaExpMax[i];
				if (charaPlate[i].gageSpr.fillAmount >= 1)
				{
					charaPlate[i].baseTr.FindChild("LabelNum").gameObject.SetActive(false);
					charaPlate[i].baseTr.FindChild("SpriteMax").gameObject.SetActive(true);
					charaPlate[i].isHapenEvent = true;
				}
			}
		}

		/// <summary>
		/// ミュージカル開始
		/// </summary>
		public void StartEffect(bool firstSkip)
		{
			// Awake deactivated the object, so activating it here is also what lets Start run for
			// the first time.
			gameObject.SetActive(true);
			m_animation.Play("guiBeliveUpAnime0");
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08");
			effectStep = 1;
			// A speed of 100 makes the intro finish almost at once when skipping from the start.
			m_animation["guiBeliveUpAnime0"].speed = firstSkip ? 100.0f : 1.0f;
		}

		/// <summary>
		/// 演出再生中かどうか
		/// </summary>
		public bool isPlayEffect()
		{
			return effectStep != 9999;
		}

		public bool isNextSkip()
		{
			return m_skipFlag;
		}

		/// <summary>
		/// Handed to every number counter and to the story dialog. Each call moves effectStep
		/// forward by one, and that is how steps 3–10 and 1201 are reached.
		/// </summary>
		public void FinishCallBack()
		{
			++effectStep;
		}

		/// <summary>
		/// Adds one to effectStep after the delay, so the caller sets the step just before the
		/// target one.
		/// </summary>
		IEnumerator WaitTime(float time)
		{
			yield return new WaitForSeconds(time);
			++effectStep;
		}

		void Awake()
		{
			m_animation = transform.FindChild("BaseWidget").GetComponent<Animation>();

			Transform dialogsTransform = GameObject.Find("Dialogs").transform;
			m_openStoryDialog = dialogsTransform.FindChild("OpenStoryDialog").GetComponent<OpenStoryDialogController>();

			// キズナプレート
			for (int i = 0; i < charaPlate.Length; i++)
			{
				charaPlate[i] = new CharaPlateData();
				charaPlate[i].baseTr = transform.FindChild("BaseWidget").FindChild("SpriteBeliveGage" + i);
				charaPlate[i].gageSpr = charaPlate[i].baseTr.FindChild("SpriteBar").GetComponent<UISprite>();
			}

			// Hides the panel until StartEffect. Because of this, Start is deferred until that
			// activation.
			gameObject.SetActive(false);
		}

		// ミュージック開始
		void Start()
		{
			// Starts the rhythm controller's panel fade-out when this screen first becomes active.
			StartCoroutine(GameObject.Find("RhythmController").GetComponent<RhythmController>().EffectPanelFadeOut());
		}

		/// <summary>
		/// 全体をスキップするかどうか
		/// </summary>
		private bool isSkipAction()
		{
			return m_skipFlag;
		}

		void Update()
		{
			// Any tap turns on skipping. The counters read it through isSkipAction, and step 17
			// reads it directly.
			if (TapFallThrough.IsMouseButtonDown)
			{
				m_skipFlag = true;
			}

			// 開始演出表示
			// ------------------------
			if (effectStep == 1)
			{
				if (!m_animation.isPlaying)
				{
					++effectStep;

					for (int i = 0; i < charaPlate.Length; i++)
					{
						//埋まるかどうかに関係なく一回は箱を表示させておく
						charaPlate[i].baseTr.FindChild("LabelNum").gameObject.SetActive(false);
						if(!charaPlate[i].isHapenEvent)
						{
							// m_obsAnimation ends up holding the last animated plate, so step 2
							// waits only on that one. If every plate is already full it stays
							// null, and step 2 proceeds at once.
							m_obsAnimation = charaPlate[i].baseTr.GetComponent<Animation>();
							m_obsAnimation.Play("guiBeliveUpAnime1");
						}
					}

					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08");

					m_skipFlag = false;
				}
			}
			// SE・数字カウント開始
			// ------------------------
			else if (effectStep == 2)
			{
				// On later passes this also waits for the level-up particle started at step 10.
				if (m_obsAnimation == null || !m_obsAnimation.isPlaying)
				{
					if(m_obsParticle == null || !m_obsParticle.isPlaying)
					{
						++effectStep;

						for (int i = 0; i < charaPlate.Length; i++)
						{
							// Among the plates that are not yet full, picks the one the reward can
							// fill with the fewest remaining points. Example: reward 10, A at
							// 25/30 (needs 5), B at 10/30 (cannot fill): A is chosen and
							// addExpOffset is 5.
							if (!charaPlate[i].isHapenEvent && charaExpMax[i] <= charaExp[i] + charaGetExp[i])
							{
								if (effectCharaIndex == -1 || charaExpMax[i] - charaExp[i] < charaExpMax[effectCharaIndex] - charaExp[effectCharaIndex])
								{
									effectCharaIndex = i;
									addExpOffset = charaExpMax[effectCharaIndex] - charaExp[effectCharaIndex];
								}
							}
						}

						for (int i = 0; i < charaPlate.Length; i++)
						{
							// Without a chosen plate, the leftover is whatever would overflow the
							// max. With one, every plate counts up by only addExpOffset and keeps
							// the rest, so the chosen plate stops exactly at max. In the example
							// every plate keeps 5.
							var addExp = Mathf.Max(charaExp[i] + charaGetExp[i] - charaExpMax[i], 0);
							if (effectCharaIndex != -1)
							{
								int tempaddexp = addExpOffset;
								addExp = Mathf.Max(charaGetExp[i] - tempaddexp, 0);
							}
							// One counter per plate, each given FinishCallBack. If each calls it
							// once when done, the seven calls take effectStep from 3 to 10.
							var numEffect = new NumEffectCtr(charaPlate[i].baseTr.FindChild("LabelNum").GetComponent<UILabel>(), addExp, charaGetExp[i], -0.2f, FinishCallBack, new NumEffectCtr.LinkageGage(charaPlate[i].gageSpr, charaExp[i], charaExpMax[i]));
							numEffect.preStr = "+";
							numEffect.checkSkipFunc = isSkipAction;
							StartCoroutine(numEffect.CoroutineAct());

							// The points shown this pass are banked into charaExp, and the
							// leftover waits in charaGetExp for the next pass from step 2.
							charaExp[i] += charaGetExp[i] - addExp;
							charaGetExp[i] = addExp;
						}
					}
				}
			}
			// SE・数字カウント終了
			// ------------------------
			// キズナアイテム出したらMAX演出再生終了
			else if (effectStep == 10)
			{
				//なんかパーティクル呼ぶ
				if (effectCharaIndex != -1)
				{
					effectStep++;
					m_obsParticle = transform.FindChild("lvupParticle").GetComponent<ParticleWrapper>();
					m_obsParticle.transform.position = charaPlate[effectCharaIndex].gageSpr.transform.position;
					m_obsParticle.Play();
					charaPlate[effectCharaIndex].baseTr.FindChild("LabelNum").gameObject.SetActive(false);
					charaPlate[effectCharaIndex].baseTr.FindChild("SpriteMax").gameObject.SetActive(true);
					// Sends the machine back to step 2 to count any leftover points. The increment
					// above is overwritten here.
					effectStep = 2;
					charaPlate[effectCharaIndex].isHapenEvent = true;
					effectCharaIndex = -1;
				}
				else
				{
					// WaitTime moves 13 to 14 after half a second.
					StartCoroutine(WaitTime(0.5f));
					effectStep = 13;
				}
			}
			// ドラマ開放演出(みんなのエピソード)
			// ------------------------
			else if (effectStep == 12)
			{
				//マージが必ず必要なので式場に一旦コールバック登録を消しておきましょう。
				m_openStoryDialog.m_finishCallback.Clear();
				// Replaces the dialog's callback so that closing it moves effectStep from 1200 to
				// 1201.
				m_openStoryDialog.m_finishCallback = new EventDelegate(new EventDelegate.Callback(this.FinishCallBack));
				m_openStoryDialog.OpenDialog(DramaData.STORY_TYPE.MEMBER, Singleton<UserStatus>.GetInstance().musicalFinishResult.memberStoryList[m_storyOffsetCount], true);
				++m_storyOffsetCount;

				// Parks the machine at 1200, which no branch handles, until the dialog callback
				// runs.
				effectStep *= 100;
			}
			else if (effectStep == 1201)
			{
				effectStep = 14;
			}
			// ドラマ開放演出の終了を検出・まだ再生すべきものがあるなら繰り返し
			// ------------------------
			else if (effectStep == 14)
			{
				// Loops back to step 12 while unread member stories remain in the finish result.
				if (Singleton<UserStatus>.GetInstance().musicalFinishResult.memberStoryList != null
					&& Singleton<UserStatus>.GetInstance().musicalFinishResult.memberStoryList.Count > m_storyOffsetCount)
				{
					// もう無いか確認
					effectStep = 12;
				}
				else
				{
					m_tutorialController.SetupTutorial(4);
					effectStep = 101;
				}
			}
			// チュートリアル
			// ------------------------
			else if (effectStep == 101)
			{
				//「恋愛ドラマを見るとキズナptがもらえます」メッセージ表示ー＞タップでチュートリアルを閉じる

				bool isCompleted = false;
				// Waits until the tutorial controller reports it is done before showing the tap
				// prompt.
				if (m_tutorialController.UpdateTutorial(ref isCompleted))
				{
					transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
					effectStep = 16;
				}
			}
			else if (effectStep == 16)
			{
				if (TapFallThrough.IsMouseButtonDown)
				{
					transform.parent.FindChild("SpriteTap").gameObject.SetActive(false);
					++effectStep;
					m_animation.Play("guiBeliveUpAnime3");

					m_skipFlag = false;
				}
			}
			// 終了演出
			// ------------------------
			else if (effectStep == 17)
			{
				if (!m_animation.isPlaying)
				{
					effectStep = 9999;
				}
				else
				{
					if (m_skipFlag)
					{
						// While the closing animation plays, a tap makes it finish almost at once.
						m_animation["guiBeliveUpAnime3"].speed = 100.0f;
					}
				}

			}
		}
	}
}
