/*
 * Scene-level test harness for the rhythm game's sound managers. When no session key exists or
 * no-host mode is on, Awake sets up an offline session with mock requests. It then fills dummy
 * musical data and CPK version records if none are loaded, so sound lookups have data to resolve.
 * The numbered test handlers drive AdxSoundManager and SelRhythmSoundContoroller directly, and
 * OnClickTest and OnClickTest2 share one counter.
 */
using UnityEngine;
using Dorbetor;

using Rhythm;



public class SoundTestController : MonoBehaviour {

    public SelRhythmSoundContoroller m_selSoundController;

    /// <summary>
    /// Shared by OnClickTest and OnClickTest2; its parity picks which of two sounds plays, and each
    /// call advances it.
    /// </summary>
    int m_count = 0;

    private bool isSetup = false;

    private void Awake()
    {
        // Puts the offline path in place once: an HTTP layer, a fresh session key and the no-host
        // flag are all set before the request calls that follow.
        if (UserStatus.GetInstance().sKey == null || RequestManager.GetInstance().isNoHost)
        {
            Http.Init(new HttpConnector.Creater(UniWebConnector.Factory));

            UserStatus.GetInstance().sKey = new Ralnezo.CmnAccount.SessionKey();

            // フラグだけリクエスト模倣しておく。
            RequestManager.GetInstance().isNoHost = true;

            RequestManager.GetInstance().RequestPlayerBasic(false, true, true);
            RequestManager.GetInstance().RequestPlayerState(false, true, true, true);
            RequestManager.GetInstance().RequestCardList(false, true, true);
            RequestManager.GetInstance().RequestGetDeckList(false, true, true);
            RequestManager.GetInstance().RequestCharacterDataList(false, true, true);
            RequestManager.GetInstance().RequestMusicalList(true, true, true);
            RequestManager.GetInstance().RequestFindFriendActorList(false, true, true);
            RequestManager.GetInstance().RequestCardPictorial(false, true, true);
            RequestManager.GetInstance().RequestPlayerBadgeState(false, true, false);
        }
        // Dummy data is generated for 6 indices times 4 ranks, with rank equal to type+1 (1 to 4),
        // and each of the 24 sets adds all of its segment data.
        if( UserStatus.GetInstance().musicalGameDataList.Count == 0 )
        {
            for( int i=0;i<6;i++ )
            {
                for( int type=0;type<4;type++ )
                {
                    SelectorMusicalData main = SelectorMusicalData.GetDummyData(i,(MusicalData.Rank)(type+1), false );
                    for(int j=0;j<main.m_mgdBySegment.Length;j++)
                    {
                        UserStatus.GetInstance().musicalGameDataList.Add( main.m_mgdBySegment[j] );
                    }

                    //STGroupのデータを補填
                    MasterStatus.GetInstance().SetPerformMusicalGroup( main.m_mstGroup );

                    //ダミーデータのMusic関連のCpkファイルバージョンを補填
                    string soundPrefix = UserStatus.GetSoundCpkNameBySoundPrefix(main.UnionData.GetSoundPrefix());
                    MasterData.CpkVersion cpkSoundVersion = new MasterData.CpkVersion();
                    // Ids are i*100+type, so index 2 at type 3 gives 203; the note record below
                    // reuses the same id.
                    cpkSoundVersion.id = ((i * 100) + (type));
                    cpkSoundVersion.active_flg = true;
                    // Registered as active within a validity window, under the prefix-derived name
                    // plus "_000".
                    cpkSoundVersion.cpk_file_name = soundPrefix + "_000";
                    cpkSoundVersion.start_date = "2000-01-01 00:00:00";
                    cpkSoundVersion.end_date   = "2036-01-01 00:00:00";
                    MasterStatus.GetInstance().SetCpkFileVersion( cpkSoundVersion );

                    string notePrefix = UserStatus.GetNoteCpkNameByNotePrefix(main.UnionData.GetNotePrefix());
                    MasterData.CpkVersion cpkNoteVersion = new MasterData.CpkVersion();
                    cpkNoteVersion.id = ((i * 100) + (type));
                    cpkNoteVersion.active_flg = true;
                    cpkNoteVersion.cpk_file_name = notePrefix + "_000";
                    cpkNoteVersion.start_date = "2000-01-01 00:00:00";
                    cpkNoteVersion.end_date   = "2036-01-01 00:00:00";
                    MasterStatus.GetInstance().SetCpkFileVersion( cpkNoteVersion );

                }
            }
            UserStatus.GetInstance().playerBasic.tutorialMiniFlag = -1;
        }
    }

