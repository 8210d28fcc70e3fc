/*
 * Builds a sound test screen that lists CPK archives, downloads and binds the chosen one through
 * AdxFileManager, registers its cue sheet with CRI Atom, and lets the user browse and play each
 * cue. Awake fills m_soundFileList and creates one button per entry. OnClickCpkFileList records
 * the pick, and OnClickSettingCpk starts the SetupSoundFileData coroutine, which appends one
 * SoundData per cue to m_soundDataList. The play, cursor and list handlers all index into that
 * shared list through m_currentSeSelectIndex. Scrolling sets m_requestOffset, which Update
 * consumes on the next frame to re-wrap the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class SoundTest2Controller : MonoBehaviour
{
    public GameObject m_FileSelectList;		//選択リストオブジェクト
	public UIGrid m_FileSelectListGrid;		//選択リストグリッド（overflow=scrollview）
    public GameObject m_SESelectList;		//選択リストオブジェクト
    public UIGrid m_SESelectListGrid;       //選択リストグリッド（overflow!=scrollview）
    public UILabel m_currentSeLabel;
    public UIPanel m_SEPanel;
    public GameObject m_SelectListPrefab;
    public UIWrapContent BaseWrapContent;
    public GameObject m_SelectTab;          //選択リストと背景板のトータルＢｏｘ
    public GameObject m_maskObj;            //データロード中にさわらせないようにするボタン

    public UILabel m_infoLabel;             //データロード中とかの通知
    public UIInput m_inputCpk;
    public UIInput m_inputAwb;

    public UIPopupList m_popupListIP;       //地域選択ポップアップ

    /// <summary>
    /// Stays -1 until a file button is clicked, and OnClickSettingCpk does nothing while it is
    /// negative.
    /// </summary>
    private int m_currentFileSelectIndex = -1;   //CPKファイルリストの現在の選択肢外＋は不正な値

    public CriAtomSource m_CriAtomSource;   //再生するオブジェクト

    /// <summary>
    /// Starts at 0 and is shared by the play, cursor and list handlers; OnClickPlay range-checks it
    /// before use.
    /// </summary>
    private int m_currentSeSelectIndex;

    /// <summary>
    /// Set by OnValueChangeScroll and cleared by Update; while it is set, WpOnInitializeItem leaves
    /// row labels untouched.
    /// </summary>
    private bool m_requestOffset;

    /// <summary>
    /// One selectable archive. The title doubles as the cue sheet name, cpkName is the archive to
    /// fetch (empty means no fetch), and awbPath is the base path that gets .acb and .awb appended.
    /// </summary>
    private class SoundFileData
    {
        public string title;
        public string cpkName;
        public string awbPath;
        public SoundFileData(string t, string c, string a)
        {
            title = t;
            cpkName = c;
            awbPath = a;
        }
    }

    /// <summary>
    /// One playable cue: the cue sheet it belongs to, its cue name, and a display label built as
    /// sheet-cue.
    /// </summary>
    private class SoundData
    {
        public string cueSheet;
        public string m_cueName;
        public string m_labelName;
    }


    //前にCpkで選んだデータ ＤＬデータから読み込む
    private List<SoundFileData> m_soundFileList = new List<SoundFileData>();

    //取得したすべてのサウンドデータ
    private List<SoundData> m_soundDataList = new List<SoundData>();

    /// <summary>
    /// Builds the archive list before any click handler runs: five built-in entries, which are
    /// wholly replaced by the DataList rows of SoundTest.json when that file exists under
    /// persistentDataPath/MusicalTest, and then Common and BGM are put in front.
    /// </summary>
    private void Awake()
    {
        m_soundFileList = new List<SoundFileData>
		{
			//Common&BGMは強制追加
			//通常用CPK
			new SoundFileData("DramaVoice000"  , "DramaData000"          , "drama/voice/DramaVoice000")
			, new SoundFileData("DramaVoice001"  , "DramaData001", "drama/voice/DramaVoice001")
			, new SoundFileData("SystemVoice000" , "SystemVoice000"      , "SystemVoice000")
            , new SoundFileData("SoloVoice601_000", "SoloVoice601_000", "SoloVoice601")
            , new SoundFileData("SoloVoice701_000", "SoloVoice701_000", "SoloVoice701")
        };

        string soundFileDir = Application.persistentDataPath + "/MusicalTest/" + "SoundTest.json";
        if (File.Exists(soundFileDir))
        {
            //DLから取得したJson解析
            m_soundFileList = new List<SoundFileData>();
            string dldJsonString = string.Empty;
            string[] fileNames = new string[] { soundFileDir };
            foreach(string file in fileNames)
            {
                dldJsonString = System.IO.File.ReadAllText(file);
            }

            // Each DataList row must carry title, cpkName and awbPath, because ToString is called
            // on every lookup and a missing key throws.
            Hashtable json = Dorbetor.NewJSON.JsonDecode(dldJsonString) as Hashtable;
            ArrayList DataList = (ArrayList)json["DataList"];

            for (int i = 0; i < DataList.Count; i++)
            {
                Hashtable ht = DataList[i] as Hashtable;
                m_soundFileList.Add(new SoundFileData(ht["title"].ToString(), ht["cpkName"].ToString(), ht["awbPath"].ToString()));
            }
        }

        // Inserting BGM first and Common second leaves Common at index 0 and BGM at 1, ahead of
        // every loaded entry.
        m_soundFileList.Insert(0, new SoundFileData("BGM"    , string.Empty                  , string.Empty));
        m_soundFileList.Insert(0, new SoundFileData("Common" , string.Empty                  , string.Empty));

        for(int i = 0 ; i < m_soundFileList.Count ; i++)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(m_SelectListPrefab);
            obj.transform.parent = m_FileSelectListGrid.transform;
            obj.transform.localPosition = new Vector3();
            obj.transform.localScale = new Vector3(1, 1, 1);
            // The button name is the list index, which OnClickCpkFileList parses back, so names
            // and list order must stay in step.
            obj.transform.name = i.ToString();
            obj.transform.FindChild("Label").GetComponent<UILabel>().text = m_soundFileList[i].title;
            obj.transform.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnClickCpkFileList));
            // Dragging a button scrolls the UIScrollView found on the grid's parent.
            obj.transform.GetComponent<UIDragScrollView>().scrollView = obj.transform.parent.parent.GetComponent<UIScrollView>();
            obj.SetActive(true);
        }
        m_FileSelectListGrid.repositionNow = true;

        // WrapContent calls this hook to fill each recycled row.
        this.BaseWrapContent.onInitializeItem = new UIWrapContent.OnInitializeItem(WpOnInitializeItem);
    }


    /// <summary>
    /// Maps a wrap item's realIndex to a cue by negating it and wrapping the result into range.
    /// With 5 cues, realIndex 2 gives -2 % 5 = -2, which becomes 3; realIndex -7 gives 7 % 5 = 2.
    /// It expects at least one cue, since the modulo divides by the count.
    /// </summary>
    private void WpOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (m_requestOffset == true)
        {
            return;
        }
        int realIndexA = realIndex * -1 % m_soundDataList.Count;
        if (realIndexA < 0)
        {
            realIndexA = m_soundDataList.Count + realIndexA;
        }
        go.transform.FindChild("Label").GetComponent<UILabel>().text = m_soundDataList[realIndexA].m_labelName;
    }

    void Update()
    {
        // Consumes a pending scroll request. The loop re-wraps only while m_SelectTab is hidden,
        // capped at 1000 passes. The flag is cleared before the last WrapContent so that final
        // pass lets WpOnInitializeItem write labels.
        if (m_requestOffset)
        {
            int answer = 0;
            for (answer = 0; answer < 1000 && m_SelectTab.activeSelf == false; ++answer)
            {
                this.BaseWrapContent.WrapContent();
            }
            m_requestOffset = false;

            this.BaseWrapContent.WrapContent();
        }
    }
    

    public void OnClickDispCpkFileList()
    {
        m_FileSelectList.SetActive(true);
    }

    public void OnClickCpkFileList()
    {
        // Reads back the index that Awake stored as the button name.
        m_currentFileSelectIndex = int.Parse(UIButton.current.transform.name);

		if (m_soundFileList[m_currentFileSelectIndex].cpkName != string.Empty) 
		{
            //Cpk名とAcb設定
            m_inputCpk.value = m_soundFileList[m_currentFileSelectIndex].cpkName;
            m_inputAwb.value = m_soundFileList[m_currentFileSelectIndex].awbPath;
		}
		else
		{
			//CpkList等Cpkそのものを差していないやつは代入されているcueSheetを信用する
            m_inputCpk.value = m_soundFileList[m_currentFileSelectIndex].title;
            m_inputAwb.value = m_soundFileList[m_currentFileSelectIndex].title;
		}

        m_FileSelectList.SetActive(false);
    }

    /// <summary>
    /// Opens the cue list on its first cue and rewinds the scroll view; with no cues loaded,
    /// nothing opens.
    /// </summary>
    public void OnClickDispSeList()
    {
        if (0 < m_soundDataList.Count)
        {
            m_currentSeSelectIndex = 0;
            m_SESelectList.SetActive(true);
			m_currentSeLabel.text = m_soundDataList[m_currentSeSelectIndex].m_labelName;

            //リストのポジション調整
            UIScrollView scrollView = m_SESelectList.transform.FindChild("Panel").GetComponent<UIScrollView>();
            scrollView.ResetPosition();
            scrollView.UpdateScrollbars();
        }
    }


	public void OnClickCloseSeList()
	{
		m_SESelectList.SetActive (false);
	}

    /// <summary>
    /// The clicked row's name is negated and wrapped with the same mapping as WpOnInitializeItem,
    /// so the cue played matches the label shown. With 5 cues, name "-3" gives 3, and name "2"
    /// gives -2, which becomes 3.
    /// </summary>
    public void OnClickSeList()
    {
        {
            string indexStr = ((UIButton.current.transform)).name;
            m_currentSeSelectIndex = int.Parse(indexStr);
            m_currentSeSelectIndex *= -1;
            m_currentSeSelectIndex %= m_soundDataList.Count;
            if(m_currentSeSelectIndex < 0)
            {
                m_currentSeSelectIndex += m_soundDataList.Count;
            }

            // Points the source at the cue before Play, so one click both selects and plays it.
            m_CriAtomSource.cueSheet = m_soundDataList[m_currentSeSelectIndex].cueSheet;
            m_CriAtomSource.cueName = m_soundDataList[m_currentSeSelectIndex].m_cueName;
            m_currentSeLabel.text = m_soundDataList[m_currentSeSelectIndex].m_labelName;
            this.m_CriAtomSource.Play();
        }
    }


    /// <summary>
    /// Plays the selected cue; does nothing until a cue list is loaded.
    /// </summary>
    public void OnClickPlay()
    {
        if (0 <= m_currentSeSelectIndex && m_currentSeSelectIndex < m_soundDataList.Count)
        {
            m_CriAtomSource.cueSheet = m_soundDataList[m_currentSeSelectIndex].cueSheet;
            m_CriAtomSource.cueName = m_soundDataList[m_currentSeSelectIndex].m_cueName;
            this.m_CriAtomSource.Play();
        }
    }


    public void OnClickStop()
    {
        this.m_CriAtomSource.Stop();
    }

    public void OnClickCursorL()
    {
        OnClickCursorInternal(-1);
    }


    public void OnClickCursorR()
    {
        OnClickCursorInternal(1);
    }

    /// <summary>
    /// Steps through cues cyclically and plays the new one. With 5 cues, -1 from 0 gives -1 % 5 =
    /// -1, then 4. An empty list does nothing.
    /// </summary>
    private void OnClickCursorInternal(int vec)
    {
        if (m_soundDataList.Count == 0)
        {
            return;
        }
        this.m_currentSeSelectIndex += vec;
        this.m_currentSeSelectIndex = this.m_currentSeSelectIndex % m_soundDataList.Count;
        if (this.m_currentSeSelectIndex < 0)
        {
            this.m_currentSeSelectIndex += m_soundDataList.Count;
        }

        m_CriAtomSource.cueSheet = m_soundDataList[m_currentSeSelectIndex].cueSheet;
        m_CriAtomSource.cueName = m_soundDataList[m_currentSeSelectIndex].m_cueName;
        m_currentSeLabel.text = m_soundDataList[m_currentSeSelectIndex].m_labelName;
        this.m_CriAtomSource.Play();
    }

    /// <summary>
    /// Loads the chosen archive unless no file was ever picked or its cues are already in
    /// m_soundDataList.
    /// </summary>
    public void OnClickSettingCpk()
    {
        if (m_currentFileSelectIndex < 0 || m_soundFileList.Count == 0)
        {
            return;
        }

        // Matches on title because SetupSoundFileData stores the title as each cue's cueSheet;
        // this keeps a second press from appending the same cues twice.
        if(m_soundDataList.Find( 
            delegate( SoundData item )
            {
				return item.cueSheet == m_soundFileList[m_currentFileSelectIndex].title;
            }
        ) != null)
        {
            return;
        }

        base.StartCoroutine(SetupSoundFileData(m_soundFileList[m_currentFileSelectIndex]));
    }


    /// <summary>
    /// Only empties the cue list; the selected index and any registered cue sheets are left as they
    /// are.
    /// </summary>
    public void OnClickClearSeList()
    {
        m_soundDataList.Clear();
    }





    /// <summary>
    /// Scrolls the cue panel by hand from the scrollbar value. Rows are 60 units tall and 8 fit on
    /// screen, so 20 cues give maxH = (20-8)*60 = 720, and a value of 0.5 moves the panel by 360.
    /// Fewer than 8 cues give 0.
    /// </summary>
    public void OnValueChangeScroll()
    {
        int minDispH = 8;
        float maxH = (m_soundDataList.Count - minDispH) * 60;
        if(maxH < 0.0f)
        {
            maxH = 0.0f;
        }
        float valueH = UIProgressBar.current.value * maxH;
        // Moving the panel up and its clip offset down by the same amount keeps the visible window
        // in place while the rows slide.
        this.m_SEPanel.transform.localPosition = new Vector3(-200.0f,valueH);
        this.m_SEPanel.clipOffset = new Vector2(0.0f, -valueH);

        // Defers re-wrapping of the rows to the next Update.
        m_requestOffset = true;
    }



    /// <summary>
    /// Coroutine that picks the server from the popup, fetches and binds the archive if one is
    /// named, registers its cue sheet, and appends every cue to m_soundDataList. m_maskObj blocks
    /// input for the whole run and is hidden on both success and failure.
    /// </summary>
    private IEnumerator SetupSoundFileData(SoundFileData sfd)
    {
        // A popup value outside the first four items matches no case and leaves Boot.ip_addr as it
        // was.
        switch (m_popupListIP.items.IndexOf(this.m_popupListIP.value))
        {
		case 0: Boot.ip_addr = Boot.intra_ip_addr; break;
		case 1: Boot.ip_addr = Boot.intra_2_ip_addr; break;
		case 2: Boot.ip_addr = Boot.staging_ip_addr; break;
		case 3: Boot.ip_addr = Boot.qa_ip_addr; break;
		}

        AdxFileManager.GetInstance (true).SetupIP (Boot.ip_addr);

        m_maskObj.SetActive(true);
        m_infoLabel.text = "データロード中\n（5分以上かかるなら多分エラーか設定間違い）";

        string cpkName = sfd.cpkName;
		if (cpkName != string.Empty) //Cpkファイルの指定がある場合だけする
        {
            // Each wait below polls the manager once per frame, and a download runs only when the
            // existence check reports the archive missing.
            AdxFileManager.GetInstance(true).CheckExistCpkFile(cpkName);

            while (AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll() == false)
            {
                yield return null;
            }

            if (AdxFileManager.GetInstance(true).IsExsitCpkFile(cpkName) == false)
            {
                AdxFileManager.GetInstance(true).StartDownLoadCpkFile(cpkName);

                while (AdxFileManager.GetInstance(true).IsFinishInstallCpkFileAll() == false)
                {
                    yield return null;
                }
            }


            // Binding must finish before AddCueSheet, which reads the ACB and AWB through this
            // binder.
            AdxFileManager.GetInstance(true).BindCpkFile(cpkName, 0);

            while (AdxFileManager.GetInstance(true).IsBindCpkFileAll() == false)
            {
                yield return null;
            }


            //acb設定
            CriAtom.AddCueSheet(sfd.title, sfd.awbPath + ".acb", sfd.awbPath + ".awb", AdxFileManager.GetInstance(true).GetBinder());
        }

        // The sheet is looked up by title on both paths, so entries without an archive rely on a
        // cue sheet already registered under that name.
        CriAtomCueSheet cacs = CriAtom.GetCueSheet(sfd.title);
        if (cacs != null && cacs.acb != null)
        {
            CriAtomEx.CueInfo[] cueInfoList = cacs.acb.GetCueInfoList();
            for (int i = 0; i < cueInfoList.Length; ++i)
            {
                SoundData sd = new SoundData();
                sd.cueSheet = sfd.title;
                // Labels read title-cue; for example, sheet SystemVoice000 with a cue named a01
                // gives SystemVoice000-a01.
                string labelName = sfd.title + "-" + cueInfoList[i].name;
                sd.m_cueName = cueInfoList[i].name;
                sd.m_labelName = labelName;

				m_soundDataList.Add(sd);
            }

            // Re-lays out the cue grid and yields one frame before the mask is lifted.
            m_SESelectListGrid.repositionNow = true;
            yield return null;
        }
        else
        {
            // The failure message stays for 2 seconds before the mask is hidden.
            m_infoLabel.text = "データロードに失敗しました";
            yield return new WaitForSeconds(2.0f);
        }
        m_maskObj.SetActive(false);
    }
}
