/*
 * Runs a scripted tutorial over the rhythm game and turns JSON charts into lists of
 * RhythmChipData. UpdateTutorial is called once per frame. It reads the scenario controller's
 * current param, acts on its type, and moves on through advanceParam. Steps that last several
 * frames keep their state in m_mainStep and m_subStep. The Wait coroutines and the dialog callback
 * OnClickRetryDialog move those steps forward. CUSTOM_RHYTHM rebuilds m_chipDataList through
 * CustomMusicalData, either at once from the chart saved at INIT or by starting
 * MusicDataConverter.Convert and polling m_lsConvertFinish. The converter applies the version from
 * ConvertConfig, loads the chart and message JSON, shifts times by the timing offset and builds
 * the chip list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Ionic.Zlib;
using timestamp = System.UInt32;
using Dorbetor;

namespace Rhythm
{
	// リズムゲーム部分
	public partial class RhythmController : Base, CardNewbieSceneInterface
	{
		/// <summary>
		/// Returns true when there is no scenario, when the tutorial is skipped, or when the
		/// current step is FINISH. isPauseEnable is only ever set to true here, and only during
		/// TEXT steps, so the caller must reset it.
		/// </summary>
		public bool UpdateTutorial(ref bool isPauseEnable)
		{
			#region チュートリアルスキップ関連処理
			// Runs before the early returns, so the skip flags are raised on every call. Other
			// tutorial types touch neither flag.
			if (this._tutorialType == 1) {
				this._tutorialSkipActive.Value = true;
			} else if (this._tutorialType == 2) {
				
				this._tutorialSkipLetterActive.Value = true;
			}

			// Both early returns leave the scenario and gameplay untouched for this frame.
			if (m_scenarioController == null)
			{
				return true;
			}
			if (m_isTutorialSkip == true)
			{
				return true;
			}
			#endregion

			// The tap flag is read and cleared together, so one tap is seen by one call only and
			// cannot advance two TEXT pages.
			bool isTapByTutorialTextPanel = m_isTapByTutorialTextPanel;
			m_isTapByTutorialTextPanel = false;

			// Gameplay only advances while a PLAY_RHYTHM step has enabled it. STOP_RHYTHM and a
			// judged tap in PLAYING_JUDGE_RESULT clear the flag again.
			if (m_scenarioController.isPlaying && m_isEnablePlayingByTutorial)
			{
				UpdatePlaying();
			}

			ScenarioParam csp = m_scenarioController.currentParam;
			UnityEngine.Debug.Log("csp.type = " + csp.type);
			// スクリプトの内容により処理
			switch (csp.type)
			{
			case ScenarioType.INIT:
			{
				m_charaMsgWndCtrl.gameObject.SetActive(true);
				// Steps that simply finish pass -1. Branching steps below pass 0 to 5 instead.
				m_scenarioController.advanceParam(-1);
				// This is a separate list holding the same chip objects. CustomMusicalData later
				// clears m_chipDataList through the ref, and this copy still keeps the chips.
				musicDataTemporary = new List<RhythmChipData>(m_chipDataList);
			}
			break;

			case ScenarioType.WAIT:
			{
				switch (m_scenarioController.m_mainStep)
				{
				case 0:
				{
					// The wait coroutine is started only once, because m_mainStep moves to 1 right
					// away. This method never sets 2 itself; it only advances once m_mainStep has
					// become 2.
					StartCoroutine(m_scenarioController.Wait((float)csp.val[0]));
					m_scenarioController.m_mainStep = 1;
				}
				break;
				case 1:break;
				case 2:
				{
					m_scenarioController.advanceParam(-1);
				}
				break;
				}
			}
			break;
			case ScenarioType.TEXT:
			{
				isPauseEnable = true;
				// val holds message ids and m_subStep indexes the next one. Example: with val {10,
				// 11}, message 10 opens and subStep becomes 1. A tap after the text finishes
				// resets mainStep to 0, so message 11 opens and subStep becomes 2. The next such
				// tap finds 2 >= 2 and advances.
				switch (m_scenarioController.m_mainStep)
				{
				case 0:
				{
					if (m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION)
					{
						// In EXPLANATION mode the drama BGM is requested again for each message
						// page.
						AdxSoundManager.GetInstance().PlayBgm("bgm_drama_basic01", true);
					}
					m_charaMsgWndCtrl.Open(ScenarioController.GetMassage((int)csp.val[m_scenarioController.m_subStep]));
					m_scenarioController.m_mainStep++;
					m_scenarioController.m_subStep++;

				}
				break;
				case 1:
				{
					// A tap while text is still typing only shows the full text. Only a tap after
					// that moves the page on.
					if (isTapByTutorialTextPanel)
					{
						if(!m_charaMsgWndCtrl.isAct){
							AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
						}
						if (!m_charaMsgWndCtrl.IsDispFinished())
						{
							m_charaMsgWndCtrl.SetDispAllMes();
						}
						else
						{
							if (m_scenarioController.m_subStep >= csp.val.Length)
							{
								m_scenarioController.advanceParam(-1);
							}
							else
							{
								m_scenarioController.m_mainStep = 0;
							}
						}
					}
				}
				break;
				}
				break;
			}
			case ScenarioType.TEXT_CLOSE:
			{
				m_charaMsgWndCtrl.Close();
				m_scenarioController.advanceParam(-1);
			}
			break;
			case ScenarioType.PLAY_BGM:
			{
				AdxSoundManager.GetInstance().PlayBgm("bgm_drama_basic01", true);
				m_scenarioController.advanceParam(-1);
			}
			break;
			case ScenarioType.PLAY_RHYTHM:
			case ScenarioType.PLAY_RHYTHM_AUTO:
			{
				m_isEnablePlayingByTutorial = true;
				// Every panel gets the same auto flag, so PLAY_RHYTHM_AUTO plays all panels
				// automatically and PLAY_RHYTHM gives control back.
				for (int j = 0; j < m_panelCtrlList.Count; j++)
				{
					m_panelCtrlList[j].m_autoFlag = (csp.type == ScenarioType.PLAY_RHYTHM_AUTO);
				}
				// Each chip is reset so a replayed section is judged again from scratch.
				for (int i = 0; i < m_chipDataList.Count; i++)
				{
					m_chipDataList[i].Reset();
				}
				if (csp.type == ScenarioType.PLAY_RHYTHM)
				{
					AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.BGM);
					m_soundCtrl.UpdateVolume();
				}
				else
				{
					// In auto mode, val[0] of 0 stops the tutorial BGM at normal volume. Any other
					// value keeps it and mutes the chart sound.
					if (csp.val [0] == 0)
					{
						m_soundCtrl.UpdateVolume();
						AdxSoundManager.GetInstance ().Stop (AdxSoundManager.CueSheetType.BGM);
					}
					else
					{
						m_soundCtrl.MuteVolumeForce();
					}
				}
				// もしBGMの開始地点の指定があれば
				if (csp.val != null)
				{
					// val[0] of 0 also starts a fresh miss count for JUDGE_BY_MISS_COUNT.
					if (csp.val[0] == 0)
					{
						m_scenarioController.m_missNum = 0;
					}
					// The optional second value is the BGM start position passed to the sound
					// controller.
					if (csp.val.Length > 1)
					{
						m_soundCtrl.SetStartBgmTime((long)csp.val[1]);
					}
				}
				m_soundCtrl.PlayBgm(true);
				m_scenarioController.advanceParam(-1);
			}
			break;
			case ScenarioType.STOP_RHYTHM:
			{
				for (int i = 0; i < m_panelCtrlList.Count; i++)
				{
					m_panelCtrlList[i].ResetEffect();
				}
				m_isEnablePlayingByTutorial = false;
				// Only val[0] of 0 stops the BGM. Other values leave it playing while input is
				// disabled.
				if (csp.val [0] == 0)
				{
					m_soundCtrl.StopBgm();
				}
				// Resets the GUI to time 0 and PART_A.
				m_guiCtrl.UpdateDataByTime(0, MusicalData.Segment.PART_A, false);
				m_scenarioController.advanceParam(-1);
			}
			break;
			case ScenarioType.PAUSE_RHYTHM:
			{
				m_soundCtrl.PauseBgm();
				m_scenarioController.advanceParam(-1);
			}
			break;
			case ScenarioType.RESTART_RHYTHM:
			{
				m_soundCtrl.RestartBgm();
				m_scenarioController.advanceParam(-1);
			}
				break;
			case ScenarioType.FINGER_ACTION:
			{
				// val[0] of 0 or 1 selects a finger tween. Values of 2 or more hide tween 0 only.
				if ((int)csp.val[0] < 2)
				{
					if (csp.val[0] == 0)
					{
						// Only tween 0 gets its positions set here. Each of panel types 0 to 2
						// gets the same target, and any other val[1] keeps the previous target.
						m_fingerTween[((int)csp.val[0])].from = new Vector3(-260, -85, 0);
						// パネルタイプに応じて
						switch ((int)csp.val[1])
						{
						case 0: m_fingerTween[((int)csp.val[0])].to = new Vector3(-225, -50, 0); break;
						case 1: m_fingerTween[((int)csp.val[0])].to = new Vector3(-225, -50, 0); break;
						case 2: m_fingerTween[((int)csp.val[0])].to = new Vector3(-225, -50, 0); break;
						}
					}
					m_fingerTween[((int)csp.val[0])].gameObject.SetActive(true);
					m_fingerTween[((int)csp.val[0])].ResetToBeginning();
					m_fingerTween[((int)csp.val[0])].PlayForward();
				}
				else
				{
					m_fingerTween[0].gameObject.SetActive(false);
				}
				m_scenarioController.advanceParam(-1);
			}
			break;
			case ScenarioType.PLAYING_JUDGE_PROCESS:
			{
				// Waits until play time passes the chip's hit time plus a margin. When val has
				// three entries, the hold time is added too. Example: hitTime 2500, margin 500 and
				// holdTime 1000 give a limit of 4000, and the step advances once getPlayTime()
				// exceeds 4000.
				long limit = m_chipDataList[((int)csp.val[0])].m_hitTime + (long)csp.val[1];
				if (csp.val.Length == 3)
				{
					limit = limit + m_chipDataList[((int)csp.val[0])].m_holdTime;
				}
				if (limit < m_soundCtrl.getPlayTime())
				{
					m_scenarioController.advanceParam(-1);
				}
			}
			break;
			case ScenarioType.PLAYING_JUDGE_RESULT:
			{
				// Checks only the first val[0] chips. Chips with no result, or whose state is not
				// CRS_FINISH, raise no flag and add nothing to checkMax.
				int count = (int)csp.val[0];
				int checkMax = 0;
				for (int i = 0; i < count; i++)
				{
					bool isJustFlag = false;
					bool isPreJustFlag = false;
					if (m_chipDataList[i].m_result != null)
					{
						switch (m_chipDataList[i].m_result.result.state)
						{
						// ぴったりの時の処理
						case ChipResultState.CRS_FINISH:
						{
							// A finished chip below SAFE sets isJustFlag. If its previous result
							// was also below SAFE and not NO, isPreJustFlag is set as well.
							if (m_chipDataList[i].m_result.result.noteResult < MusicalData.NoteResult.SAFE)
							{
								isJustFlag = true;
								if (m_chipDataList[i].m_preNoteResult != MusicalData.NoteResult.NO && m_chipDataList[i].m_preNoteResult < MusicalData.NoteResult.SAFE)
								{
									isPreJustFlag = true;
								}
							}
							else
							{
								// checkMax counts finished chips at SAFE or above.
								checkMax++;
							}
						}
						break;
						}
					}

					// The first flagged chip stops play and the BGM and adds one to m_missNum. It
					// then branches: 5 if the time lag was negative and the previous result was
					// flagged too, 3 if only the lag was negative, and 4 if the lag was zero or
					// more.
					if (isJustFlag)
					{
						for (int j = 0; j < m_panelCtrlList.Count; j++)
						{
							m_panelCtrlList[j].ResetEffect();
						}
						m_isEnablePlayingByTutorial = false;
						m_soundCtrl.StopBgm();
						m_scenarioController.m_missNum++;
						if (m_chipDataList[i].m_result.result.timeLag < 0)
						{
							m_scenarioController.advanceParam(isPreJustFlag ? 5 : 3);
						}
						else
						{
							m_scenarioController.advanceParam(4);
						}
						break;
					}
				}
				// ここでブレイク出来るのは非効率的だが、
				// 処理上のログ等も吐く必要を鑑みるとこの程度しか使われない特殊処理に
				// 処理コストはかけられないため、分離してあるこのポジションで
				// このように処理する
				if (checkMax == count)
				{
					for (int j = 0; j < m_panelCtrlList.Count; j++)
					{
						m_panelCtrlList[j].ResetEffect();
					}
					m_scenarioController.advanceParam(1);
				}
			}
			break;
			case ScenarioType.FOCUS_SCORE:
			{
				m_emphasisSprite[0].gameObject.SetActive(true);
				m_scenarioController.advanceParam(-1);
			}
			break;
			case ScenarioType.FOCUS_TAP_FRAME:
			{
				m_emphasisSprite[3].gameObject.SetActive(true);
				// The highlight mesh starts fully transparent. The pulse at the end of this method
				// raises its alpha from the start time set here.
				m_emphasisMesh.material.color = new Color32(252, 244, 23, 0);
				m_emphasisMesh.gameObject.SetActive(true);
				m_emphasisStartTime = Time.realtimeSinceStartup;
				m_scenarioController.advanceParam(-1);
			}
			break;
			case ScenarioType.FOCUS_TAP_RESULT:
			{
				switch (m_scenarioController.m_mainStep) {
				case 0:
					{
						RhythmGameData.PutHitTriggerResult result = new RhythmGameData.PutHitTriggerResult();
						// この時に演出させてスキップでパーティクルが中途の状態になることを防止
						m_tapEffectCtrl.m_tutorialFlag = true;
						// A BRAVO effect is spawned on panel 1 with z set to -6. The result object
						// is filled in by reference and never read here.
						m_tutorialParticle = m_tapEffectCtrl.ResuestEffect(1, SetVectorZ(m_panelCtrlList[1].getCorePos(), -6.0f), MusicalData.NoteResult.BRAVO, new List<RhythmSkillController.SkillData>(), false, false, ref result) as ParticleWrapper;
						m_soundCtrl.PlayTapSE();
						// Waits 18 units. Like WAIT, case 2 runs only after m_mainStep has become
						// 2.
						StartCoroutine (m_scenarioController.Wait (18));
						m_scenarioController.m_mainStep = 1;
					}
					break;
				case 1:
					break;
				case 2:
					{
						m_emphasisSprite [1].gameObject.SetActive (true);

						// パーティクルの停止用
						if (m_tutorialParticle != null) {
							// The particle and its child "text" animation are frozen so the effect
							// stays on screen behind the highlight.
							m_tutorialParticle.ParticleData.Pause ();
							m_tutorialParticle.transform.parent.FindChild ("text").GetComponent<Animation> ().Stop ();
						}

						m_scenarioController.advanceParam (-1);
						break;
					}
				}
			}
			break;
			case ScenarioType.FOCUS_LIFE:
			{
				m_emphasisSprite[2].gameObject.SetActive(true);
				m_scenarioController.advanceParam(-1);
			}
			break;
			case ScenarioType.FOCUS_HIDE:
			{
				// FOCUS_HIDE undoes each FOCUS_* step: it clears the effect tutorial flag and
				// hides all four sprites and the mesh.
				m_tapEffectCtrl.m_tutorialFlag = false;
				m_emphasisSprite[0].gameObject.SetActive(false);
				m_emphasisSprite[1].gameObject.SetActive(false);
				m_emphasisSprite[2].gameObject.SetActive(false);
				m_emphasisSprite[3].gameObject.SetActive(false);
				m_emphasisMesh.gameObject.SetActive(false);
				m_scenarioController.advanceParam(-1);
			}
			break;

			case ScenarioType.CUSTOM_RHYTHM:
			{
				switch (m_scenarioController.m_mainStep)
				{
				case 0:
				{
					// Runs once. m_mainStep then moves to 1, and from there the step polls the
					// converter.
					CustomMusicalData((int)csp.val[0], ref m_chipDataList);
					m_scenarioController.m_mainStep = 1;
				}
				break;
				case 1:
				{
					// For types 2 and 3 the converter's list replaces the chip list once
					// conversion is done. Types 0 and 1 start no conversion, so they wait on
					// whatever value m_lsConvertFinish already holds.
					if (m_musicDataConverter.m_lsConvertFinish)
					{
						switch ((int)csp.val[0])
						{
						case 2: m_chipDataList = m_musicDataConverter.m_chipDataList; break;
						case 3: m_chipDataList = m_musicDataConverter.m_chipDataList; break;
						}
						m_scenarioController.advanceParam(-1);
					}
				}
				break;
				}
			}
			break;
			case ScenarioType.JUDGE_BY_MODE_SUB:
			{
				// The tutorial sub-mode number is used directly as the branch index.
				m_scenarioController.advanceParam(m_tutorialModeSub);
			}
			break;

			case ScenarioType.JUDGE_BY_MISS_COUNT:
			{
				// Branch 1 if at least one judged tap was counted since the count was last reset,
				// otherwise branch 0.
				m_scenarioController.advanceParam(m_scenarioController.m_missNum >= 1 ? 1 : 0);
			}
			break;

			case ScenarioType.FINISH:
			{
				switch (m_scenarioController.m_mainStep)
				{
				case 0:
				{
					// Hides the message window once. The step then idles in case 1, and the method
					// keeps returning true because the type is FINISH.
					m_charaMsgWndCtrl.gameObject.SetActive(false);
					m_scenarioController.m_mainStep = 1;
				}
				break;
				case 1: break;
				}

			}
			break;
			case ScenarioType.OPEN_RETRY_DIALOGUE:
			{
				switch (m_scenarioController.m_mainStep)
				{
				case 0:
				{
					m_scenarioController.m_mainStep = 1;

					string message = string.Empty;

					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btns = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					btns.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "練習する"));
					btns.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "先に進む"));


					// The UI camera depth is raised to 8 while the dialog is open. Both dialog
					// callbacks set it back to 3 and show the bottom panel again.
					m_guiCtrl.m_uiCamera.depth = 8f;
					m_guiCtrl.m_buttomPanel.SetActive(false);
					// val[0] from 0 to 2 picks the practice message. Any other value leaves the
					// message empty, so the dialog shows only the shared note.
					switch ((int)csp.val[0])
					{
					case 0: message = "もう一度タップ練習を行いますか？";break;
					case 1: message = "もう一度長押し練習を行いますか？";break;
					case 2: message = "もう一度連続押し練習を行いますか？";break;
					}
					m_dialogCtrl.Open("確認", message + "\n\n※タイミングが合わない場合、\nチュートリアル終了後、\nオプションから調整することが出来ます", btns, false, OnClickRetryDialog);
				}
				break;
				case 1: break;
				case 2:
				{
					// OnClickRetryDialog stores the pressed button index in m_subStep. Index 0,
					// the first button, selects branch 1, and any other index selects branch 2.
					m_scenarioController.advanceParam(m_scenarioController.m_subStep == 0 ? 1 : 2);//ここだけセクション名入れ替え作業の面倒さで直値
				}
				break;
				}
			}
			break;
			case ScenarioType.PLAY_EFFECT:
			{
				switch ((int)csp.val[0])
				{
				case 0:
				{
					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_80");
					// Turning the effect off and then on again restarts it, even if it is already
					// active.
					m_successEffect.SetActive(false);
					m_successEffect.SetActive(true);
				}
				break;
				}
				m_scenarioController.advanceParam(-1);
			}
			break;
			case ScenarioType.DEMO_PLAY_BOARD_ACTION:
			{
				m_demoPlayBoard.gameObject.SetActive(true);
				// 0 plays the out animation and any other value plays the in animation.
				m_demoPlayBoard.Play((int)csp.val[0] == 0 ? "DemoTopOut" : "DemoTopIn");
				m_scenarioController.advanceParam(-1);
				break;
			}
			case ScenarioType.IMAGE_BOARD_SET:
			{
				// The texture name is "tutorial_image0" followed by val[0]. Image 2 uses the
				// opaque shader and every other image uses the transparent one.
				new TextureAssetCallBack(ref m_imageBoardTexture, "tutorial_image0" + ((int)csp.val[0]).ToString(), null);
				m_imageBoardTexture.shader = (int)csp.val[0] == 2 ?
					Shader.Find("Unlit/ChromaPack Opaque") :
					Shader.Find("Unlit/ChromaPack Transparent 18bpp");
				m_scenarioController.advanceParam(-1);
				break;
			}
			case ScenarioType.IMAGE_BOARD_ACTION:
			{
				TutorialSkipBgActive(false);
				// The widget is sized to the pixel size of the loaded texture before it is shown,
				// so IMAGE_BOARD_SET must come first.
				m_imageBoardTexture.width = (int)m_imageBoardTexture.mainTexture.width;
				m_imageBoardTexture.height = (int)m_imageBoardTexture.mainTexture.height;
				m_imageBoard.gameObject.SetActive((int)csp.val[0] == 0 ? false : true);
				m_scenarioController.advanceParam(-1);
				break;
			}
			}

			// キャラメッセージ関係
			m_charaMsgWndCursor.enabled = csp.type == ScenarioType.TEXT;
			if (m_emphasisMesh.gameObject.activeSelf)
			{
				// Makes a sawtooth alpha from 20 to 39 with a period of one second. Example: 1.37
				// s elapsed gives var 137 % 100 = 37, and alpha (int)(20 × 0.37) + 20 = 27.
				int var = (int)((Time.realtimeSinceStartup - m_emphasisStartTime) * 100);
				var %= 100;
				int alpha = (int)(20 * ((float)var / 100)) + 20;
				m_emphasisMesh.material.color = new Color32(252, 244, 23, (byte)alpha);
			}

			return csp.type == ScenarioType.FINISH;
		}

		public void OnDispFinishedText()
		{

		}

		public void CustomMusicalData(int type, ref List<RhythmChipData> listData)
		{
			// The list is emptied for every type, including unknown ones. Types 2 and 3 leave it
			// empty until the CUSTOM_RHYTHM step swaps in the converter's list.
			listData.Clear();
			switch (type)
			{
			// Rebuilds the first three saved chips onto panels 1, 2 and 3, keeping their other
			// fields. musicDataTemporary needs at least three entries.
			case 0:
			{
				// fix
				RhythmChipData chipData = new RhythmChipData(
					1,
					musicDataTemporary[0].m_hitTime,
					musicDataTemporary[0].m_includeTime,
					musicDataTemporary[0].m_holdTime,
					musicDataTemporary[0].m_slideType, musicDataTemporary[0].m_breakType,
					musicDataTemporary[0].m_isSync,
					musicDataTemporary[0].m_rowIndex,
					musicDataTemporary[0].m_isNextConnect,
					musicDataTemporary[0].m_isEndConnect,
					musicDataTemporary[0].m_isLastConnectHold,
					musicDataTemporary[0].m_segment);
				listData.Add(chipData);
				RhythmChipData chipData2 = new RhythmChipData(
					2,
					musicDataTemporary[1].m_hitTime,
					musicDataTemporary[1].m_includeTime,
					musicDataTemporary[1].m_holdTime,
					musicDataTemporary[1].m_slideType, musicDataTemporary[1].m_breakType,
					musicDataTemporary[1].m_isSync,
					musicDataTemporary[1].m_rowIndex,
					musicDataTemporary[1].m_isNextConnect,
					musicDataTemporary[1].m_isEndConnect,
					musicDataTemporary[1].m_isLastConnectHold,
					musicDataTemporary[1].m_segment);
				listData.Add(chipData2);
				RhythmChipData chipData3 = new RhythmChipData(
					3,
					musicDataTemporary[2].m_hitTime,
					musicDataTemporary[2].m_includeTime,
					musicDataTemporary[2].m_holdTime,
					musicDataTemporary[2].m_slideType, musicDataTemporary[2].m_breakType,
					musicDataTemporary[2].m_isSync,
					musicDataTemporary[2].m_rowIndex,
					musicDataTemporary[2].m_isNextConnect,
					musicDataTemporary[2].m_isEndConnect,
					musicDataTemporary[2].m_isLastConnectHold,
					musicDataTemporary[2].m_segment);
				listData.Add(chipData3);
			}
			break;

			case 1:
			{
				// 同時押し用
				RhythmChipData chipData = new RhythmChipData(1, 2500, musicDataTemporary[0].m_includeTime, musicDataTemporary[0].m_holdTime,
					musicDataTemporary[0].m_slideType, musicDataTemporary[0].m_breakType, true, 0, musicDataTemporary[0].m_isNextConnect, musicDataTemporary[0].m_isEndConnect,
					musicDataTemporary[0].m_isLastConnectHold, musicDataTemporary[0].m_segment);
				listData.Add(chipData);
				RhythmChipData chipData2 = new RhythmChipData(2, 2500, musicDataTemporary[0].m_includeTime, musicDataTemporary[0].m_holdTime,
					musicDataTemporary[0].m_slideType, musicDataTemporary[0].m_breakType, true, 0, musicDataTemporary[0].m_isNextConnect, musicDataTemporary[0].m_isEndConnect,
					musicDataTemporary[0].m_isLastConnectHold, musicDataTemporary[0].m_segment);
				listData.Add(chipData2);
				m_panelCtrlList[listData[0].m_panelIndex].SetDispSync(true, 0);
				m_panelCtrlList[listData[1].m_panelIndex].SetDispSync(true, 0);
			}
			break;
			case 2:
			{
				// リサイド特殊ノーツ練習用
				StartCoroutine(m_musicDataConverter.Convert(this, "m_900121", false, MusicalData.Segment.NO, false));
			}
			break;
			case 3:
			{
				// リサイド特殊ノーツ練習用
				StartCoroutine(m_musicDataConverter.Convert(this, "m_900131", false, MusicalData.Segment.NO, false));
			}
			break;
			}


		}

		// ダイアログ関係
		public void OnClickTutorialDialog(int index)
		{
			// The camera and bottom panel are restored before the checks, so they are restored for
			// every button.
			m_guiCtrl.m_uiCamera.depth = 3f;
			m_guiCtrl.m_buttomPanel.SetActive(true);
			// During START_TUTORIAL only button 1 leaves. In every other step, button 0 stores
			// tutorial type 4, other buttons store 2, and the scene moves to the menu.
			if (m_step == STEP.START_TUTORIAL && index != 1)
			{
				return;
			}
			// ストーリーモードへ戻る
			Singleton<RhythmRamData>.GetInstance().tutorialType = index == 0 ? 4 : 2;
			m_step = STEP.GOTO_MENU;
		}

		public void OnClickRetryDialog(int index)
		{
			m_guiCtrl.m_uiCamera.depth = 3f;
			m_guiCtrl.m_buttomPanel.SetActive(true);
			// Moving to step 2 lets the OPEN_RETRY_DIALOGUE step branch on the stored button index
			// next frame.
			m_scenarioController.m_mainStep = 2;
			m_scenarioController.m_subStep = index;
		}

		// 譜面変換処理
		public class MusicDataConverter
		{
			public bool m_isLocal;
			/// <summary>
			/// Set to false when Convert starts and true when it ends. CUSTOM_RHYTHM polls it.
			/// </summary>
			public bool m_lsConvertFinish;
			public Hashtable m_musicData;
			public Hashtable m_configData;
			public object m_massageData;

			public List<RhythmChipData> m_chipDataList;
			/// <summary>
			/// These hold the part A/B and B/C borders in chart time, after the timing offset has
			/// been added.
			/// </summary>
			public long[] m_partBorder = new long[2];
			public long[] m_partBorderInterval = new long[2];
			/// <summary>
			/// Counts chips inside the MC time range. It is only ever increased, so the count adds
			/// up across conversions on one instance.
			/// </summary>
			public int m_maxMcChipNum;
			public long m_mcStartTime;
			public long m_mcEndTime;
			public long m_mcVoiceTime;
			/// <summary>
			/// Read from the config. A value above 0 switches Convert to the "…1.json" chart and
			/// makes ConvertChipData keep only chips in the requested part.
			/// </summary>
			public float m_version;
			// 特別ノーツチェック用
			public bool m_isBreakExist;
			public bool m_isConnectHoldExist;

			// config.json
			public IEnumerator ConvertConfig(MonoBehaviour mb, string notePrefix_)
			{
				string fileNamePrefix = notePrefix_;
				string data_config = string.Empty;
				m_configData = null;
				// なぜかこの直下にnullを入れないと内部でこけるくせにラップされた呼び出し元で例外検出が出来ない
				// いったんは逃げる方向で処理を書く
				yield return null;

				// Cpkから読み込む場合
				if (data_config == string.Empty)
				{
					JsonFileLoder jfl = new JsonFileLoder();
					// The last character of the prefix is replaced with "1". For example, "abc3"
					// becomes "music/abc1_config.json". data_config is always empty here, so this
					// branch always runs.
					string name = fileNamePrefix.Substring(0, fileNamePrefix.Length - 1) + "1";
					string filePath = "music/" + name + "_config.json";
					// If the file is missing, m_configData stays null and m_version keeps its
					// previous value.
					if (AdxFileManager.GetInstance().GetBinder().GetFileSize(filePath) > 0)
					{
						yield return mb.StartCoroutine(jfl.RequestLoadByCpk(filePath));
						if (mb != null)
						{
							m_configData = jfl.m_decodeData as Hashtable;
							if (m_configData.ContainsKey("version"))
							{
								// The version string is parsed as an integer and stored in a
								// float, so a fractional version string would throw.
								m_version = long.Parse((string)m_configData["version"]);
							}
						}
					}
				}
			}

			// 譜面情報を読み込み変換を実行
			public IEnumerator Convert(MonoBehaviour mb, string notePrefix_, bool isDebugMode, MusicalData.Segment segment = MusicalData.Segment.FULL, bool isCalibrationMode = false)
			{
				// The finish flag is cleared before the first yield, so a poller never sees the
				// previous run's true.
				m_lsConvertFinish = false;

				m_musicData = null;
				m_massageData = null;
				m_isLocal = false;
				string data_music = string.Empty;

				// なぜかこの直下にnullを入れないと内部でこけるくせにラップされた呼び出し元で例外検出が出来ない
				// いったんは逃げる方向で処理を書く
				yield return null;

				
				string msgName = string.Empty;
				RhythmSoundController.MakeMsgScriptFileName(notePrefix_, ref msgName);

				// 動作確認用デバッグ機能有効時
				// ファイルが無ければとかのチェックはできればやりたいが
				// 内部が実際に弄って動作確認する上での仕様なので
				// 動作させる譜面によって動作を変えないと不便になるためやらない
				if (isDebugMode)
				{
					string read_path = Application.persistentDataPath + "/MusicalTest/";

					if (System.IO.Directory.Exists(read_path))
					{
						string[] files = System.IO.Directory.GetFiles(read_path);
						foreach (string file in files)
						{
							if (System.IO.Path.GetFileName(file) == Singleton<RhythmTestData>.GetInstance().playFileName)
							{
								m_isLocal = true;
								data_music = System.IO.File.ReadAllText(file);
							}
							if (System.IO.Path.GetFileName(file) == msgName + ".json")
							{
								string data_massage = System.IO.File.ReadAllText(file);
                                m_massageData = NewJSON.JsonDecode(data_massage);
							}
						}
					}
				}

				// Cpkから読み込む場合
				if (data_music == string.Empty)
				{
					JsonFileLoder jfl = new JsonFileLoder();
					// m_version is set only by ConvertConfig, so that must run on this instance
					// first for the versioned file name to be used.
					if (m_version > 0)
					{
						string path = "music/" + notePrefix_.Substring(0, notePrefix_.Length - 1) + "1.json";
						yield return mb.StartCoroutine(jfl.RequestLoadByCpk(path));
					}
					else
					{
						// そのまま読み込む
						yield return mb.StartCoroutine(jfl.RequestLoadByCpk("music/" + notePrefix_ + ".json"));
					}
					m_musicData = jfl.m_decodeData as Hashtable;
				}
				else
				{
                    m_musicData = NewJSON.JsonDecode(data_music) as Hashtable;
				}


				// The message JSON is loaded from Cpk only when debug mode did not already supply
				// it.
				if (m_massageData == null)
				{
					JsonFileLoder jfl = new JsonFileLoder();
					yield return mb.StartCoroutine(jfl.RequestLoadByCpk("massage/" + msgName + ".json"));
					m_massageData = jfl.m_decodeData;
				}


				// Runs synchronously after all loads. The finish flag is raised only after it
				// returns.
				ConvertChipData(notePrefix_, m_musicData, segment, isCalibrationMode, isDebugMode);

				Log.w("load music file @" + notePrefix_ + ".json");

				m_lsConvertFinish = true;
			}

			// json譜面からデータを構成
			void ConvertChipData(string fileNamePrefix, Hashtable _jsonData, MusicalData.Segment segment, bool isCalibrationMode, bool isDebugMode)
			{
				// In debug mode the offset is the chart's saveOffset, replaced by the stored
				// saveOffset when that is non-zero and calibration is off. Otherwise it is the
				// option value times 10, so option 3 adds 30 to every hit time. Calibration mode
				// uses 0.
				long timingOffset = 0;
				// デバッグ機能有効時
				if (isDebugMode)
				{
					if (_jsonData.ContainsKey("saveOffset"))
					{
						timingOffset = long.Parse((string)_jsonData["saveOffset"]);
					}
					if (Singleton<RhythmRamData>.GetInstance().saveOffset != 0 && !isCalibrationMode)
					{
						timingOffset = Singleton<RhythmRamData>.GetInstance().saveOffset;
					}
				}
				else
				{
                    timingOffset = Singleton<OptionMenuData>.GetInstance().numRhythmTimingOffset
                    * 10;
					if (isCalibrationMode)
					{
						timingOffset = 0;
					}
				}

				if (_jsonData.ContainsKey("partBorderAB"))
				{
					m_partBorder[0] = long.Parse((string)_jsonData["partBorderAB"]);
					m_partBorder[1] = long.Parse((string)_jsonData["partBorderBC"]);
					// A border of 0 is left unshifted, so 0 still means no border.
					if (m_partBorder[0] != 0)
					{
						m_partBorder[0] += timingOffset;
						m_partBorder[1] += timingOffset;
					}
				}
				// インターバル時はborderIntervalABに0秒地点からのパーツ開始時間が記載される。Bは000,Cは15950
				if (_jsonData.ContainsKey("borderIntervalAB"))
				{
					m_partBorderInterval[0] = long.Parse((string)_jsonData["borderIntervalAB"]);
					m_partBorderInterval[1] = long.Parse((string)_jsonData["borderIntervalBC"]);
					if (m_partBorderInterval[0] != 0)
					{
						m_partBorderInterval[0] += timingOffset;
						m_partBorderInterval[1] += timingOffset;
					}
				}
				// MC times are read only for a FULL conversion and, like the borders, are shifted
				// only when non-zero.
				if (segment == MusicalData.Segment.FULL)
				{
					if (_jsonData.ContainsKey("mcStartTime"))
					{
						m_mcStartTime = long.Parse((string)_jsonData["mcStartTime"]);
						m_mcEndTime = long.Parse((string)_jsonData["mcEndTime"]);
						m_mcVoiceTime = long.Parse((string)_jsonData["mcVoiceTime"]);
						if (m_mcStartTime != 0)
						{
							m_mcStartTime += timingOffset;
							m_mcEndTime += timingOffset;
							m_mcVoiceTime += timingOffset;
						}
					}
				}

				// JSON numbers are decoded as double, which is why every field is cast through
				// double. panelIndex, hitTime, includeTime, holdTime and isSync must be present.
				ArrayList jsonData = (ArrayList)_jsonData["musicData"];
				int row = 0;
				m_chipDataList = new List<RhythmChipData>(jsonData.Count);
				for (int i = 0; i < jsonData.Count; i++)
				{
					Hashtable hdata = jsonData[i] as Hashtable;

					long hitTime = (long)(double)hdata["hitTime"];

					// 見本用のチップ数をカウント
					if (m_mcStartTime <= hitTime && m_mcEndTime >= hitTime)
					{
						m_maxMcChipNum++;
					}

					hitTime += timingOffset;

					// FULLの時A~Cパートを設定
					MusicalData.Segment segmentTemp = segment;
					// FULL conversions label each chip by the borders. Example: with borders 10000
					// and 20000, a hit time of 15000 is PART_B and 20000 is PART_C.
					if (segmentTemp == MusicalData.Segment.FULL)
					{
						if (hitTime < m_partBorder[0])
						{
							segmentTemp = MusicalData.Segment.PART_A;
						}
						else if (hitTime < m_partBorder[1])
						{
							segmentTemp = MusicalData.Segment.PART_B;
						}
						else
						{
							segmentTemp = MusicalData.Segment.PART_C;
						}
					}

					// バージョンが0より大きい時はパートによって区別
					if (m_version > 0 && segment != MusicalData.Segment.FULL)
					{
						if (segment == MusicalData.Segment.PART_A && hitTime < m_partBorder[0]
							|| (segment == MusicalData.Segment.PART_B && hitTime >= m_partBorder[0] && hitTime < m_partBorder[1]
								|| (segment == MusicalData.Segment.PART_C && hitTime >= m_partBorder[1])))
						{
							bool rowFlag = false;
							SpecialChipCheck(hdata);
							if (i > 0)
							{
								Hashtable preHdata = jsonData[i - 1] as Hashtable;
								// １つ前の行生成ノーツと行が同じなら同じ行数として区別する。
								if ((int)(double)hdata["rowIndex"] == (int)(double)preHdata["rowIndex"])
								{
									rowFlag = true;
								}
							}
							if (!rowFlag)
							{
								row++;
							}
							// isNextConnect 1 marks a chip that connects to the next, and 2 marks
							// the end of a connection. A missing key means neither.
							m_chipDataList.Add(new RhythmChipData((int)(double)hdata["panelIndex"], hitTime, (long)(double)hdata["includeTime"], (long)(double)hdata["holdTime"],
								(RhythmChipData.SlideType)(hdata.ContainsKey("slideType") ? (int)(double)hdata["slideType"] : 0), (RhythmChipData.BreakType)(hdata.ContainsKey("breakType") ? (int)(double)hdata["breakType"] : 0), (int)(double)hdata["isSync"] == 1,
								row, hdata.ContainsKey("isNextConnect") && (int)(double)hdata["isNextConnect"] == 1, hdata.ContainsKey("isNextConnect") && (int)(double)hdata["isNextConnect"] == 2, (hdata.ContainsKey("isLastConnectHold") && (int)(double)hdata["isLastConnectHold"] == 1),
								segmentTemp));
						}
					}
					else
					{
						// Every other case keeps every chip, with rowIndex taken as is (0 if
						// missing).
						SpecialChipCheck(hdata);
						m_chipDataList.Add(new RhythmChipData((int)(double)hdata["panelIndex"], hitTime, (long)(double)hdata["includeTime"], (long)(double)hdata["holdTime"],
							(RhythmChipData.SlideType)(hdata.ContainsKey("slideType") ? (int)(double)hdata["slideType"] : 0), (RhythmChipData.BreakType)(hdata.ContainsKey("breakType") ? (int)(double)hdata["breakType"] : 0), (int)(double)hdata["isSync"] == 1,
							hdata.ContainsKey("rowIndex") ? (int)(double)hdata["rowIndex"] : 0, hdata.ContainsKey("isNextConnect") && (int)(double)hdata["isNextConnect"] == 1, hdata.ContainsKey("isNextConnect") && (int)(double)hdata["isNextConnect"] == 2, hdata.ContainsKey("isLastConnectHold") && (int)(double)hdata["isLastConnectHold"] == 1, segmentTemp));
					}
				}
			}

			// 特殊ノーツチェック用
			void SpecialChipCheck(Hashtable hdata)
			{
				// breakTypeが存在すればフラグを立てる
				if (hdata.ContainsKey("breakType"))
				{
					// The key alone sets the flag, whatever its value.
					m_isBreakExist = true;
				}
				// A connect hold needs an end-of-connection chip with a positive hold time.
				if (hdata.ContainsKey("isNextConnect") && (int)(double)hdata["isNextConnect"] == 2 && (long)(double)hdata["holdTime"] > 0)
				{
					m_isConnectHoldExist = true;
				}
			}



		}
	}
}
