/*
 * Plays the rhythm-game music track through one CriAtomExPlayer and handles the tap, break, solo
 * voice and skill voice sounds through child CriAtomSources. Set-up runs in a fixed order.
 * SetupCpkBind or SetupCpkBindPrefix is run as a coroutine until every CPK is bound and the solo
 * voice cue sheet name is set. SetupBySoundSetting then builds the player for the HCA file and
 * registers the cue sheets. PlayBgm prepares playback from m_startTime and reports readiness
 * through IsPrepareFinish. Pausing is a stop that records the position, and RestartBgm prepares
 * again from it. The playback handle is static, so GetPlaySample and all instances share it.
 */
namespace Rhythm{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;

	public class RhythmSoundController : MonoBehaviour
	{
		//------------------------------------------------------------------------
		// 変数

		private const int silentTime = 1000;

		/// <summary>
		/// Position handed to SetStartTime on the next prepare. SetStartBgmTime and RestartBgm set
		/// it, and StopBgm resets it to 0.
		/// </summary>
		public long m_startTime = 0;

		/// <summary>
		/// Pending tap sound as an index into RhythmPanelController.TapSeName; -1 means nothing is
		/// pending.
		/// </summary>
		private int m_tapSeIndex = -1;

		bool m_isAttachFade = false;

		private CriAtomExPlayer atom_player = null;
		/// <summary>
		/// Static, so it belongs to every instance and GetPlaySample can read it without one.
		/// OnDisable and DisposeSound set it back to null.
		/// </summary>
		private static CriAtomExPlayback? playbackObs;

		/// <summary>
		/// Set false by PlayBgm and StopBgm, and true once prepared playback resumes or FinishBgm
		/// runs. isFinish and isFinishNotes need it true, and isFinishFade needs it false.
		/// </summary>
		bool m_isPrepareFinish = false;
		/// <summary>
		/// False until the first PlaySound. After that, SetFadeAtPart leaves the fade-in time as
		/// SetFadeAtPose set it.
		/// </summary>
		bool m_isRestart = false;

		private CriAtomSource m_tapAtomSource = null;
		private CriAtomSource m_soloVoiceAtomSource = null;
        private CriAtomSource m_skillVoiceAtomSource = null;
		private RhythmController m_rhythmCtrl = null;

		/// <summary>
		/// Built as "SoloVoice" plus the solo voice ID during binding. It is used as the cue sheet
		/// name in SettingSound and removed in UnbindCpk.
		/// </summary>
		private string m_currentSoloVoiceCueName = string.Empty;

		/// <summary>
		/// Pending break sound flag, consumed by PlayBreakSE.
		/// </summary>
		private bool m_isBreak = false;

        /// <summary>
        /// Nonzero while paused, and getPlayTime returns it in place of the live time. A pause
        /// taken at position 0 leaves it at 0, so that state reads as not paused.
        /// </summary>
        private long m_pauseTime = 0;
        /// <summary>
        /// Tech印直接設定によるミュートの記録データ.
        /// トラックレ使用時に再生情報を確保したままミュート処理を反映する.
        /// ミュート処理の直接呼び出しで変更はせず、ボリューム計算時に状態を反映させる.
        /// </summary>
        private bool isMuteInternal = false;

        /// <summary>
        /// CPK entries bound by the last BindCpk or BindCpkPrefix, kept so UnbindCpk can release
        /// the same files. Null means nothing is bound.
        /// </summary>
        private List<MasterData.CpkVersion> m_currentCpkList;
	//--------------------------------------------------------------------------------
        public static bool GetPlaySample( out long _smp, out int _rate )
        {
            bool bRet = false;

            // With no playback both outputs are -1 and the result is false. Otherwise the player
            // supplies the count and rate.
            if( playbackObs != null && playbackObs.HasValue )
            {
                bRet = playbackObs.Value.GetNumPlayedSamples( out _smp, out _rate );
            }
            else
            {
                _smp = -1;
                _rate = -1;
            }
            return bRet;
        }


		public bool IsPrepareFinish
		{
			get
			{ return m_isPrepareFinish; }
		}

		public bool IsRestart
		{
			get
			{ return m_isRestart; }
			set
			{ m_isRestart = value; }
		}

