/*
 * Decides which solo and skill voices a card may play, and plays the solo voice with the BGM
 * turned down. Awake reads a default solo voice id from the current perform system data and keeps
 * 601 when none is found. Setup must run before playing: it finds or creates the shared
 * CpkSceneBindManager and fills a three-slot enable table in VoiceType order. When the card has no
 * voice, Setup clears the card references so every playback path does nothing. PlaySoloVoice
 * starts a coroutine that binds the voice's cue sheet, waits for the bind, plays the voice and
 * restores the volume after it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardDispExtraVoiceCtrl : MonoBehaviour
{
	private enum EnableType
	{
		NoVoice,
		PlayOK,
		PlayNG
	}

	private enum VoiceType
	{
		SoloMain,
		SoloSub,
		Skill,
		Max
	}

	/// <summary>
	/// Slots follow VoiceType order (SoloMain, SoloSub, Skill). A new array starts with every slot
	/// at NoVoice, the enum's zero value.
	/// </summary>
	private EnableType[] m_voiceEnable;

	public GameObject cpkSceneBindManagerPrefab;

	private CpkSceneBindManager m_cpkSceneBindManager;

	private CriAtomSource m_soloVoiceAtomSource;

	private MasterData.CardMst m_cardMst;

	private CardData m_cardPictorialData;

	private List<MasterData.PerformMusicalGroup> m_musicalGroupList = new List<MasterData.PerformMusicalGroup>();

	private int m_specialSoloVoiceID = 601;

	private int m_defaultSoloVoiceID = 601;

	/// <summary>
	/// Reuses any object already named CpkSceneBindManager so repeated Setup calls share one
	/// instance. The prefab is instantiated and named only when no such object exists.
	/// </summary>
	private void CreateCpkSceneBindManager()
	{
		GameObject gameObject = GameObject.Find("CpkSceneBindManager");
		if (gameObject == null)
		{
			gameObject = (GameObject)UnityEngine.Object.Instantiate(cpkSceneBindManagerPrefab);
			gameObject.transform.name = "CpkSceneBindManager";
		}
		m_cpkSceneBindManager = gameObject.GetComponent<CpkSceneBindManager>();
	}

	private void Awake()
	{
		int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
		int systemMstId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.PERFORM_SYSTEM);
		MasterData.PerformSystem performSystem = Singleton<MasterStatus>.GetInstance().GetPerformSystem(now, systemMstId);
		if (performSystem != null)
		{
			m_defaultSoloVoiceID = performSystem.default_mc_voice_id;
		}
	}

	/// <summary>
	/// Setup clears both references together when a card cannot speak, so this check gates every
	/// play path.
	/// </summary>
	private bool isCardEnable
	{
		get
		{
			return m_cardMst != null && m_cardPictorialData != null;
		}
	}

	public void Setup(int cardMstId)
	{
		CreateCpkSceneBindManager();
		m_soloVoiceAtomSource = GetComponent<CriAtomSource>();
		m_cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(cardMstId);
		m_cardPictorialData = Singleton<UserStatus>.GetInstance().GetCardPictorial(cardMstId);
		m_musicalGroupList.Clear();
		m_voiceEnable = new EnableType[3];
		if (isCardEnable && m_cardPictorialData.hasVoice)
		{
			Hashtable performMusicalGroupList = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroupList();
			foreach (DictionaryEntry item in performMusicalGroupList)
			{
				MasterData.PerformMusicalGroup performMusicalGroup = (MasterData.PerformMusicalGroup)item.Value;
				MasterData.PerformPubliclyMcCard performPubliclyMcCardMst = Singleton<MasterStatus>.GetInstance().GetPerformPubliclyMcCardMst(cardMstId, performMusicalGroup.sound_cpk);
				if (performPubliclyMcCardMst != null)
				{
					// A card listed for this group makes the special solo voice playable only once
					// the card is awake. When several groups match, the last one read from the
					// hashtable sets m_specialSoloVoiceID.
					m_voiceEnable[0] = ((!m_cardPictorialData.isAlreadyAwake) ? EnableType.PlayNG : EnableType.PlayOK);
					m_musicalGroupList.Add(performMusicalGroup);
					m_specialSoloVoiceID = performPubliclyMcCardMst.mc_voice_id;
				}
				else
				{
					// Any group without an entry for this card unlocks the default solo voice.
					m_voiceEnable[1] = EnableType.PlayOK;
				}
			}
			if (m_cardPictorialData.isSkillEnable)
			{
				m_voiceEnable[2] = (m_cardPictorialData.isTestPlaySkillVoiceMain ? EnableType.PlayOK : EnableType.PlayNG);
			}
		}
		else
		{
			m_cardMst = null;
			m_cardPictorialData = null;
		}
	}

	private IEnumerator PlaySkillVoice()
	{
		if (isCardEnable && m_cardPictorialData.isSkillEnable)
		{
			int voiceId = Rhythm.RhythmSkillController.EffectType2VoiceId(m_cardPictorialData.skill[0].type);
			float tmpVolume = PlayerPrefs.GetFloat("ADXSoundVolumeBGM", AdxSoundManager.DEFAULT_VOLUME);
			AdxSoundManager.GetInstance(true).m_volumeBGM = ((!(tmpVolume < 0.1f)) ? 0.1f : 0f);
			AdxSoundManager.GetInstance(true).UpdateVolume();
			CriAtomExPlayback? caep = AdxSoundManager.GetInstance(true).PlayVoice(m_cardMst.character_mst_id, voiceId, "sv_");
			if (caep.HasValue)
			{
				// Waits frame by frame until the playback reaches Removed, so the volume is
				// restored only after the voice stops.
				while (caep.Value.GetStatus() != CriAtomExPlayback.Status.Removed)
				{
					yield return null;
				}
			}
			AdxSoundManager.GetInstance(true).m_volumeBGM = tmpVolume;
			AdxSoundManager.GetInstance(true).UpdateVolume();
		}
	}

	public void PlaySoloVoice()
	{
		StartCoroutine(PlaySoloVoiceCore());
	}

	private IEnumerator PlaySoloVoiceCore()
	{
		if (isCardEnable)
		{
			int soloVoiceId = 0;
			// The special voice takes priority over the default one. A result of 0 means neither
			// slot is PlayOK, and nothing plays.
			if (m_voiceEnable[0] == EnableType.PlayOK)
			{
				soloVoiceId = m_specialSoloVoiceID;
			}
			else if (m_voiceEnable[1] == EnableType.PlayOK)
			{
				soloVoiceId = m_defaultSoloVoiceID;
			}
			if (soloVoiceId != 0)
			{
				// The cue sheet, .acb and .awb names all come from the id: 601 gives SoloVoice601,
				// SoloVoice601.acb and SoloVoice601.awb.
				string text = "SoloVoice" + soloVoiceId;
				m_cpkSceneBindManager.RequestBind(text);
				// AddCueSheet must wait until every requested cpk bind has finished.
				while (!m_cpkSceneBindManager.IsBindCpkFileAll())
				{
					yield return null;
				}
				CriAtom.AddCueSheet(text, text + ".acb", text + ".awb", AdxFileManager.GetInstance(true).GetBinder());
				m_soloVoiceAtomSource.cueSheet = text;
				m_soloVoiceAtomSource.cueName = AdxSoundManager.GetVoiceCueName(m_cardMst.character_mst_id, soloVoiceId, "sv_");
				float tmpVolume = PlayerPrefs.GetFloat("ADXSoundVolumeBGM", AdxSoundManager.DEFAULT_VOLUME);
				// Lowers the BGM based on the stored setting: a stored 0.5 becomes 0.1, while a
				// value under 0.1, such as 0.05, becomes 0. The stored value is put back after
				// playback.
				AdxSoundManager.GetInstance(true).m_volumeBGM = ((!(tmpVolume < 0.1f)) ? 0.1f : 0f);
				AdxSoundManager.GetInstance(true).UpdateVolume();
				CriAtomExPlayback? caep = m_soloVoiceAtomSource.Play();
				if (caep.HasValue)
				{
					while (caep.Value.GetStatus() != CriAtomExPlayback.Status.Removed)
					{
						yield return null;
					}
				}
				AdxSoundManager.GetInstance(true).m_volumeBGM = tmpVolume;
				AdxSoundManager.GetInstance(true).UpdateVolume();
			}
		}
		yield return null;
	}
}
