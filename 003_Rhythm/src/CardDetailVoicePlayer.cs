/*
 * Plays a card's solo or skill voice through the CriAtomSource on the same object, and lowers the
 * BGM while it plays. Before a solo voice or a special skill voice, it asks a shared
 * CpkSceneBindManager to bind the needed CPK and waits each frame until every bind is done, then
 * registers the cue sheet. Each voice runs as a coroutine that waits for the playback to be
 * removed and then restores the BGM volume saved in PlayerPrefs. OnDestroy restores that volume as
 * well, in case a coroutine ended before it could.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardDetailVoicePlayer : MonoBehaviour {

	/// <summary>
	/// Shared with CardDetailVoice's file version lookups. A solo cue sheet is named by this prefix
	/// plus the voice id, while all special skill voices use one sheet named by the skill prefix.
	/// </summary>
	public static readonly string SoloVoicePrefix = "SoloVoice";
	public static readonly string SkillVoicePrefix = "SkillVoice";

	public GameObject cpkSceneBindManagerPrefab;

	private CriAtomSource m_voiceAtomSource;
	private CpkSceneBindManager m_cpkSceneBindManager;

	private bool _isPlaying;

	/// <summary>
	/// The bind manager is resolved here, and again on every CardDetailVoice.Setup.
	/// </summary>
	void Awake () {
		m_voiceAtomSource = GetComponent<CriAtomSource>();
		CreateCpkSceneBindManager ();
	}

	/// <summary>
	/// A coroutine stopped by destruction never reaches its restore step, so the saved BGM volume
	/// is reapplied here, and only if it differs from the current one.
	/// </summary>
	void OnDestroy()
	{
		float tmpVolume = PlayerPrefs.GetFloat ("ADXSoundVolumeBGM", AdxSoundManager.DEFAULT_VOLUME);
		if (AdxSoundManager.GetInstance (true).m_volumeBGM != tmpVolume) {
			AdxSoundManager.GetInstance (true).m_volumeBGM = tmpVolume;
			AdxSoundManager.GetInstance (true).UpdateVolume();
		}
	}

	void Update () {
	}

	/// <summary>
	/// CPKシーンバインドマネージャのオブジェクトを生成します
	/// </summary>
	public void CreateCpkSceneBindManager()
	{
		// Finds the manager by object name so that all users share one. A newly created manager
		// gets the same name, so the next lookup finds it.
		GameObject cpkSceneBindManagerObj = GameObject.Find("CpkSceneBindManager");
		if (cpkSceneBindManagerObj == null)
		{
			cpkSceneBindManagerObj = (GameObject)GameObject.Instantiate(cpkSceneBindManagerPrefab);
			cpkSceneBindManagerObj.transform.name = "CpkSceneBindManager";
		}
		m_cpkSceneBindManager = cpkSceneBindManagerObj.GetComponent<CpkSceneBindManager>();
	}

	/// <summary>
	/// キャストのソロボイスを再生する（アセットバンドル対応）
	/// </summary>
	/// <param name="_voiceId">再生するキャストのボイスID</param>
	/// <param name="_character_mst_id">再生するキャストのMSTキャラクターID</param>
	public void PlaySoloVoice(int _voiceId, int _character_mst_id)
	{
		StartCoroutine( PlaySoloVoiceInternal(_voiceId, _character_mst_id) );
	}
	
	/// <summary>
	/// キャストのソロボイスを再生する（アセットバンドル対応）
	/// </summary>
	/// <param name="_voiceId">再生するキャストのボイスID</param>
	/// <param name="_character_mst_id">再生するキャストのMSTキャラクターID</param>
	private IEnumerator PlaySoloVoiceInternal(int _voiceId, int _character_mst_id)
	{

		//CueName
		string cueName = SoloVoicePrefix + _voiceId.ToString();

		// cpkをアセットバンドルからインストール
		m_cpkSceneBindManager.RequestBind(cueName);
		
		// 準備完了するまで待つ
		while(!m_cpkSceneBindManager.IsBindCpkFileAll())
		{
			// Polls once per frame with no time limit until every requested CPK is bound.
			yield return null;
		}
		
		//ボイスシートをセット
		CriAtom.AddCueSheet(cueName, cueName + ".acb", cueName + ".awb", AdxFileManager.GetInstance(true).GetBinder());
		
		m_voiceAtomSource.cueSheet = cueName;
		
		// The cue name is built from the character id, the voice id and the "sv_" prefix.
		m_voiceAtomSource.cueName = AdxSoundManager.GetVoiceCueName(_character_mst_id, _voiceId, "sv_");
		
		//ボイスが再生されている間はBGMのボリュームを下げる
		float tmpVolume = PlayerPrefs.GetFloat("ADXSoundVolumeBGM", AdxSoundManager.DEFAULT_VOLUME);
		// Lowers the BGM to 0.1, or to 0 when the saved volume is already below 0.1. For example,
		// a saved 0.8 drops to 0.1 and a saved 0.05 drops to 0. The saved PlayerPrefs value is
		// restored later, not the volume in use before.
		AdxSoundManager.GetInstance(true).m_volumeBGM = tmpVolume < 0.1f ? 0 : 0.1f;		
		AdxSoundManager.GetInstance(true).UpdateVolume();
		
		//ボイスを再生
		CriAtomExPlayback? playback = m_voiceAtomSource.Play();
		// When Play returns no playback, the wait is skipped, and the flag drops and the volume is
		// restored at once.
		_isPlaying = true;
		
		//ボイスの再生が終わるまで待機
		if(playback != null) {
			// Removed means the playback has ended, so the loop waits for the voice to finish.
			while( playback.Value.GetStatus() != CriAtomExPlayback.Status.Removed ) {
				yield return null;
			}
		}
		_isPlaying = false;
		
		//ボイスが再生されている間はBGMのボリュームを下げていたのを復元
		AdxSoundManager.GetInstance(true).m_volumeBGM = tmpVolume;
		AdxSoundManager.GetInstance(true).UpdateVolume();
	}

	// ----------------------- skill voice ----------------------

	public void PlaySkillVoice(int _voiceId, int _character_mst_id, bool isExSkillVoice = false )
	{ 
		StartCoroutine( PlaySkillVoiceInternal(_voiceId, _character_mst_id, isExSkillVoice) );
	}
	private IEnumerator PlaySkillVoiceInternal(int _voiceId, int _character_mst_id, bool isExSkillVoice){
		//ボイスが再生されている間はBGMのボリュームを下げる
		float tmpVolume = PlayerPrefs.GetFloat ("ADXSoundVolumeBGM", AdxSoundManager.DEFAULT_VOLUME);

		//ボイスを再生
		CriAtomExPlayback? playback = null;
		// A special skill voice is bound and played from the single SkillVoice sheet under a
		// "skv_" cue name. A normal skill voice is played through AdxSoundManager.PlayVoice with
		// the "sv_" prefix and no bind.
		if (isExSkillVoice) {
			//CueName
			string cueName = AdxSoundManager.GetVoiceCueName (_character_mst_id, _voiceId, "skv_");
			
			// cpkをアセットバンドルからインストール
			m_cpkSceneBindManager.RequestBind(cueName);
			
			// 準備完了するまで待つ
			while(!m_cpkSceneBindManager.IsBindCpkFileAll())
			{
				yield return null;
			}
			
			//ボイスシートをセット
			CriAtom.AddCueSheet(SkillVoicePrefix, SkillVoicePrefix + ".acb", SkillVoicePrefix + ".awb", AdxFileManager.GetInstance(true).GetBinder());
			
			m_voiceAtomSource.cueSheet = SkillVoicePrefix;

			m_voiceAtomSource.cueName = cueName;

			AdxSoundManager.GetInstance(true).m_volumeBGM = tmpVolume < 0.1f ? 0 : 0.1f;
			AdxSoundManager.GetInstance(true).UpdateVolume();
			playback = m_voiceAtomSource.Play ();

		} else {
			AdxSoundManager.GetInstance(true).m_volumeBGM = tmpVolume < 0.1f ? 0 : 0.1f;
			AdxSoundManager.GetInstance(true).UpdateVolume();
			//ボイスを再生
			playback = AdxSoundManager.GetInstance(true).PlayVoice(_character_mst_id, _voiceId, "sv_");
		}
		_isPlaying = true;

		//ボイスの再生が終わるまで待機
		if(playback != null) {
			while( playback.Value.GetStatus() != CriAtomExPlayback.Status.Removed ) {
				yield return null;
			}
		}
		_isPlaying = false;

		//ボイスが再生されている間はBGMのボリュームを下げていたのを復元
		AdxSoundManager.GetInstance(true).m_volumeBGM = tmpVolume;
		AdxSoundManager.GetInstance(true).UpdateVolume();
		yield break;
	}

	/// <summary>
	/// All coroutines share one flag, so when voices overlap, the first one to finish clears it
	/// while another may still be playing.
	/// </summary>
	public bool IsPlaying(){
		return _isPlaying;
	}
}