		/**
		 * \brief タップ音リクエスト
		 */
		public void RequestTapSE(string name)
		{
			// An unknown name gives -1. That never exceeds the pending index, so it is ignored.
			int index = System.Array.IndexOf(RhythmPanelController.TapSeName, name);
			// Only the highest-index request since the last PlayTapSE survives. Requests for
			// indices 1, 3 and 2 leave 3, so one sound plays.
			if (m_tapSeIndex < index){
				m_tapSeIndex = index;
			}
		}

		/**
		 * \brief タップ音再生
		 */
		public void PlayTapSE()
		{
			if (m_tapSeIndex >= 0){
				string se_name = RhythmPanelController.TapSeName[m_tapSeIndex];

				// The cue sheet is looked up per sound, so sounds from different sheets can share
				// this one source.
				m_tapAtomSource.cueSheet = RhythmPanelController.SeCueSheetName(se_name);
				m_tapAtomSource.Play(se_name);
				// Cleared so each request plays at most once.
				m_tapSeIndex = -1;
			}
		}

		/*
		 * \brief ブレイク音リクエスト
		 */
		public void RequestBreakSE()
		{
			m_isBreak = true;
		}

		/**
		 * \brief ブレイク音再生
		 */
		public void PlayBreakSE()
		{
			OptionMenuData option_menu = Singleton<OptionMenuData>.GetInstance();
			// When the option entry is off the flag stays set, so the break sound still plays on a
			// later call once the option is on.
			if (m_isBreak && option_menu.swRhythmEffect[2]){
				m_tapAtomSource.cueSheet = "Common";
				m_tapAtomSource.Play("yt_103");
				m_isBreak = false;
			}
		}

		public CriAtomExPlayback? PlaySoloVoice()
		{
			// Play with no cue name uses the cueName chosen in SettingSound.
			var pb = m_soloVoiceAtomSource.Play();
			return pb;
		}

		IEnumerator PlaySound(bool isAttachFade)
		{

			AdxSoundManager _asm = AdxSoundManager.GetInstance();
			// The pose fade runs first, and SetFadeAtPart then overwrites the fade times for the
			// current part.
			SetFadeAtPose(isAttachFade);

			if (RhythmGameData.m_version > 0f) {
				SetFadeAtPart( m_rhythmCtrl.GetRhythmData().m_personal.mm_segment, IsRestart );
			}
			// Set after the part fade, so only the first play of a session gets the part fade-in.
			IsRestart = true;
			m_isAttachFade = isAttachFade;

			// MuteVolumeForce sets isMuteInternal, which forces volume 0 here while the playback
			// data is kept.
			atom_player.SetVolume( _asm.m_muteBGM || isMuteInternal ? 0 : _asm.m_volumeBGM );
			atom_player.SetStartTime( m_startTime );
			// Prepare leaves playback paused once it is ready. The loop yields each frame until
			// the status reaches Playing, and Resume then starts the sound.
			playbackObs = atom_player.Prepare();

			while (playbackObs.Value.GetStatus() != CriAtomExPlayback.Status.Playing) {
				yield return null;
			}

			Debug.Log("Prepare Finish");
			playbackObs.Value.Resume(CriAtomEx.ResumeMode.PreparedPlayback);
			m_isPrepareFinish = true;
            // Cleared so getPlayTime reads the live position again after a restart.
            m_pauseTime = 0;
		}

		public void SetFadeAtPart(MusicalData.Segment _segment, bool _isRestart = false)
		{
				// Interval [0] is where part B starts and [1] is where part C starts. With [0] =
				// 5000, part A fades out at 4000.
				int _startTimeB = (int) m_rhythmCtrl.GetRhythmData().m_partBorderInterval[0];
				int _startTimeC = (int) m_rhythmCtrl.GetRhythmData().m_partBorderInterval[1];
				switch ( _segment ){
					case MusicalData.Segment.PART_A:
						atom_player.SetFadeOutTime( _startTimeB - silentTime );
						break;
					case MusicalData.Segment.PART_B:
						// On a restart the fade-in from SetFadeAtPose is kept. The fade-out toward
						// part C is always set.
						if (_isRestart==false)
							atom_player.SetFadeInTime( _startTimeB - silentTime );
						atom_player.SetFadeOutTime( _startTimeC - silentTime ); 
						break;
					case MusicalData.Segment.PART_C:
						if (_isRestart==false)
							atom_player.SetFadeInTime( _startTimeC - silentTime ); 
						break;
					// The tap game uses the same fade-in as part C. Other segments keep the pose
					// fade times.
					case MusicalData.Segment.TAPGAME:
						if (_isRestart==false)
							atom_player.SetFadeInTime( _startTimeC - silentTime ); 
						break;
				}
		}

