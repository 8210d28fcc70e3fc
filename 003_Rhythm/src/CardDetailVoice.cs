/*
 * Lists the voices of the card being shown, a solo voice and a skill voice, as frames, and plays
 * the one that is clicked. Awake finds or creates three frames under VoiceList, and Start finds
 * the CardDetailVoicePlayer two levels up. Setup(cardMstId) checks that the card has voice, scans
 * every musical group for this card's MC entry to get the solo voice id and the group names, and
 * derives the skill voice id. It shows each voice only when its files are listed as available, and
 * UpdateFrame fills each frame and binds its button to OnClickSoloVoice. When no voice ends up
 * counted, Setup drops the card data so clicks do nothing, and shows the NothingFrame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardDetailVoice : MonoBehaviour {

	/// <summary>
	/// Setup starts every slot as NoVoice, which binds no click handler. A slot turns PlayOK only
	/// through CheckVoiceTerm.
	/// </summary>
	private enum EnableType{
		NoVoice = 0,
		PlayOK,
		PlayNG,
	};

	/// <summary>
	/// The values index m_voiceEnable and m_voiceFrameGuiList. Setup never fills SoloSub, so its
	/// frame stays hidden after the reset.
	/// </summary>
	private enum VoiceType{
		SoloMain = 0,
		SoloSub,
		Skill,
		Max,
	};

	/// <summary>
	/// Caches a frame's widgets by fixed child paths. Each frame must contain TitleLabel, Button,
	/// Button/ButtonImage/LockImage, MusicalName/ScrollLabel and MusicalSprite.
	/// </summary>
	private class VoiceFrameGui {
		public GameObject m_root;
		public UILabel m_TitleLabel;
		public UIButtonCustom m_Button;
		public GameObject m_LockImageObj;
		public UILabel m_MusicalNameLabel;
		public UISprite m_MusicalSprite;
		
		public VoiceFrameGui(Transform tr) {
			m_root = tr.gameObject;
			m_TitleLabel = tr.FindChild("TitleLabel").GetComponent<UILabel>();
			m_Button = tr.FindChild("Button").GetComponent<UIButtonCustom>();
			m_LockImageObj = tr.FindChild("Button/ButtonImage/LockImage").gameObject;
			m_MusicalNameLabel = tr.FindChild("MusicalName/ScrollLabel").GetComponent<UILabel>();
			m_MusicalSprite = tr.FindChild("MusicalSprite").GetComponent<UISprite>();
		}
	}

	private EnableType[] m_voiceEnable = null;

	// ---------------------- inspector設定項目 ---------------------------
	public GameObject voiceFramePrefab;
	private CardDetailVoicePlayer m_voicePlayer;
	private SimpleDialogCtrl m_cmnDialog;

	private static readonly int MaxVoiceNum = 3;
	private List<VoiceFrameGui> m_voiceFrameGuiList;

	// ==================== end instector ==============================

	
	// 持たせる
	//--------------given from upper layer------------------
	
	private MasterData.CardMst m_cardMst;
	private CardData m_cardPictorialData;
	private int m_soloVoiceID;
	private int m_skillVoiceID;
	private bool m_enableExSkillVoice;
	/// <summary>
	/// Holds the musical groups that have an MC entry for this card. UpdateFrame reads it to build
	/// the solo voice's song list, and Setup clears it at the start of each call.
	/// </summary>
	List<MasterData.PerformMusicalGroup> m_musicalGroupList = new List<MasterData.PerformMusicalGroup>();
	//ボイスアクティブ状態のカウンタ
	private int voiceNum = 0;

	// voiceframe
	Transform[] voiceFrames		= new Transform[MaxVoiceNum];	
	private Transform m_voiceListObj = null;
	private GameObject m_nothingFrameGui;
	//--------------inside variables-----------
	private int m_currentTabIndex;
	

	void Awake()
	{
		m_nothingFrameGui = transform.FindChild ("NothingFrame").gameObject;
		m_cmnDialog = GameObject.Find ("DialogPanelSimple").transform.FindChild ("Dialog").GetComponent<SimpleDialogCtrl> ();
		m_voiceListObj = transform.transform.FindChild ("VoiceList");
		m_voiceFrameGuiList = new List<VoiceFrameGui> ();
		for (int i = 0; i < MaxVoiceNum; i++) {
			// Reuses an existing VoiceFrame{i} child, or instantiates the prefab under the same
			// name.
			Transform tr = m_voiceListObj.FindChild ("VoiceFrame" + i.ToString ());
			if (tr != null) {
				voiceFrames[i] = tr;
			}else{
				
				voiceFrames [i] = ((GameObject)Object.Instantiate(voiceFramePrefab)).transform;
				voiceFrames [i].gameObject.name = "VoiceFrame" + i.ToString ();
			}
			voiceFrames [i].parent = m_voiceListObj;
			m_voiceFrameGuiList.Add (new VoiceFrameGui(voiceFrames [i]));
		}
	}

	void Start () {
		// Start runs after Awake, so a Setup call made before Start sees m_voicePlayer as null.
		// That is why Setup checks it.
		m_voicePlayer = transform.parent.parent.FindChild ("VoicePlayer").GetComponent<CardDetailVoicePlayer>();
	}

	private bool isCardEnable{
		get{ return m_cardMst != null && m_cardPictorialData != null; }
	}
	
	public void Setup(int cardMstId)
	{
		// Makes the player look up or recreate the shared CpkSceneBindManager before any voice is
		// played for this card.
		if (m_voicePlayer != null) {
			m_voicePlayer.CreateCpkSceneBindManager ();
		}
		// active初期化
		for (int i = 0; i < MaxVoiceNum; i++) {
			m_voiceFrameGuiList [i].m_root.SetActive (false);
		}
		voiceNum = 0;
		m_cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(cardMstId);
		m_cardPictorialData = Singleton<UserStatus>.GetInstance().GetCardPictorial(cardMstId);
		m_musicalGroupList.Clear ();
		// Sized by VoiceType.Max, so there is one slot for each of SoloMain, SoloSub and Skill.
		m_voiceEnable = new EnableType[(int)VoiceType.Max];

		// そもそもvoiceがあるカードか否か
		if (isCardEnable && m_cardPictorialData.hasVoice) {
			// ソロボイス
			Hashtable list = Singleton<MasterStatus>.GetInstance ().GetPerformMusicalGroupList ();
			// Visits every musical group in Hashtable order, which is not defined. When several
			// groups match, m_soloVoiceID keeps the last id seen. Each match that has files also
			// adds 1 to voiceNum and refreshes the SoloMain frame again.
			foreach(DictionaryEntry dict in list){
				MasterData.PerformMusicalGroup musicalMstGroup = (MasterData.PerformMusicalGroup)dict.Value;
				MasterData.PerformPubliclyMcCard perfomancePubliclyMcCardTableData = Singleton<MasterStatus>.GetInstance ().GetPerformPubliclyMcCardMst (cardMstId, musicalMstGroup.sound_cpk);
				if (perfomancePubliclyMcCardTableData != null) {
					m_voiceEnable[(int)VoiceType.SoloMain] = CheckVoiceTerm();
					m_musicalGroupList.Add (musicalMstGroup);

					m_soloVoiceID = perfomancePubliclyMcCardTableData.mc_voice_id;
					int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
					// Looks up file versions whose names start with "SoloVoice" plus the voice id,
					// for the current player time. An empty list hides the frame, but the group is
					// still added to m_musicalGroupList.
					List<MasterData.CpkVersion> listSoloVersion = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast(CardDetailVoicePlayer.SoloVoicePrefix + m_soloVoiceID.ToString(), now);
					if( listSoloVersion.Count > 0 ){
						//ボイスアクティブ状態のカウンタを1増やす
						voiceNum += 1;
						UpdateFrame((int)VoiceType.SoloMain);
					}else {
						m_voiceFrameGuiList[(int)VoiceType.SoloMain].m_root.gameObject.SetActive(false);
					}
				}
			}

			// スキルボイス =========--
			if (m_cardPictorialData.isSkillEnable) {
				m_voiceEnable[(int)VoiceType.Skill] = CheckVoiceTerm();
				// A non-zero exSkillVoiceID selects the special skill voice. Otherwise the id is
				// derived from the first skill's effect type, which assumes skill[0] exists.
				if (m_cardPictorialData.exSkillVoiceID != 0) {
					m_enableExSkillVoice = true;
					m_skillVoiceID = m_cardPictorialData.exSkillVoiceID;
				} else {
					m_enableExSkillVoice = false;
					m_skillVoiceID = Rhythm.RhythmSkillController.EffectType2VoiceId(m_cardPictorialData.skill[0].type);
				}
				if (m_enableExSkillVoice) {
					int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
					// The special voice checks for any version under the common "SkillVoice"
					// prefix, not one tied to this id.
					List<MasterData.CpkVersion> listSkillVersion = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast(CardDetailVoicePlayer.SkillVoicePrefix, now);
					if(m_skillVoiceID != 0 && listSkillVersion.Count > 0){
						//ボイスアクティブ状態のカウンタを1増やす
						voiceNum += 1;
						UpdateFrame((int)VoiceType.Skill);
					}
				} else if (m_skillVoiceID != 0) {
					//ボイスアクティブ状態のカウンタを1増やす
					voiceNum += 1;
					UpdateFrame((int)VoiceType.Skill);
				} else {
					m_voiceFrameGuiList[(int)VoiceType.Skill].m_root.gameObject.SetActive(false);
				}
			}
			// end =================--
		}

		// Clearing the card data makes isCardEnable false, so OnClickSoloVoice ignores every click
		// until the next Setup.
		if (voiceNum == 0) {
			m_cardMst = null;
			m_cardPictorialData = null;
			m_nothingFrameGui.SetActive (true);
		}
		m_voiceListObj.GetSafeComponent<UIGrid> ().Reposition();
	}
	
	/// <summary>
	/// SoloMain and SoloSub both play the same solo voice id. A skill click checks isSkillEnable
	/// again before passing the special flag on to the player.
	/// </summary>
	public void OnClickSoloVoice( int index ){
		if (isCardEnable) {
			switch (index) {
			case (int)VoiceType.SoloMain:
				//ボイスを再生
				m_voicePlayer.PlaySoloVoice (m_soloVoiceID, m_cardMst.character_mst_id);
				break;
			case (int)VoiceType.SoloSub:
				//ボイスを再生
				m_voicePlayer.PlaySoloVoice (m_soloVoiceID, m_cardMst.character_mst_id);
				break;
			case (int)VoiceType.Skill:
				if (m_cardPictorialData.isSkillEnable) {
					m_voicePlayer.PlaySkillVoice (m_skillVoiceID, m_cardMst.character_mst_id, m_enableExSkillVoice);
				}
				break;
			default:break;
			}
		}
	}

	/// <summary>
	/// It returns PlayOK for every call, so Setup's frames get the play handler rather than the
	/// lock dialog.
	/// </summary>
	private EnableType CheckVoiceTerm(){
		return EnableType.PlayOK;
	}
	
	private void UpdateFrame(int index){
		VoiceFrameGui voiceFrameGui = m_voiceFrameGuiList [index];
		// The frame contents are filled only for a card with voice. The button below is rebound
		// either way.
		if (isCardEnable && m_cardPictorialData.hasVoice) {
			voiceFrameGui.m_root.SetActive(true);
			//ボイスがアクティブならno voice は非表示
			m_nothingFrameGui.SetActive(false);
			// Title
			switch ((VoiceType)index) {
			case VoiceType.SoloMain:
				voiceFrameGui.m_TitleLabel.text = "ソロボイス①";

				voiceFrameGui.m_MusicalNameLabel.text = string.Empty;

				// Keeps the names of the groups whose musical master is found, and removes
				// duplicates.
				HashSet<string> musicalNameHash = new HashSet<string>();
				for( int i = 0; i < m_musicalGroupList.Count; i++ ){
					MasterData.PerformMst perfromMusicalMst = UserStatus.GetMusicalMstByGroupID(m_musicalGroupList[i].group_mst_id);
					if(perfromMusicalMst != null){
						musicalNameHash.Add(m_musicalGroupList[i].name);
					}
				}
				string musicalName = string.Empty;
				foreach(string musicalNameString in musicalNameHash) {
					if(!musicalName.Equals(string.Empty)){
						musicalName += "，";
					}
					// The label text was emptied just above, so this builds a list joined by
					// full-width commas. For example, groups A and B give "A，B", in whatever order
					// the HashSet yields them.
					musicalName = voiceFrameGui.m_MusicalNameLabel.text + musicalName + musicalNameString;
				}

				voiceFrameGui.m_MusicalNameLabel.GetComponent<ScrollLabel>().Setup(musicalName);
				break;
			case VoiceType.SoloSub:
				voiceFrameGui.m_TitleLabel.text = "ソロボイス②";

				// The wording depends on whether SoloMain is NoVoice, meaning no musical group
				// matched this card.
				string musicalNameSub = m_voiceEnable[(int)VoiceType.SoloMain] == EnableType.NoVoice ? "全ての楽曲" : "ソロボイス①以外の楽曲";
				voiceFrameGui.m_MusicalNameLabel.GetComponent<ScrollLabel>().Setup(musicalNameSub);
				break;
			case VoiceType.Skill:
				voiceFrameGui.m_TitleLabel.text = m_enableExSkillVoice ? "特別スキルボイス" : "スキルボイス";
				string skillName = m_cardPictorialData.skill[0].name;
				voiceFrameGui.m_MusicalNameLabel.GetComponent<ScrollLabel>().Setup(skillName);
				// Switches the frame's sprite to the atlas entry "cast_txt_skill" and sizes it to
				// that sprite's native width and height.
				UISpriteData spriteData = voiceFrameGui.m_MusicalSprite.atlas.GetSprite("cast_txt_skill");
				voiceFrameGui.m_MusicalSprite.spriteName = spriteData.name;
				voiceFrameGui.m_MusicalSprite.width = spriteData.width;
				voiceFrameGui.m_MusicalSprite.height = spriteData.height;
				// ボイスアクティブ状態のカウンタをチェック
				if (voiceNum <= 1) {
					voiceFrameGui.m_root.SetActive(123456 != m_cardPictorialData.exSkillVoiceID);
					m_nothingFrameGui.SetActive(123456 == m_cardPictorialData.exSkillVoiceID);
				}else {
					voiceFrameGui.m_root.gameObject.SetActive(123456 != m_cardPictorialData.exSkillVoiceID);
				}
				break;
			}

		}

		// Button
		voiceFrameGui.m_Button.onClick.Clear();
		if(m_voiceEnable [index] == EnableType.PlayOK){
			voiceFrameGui.m_LockImageObj.SetActive(false);
			EventDelegate.Add(voiceFrameGui.m_Button.onClick, ()=>{this.OnClickSoloVoice((int)index);});
		}else if(m_voiceEnable [index] == EnableType.PlayNG){
			voiceFrameGui.m_LockImageObj.SetActive(true);
			EventDelegate.Add(voiceFrameGui.m_Button.onClick, this.ShowTermDialog);
		}
	}
	
	/// <summary>
	/// The lock dialog, bound only to PlayNG slots, lists the unlock condition with one OK button
	/// and a fixed size of 680 by 300.
	/// </summary>
	private void ShowTermDialog()
	{
		AdxSoundManager.GetInstance(true).PlayAdx (AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> lstButton = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> ();
		
		lstButton.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> (SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
		
		m_cmnDialog.Open ("開放条件", Utility.ColorDefaultTextStr + "キャストを覚醒する\n" 
		                  + Utility.ColorDefaultTextStr + "または\n"
		                  + Utility.ColorDefaultTextStr + "キャストのLvをMAXにする", lstButton, true, null, (Color32)Color.white, new Vector2(680f, 300f));
	}

	/// <summary>
	/// Shows or hides the whole voice list without touching the frames' own state.
	/// </summary>
	public void setVoiceListObjActive(bool flag) {
		m_voiceListObj.gameObject.SetActive (flag);
	}
}
