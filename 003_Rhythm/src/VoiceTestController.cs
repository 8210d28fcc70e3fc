/*
 * Voice test screen that lets the user pick or type an archive name and an ACB/AWB path, downloads
 * and binds the archive through AdxFileManager, registers the cue sheet with CRI Atom, and then
 * browses and plays its cues. Awake builds the archive list and its buttons. OnClickCpkFileList
 * copies a pick into the two input fields, and OnClickSettingCpk builds a SoundFileData from those
 * fields before starting SetupSoundFileData. Both of these clear m_soundDataList first, so only
 * one cue sheet's cues are listed at a time. The play and cursor handlers share
 * m_currentSeSelectIndex.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;



public class VoiceTestController : MonoBehaviour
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
    /// Stays -1 until a list button is clicked; OnClickSettingCpk still works from the typed fields
    /// while it is negative.
    /// </summary>
    private int m_currentFileSelectIndex = -1;   //CPKファイルリストの現在の選択肢外＋は不正な値

    public CriAtomSource m_CriAtomSource;   //再生するオブジェクト

    /// <summary>
    /// Reset to 0 whenever a load starts or the cue list opens.
    /// </summary>
    private int m_currentSeSelectIndex;

    private bool m_requestOffset;

    /// <summary>
    /// One archive entry: the title names the cue sheet, cpkName is the archive to fetch (empty
    /// skips fetching), and awbPath is the base path that gets .acb and .awb appended.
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
    /// One cue: its sheet, its cue name, and the sheet-cue display label.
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

    private void Awake()
    {
        m_soundFileList = new List<SoundFileData>
		{
			//Common&BGMは強制追加
			//通常用CPK
			new SoundFileData("DramaData000"  , "DramaData000"          , "drama/voice/DramaVoice000")
			, new SoundFileData("DramaData001"  , "DramaData001", "drama/voice/DramaVoice001")
			, new SoundFileData("SystemVoice000" , "SystemVoice000"      , "SystemVoice000")
            , new SoundFileData("SoloVoice601_000", "SoloVoice601_000", "SoloVoice601")
            , new SoundFileData("SoloVoice701_000", "SoloVoice701_000", "SoloVoice701")
        };

        // When SoundTest.json exists under persistentDataPath/MusicalTest, its DataList rows
        // replace the five built-in entries entirely, and each row must have title, cpkName and
        // awbPath.
        string soundFileDir = Application.persistentDataPath + "/MusicalTest/" + "SoundTest.json";
        if (File.Exists(soundFileDir))
        {
            //DLから取得したJson解析
            m_soundFileList = new List<SoundFileData>();
            string dldJsonString = string.Empty;
            string[] fileNames = new string[] { soundFileDir };
            foreach (string file in fileNames)
            {
                dldJsonString = System.IO.File.ReadAllText(file);
            }

            Hashtable json = Dorbetor.NewJSON.JsonDecode(dldJsonString) as Hashtable;
            ArrayList DataList = (ArrayList)json["DataList"];

            for (int i = 0; i < DataList.Count; i++)
            {
                Hashtable ht = DataList[i] as Hashtable;
                m_soundFileList.Add(new SoundFileData(ht["title"].ToString(), ht["cpkName"].ToString(), ht["awbPath"].ToString()));
            }
        }

        // Common ends up at index 0 and BGM at 1. Choosing them puts their titles in both fields,
        // and setup then uses the already registered cue sheet of that title.
        m_soundFileList.Insert(0, new SoundFileData("BGM", string.Empty, string.Empty));
        m_soundFileList.Insert(0, new SoundFileData("Common", string.Empty, string.Empty));

        for (int i = 0; i < m_soundFileList.Count; i++)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(m_SelectListPrefab);
            obj.transform.parent = m_FileSelectListGrid.transform;
            obj.transform.localPosition = new Vector3();
            obj.transform.localScale = new Vector3(1, 1, 1);
            // Using the index as the button name lets OnClickCpkFileList find the entry again, so
            // list order and names must stay in step.
            obj.transform.name = i.ToString();
            obj.transform.FindChild("Label").GetComponent<UILabel>().text = m_soundFileList[i].title;
            obj.transform.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnClickCpkFileList));
            // Buttons drag the scroll view that sits on the grid's parent.
            obj.transform.GetComponent<UIDragScrollView>().scrollView = obj.transform.parent.parent.GetComponent<UIScrollView>();
            obj.SetActive(true);
        }
        m_FileSelectListGrid.repositionNow = true;

        this.BaseWrapContent.onInitializeItem = new UIWrapContent.OnInitializeItem(WpOnInitializeItem);
    }


    /// <summary>
    /// Fills a recycled row by negating realIndex and wrapping it into range. With 4 cues,
    /// realIndex 1 gives -1, which becomes 3, and -6 gives 6 % 4 = 2. Skipped while m_requestOffset
    /// is set, and it needs at least one cue because the modulo divides by the count.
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
        // When a re-wrap is pending, it repeats WrapContent up to 1000 times while m_SelectTab is
        // hidden, then clears the flag so the final pass can write labels.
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
        // Only fills the input fields, and nothing loads until OnClickSettingCpk. Entries with an
        // archive show cpkName and awbPath, while the others show their title in both fields.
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
    /// Opens the list on the first cue, keeps dragging within the panel, and rewinds the scroll
    /// view; it does nothing when no cues are loaded.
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
            scrollView.restrictWithinPanel = true;
            scrollView.ResetPosition();
            scrollView.UpdateScrollbars();
        }
    }


    public void OnClickCloseSeList()
    {
        m_SESelectList.SetActive(false);
    }

    /// <summary>
    /// The clicked row's name is negated and wrapped as in WpOnInitializeItem, so the cue played is
    /// the one that row shows: name "5" with 4 cues gives -5 % 4 = -1, which becomes 3.
    /// </summary>
    public void OnClickSeList()
    {
        {
            string indexStr = ((UIButton.current.transform)).name;
            m_currentSeSelectIndex = int.Parse(indexStr);
            m_currentSeSelectIndex *= -1;
            m_currentSeSelectIndex %= m_soundDataList.Count;
            if (m_currentSeSelectIndex < 0)
            {
                m_currentSeSelectIndex += m_soundDataList.Count;
            }

            m_CriAtomSource.cueSheet = m_soundDataList[m_currentSeSelectIndex].cueSheet;
            m_CriAtomSource.cueName = m_soundDataList[m_currentSeSelectIndex].m_cueName;
            m_currentSeLabel.text = m_soundDataList[m_currentSeSelectIndex].m_labelName;
            this.m_CriAtomSource.Play();
        }
    }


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
    /// Moves cyclically through the cues; index 0 minus 1 becomes Count-1. An empty list does nothing.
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
    /// Starts a load from whatever is in the input fields, clearing the cue list at once so the old
    /// cues disappear before loading begins.
    /// </summary>
    public void OnClickSettingCpk()
    {
        m_soundDataList.Clear();

        if (m_currentFileSelectIndex >= 0 && m_soundFileList.Count == 0)
        {
            return;
        }

        // A typed entry uses the archive field as both the cue sheet title and the archive name,
        // with the path field as the ACB/AWB base; for example, archive X and path p/X register
        // sheet X from p/X.acb and p/X.awb.
        SoundFileData sfd = new SoundFileData(
            m_inputCpk.value, m_inputCpk.value, m_inputAwb.value);
        // If the fields still show an archive-less pick such as Common, the list entry is used
        // instead, so its empty cpkName skips fetching and the existing sheet of that title is
        // read.
        if (m_currentFileSelectIndex >= 0 && m_soundFileList[m_currentFileSelectIndex].cpkName == string.Empty
            && m_inputCpk.value == m_soundFileList[m_currentFileSelectIndex].title)
        {
            sfd = m_soundFileList[m_currentFileSelectIndex];
        }

        base.StartCoroutine(SetupSoundFileData(sfd));
    }


    /// <summary>
    /// Empties the cue list only; the selected index is not reset here.
    /// </summary>
    public void OnClickClearSeList()
    {
        m_soundDataList.Clear();
    }





    public void OnValueChangeScroll()
    {
    }



    /// <summary>
    /// Coroutine that picks the server, fetches and binds the archive when one is named, registers
    /// the cue sheet, and lists its cues. m_maskObj blocks input for the whole run and is lifted
    /// whether the load succeeds or fails.
    /// </summary>
    private IEnumerator SetupSoundFileData(SoundFileData sfd)
    {
        // Clears before any wait, so the cursor and play handlers see an empty list and do nothing
        // mid-load.
        m_soundDataList.Clear();
        m_currentSeSelectIndex = 0;

        // Eight popup items map to server addresses in order, and any other value leaves
        // Boot.ip_addr unchanged.
        switch (m_popupListIP.items.IndexOf(this.m_popupListIP.value))
        {
            case 0: Boot.ip_addr = Boot.intra_ip_addr; break;
            case 1: Boot.ip_addr = Boot.intra_2_ip_addr; break;
            case 2: Boot.ip_addr = Boot.intra_3_ip_addr; break;
            case 3: Boot.ip_addr = Boot.intra_4_ip_addr; break;
            case 4: Boot.ip_addr = Boot.staging_ip_addr; break;
            case 5: Boot.ip_addr = Boot.staging_2_ip_addr; break;
            case 6: Boot.ip_addr = Boot.staging_3_ip_addr; break;
            case 7: Boot.ip_addr = Boot.staging_4_ip_addr; break;
        }

        AdxFileManager.GetInstance(true).SetupIP(Boot.ip_addr);

        m_maskObj.SetActive(true);
        m_infoLabel.text = "データロード中\n（5分以上かかるなら多分エラーか設定間違い）";

        string cpkName = sfd.cpkName;
        if (cpkName != string.Empty) //Cpkファイルの指定がある場合だけする
        {
            // Each wait polls once per frame, and the download starts only when the check reports
            // the archive missing.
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


            // Binding has to finish first because AddCueSheet reads the ACB and AWB through this
            // binder.
            AdxFileManager.GetInstance(true).BindCpkFile(cpkName, 0);

            while (AdxFileManager.GetInstance(true).IsBindCpkFileAll() == false)
            {
                yield return null;
            }


            //acb設定
            CriAtom.AddCueSheet(sfd.title, sfd.awbPath + ".acb", sfd.awbPath + ".awb", AdxFileManager.GetInstance(true).GetBinder());
        }

        // Both paths look the sheet up by title, so without an archive a sheet of that name must
        // already be registered.
        CriAtomCueSheet cacs = CriAtom.GetCueSheet(sfd.title);
        if (cacs != null && cacs.acb != null)
        {
            CriAtomEx.CueInfo[] cueInfoList = cacs.acb.GetCueInfoList();
            for (int i = 0; i < cueInfoList.Length; ++i)
            {
                SoundData sd = new SoundData();
                sd.cueSheet = sfd.title;
                // For example, title SystemVoice000 and cue a01 give the label SystemVoice000-a01.
                string labelName = sfd.title + "-" + cueInfoList[i].name;
                sd.m_cueName = cueInfoList[i].name;
                sd.m_labelName = labelName;

                m_soundDataList.Add(sd);
            }

            // Re-lays out the grid and waits one frame before the mask is lifted.
            m_SESelectListGrid.repositionNow = true;
            yield return null;
        }
        else
        {
            // The failure text stays for 2 seconds, then the mask is hidden.
            m_infoLabel.text = "データロードに失敗しました";
            yield return new WaitForSeconds(2.0f);
        }
        m_maskObj.SetActive(false);
    }
}