		public void SetFadeAtPose(bool _isAttachFade)
		{
			// With the fade attached the times are 500 out and silentTime in. Otherwise the short
			// 200 and 100 are used.
			if ( _isAttachFade==true ) {
				atom_player.SetFadeOutTime( 500 );
				atom_player.SetFadeInTime( silentTime );
			}
			else {

				// 早く消す。
				atom_player.SetFadeOutTime( 200 );
				atom_player.SetFadeInTime( 100 );

			}
		}

		public void PlayBgm(bool isAttachFade=false)
		{
			// Cleared before the coroutine starts, so anything polling IsPrepareFinish waits for
			// the new prepare.
			m_isPrepareFinish = false;
			StartCoroutine(PlaySound(isAttachFade));
		}

		public CriAtomExPlayback? PlaySkillVoice(int _charaId, int _voiceId)
		{
			// A character ID of 0 means no skill voice, and the caller gets null in place of a
			// playback.
			if (_charaId == 0){
				return null;
			}

			string cue_name = AdxSoundManager.GetVoiceCueName(_charaId, _voiceId, "skv_");
			return m_skillVoiceAtomSource.Play(cue_name);
		}

		public void FinishBgm()
		{
			// Stop is skipped when there is no playback or it has already been removed. The flag
			// is still set true so isFinish can report the end.
			if (!isStop()) {
				atom_player.Stop();
			}
			m_isPrepareFinish = true;
		}

		public void StopBgm()
		{
            // Does nothing while a prepare is still running, because m_isPrepareFinish is false
            // then.
            if (atom_player != null && m_isPrepareFinish){
                m_pauseTime = 0;
                m_startTime = 0;
                m_isPrepareFinish = false;
                atom_player.Stop();
            }
		}

		public void PauseBgm()
		{
			// The position is read before Stop, while the playback still reports it. RestartBgm
			// prepares again from this value.
			m_pauseTime = getPlayTime();
			atom_player.Stop();
		}

		public void RestartBgm()
		{
			m_startTime = m_pauseTime;
			PlayBgm();
		}

		public void SetStartBgmTime(long st)
		{
			m_startTime = st;
		}

		public bool isStop()
		{
			// True before any prepare, after disposal (null), or once the player has removed the
			// playback.
			return (playbackObs == null
					|| playbackObs.Value.GetStatus() == CriAtomExPlayback.Status.Removed);
		}

		public bool isFinish()
		{
			// Only a fully prepared, unpaused playback can finish. A removed playback counts as
			// finished even after an error, which is only logged.
			if (  playbackObs != null
				&&playbackObs.HasValue
				&&atom_player!=null
				&& m_isPrepareFinish
				&& m_pauseTime == 0 ){
				if (playbackObs.Value.GetStatus() == CriAtomExPlayback.Status.Removed ){
					if (atom_player.GetStatus() == CriAtomExPlayer.Status.Error)
					{
						Debug.LogError("RhythmSoundController.isFinish: ExPlayback is removed finished by ExPlayer status error ");
					}

					if (!string.IsNullOrEmpty(CriWareErrorHandler.lastErrorMessage))
					{
						Debug.LogError("RhythmSoundController.isFinish:"+CriWareErrorHandler.lastErrorMessage);
						// Cleared so each error message is logged once.
						CriWareErrorHandler.lastErrorMessage = null;
					}
					return true;
				}
			}
			return false;
		}