    /// <summary>
    /// Sends the text to LogCatcher at error level.
    /// </summary>
    private void OutLog(string log)
    {
        LogCatcher.GetInstance().AddLogError(log);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Latches once the sound manager reports ready and stays set.
        if(AdxSoundManager.GetInstance(true).IsReady && isSetup == false)
        {
            isSetup = true;
        }
    }


    /// <summary>
    /// 再生
    /// </summary>
    public void OnClickPlay()
    {
        var type = AdxSoundManager.CueSheetType.COMMON_SE;
        if (UIButton.current.transform.parent.name == "_PanelSE")
        {
            type = AdxSoundManager.CueSheetType.COMMON_SE;
        } else if (UIButton.current.transform.parent.name == "_PanelBGM")
        {
            type = AdxSoundManager.CueSheetType.BGM;
        }else if(UIButton.current.transform.parent.name == "_PanelVoice" )
        {
            type = AdxSoundManager.CueSheetType.VOICE;
        }
    }
    public void OnClickCursor()
    {
        var type = AdxSoundManager.CueSheetType.COMMON_SE;
        if (UIButton.current.transform.parent.name == "_PanelSE")
        {
            type = AdxSoundManager.CueSheetType.COMMON_SE;
        }
        else if (UIButton.current.transform.parent.name == "_PanelBGM")
        {
            type = AdxSoundManager.CueSheetType.BGM;
        }
        else if (UIButton.current.transform.parent.name == "_PanelVoice")
        {
            type = AdxSoundManager.CueSheetType.VOICE;
        }
    }


    public void OnClickTest()
    {
        // Alternates between two BGM tracks: an even count plays bgm_drama_basic01 and an odd
        // count plays bgm_home01.
        if( (m_count %2 ) == 0 )
        {
            AdxSoundManager.GetInstance(true).PlayBgm("bgm_drama_basic01", true);

        }
        else
        {
            AdxSoundManager.GetInstance(true).PlayBgm("bgm_home01", true);
        }
        m_count ++;
    }
    public void OnClickTest2()
    {
        // The counter is shared with OnClickTest, so mixing the two buttons shifts which voice
        // plays next.
        if( (m_count %2 ) == 0 )
        {
            AdxSoundManager.GetInstance(true).PlayVoice(3, 309, "sv_" );

        }
        else
        {
            AdxSoundManager.GetInstance(true).PlayVoice(2, 502, "sv_" );
        }
        m_count ++;
    }
    public void OnClickTest3()
    {
        this.m_selSoundController.RequestSound("m_100311", "m_100311", SelRhythmSoundContoroller.SOUND_TYPE.MUSICAL);
    }
    public void OnClickTest4()
    {
        this.m_selSoundController.RequestSound("m_100111", "m_100111", SelRhythmSoundContoroller.SOUND_TYPE.MUSICAL);
    }
    public void OnClickTest5()
    {
        this.m_selSoundController.StopSound();
    }
    public void OnClickTest6()
    {
        Application.LoadLevel("SoundTest");
    }
    public void OnClickTest7()
    {
        // Plays whatever CriAtomSource sits on the child BtnOrg1; FindChild looks only at direct
        // children.
        base.transform.FindChild("BtnOrg1").GetComponent<CriAtomSource>().Play();
    }

}
