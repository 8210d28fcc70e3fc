/*
 * Lays the frame lines over the panels, fills the title and credit labels, and moves the play
 * state through start, pause, resume and result upload. The pause path runs in a fixed order:
 * PauseStart saves m_step into m_stepTemporary and sets PAUSE_WAIT, PauseObserver polls the pause
 * menu each frame, and either ResumeFromPause restores the saved step after a countdown or the
 * step moves to an upload state. The upload coroutines clear isUploadFinish, send the finish
 * request, chain UploadResultByFinishAfter's refresh requests one at a time, and then wait for
 * textures. Application pause, focus loss and other-audio changes all go through PauseStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Rhythm
{
	public partial class RhythmController : Base , CardNewbieSceneInterface
	{
		// line
		void SetupLine (bool isStartAnime)
		{
			// GameObject.Find searches by name on every call, so if "Panels", "Lines" or
			// "PanelTitleLine" is missing, reading .transform throws.
			Transform panelsTrns = GameObject.Find ("Panels").transform;
			var group = m_gameData.m_groupMaster;
			this.baseLineTrns = GameObject.Find ("Lines").transform;
			//↓追記
			this.baseLineTrns2 = GameObject.Find ("PanelTitleLine").transform;
			//↑追記

			//↓追加 ライン上に作詞者表示
			//作詞・作曲者のコンポーネントを取得し、適切な文字列を挿入する

			//曲のタイトルのコンポーネントを取得し、表示する文字列を挿入する。
			var record = m_gameData.m_personal.mm_title;
			// チュートリアル
			if (m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION) {
				// In explanation mode the label gets a fixed practice title, and group is nulled
				// so the credit block below is skipped and Label01 keeps whatever text it already
				// had.
				record = "\nミュージカル練習";
				group = null;
			}
			baseLineTrns2.FindChild ("tie_black_01/ContainerInfo/Label00").GetComponent<UILabel> ().text = record;

			if (group != null) {
				UILabel ui = baseLineTrns2.FindChild ("tie_black_01/ContainerInfo/Label01").GetComponent<UILabel> ();
				ui.text = string.Empty;
				if (group.writer != string.Empty) {
					ui.text = ui.text + "作詞：" + group.writer;
				}
				if (group.writer != string.Empty && group.composer != string.Empty) {
					ui.text = ui.text + "　　";
				}
				if (group.composer != string.Empty) {
					ui.text = ui.text + string.Empty + group.composer;
				}
				// This check reads the tutorial mode from m_gameData, not the controller's
				// m_tutorialMode used above.
				if (m_gameData.m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION) {
					ui.text = string.Empty;
				}
			}
			//↑追加

			// ラインpos
			float zdepth = -0.5f;
			// trns0 runs from vertex 3 of PEx4 to vertex 1 of PEx0. Each endpoint is pushed
			// outward by half of it, so the line is centred on the two vertices' midpoint and
			// twice as long as the gap between them: with vertices (2,0) and (0,0) the endpoints
			// become (3,0) and (-1,0).
			var trns0 = panelsTrns.Find ("PEx" + 0.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [1].vert 
				- panelsTrns.Find ("PEx" + 4.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [3].vert;

			Vector3[] pos0 = new Vector3[2] { SetVectorZ (panelsTrns.Find ("PEx" + 0.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [1].vert + trns0 * 0.5f, zdepth),
				SetVectorZ (panelsTrns.Find ("PEx" + 4.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [3].vert - trns0 * 0.5f, zdepth)
			};
			// Line indices 0 to 2 pair panels PEx0 to PEx2 with PEx4 to PEx6 at zdepth -0.5.
			this.SetupLineSub (0, pos0);

			var trns1 = panelsTrns.Find ("PEx" + 1.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [1].vert 
				- panelsTrns.Find ("PEx" + 5.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [3].vert;

			Vector3[] pos1 = new Vector3[2] { 
				SetVectorZ (panelsTrns.Find ("PEx" + 1.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [1].vert + trns1 * 0.5f, zdepth),
				SetVectorZ (panelsTrns.Find ("PEx" + 5.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [3].vert - trns1 * 0.5f, zdepth)
			};
			this.SetupLineSub (1, pos1);


			var trns2 = panelsTrns.Find ("PEx" + 2.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [1].vert 
				- panelsTrns.Find ("PEx" + 6.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [3].vert;

			Vector3[] pos2 = new Vector3[2] { SetVectorZ (panelsTrns.Find ("PEx" + 2.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [1].vert + trns2 * 0.5f, zdepth),
				SetVectorZ (panelsTrns.Find ("PEx" + 6.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [3].vert - trns2 * 0.5f, zdepth)
			};
			this.SetupLineSub (2, pos2);

			// The fourth line, at index 3, pairs vertex 2 of PEx0 with vertex 3 of PEx3 and uses
			// depth -0.4 instead of -0.5.
			zdepth = -0.4f;
			var trns4 = panelsTrns.Find ("PEx" + 0.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [2].vert 
			            - panelsTrns.Find ("PEx" + 3.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [3].vert;

			Vector3[] pos4 = new Vector3[2] { SetVectorZ (panelsTrns.Find ("PEx" + 0.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [2].vert + trns4 * 0.5f, zdepth),
				SetVectorZ (panelsTrns.Find ("PEx" + 3.ToString ()).GetComponent<RhythmPanelController> ().verticesInfo [3].vert - trns4 * 0.5f, zdepth)
			};
			this.SetupLineSub (3, pos4);


			// segmentline
			if (isStartAnime) {
				this.baseLineTrns.GetComponent<Animation> ().Play ();
				this.baseLineTrns2.GetComponent<Animation> ().Play ("guiGameStartTitleAnime0");
			}
		}

		/// <summary>
		/// Each point goes to frameLine through SetPosition with z kept, and to frameLineSub
		/// through SetElement cast to Vector2, which drops z. The sub object is deactivated inside
		/// the loop, so this runs once per point.
		/// </summary>
		void SetupLineSub (int lineIndex, Vector3[] ele)
		{
			for (int i = 0; i < ele.Length; i++) {
				this.m_pt.frameLine [lineIndex].SetPosition (i, ele [i]);
				this.m_pt.frameLineSub [lineIndex].SetElement (i, (Vector2)ele [i]);

				this.m_pt.frameLineSub [lineIndex].gameObject.SetActive (false);
			}
		}

		//タップ通し再生
		public void StartTapGame ()
		{
			// This does nothing unless the step is START_WAIT and loading has finished. With
			// calibration on, the BGM cue sheet is stopped before entering START_CALIBRATION.
			if (m_step == STEP.START_WAIT && m_isFinishLoad) {
				if (m_calibrationMode == RhythmGameData.CalibrationMode.OFF) {
					m_step = STEP.START_EFFECT;
				} else {
					AdxSoundManager.GetInstance (true).Stop (AdxSoundManager.CueSheetType.BGM);
					m_step = STEP.START_CALIBRATION;
				}
			}
		}

		//通常通し再生
		public void GameStart ()
		{
			// This has the same guard and transitions as StartTapGame.
			if (m_step == STEP.START_WAIT && m_isFinishLoad) {
				if (m_calibrationMode == RhythmGameData.CalibrationMode.OFF) {
					m_step = STEP.START_EFFECT;
				} else {
					AdxSoundManager.GetInstance (true).Stop (AdxSoundManager.CueSheetType.BGM);
					m_step = STEP.START_CALIBRATION;
				}
			}
		}

		public void GameExitForce ()
		{
			// The scene is loaded directly with MoveScene, and no pause, sound or upload handling
			// runs first.
			Application.LoadLevel (this.MoveScene);
		}

		public void PauseStart ()
		{
			// Pause is accepted only from these five steps. Once m_step is PAUSE_WAIT, a repeated
			// call from the focus or audio hooks is ignored.
			if (m_step == STEP.PLAYING || m_step == STEP.MC_MODE_BEGIN
			    || m_step == STEP.MC_MODE_FINISH || m_step == STEP.START_CALIBRATION || m_step == STEP.START_TUTORIAL) {
				// In explanation mode only a dialog opens, with OnClickTutorialDialog as its
				// callback. m_step, the panels and the BGM are left untouched, and the bottom
				// panel is hidden.
				if (m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION) {
					var btnList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>> ();
					btnList.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> (SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "練習を続ける"));
					btnList.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> (SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "本番に挑む!"));									
					this.m_dialogCtrl.Open ("練習の中断", "練習を中断して本番に挑みますか？", btnList, false, OnClickTutorialDialog);

					// 背面停止
					m_guiCtrl.m_uiCamera.depth = 8;
					m_guiCtrl.m_buttomPanel.SetActive (false);
				} else {
					m_soundCtrl.SetFadeAtPose (true);
					// Every panel's m_pauseFlag is set so panels stop together; ResumeFromPause
					// clears the same flags.
					for (int i = 0; i < m_panelCtrlList.Count; i++) {
						m_panelCtrlList [i].m_pauseFlag = true;
					}

					if (SelRhythmMusicalController.isTapGame) {
						TapGameController.isTapGamePause = true;
					}

					m_soundCtrl.PauseBgm ();
					if (m_guiCtrl.m_pauseMenuWindow != null) {
						m_guiCtrl.m_pauseMenuWindow.OpenWindow ();
					}
					WaitSkillEffect (true);
					// 背面停止
					m_guiCtrl.m_uiCamera.depth = 8;
					// The step must be saved before it is overwritten with PAUSE_WAIT, because
					// ResumeFromPause restores play from m_stepTemporary.
					m_stepTemporary = m_step;
					m_step = STEP.PAUSE_WAIT;
					StartCoroutine (PauseObserver ());
				}
			}
		}
		// ポーズをフェードアウトさせてから実行する
		IEnumerator PauseObserver ()
		{
			bool isContinue = false;
			// GetResult is polled once per frame until it returns true and fills isContinue. If
			// the window is null the loop ends at once with isContinue still false, so the run is
			// treated as quit.
			while (m_guiCtrl.m_pauseMenuWindow != null && !m_guiCtrl.m_pauseMenuWindow.GetResult (ref isContinue)) {
				yield return null;
			}

			// ボリューム更新
			m_soundCtrl.UpdateVolume ();

			// 背面
			m_guiCtrl.m_uiCamera.depth = 3;
			if (isContinue) {
				// バージョンがはいっていなかったら新ゲームによるアニメ調整
				if (RhythmGameData.m_version > 0f) {
					m_soundCtrl.SetFadeAtPose (true);
					m_soundCtrl.SetFadeAtPart (m_gameData.m_personal.mm_segment, m_soundCtrl.IsRestart);
				}
				StartCoroutine (this.ResumeFromPause (true));
			} else {
				// タップゲームなら最終リザルトを待つ
				for (int i = 0; i < m_panelCtrlList.Count; i++) {
					m_panelCtrlList [i].ResetEffect ();
				}
				if (SelRhythmMusicalController.isTapGame) {
					m_step = STEP.UPLOAD_RESULT_WAIT;
					Singleton<UserStatus>.GetInstance ().mainQuestClearInfoList = null;
					isUploadFinish = true;
				} else {
					m_step = STEP.UPLOAD_RESULT;
				}
			}
		}
		IEnumerator ResumeFromPause (bool isRestart = true)
		{
			// RESUME_WAIT holds the step out of PauseStart's accepted list during the countdown,
			// so a pause cannot stack on top of the resume.
			m_step = STEP.RESUME_WAIT;
			yield return StartCoroutine (m_guiCtrl.ResumeCountEffect ());
			for (int i = 0; i < m_panelCtrlList.Count; i++) {
				m_panelCtrlList [i].m_pauseFlag = false;
			}
			if (SelRhythmMusicalController.isTapGame) {
				TapGameController.isTapGamePause = false;
			}

			// The other-audio flag is cleared before sound restarts, so CheckOtherAudioPlaying
			// does not pause again on the next frame. The CRI plugin is then paused and unpaused.
			AudioFocusListener.ResetOtherAudioPlayingChanged ();
			CriAtomPlugin.Pause (true);
			CriAtomPlugin.Pause (false);

			// isRestart chooses RestartBgm over PlayBgm(false); both callers in this class pass
			// true.
			if (isRestart) {
				m_soundCtrl.RestartBgm ();
			} else {
				m_soundCtrl.PlayBgm (false);
			}
			WaitSkillEffect (false);
			// The step saved by PauseStart is restored only after the countdown and sound restart
			// finish.
			m_step = m_stepTemporary;
		}

		//他アプリ再生
		void OnClickDisableBattle (int idx)
		{
			// ボリューム更新
			m_soundCtrl.UpdateVolume ();

			// 背面
			m_guiCtrl.m_uiCamera.depth = 3;
			// The idx argument is ignored; this restores volume and camera depth like
			// PauseObserver's continue path, then resumes.
			StartCoroutine (this.ResumeFromPause (true));
		}

		IEnumerator UploadResult (MusicalGameData playData)
		{
			// isUploadFinish stays false from here until the texture wait ends, so anything that
			// polls it waits through every request below.
			this.isUploadFinish = false;
			int timeout;
			// UP
			if (m_tutorialMode == RhythmGameData.TutorialMode.PRACTICE) {
				// In practice mode the tutorial step update is sent and fully awaited before the
				// finish request.
				MonoSingleton<RequestManager>.GetInstance ().RequestOrderUpdateTutorialMain (PlayerData.TutorialMainID.MAIN006, false, true, false);
				while (MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false)) {
					yield return null;
				}
			}
			// 終了もしくは他プリでライン外したとき
			long criErrorCode = 0;
			// The error code is the text between the first character and the first colon:
			// "E123:msg" gives Substring(1, 3), which is "123". Without a colon the length is -2
			// and Substring throws; that throw, or a failed parse, leaves -1. A null or empty
			// message leaves 0.
			try {
				if (CriWareErrorHandler.lastErrorMessage != null && CriWareErrorHandler.lastErrorMessage != string.Empty) {
					criErrorCode = long.Parse (CriWareErrorHandler.lastErrorMessage.Substring (1, CriWareErrorHandler.lastErrorMessage.IndexOf (":") - 1));
				}
			} catch {
				criErrorCode = -1;
			}

			MonoSingleton<RequestManager>.GetInstance ().RequestOrderFinishByMusical (
				playData.mm_mstID
				, playData.md_playingLogId
				, this.m_gameData.m_score
				, (int)this.m_gameData.scoreClearType
				, this.m_gameData.m_maxCombo
				, new List<int> (){ 0, m_gameData.m_chipRankNum [(int)IdolPart.Colors.PINK],
					this.m_gameData.m_chipRankNum [(int)IdolPart.Colors.BLUE],
					this.m_gameData.m_chipRankNum [(int)IdolPart.Colors.YELLOW],
					this.m_gameData.m_chipRankNum [(int)IdolPart.Colors.PURPLE],
					this.m_gameData.m_chipRankNum [(int)IdolPart.Colors.GREEN] }
				, m_gameData.m_retryNum
				, m_gameData.comboStatus
				, m_gameData.m_isMcModeClear
				, m_gameData.specialFlag
				, m_gameData.m_friendData != null ? (ulong)m_gameData.m_friendData.id : 0,
				(ulong)(m_gameData.m_friendData != null ? m_gameData.m_friendData.leaderCardData.dataId : 0u),
				criErrorCode,
				true, true, false
			);
			while (MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false)) {
				yield return null;
			}


			// The refresh chain runs only after the finish request is no longer in progress.
			yield return StartCoroutine (UploadResultByFinishAfter (playData));

			// The texture wait is capped at 20 * 60 = 1200 frames, checked once per frame. When
			// the cap runs out, isUploadFinish is still set true even if loading continues.
			timeout = 20 * 60;

			m_guiCtrl.MakeDictionary (m_gameData, m_textureLoderWrapper);

			while (m_textureLoderWrapper.IsLoading && 0 < timeout) {
				timeout--;
				yield return null;
			}

			this.isUploadFinish = true;
		}

		// 通し
		IEnumerator UploadResultTapGame (MusicalGameData playData)
		{
			this.isUploadFinish = false;
			int timeout;
			// UP
			if (m_tutorialMode == RhythmGameData.TutorialMode.PRACTICE) {
				MonoSingleton<RequestManager>.GetInstance ().RequestOrderUpdateTutorialMain (PlayerData.TutorialMainID.MAIN006, false, true, false);
				while (MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false)) {
					yield return null;
				}
			}
			// 終了もしくは他プリでライン外したとき
			long criErrorCode = 0;
			try {
				if (CriWareErrorHandler.lastErrorMessage != null && CriWareErrorHandler.lastErrorMessage != string.Empty) {
					criErrorCode = long.Parse (CriWareErrorHandler.lastErrorMessage.Substring (1, CriWareErrorHandler.lastErrorMessage.IndexOf (":") - 1));
				}
			} catch {
				criErrorCode = -1;
			}

			// The tap-game result request is used only when the tap flag is set and tapGameData
			// exists. It omits the score and clear type. Every other case sends the same finish
			// request as UploadResult.
			if (SelRhythmMusicalController.isTapGame && Singleton<UserStatus>.GetInstance ().tapGameData != null) {
				MonoSingleton<RequestManager>.GetInstance ().RequestTapGameResult (
					playData.mm_mstID,
					playData.md_playingLogId,
				    this.m_gameData.m_maxCombo,
					new List<int> (){ 0, m_gameData.m_chipRankNum [(int)IdolPart.Colors.PINK],
						m_gameData.m_chipRankNum [(int)IdolPart.Colors.BLUE],
						m_gameData.m_chipRankNum [(int)IdolPart.Colors.YELLOW],
						m_gameData.m_chipRankNum [(int)IdolPart.Colors.PURPLE],
						m_gameData.m_chipRankNum [(int)IdolPart.Colors.GREEN] },
					m_gameData.m_retryNum,
					m_gameData.comboStatus,
					m_gameData.m_isMcModeClear,
					m_gameData.specialFlag,
					m_gameData.m_friendData != null ? (ulong)m_gameData.m_friendData.id : 0,
					(ulong)(m_gameData.m_friendData != null ? m_gameData.m_friendData.leaderCardData.dataId : 0u),
					criErrorCode,
					true, true, false
				);
				while (MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false)) {
					yield return null;
				}
				// Both branches then follow the same sequence: refresh chain, MakeDictionary, and
				// a texture wait capped at 1200 frames.
				yield return StartCoroutine (UploadResultByFinishAfter (playData));
				timeout = 20 * 60;

				m_guiCtrl.MakeDictionary (m_gameData, m_textureLoderWrapper);

				while (m_textureLoderWrapper.IsLoading && 0 < timeout) {
					timeout--;
					yield return null;
				}
				
			} else {
				MonoSingleton<RequestManager>.GetInstance ().RequestOrderFinishByMusical (
					playData.mm_mstID
					, playData.md_playingLogId
					, this.m_gameData.m_score
					, (int)this.m_gameData.scoreClearType
				    , this.m_gameData.m_maxCombo
					, new List<int> (){ 0, m_gameData.m_chipRankNum [(int)IdolPart.Colors.PINK],
						this.m_gameData.m_chipRankNum [(int)IdolPart.Colors.BLUE],
						this.m_gameData.m_chipRankNum [(int)IdolPart.Colors.YELLOW],
						this.m_gameData.m_chipRankNum [(int)IdolPart.Colors.PURPLE],
						this.m_gameData.m_chipRankNum [(int)IdolPart.Colors.GREEN] }
					, m_gameData.m_retryNum
					, m_gameData.comboStatus
				    , m_gameData.m_isMcModeClear
					, m_gameData.specialFlag
					, m_gameData.m_friendData != null ? (ulong)m_gameData.m_friendData.id : 0,
					(ulong)(m_gameData.m_friendData != null ? m_gameData.m_friendData.leaderCardData.dataId : 0u),
					criErrorCode,
				    true, true, false
				);
				while (MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false)) {
					yield return null;
				}

				yield return StartCoroutine (UploadResultByFinishAfter (playData));

				timeout = 20 * 60;

				m_guiCtrl.MakeDictionary (m_gameData, m_textureLoderWrapper);

				while (m_textureLoderWrapper.IsLoading && 0 < timeout) {
					timeout--;
					yield return null;
				}
		
			}

			this.isUploadFinish = true;
		}

		//クリア・リトライ後のrequest
		public static IEnumerator  UploadResultByFinishAfter (MusicalGameData playData)
		{
			// カード取得と出勤
			MonoSingleton<RequestManager>.GetInstance ().RequestCardList (true, true, false);
			// Each request is sent only after the previous one stops reporting GetIsRequesting, so
			// the eight or nine refreshes run strictly one after another.
			while (MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false)) {
				yield return null;
			}

			// アイテム
			MonoSingleton<RequestManager>.GetInstance ().RequestItemList (true, true, false);
			while (MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false)) {
				yield return null;
			}

			// user status
			// アンチ対策追加
			MonoSingleton<RequestManager>.GetInstance ().RequestPlayerState (true, true, false, false);
			while (MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false)) {
				yield return null;
			}


			// プレゼント
			MonoSingleton<RequestManager>.GetInstance ().RequestGiftItemList (true, true, false);
			while (MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false)) {
				yield return null;
			}

			// 自分全員アイドルを取る
			MonoSingleton<RequestManager>.GetInstance ().RequestCharacterDataList (true, true, false);
			while (MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false)) {
				yield return null;
			}

			// プレイヤー基本データ
			MonoSingleton<RequestManager>.GetInstance ().RequestPlayerBasic (true, true, false);
			while (MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false)) {
				yield return null;
			}

			MonoSingleton<RequestManager>.GetInstance ().RequestMusicalList (true, true, false);
			while (MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false)) {
				yield return null;
			}

			//劇場アバター情報を取得
			MonoSingleton<RequestManager>.GetInstance ().RequestTheatreAvatar (true, true, false);
			while (MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false)) {
				yield return null;
			}

			// Event ranking is refreshed only when events are enabled, this musical is an event
			// type and vote ranking is enabled.
			if (EventDataAccessor.Common.isEventEnable
			    && playData.mm_type == MusicalData.Type.EVENT
			    && EventDataAccessor.Common.isEnableVoteRanking) {
				MonoSingleton<RequestManager>.GetInstance ().RequestUserEventCharacterList (true, true, false);//ランキングのリストを最新に
				while (MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false)) {
					yield return null;
				}

			}
		}

		#region application pause
		void OnApplicationPause (bool paused)
		{
			// After the sound has finished, focus and pause events are ignored except in
			// explanation mode. That mode still fails the next check, which requires tutorial OFF,
			// so it never pauses from here either.
			if (m_soundCtrl.isFinish () && m_tutorialMode != RhythmGameData.TutorialMode.EXPLANATION) {
				return;
			}
            // Pausing also requires calibration off, tutorial off and isPauseEnable; PauseStart
            // then applies its own step check.
            if (paused && m_calibrationMode == RhythmGameData.CalibrationMode.OFF && m_tutorialMode == RhythmGameData.TutorialMode.OFF && isPauseEnable) {
				this.PauseStart ();
			}
		}

		void OnApplicationFocus (bool focus)
		{
			if (m_soundCtrl.isFinish () && m_tutorialMode != RhythmGameData.TutorialMode.EXPLANATION) {
				return;
			}
            // Losing focus is handled the same way as an application pause.
            if (!focus && m_calibrationMode == RhythmGameData.CalibrationMode.OFF && m_tutorialMode == RhythmGameData.TutorialMode.OFF && isPauseEnable) {
				this.PauseStart ();
			}
		}

		//Updateから使う
		void CheckOtherAudioPlaying()
		{
			if (m_soundCtrl.isFinish () && m_tutorialMode != RhythmGameData.TutorialMode.EXPLANATION) {
				return;
			}
			// The change flag is cleared before PauseStart, so a single change in other audio
			// triggers only one pause.
			if (m_calibrationMode == RhythmGameData.CalibrationMode.OFF && m_tutorialMode == RhythmGameData.TutorialMode.OFF && isPauseEnable && AudioFocusListener.IsOtherAudioPlayingChanged())
			{
				AudioFocusListener.ResetOtherAudioPlayingChanged();
				this.PauseStart();
			}
		}

		#endregion

		public void OnStorySceneStart ()
		{
		}

		public void OnStorySceneFinish ()
		{
			// Only the story finish callback has an effect: it clears m_isPlayingStory. The start
			// callback does nothing.
			this.m_isPlayingStory = false;
		}
	}

}