		public bool isFinishNotes(RhythmGameData _rhyhmData)
		{
            // Only for data with m_version above 0, and only parts A and B have a border. Every
            // other case returns false.
            if( RhythmGameData.m_version > 0f )
            {
                switch( _rhyhmData.m_personal.mm_segment ){
					case MusicalData.Segment.PART_A:
						return getPlayTime() >= _rhyhmData.m_partBorder[0]
							&& m_isPrepareFinish
							&& m_pauseTime == 0 ;
					case MusicalData.Segment.PART_B:
						return getPlayTime() >= _rhyhmData.m_partBorder[1]
							&& m_isPrepareFinish
							&& m_pauseTime == 0;

				}
			}
			return false;
		}

		public bool isFinishFade(RhythmGameData _rhyhmData)
		{
			if( RhythmGameData.m_version > 0f )
			{
				switch( _rhyhmData.m_personal.mm_segment ){
					case MusicalData.Segment.PART_A:
						// Part A ends at border[0] + interval[0] - silentTime. For example, 60000
						// + 5000 - 1000 = 64000. It also needs m_isPrepareFinish false, which
						// holds after StopBgm or during a new prepare.
						return getPlayTime() >= _rhyhmData.m_partBorder[0]
							+ _rhyhmData.m_partBorderInterval[0]
							- silentTime
							&& !m_isPrepareFinish
							&& m_pauseTime == 0;
					case MusicalData.Segment.PART_B:
						return getPlayTime() >= _rhyhmData.m_partBorder[1]
							+ _rhyhmData.m_partBorderInterval[1]
							- silentTime
							&& !m_isPrepareFinish
							&& m_pauseTime == 0;
				}
			}
			return false;
		}

        public long getPlayTime()
        {
            if (m_pauseTime != 0)return m_pauseTime;

            long m_time;

            if (playbackObs == null || playbackObs.HasValue == false) return 0;

            m_time = playbackObs.Value.GetTime();

            // A negative time is turned into long.MaxValue, so the border checks in isFinishNotes
            // and isFinishFade pass.
            if (m_time < 0 )
            {
                m_time = long.MaxValue;       

            }
            return m_time;
        }

		public void UpdateVolume()
		{
			// Clears the forced mute first, so MuteVolumeForce lasts only until the next
			// UpdateVolume. Update applies the new volume to the current playback.
			isMuteInternal = false;
			if( atom_player != null ){
				if ( playbackObs != null && playbackObs.HasValue ) {
					AdxSoundManager _asm = AdxSoundManager.GetInstance();
					atom_player.SetVolume ( _asm.m_muteBGM ? 0 : _asm.m_volumeBGM );
					atom_player.Update(playbackObs.Value);
				}
			}
		}

        /// <summary>
        /// Tech印を強制表示して再生するのために、ボリュームを0にしつつ情報を欠損なく表示させる.
        /// トラックレ使用時に再生情報を確保したままミュート処理を反映する.
        /// ミュート処理の直接呼び出しで変更はせず、ボリューム計算時に状態を反映させる.
        /// </summary>
        public void MuteVolumeForce()
        {
            // Only takes effect when PlaySound next sets the volume. Nothing in playback changes
            // here.
            isMuteInternal = true;
        }

		void Awake()
		{
			// Needs child objects named TapSE, SoloVoice and SpecialSkillVoice, and a scene object
			// named RhythmController.
			m_tapAtomSource = transform.FindChild("TapSE").GetComponent<CriAtomSource>();
			m_soloVoiceAtomSource = transform.FindChild("SoloVoice").GetComponent<CriAtomSource>();
            m_skillVoiceAtomSource = transform.FindChild("SpecialSkillVoice").GetComponent<CriAtomSource>();
			m_rhythmCtrl = GameObject.Find("RhythmController").GetComponent<RhythmController>();
            CriWareErrorHandler.lastErrorMessage = null;
		}

		void Start()
		{
		}

