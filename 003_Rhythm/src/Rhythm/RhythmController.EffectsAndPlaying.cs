/*
 * Runs the rhythm game's per-frame play loop and its scripted effect sequences. UpdatePlaying
 * reads the song time, resolves touch input across the panels, spawns and resolves notes, and
 * moves m_step into the MC mode, failure or clear stages. UpdateMcEffect01, UpdateMcEffect02 and
 * UpdateEndEffect are step machines keyed on m_effStep. Some of their steps are advanced by
 * coroutines such as EffectWaitEx rather than by the step code itself. Skill cut-ins are requested
 * by RequestSkillEffect, advanced by UpdateSkillEffect on each playing frame, and torn down by
 * ResetSkillEffect when a stage change interrupts them. UpdateFailedEffect is a coroutine that
 * waits for the continue window and then either hands over to result upload or resumes play two
 * seconds before the failure point.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhythm
{
	public partial class RhythmController : Base, CardNewbieSceneInterface
	{
		/// <summary>
		/// Each call handles the current m_effStep. Steps 0 to 6 play the MC entry sequence. Steps
		/// 100 to 102 play the exit once UpdatePlaying sets m_effStep to 100, and step 999 hands
		/// control back to STEP.PLAYING.
		/// </summary>
		private void UpdateMcEffect01()
		{
			switch (m_effStep)
			{
				case 0:
					{
						// m_mcEffectStep stays 0 until step 3 runs, and step 100 reads it to pick
						// which exit animation to play.
						m_mcEffectStep = 0;
						// Indexed by panel: panels 0, 1, 4 and 5 play charaAnime3 and the others
						// play charaAnime4; the loop reads PanelNum entries.
						int[] panelAnimeIndex = 
					{
						3, 3, 4, 4, 3, 3, 4, 4
					};
						for (int i = 0; i < RhythmGameData.PanelNum; i++)
						{
							m_pt.panelCharaAnim[i].Play("charaAnime" + panelAnimeIndex[i]);
						}
						m_pt.soloEffect.SetActive(true);
						// ソロボイス再生
						RequestSoloVoice();

						m_effStep = 1;
						break;
					}
				case 1:
					// The static alpha is also read by EffectPanelFadeOut, so it is set here on
					// every waiting frame.
					RhythmPanelController.ActivePanelAlpha = 0.3f;
					if (!m_pt.soloEffect.animation.isPlaying)
					{
						// Step 2 has no case, so the machine idles there; EffectWaitEx moves it to
						// 3 after three seconds only if m_effStep is still 2, so a jump to 100 in
						// the meantime is not overwritten.
						m_effStep = 2;
						StartCoroutine(EffectWaitEx(3));
					}
					break;
				case 3:
				{
					// Speed 100 makes bgAnime0 end almost at once, and step 4 waits for it to end.
					m_pt.bgAnim.m_animation["bgAnime0"].speed = 100f;
					m_pt.bgAnim.PlayAnimation("bgAnime0", null);
					m_pt.soloEffect.animation.Play("soloanime_rhythm02");
					m_effStep = 4;
					// Marks that the message stage began, so the exit path fades the message
					// panels and plays bgAnime1 instead of replaying soloanime_rhythm02.
					m_mcEffectStep = 1;
					break;
				}
				case 4:
				{
					if (!m_pt.bgAnim.m_animation.isPlaying)
					{
						m_effStep = 5;
						// One SoloMsgAction coroutine is started per script entry, and all of them
						// run together.
						for (int i = 0; i < m_msgScriptList.Count; i++)
						{
							StartCoroutine(SoloMsgAction(m_msgScriptList[i]));
						}
						m_pt.bgAnimSub.Play("bgAnime2");
					}
					break;
				}
				case 5:
					if (!m_pt.soloEffect.animation.isPlaying)
					{
						m_effStep = 6;
						m_pt.soloEffect.SetActive(false);
					}
					break;
				// Step 6 idles until UpdatePlaying switches to the exit at step 100.
				case 6:
					break;
				case 100:
					// Stops any voice still referenced by m_obsCriAtomExPlayback before the ending
					// voice is played.
					if (m_obsCriAtomExPlayback.HasValue)
					{
						m_obsCriAtomExPlayback.Value.Stop();
					}
					// The ending voice 309 and the second solo line play only when the MC section
					// was cleared; the voice also needs a voiced leader card without the
					// collabo-awake origin selected.
					if (m_gameData.m_isMcModeClear)
					{
						if (m_gameData.m_leaderCard.hasVoice && !m_gameData.m_leaderCard.isCollaboAwakeOriginSeleted)
						{
							AdxSoundManager.GetInstance().PlayVoice(m_gameData.m_leaderCard.characterId, 309, "sv_");
						}
						m_pt.soloLineAnim[1].SetActive(true);
					}
					if (m_mcEffectStep == 0)
					{
						m_pt.soloEffect.animation.Play("soloanime_rhythm02");
						// m_obsAnimation records whichever animation step 101 must wait on.
						m_obsAnimation = m_pt.soloEffect.animation;
					}
					else
					{
						for (int i = 0; i < m_pt.solEffectMsg.Length; i++)
						{
							m_pt.solEffectMsg[i].baseAnime.Play("soloanime_rhythm_baseanim_allfadeout");
						}
						m_pt.bgAnim.PlayAnimation("bgAnime1", null);
						m_obsAnimation = m_pt.bgAnim.m_animation;
					}
					m_effStep = 101;
					break;
				case 101:
					if (!m_obsAnimation.isPlaying)
					{
						RhythmPanelController.ActivePanelAlpha = 0.5f;
						// Panels 0, 1, 4 and 5 return to charaAnime5 and the others to
						// charaAnime0.
						int[] panelAnimeIndex = 
					{
						5, 5, 0, 0, 5, 5, 0, 0
					};
						for (int i = 0; i < RhythmGameData.PanelNum; i++)
						{
							m_pt.panelCharaAnim[i].Play("charaAnime" + panelAnimeIndex[i]);
						}
						m_effStep = 102;
					}
					break;
				case 102:
					// Advances only when the background animation, the second solo line and panel
					// 2's character animation have all stopped.
					if (!(m_pt.bgAnim.m_animation.isPlaying || m_pt.soloLineAnim[1].animation.isPlaying || m_pt.panelCharaAnim[2].isPlaying))
					{
						for (int i = 0; i < RhythmGameData.PanelNum; i++)
						{
							// Resets each panel sprite's colour and local position to white and
							// the origin before normal play resumes.
							m_pt.panelCharaSprite[i].color = Color.white;
							m_pt.panelCharaSprite[i].transform.localPosition = Vector3.zero;
						}
						m_pt.massageCamera.SetActive(false);
						m_effStep = 999;
					}
					break;
				case 999:
					// Step 999 hides the solo objects and returns to STEP.PLAYING.
					m_pt.soloEffect.SetActive(false);
					m_pt.soloLineAnim[0].SetActive(false);
					m_pt.soloLineAnim[1].SetActive(false);
					m_step = STEP.PLAYING;
					break;
			}
		}

		/// <summary>
		/// A lighter MC sequence that only shows the first solo line and requests the solo voice.
		/// Step 1 has no case, so it idles until UpdatePlaying sets m_effStep to 100; the exit
		/// logic matches UpdateMcEffect01 without the panel animations.
		/// </summary>
		private void UpdateMcEffect02()
		{
			switch (m_effStep)
			{
				case 0:
					m_pt.soloLineAnim[0].SetActive(true);
					RequestSoloVoice();
					m_effStep = 1;
					break;
				case 100:
					if (m_obsCriAtomExPlayback.HasValue)
					{
						m_obsCriAtomExPlayback.Value.Stop();
					}
					if (m_gameData.m_isMcModeClear)
					{
						if (m_gameData.m_leaderCard.hasVoice && !m_gameData.m_leaderCard.isCollaboAwakeOriginSeleted)
						{
							AdxSoundManager.GetInstance().PlayVoice(m_gameData.m_leaderCard.characterId, 309, "sv_");
						}
						m_pt.soloLineAnim[1].SetActive(true);
					}
					m_effStep = 101;
					break;
				case 101:
					// Waits for the second solo line's animation to stop before step 999 hides
					// both lines.
					if (!m_pt.soloLineAnim[1].animation.isPlaying)
					{
						m_effStep = 999;
					}
					break;
				case 999:
					m_pt.soloLineAnim[0].SetActive(false);
					m_pt.soloLineAnim[1].SetActive(false);
					m_step = STEP.PLAYING;
					break;
			}
		}

		// クリア演出
		private bool UpdateEndEffect()
		{
			// Returns true only on a call where step 6 finds its animations finished. The step
			// order is 0, 1, 101, 2, 3, 4, 5, 6.
			bool result = false;
			// A click sets m_skipFlag, and it stays set until step 2 clears it; while it is set,
			// each waiting step runs its tracked animation states at 100x speed.
			if (Input.GetMouseButtonDown(0))
			{
				m_skipFlag = true;
			}
			switch (m_effStep)
			{
				case 0:
				{
					m_currentAnimationList.Clear();
					Transform rhythmPanel = GameObject.Find("Panels").transform;
					// Enables panels PEx2 and PEx6 and plays charaAnime3 on each. m_obsAnimation
					// ends on the last one found, so step 1 waits on that one.
					int[] massageIndex = 
				{
					2, 6
				};
					for (int i = 0; i < massageIndex.Length; i++)
					{
						GameObject exPanel = rhythmPanel.FindChild("PEx" + massageIndex[i]).gameObject;
						if (exPanel)
						{
							exPanel.SetActive(true);
							m_obsAnimation = exPanel.transform.FindChild("BackLayer").FindChild("Chara").GetComponent<Animation>();
							m_obsAnimation.Play("charaAnime3");
							m_currentAnimationList.Add(m_obsAnimation["charaAnime3"]);
						}
					}
					m_effStep++;
					break;
				}
				case 1:
				{
					if (m_skipFlag)
					{
						foreach (AnimationState state in m_currentAnimationList)
						{
							state.speed = 100f;
						}
					}
					if (!m_obsAnimation.isPlaying)
					{
						m_currentAnimationList.Clear();
						// Forces the score display to its final value before the result animations
						// start.
						m_guiCtrl.ForceUpdateScore();
						m_obsAnimation = GameObject.Find("UI Root").GetComponent<Animation>();
						m_obsAnimation.Play("guiGameResultCharaAnime0");
						m_currentAnimationList.Add(m_obsAnimation["guiGameResultCharaAnime0"]);
						GameObject clearEffect = GameObject.Find("ClearEffect");
						AnimationObserver anmObs = clearEffect.GetComponent<AnimationObserver>();
						m_obsAnimation = clearEffect.GetComponent<Animation>();
						anmObs.PlayAnimation("bgAnimeClear", null);
						m_currentAnimationList.Add(m_obsAnimation["bgAnimeClear"]);
						// Jumps to 101 rather than 2; step 101 then returns to 2.
						m_effStep = 101;
					}
					break;
				}
				case 101:
				{
					if (m_skipFlag)
					{
						foreach (AnimationState state in m_currentAnimationList)
						{
							state.speed = 100f;
						}
					}
					if (!m_obsAnimation.isPlaying)
					{
						m_currentAnimationList.Clear();
						// Perfect combo is checked before full combo. With neither, nothing new is
						// played, and m_obsAnimation still points at the ClearEffect animation
						// that has just stopped, so step 2 passes straight through.
						if (m_gameData.isPerfectCombo)
						{
							GameObject clearEffect = GameObject.Find("ClearEffect");
							m_obsAnimation = clearEffect.GetComponent<Animation>();
							m_obsAnimation.Play("bgAnimeClear_perfect");
							m_currentAnimationList.Add(m_obsAnimation["bgAnimeClear_perfect"]);
						}
						else if (m_gameData.isFullCombo)
						{
							GameObject clearEffect = GameObject.Find("ClearEffect");
							m_obsAnimation = clearEffect.GetComponent<Animation>();
							m_obsAnimation.Play("bgAnimeClear_full");
							m_currentAnimationList.Add(m_obsAnimation["bgAnimeClear_full"]);
						}
						m_effStep = 2;
					}
					break;
				}
				case 2:
				{
					if (m_skipFlag)
					{
						foreach (AnimationState state in m_currentAnimationList)
						{
							state.speed = 100f;
						}
						GameObject clearEffect = GameObject.Find("ClearEffect");
						// On skip, turns off the tap particle's play-on-enable flag.
						clearEffect.transform.FindChild("tap").GetComponent<ParticleWrapper>().m_PlayOnEnable = false;
					}
					if (!m_obsAnimation.isPlaying)
					{
						// A skip replaces any playing common SE with yt_36.
						if (m_skipFlag)
						{
							AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.COMMON_SE);
							AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_36", false);
						}
						// Cleared here so that a new tap during the voice wait in steps 3 and 4
						// can skip again.
						m_skipFlag = false;
						// The leader voice ID defaults to 307, becomes 315 on a perfect combo and
						// 314 on a full combo; perfect is checked first.
						int voiceId = 307;
						if (m_gameData.isPerfectCombo)
						{
							voiceId = 315;
						}
						else if (m_gameData.isFullCombo)
						{
							voiceId = 314;
						}
						if (m_gameData.m_leaderCard.hasVoice && !m_gameData.m_leaderCard.isCollaboAwakeOriginSeleted)
						{
							m_obsCriAtomExPlayback = AdxSoundManager.GetInstance().PlayVoice(m_gameData.m_leaderCard.characterId, voiceId, "sv_");
						}
						else
						{
							m_obsCriAtomExPlayback = null;
						}
						m_effStep++;
					}
					break;
				}
				case 3:
					// Steps 3 and 4 each advance on a skip or when the voice stops. m_skipFlag
					// stays set, so a single tap at step 3 reaches step 5 two calls later.
					if (m_skipFlag)
					{
						m_effStep++;
					}
					else if (!AdxSoundManager.IsPlay(m_obsCriAtomExPlayback))
					{
						m_effStep++;
					}
					break;
				case 4:
					if (m_skipFlag)
					{
						m_effStep++;
					}
					else if (!AdxSoundManager.IsPlay(m_obsCriAtomExPlayback))
					{
						m_effStep++;
					}
					break;
				case 5:
				{
					// Both final animations are tracked for skipping, and m_obsAnimation ends on
					// ClearEffect, so step 6 waits on bgAnimeClear1.
					m_currentAnimationList.Clear();
					m_obsAnimation = GameObject.Find("UI Root").GetComponent<Animation>();
					m_obsAnimation.Play("guiGameResultCharaAnime1");
					m_currentAnimationList.Add(m_obsAnimation["guiGameResultCharaAnime1"]);
					m_obsAnimation = GameObject.Find("ClearEffect").GetComponent<Animation>();
					m_obsAnimation.Play("bgAnimeClear1");
					m_currentAnimationList.Add(m_obsAnimation["bgAnimeClear1"]);
					m_effStep++;
					break;
				}
				case 6:
				{
					if (m_skipFlag)
					{
						foreach (AnimationState state in m_currentAnimationList)
						{
							state.speed = 100f;
						}
					}
					if (!m_obsAnimation.isPlaying)
					{
						AdxSoundManager.GetInstance().PlayBgm("bgm_rhythm_result01", true);
						result = true;
						// Once finished, enables every frame line and hides its matching sub
						// object.
						for (int i = 0; i < m_pt.frameLine.Length; i++)
						{
							m_pt.frameLine[i].enabled = true;
							m_pt.frameLineSub[i].gameObject.SetActive(false);
						}
					}
					break;
				}
			}
			return result;
		}

		// パネルの明るさを遷移させる
		public IEnumerator EffectPanelFadeOut()
		{
			// Counts tmp from 50 down to 0, which is 51 updates, setting each active panel's alpha
			// to ActivePanelAlpha * tmp / 50. With an alpha of 0.3, tmp 25 gives 0.15, and the
			// last update reaches 0. Each update waits at least 0.01 s, so the fade lasts at least
			// about half a second, longer at low frame rates.
			int tmp = 50;
			while (tmp >= 0)
			{
				foreach (RhythmPanelController rpc in m_panelCtrlList)
				{
					rpc.activePanel.color = new Color(1f, 1f, 1f, RhythmPanelController.ActivePanelAlpha * ((float)tmp / 50f));
				}
				yield return new WaitForSeconds(0.01f);
				tmp--;
			}
		}

		// 失敗演出
		private IEnumerator UpdateFailedEffect()
		{
			// The restart point is two seconds (2000 ms) before the failure time, clamped at zero;
			// a failure at 1500 ms restarts at 0.
			long restartTime = m_soundCtrl.getPlayTime() - 2000;
			if (restartTime < 0)
			{
				restartTime = 0;
			}
			m_soundCtrl.StopBgm();
			for (int i = 0; i < m_chipDataList.Count; i++)
			{
				// Active notes go back to ST_STAY, so UpdatePlaying puts them on their panels
				// again once play resumes and their start time comes up.
				if (m_chipDataList[i].m_state == RhythmChipData.State.ST_ACTIVE)
				{
					m_chipDataList[i].m_state = RhythmChipData.State.ST_STAY;
				}
			}
			for (int i = 0; i < m_panelCtrlList.Count; i++)
			{
				// Clears panel effects, then restores every panel sprite and hides all solo, MC
				// and background effect objects before the game-over animation plays.
				m_panelCtrlList[i].ResetEffect();
			}
			for (int i = 0; i < RhythmGameData.PanelNum; i++)
			{
				m_pt.panelCharaSprite[i].gameObject.SetActive(true);
				m_pt.panelCharaSprite[i].color = Color.white;
				m_pt.panelCharaSprite[i].transform.localPosition = Vector3.zero;
			}
			m_pt.soloEffect.SetActive(false);
			m_pt.soloLineAnim[0].SetActive(false);
			m_pt.soloLineAnim[1].SetActive(false);
			m_pt.bgChara.SetActive(false);
			m_pt.bgMc.SetActive(false);
			m_pt.bgMcEffect.SetActive(false);
			m_pt.bgMain.color = Color.white;
			m_pt.massageCamera.SetActive(false);
			GameObject go = GameObject.Find("GameOverEffect").gameObject;
			Animation anmObs = go.GetComponent<Animation>();
			anmObs.Play();
			// Waits for the game-over animation to stop, then one more second before the voice and
			// the continue window.
			while (anmObs.isPlaying)
			{
				yield return null;
			}
			yield return new WaitForSeconds(1f);
			bool isContinue = false;
			if (m_gameData.m_leaderCard.hasVoice && !m_gameData.m_leaderCard.isCollaboAwakeOriginSeleted)
			{
				AdxSoundManager.GetInstance().PlayVoice(m_gameData.m_leaderCard.characterId, 308, "sv_");
			}
			m_guiCtrl.m_continueWindow.OpenWindow(m_gameData.IsScoreBattlePlay);
			// Polls the continue window each frame; once GetResult returns true, isContinue holds
			// the player's choice.
			while (!m_guiCtrl.m_continueWindow.GetResult(ref isContinue))
			{
				yield return null;
			}
			if (!isContinue)
			{
				m_step = STEP.UPLOAD_RESULT;
			}
			else
			{
				// On continue, sends the retry request and waits until RequestManager reports it
				// is no longer requesting before touching game state.
				MonoSingleton<RequestManager>.GetInstance().RequestOrderRetryByMusical(m_gameData.m_personal.mm_mstID, true, true, false);
				while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
				{
					yield return null;
				}
				// Counts the retry and refills life to the total toughness.
				m_gameData.m_retryNum++;
				m_gameData.m_life = m_gameData.m_totalToughness;
				m_guiCtrl.UpdateDataByTap(null, null);
				// Hides the game-over fade mask and failure sprite so the field is visible again.
				go.transform.FindChild("FadeMask").gameObject.SetActive(false);
				go.transform.FindChild("FailedSpr").gameObject.SetActive(false);
				// m_stepTemporary is set to PLAYING and the BGM start time to restartTime before
				// ResumeFromPause starts.
				m_soundCtrl.SetStartBgmTime(restartTime);
				m_stepTemporary = STEP.PLAYING;
				StartCoroutine(ResumeFromPause(false));
			}
			yield break;
		}

		// ! -----------------------------------------------------
		// ! 共通演出系
		//
		// 指定時間経過したら次のエフェクトに移行する
		private IEnumerator EffectWait(float wait)
		{
			yield return new WaitForSeconds(wait);
			// Advances m_effStep unconditionally, unlike EffectWaitEx.
			m_effStep++;
		}

		private IEnumerator EffectWaitEx(float wait)
		{
			// Remembers the step at launch, so the increment after the wait happens only if
			// nothing else changed the step.
			int current = m_effStep;
			yield return new WaitForSeconds(wait);
			if (current == m_effStep)
			{
				m_effStep++;
			}
		}

		// ! -----------------------------------------------------
		// ! スキル演出関係
		//
		// スキルエフェクトを要求する
		// @ param : panelIndex スキルを発動したパネル
		private void RequestSkillEffect(int panelIndex)
		{
			// Requests count only when the rhythm effect option swRhythmEffect[1] is on. A request
			// made while step 1 is pending is ignored. Otherwise the sprite set index toggles
			// between 0 and 1, so from 1 it becomes 0 and a new cut-in uses the other object.
			if (Singleton<OptionMenuData>.GetInstance().swRhythmEffect[1])
			{
				if (m_skillEffectStep != 1)
				{
					m_skillEffectStep = 1;
					m_currentSkillEffectPanel = panelIndex;
					m_currentSkillEffectIndex++;
					m_currentSkillEffectIndex %= 2;
				}
			}
		}

		// スキルエフェクトを更新する
		private void UpdateSkillEffect()
		{
			switch (m_skillEffectStep)
			{
				case 1:
				{
					// The path picks SkillEffect/CharaSprite00 or CharaSprite01 by the toggled
					// index.
					Transform skillEffect = base.transform.FindChild("SkillEffect/CharaSprite0" + m_currentSkillEffectIndex + "/" + "base");
					// A non-negative index shows that panel's card on both sprites. A negative one
					// shows panel 2's card and also enables the tension skill effect.
					if (m_currentSkillEffectPanel >= 0)
					{
						SpriteRenderer sumSprite = skillEffect.FindChild("CharaSpriteFront").GetComponent<SpriteRenderer>();
						Sprite panelSprite = m_panelCtrlList[m_currentSkillEffectPanel].GetCardTexture();
						skillEffect.FindChild("CharaSpriteBack").GetComponent<SpriteRenderer>().sprite = panelSprite;
						sumSprite.sprite = panelSprite;
					}
					else
					{
						SpriteRenderer sumSprite = skillEffect.FindChild("CharaSpriteFront").GetComponent<SpriteRenderer>();
						Sprite sprite = m_panelCtrlList[2].GetCardTexture();
						skillEffect.FindChild("CharaSpriteBack").GetComponent<SpriteRenderer>().sprite = sprite;
						sumSprite.sprite = sprite;
						m_pt.tensionSkillEffect.SetActive(true);
					}
					m_skillEffectObsAnime = skillEffect.GetComponent<Animation>();
					// Rewinds the clip to zero so a replay on the same object starts from the
					// beginning.
					m_skillEffectObsAnime["skillEffect"].time = 0f;
					m_skillEffectObsAnime.Play("skillEffect");
					// Obstacle chips stay hidden and the mask shown until step 2 sees the
					// animation end.
					SetDispBySkillObstacle(false);
					base.transform.FindChild("SkillEffect/mask").gameObject.SetActive(true);
					m_skillEffectStep = 2;
					break;
				}
				case 2:
					if (!m_skillEffectObsAnime.isPlaying)
					{
						base.transform.FindChild("Lines/Line1").transform.localPosition = new Vector3(0f, 0f, 0f);
						base.transform.FindChild("Lines/Line3").transform.localPosition = new Vector3(0f, 0f, 0f);
						base.transform.FindChild("SkillEffect/mask").gameObject.SetActive(false);
						SetDispBySkillObstacle(true);
						m_pt.tensionSkillEffect.SetActive(false);
						m_skillEffectStep = 0;
					}
					break;
			}
		}

		// スキルエフェクトを停止する
		// param : isWait エフェクトを停止するならtrue
		private void WaitSkillEffect(bool isWait)
		{
			// Speed 0 freezes the skillEffect clip on both sprite sets and speed 1 resumes it,
			// whichever set is in use.
			base.transform.FindChild("SkillEffect/CharaSprite00/" + "base").GetComponent<Animation>()["skillEffect"].speed = ((!isWait) ? ((float)1) : ((float)0));
			base.transform.FindChild("SkillEffect/CharaSprite01/" + "base").GetComponent<Animation>()["skillEffect"].speed = ((!isWait) ? ((float)1) : ((float)0));
		}

		// スキルエフェクトをリセットする
		private void ResetSkillEffect()
		{
			// Stops both sprite sets and hides their renderers, then applies the same restore
			// steps as the end of UpdateSkillEffect.
			m_skillEffectStep = 0;
			for (int i = 0; i < 2; i++)
			{
				Transform skillEffect = base.transform.FindChild("SkillEffect/CharaSprite0" + i + "/base");
				((Renderer)skillEffect.FindChild("CharaSpriteBack").GetComponent<SpriteRenderer>()).enabled = false;
				((Renderer)skillEffect.FindChild("CharaSpriteFront").GetComponent<SpriteRenderer>()).enabled = false;
				skillEffect.GetComponent<Animation>().Stop();
			}
			base.transform.FindChild("Lines/Line1").transform.localPosition = new Vector3(0f, 0f, 0f);
			base.transform.FindChild("Lines/Line3").transform.localPosition = new Vector3(0f, 0f, 0f);
			base.transform.FindChild("SkillEffect/mask").gameObject.SetActive(false);
			SetDispBySkillObstacle(true);
			m_pt.tensionSkillEffect.SetActive(false);
		}


		// 障害物のチップを描画するか
		// @param : d trueなら描画を行う
		private void SetDispBySkillObstacle(bool d)
		{
			// Only panels 1, 2, 5 and 6 are switched.
			m_panelCtrlList[1].SetDispBySkillObstacle(d);
			m_panelCtrlList[2].SetDispBySkillObstacle(d);
			m_panelCtrlList[5].SetDispBySkillObstacle(d);
			m_panelCtrlList[6].SetDispBySkillObstacle(d);
		}

		// ! -----------------------------------------------------
		// ! ゲームプレイ中
		//
		private void UpdatePlaying()
		{
			// In the tap game, the frame only watches for the tap game to end and then goes to
			// END_EFFECT with a BGM fade; the normal note loop is skipped.
			if (SelRhythmMusicalController.isTapGame)
			{
				// チュートリアル時
				if (TapGameController.isTapGameOver)
				{
					m_gameData.m_isFinish = true;
					m_step = STEP.END_EFFECT;
					isPauseEnable = false;
					m_soundCtrl.SetFadeAtPose(true);
					m_soundCtrl.FinishBgm();
				}
				return;
			}

			// 現在の再生時間を取得する
			long time = m_soundCtrl.getPlayTime();

			if (isDebugMode)
			{
				m_debugLabel[1].text = "Time:" + (time / 1000);
			}

			// The hit table is PANEL_HIT_INFO_NUM slots by PanelNum panels; it is cleared each
			// frame and refilled by UpdatePanelBefore.
			Array.Clear(m_panelHitInfo, 0, RhythmController.PANEL_HIT_INFO_NUM * RhythmGameData.PanelNum);

			for (int i = 0; i < m_panelCtrlList.Count; i++)
			{
				m_panelCtrlList[i].UpdatePanelBefore(time, ref m_panelHitInfo);
			}

			// For each hit slot, a panel with a hit wins if its current note index is lower than
			// the best so far, starting from INVALID_PRIORITY. A HIT_DETACH on a panel that loses
			// the comparison still takes the slot: with a tap on panel 1 at note 10 and a detach
			// on panel 4 at note 12, the slot goes to panel 4.
			for (int hitIdx = 0; hitIdx < RhythmController.PANEL_HIT_INFO_NUM; ++hitIdx)
			{
				int panelIdx = RhythmController.INVALID_PRIORITY;

				m_calcHitPanel[hitIdx] = -1;

				for (int i = 0; i < RhythmGameData.PanelNum; i++)
				{
					if ((m_panelHitInfo[hitIdx, i].m_hitType != HitType.NONE)
					    && (panelIdx > m_panelCtrlList[i].GetCurrentNoteIndex()))	// 入力を持っているパネル内のチップを持っていればそれは優先
					{
						panelIdx = m_panelCtrlList[i].GetCurrentNoteIndex();
						m_calcHitPanel[hitIdx] = i;
					} else if (m_panelHitInfo[hitIdx, i].m_hitType == HitType.HIT_DETACH) {
						m_calcHitPanel[hitIdx] = i;
					}
				}
			}

			// Each panel then keeps the highest hit type among the slots assigned to it, compared
			// in HitType enum order.
			Array.Clear(m_calcPanelResult, 0, RhythmGameData.PanelNum);

			for (int hitIdx = 0; hitIdx < RhythmController.PANEL_HIT_INFO_NUM; ++hitIdx)
			{
				int panelIdx = m_calcHitPanel[hitIdx];
				if ((panelIdx >= 0) && (m_calcPanelResult[panelIdx].m_hitType < m_panelHitInfo[hitIdx, panelIdx].m_hitType))
				{
					m_calcPanelResult[panelIdx] = m_panelHitInfo[hitIdx, panelIdx];
				}
			}

			bool isTouch = Input.touchCount > 0 || Input.GetMouseButton(0);
			for (int i = 0; i < RhythmGameData.PanelNum; i++)
			{
				m_panelCtrlList[i].UpdatePanelAfter(m_calcPanelResult[i], isTouch, m_calcPanelResult);
			}

			// A FULL song is split into parts by m_partBorder: times below border 0 count as
			// PART_A, below border 1 as PART_B, and the rest as PART_C.
			MusicalData.Segment segment = m_gameData.m_personal.mm_segment;
			if (segment == MusicalData.Segment.FULL)
			{
				if (time < m_gameData.m_partBorder[0])
				{
					segment = MusicalData.Segment.PART_A;
				}
				else if (time < m_gameData.m_partBorder[1])
				{
					segment = MusicalData.Segment.PART_B;
				}
				else
				{
					segment = MusicalData.Segment.PART_C;
				}
			}

			// MC mode exists only when m_mcStartTime is nonzero. Comparing time with oldTime fires
			// the start once, on the frame the start time is crossed; the keys G and B or
			// change_start_mc also start it, and B or G also set the leader rarity to 3 or 1.
			if (m_gameData.m_mcStartTime != 0L)
			{
				// エフェクトの開始
				if ((time >= m_gameData.m_mcStartTime && oldTime < m_gameData.m_mcStartTime) || UnityEngine.Input.GetKeyDown(KeyCode.G) || UnityEngine.Input.GetKeyDown(KeyCode.B) || (change_start_mc && m_step != STEP.MC_MODE_BEGIN))
				{
					m_effStep = 0;
					m_step = STEP.MC_MODE_BEGIN;
					ResetSkillEffect();
					m_gameData.m_isMcModeClear = true;
					if (UnityEngine.Input.GetKeyDown(KeyCode.B))
					{
						m_gameData.m_leaderMasterData.rarity = 3;
					}
					else if (UnityEngine.Input.GetKeyDown(KeyCode.G))
					{
						m_gameData.m_leaderMasterData.rarity = 1;
					}
				}
				// エフェクトの終了
				else if ((m_step == STEP.MC_MODE_BEGIN && time >= m_gameData.m_mcEndTime && oldTime < m_gameData.m_mcEndTime) || UnityEngine.Input.GetKeyDown(KeyCode.J) || change_start_mc)
				{
					m_effStep = 100;
					m_step = STEP.MC_MODE_FINISH;
				}
			}

			// When playing part B or C alone with a version above 0, skill time is shifted to that
			// part's border minus its interval. For example, a border of 60000 with interval 2000
			// at time 70000 gives 12000.
			if (RhythmGameData.m_version > 0f && m_gameData.m_personal.mm_segment != MusicalData.Segment.FULL && m_gameData.m_personal.mm_segment != MusicalData.Segment.PART_A)
			{
				long active_skill_time = time;
				if (m_gameData.m_personal.mm_segment == MusicalData.Segment.PART_B)
				{
					active_skill_time = time - (m_gameData.m_partBorder[0] - m_gameData.m_partBorderInterval[0]);
				}
				else if (m_gameData.m_personal.mm_segment == MusicalData.Segment.PART_C)
				{
					active_skill_time = time - (m_gameData.m_partBorder[1] - m_gameData.m_partBorderInterval[1]);
				}
				m_gameData.m_skillController.UpdateActiveSkillFirst(active_skill_time, m_gameData, segment, this.isMcMode);
			}
			else
			{
				m_gameData.m_skillController.UpdateActiveSkillFirst(time, m_gameData, segment, this.isMcMode);
			}

			int dispOffsetTime = ConfigData.GetInstance().m_dispOffsetTime;
			// A waiting note is put on its panel once its start time falls within dispOffsetTime
			// of the current time; slide notes also pass the core position of their end panel.
			for (int i = 0; i < m_chipDataList.Count; i++)
			{
				if (m_chipDataList[i].m_state == RhythmChipData.State.ST_STAY && m_chipDataList[i].m_startTime <= time + dispOffsetTime)
				{
					RhythmPanelController rpc = m_panelCtrlList[m_chipDataList[i].m_panelIndex];

					UpdateSkill(i);

					bool isSlide = m_chipDataList[i].m_slideType != RhythmChipData.SlideType.NONE;	// スライドの有無

					m_chipDataList[i].m_result = rpc.PutBar(new PutChipData(
														i,
														m_chipDataList[i].m_startTime,
														m_chipDataList[i].m_includeTime,
														m_chipDataList[i].m_holdTime,
														m_chipDataList[i].m_slideType,
														m_chipDataList[i].m_breakType,
														m_chipDataList[i].m_isSync,
														m_chipDataList[i].m_isNextConnect,
														m_chipDataList[i].m_isEndConnect,
														m_chipDataList[i].m_isLastConnectHold,
														m_chipDataList[i].m_tapSkill,
														isSlide ? m_panelCtrlList[m_chipDataList[i].m_slideEndPanelIndex].getCorePos() : Vector3.zero
														));

					m_chipDataList[i].m_state = RhythmChipData.State.ST_ACTIVE;
				}
				else if (m_chipDataList[i].m_state == RhythmChipData.State.ST_ACTIVE)
				{
					// When a note finishes, its action is decided first, then life is checked. On
					// death the loop breaks, leaving this note ACTIVE and uncounted, and
					// UpdateFailedEffect later returns it to ST_STAY. Death is skipped only in
					// debug mode with noDead set.
					if (m_chipDataList[i].m_result.result.state == ChipResultState.CRS_FINISH)
					{
						if (m_chipDataList[i].m_rowIndex == 1 && i < m_firstPanelMask.Count)
						{
							m_firstPanelMask[i].SetActive(true);
						}
						DecideActiveNoteAction(false, i, time);
						if (m_gameData.m_life <= 0)
						{
							if (!isDebugMode || !Singleton<RhythmTestData>.GetInstance().noDead)
							{
								m_soundCtrl.SetFadeAtPose(true);
								m_chipDataList[i].m_oldChipState = m_chipDataList[i].m_result.result.state;
								m_step = STEP.FAILED_EFFECT;
								isPauseEnable = false;
								break;
							}
						}
						m_finishChipNum++;
						m_chipDataList[i].m_state = RhythmChipData.State.ST_RESOLVED;
					}
					else if (m_chipDataList[i].m_oldChipState != m_chipDataList[i].m_result.result.state && m_chipDataList[i].m_result.result.state == ChipResultState.CRS_HOLD)
					{
						DecideActiveNoteAction(true, i, time);
					}
					else if (m_chipDataList[i].m_oldChipState != m_chipDataList[i].m_result.result.state && m_chipDataList[i].m_result.result.state == ChipResultState.CRS_SLIDE)
					{
						DecideActiveNoteAction(true, i, time);
					}

					// アクティブなノーツの行数が変わったとき
					if (currentRow != m_chipDataList[i].m_rowIndex && time >= m_chipDataList[i].m_nextYokokuTime && oldTime < m_chipDataList[i].m_nextYokokuTime)
					{
						UpdateYokoku(i, time);
						currentRow = m_chipDataList[i].m_rowIndex;
					}

					// If the clear flag was dropped during MC mode, the exit sequence is forced at
					// once.
					if (m_gameData.m_isMcModeClear == false && m_step == STEP.MC_MODE_BEGIN)
					{
						m_effStep = 100;
						m_step = STEP.MC_MODE_FINISH;
					}

					m_chipDataList[i].m_oldChipState = m_chipDataList[i].m_result.result.state;
				}
			}

			// Stops the BGM once the notes are finished, and finishes it once the fade completes;
			// either disables pause.
			if (m_soundCtrl.isFinishNotes(m_gameData))
			{
				m_soundCtrl.StopBgm();
				isPauseEnable = false;
			}

			if (m_soundCtrl.isFinishFade(m_gameData))
			{
				m_soundCtrl.FinishBgm();
				isPauseEnable = false;
			}

			bool isEndSong = m_soundCtrl.isFinish();

			// The end of the song leads to the clear sequence, except in the explanation tutorial
			// or with calibration on.
			if (isEndSong && m_tutorialMode != RhythmGameData.TutorialMode.EXPLANATION && m_calibrationMode == RhythmGameData.CalibrationMode.OFF)
			{
				if (isDebugMode)
				{
					string outputText = string.Empty;
					for (int i = 0; i < m_chipDataList.Count; ++i)
					{
						if (m_chipDataList[i].m_result != null)
						{
							// Writes one line per resolved note, "hitTime : state : timeLag", to
							// result.txt in the persistent data path.
							outputText =
								outputText + m_chipDataList[i].m_hitTime + " : " +
									m_chipDataList[i].m_result.result.state + " : " +
									m_chipDataList[i].m_result.result.timeLag + "\n";
						}
					}

					string path = Application.persistentDataPath + "/result.txt";
					File.WriteAllText(path, outputText);
				}

				ResetSkillEffect();
				m_gameData.m_isFinish = true;
				m_step = STEP.END_EFFECT;
				isPauseEnable = false;
			}

			PlaySkillResult playSkillResult = null;

			PlaySkill(ref playSkillResult);

			UpdateSkillEffect();

			m_guiCtrl.UpdateDataByTime(time, segment, m_step == STEP.MC_MODE_BEGIN);

			// oldTime is saved after all the crossing checks so the next frame compares against
			// this one.
			oldTime = time;
			m_soundCtrl.PlayTapSE();
			m_soundCtrl.PlayBreakSE();
		}
	}
}
