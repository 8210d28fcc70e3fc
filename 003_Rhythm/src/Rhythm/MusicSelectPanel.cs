/*
 * Resolves the widgets of a music-select screen into plain holder objects and runs a frame-driven
 * state machine that loads and plays a song preview. Each panel class takes a root Transform and
 * looks up fixed child paths once in its constructor, so a missing child fails during construction
 * rather than later. The sound controller keeps a requested and a current pair of sound and note
 * names. Callers only set the request, and Update moves the current pair toward it by stopping,
 * unbinding, binding, preparing and starting, in that order. The list of bound archive entries is
 * static, so it outlives one controller and is released when the next one starts up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Rhythm;

#region panels

/// <summary>
/// Holds the title, rank and segment labels and the exit button under the given root; the three
/// labels sit below a _Sprite child while the button hangs directly off the root.
/// </summary>
class PanelTitle
{
    #region public fields

    public UILabel m_LabelTitle;
    public UILabel m_LabelRank;
    public UILabel m_LabelSegment;
    public GameObject m_buttonExit;

    #endregion




    #region public methods

    public PanelTitle(Transform tr)
    {
        this.m_LabelTitle = tr.FindChild("_Sprite/LabelTitle").GetComponent<UILabel>();
        this.m_LabelRank = tr.FindChild("_Sprite/LabelRank").GetComponent<UILabel>();
        this.m_LabelSegment = tr.FindChild("_Sprite/LabelSegment").GetComponent<UILabel>();
        this.m_buttonExit = tr.FindChild("ButtonExit").gameObject;
    }

    #endregion
}

/// <summary>
/// Collects, per reward category, the active-tab sprite, the scroll view and the arrow button of
/// the shared reward area; the hard-coded paths fix the index order as 0 rank, 1 combo, 2 special,
/// 3 interior, 4 tap game.
/// </summary>
class PanelCommonReward
{
    #region public fields

    /// <summary>
    /// All three arrays hold five slots. The tab loop fills indices 0 to PartNum-1, so PartNum must
    /// not exceed five, while the scroll view and arrow entries are set for all five indices
    /// regardless of PartNum.
    /// </summary>
    public GameObject[] m_activeTab = new GameObject[5];  //!< 有効タブ
    public UIScrollView[] m_scrollView = new UIScrollView[5];  //!< 各報酬ライストのスクロールビュー
    public GameObject[] m_buttonArrow = new GameObject[5];  //!< 矢印ボタンのオブジェクト

    #endregion




    #region public methods

    public PanelCommonReward(Transform tr)
    {
        for (int i = 0; i < SelRhythmRewardController.PartNum; i++)
        {
            this.m_activeTab[i] = tr.FindChild("PanelReward/PanelActiveTab/SpriteTab" + i).gameObject;
        }

        this.m_scrollView[0] = tr.FindChild("PanelReward/PanelRankReward/_SpriteReward/ListRankReward").GetComponent<UIScrollView>();
        this.m_scrollView[1] = tr.FindChild("PanelReward/PanelComboReward/_SpriteReward/ListComboReward").GetComponent<UIScrollView>();
        this.m_scrollView[2] = tr.FindChild("PanelReward/PanelSpecialReward/_SpriteReward/ListSpecialReward").GetComponent<UIScrollView>();
        this.m_scrollView[3] = tr.FindChild("PanelReward/PanelInteriorReward/_SpriteReward/ListInteriorReward").GetComponent<UIScrollView>();
        // The tap-game scroll view lives under PanelTapGameReward, but its list child is named
        // ListComboReward, the same name the combo page uses.
        this.m_scrollView[4] = tr.FindChild("PanelReward/PanelTapGameReward/_SpriteReward/ListComboReward").GetComponent<UIScrollView>();

        this.m_buttonArrow[0] = tr.FindChild("PanelReward/PanelRankReward/BtnArrow").gameObject;
        this.m_buttonArrow[1] = tr.FindChild("PanelReward/PanelComboReward/BtnArrow").gameObject;
        this.m_buttonArrow[2] = tr.FindChild("PanelReward/PanelSpecialReward/BtnArrow").gameObject;
        this.m_buttonArrow[3] = tr.FindChild("PanelReward/PanelInteriorReward/BtnArrow").gameObject;
        this.m_buttonArrow[4] = tr.FindChild("PanelReward/PanelTapGameReward/BtnArrow").gameObject;
    }

    #endregion
}

/// <summary>
/// Binds the rank reward page: high score and high rank labels, the looping scroll list, one fading
/// container per grid cell and the complete marker.
/// </summary>
class PanelRankReward
{
    #region public fields

    public UISprite m_SpriteComplete;  //!< コンプリートスプライト
    public UILabel m_LabelHighScore;  //!< 最高スコアラベル
    public UILabel m_LabelHighRank;  //!< 最高ランクラベル
    public ScrollViewLoopCtrl m_scrollPanel;  //!< スクロールパネル
    public GameObject[] m_rewardContains = new GameObject[5];  //!< マークの不透明度を操作するためのコンテナ

    #endregion




    #region public methods

    public PanelRankReward(Transform tr)
    {
        for (int i = 0; i < SelRhythmRewardController.PartNum; i++)
        {
            // Each cell i is expected at Grid{i}/_Sprite{i}/_Panel, e.g. Grid2/_Sprite2/_Panel for
            // i = 2; this lookup goes through SafeFind while the rest of the class uses FindChild.
            this.m_rewardContains[i] = tr.SafeFind("_SpriteReward/ListRankReward/Grid" + i + "/_Sprite" + i + "/_Panel").gameObject;    // マークの不透明度を操作するためのコンテナ
        }
        // The complete marker is taken from the first grid cell only, not from every cell.
        this.m_SpriteComplete = tr.FindChild("_SpriteReward/ListRankReward/Grid0/_Sprite0/_Panel/SpriteComplete").GetComponent<UISprite>();    // コンプリートスプライト
        this.m_LabelHighScore = tr.FindChild("_SpriteReward/LabelHighScore").GetComponent<UILabel>();    // 最高スコアラベル
        this.m_LabelHighRank = tr.FindChild("_SpriteReward/LabelHighRank").GetComponent<UILabel>();    // 最高ランクラベル
        this.m_scrollPanel = tr.FindChild("_SpriteReward/ListRankReward").GetComponent<ScrollViewLoopCtrl>();    // スクロールパネル
    }

    #endregion
}

/// <summary>
/// Binds the combo reward page: max combo label, option icon, looping list, a panel per grid cell,
/// and a combo label per part that lives outside the list under _SpriteCombo.
/// </summary>
class PanelComboReward
{
    #region public fields

    public UILabel m_LabelMaxCombo;
    public UISprite m_SpriteOptionIcon;
    public ScrollViewLoopCtrl m_scrollPanel;
    public GameObject[] m_PanelCombo = new GameObject[5];
    public GameObject[] m_LabelCombo = new GameObject[5];

    #endregion




    #region public methods

    public PanelComboReward(Transform tr)
    {
        this.m_LabelMaxCombo = tr.FindChild("_SpriteReward/LabelMaxCombo").GetComponent<UILabel>();
        this.m_SpriteOptionIcon = tr.FindChild("_SpriteReward/SpriteOptionIcon").GetComponent<UISprite>();
        this.m_scrollPanel = tr.FindChild("_SpriteReward/ListComboReward").GetComponent<ScrollViewLoopCtrl>();    // スクロールパネル
        for (int i = 0; i < SelRhythmRewardController.PartNum; i++)
        {
            // Cell paths use _SpriteBase{i}/Panel, so cell 1 resolves to Grid1/_SpriteBase1/Panel;
            // both loops stop at PartNum, which must stay within the five-slot arrays.
            this.m_PanelCombo[i] = tr.FindChild("_SpriteReward/ListComboReward/Grid" + i + "/_SpriteBase" + i + "/Panel").gameObject;
        }
        for (int i = 0; i < SelRhythmRewardController.PartNum; i++)
        {
            this.m_LabelCombo[i] = tr.FindChild("_SpriteCombo/LabelCombo" + i).gameObject;
        }
    }
    #endregion
}

class PanelSpecialReward
{
    #region public fields

    public UILabel m_LabelPlayNum;
    public UILabel m_LabelPlayNumInfo;
    public ScrollViewLoopCtrl m_scrollPanel;  //!< スクロールパネル
    public GameObject[] m_rewardContains = new GameObject[5];  //!< マークの不透明度を操作するためのコンテナ

    #endregion




    #region public methods

    public PanelSpecialReward(Transform tr)
    {
        for (int i = 0; i < SelRhythmRewardController.PartNum; i++)
        {
            // Special reward cells use a _Container{i} child directly under each grid, unlike the
            // rank page's nested _Sprite{i}/_Panel path.
            this.m_rewardContains[i] = tr.FindChild("_SpriteReward/ListSpecialReward/Grid" + i + "/_Container" + i).gameObject;    // マークの不透明度を操作するためのコンテナ
        }
        this.m_LabelPlayNum = tr.FindChild("_SpriteReward/LabelPlayNum").GetComponent<UILabel>();
        this.m_LabelPlayNumInfo = tr.FindChild("_SpriteReward/LabelPlayNumInfo").GetComponent<UILabel>();
        this.m_scrollPanel = tr.FindChild("_SpriteReward/ListSpecialReward").GetComponent<ScrollViewLoopCtrl>();    // スクロールパネル
    }

    #endregion
}

class PanelInteriorReward
{
    /// <summary>
    /// Wraps one interior reward item. All four widgets sit under Container/SpriteInteriorReward0
    /// of the given transform, while the item's base object is taken one level up.
    /// </summary>
    public class PanelInterior
    {
        #region public fields

        public GameObject m_baseObj;
        public UISprite m_SpriteInteriorReward;
        public UITexture m_TextureReward;
        public UISprite m_SpriteOption;
        public UILabel m_LabelInfo;

        #endregion




        #region public methods

        public PanelInterior(Transform tr)
        {
            // The base object is the parent of tr, so activating or deactivating m_baseObj also
            // covers any siblings of tr.
            this.m_baseObj = tr.parent.gameObject;
            this.m_SpriteInteriorReward = tr.FindChild("Container/SpriteInteriorReward0").GetComponent<UISprite>();
            this.m_TextureReward = tr.FindChild("Container/SpriteInteriorReward0/TextureReward").GetComponent<UITexture>();
            this.m_SpriteOption = tr.FindChild("Container/SpriteInteriorReward0/SpriteOption").GetComponent<UISprite>();
            this.m_LabelInfo = tr.FindChild("Container/SpriteInteriorReward0/LabelInfo").GetComponent<UILabel>();
        }

        #endregion
    }

    #region public fields

    public GameObject m_SpriteComplete;  //!< コンプリートスプライト
    public UILabel m_LabelUnlockNum;
    public UILabel m_LabelMaxCombo;
    public UILabel m_LabelHighRank;
    public ScrollViewLoopCtrl m_scrollPanel;  //!< スクロールパネル
    public UISprite m_SpriteOptionIcon;
    public GameObject[] m_rewardContains = new GameObject[5];  //!< マークの不透明度を操作するためのコンテナ
    public int[] m_maxInteriorNum = new int[5];
    public int[] m_unlockInteriorNum = new int[5];

    #endregion




    #region public methods

    /// <summary>
    /// Fills the scroll list, the three labels, the option icon and one _Container{i} per grid cell
    /// below PartNum.
    /// </summary>
    public PanelInteriorReward(Transform tr)
    {
        this.m_scrollPanel = tr.FindChild("_SpriteReward/ListInteriorReward").GetComponent<ScrollViewLoopCtrl>();    // スクロールパネル
        this.m_LabelUnlockNum = tr.FindChild("_SpriteReward/LabelUnlockNum").GetComponent<UILabel>();
        this.m_LabelMaxCombo = tr.FindChild("_SpriteReward/LabelMaxCombo").GetComponent<UILabel>();
        this.m_LabelHighRank = tr.FindChild("_SpriteReward/LabelHighRank").GetComponent<UILabel>();
        this.m_SpriteOptionIcon = tr.FindChild("_SpriteReward/SpriteOptionIcon").GetComponent<UISprite>();

        for (int i = 0; i < SelRhythmRewardController.PartNum; i++)
        {
            this.m_rewardContains[i] = tr.FindChild("_SpriteReward/ListInteriorReward/Grid" + i + "/_Container" + i).gameObject;    // マークの不透明度を操作するためのコンテナ
        }
    }

    #endregion
}

/// <summary>
/// Mirrors PanelComboReward path for path, binding the same widget names under the tap-game page's
/// root.
/// </summary>
class PanelTapGameReward
{
    #region public fields

    public UILabel m_LabelMaxCombo;
    public UISprite m_SpriteOptionIcon;
    public ScrollViewLoopCtrl m_scrollPanel;
    public GameObject[] m_PanelCombo = new GameObject[5];
    public GameObject[] m_LabelCombo = new GameObject[5];

    #endregion




    #region public methods

    public PanelTapGameReward(Transform tr)
    {
        this.m_LabelMaxCombo = tr.FindChild("_SpriteReward/LabelMaxCombo").GetComponent<UILabel>();
        this.m_SpriteOptionIcon = tr.FindChild("_SpriteReward/SpriteOptionIcon").GetComponent<UISprite>();
        this.m_scrollPanel = tr.FindChild("_SpriteReward/ListComboReward").GetComponent<ScrollViewLoopCtrl>();    // スクロールパネル
        for (int i = 0; i < SelRhythmRewardController.PartNum; i++)
        {
            this.m_PanelCombo[i] = tr.FindChild("_SpriteReward/ListComboReward/Grid" + i + "/_SpriteBase" + i + "/Panel").gameObject;
        }
        for (int i = 0; i < SelRhythmRewardController.PartNum; i++)
        {
            this.m_LabelCombo[i] = tr.FindChild("_SpriteCombo/LabelCombo" + i).gameObject;
        }
    }

    #endregion
}

/// <summary>
/// Binds the world information block, with its musical, flavour text and vocal labels, plus an info
/// label beside it; the block's root GameObject is kept as well as its labels.
/// </summary>
class PanelWorld
{
    #region public fields

    public GameObject m_worldInformation;
    public UILabel m_musicalLabel;
    public UILabel m_flavorText;
    public UILabel m_vocalLabel;
    public UILabel m_infoLabel;

    #endregion




    #region public methods

    public PanelWorld(Transform tr)
    {
        this.m_worldInformation = tr.FindChild("_SpriteReward/WorldInformation").gameObject;
        this.m_musicalLabel = tr.FindChild("_SpriteReward/WorldInformation/MusicalLabel").GetComponent<UILabel>();
        this.m_flavorText = tr.FindChild("_SpriteReward/WorldInformation/FlavorText").GetComponent<UILabel>();
        this.m_vocalLabel = tr.FindChild("_SpriteReward/WorldInformation/VocalLabel").GetComponent<UILabel>();
        this.m_infoLabel = tr.FindChild("_SpriteReward/InfoLabel").GetComponent<UILabel>();
    }

    #endregion
}

#endregion

namespace Rhythm
{
    /// <summary>
    /// Plays the selected song's preview through its own CRI Atom player, or a named BGM through
    /// AdxSoundManager, advancing at most one STEP per Update. Requests are compared by cpk name,
    /// so repeating a request for the same song causes no reload.
    /// </summary>
    public class SelRhythmSoundContoroller : MonoBehaviour
    {
        /// <summary>
        /// MUSICAL resolves cpk names from the prefixes and plays on the private player; BGM uses
        /// the prefixes as names and plays through AdxSoundManager; NONE marks an empty request.
        /// </summary>
        public enum SOUND_TYPE
        {
            NONE = 0,    //!< なし
            MUSICAL,    //!< 楽曲
            BGM,    //!< BGM
        }

        /// <summary>
        /// Each *_POLLING step waits on an outside condition, and every path ends back at
        /// REQUEST_POLLING, the idle state.
        /// </summary>
        enum STEP
        {
            NONE = 0,
            INIT,    //!< 初期化中
            REQUEST_POLLING,    //!< リクエスト待機中
            SETUP_BIND,    //!< バインド中
            SETUP_BIND_POLLING,    //!< バインド待機中
            SETUP_SOUND_FILE,    //!< 音源ファイル登録中
            SETUP_SOUND_FILE_POLLING,    //!< 音源ファイル登録待機中
            START_SOUND,    //!< サウンド再生
            STOP_SOUND,    //!< サウンド停止
            STOP_SOUND_POLLING,    //!< サウンド停止待機中
            SETUP_UNBIND,    //!< バインド解除中
            SETUP_UNBIND_POLLING,    //!< バインド解除待機中
        }

        #region private fields

        /// <summary>
        /// Created in INIT and released by DisposeSound; null before the first Update and after
        /// disposal.
        /// </summary>
        private CriAtomExPlayer m_atom_player = null;
        /// <summary>
        /// Handle returned by Prepare, polled in SETUP_SOUND_FILE_POLLING until it reports Playing.
        /// </summary>
        private CriAtomExPlayback m_playback;

        private SelRhythmSoundContoroller.STEP m_step = STEP.INIT;
        private SelRhythmSoundContoroller.STEP m_oldStep = STEP.NONE;

        /// <summary>
        /// Request fields are written by callers. The current fields describe what Update has
        /// loaded or is loading, and only Update and StopSoundForce write them.
        /// </summary>
        private string m_requestSoundFileName = string.Empty;
        private string m_requestSoundCpkName = string.Empty;
        private SOUND_TYPE m_requestSoundType = SOUND_TYPE.NONE;
        private string m_currentSoundFileName = string.Empty;
        /// <summary>
        /// Static, so it is shared by every instance and survives a destroyed one. It holds the
        /// sound entries followed by the note entries bound in SETUP_BIND, and INIT unbinds any
        /// leftovers before going idle.
        /// </summary>
        private static List<MasterData.CpkVersion> m_currentCpkList = null;
        private string m_currentSoundCpkName = string.Empty;
        private SOUND_TYPE m_currentSoundType = SOUND_TYPE.NONE;
        /// <summary>
        /// True from START_SOUND until STOP_SOUND_POLLING sees the player stop; it decides whether
        /// a changed request must first stop playback.
        /// </summary>
        private bool m_isPlaySound = false;
        /// <summary>
        /// Set on each start and never cleared by this class, so it stays true after the first
        /// start.
        /// </summary>
        private bool m_isPlaySoundFirst = false;
        private string m_requestNoteFileName = string.Empty;
        private string m_requestNoteCpkName = string.Empty;
        private string m_currentNoteFileName = string.Empty;
        private string m_currentNoteCpkName = string.Empty;

        #endregion




        #region public properties

        public bool isPlaySoundFirst
        {
            get
            {
                return this.m_isPlaySoundFirst;
            }
        }

        /// <summary>
        /// True only while idle, not while loading, starting or stopping.
        /// </summary>
        public bool isRequestPolling
        {
            get
            {
                return this.m_step == STEP.REQUEST_POLLING;
            }
        }

        /// <summary>
        /// Compares cpk names only, not file names or type, so two prefixes that map to the same
        /// cpks count as finished without a reload. After StopSound it turns true once the current
        /// names have been emptied to match the empty request.
        /// </summary>
        public bool isRequestFinished
        {
            get
            {
                return (this.m_step == STEP.REQUEST_POLLING && this.m_currentSoundCpkName == this.m_requestSoundCpkName && this.m_currentNoteCpkName == this.m_requestNoteCpkName);
            }
        }

        #endregion




        #region public methods

        /// <summary>
        /// Only records the request; nothing loads until Update sees the new cpk names. For BGM the
        /// prefixes serve as cpk names, so RequestSound("x", "y", SOUND_TYPE.BGM) later calls
        /// PlayBgm("x") without binding any archive.
        /// </summary>
        public void RequestSound(string soundPrefix_, string notePrefix_, SOUND_TYPE _type = SOUND_TYPE.MUSICAL)
        {
            this.m_requestSoundType = _type;
            this.m_requestSoundFileName = soundPrefix_;
            this.m_requestNoteFileName = notePrefix_;

            switch (_type)
            {
                case SOUND_TYPE.BGM:
                    this.m_requestSoundCpkName = soundPrefix_;
                    this.m_requestNoteCpkName = notePrefix_;
                    break;
                case SOUND_TYPE.MUSICAL:
                default:
                    // A request made while a song is still loading replaces the target;
                    // START_SOUND notices the sound cpk mismatch and unbinds instead of playing.
                    this.m_requestSoundCpkName = UserStatus.GetSoundCpkNameBySoundPrefix(soundPrefix_);
                    this.m_requestNoteCpkName = UserStatus.GetNoteCpkNameByNotePrefix(notePrefix_);
                    break;
            }
        }

        /// <summary>
        /// Clears the request to empty names. The next idle Update sees the mismatch, stops and
        /// unbinds anything current, and settles with empty current names.
        /// </summary>
        public void StopSound()
        {
            this.m_requestSoundFileName = string.Empty;
            this.m_requestSoundCpkName = string.Empty;
            this.m_requestNoteFileName = string.Empty;
            this.m_requestNoteCpkName = string.Empty;
            this.m_requestSoundType = SOUND_TYPE.NONE;
        }

        /// <summary>
        /// Jumps straight to STOP_SOUND from whatever step is running, even mid-load. StopSound
        /// runs first, so the copies below leave the current names empty, matching the request.
        /// </summary>
        public void StopSoundForce()
        {
            this.StopSound();
            this.m_currentSoundFileName = this.m_requestSoundFileName;
            this.m_currentNoteFileName = this.m_requestNoteFileName;
            this.m_currentSoundCpkName = this.m_requestSoundCpkName;
            this.m_currentNoteCpkName = this.m_requestNoteCpkName;
            this.m_step = STEP.STOP_SOUND;
        }
        #endregion
        /// <summary>
        /// Releases only the player; the static cpk list stays bound until another controller's
        /// INIT unbinds it.
        /// </summary>
        private void OnDestroy()
        {
            this.DisposeSound();
        }

        /// <summary>
        /// The null check and reset make a second call a no-op, e.g. OnDestroy running after an
        /// explicit call.
        /// </summary>
        public void DisposeSound()
        {
            if (this.m_atom_player != null)
            {
                this.m_atom_player.Stop();
                this.m_atom_player.Dispose();
                this.m_atom_player = null;
            }
        }

        private void Update()
        {
            if (this.m_oldStep != this.m_step)
            {
                this.m_oldStep = this.m_step;
            }

            switch (this.m_step)
            {
                case STEP.INIT:
                    // The player is set to loop the preview and is given a fader with the fade-out
                    // and fade-in times below; the constructor arguments and renderer type are
                    // passed as given.
                    this.m_atom_player = new CriAtomExPlayer(256, 4);
                    this.m_atom_player.SetSoundRendererType(CriAtomEx.SoundRendererType.Asr);
                    this.m_atom_player.Loop(true);
                    this.m_atom_player.AttachFader();
                    this.m_atom_player.SetFadeOutTime(500);
                    this.m_atom_player.SetFadeInTime(1000);
                    AdxSoundManager instance = AdxSoundManager.GetInstance(true);
                    // Volume is read once here from the BGM settings, 0 when BGM is muted; this
                    // class never sets it again.
                    this.m_atom_player.SetVolume((!instance.m_muteBGM) ? instance.m_volumeBGM : 0f);
                    this.m_atom_player.UpdateAll();

                    // A non-empty static list means an earlier controller left archives bound, so
                    // they are unbound before going idle.
                    if (m_currentCpkList != null && m_currentCpkList.Count > 0)
                    {
                        this.m_step = STEP.SETUP_UNBIND;
                    }
                    else
                    {
                        this.m_step = STEP.REQUEST_POLLING;
                    }
                    break;

                case STEP.REQUEST_POLLING:
                    // Only cpk names are compared, so a request for other files in the same cpk
                    // pair is not reloaded.
                    if (this.m_currentSoundCpkName != this.m_requestSoundCpkName || this.m_currentNoteCpkName != this.m_requestNoteCpkName)
                    {
                        // A playing sound is stopped and unbound first; the request is picked up
                        // on a later pass, after SETUP_UNBIND has emptied the current names.
                        if (this.m_isPlaySound == true)
                        {
                            this.m_step = STEP.STOP_SOUND;
                        }
                        else
                        {
                            this.m_currentSoundFileName = this.m_requestSoundFileName;
                            this.m_currentNoteFileName = this.m_requestNoteFileName;
                            this.m_currentSoundType = m_requestSoundType;
                            switch (this.m_currentSoundType)
                            {
                                // BGM takes the names as they are and skips binding, going
                                // straight to START_SOUND.
                                case SOUND_TYPE.BGM:
                                    this.m_currentSoundCpkName = this.m_requestSoundCpkName;
                                    this.m_currentNoteCpkName = this.m_requestNoteCpkName;
                                    if (this.m_currentSoundFileName == string.Empty && this.m_currentNoteFileName == string.Empty)
                                    {
                                        this.m_step = STEP.REQUEST_POLLING;
                                    }
                                    else
                                    {
                                        this.m_step = STEP.START_SOUND;
                                    }
                                    break;
                                case SOUND_TYPE.MUSICAL:
                                default:
                                    // An empty request with nothing playing settles at once with
                                    // empty current names, which also makes isRequestFinished
                                    // true.
                                    if (this.m_currentSoundFileName == string.Empty && this.m_currentNoteFileName == string.Empty)
                                    {
                                        this.m_step = STEP.REQUEST_POLLING;
                                        this.m_currentSoundCpkName = string.Empty;
                                        this.m_currentNoteCpkName = string.Empty;
                                    }
                                    else
                                    {
                                        this.m_step = STEP.SETUP_BIND;
                                        // The current cpk names are derived from the copied file
                                        // names, and the bind steps look up archives by them.
                                        this.m_currentSoundCpkName = UserStatus.GetSoundCpkNameBySoundPrefix(this.m_currentSoundFileName);
                                        this.m_currentNoteCpkName = UserStatus.GetNoteCpkNameByNotePrefix(this.m_currentNoteFileName);
                                    }
                                    break;
                            }
                        }
                    }
                    break;

                case STEP.SETUP_BIND:
                    {
                        // Cpk versions are filtered by server time; with no host the time is
                        // forced to 0 before the lookup.
                        int nowTime = Singleton<UserStatus>.GetInstance().playerBasic.now();
						var rm = MonoSingleton<RequestManager> .GetInstance();
						if (rm.isNoHost){
							nowTime = 0;
						}
                        List<MasterData.CpkVersion> _sounds = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast(this.m_currentSoundCpkName, nowTime);
                        List<MasterData.CpkVersion> _notes = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast(this.m_currentNoteCpkName, nowTime);
                        // The note entries are appended to the sound list, so binding order is all
                        // sound entries, then all note entries.
                        SelRhythmSoundContoroller.m_currentCpkList = _sounds;
                        SelRhythmSoundContoroller.m_currentCpkList.AddRange(_notes);

                        // Fewer than two entries means at least one of the sound or note archives
                        // was not found; the error is logged, but binding goes on with whatever
                        // was found.
                        if (SelRhythmSoundContoroller.m_currentCpkList.Count < 2)
                        {
                            Debug.Log("cant find cpk [ " + m_currentSoundCpkName + " ]");
                            Debug.Log("cant find cpk [ " + m_currentNoteCpkName + " ]");
                            Debug.LogError("error SelRhythmSoundContoroller : cant find cpk.");
                        }

                        foreach (MasterData.CpkVersion _cpk in SelRhythmSoundContoroller.m_currentCpkList)
                        {
                            Debug.Log("SelRhythmSoundController Bind Order : " + _cpk.cpk_file_name);
                            // Each entry is bound with its own priority; this loop does not wait,
                            // SETUP_BIND_POLLING does.
                            AdxFileManager.GetInstance(true).BindCpkFile(_cpk.cpk_file_name, _cpk.priority);
                        }
                    }
                    this.m_step = STEP.SETUP_BIND_POLLING;
                    break;

                case STEP.SETUP_BIND_POLLING:
                    // Waits across frames until the file manager reports every bind complete.
                    if (AdxFileManager.GetInstance(true).IsBindCpkFileAll())
                    {
                        this.m_step = STEP.SETUP_SOUND_FILE;
                    }
                    break;

                case STEP.SETUP_SOUND_FILE:
                    {
                        string awb_path = string.Empty;
                        string acb_file = string.Empty;
                        string acf_file = string.Empty;
                        // Only the acb name is used afterwards; the awb and acf outputs are
                        // discarded. The 0f argument is passed as given.
                        RhythmSoundController.MakeSoundFileName(this.m_currentSoundFileName, this.m_currentNoteFileName, 0f, ref awb_path, ref acb_file, ref acf_file);
                        // The cue sheet is read through the file manager's binder, which is why
                        // binding has to finish first.
                        this.m_atom_player.SetFile(AdxFileManager.GetInstance(true).GetBinder(), acb_file);
                        this.m_atom_player.SetFormat(CriAtomEx.Format.HCA);
                        this.m_playback = this.m_atom_player.Prepare();
                    }
                    this.m_step = STEP.SETUP_SOUND_FILE_POLLING;
                    break;

                case STEP.SETUP_SOUND_FILE_POLLING:
                    // Waits until the prepared playback reports Playing before moving on.
                    if (this.m_playback.GetStatus() == CriAtomExPlayback.Status.Playing)
                    {
                        this.m_step = STEP.START_SOUND;
                    }
                    break;

                case STEP.START_SOUND:
                    // A request that changed during loading is caught here by sound cpk name; the
                    // loaded archives are unbound without playing, and the new request is handled
                    // from idle.
                    if (this.m_currentSoundCpkName != this.m_requestSoundCpkName)
                    {
                        this.m_step = STEP.SETUP_UNBIND;
                    }
                    else
                    {
                        if (this.m_isPlaySound == false)
                        {
                            // On a start with nothing already playing, the global BGM cue sheet is
                            // stopped so it does not overlap the preview.
                            AdxSoundManager.GetInstance(true).Stop(AdxSoundManager.CueSheetType.BGM);
                        }
                        this.m_isPlaySound = true;
                        this.m_isPlaySoundFirst = true;
                        switch (this.m_currentSoundType)
                        {
                            case SOUND_TYPE.BGM:
                                AdxSoundManager.GetInstance(true).PlayBgm(this.m_currentSoundFileName, true);
                                break;
                            case SOUND_TYPE.MUSICAL:
                            default:
                                this.m_atom_player.Start();
                                break;
                        }
                        this.m_step = STEP.REQUEST_POLLING;
                    }
                    break;

                case STEP.STOP_SOUND:
                    // Both the private player and the global BGM are stopped, since a BGM-type
                    // request plays through AdxSoundManager rather than the player.
                    this.m_atom_player.Stop();
                    AdxSoundManager.GetInstance(true).Stop(AdxSoundManager.CueSheetType.BGM);
                    this.m_step = STEP.STOP_SOUND_POLLING;
                    break;

                case STEP.STOP_SOUND_POLLING:
                    // Only the private player's status is checked; the manager's BGM stop is not
                    // waited for.
                    if (this.m_atom_player.GetStatus() != CriAtomExPlayer.Status.Playing)
                    {
                        this.m_isPlaySound = false;
                        this.m_step = STEP.SETUP_UNBIND;
                    }
                    break;

                // Runs after a stop, after a request changed mid-load, and at startup with
                // leftover binds; in every case it ends idle with empty current names.
                case STEP.SETUP_UNBIND:
                    // The list is null until a first SETUP_BIND in any instance, so this check
                    // covers an unbind before anything was ever bound.
                    if (SelRhythmSoundContoroller.m_currentCpkList != null)
                    {
                        foreach (MasterData.CpkVersion _cpk in m_currentCpkList)
                        {
                            AdxFileManager.GetInstance(true).UnblindCpk(_cpk.cpk_file_name);
                        }
                        // Clearing the shared list keeps the next INIT from unbinding the same
                        // entries again.
                        SelRhythmSoundContoroller.m_currentCpkList.Clear();
                    }

                    // Emptying the current names makes REQUEST_POLLING compare against the request
                    // again, so a request still pending is loaded from scratch.
                    this.m_currentSoundFileName = string.Empty;
                    this.m_currentSoundCpkName = string.Empty;
                    this.m_currentNoteFileName = string.Empty;
                    this.m_currentNoteCpkName = string.Empty;
                    this.m_step = STEP.REQUEST_POLLING;
                    break;

                default:
                    break;
            }
        }
    }
}