        /**
         * \brief 音声File名生成
         */
        public static void MakeSoundFileName(string soundPrefix_, string notePrefix_, float version, ref string cpkName, ref string hcaName, ref string msgScript )
        {
            cpkName = UserStatus.GetSoundCpkNameBySoundPrefix(soundPrefix_);
            string adjustSuffix = soundPrefix_;
            if( version != 0f )
            {
                // For a nonzero version the last character of the prefix becomes "1".
                adjustSuffix = adjustSuffix.Substring(0, adjustSuffix.Length - 1) + "1";
            }
            // Keeps the first 6 characters, puts "0" at index 6 and copies the character at index
            // 7, so the prefix needs at least 8 characters. For example, "m_100101" gives
            // "hca/m_100101_hca.hca".
            hcaName = "hca/" + adjustSuffix.Substring(0, "m_1001".Length) + "0" + adjustSuffix.Substring("m_10010".Length,1) + "_hca.hca";
            MakeMsgScriptFileName(notePrefix_, ref msgScript);
        }

        public static void MakeMsgScriptFileName( string prefix, ref string msgScript )
        {
            // Takes the four characters after "m_", so "m_1001..." gives "1001_massage". The
            // prefix needs at least 6 characters.
            msgScript = prefix.Substring("m_".Length, "1001".Length)+"_massage";
        }



        public bool IsSetup()
        {
            return atom_player != null;
        }



        public IEnumerator SetupCpkBind( int groupId_, RhythmGameData rgd )
        {
            // The old player is disposed before rebinding. A new one exists only after
            // SetupBySoundSetting.
            if (atom_player != null)
            {
                atom_player.Dispose();
                atom_player = null;
            }
            yield return StartCoroutine(BindCpk(groupId_, rgd));
        }

        public IEnumerator SetupCpkBindPrefix(string prefix_, RhythmGameData rgd)
        {
            if (atom_player != null)
            {
                atom_player.Dispose();
                atom_player = null;
            }
            yield return StartCoroutine(BindCpkPrefix(prefix_, rgd));
        }
        
        public void SetupBySoundSetting( string soundPrefix_, string notePrefix_, float cpkFormatVersion, RhythmGameData rgd )
        {
            if (atom_player != null)
            {
                atom_player.Dispose();
                atom_player = null;
            }

            string cpkName = string.Empty;
            string hcaName = string.Empty;
            string msgScript = string.Empty;

            // Only hcaName is used from the generated names.
            MakeSoundFileName( soundPrefix_, notePrefix_, cpkFormatVersion, ref cpkName, ref hcaName, ref msgScript );
            SettingSound(hcaName, rgd);
        }


        
		void OnDisable()
		{
            // Unlike DisposeSound, this leaves the CPKs and cue sheets bound.
            playbackObs = null;
            if (atom_player != null)
            {
                atom_player.Dispose();
                atom_player = null;
            }
        }

        public void DisposeSound()
        {
            playbackObs = null;
            if (atom_player != null)
            {
                atom_player.Dispose();
                atom_player = null;
            }
            UnbindCpk();
        }

        IEnumerator BindCpk(int _groupId, RhythmGameData _rgd)
        {
            // Releases the earlier binding first, so only one set of CPKs is bound by this
            // controller at a time.
            UnbindCpk();

            int now = Singleton<UserStatus>.GetInstance().playerBasic.now();

            // BGMのファイルバインド
            m_currentCpkList = UserStatus.GetMusicalCpkVersionListByGroupID( _groupId, now );

            // ソロのファイルバインド
            m_currentSoloVoiceCueName = "SoloVoice" + _rgd.GetSoloVoideID();
            // The solo voice archives are added to the same list, so they are bound and released
            // together with the music.
            m_currentCpkList.AddRange( Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast( m_currentSoloVoiceCueName, now ));

            foreach(MasterData.CpkVersion cpk in m_currentCpkList)
            {              
                AdxFileManager.GetInstance().BindCpkFile(cpk.cpk_file_name, cpk.priority);
            }

            // Polled each frame. The player's file and the cue sheets read through this binder, so
            // setup must wait for this loop.
            while (!AdxFileManager.GetInstance().IsBindCpkFileAll())
            {
                yield return null;
            }

            Debug.Log("bind complete");
        }

