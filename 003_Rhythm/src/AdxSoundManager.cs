using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CRI ADX2 のサウンド管理。キューシートごとに CriAtomSource を一つ持ち、SE・BGM・ボイスを鳴らす。
/// 共通 SE と BGM は StreamingAssets から、ボイスなどはダウンロードした CPK（AdxFileManager のバインダ）から読む。
/// 音量とミュートは PlayerPrefs に保存する
/// </summary>
public class AdxSoundManager : MonoBehaviour
{
	/// <summary>
	/// The values index CueSheetName, m_source and m_playback, so a new type needs its name at the
	/// same position in CueSheetName.
	/// </summary>
	public enum CueSheetType
	{
		COMMON_SE = 0,
		VOICE,
		BGM,
		NOTE,
		COLLABO_VOICE,
	}

	public static readonly string[] CueSheetName = { "Common", "Voice", "BGM", "Note", "CollaboVoice" };

	public const float DEFAULT_VOLUME = 1.0f;

	// 同時再生の制限（同じシートで次の SE を鳴らすと前の SE を止める）
	public static bool limitConcurrentEnableDefault = false;
	/// <summary>
	/// Each instance copies the static default when it is created. Changing the static later leaves
	/// existing managers as they are.
	/// </summary>
	public bool limitConcurrentEnable = limitConcurrentEnableDefault;

	public float m_volumeBGM = DEFAULT_VOLUME;
	public float m_volumeSE = DEFAULT_VOLUME;
	public float m_volumeVoice = DEFAULT_VOLUME;
	public bool m_muteBGM = false;
	public bool m_muteSE = false;
	public bool m_muteVoice = false;

	public CriWareInitializer criWareInitializer;

	private CriAtomSource[] m_source;
	private Dictionary<CueSheetType, List<CriAtomExPlayback>> m_playback = new Dictionary<CueSheetType, List<CriAtomExPlayback>>();
	private string m_currentBgmName = string.Empty;
	private bool m_isReady = false;

	private static AdxSoundManager m_instance = null;

	/// <summary>
	/// A manager already in the scene is reused before a new one is built. With isCreate false this
	/// may return null.
	/// </summary>
	public static AdxSoundManager GetInstance(bool isCreate = true)
	{
		if (m_instance == null && isCreate)
		{
			m_instance = (AdxSoundManager)Object.FindObjectOfType(typeof(AdxSoundManager));
			if (m_instance == null)
			{
				GameObject go = new GameObject("AdxSoundManager");
				// This is added before the manager because the manager's Awake runs inside
				// AddComponent and must find the initializer with GetComponent.
				go.AddComponent<CriWareInitializer>();
				// レターボックスを塗るカメラ
				GameObject mask = new GameObject("MaskCamera");
				mask.AddComponent<Camera>();
				mask.AddComponent<LetterBoxMask>();
				// The camera is parented to the manager, so it survives scene loads and is
				// destroyed with it.
				mask.transform.parent = go.transform;
				m_instance = go.AddComponent<AdxSoundManager>();
			}
			DontDestroyOnLoad(m_instance.gameObject);
		}
		return m_instance;
	}

	/// <summary>
	/// This destroys the whole object, including the per-sheet sources and the mask camera. The
	/// next GetInstance builds a fresh one.
	/// </summary>
	public static void Finish()
	{
		if (m_instance == null) return;
		GameObject.Destroy(m_instance.gameObject);
		m_instance = null;
	}

	/// <summary>
	/// キューシートを読み終えたら true
	/// </summary>
	public bool IsReady
	{
		get { return m_isReady; }
	}

	public CriAtomSource CriAtomSourceBGM
	{
		get { return m_source == null ? null : m_source[(int)CueSheetType.BGM]; }
	}

	private void Awake()
	{
		// A second manager does not replace the first as the instance.
		if (m_instance == null) m_instance = this;
		criWareInitializer = GetComponent<CriWareInitializer>();
		// There is one source per cue sheet. UpdateVolume and the play methods index this array by
		// CueSheetType, so it must cover every value.
		m_source = new CriAtomSource[CueSheetName.Length];
		for (int i = 0; i < CueSheetName.Length; i++)
		{
			GameObject go = new GameObject("CriAtomSource" + CueSheetName[i]);
			go.transform.parent = transform;
			m_source[i] = go.AddComponent<CriAtomSource>();
			m_source[i].cueSheet = CueSheetName[i];
			m_playback[(CueSheetType)i] = new List<CriAtomExPlayback>();
		}
		// This only reads the stored values. They reach the sources in Start, after the cue sheets
		// are added.
		LoadVolume();
	}

