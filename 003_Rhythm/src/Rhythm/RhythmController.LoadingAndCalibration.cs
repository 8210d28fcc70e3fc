/*
 * Loads everything the rhythm scene needs and runs the timing-calibration screen.
 * loadStreamingAssetData runs the rank border, music data and card texture coroutines one after
 * another. Outside tutorial explanation and calibration, it then sends a play request and waits
 * for it, marks loading finished and starts the rhythm or tap game. UpdateCalibration is a step
 * machine keyed on m_stepByCalib: each call runs the current step, and the dialog callbacks and UI
 * handlers below move it to the next one. m_calibResult is shared by the slider, the cursor
 * buttons, the automatic measurement and the saved option value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



namespace Rhythm
{




	public partial class RhythmController : Base, CardNewbieSceneInterface
	{
		// StreamingAssetからロード
		IEnumerator loadStreamingAssetData() {

			// The UI camera is raised to depth 8 while loading runs and put back to 3 just before
			// m_isFinishLoad is set.
			Camera uiCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
			uiCamera.depth = 8;

			// Yielding on a started coroutine waits for it to finish, so the three loads run
			// strictly in order.
			yield return StartCoroutine("loadRankBorder");

		    yield return StartCoroutine("loadMusicData");
		    yield return StartCoroutine("loadCardTexture");


			// 譜面初期化
			m_guiCtrl.SetGameData(m_gameData, OptionMenuData.GetInstance().typeRhythmQuality);

			// 譜面連動パラメータ通信を行う
			if(m_gameData.m_tutorialMode != RhythmGameData.TutorialMode.EXPLANATION && m_calibrationMode == RhythmGameData.CalibrationMode.OFF) {

				// The explanation tutorial and calibration runs use fixed assets, so they skip
				// this request and the reward boost setup.
				RequestManager.OrderSpendByMusicalParam param = 
				new RequestManager.OrderSpendByMusicalParam(
					RhythmRamData.GetInstance().playMusicalId
				);

				// The value sent is the index field of the selected deck, not the selection
				// position; selectDeckIndex must be inside playerDecks.
				param.deckIndex = UserStatus.GetInstance().playerDecks[RhythmRamData.GetInstance().selectDeckIndex].index;

				// With no friend, both the friend id and the friend leader card master id are sent
				// as 0.
				param.friendId = (UInt64) (m_gameData.m_friendData == null ? 0 : m_gameData.m_friendData.id);
				param.friend_leader_card_mst_id = (m_gameData.m_friendData == null ? 0 : m_gameData.m_friendData.leaderCardData.mstId );

				// スタミナ減算レートを取る
				param.musical_stamina_rate = RhythmRamData.GetInstance().rateAP;

				// テンションボーナスを取る
				param.tension_id = ( RhythmRamData.GetInstance().selectTensionBonus != null ) ? RhythmRamData.GetInstance().selectTensionBonus.mstId : 0;

				// ブーストアイテムの有無
				param.is_user_event_item = RhythmRamData.GetInstance().useEventItem;


				// メインチュートリアルの場合
				param.main_tutorial_id = RhythmRamData.RhythmTutorialType2TutorialMainID( m_tutorialMode );

				// タップサウンド情報
				param.notesMstId = OptionMenuController.CurrentTapSoundId();


				// Fetched before the request so the wait loop in the rhythm branch can poll its
				// md_playingLogId; the tap branch does not use it.
				MusicalGameData musicalGameData = UserStatus.GetInstance().GetMusicalGameData( RhythmRamData.GetInstance().playMusicalId );

				// タップゲーム時は通信を変える
				if( SelRhythmMusicalController.isTapGame ) {
										
					// m_totalPerformance goes with the tap game request, or 0 if m_gameData is
					// null.
					MonoSingleton<RequestManager>.GetInstance().RequestTapGame( param, m_gameData != null ? m_gameData.m_totalPerformance : 0, true, true, true );

					// Yields one frame at a time until the request manager reports no request in
					// flight.
					while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
						yield return null;


					// ブースト解析
					m_gameData.SetTapGameRewardBoost();
				}
				else {
					// 開始時間を送信する
					MonoSingleton<RequestManager>.GetInstance().RequestOrderSpendByMusical( param, true, true, true );


					// 通信が完了するまで待つ
					if( musicalGameData != null ) {
						// Waits until no request is in flight and md_playingLogId is neither empty
						// nor "0". When musicalGameData is null there is no wait and
						// SetComboRewardBoost is not called.
						while ( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) || ( string.IsNullOrEmpty( musicalGameData.md_playingLogId ) || musicalGameData.md_playingLogId == "0" ))
							yield return null;

						// ブースト解析 
						m_gameData.SetComboRewardBoost();
					}
				}
			}

		    // スキルコントローラー
		    m_gameData.m_skillController.Init(m_gameData, RhythmRamData.GetInstance().selectTensionBonus != null ? true : false );			
		    
			// ローディング完了をセット→GameStart()
		    uiCamera.depth = 3;
		    m_isFinishLoad = true;


			// タップゲーム開始
			yield return new WaitForSeconds( 0.5f );

			// リズムゲーム
			if( !SelRhythmMusicalController.isTapGame ) {
				// This runs half a second after loading is marked finished; rhythm mode goes to
				// GameStart and tap mode goes to StartTapGame.
				GameStart();
			} else { // タップゲーム
				StartTapGame();
			}
			
		}

		// 譜面データの読み込みを行う
		IEnumerator loadMusicData() {

			// オーディオが起動済みである事
			while (!AdxSoundManager.GetInstance(true).IsReady)
				yield return null;

			// The prefixes start from the personal music data and are then overridden in turn by
			// tutorial, calibration and debug settings. Debug mode replaces only the sound prefix.
			string soundPrefix = m_gameData.m_personal.GetSoundPrefix();
			string notePrefix = m_gameData.m_personal.GetNotePrefix();

			// チュートリアルにはチュートリアル用の音源IDを持たせる
			if( m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION ) {
				soundPrefix = "m_900101";
				notePrefix = "m_900111";
			}

			// タイミング調整には固定の音源IDを持たせる
			if( m_calibrationMode != RhythmGameData.CalibrationMode.OFF ) {
				soundPrefix = "m_900101";
				notePrefix = "m_900111";
			}

			// デバッグ設定ならサウンドを上書きする
			if (isDebugMode)
			{
				// Keeps as many leading characters as the sample literal has, which is eight. A
				// playSoundName shorter than that makes Substring throw.
				soundPrefix = Singleton<RhythmTestData>.GetInstance().playSoundName.Substring(0, "m_100111".Length);
			}

			// ホストなしの場合はCPKを直接バインドする
			if( MonoSingleton<RequestManager>.GetInstance().isNoHost ) {
				// In no-host mode, the CPK named from the sound prefix plus "_000" is bound
				// directly before the normal bind step below.
				string cpkName = UserStatus.GetSoundCpkNameBySoundPrefix( soundPrefix );
				AdxFileManager.GetInstance(true).BindCpkFile( cpkName + "_000", 0 );
			}


			// CPK読み込み
			if( m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION || m_calibrationMode != RhythmGameData.CalibrationMode.OFF )
				yield return StartCoroutine( m_soundCtrl.SetupCpkBindPrefix( soundPrefix, m_gameData ) );
			else
				yield return StartCoroutine( m_soundCtrl.SetupCpkBind( m_gameData.m_personal.mm_groupID, m_gameData ) );


			// define.xml読込とバージョン取得
			yield return StartCoroutine( m_musicDataConverter.ConvertConfig( this, notePrefix ) );
			// The version is stored statically because SetupBySoundSetting and the part-offset
			// check below both read it.
			RhythmGameData.m_version = m_musicDataConverter.m_version;


			m_soundCtrl.SetupBySoundSetting(soundPrefix, notePrefix, RhythmGameData.m_version, m_gameData);


			// 譜面データ変換
			yield return StartCoroutine( m_musicDataConverter.Convert( this, notePrefix, isDebugMode, m_gameData.m_personal.mm_segment, m_calibrationMode == 1 ) );
			

			// チップ情報からメッセージを作る
			CreateMessageScript( m_musicDataConverter.m_massageData, notePrefix );



			// From here the converter's output is copied into the game data: MC times, the two
			// part borders with their intervals, and the MC chip total. m_mcChipNum restarts at 0.
			m_chipDataList = m_musicDataConverter.m_chipDataList;

			m_gameData.m_mcStartTime = m_musicDataConverter.m_mcStartTime;
			m_gameData.m_mcEndTime = m_musicDataConverter.m_mcEndTime;
			m_gameData.m_mcVoiceTime = m_musicDataConverter.m_mcVoiceTime;
			m_gameData.m_partBorder[ 0 ] = m_musicDataConverter.m_partBorder[ 0 ];
			m_gameData.m_partBorder[ 1 ] = m_musicDataConverter.m_partBorder[ 1 ];

			m_gameData.m_partBorderInterval[ 0 ] = m_musicDataConverter.m_partBorderInterval[ 0 ];
			m_gameData.m_partBorderInterval[ 1 ] = m_musicDataConverter.m_partBorderInterval[ 1 ];

			m_gameData.m_mcChipNum = 0;
			m_gameData.m_mcMaxChipNum = m_musicDataConverter.m_maxMcChipNum;


			// 再生開始位置をパートに合わせてずらす
			long delayTime = 0;

			// バージョン付きの譜面のみパート開始位置を使う
			if( RhythmGameData.m_version > 0.0f ) {

				// Only charts with a version above 0 use part starts. Example: PART_B with
				// m_partBorder[0] = 60000 and m_partBorderInterval[0] = 2000 gives delayTime
				// 58000. Other segments keep 0.
				MusicalData.Segment currentSegment = m_gameData.m_personal.mm_segment;
				if( currentSegment == MusicalData.Segment.PART_B ) {
					// B開始 - 間隔 を足す
					delayTime += m_gameData.m_partBorder[ 0 ] - m_gameData.m_partBorderInterval[ 0 ];
				}
				else if( currentSegment == MusicalData.Segment.PART_C ) {
					// C開始 - 間隔 を足す
					delayTime += m_gameData.m_partBorder[ 1 ] - m_gameData.m_partBorderInterval[ 1 ];
				}
			}


			// テストモードなら開始時間分ずらす
			if( isDebugMode ) {
				// startTime is multiplied by 1000 to match hit times, so a test start of 30 adds
				// 30000 to the delay.
				delayTime += Singleton<RhythmTestData>.GetInstance().startTime * 1000L;
			}


			// テストデータなら、乗っ取ってしまう
			if( isDebugMode ) {
				// In debug mode the test damage list replaces the player's own.
				m_gameData.m_personal.mm_damageList = Singleton<RhythmTestData>.GetInstance().damageList;
			}



			// The combined part and debug delay is handed to the sound controller as the BGM start
			// position.
			m_soundCtrl.SetStartBgmTime( delayTime );


			// テスト演出中
			if( isDebugMode ) {
				// When the test start lies past the MC start, m_mcStartTime is zeroed so the MC
				// section is not waited for.
				if( Singleton<RhythmTestData>.GetInstance().startTime * 1000L > m_gameData.m_mcStartTime ) {
					m_gameData.m_mcStartTime = 0;
				}
			}

			// ソロパートを飛ばす
			if( isDebugMode && Singleton<RhythmTestData>.GetInstance().noSolo ) {
				m_gameData.m_mcStartTime = 0;									// ソロなし!
			}

			// 乱数を固定
			if( isDebugMode && Singleton<RhythmTestData>.GetInstance().randomSeed != 0 ) {
				// A zero seed means the seed is left alone. CustomizeRandomEx must run after the
				// seed is set.
				UnityEngine.Random.seed = Singleton<RhythmTestData>.GetInstance().randomSeed;

				// 乱数修正なら回避値の再設定が必要
				CustomizeRandomEx();
			}


			// テストか最初から再生 時刻より前のデータは削除する
			int preCount = m_chipDataList.Count;
			// Chips whose hit time is before the test start are dropped. Example: 500 chips with
			// 40 before the start leave m_maxChipNum 460 and m_debugOffset 40. Outside this case
			// the offset is 0.
			if (isDebugMode && Singleton<RhythmTestData>.GetInstance().startTime != 0)
			{
				m_chipDataList.RemoveAll(s => Singleton<RhythmTestData>.GetInstance().startTime * 1000L > s.m_hitTime);
			}

			m_gameData.m_maxChipNum = m_chipDataList.Count;						// num
			m_debugOffset = preCount - m_gameData.m_maxChipNum;					// offset

			// Writes the final chip count to the log.
			Dorbetor.Log.w(m_chipDataList.Count);

		}


		// カードテクスチャの読み込みを行う
		IEnumerator loadCardTexture() {

			// カテゴリテクスチャを読み込み
		    for (var i = 0; i < RhythmGameData.PanelNum; ++i)
		    {
				// Texture requests are only queued here. Tutorial and calibration use
				// TutorialFileName per panel, and other runs use the cut-in of the card at that
				// rhythm index. The IsLoading wait below makes them all available.
				if( m_gameData.m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION || m_calibrationMode != RhythmGameData.CalibrationMode.OFF ) {
					m_textureLoderWrapper.RequestLoad( TutorialFileName[ i ] );
				} else {
					m_textureLoderWrapper.RequestLoad( m_gameData.GetCardDataByRhythmIndex( i ).fileCutinByShowType );
				}
			}

			// フレンドのカードにもテクスチャ
			if( m_gameData.m_friendData != null ) {
				// The friend's leader cut-in is requested only when friend data exists.
				m_textureLoderWrapper.RequestLoad( m_gameData.m_friendData.leaderCardData.fileCutin );
			}

			// キャラクターの場合はMCの名前を読み込む
			string charaNameTextureName = string.Empty;
			// The leader's characterId must be in characterList, or Find yields null and the
			// property access throws. The name is kept for the lookup further down.
			if( m_gameData.m_leaderCard.hasExtraMcEffect ) {

				charaNameTextureName = UserStatus.GetInstance().characterList.Find( item => item.characterId == m_gameData.m_leaderCard.characterId ).fileRhythmNameIcon;

				m_textureLoderWrapper.RequestLoad( charaNameTextureName );
			}


			// 背景テクスチャ初期化
			m_textureLoderWrapper.RequestLoad( MakeBgName( m_gameData, true, string.Empty ) );
			// The two MakeBgName variants and the tension bonus card are requested here, and they
			// are fetched later with the same arguments.
			m_textureLoderWrapper.RequestLoad( MakeBgName( m_gameData, false, string.Empty) );
			m_textureLoderWrapper.RequestLoad( "card_c_tensionbonus" );

			// 全てのカテゴリテクスチャがロードできるまで待機
			while (m_textureLoderWrapper.IsLoading)
				yield return null;

			// カテゴリパネル初期化
			m_panelCtrlList.Clear();
		    // The list is cleared first so panels are not added twice. Panels are the children
		    // "PEx0" to "PEx{PanelNum-1}". If "Panels" is missing, the list stays empty.
		    GameObject panels = GameObject.Find("Panels");
		    if (panels != null)
		    {
		        for (var i = 0; i < RhythmGameData.PanelNum; ++i)
		        {
		            GameObject go = panels.transform.FindChild("PEx" + i).gameObject;
		            RhythmPanelController rpc = go.GetComponent<RhythmPanelController>();


					Texture setTex = null;
					// loveLevel stays 0 in tutorial or calibration runs, or when the card's
					// character is not found.
					int loveLevel = 0;

					// チュートリアルか調整なら固定
					if( m_gameData.m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION || m_calibrationMode != RhythmGameData.CalibrationMode.OFF ) {
						setTex = m_textureLoderWrapper.GetTexture( TutorialFileName[i] );
					} else {
						CardData card = m_gameData.GetCardDataByRhythmIndex(i);
						CharacterData chara = UserStatus.GetInstance().GetCharaData( card.characterId );
						setTex = m_textureLoderWrapper.GetTexture( card.fileCutinByShowType );
						loveLevel = chara != null ? chara.lovelyLvNum : 0;
					}

					// autoPlay comes from the test data whether or not debug mode is on.
					rpc.Setup(ConfigData.GetInstance(), setTex, loveLevel, OptionMenuData.GetInstance().typeRhythmQuality );
					rpc.m_autoFlag = Singleton<RhythmTestData>.GetInstance().autoPlay;

		            m_panelCtrlList.Add(rpc);
		        }
		    }

			// 背景スプライト設定
			Transform bgs = GameObject.Find("BGs").transform;
			// The false variant fills "bg/bg" from a 1024x425 region at 100 pixels per unit, and
			// the true variant fills "bg_mc" from 1024x585. Each region must fit inside its
			// texture, or Sprite.Create fails.
			Texture2D tex = (Texture2D)m_textureLoderWrapper.GetTexture( MakeBgName( m_gameData, false, string.Empty ) );
			bgs.FindChild("bg/bg").GetComponent<SpriteRenderer>().sprite = Sprite.Create(tex, new Rect(0, 0, 1024, 425), new Vector2(0.5f, 0.5f), 100, 1);

			tex = (Texture2D)m_textureLoderWrapper.GetTexture( MakeBgName( m_gameData, true, string.Empty ) );
			bgs.FindChild("bg_mc").GetComponent<SpriteRenderer>().sprite = Sprite.Create(tex, new Rect(0, 0, 1024, 585), new Vector2(0.5f, 0.5f), 88.5813141f, 1);


			// The leader cut-in, MC name, cover colours and tension sprite are set up only in
			// rhythm mode.
			if( !SelRhythmMusicalController.isTapGame ) {
				
				CardData _leaderCardData = m_gameData.GetCardDataByLeader();

				// チュートリアル中なら飛ばす
				if( _leaderCardData != null ) {

					// 差し替えのを読み込む!
					tex = (Texture2D)m_textureLoderWrapper.GetTexture( m_gameData.GetCardDataByLeader().fileCutinByShowType );

					// With isSpecialMcEffect the Chara sprite is cleared, but the solo effect
					// dummy still gets the leader cut-in.
					bgs.FindChild("Chara/Chara/Spr").GetComponent<SpriteRenderer>().sprite = m_gameData.isSpecialMcEffect ? null : Sprite.Create(tex, new Rect(0, 0, 566, 800), new Vector2(0.5f, 0.5f), 100 );

					// ここでセット
					m_pt.soloEffect.transform.FindChild("chara_01/chara_dummy").GetComponent<SpriteRenderer>().sprite = Sprite.Create(tex, new Rect(0, 0, 566, 800), new Vector2(0.5f, 0.5f), 100 );
				}

				// 差し替えを取る
				if( m_gameData.m_leaderCard.hasExtraMcEffect ) {

					// Reuses the MC name texture requested earlier under the same name.
					tex = (Texture2D) m_textureLoderWrapper.GetTexture( charaNameTextureName );

					m_pt.soloEffect.transform.FindChild("text_01").GetComponent< SpriteRenderer >().sprite = Sprite.Create( tex, new Rect(0, 0, 597, 86), new Vector2(0.5f, 0.5f), 100, 1 );

					// 色差し替え
					CharacterDataProfileTable.CharacterDataMainProfile _prof = CharacterDataProfileTable.GetInstance().GetMainProfile( ( CharacterData.ID ) m_gameData.m_leaderCard.characterId );

					// Tints the eight children "cover0" to "cover7" with the character's musical
					// base colour.
					for (int i = 0; i < 8; ++i)
						m_pt.soloEffect.transform.FindChild("cover" + i).GetComponent< SpriteRenderer >().color = _prof.musical_base_color;
				}

				// テンションボーナス
				tex = (Texture2D) m_textureLoderWrapper.GetTexture( "card_c_tensionbonus" );
				m_tensionSkillSprite = Sprite.Create(tex, new Rect(0, 0, 566, 800), new Vector2(0.5f, 0.5f), 100 );
			}

			if( SelRhythmMusicalController.isTapGame ) {
				// Tap mode sets up the idol model instead, and only rhythm mode gets the start
				// effect.
				TapGameController.SetIdolModel( m_gameData );
			}


			if( !SelRhythmMusicalController.isTapGame ) {
				SetupStartEffect();
			}
		}
	


		#region タイミング調整

		// タイミング調整中
		bool UpdateCalibration() {
		    // Each call runs one step and returns false. Steps 0 to 3 set up and show the menu,
		    // 200 to 211 run measurement and checking, 300 to 303 leave, and 400, 500 and 600
		    // confirm an interruption. Steps with no work, such as 3, 401 and 206, wait for a
		    // callback to change the step.
		    switch (m_stepByCalib)
		    {
		        case 0:
					#region セットアップ
					SetupLine(false);

					m_guiCtrl.transform.FindChild("GameGui").gameObject.SetActive(false);
					m_guiCtrl.transform.FindChild("CalibrationGui").gameObject.SetActive(true);

					foreach(RhythmPanelController panel in m_panelCtrlList) {
						panel.gameObject.SetActive(true);
					}

					// The snapshot lets later steps rebuild fresh chip objects from the loaded
					// chart after each play.
					musicDataTemporary = new List<RhythmChipData>( m_chipDataList );
					m_calibResult = OptionMenuData.GetInstance().numRhythmTimingOffset;

					// Maps an offset of -50 to 50 onto 0 to 1, so 20 gives 0.7;
					// OnValueChangeCalibNum does the reverse.
					m_calibScrollBar.value = m_calibResult / 100.0f + 0.5f;

					m_calibTapAnime = m_dialogCtrl.transform.FindChild("TextureImage0/TapAnime").GetComponent< Animation >();

					m_stepByCalib = 1;
					#endregion
					break;
				case 1:		// トランジション待機
					m_fadeAnime.Play("RhythmFadeHide");
					m_stepByCalib = 2;
					break;
				case 2:
					#region 調整メニュー
					// The button order gives menu callback indexes 0 (auto), 1 (tap test) and 2
					// (save); any other index goes to step 600.
					List< KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> > btn2 = new List< KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> >();
					m_dialogCtrl.transform.FindChild("ContainerCalibration").gameObject.SetActive(true);

					btn2.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "自動調整" ) );
					btn2.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "タップテスト" ) );
					btn2.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.POSITIVE, "設定を保存" ) );

					m_dialogCtrl.Open( "タイミング手動調整", "[000000]メモリを動かしてタイミングを微調整できるよ。\n調整が終わったら[FF0000]【タップテスト】[000000]で確認してね。\n\n\n\n\n\nよくわからない人はとりあえず[FF0000]【自動調整】[000000]へGO！", btn2, true, new SimpleDialogCtrl.Callback( this.OnClickButtonCalibMenu ), Color.white, new Vector2( 700.0f, 470.0f ) );

					m_stepByCalib = 3;
					#endregion
					break;
				case 3:
					break;
				case 400:	// 調整を終了するかどうか
				case 500:	// タップテストを終了するかどうか
				// All three interrupt steps stop the BGM, drop the UI camera to depth 4, reset
				// panel effects and move to 401, 501 or 601. They wait there for
				// OnClickButtonCalibEnd.
				case 600:
					#region タイミング調整ルートから中断しようとした場合
					List< KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> > btn3 = new List< KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> >();
					btn3.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル" ) );
					btn3.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ" ) );

					m_dialogCtrl.Open( "調整中断", "タイミング調整を中断して\nメニュー画面へ戻りますか？\n\n中断した場合、\n設定しているタイミングはリセットされます。", btn3, false, new SimpleDialogCtrl.Callback( this.OnClickButtonCalibEnd ), null, new Vector2( 670.0f, 400.0f ) );

					m_soundCtrl.StopBgm();

					m_guiCtrl.m_uiCamera.depth = 4;
					foreach(RhythmPanelController panel in m_panelCtrlList) {
						panel.ResetEffect();
					}


					m_stepByCalib++;
					#endregion
					break;
				case 401:
				case 501:
				case 601:
					break;
				case 402:
				case 502:
				case 602:
					// After Cancel the step returns to its source: 402 goes to auto measurement at
					// 200, 502 to the check menu at 205, and 602 to the menu at 2. The camera
					// depth goes back to 3.
					switch (m_stepByCalib)
					{
					case 402:
						m_stepByCalib = 200;
						break;
					case 502: // 微調整に戻してから調整再開
						m_stepByCalib = 205;
						break;
					case 602:
						m_stepByCalib = 2;
						break;
					}
					m_guiCtrl.m_uiCamera.depth = 3;
					break;
				case 200:
					#region 現在のタイミング調整でタップゲーム開始
					List< KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> > btn = new List< KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> >();
					btn.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.POSITIVE, "スタート！" ) );

					m_dialogCtrl.transform.FindChild("TextureImage0").gameObject.SetActive(true);
					m_dialogCtrl.Open( "タイミング調整", "音が鳴るのに合わせて好きなキャストをタップしよう。\n音は４回鳴ります。\n\n\n\n\n\n", btn, false, new SimpleDialogCtrl.Callback( this.OnClickButtonCalibStart ), null, new Vector2( 670.0f, 470.0f ) );

					// The music starts while the start dialog is shown. Resetting the previous
					// time to 0 makes the first window begin at zero, so a chip at exactly 0 never
					// triggers.
					m_oldTimeByCalibration = 0;
					m_soundCtrl.PlayBgm(false);
					m_stepByCalib = 201;
					#endregion
					break;
				case 201:
					#region タイミング調整　譜面をアニメーションさせながら再生
					long cTime = m_soundCtrl.getPlayTime();
					// The animation replays for each chip whose hit time falls in (previous time,
					// current time]. Example: previous 980 and current 1015 trigger a chip at
					// 1000.
					for (int i = 0; i < m_chipDataList.Count; ++i)
					{
						// 今回のフレームと次のフレームの間に処理タイミングが挟まっていたら反応
						if ( (m_chipDataList[i].m_hitTime > m_oldTimeByCalibration) && (m_chipDataList[i].m_hitTime <= cTime))
						{
							m_calibTapAnime.Stop();
							m_calibTapAnime.Play("RhythmCalibTap");
						}
					}
					m_oldTimeByCalibration = cTime;
					#endregion
					break;
				case 202:
				
					#region アニメーション停止とチップをコピー＋タップ有効化
					for (int i = 0; i < m_chipDataList.Count; ++i)
					{
						// Fresh chips are built from the snapshot, which relies on it having the
						// same count as m_chipDataList.
						m_chipDataList[i] = new RhythmChipData(
                            musicDataTemporary[i].m_panelIndex, musicDataTemporary[i].m_hitTime, musicDataTemporary[i].m_includeTime, musicDataTemporary[i].m_holdTime, 
                            musicDataTemporary[i].m_slideType, musicDataTemporary[i].m_breakType,
                            musicDataTemporary[i].m_isSync, musicDataTemporary[i].m_rowIndex, musicDataTemporary[i].m_isNextConnect, 
                            musicDataTemporary[i].m_isEndConnect, musicDataTemporary[i].m_isLastConnectHold,
							musicDataTemporary[i].m_segment
                            );
					}

					m_calibRetrunCollision.enabled = true;

					// エフェクトがダサいのでスキップ 
					m_tapEffectCtrl.m_calibrationFlag = true;

					// ライン演出を弄る
					string[] layers = new string[] { "BackLayer", "FrontLayer" };

					foreach(RhythmPanelController panel in m_panelCtrlList) {
						// Moves the back and front layers to Ignore Raycast, then puts each
						// panel's Chara back on the panel's own layer.
						int layer = LayerMask.NameToLayer("Ignore Raycast");

						for( int i = 0; i < layers.Length; ++i )
							RhythmPanelController.SetLayerByRecursive( panel.transform.FindChild( layers[i] ).gameObject, layer );
					}

					// 最前面に持ってくる
					foreach(RhythmPanelController panel in m_panelCtrlList) {
						int layer = panel.GetLayer();

						RhythmPanelController.SetLayerByRecursive( panel.transform.FindChild("BackLayer/Chara").gameObject, layer );

						panel.m_calibrationFlag = true;
					}

					// OnClickButtonCalibStart has already stopped the BGM, so step 2030 waits for
					// the stop before replaying it at 203.
					m_stepByCalib = 2030;

					#endregion
					break;
				case 2030:

					// 停止を待ってから再生する
					if( m_soundCtrl.isStop() ) {
						m_soundCtrl.PlayBgm(false);

						m_stepByCalib = 203;
					}

					break;
				case 203:
					#region タイミング調整　タップモード
					// UpdatePlaying judges taps against the chips until the music finishes; then
					// the return button collider is switched off.
					UpdatePlaying();

					if (m_soundCtrl.isFinish()) {
						m_calibRetrunCollision.enabled = false;
						m_stepByCalib = 204;
					}
					#endregion
					break;
				case 204:
					#region 結果を反映
					long adjustValue = 0;
					int count = 0;
					// Averages timeLag over chips that got a result. If none did, count is 0 and
					// the long division throws.
					for( int i = 0; i < m_chipDataList.Count; ++i ) {
						if( m_chipDataList[ i ].m_result != null ) {
							adjustValue += m_chipDataList[ i ].m_result.result.timeLag;
							++count;
						}
					}
					adjustValue /= count;

					// Clamps to ±500 and then divides by 10 with truncation toward zero, matching
					// the ±50 slider range. Example: lags 40, 60 and -10 average 30, giving 3.
					m_calibResult = Mathf.Clamp( ( int ) adjustValue, -500, 500 );
					m_calibResult /= 10;

					m_calibScrollBar.value = m_calibResult / 100.0f + 0.5f;
					m_calibNumLabel.text = m_calibResult.ToString();

					m_stepByCalib = 205;
					// Sub-step 2 marks the automatic path so step 208 goes on to the finish
					// dialog. The menu's tap test sets 1 and returns to the menu instead.
					m_stepByCalibSub = 2;
					#endregion
					break;
				case 205:
					#region タイミング確認用メニュー
					List< KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> > btn4 = new List< KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> >();
					btn4.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.POSITIVE, "スタート！" ) );

					// Steps 200 and 205 both use OnClickButtonCalibStart, which adds one, so 201
					// becomes 202 and 206 becomes 207.
					m_dialogCtrl.Open( "タイミング調整確認", "調整したタイミングが合っているのか\n実際に試しましょう。", btn4, false, new SimpleDialogCtrl.Callback( this.OnClickButtonCalibStart ), null, new Vector2( 670.0f, 250.0f ) );
					m_stepByCalib = 206;
					#endregion
					break;
				case 206:
					break;
				case 207:
					#region タイミング確認用再生
					// タイミング調整のチップを自動計算したものに変更する
					for( int i = 0; i < m_chipDataList.Count; ++i ) {
						m_chipDataList[ i ] = new RhythmChipData(
                            musicDataTemporary[i].m_panelIndex, 
							musicDataTemporary[i].m_hitTime + m_calibResult * 10L, 
							musicDataTemporary[i].m_includeTime, 
							musicDataTemporary[i].m_holdTime,
							musicDataTemporary[i].m_slideType, 
							musicDataTemporary[i].m_breakType,
                            musicDataTemporary[i].m_isSync, 
							musicDataTemporary[i].m_rowIndex, 
							musicDataTemporary[i].m_isNextConnect,
                            musicDataTemporary[i].m_isEndConnect, 
							musicDataTemporary[i].m_isLastConnectHold,
							musicDataTemporary[i].m_segment
                            );
					}
					m_soundCtrl.PlayBgm(false);
					m_calibRetrunCollision.enabled = true;

					// エフェクトをつける
					foreach(RhythmPanelController panel in m_panelCtrlList) {
						panel.ResetEffect();
					}
					// Restores the tap effects, panel layers and flags that step 202 changed.
					m_tapEffectCtrl.m_calibrationFlag = false;

					// ライン演出を戻す
					string[] layers2 = new string[] { "BackLayer", "FrontLayer" };

					foreach(RhythmPanelController panel in m_panelCtrlList) {
						int layer = panel.GetLayer();

						for( int i = 0; i < layers2.Length; ++i )
							RhythmPanelController.SetLayerByRecursive( panel.transform.FindChild( layers2[i] ).gameObject, layer );

						// フラグもさげる
						panel.m_calibrationFlag = false;
					}


					m_stepByCalib = 208;
					#endregion
					break;
				case 208:
					#region タイミング調整　タップモード
					UpdatePlaying();

					if (m_soundCtrl.isFinish()) {
						m_calibRetrunCollision.enabled = false;

						// 自動調整からの確認なら終了案内へ、それ以外はメニューへ戻る
						m_stepByCalib = m_stepByCalibSub == 2 ? 209 : 2;
					}
					#endregion
					break;
				case 209:
					#region タイミング調整終了
					List< KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> > btn5 = new List< KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> >();
					btn5.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ" ) );
					// There is no case for 210, so nothing happens there until
					// OnClickButtonCalibFinish returns to the menu.
					m_dialogCtrl.Open( "タイミング調整終了", "タップしてくれたタイミングから\n君にあうはずの数値を算出したよ。\n\n手動で数値を微調整することもできるから\n自分にあったタイミングを探してね。", btn5, false, new SimpleDialogCtrl.Callback( this.OnClickButtonCalibFinish ), null, new Vector2( 670.0f, 400.0f ) );
					m_stepByCalib = 210;
					#endregion
					break;
				case 211:
					// Only this step writes the offset to the options. Leaving through step 300
					// from the interrupt dialog keeps the stored value as it was.
					OptionMenuData.GetInstance().numRhythmTimingOffset = m_calibResult;
					OptionMenuData.GetInstance().SaveData();

					m_stepByCalib = 300;
					break;
				case 300:	// 危ないので少し待つ
					// Step 300 waits one call, 301 waits for the fade animation to stop, and 302
					// hands over to the menu. After that, 303 has no case.
					m_stepByCalib = 301;
					break;
				case 301:	// トランジション終了を待つ
					if (m_fadeAnime.isPlaying == false) {
						m_stepByCalib++;
					}
					break;
				case 302:
					m_step = RhythmController.STEP.GOTO_MENU;
					m_stepByCalib = 303;
					break;
		    }

		    return false;
		}

		/// <summary>
		/// Sets m_stepByCalib to toStep after the given number of seconds.
		/// </summary>
		private IEnumerator EffectWaitCalib(float wait, int toStep) {
			yield return new WaitForSeconds(wait);
			m_stepByCalib = toStep;
		}

		// 調整開始ボタンを押した
		private void OnClickButtonCalibStart(int idx) {
			// Hides both dialog images, stops the BGM and advances the step by one.
			m_dialogCtrl.transform.FindChild("TextureImage0").gameObject.SetActive(false);
			m_dialogCtrl.transform.FindChild("TextureImage1").gameObject.SetActive(false);

			m_soundCtrl.StopBgm();
			m_stepByCalib++;
		}

		// タイミング調整確認を終了
		private void OnClickButtonCalibFinish(int idx) {
			// Returns from the finish dialog to the calibration menu.
			m_stepByCalib = 2;
		}

		// メニューで
		private void OnClickButtonCalibMenu( int idx ) {
			// Indexes follow the button order built in step 2. Tap test starts at the check dialog
			// with sub-step 1.
			if( idx == 0 ) {
				// 調整
				m_stepByCalib = 200;
			} else if( idx == 1 ) {
				// タップテスト
				m_stepByCalib = 205; // 確認へ
				m_stepByCalibSub = 1;
			} else if( idx == 2 ) {
				// 保存して終了
				m_stepByCalib = 211;
			} else {
				// やめる
				m_stepByCalib = 600; // 戻る
			}

			m_dialogCtrl.transform.FindChild("ContainerCalibration").gameObject.SetActive(false);
		}

		private void OnClickButtonCalibEnd(int idx) {
			// Index 0 is Cancel, which moves x01 to x02 to resume; index 1 is OK, which leaves
			// without saving.
			if(idx == 0) {
				m_stepByCalib++;
			} else if(idx == 1) {
				m_stepByCalib = 300;	// 終了!
			}
		}


		public void OnClickButtonCalibReturn() {
			m_calibRetrunCollision.enabled = false;
			// Returning during auto measurement (203) asks at 400, which on Cancel restarts at
			// 200. Any other step asks at 500, which resumes at 205.
			m_stepByCalib = m_stepByCalib == 203 ? 400 : 500;
		}

		public void OnValueChangeCalibNum() {
			// スライドバー
			m_calibResult = Mathf.RoundToInt( ( UIProgressBar.current.value - 0.5f) * 100.0f );
			m_calibNumLabel.text = m_calibResult.ToString();
		}

		public void OnClickButtonCalibCursor() {
			// ぼたん
			m_calibResult += UIButtonCustom.current.name == "ButtonL" ? -1 : 1;
			m_calibResult = Mathf.Clamp(m_calibResult, -50, 50);
			m_calibNumLabel.text = m_calibResult.ToString();
			m_calibScrollBar.value = m_calibResult / 100.0f + 0.5f;
		}

		#endregion

	}

}