        IEnumerator BindCpkPrefix(string prefix_, RhythmGameData _rgd)
        {
            UnbindCpk();

            int now = Singleton<UserStatus>.GetInstance().playerBasic.now();

            string soundCpkName = UserStatus.GetSoundCpkNameBySoundPrefix(prefix_);
            // Gathers the sound archives, then the note archives, then the solo voice archives for
            // the prefix, all at the player's current time.
            m_currentCpkList = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast( soundCpkName, now );

            string noteCpkName = UserStatus.GetNoteCpkNameByNotePrefix(prefix_);
            List<MasterData.CpkVersion> noteList = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast( noteCpkName, now );
             m_currentCpkList.AddRange( noteList );

            // ソロのファイルバインド
            m_currentSoloVoiceCueName = "SoloVoice" + _rgd.GetSoloVoideID();
            m_currentCpkList.AddRange( Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast( m_currentSoloVoiceCueName, now ));

            foreach (MasterData.CpkVersion cpk in m_currentCpkList)
            {
                AdxFileManager.GetInstance().BindCpkFile(cpk.cpk_file_name, cpk.priority);
            }

            while (!AdxFileManager.GetInstance().IsBindCpkFileAll())
            {
                yield return null;
            }

            Debug.Log("bind complete");
        }

        /// <summary>
        /// Serves both as the CPK prefix to look up and as the skill voice cue sheet name.
        /// </summary>
        private static readonly string SkillVoicePrefix = "SkillVoice";

        private void SettingSound(string hcaName, RhythmGameData rgd )
        {
            atom_player = new CriAtomExPlayer(256, 4);
            atom_player.SetSoundRendererType(CriAtomEx.SoundRendererType.Native);
            // The HCA file is read from the CPKs bound earlier, so binding must complete first.
            atom_player.SetFile(AdxFileManager.GetInstance().GetBinder(), hcaName);
            atom_player.SetFormat(CriAtomEx.Format.HCA);
            
            // The fader is attached so the SetFadeInTime and SetFadeOutTime calls take effect.
            atom_player.AttachFader();

            //tutorial or calibration
            if (rgd.m_tutorialMode != RhythmGameData.TutorialMode.EXPLANATION && rgd.m_calibrationMode == RhythmGameData.CalibrationMode.OFF)
            {
                CriAtom.AddCueSheet(m_currentSoloVoiceCueName, m_currentSoloVoiceCueName + ".acb", m_currentSoloVoiceCueName + ".awb", AdxFileManager.GetInstance().GetBinder());
                m_soloVoiceAtomSource.cueSheet = m_currentSoloVoiceCueName;

                // An awakened leader showing its origin form uses the origin card's character for
                // the solo voice.
                if( rgd.m_leaderCard.isAlreadyAwake && rgd.m_leaderCard.isOriginSeleted() ) {
                    MasterData.CardMst origin = Singleton<MasterStatus>.GetInstance().GetCardMst( rgd.m_leaderMasterData.awaking_original_id );
                    m_soloVoiceAtomSource.cueName = AdxSoundManager.GetVoiceCueName( origin.character_mst_id, rgd.GetSoloVoideID(), "sv_" );
                } else {
                    m_soloVoiceAtomSource.cueName = AdxSoundManager.GetVoiceCueName( rgd.m_leaderCard.characterId, rgd.GetSoloVoideID(), "sv_");
                }

                //character's skill voice
                int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
                // The skill voice sheet is added only when master data lists CPKs with that prefix
                // right now.
                if (Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast( SkillVoicePrefix, now).Count > 0)
                {
                    CriAtom.AddCueSheet(SkillVoicePrefix, SkillVoicePrefix + ".acb", SkillVoicePrefix + ".awb", AdxFileManager.GetInstance().GetBinder());
                    m_skillVoiceAtomSource.cueSheet = SkillVoicePrefix;
                }
            }

            Debug.Log("SettingSound complete");
        }

        private void UnbindCpk()
        {
            // A second call does nothing, because the list becomes null after the first.
            if (m_currentCpkList != null && AdxFileManager.GetInstance(false) != null)
            {
                foreach( MasterData.CpkVersion cpk in m_currentCpkList)
                {
                    AdxFileManager.GetInstance().UnblindCpk(cpk.cpk_file_name);
                }
                m_currentCpkList = null;

                // Both cue sheets are removed together with their archives.
                CriAtom.RemoveCueSheet(SkillVoicePrefix);
                CriAtom.RemoveCueSheet(m_currentSoloVoiceCueName);
            }
        }
    }
}