	private void Start()
	{
		// Common SE has no awb, so the whole sheet is read from the acb.
		CriAtom.AddCueSheet(CueSheetName[(int)CueSheetType.COMMON_SE], CueSheetName[(int)CueSheetType.COMMON_SE] + ".acb", "", null);
		CriAtom.AddCueSheet(CueSheetName[(int)CueSheetType.BGM], CueSheetName[(int)CueSheetType.BGM] + ".acb", CueSheetName[(int)CueSheetType.BGM] + ".awb", null);
		UpdateVoiceData();
		UpdateVolume();
		// This is set last, so IsReady being true means every sheet has been added.
		m_isReady = true;
	}

	/// <summary>
	/// CPK から読むキューシートを読み直す（ダウンロード直後に呼ぶ）
	/// </summary>
	public void UpdateVoiceData()
	{
		CriFsBinder binder = AdxFileManager.GetInstance(true).GetBinder();
		foreach (CueSheetType type in new CueSheetType[] { CueSheetType.VOICE, CueSheetType.NOTE, CueSheetType.COLLABO_VOICE })
		{
			string name = CueSheetName[(int)type];
			// The sheet is removed first because the same name is added again. A sheet from an
			// earlier download is replaced, not kept.
			CriAtom.RemoveCueSheet(name);
			CriAtom.AddCueSheet(name, name + ".acb", name + ".awb", binder);
		}
	}

	public CriAtomExPlayback? PlayAdx(CueSheetType type, string cueName, bool isLoop = false)
	{
		List<CriAtomExPlayback> list = m_playback[type];
		// Finished playbacks are pruned on every call, so the list only holds sounds that may
		// still be heard.
		list.RemoveAll(pb => pb.status == CriAtomExPlayback.Status.Removed);
		// Only common SEs cut each other off. Sounds on the other sheets always overlap.
		if (limitConcurrentEnable && type == CueSheetType.COMMON_SE)
		{
			foreach (CriAtomExPlayback pb in list) pb.Stop();
			list.Clear();
		}
		CriAtomSource source = m_source[(int)type];
		// loop is a setting on the shared source, so it carries over until the next play on this
		// sheet sets it.
		source.loop = isLoop;
		CriAtomExPlayback playback = source.Play(cueName);
		list.Add(playback);
		return playback;
	}

	/// <summary>
	/// sw が true なら鳴らし、false ならそのキューを止める
	/// </summary>
	public CriAtomExPlayback? SwitchPlayAdx(CueSheetType type, string cueName, bool isLoop, bool sw)
	{
		if (sw)
		{
			return PlayAdx(type, cueName, isLoop);
		}
		// This stops the sheet's whole source, not only cueName.
		m_source[(int)type].Stop();
		m_playback[type].Clear();
		return null;
	}

	/// <summary>
	/// BGM を鳴らす（ループ）。isRestart が false なら、同じ曲が鳴っている間は何もしない
	/// </summary>
	public void PlayBgm(string name, bool isRestart)
	{
		// The source status is checked too, so a BGM that ended or was stopped elsewhere is
		// started again.
		if (!isRestart && name == m_currentBgmName && CriAtomSourceBGM.status == CriAtomSource.Status.Playing)
		{
			return;
		}
		// The old BGM is stopped first so two BGMs never overlap. Stop clears m_currentBgmName,
		// which is set again after playing.
		Stop(CueSheetType.BGM);
		PlayAdx(CueSheetType.BGM, name, true);
		m_currentBgmName = name;
	}

	public string GetCurrentBgmName()
	{
		return m_currentBgmName;
	}

	public CriAtomExPlayback? PlayVoice(int charaId, int voiceId, string prefix = "sv_")
	{
		return PlayAdx(CueSheetType.VOICE, GetVoiceCueName(charaId, voiceId, prefix), false);
	}

	public void Stop(CueSheetType type)
	{
		m_source[(int)type].Stop();
		m_playback[type].Clear();
		// Only BGM keeps a current name. Clearing it lets PlayBgm start the same name again.
		if (type == CueSheetType.BGM)
		{
			m_currentBgmName = string.Empty;
		}
	}

