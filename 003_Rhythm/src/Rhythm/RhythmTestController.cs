/*
 * Runs a debug screen that sets up and launches one rhythm-game chart. Awake caches widgets from
 * the child hierarchy, and Start fills them from the RhythmTestData and RhythmRamData singletons,
 * which edits then write back into. Start also begins a coroutine chain: it connects to a debug
 * server, logs in, requests card and cpk-version master records, binds the solo-voice and
 * common-stage archives and registers two cue sheets. Each popup change rebuilds the sound and
 * note file names and restarts checkConfigData, which fetches and binds the matching archives and
 * reads the chart config. The start button copies every setting into RhythmTestData and runs
 * loadMusicData, which binds again and loads the "Rhythm" scene; the info button runs the same
 * loader but shows timing info instead.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using static MasterData;
using static Rhythm.RhythmController;

namespace Rhythm
{
    public class RhythmTestController : MonoBehaviour
    {
        /// <summary>
        /// Filled only by loadMusicData on the info path (isGotoRhythm false) and read by
        /// OnClickFrameSet, so it stays null until an info load has finished.
        /// </summary>
        private CurrentInfo m_currentInfo = null;

        private UILabel m_labelFileName = null;
        private UIButton m_buttonPlay = null;
        /// <summary>
        /// Found as PanelPopup0 to PanelPopup2. Popup 0's item position plus one gives the rank
        /// digit, and popup 1's gives the segment digit. Popup 2's text is parsed as the number of
        /// note archives to bind.
        /// </summary>
        private UIPopupList[] m_popupFile = new UIPopupList[3];
        private UIScrollBar m_scrolOffsetTime = null;
        private UILabel m_labelOffsetTime = null;
        private UIScrollBar m_scrolStartTime = null;
        private UILabel m_labelStartTime = null;
        private UIScrollBar m_scrolRamdomSeed = null;
        private UILabel m_labelRamdomSeed = null;
        private UIToggle m_toggleNoDamage = null;
        private UIToggle m_toggleNoSkill = null;
        private UIToggle m_toggleAutoPlay = null;
        private UIToggle m_toggleNoSolo = null;
        private UIToggle m_toggleCloud = null;
        private UIToggle m_toggleLowQA = null;
        private UIToggle m_toggleNewMode = null;

        private UIInput m_inputMusicalSoundID = null;
        private UILabel m_labelMusicalSoundID = null;
        private UIInput m_inputMusicalNoteID = null;
        private UILabel m_labelMusicalNoteID = null;

        private UIInput m_inputCharaId = null;
        private UIInput m_inputSoloID = null;
        private UIInput m_inputSoloNum = null;
        private UIInput m_inputSkillID = null;
        private UIInput m_inputSkillNum = null;

        private UIInput m_inputPerformance = null;

        private SimpleDialogCtrl m_simpleDialogCtrl = null;
        private SimpleDialogCtrl m_simpleDialogCtrl2 = null;
        private SimpleDialogCtrl m_simpleDialogCtrl3 = null;

        private UIPopupList m_popupSkill = null;

        /// <summary>
        /// Holds the four editable combo threshold labels Combo1 to Combo4, in order;
        /// OnClickStartTest reads them and OnChangePresentText recolors their sprites.
        /// </summary>
        private List<UILabel> m_ComboLabelList = new List<UILabel>();

        private GameObject m_panelMask = null;

        /// <summary>
        /// Keeps the running checkConfigData so OnValueChangePopup can stop it before starting
        /// another, leaving at most one check alive to drive the play button.
        /// </summary>
        private Coroutine m_coroutineCheckConfigData = null;

        private bool editFlag = true;

        /// <summary>
        /// Scroll bars move between 0 and 1; these ratios scale that to stored values. The offset
        /// is centered so 0.5 means 0, giving -1000 to 1000, while start time spans 0 to 300 and
        /// the seed 0 to 1000.
        /// </summary>
        private float OffsetTimeValRatio = 2000.0f;
        private float StartTimeValRatio = 300.0f;
        private float RamdomSeedValRatio = 1000.0f;

        /// <summary>
        /// Kept as a field because loadMusicData reads its m_musicData and m_isLocal after its
        /// Convert coroutine finishes.
        /// </summary>
        RhythmController.MusicDataConverter m_musicDataConverter = new RhythmController.MusicDataConverter();

        /// <summary>
        /// Static so it can be set before this screen starts; RequestMaster passes it to
        /// Boot.DebugServerConnection.
        /// </summary>
        public static Boot.IPADDR ConnectIpAddr = Boot.IPADDR.Intra;

        /// <summary>
        /// Looks up every widget by its path under this transform. The character, voice and skill
        /// inputs are searched under the second dialog's transform and the performance input under
        /// the third's, so those dialogs are found first.
        /// </summary>
        void Awake()
        {
            for (int index = 0; index < m_popupFile.Length; index++)
            {
                m_popupFile[index] = transform.FindChild("PanelPopup" + index.ToString() + "/PopupMenu").GetComponent<UIPopupList>();
            }

            m_inputMusicalSoundID = transform.FindChild("MusicalSoundIdInfo").GetComponent<UIInput>();
            m_labelMusicalSoundID = transform.FindChild("MusicalSoundIdInfo/Label").GetComponent<UILabel>();

            m_inputMusicalNoteID = transform.FindChild("MusicalNoteIdInfo").GetComponent<UIInput>();
            m_labelMusicalNoteID = transform.FindChild("MusicalNoteIdInfo/Label").GetComponent<UILabel>();

            m_buttonPlay = transform.FindChild("ButtonPlay").GetComponent<UIButton>();
            m_labelFileName = transform.FindChild("ButtonPlay/LabelFileName").GetComponent<UILabel>();

            m_scrolOffsetTime = transform.FindChild("ScrollBarOffset").GetComponent<UIScrollBar>();
            m_labelOffsetTime = transform.FindChild("ScrollBarOffset/LabelNum").GetComponent<UILabel>();

            m_scrolStartTime = transform.FindChild("ScrollBarStartTime").GetComponent<UIScrollBar>();
            m_labelStartTime = transform.FindChild("ScrollBarStartTime/LabelNum").GetComponent<UILabel>();

            m_scrolRamdomSeed = transform.FindChild("ScrollBarRamdom").GetComponent<UIScrollBar>();
            m_labelRamdomSeed = transform.FindChild("ScrollBarRamdom/LabelNum").GetComponent<UILabel>();

            m_toggleNoDamage = transform.FindChild("ToggleNoDamage").GetComponent<UIToggle>();
            m_toggleNoSkill = transform.FindChild("ToggleNoSkill").GetComponent<UIToggle>();
            m_toggleAutoPlay = transform.FindChild("ToggleAutoPlay").GetComponent<UIToggle>();
            m_toggleNoSolo = transform.FindChild("ToggleSolo").GetComponent<UIToggle>();
            m_toggleCloud = transform.FindChild("ToggleCloud").GetComponent<UIToggle>();
            m_toggleLowQA = transform.FindChild("ToggleLowQA").GetComponent<UIToggle>();
            m_toggleNewMode = transform.FindChild("ToggleNewMode").GetComponent<UIToggle>();

            m_simpleDialogCtrl = transform.FindChild("DialogPanelSimple/Dialog").GetComponent<SimpleDialogCtrl>();

            m_simpleDialogCtrl2 = transform.FindChild("DialogPanelSimple2/Dialog").GetComponent<SimpleDialogCtrl>();
            m_inputCharaId = m_simpleDialogCtrl2.transform.FindChild("ContainerOption/InputCharaID").GetComponent<UIInput>();
            m_inputSoloID = m_simpleDialogCtrl2.transform.FindChild("ContainerOption/InputSoloID").GetComponent<UIInput>();
            m_inputSoloNum = m_simpleDialogCtrl2.transform.FindChild("ContainerOption/InputSoloNum").GetComponent<UIInput>();
            m_inputSkillID = m_simpleDialogCtrl2.transform.FindChild("ContainerOption/InputSkillID").GetComponent<UIInput>();
            m_inputSkillNum = m_simpleDialogCtrl2.transform.FindChild("ContainerOption/InputSkillNum").GetComponent<UIInput>();
            m_popupSkill = m_simpleDialogCtrl2.transform.FindChild("ContainerOption/PopupMenuSkill").GetComponent<UIPopupList>();

            m_simpleDialogCtrl3 = transform.FindChild("DialogPanelSimple3/Dialog").GetComponent<SimpleDialogCtrl>();
            m_inputPerformance = m_simpleDialogCtrl3.transform.FindChild("ContainerOption/InputPerformance").GetComponent<UIInput>();

            m_panelMask = transform.FindChild("PanelMask").gameObject;

            // Combo slots are numbered from 1 in the hierarchy, unlike the popups, which start at
            // 0.
            for (int number = 1; number <= 4; number++)
            {
                m_ComboLabelList.Add(transform.FindChild("ComboList/Combo" + number.ToString() + "/EditBase/Label").GetComponent<UILabel>());
            }
        }

        /// <summary>
        /// Runs after Awake, so every cached widget is available; it pushes stored settings into
        /// the widgets and then starts the server and master-data chain.
        /// </summary>
        void Start()
        {
            // Test mode is flagged on the shared data, and skillPlayCount is reset to -1 every
            // time this screen starts.
            Singleton<RhythmTestData>.GetInstance().isEnable = true;
            Singleton<RhythmTestData>.GetInstance().skillPlayCount = -1;

            m_coroutineCheckConfigData = null;

            // Inverts the mapping in OnValueChangeScroll. A saved offset of 200 gives 200/2000 +
            // 0.5 = 0.6, and 0.6 maps back to round(2000 × 0.1) = 200.
            m_scrolOffsetTime.value = Singleton<RhythmRamData>.GetInstance().saveOffset / OffsetTimeValRatio + 0.5f;
            m_scrolStartTime.value = Singleton<RhythmTestData>.GetInstance().startTime / StartTimeValRatio;
            m_scrolRamdomSeed.value = Singleton<RhythmTestData>.GetInstance().randomSeed / RamdomSeedValRatio;

            m_toggleNoDamage.value = Singleton<RhythmTestData>.GetInstance().noDead;
            m_toggleNoSkill.value = Singleton<RhythmTestData>.GetInstance().noSkill;
            m_toggleAutoPlay.value = Singleton<RhythmTestData>.GetInstance().autoPlay;
            //使うキャラ
            m_inputCharaId.value = Singleton<RhythmTestData>.GetInstance().mainCharaId.ToString();
            m_inputSoloID.value = Singleton<RhythmTestData>.GetInstance().soloVoiceId.ToString();
            m_inputSoloNum.value = Singleton<RhythmTestData>.GetInstance().soloVoiceNum.ToString();
            m_inputSkillID.value = Singleton<RhythmTestData>.GetInstance().skillVoiceId.ToString();
            m_inputSkillNum.value = Singleton<RhythmTestData>.GetInstance().skillVoiceCpkId.ToString();
            m_toggleNoSolo.value = Singleton<RhythmTestData>.GetInstance().noSolo;
            m_toggleCloud.value = Singleton<RhythmTestData>.GetInstance().cloudFlag;
            // Any quality other than HIGH shows the low-quality toggle checked; OnClickStartTest
            // writes back only LOW or HIGH.
            m_toggleLowQA.value = Singleton<RhythmTestData>.GetInstance().rhythmQuality != OptionMenuData.RhythmQuality.HIGH;
            m_inputPerformance.value = Singleton<RhythmTestData>.GetInstance().dummyTotalPerformance.ToString();
            // Selects the popup item at the same position the stored type has in
            // SkillEffectTypeTable, so the popup items and that table must stay in the same order.
            // OnClickStartTest uses the same index in reverse.
            m_popupSkill.value = m_popupSkill.items[RhythmTestData.SkillEffectTypeTable.IndexOf(Singleton<RhythmTestData>.GetInstance().skillEffectType)];

            // The literals only supply lengths, so this is Substring(2, 4): the four characters
            // after the "m_" prefix. A stored name of "m_123402" puts "1234" into the input.
            m_inputMusicalSoundID.value = Singleton<RhythmTestData>.GetInstance().playSoundName.Substring("m_".Length, "1010".Length);
            // Same slicing for the note file name: "m_567812.json" gives "5678".
            m_inputMusicalNoteID.value = Singleton<RhythmTestData>.GetInstance().playFileName.Substring("m_".Length, "1011".Length);

            // The saved selections are restored only when the first entry is non-empty, which is
            // after OnClickStartTest has stored them; otherwise the popups keep the values set in
            // the scene.
            if (Singleton<RhythmTestData>.GetInstance().popupVal[0] != string.Empty)
            {
                for (int index = 0; index < m_popupFile.Length; index++)
                {
                    m_popupFile[index].value = Singleton<RhythmTestData>.GetInstance().popupVal[index];
                }
            }

            // Builds file names from the restored widgets and starts the first archive check.
            // OnChangePresentText then greys out combo slots that hold zero or less.
            this.OnValueChangePopup();
            OnChangePresentText();

            StartCoroutine(RequestMaster());
        }

        /// <summary>
        /// The steps run in order: open the debug connection and wait for init, reboot, re-init
        /// with the Boot URLs, then wait for login. isNoHost is cleared only while the two master
        /// requests are issued and set again before polling GetIsRequesting. Cpk versions are
        /// cleaned before the CPK_FILE_VERSION request refills them. BindCpk starts only
        /// afterwards, because it reads that version list.
        /// </summary>
        IEnumerator RequestMaster()
        {
            Boot.DebugServerConnection(ConnectIpAddr);
            while (!Boot.isDoneInit())
            {
                yield return null;
            }
            Boot.Reboot();
            Boot.enableHost(true);
            Boot.Init(Boot.base_url, Boot.adx_url, Boot.assetbundle_url, false);

            while (!Boot.isDoneLogin())
            {
                yield return null;
            }

            MonoSingleton<RequestManager>.GetInstance().isNoHost = false;
            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);
            Singleton<MasterStatus>.GetInstance().CleanCpkFileVersion();
            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false);
            MonoSingleton<RequestManager>.GetInstance().isNoHost = true;

            while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(true))
            {
                yield return null;
            }

            StartCoroutine(BindCpk());
        }

        /// <summary>
        /// Flags every SoloVoice-prefixed archive to bind on stage, then refreshes the stage table
        /// and binds the common-stage list, checking once per end of frame until all are bound.
        /// </summary>
        IEnumerator BindCpk()
        {
            List<CpkVersion> soloVoiceList = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixName("SoloVoice");
            foreach (CpkVersion soloVoice in soloVoiceList)
            {
                soloVoice.bind_on_stage = true;
            }

            Singleton<UserStatus>.GetInstance().playerBasic = null;
            AdxFileManager.GetInstance(true).UpdateStageTable();
            AdxFileManager.GetInstance(true).BindCpkListMaster(AdxFileManager.STAGE.COMMON);

            while(!AdxFileManager.GetInstance(true).IsBindCpkFileAll())
            {
                yield return new WaitForEndOfFrame();
            }

            // The cue sheets are built on the binder, so they are added only after binding
            // completes. Removing first means a sheet already registered under the same name is
            // replaced rather than added twice.
            CriAtom.RemoveCueSheet("SystemVoice000");
            CriAtom.AddCueSheet("SystemVoice000", "SystemVoice000.acb", "SystemVoice000.awb", AdxFileManager.GetInstance(true).GetBinder());

            CriAtom.RemoveCueSheet("CollaboVoice");
            CriAtom.AddCueSheet("CollaboVoice", "CollaboVoice.acb", "CollaboVoice.awb", AdxFileManager.GetInstance(true).GetBinder());
        }

        /// <summary>
        /// Re-checks every frame whether a popup drop-down is open and switches the combo edit
        /// colliders to match.
        /// </summary>
        void Update()
        {
            checkPresentEdit();
        }

        /// <summary>
        /// UIProgressBar.current tells which bar fired. The matching branch scales and rounds the
        /// value, stores it in the singleton and shows it on the label. For example, a start-time
        /// bar at 0.5 stores round(300 × 0.5) = 150.
        /// </summary>
        public void OnValueChangeScroll()
        {
            if (UIProgressBar.current == m_scrolOffsetTime)
            {
                Singleton<RhythmRamData>.GetInstance().saveOffset = Mathf.RoundToInt(OffsetTimeValRatio * (m_scrolOffsetTime.value - 0.5f));
                m_labelOffsetTime.text = Singleton<RhythmRamData>.GetInstance().saveOffset.ToString();
            }
            else if (UIProgressBar.current == m_scrolStartTime)
            {
                Singleton<RhythmTestData>.GetInstance().startTime = Mathf.RoundToInt(StartTimeValRatio * m_scrolStartTime.value);
                m_labelStartTime.text = Singleton<RhythmTestData>.GetInstance().startTime.ToString();
            }
            else if (UIProgressBar.current == m_scrolRamdomSeed)
            {
                Singleton<RhythmTestData>.GetInstance().randomSeed = Mathf.RoundToInt(RamdomSeedValRatio * m_scrolRamdomSeed.value);
                m_labelRamdomSeed.text = Singleton<RhythmTestData>.GetInstance().randomSeed.ToString();
            }
        }

        /// <summary>
        /// The button is identified by its parent's name, which picks the bar, and by its own name.
        /// ButtonClear resets the bar, ButtonL adds one step of 1/ratio, and any other name
        /// subtracts one step. One step changes the stored value by 1, for example 1/2000 on the
        /// offset bar.
        /// </summary>
        public void OnClickScrollCursor()
        {
            if (UIButton.current.transform.parent.name == "ScrollBarOffset")
            {
                if (UIButton.current.transform.name == "ButtonClear")
                {
                    // Clearing the offset sets the bar to its center, 0.5, which stores 0; the
                    // other two bars clear to 0.
                    m_scrolOffsetTime.value = 0.5f;
                }
                else
                {
                    float dir = ((UIButton.current.transform.name == "ButtonL") ? 1 : -1);
                    dir *= (1.0f / OffsetTimeValRatio);
                    m_scrolOffsetTime.value += dir;
                }
            }
            else if (UIButton.current.transform.parent.name == "ScrollBarStartTime")
            {
                if (UIButton.current.transform.name == "ButtonClear")
                {
                    m_scrolStartTime.value = 0;
                }
                else
                {
                    float dir = ((UIButton.current.transform.name == "ButtonL") ? 1 : -1);
                    dir *= (1.0f / StartTimeValRatio);
                    m_scrolStartTime.value += dir;
                }
            }
            else if (UIButton.current.transform.parent.name == "ScrollBarRamdom")
            {
                if (UIButton.current.transform.name == "ButtonClear")
                {
                    m_scrolRamdomSeed.value = 0;
                }
                else if (UIButton.current.transform.name == "ButtonRamdom")
                {
                    // With int arguments Random.Range excludes the upper bound, so the seed is 1
                    // to 999, and dividing by 1000 turns it into a bar position.
                    m_scrolRamdomSeed.value = UnityEngine.Random.Range(1, 1000) / RamdomSeedValRatio;
                }
                else
                {
                    float dir = ((UIButton.current.transform.name == "ButtonL") ? 1 : -1);
                    dir *= (1.0f / RamdomSeedValRatio);
                    m_scrolRamdomSeed.value += dir;
                }
            }
        }

        /// <summary>
        /// While any PanelPopup child has a "Drop-down List" child, the combo EditBase colliders
        /// are disabled, so combo fields can't be clicked while a list is open. They are enabled
        /// again once no list is found.
        /// </summary>
        public void checkPresentEdit()
        {
            bool flag2 = true;
            for (int index = 0; index < 5; index++)
            {
                if (transform.Find("PanelPopup" + index.ToString() + "/Drop-down List") != null)
                {
                    flag2 = false;
                    break;
                }
            }
            for (int j = 0; j < m_ComboLabelList.Count; j++)
            {
                transform.FindChild("ComboList/Combo" + (j + 1).ToString() + "/EditBase").GetComponent<BoxCollider>().enabled = flag2;
            }
        }


        /// <summary>
        /// Parses the IDs shown on the input labels; int.Parse throws if a label is empty or not a
        /// number. The archive name is split on '_' and its third part is used as the ID, so the
        /// name must have at least three parts.
        /// </summary>
        public void OnValueChangePopup()
        {
            int soundCpkId = int.Parse(m_labelMusicalSoundID.text);
            int noteCpkId = int.Parse(m_labelMusicalNoteID.text);
            Singleton<RhythmTestData>.GetInstance().musicalGroupId = 1001;

            string soundCpkName = UserStatus.GetSoundCpkNameBySoundId(soundCpkId);
            string soundId = soundCpkName.Split('_')[2];
            // Sound name is "m_" + ID + "0" + segment digit. For ID "1234" with the second segment
            // item chosen, this gives "m_123402".
            Singleton<RhythmTestData>.GetInstance().playSoundName = "m_" + soundId + "0" + (m_popupFile[1].items.IndexOf(m_popupFile[1].value) + 1).ToString();

            string noteCpkName = UserStatus.GetNoteCpkNameByNoteId(noteCpkId);
            string noteId = noteCpkName.Split('_')[2];
            // Note file name is "m_" + ID + rank digit + segment digit + ".json". For ID "5678",
            // the first rank item and the second segment item, this gives "m_567812.json".
            Singleton<RhythmTestData>.GetInstance().playFileName = "m_";
            Singleton<RhythmTestData>.GetInstance().playFileName += noteId;
            Singleton<RhythmTestData>.GetInstance().playFileName += (m_popupFile[0].items.IndexOf(m_popupFile[0].value) + 1).ToString();
            Singleton<RhythmTestData>.GetInstance().playFileName += (m_popupFile[1].items.IndexOf(m_popupFile[1].value) + 1).ToString();
            Singleton<RhythmTestData>.GetInstance().playFileName += ".json";

            Singleton<RhythmTestData>.GetInstance().soundCpk = soundCpkName;
            Singleton<RhythmTestData>.GetInstance().noteCpk = noteCpkName;
            m_labelFileName.text = Singleton<RhythmTestData>.GetInstance().playFileName;
            // The label adds popup 2's item position plus one as the archive count line.
            m_labelFileName.text += "\n cpk × " + (m_popupFile[2].items.IndexOf(m_popupFile[2].value) + 1).ToString();

            // Stops an earlier check before starting a new one, so two checks don't both toggle
            // the play button.
            if (m_coroutineCheckConfigData != null)
            {
                StopCoroutine(m_coroutineCheckConfigData);
            }

            m_coroutineCheckConfigData = StartCoroutine(checkConfigData());
        }

        /// <summary>
        /// Only item positions 1 to 12 write to the character ID input; position 0 and anything
        /// higher leave it unchanged. Picking the fifth item (index 4) writes "4".
        /// </summary>
        public void OnValueChangePopupByMainChara()
        {
            int index = UIPopupList.current.items.IndexOf(UIPopupList.current.value);
            if (index > 0 && index <= 12)
            {
                m_inputCharaId.value = index.ToString();
            }
        }


        /// <summary>
        /// Calls OnValueChangePopup first, so the file names match the current popups; this also
        /// restarts the archive check. Each int.Parse below throws on empty or non-numeric input,
        /// which stops the method before the mask is shown or loading starts.
        /// </summary>
        public void OnClickStartTest()
        {
            OnValueChangePopup();

            Singleton<RhythmTestData>.GetInstance().noDead = m_toggleNoDamage.value;
            Singleton<RhythmTestData>.GetInstance().noSkill = m_toggleNoSkill.value;
            Singleton<RhythmTestData>.GetInstance().autoPlay = m_toggleAutoPlay.value;
            Singleton<RhythmTestData>.GetInstance().newmode = m_toggleNewMode.value;
            Singleton<RhythmTestData>.GetInstance().mainCharaId = int.Parse(m_inputCharaId.value);
            Singleton<RhythmTestData>.GetInstance().soloVoiceId = int.Parse(m_inputSoloID.value);
            Singleton<RhythmTestData>.GetInstance().soloVoiceNum = int.Parse(m_inputSoloNum.value);
            Singleton<RhythmTestData>.GetInstance().skillVoiceId = int.Parse(m_inputSkillID.value);
            Singleton<RhythmTestData>.GetInstance().skillVoiceCpkId = int.Parse(m_inputSkillNum.value);
            Singleton<RhythmTestData>.GetInstance().dummyTotalPerformance = int.Parse(m_inputPerformance.value);
            Singleton<RhythmTestData>.GetInstance().skillEffectType = RhythmTestData.SkillEffectTypeTable[m_popupSkill.items.IndexOf(m_popupSkill.value)];

            // Rank is popup 0's item position plus one, cast to the enum, so the first item maps
            // to value 1.
            Singleton<RhythmTestData>.GetInstance().playMusicalRankByTestMode = (MusicalData.Rank)(m_popupFile[0].items.IndexOf(m_popupFile[0].value) + 1);
            Debug.LogWarning(Singleton<RhythmTestData>.GetInstance().playMusicalRankByTestMode);
            // The segment follows popup 1 only in new mode; otherwise it is fixed at 1.
            if (Singleton<RhythmTestData>.GetInstance().newmode == true)
            {
                Singleton<RhythmTestData>.GetInstance().seggment = m_popupFile[1].items.IndexOf(m_popupFile[1].value) + 1;
            }
            else
            {
                Singleton<RhythmTestData>.GetInstance().seggment = 1;
            }
            Singleton<RhythmTestData>.GetInstance().rhythmQuality = m_toggleLowQA.value == true ? OptionMenuData.RhythmQuality.LOW : OptionMenuData.RhythmQuality.HIGH;

            Singleton<RhythmTestData>.GetInstance().noSolo = m_toggleNoSolo.value;

            Singleton<RhythmTestData>.GetInstance().cloudFlag = m_toggleCloud.value;

            // Stored so Start can restore the popup selections when this screen is shown again.
            for (int index = 0; index < m_popupFile.Length; index++)
            {
                Singleton<RhythmTestData>.GetInstance().popupVal[index] = m_popupFile[index].value;
            }

            // Counts the labels that hold a positive number, then copies that many labels from the
            // front, in order. Labels 10, 20, 0, 0 give the border array [10, 20]. Every label
            // must parse as an int.
            int checkNum = 0;
            for (int j = 0; j < m_ComboLabelList.Count; j++)
            {
                if (int.Parse(m_ComboLabelList[j].text) > 0)
                {
                    checkNum += 1;
                }
            }
            int[] buf = new int[checkNum];
            for (int j = 0; j < checkNum; j++)
            {
                buf[j] = int.Parse(m_ComboLabelList[j].text);
            }
            Singleton<RhythmTestData>.GetInstance().comboBorder = buf;

            // The mask blocks input while loading. Only the info path of loadMusicData hides it
            // again; the start path leaves for the Rhythm scene instead.
            m_panelMask.gameObject.SetActive(true);

            StartCoroutine(loadMusicData(true));
        }

        /// <summary>
        /// Copies only the cloud toggle, so the loader uses the file names from the last
        /// OnValueChangePopup and the other settings already held in RhythmTestData.
        /// </summary>
        public void OnClickInfo()
        {
            Singleton<RhythmTestData>.GetInstance().cloudFlag = m_toggleCloud.value;
            StartCoroutine(loadMusicData(false));
        }

        /// <summary>
        /// Opens the second dialog with an empty message; its body holds the character, voice and
        /// skill inputs that OnClickStartTest reads.
        /// </summary>
        public void OnClickInfo2()
        {
            List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
            buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
            m_simpleDialogCtrl2.Open("インフォ", string.Empty, buttonList, true, null, null, new Vector2(670f, 500f));
        }

        /// <summary>
        /// Opens the third dialog, whose body holds the performance input.
        /// </summary>
        public void OnClickInfo3()
        {
            List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
            buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
            m_simpleDialogCtrl3.Open("インフォ", string.Empty, buttonList, true, null, null, new Vector2(670f, 500f));
        }

        /// <summary>
        /// Converts a stored millisecond time to whole seconds and moves the start-time bar there.
        /// A partBorder[0] of 65500 gives 65 and a bar value of 65/300. Any other button name
        /// leaves setSec at 0. m_currentInfo must already be set by an info load.
        /// </summary>
        public void OnClickFrameSet()
        {
            int setSec = 0;

            if (UIButton.current.name == "ButtonA")
            {
                setSec = (int)m_currentInfo.m_mcStartTime / 1000;
            }
            else if (UIButton.current.name == "ButtonB")
            {
                setSec = (int)m_currentInfo.m_partBorder[0] / 1000;
            }
            else if (UIButton.current.name == "ButtonC")
            {
                setSec = (int)m_currentInfo.m_partBorder[1] / 1000;
            }

            m_scrolStartTime.value = setSec / StartTimeValRatio;
        }

        /// <summary>
        /// Slots holding a number of zero or less turn grey, and all others turn white. The regex
        /// is checked first, so &amp;&amp; skips int.Parse for text such as an empty string, and
        /// that slot shows white.
        /// </summary>
        public void OnChangePresentText()
        {
            for (int j = 0; j < m_ComboLabelList.Count; j++)
            {
                if (Regex.IsMatch(m_ComboLabelList[j].text, @"^[-+]?[0-9]*\.?[0-9]+$") && int.Parse(m_ComboLabelList[j].text) <= 0)
                {
                    transform.FindChild("ComboList/Combo" + (j + 1).ToString() + "/Sprite").GetComponent<UISprite>().color = Color.gray;
                }
                else
                {
                    transform.FindChild("ComboList/Combo" + (j + 1).ToString() + "/Sprite").GetComponent<UISprite>().color = Color.white;
                }
            }
        }

        /// <summary>
        /// Disables play, then handles the sound archive "_000" and each note archive "_000" onward
        /// the same way: check that it exists and wait, download it if missing and wait, re-enable
        /// play if it is now present, then bind it and wait. The sound archive binds at slot 0 and
        /// note archive i at slot 1 + i.
        /// </summary>
        IEnumerator checkConfigData()
        {
            m_buttonPlay.isEnabled = false;
            // The literals only give a length of 8: "m_" plus six characters, so "m_123402" is
            // used whole and "m_567812.json" becomes "m_567812".
            string _soundPrefix = Singleton<RhythmTestData>.GetInstance().playSoundName.Substring(0, "m_100101".Length);
            string _notePrefix = Singleton<RhythmTestData>.GetInstance().playFileName.Substring(0, "m_100111".Length);

            string _soundCpkName = UserStatus.GetSoundCpkNameBySoundPrefix(_soundPrefix);
            string _noteCpkName = UserStatus.GetNoteCpkNameByNotePrefix(_notePrefix);

            AdxFileManager.GetInstance(true).CheckExistCpkFile(_soundCpkName + "_000");

            while (!AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll())
            {
                yield return null;
            }
            if (!AdxFileManager.GetInstance(true).IsExsitCpkFile(_soundCpkName + "_000"))
            {
                AdxFileManager.GetInstance(true).StartDownLoadCpkFile(_soundCpkName + "_000");
                while (!AdxFileManager.GetInstance(true).IsFinishInstallCpkFileAll())
                {
                    yield return null;
                }
            }
            if (AdxFileManager.GetInstance(true).IsExsitCpkFile(_soundCpkName + "_000"))
            {
                m_buttonPlay.isEnabled = true;
            }
            AdxFileManager.GetInstance(true).BindCpkFile(_soundCpkName + "_000", 0);
            while (!AdxFileManager.GetInstance(true).IsBindCpkFileAll())
            {
                yield return null;
            }
            // Popup 2's text "3" binds note archives _000, _001 and _002 at slots 1, 2 and 3.
            int cpkNum = int.Parse(m_popupFile[2].value);
            for (int i = 0; i < cpkNum; i++)
            {
                string cpkName = _noteCpkName + "_" + i.ToString("000");

                AdxFileManager.GetInstance(true).CheckExistCpkFile(cpkName);
                while (!AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll())
                {
                    yield return null;
                }
                if (!AdxFileManager.GetInstance(true).IsExsitCpkFile(cpkName))
                {
                    AdxFileManager.GetInstance(true).StartDownLoadCpkFile(cpkName);
                    while (!AdxFileManager.GetInstance(true).IsFinishInstallCpkFileAll())
                    {
                        yield return null;
                    }
                }
                if (AdxFileManager.GetInstance(true).IsExsitCpkFile(cpkName))
                {
                    m_buttonPlay.isEnabled = true;
                }
                AdxFileManager.GetInstance(true).BindCpkFile(cpkName, 1 + i);
                while (!AdxFileManager.GetInstance(true).IsBindCpkFileAll())
                {
                    yield return null;
                }
            }

            // Replaces the last character of the note prefix with "1". "m_567812" becomes
            // "music/m_567811_config.json", so every segment of a rank reads the segment-1 config.
            string name = _notePrefix.Substring(0, _notePrefix.Length - 1) + "1";
            string filePath = "music/" + name + "_config.json";
            // A size above zero in the bound archives means the config exists; otherwise new mode
            // is switched off.
            if (AdxFileManager.GetInstance(true).GetBinder().GetFileSize(filePath) > 0)
            {
                JsonFileLoder jfl = new JsonFileLoder();
                Hashtable m_configData = null;
                yield return StartCoroutine(jfl.RequestLoadByCpk(filePath));
                // Unity's overloaded equality makes this false once the component is destroyed
                // during the yield, so the toggle is not touched after this screen has gone.
                if (this != null)
                {
                    m_configData = jfl.m_decodeData as Hashtable;
                    // A version above 0 turns new mode on, and 0 or less turns it off; if the key
                    // is missing, the toggle keeps its current value.
                    if (m_configData.ContainsKey("version"))
                    {
                        if (int.Parse((string)m_configData["version"]) > 0)
                        {
                            m_toggleNewMode.value = true;
                        }
                        else
                        {
                            m_toggleNewMode.value = false;
                        }
                    }
                }
            }
            else
            {
                m_toggleNewMode.value = false;
            }
        }
        /// <summary>
        /// Repeats checkConfigData's check, download and bind sequence without touching the play
        /// button. It then registers the solo voice versions and the skill voice, and finally
        /// either changes scene or shows chart timings.
        /// </summary>
        IEnumerator loadMusicData(bool isGotoRhythm)
        {
            string _soundPrefix = Singleton<RhythmTestData>.GetInstance().playSoundName.Substring(0, "m_100101".Length);
            string _notePrefix = Singleton<RhythmTestData>.GetInstance().playFileName.Substring(0, "m_100111".Length);

            string _soundCpkName = UserStatus.GetSoundCpkNameBySoundPrefix(_soundPrefix);
            string _noteCpkName = UserStatus.GetNoteCpkNameByNotePrefix(_notePrefix);

            AdxFileManager.GetInstance(true).CheckExistCpkFile(_soundCpkName + "_000");

            while (!AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll())
            {
                yield return null;
            }
            if (!AdxFileManager.GetInstance(true).IsExsitCpkFile(_soundCpkName + "_000"))
            {
                AdxFileManager.GetInstance(true).StartDownLoadCpkFile(_soundCpkName + "_000");
                while (!AdxFileManager.GetInstance(true).IsFinishInstallCpkFileAll())
                {
                    yield return null;
                }
            }
            AdxFileManager.GetInstance(true).BindCpkFile(_soundCpkName + "_000", 0);
            while (!AdxFileManager.GetInstance(true).IsBindCpkFileAll())
            {
                yield return null;
            }
            int cpkNum = int.Parse(m_popupFile[2].value);
            for (int i = 0; i < cpkNum; i++)
            {
                string cpkName = _noteCpkName + "_" + i.ToString("000");

                AdxFileManager.GetInstance(true).CheckExistCpkFile(cpkName);
                while (!AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll())
                {
                    yield return null;
                }
                if (!AdxFileManager.GetInstance(true).IsExsitCpkFile(cpkName))
                {
                    AdxFileManager.GetInstance(true).StartDownLoadCpkFile(cpkName);
                    while (!AdxFileManager.GetInstance(true).IsFinishInstallCpkFileAll())
                    {
                        yield return null;
                    }
                }
                AdxFileManager.GetInstance(true).BindCpkFile(cpkName, 1 + i);
                while (!AdxFileManager.GetInstance(true).IsBindCpkFileAll())
                {
                    yield return null;
                }
            }

            {
                // Registers one CpkVersion per solo voice archive, with id soloVoiceId × 10 + i.
                // Voice ID 12 with count 2 gives ids 120 and 121 and files SoloVoice12_000 and
                // SoloVoice12_001. A count of zero registers nothing.
                for (int i = 0; i < Singleton<RhythmTestData>.GetInstance().soloVoiceNum; i++)
                {
                    CpkVersion cpk = new CpkVersion();
                    cpk.id = Singleton<RhythmTestData>.GetInstance().soloVoiceId * 10 + i;
                    cpk.active_flg = true;
                    cpk.cpk_file_name = "SoloVoice" + Singleton<RhythmTestData>.GetInstance().soloVoiceId + "_" + i.ToString("000");
                    cpk.start_date = Utility.UnixEpoch.ToString();
                    cpk.end_date = "2036-01-01 00:00:00";
                    Singleton<MasterStatus>.GetInstance().SetCpkFileVersion(cpk);

                }
            }

            // Runs only for a nonzero skill voice ID. The file name uses skillVoiceCpkId in three
            // digits, so 7 gives SkillVoice007. There is no download: the archive is bound at slot
            // 0 and its cue sheet added only if it already exists.
            if (Singleton<RhythmTestData>.GetInstance().skillVoiceId != 0)
            {
                string cpkName = "SkillVoice" + Singleton<RhythmTestData>.GetInstance().skillVoiceCpkId.ToString("000");

                AdxFileManager.GetInstance(true).CheckExistCpkFile(cpkName);
                while (!AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll())
                {
                    yield return null;
                }
                if(AdxFileManager.GetInstance(true).IsExsitCpkFile(cpkName))
                {
                    AdxFileManager.GetInstance(true).BindCpkFile(cpkName, 0);
                    while (!AdxFileManager.GetInstance(true).IsBindCpkFileAll())
                    {
                        yield return null;
                    }
                    CriAtom.AddCueSheet("SkillVoice", "SkillVoice.acb", "SkillVoice.awb", AdxFileManager.GetInstance(true).GetBinder());
                }
            }

            // The start path hands over through RhythmTestData and loads the "Rhythm" scene.
            if (isGotoRhythm == true)
            {
                Application.LoadLevel("Rhythm");
            }
            else
            {
                // Waits for the converter to load the chart for this prefix before reading its
                // data.
                yield return StartCoroutine(m_musicDataConverter.Convert(this, _notePrefix, true, MusicalData.Segment.NO));
                Hashtable jdata = m_musicDataConverter.m_musicData;
                m_currentInfo = new CurrentInfo();
                // Times are milliseconds stored as strings; if a key is missing, the CurrentInfo
                // defaults stay. mcEndTime and mcVoiceTime are parsed, but the dialog shows only
                // start times.
                if (jdata.ContainsKey("mcStartTime"))
                {
                    m_currentInfo.m_mcStartTime = long.Parse((string)jdata["mcStartTime"]);
                    m_currentInfo.m_mcEndTime = long.Parse((string)jdata["mcEndTime"]);
                    m_currentInfo.m_mcVoiceTime = long.Parse((string)jdata["mcVoiceTime"]);
                }
                if (jdata.ContainsKey("partBorderAB"))
                {
                    m_currentInfo.m_partBorder[0] = long.Parse((string)jdata["partBorderAB"]);
                    m_currentInfo.m_partBorder[1] = long.Parse((string)jdata["partBorderBC"]);
                }

                List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

                // The message shows the local-file flag as ○ or ×, then the solo, B and C part
                // start times in seconds, for example 65500 shown as 65.5.
                string massage = "\nローカルファイル：" + (m_musicDataConverter.m_isLocal ? "○" : "×") + "\n\n";
                massage += "ソロパート開始時間：" + (m_currentInfo.m_mcStartTime / 1000.0f).ToString() + "秒\n\n";
                massage += "Bパート開始時間：" + (m_currentInfo.m_partBorder[0] / 1000.0f).ToString() + "秒\n\n";
                massage += "Cパート開始時間：" + (m_currentInfo.m_partBorder[1] / 1000.0f).ToString() + "秒\n";
                m_simpleDialogCtrl.Open("インフォ", massage, buttonList, true, null, null, new Vector2(670f, 400f));
                m_panelMask.gameObject.SetActive(false);

                // After the dialog opens, the sound and note archives are unbound by name; the
                // note archive names are rebuilt exactly as when they were bound.
                AdxFileManager.GetInstance(true).UnblindCpk(_soundCpkName);

                for (int i = 0; i < cpkNum; i++)
                {
                    string cpkName = _noteCpkName + "_" + i.ToString("000");
                    AdxFileManager.GetInstance(true).UnblindCpk(cpkName);
                }
            }
        }
    }
}