	/// <summary>
	/// 例: (1, 101, "sv_") は "sv_01101"
	/// </summary>
	public static string GetVoiceCueName(int charaId, int voiceId, string prefix)
	{
		// The formats are minimum widths and longer ids are not cut, e.g. (123, 4567, "sv_") gives
		// "sv_1234567".
		return prefix + charaId.ToString("00") + voiceId.ToString("000");
	}

	public static bool IsPlay(CriAtomExPlayback? playback)
	{
		// A null handle and a removed playback both count as not playing.
		return playback.HasValue && playback.Value.status != CriAtomExPlayback.Status.Removed;
	}

	public void UpdateVolume()
	{
		// Mute sets 0 but keeps the stored volume, so unmuting restores the level.
		m_source[(int)CueSheetType.BGM].volume = m_muteBGM ? 0 : m_volumeBGM;
		m_source[(int)CueSheetType.COMMON_SE].volume = m_muteSE ? 0 : m_volumeSE;
		// Note sounds follow the SE setting, and the collabo voice follows the voice setting.
		m_source[(int)CueSheetType.NOTE].volume = m_muteSE ? 0 : m_volumeSE;
		m_source[(int)CueSheetType.VOICE].volume = m_muteVoice ? 0 : m_volumeVoice;
		m_source[(int)CueSheetType.COLLABO_VOICE].volume = m_muteVoice ? 0 : m_volumeVoice;
	}

	public void SaveVolume()
	{
		// The keys must match those in LoadVolume. Mutes are stored as 1 or 0.
		PlayerPrefs.SetFloat("ADXSoundVolumeBGM", m_volumeBGM);
		PlayerPrefs.SetFloat("ADXSoundVolumeSE", m_volumeSE);
		PlayerPrefs.SetFloat("ADXSoundVolumeVoice", m_volumeVoice);
		PlayerPrefs.SetInt("ADXSoundMuteBGM", m_muteBGM ? 1 : 0);
		PlayerPrefs.SetInt("ADXSoundMuteSE", m_muteSE ? 1 : 0);
		PlayerPrefs.SetInt("ADXSoundMuteVoice", m_muteVoice ? 1 : 0);
		PlayerPrefs.Save();
	}

	private void LoadVolume()
	{
		// With nothing stored, each volume is DEFAULT_VOLUME and nothing is muted.
		m_volumeBGM = PlayerPrefs.GetFloat("ADXSoundVolumeBGM", DEFAULT_VOLUME);
		m_volumeSE = PlayerPrefs.GetFloat("ADXSoundVolumeSE", DEFAULT_VOLUME);
		m_volumeVoice = PlayerPrefs.GetFloat("ADXSoundVolumeVoice", DEFAULT_VOLUME);
		m_muteBGM = PlayerPrefs.GetInt("ADXSoundMuteBGM", 0) != 0;
		m_muteSE = PlayerPrefs.GetInt("ADXSoundMuteSE", 0) != 0;
		m_muteVoice = PlayerPrefs.GetInt("ADXSoundMuteVoice", 0) != 0;
	}

	public void SetVolumeByDefault()
	{
		m_volumeBGM = m_volumeSE = m_volumeVoice = DEFAULT_VOLUME;
		m_muteBGM = m_muteSE = m_muteVoice = false;
		UpdateVolume();
		// The defaults also overwrite the stored values.
		SaveVolume();
	}

	// オプション画面のスライダー・トグルから（EventDelegate で名前指定）
	public void SetVolumeUISliderBGM() { m_volumeBGM = UIProgressBar.current.value; UpdateVolume(); SaveVolume(); }
	/// <summary>
	/// UIProgressBar.current and UIToggle.current are only set while a control runs its callbacks,
	/// so these four setters work only when called from there.
	/// </summary>
	public void SetVolumeUISliderSE() { m_volumeSE = UIProgressBar.current.value; UpdateVolume(); SaveVolume(); }
	public void SetMuteUIToggleBGM() { m_muteBGM = UIToggle.current.value; UpdateVolume(); SaveVolume(); }
	public void SetMuteUIToggleSE() { m_muteSE = UIToggle.current.value; UpdateVolume(); SaveVolume(); }
}
