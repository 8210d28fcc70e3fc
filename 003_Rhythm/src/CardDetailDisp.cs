/*
 * Drives a card detail popup for the NGUI interface. InitHierarchy resolves every child widget by
 * path once and chooses the option frame for the DetailType. Setting or SettingGachaCharaSelect
 * then stores a card list and an index. SettingInternal picks the card and, in album mode, its
 * before-awake, after-awake and max-parameter variants. CardDataSetting fills the labels, icons,
 * gauges and texture from the variant chosen by m_infoMode. Paging clones MainFrame and slides the
 * old and new frames past each other. Button presses go through one guarded coroutine that may run
 * the caller's request coroutine and finally fades out and destroys the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UniRx;

/// <summary>
/// HeaderFrame, MainFrame and TabButtonMng are public and must be assigned before InitHierarchy
/// runs, because it dereferences all three without checks; every other widget reference is looked
/// up from them or from this transform.
/// </summary>
public class CardDetailDisp : MonoBehaviour
{
    /// <summary>
    /// NONE is the unset value: InitHierarchy treats any other value as "already initialised" and
    /// returns early. The remaining values decide which option frame is visible and whether
    /// album-only voice, drama and AR features are built.
    /// </summary>
    public enum DetailType
    {
        NONE,
        DEFAULT,
        CAST,
        ALBUM,
        GACHA_SELECT,
        GACHA_LINEUP,
    }

    // ユーザーからコールバックするタイプ
    public enum RequestCallbackType
    {
        NONE = 0,           // ダミー
        BUY,                // 購入
        BUY_NG,             // 購入NG（ロック）
        BUY_NG2,            // 購入NG（デッキ中）
        LOCK,               // ロック
        UNLOCK,             // アンロック
        SPECIAL_SHOW_ON,    // カード表示Onリクエスト
        SPECIAL_SHOW_OFF,   // カード表示Offリクエスト
        SPECIAL_SHOW_NG,    // カード表示NG（レアリティ有り）
        SPECIAL_SHOW_NG2,   // カード表示NG（未覚醒）
        SPECIAL_SHOW_NG3,   // カード表示NG（レボルカード）
        BUY_NG3,            // 購入NG(レボルカード)
    }

    /// <summary>
    /// CardDataSetting maps AWAKE_AFTER, AWAKE_BEFORE and ORIGINAL_MAX to the cached album
    /// variants; every other value shows DispCardData itself. SPECIAL and DRAMA also swap the
    /// detail frame for the voice or drama frame.
    /// </summary>
    public enum INFO_MODE
    {
        AWAKE_BEFORE = 0,   // 覚醒前
        AWAKE_AFTER,        // 覚醒後
        ORIGINAL,           // オリジナル情報
        ORIGINAL_MAX,       // オリジナルで最大状態のカード情報（カード詳細用)
        SPECIAL,            // カードの特別な演出
        DRAMA,              // ドラマ
    };

    private enum RESULT_ANIM_TYPE
    {
        RESULT,
        LEVELUP,
    }

    // ラベルリストの識別ID
    private enum LABEL_LIST_ID
    {
        NAME = 0,
        LV_NOW,
        LV_MAX,
        LV_UP,
        PERFORM,
        PERFORM_UP,
        STAMINA,
        STAMINA_UP,
        LOVE_LV,
        LOVE_UP,
        FRIEND_NOW,
        FRIEND_MAX,
        FRIEND_UP,
        SKL_NAME,
        SKL_LV_NOW,
        SKL_LV_MAX,
        SKL_LV_UP,
        SKL_DETAIL,
        LSKL_NAME,
        LSKL_DETAIL,
        LOCK_BTN_DETAIL,
        SUB_NAME,
        SPECIAL_BTN_DETAIL,
        EVE_BONUS_POINT_UP,
        EVE_BONUS_TICKET_UP,
        LV_TITLE,
        LV_SLASH,
        AWAKE_STATUS,
        TALK_POINT_MAX
    };

    /// <summary>
    /// Tab indexes as reported by TabButtonManager: 0 status, 1 voice, 2 drama. SetModeTab turns
    /// them into INFO_MODE values.
    /// </summary>
    enum TAB_INFO_MODE
    {
        STATUS,
        VOICE,
        DRAMA,
    }

    // Nameラベル
    private readonly int LabelNameSubDefaultWidth = 390;
    /// <summary>
    /// X offset given to the sub-name label when a sub-name exists; with no sub-name the label goes
    /// back to x = 0.
    /// </summary>
    private readonly float LabelNameSubHosei = 20;

    // リクエストコールバック
    public delegate IEnumerator onRequestCoroutine(RequestCallbackType rct);
    /// <summary>
    /// Assigned only when Setting receives a non-null callback, which is also the only path that
    /// activates the buy, lock and special buttons that lead to it.
    /// </summary>
    onRequestCoroutine m_onRequestCoroutine = null;

    // カテゴリーのアタッチチェック/////////////////////////////////////////
    public Transform HeaderFrame;
    public Transform MainFrame;
    public TabButtonManager TabButtonMng;
    /// <summary>
    /// Put on m_TexChara whenever the shown card's ShowAwakeState is REVOL.
    /// </summary>
    public Material RevolMaterial = null;

    /// <summary>
    /// Captured from m_TexChara in InitHierarchy before any card is shown, so non-revol cards can
    /// get both the original material and shader back after a revol card replaced them.
    /// </summary>
    private Material DefaultMaterial;
    private Shader DefaultShader;
    //////////////////////////////////////////////////////////////////////

    // 詳細/音声の切り替え
    private Transform DetailFrame;
    private Transform VoiceFrame;
    private Transform DramaFrame;
    private Transform VoicePlayer;

    // オプションフレーム
    private Transform CastOptionFrame;
    private Transform AlbumOptionFrame;
    private Transform GachaOptionFrame;

    private static readonly Color DefaultLevelLabelColor = Color.black;
    private static readonly Color OverLimitLevelLabelColor = new Color32(255, 255, 0x00, 255);
    private static readonly Color OverLimitLevelLabelEffectColor = new Color32(0x98, 0x23, 0x4b, 255);

    /// <summary>
    /// Indexed directly by CardData.awake for the talk-point frame, so awake must be 0, 1 or 2 when
    /// that frame is filled.
    /// </summary>
    private static readonly string[] AWAKE_STATE_STR = {
        "未覚醒",
        "覚醒",
        "スター覚醒",
    };

    /// <summary>
    /// Besides selecting the mode, this doubles as the one-time-initialisation flag checked at the
    /// top of InitHierarchy.
    /// </summary>
    private DetailType m_detailType; //何モード

    //ラベルリスト(リンク設定はMAINにする)
    public UILabel[] LabelList = new UILabel[(int)LABEL_LIST_ID.TALK_POINT_MAX + 1];
    private UILabel m_TitleLabel;
    private UILabel m_RarityUpLabel;

    private UITexture m_TexChara;

    private UISprite m_TypeIcon;
    private UISprite m_RarityLabel;
    private UISprite m_RarityStar;
    private UISprite m_LockIcon;
    private UISprite m_LockIconSub;
    private UISprite m_CanRevolIcon;
    private UISprite m_ExpGageSprite;
    private UISprite m_SkillIcon;
    private UISprite m_LeaderSkillIcon;
    private UISprite m_ShowTypeIcon;
    private UISprite m_ShowTypeIconSub;
    private UISprite m_SpriteSubIcon;

    private UISprite m_SpriteEventBonus;
    private UILabel m_LabelEventBonusPointTitle;
    private UILabel m_LabelEventBonusTicketTitle;

    private GameObject m_CombiCardIcon;

    // 限界突破１-５
    private Transform m_LimitBreakFrame;
    private Transform m_TalkPointFrame;
    private Transform m_TalkPointGageBase;

    private UILabel m_LabelNameSub;

    //ボタン
    private UIButtonCustom m_BuyButton;
    private UIButtonCustom m_LockButton;
    private UIButtonCustom m_SpecialButton;
    private UIButton m_ArrowLeftButton;
    private UIButton m_ArrowRightButton;
    private UIButtonCustom m_GachaCharaSelectButton;

    private GameObject m_GachaBase;

    private UIButtonCustom m_CardFrameButton;

    //マスクオブジェクト
    private GameObject m_frontGuardMask = null;

    //カード表示
    UITexture cardDispTex;
    List<UITweener> cardDispTweenList;

    // ボイス関連.
    private CardDetailVoice m_cardDetailVoice = null;

    // ドラマ関連
    private CardDetailDrama m_cardDetailDrama = null;

    // 端末でのお気に入り更新対応
    int m_isLockByLocal;
    /// <summary>
    /// Forwards the drama panel's stream. It can only be read after InitHierarchy ran in ALBUM
    /// mode, the only path that assigns m_cardDetailDrama.
    /// </summary>
    public IObservable<string> OnClickPlayStroy
    {
        get
        {
            return m_cardDetailDrama.OnClickPlayStory;
        }
    }

    /// <summary>
    /// One loader is reused for every card; each request passes m_TexChara by ref and gets
    /// OnFinishedLoadTex as its completion callback.
    /// </summary>
    TextureAssetCallBackCustom m_TextureAssetCallBackCustom = new TextureAssetCallBackCustom();

    /// <summary>
    /// The list is kept by reference from Setting. m_dispCardIndex is its current position and
    /// always stays in range through the wrap-around arithmetic in ChangeMainFrame.
    /// </summary>
    List<CardData> m_dispCardList;
    int m_dispCardIndex;
    /// <summary>
    /// Valid only after Setting or SettingGachaCharaSelect has stored a list; the index must be
    /// within it.
    /// </summary>
    public CardData DispCardData
    {
        get { return m_dispCardList[m_dispCardIndex]; }
    }
    /// <summary>
    /// Album-mode variants filled by SettingInternal: the maximum-parameter version of the card and
    /// the cards before and after awakening. Either awake variant is null when the card has no such
    /// counterpart.
    /// </summary>
    CardData m_origMaxCardData;
    CardData m_awakeBefCardData;
    CardData m_awakeAftCardData;

    // デッキ内の1枚か
    bool m_isDeckCard = false;
    // レボルカードか
    bool m_isPrivate = false;

    /// <summary>
    /// Changed only by SetModeTab. Its starting value ORIGINAL makes non-album modes show
    /// DispCardData directly.
    /// </summary>
    INFO_MODE m_infoMode = INFO_MODE.ORIGINAL;

    bool bStartActive;

    // 単体カード表示機能
    private CardDispExtraBaseMain m_extraBaseMain;
    private CardDispMulti m_cardDispMulti;
    private CardDispARBaseMain m_arBaseMain;

    // フレームの切替行動中
    bool m_isChangeAction = false;

    /// <summary>
    /// Shared guard for both button coroutines. It is reset only when the popup does not close, so
    /// once a closing fade starts every later press is ignored until the object is destroyed.
    /// </summary>
    bool isActiveByCoroutine = false;

    void Awake()
    {
    }

    /// <summary>
    /// Init here uses DEFAULT. If the caller already initialised with another type, the
    /// InitHierarchy part returns early and only the reparenting and alpha reset run again.
    /// </summary>
    void Start()
    {
        Init();
    }

    void Update()
    {
    }

    // 表示キャラの切替カーソルイベント
    public void OnClickCursor()
    {
        if (!m_isChangeAction)
        {
            StartCoroutine(ChangeMainFrame(UIButton.current == m_ArrowRightButton ? 1 : -1));
        }
    }

    // 表示キャラの切替フリックイベント
    public void OnFlickFrameL()
    {
        if (m_dispCardList.Count > 1 && !m_isChangeAction)
        {
            StartCoroutine(ChangeMainFrame(-1));
        }
    }
    public void OnFlickFrameR()
    {
        if (m_dispCardList.Count > 1 && !m_isChangeAction)
        {
            StartCoroutine(ChangeMainFrame(1));
        }
    }

    // 表画像
    public UIButtonCustom GetCardFrameButton()
    {
        return m_CardFrameButton;
    }

    // 表示フレームの切替
    IEnumerator ChangeMainFrame( int moveIndex )
    {
        AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_09", false);

        m_isChangeAction = true;

        // Opposite sign to moveIndex: the new card enters from the side the user is moving
        // towards.
        int moveVec = moveIndex > 0 ? -1 : 1;
        Vector3 basePosition = MainFrame.transform.localPosition;

        // Instantiated before SettingInternal runs, so the copy still shows the old card while it
        // slides out.
        GameObject FrameCopy = (GameObject)Instantiate(MainFrame.gameObject);
        FrameCopy.transform.parent = MainFrame.transform.parent;
        FrameCopy.transform.localScale = Vector3.one;
        FrameCopy.transform.localPosition = basePosition;

        MainFrame.transform.localPosition = basePosition - new Vector3( 1148 * moveVec, 0, 0);

        // Adding Count keeps the sum non-negative before the modulo. With Count 3: index 0 and
        // move -1 gives (3+0-1)%3 = 2; index 2 and move +1 gives (3+2+1)%3 = 0.
        int nextIndex = m_dispCardList.Count + m_dispCardIndex + moveIndex;
        nextIndex %= m_dispCardList.Count;

        SettingInternal(nextIndex);

        TweenPosition _tp = MainFrame.transform.GetSafeComponent<TweenPosition>();
        _tp.from = MainFrame.transform.localPosition;
        _tp.to = basePosition;
        _tp.ResetToBeginning();
        _tp.PlayForward();

        _tp = FrameCopy.transform.GetSafeComponent<TweenPosition>();
        _tp.from = FrameCopy.transform.localPosition;
        _tp.to = basePosition - new Vector3(-1148 * moveVec, 0, 0);
        // The copy inherited MainFrame's serialized tween settings through Instantiate; clearing
        // onFinished stops those handlers from firing when the copy's slide ends.
        _tp.onFinished = null;
        _tp.ResetToBeginning();
        _tp.PlayForward();

        // 2017/01/20 ボイスオブジェクトの活性状態を直接切り替えている箇所は問題が起こるので暫定対応
        if (m_cardDetailVoice)
        {
            m_cardDetailVoice.setVoiceListObjActive(false);
            yield return new WaitForSeconds(0.1f);
            m_cardDetailVoice.setVoiceListObjActive(true);
        }

        // _tp now refers to the copy's tween, so this waits until the outgoing frame has finished
        // moving.
        while (_tp.enabled)
        {
            yield return null;
        }

        // Destroy takes effect at the end of the frame, so the extra yield lets the copy really go
        // away before unloading unused assets in album mode.
        Destroy(FrameCopy);
        yield return null;
        if (DetailType.ALBUM == m_detailType)
        {
            AssetbundleLoader.UnloadUnusedAssets();
        }

        m_isChangeAction = false;
    }

    /**
     * @fn
     *     階層の初期化
     * @return なし
     * @param (detailType) : 詳細モード設定
     */
    public void InitHierarchy(DetailType detailType)
    {
        if (m_detailType != DetailType.NONE)
        {
            return;
        }

        m_detailType = detailType;

        CastOptionFrame = base.transform.SafeFind("CastOption");
        AlbumOptionFrame = base.transform.SafeFind("AlbumOption");
        GachaOptionFrame = base.transform.SafeFind("GachaOption");

        DetailFrame = MainFrame.SafeFind("InfoFrame/DetailFrame");
        VoiceFrame = MainFrame.SafeFind("VoiceFrame");
        DramaFrame = MainFrame.SafeFind("DramaFrame");
        VoicePlayer = MainFrame.SafeFind("VoicePlayer");

        m_TitleLabel = HeaderFrame.SafeFind("TitleFrameBase/TitleFrame/TitleLabel").GetSafeComponent<UILabel>();

        m_TexChara = MainFrame.SafeFind("CardFrame/Card/TexChara").GetSafeComponent<UITexture>();
        // Read before any card has replaced the material with RevolMaterial.
        DefaultMaterial = m_TexChara.material;
        DefaultShader = m_TexChara.shader;
        m_RarityUpLabel = MainFrame.SafeFind(
            "InfoFrame/NameFrame/UpFrameLabel/UpValueLabel").GetSafeComponent<UILabel>();

        m_TypeIcon = MainFrame.SafeFind("InfoFrame/NameFrame/ImgType").GetSafeComponent<UISprite>();
        m_RarityLabel = MainFrame.SafeFind("InfoFrame/NameFrame/ImgRarity").GetSafeComponent<UISprite>();
        m_RarityStar = MainFrame.SafeFind("InfoFrame/NameFrame/ImgRarityStar").GetSafeComponent<UISprite>();
        m_LockIcon = MainFrame.SafeFind("CardFrame/Card/ImgLock").GetSafeComponent<UISprite>();
        m_LockIconSub = CastOptionFrame.SafeFind("LockBtn/ButtonImage/SpriteIcon").GetSafeComponent<UISprite>();
        m_CanRevolIcon = MainFrame.SafeFind("CardFrame/Card/IconCanRevol").GetSafeComponent<UISprite>();

        m_ExpGageSprite =
            MainFrame.SafeFind("InfoFrame/DetailFrame/LvFrame/StatusBaseFrame/GaugeExpBase/GaugeExpNow").GetSafeComponent<UISprite>();
        m_SkillIcon = MainFrame.SafeFind(
            "InfoFrame/DetailFrame/SklFrame/ImgType").GetSafeComponent<UISprite>();
        m_LeaderSkillIcon = MainFrame.SafeFind(
            "InfoFrame/DetailFrame/LeaderSklFrame/ImgType").GetSafeComponent<UISprite>();
        m_ShowTypeIcon = MainFrame.SafeFind("CardFrame/Card/ImgShowType").GetSafeComponent<UISprite>();
        m_ShowTypeIconSub = CastOptionFrame.SafeFind("SpecialBtn/ButtonImage/SpriteIcon").GetSafeComponent<UISprite>();
        m_SpriteSubIcon = MainFrame.SafeFind("InfoFrame/NameFrame/SpriteSubName/SpriteSubIcon").GetSafeComponent<UISprite>();

        m_SpriteEventBonus = MainFrame.SafeFind("InfoFrame/DetailFrame/StatusFrame/EventBonusFrame").GetSafeComponent<UISprite>();
        m_LabelEventBonusPointTitle = MainFrame.SafeFind("InfoFrame/DetailFrame/StatusFrame/EventBonusFrame/LabelPointBonusTitle").GetSafeComponent<UILabel>();
        m_LabelEventBonusTicketTitle = MainFrame.SafeFind("InfoFrame/DetailFrame/StatusFrame/EventBonusFrame/LabelTicketBonusTitle").GetSafeComponent<UILabel>();

        m_CombiCardIcon = MainFrame.SafeFind("InfoFrame/NameFrame/CombiIcon").gameObject;

        m_LimitBreakFrame = MainFrame.SafeFind("InfoFrame/DetailFrame/LvFrame/LimitBreakFrame");
        m_TalkPointFrame = MainFrame.SafeFind("InfoFrame/DetailFrame/TalkFrame");
        m_TalkPointGageBase = m_TalkPointFrame.SafeFind("GageBackSpr");
        m_LabelNameSub = MainFrame.SafeFind("InfoFrame/NameFrame/SpriteSubName/LabelSubName").GetSafeComponent<UILabel>();

        m_BuyButton = CastOptionFrame.SafeFind("BuyBtn").GetSafeComponent<UIButtonCustom>();
        m_LockButton = CastOptionFrame.SafeFind("LockBtn").GetSafeComponent<UIButtonCustom>();
        m_SpecialButton = CastOptionFrame.SafeFind("SpecialBtn").GetSafeComponent<UIButtonCustom>();
        m_GachaCharaSelectButton = GachaOptionFrame.SafeFind("CharaSelectBtn").GetSafeComponent<UIButtonCustom>();
        m_ArrowLeftButton = base.transform.SafeFind("BtnArrowLeft").GetComponent<UIButton>();
        m_ArrowRightButton = base.transform.SafeFind("BtnArrowRight").GetComponent<UIButton>();
        m_CardFrameButton = MainFrame.FindChild("CardFrame/Card").GetComponent<UIButtonCustom>();
        m_frontGuardMask = base.transform.FindChild("FrontGuardMask").gameObject;

        // カード表示
        Transform parent = base.transform.SafeFind("CardDispBase/CardBase");
        cardDispTweenList = new List<UITweener>();
        cardDispTweenList.Add(parent.GetSafeComponent<TweenPosition>());
        cardDispTweenList.Add(parent.GetSafeComponent<TweenScale>());
        cardDispTweenList.Add(parent.GetSafeComponent<TweenRotation>());
        cardDispTex = parent.SafeFind("CardDispTex").GetSafeComponent<UITexture>();

        // 単体カード表示機能
        m_extraBaseMain = base.transform.SafeFind("CardDispBase/ExtraBase").GetSafeComponent<CardDispExtraBaseMain>();

        m_cardDispMulti = base.transform.SafeFind("MultiCardDispBase").GetSafeComponent<CardDispMulti>();

        // AR用
        m_arBaseMain = base.transform.SafeFind("ARCardDispBase").GetSafeComponent<CardDispARBaseMain>();

        // Kept hidden until CardDataSetting finds an event bonus for the shown card.
        m_SpriteEventBonus.gameObject.SetActive(false);

        if (m_detailType == DetailType.ALBUM)
        {
            // Create instantiates the wrapped prefab under VoiceFrame, and the new panel is then
            // found by Unity's "(Clone)" name suffix; the drama frame below follows the same
            // steps.
            MainFrame.SafeFind("VoiceFrame").GetComponent<NguiPrefabWrapper>().Create();
            Destroy(MainFrame.SafeFind("VoiceFrame").GetComponent<NguiPrefabWrapper>());
            m_cardDetailVoice = MainFrame.SafeFind("VoiceFrame/DetailVoiceFrame(Clone)").GetComponent<CardDetailVoice>();

            MainFrame.SafeFind("DramaFrame").GetComponent<NguiPrefabWrapper>().Create();
            Destroy(MainFrame.SafeFind("DramaFrame").GetComponent<NguiPrefabWrapper>());
            m_cardDetailDrama = MainFrame.SafeFind("DramaFrame/DetailDramaFrame(Clone)").GetComponent<CardDetailDrama>();

            VoicePlayer.gameObject.SetActive(true);
        }
        else
        {
            VoicePlayer.gameObject.SetActive(false);
        }

        // Tab presses come back as OnClickModeTab with the tab index.
        TabButtonMng.switchEvent = OnClickModeTab;

        // At most one option frame is shown per mode; DEFAULT and GACHA_LINEUP show none.
        switch (m_detailType)
        {
            case DetailType.DEFAULT:
                CastOptionFrame.gameObject.SetActive(false);
                AlbumOptionFrame.gameObject.SetActive(false);
                GachaOptionFrame.gameObject.SetActive(false);
                break;
            case DetailType.ALBUM:
                CastOptionFrame.gameObject.SetActive(false);
                AlbumOptionFrame.gameObject.SetActive(true);
                GachaOptionFrame.gameObject.SetActive(false);
                break;
            case DetailType.CAST:
                CastOptionFrame.gameObject.SetActive(true);
                AlbumOptionFrame.gameObject.SetActive(false);
                GachaOptionFrame.gameObject.SetActive(false);
                break;
            case DetailType.GACHA_SELECT:
                CastOptionFrame.gameObject.SetActive(false);
                AlbumOptionFrame.gameObject.SetActive(false);
                GachaOptionFrame.gameObject.SetActive(true);
                break;
            case DetailType.GACHA_LINEUP:
                CastOptionFrame.gameObject.SetActive(false);
                AlbumOptionFrame.gameObject.SetActive(false);
                GachaOptionFrame.gameObject.SetActive(false);
                break;
        }
    }

    /**
     * @fn
     *     初期化
     * @return なし
     * @param (detailType) : 詳細モード設定
     */
    public void Init(DetailType detailType = DetailType.DEFAULT)
    {
        InitHierarchy(detailType);
        Transform ui_root = GameObject.Find("UI Root (2D)").transform;
        Transform uicamera_parent_obj = ui_root.Find("Camera");
        base.transform.parent = uicamera_parent_obj;
        base.transform.localPosition = new Vector3(0, 0, 0);
        base.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        base.GetComponent<TweenAlpha>().ResetToBeginning();
    }

    //外部からのセットアップ（真ん中にあるカードのスプレッドシートからの情報を引き渡す）
    public void Setting(CardData _data, onRequestCoroutine rc = null)
    {
        List<CardData> _dataList = new List<CardData>();
        _dataList.Add(_data);

        Setting(_dataList, 0, rc);
    }

    /// <summary>
    /// A non-null rc stores the callback and shows the buy, lock and special buttons. A null rc
    /// changes neither, so a callback set earlier stays in use. Lists of two or more cards turn on
    /// the paging arrows.
    /// </summary>
    public void Setting(List<CardData> _dataList, int currentIndex, onRequestCoroutine rc=null)
    {
        if (rc != null)
        {
            m_onRequestCoroutine = rc;
            m_BuyButton.gameObject.SetActive( true );
            m_LockButton.gameObject.SetActive( true );
            m_SpecialButton.gameObject.SetActive( true );
        }
        if (_dataList.Count > 1)
        {
            m_ArrowLeftButton.gameObject.SetActive( true );
            m_ArrowRightButton.gameObject.SetActive( true );
        }

        m_dispCardList = _dataList;

        SettingInternal(currentIndex);
    }

    /// <summary>
    /// Stores the object that receives PressCharaSelectButton when the select button is pressed; no
    /// request callback is set here.
    /// </summary>
    public void SettingGachaCharaSelect(List<CardData> _dataList, int _currentIndex, GameObject _obj)
    {
        m_GachaBase = _obj;
        m_GachaCharaSelectButton.gameObject.SetActive(true);
        if (_dataList.Count > 1)
        {
            m_ArrowLeftButton.gameObject.SetActive( true );
            m_ArrowRightButton.gameObject.SetActive( true );
        }

        m_dispCardList = _dataList;

        SettingInternal(_currentIndex);
    }

    void SettingInternal(int _setIndex)
    {
        m_dispCardIndex = _setIndex;
        CardData _data = DispCardData;

        {
            // AR
            // WebCamTexが対応機種（カメラ付き）であるか
            // アルバム表示であるか
            if (_data.GetMasterCopyrightGroupMstId() != 0 &&
                WebCamTex.isMountCamDevice() &&
                m_detailType == DetailType.ALBUM)
            {
                base.transform.SafeFind("AROnBtn").gameObject.SetActive(true);
            }
            else
            {
                base.transform.SafeFind("AROnBtn").gameObject.SetActive(false);
            }
        }

        if (m_detailType == DetailType.ALBUM)
        {
            // awake == 0 means this card is the before-awake form and awakeAfterId names its
            // awakened form. Otherwise it is the awakened form and awakeOriginalId names the
            // earlier one. An ID of 0 means no counterpart, and the variant is set to null.
            if (_data.awake == 0)
            {
                m_awakeBefCardData = Singleton<UserStatus>.GetInstance().cardPictorialTable[_data.mstId] as CardData;
                if (_data.awakeAfterId != 0)
                {
                    m_awakeAftCardData = Singleton<UserStatus>.GetInstance().cardPictorialTable[_data.awakeAfterId] as CardData;
                }
                else
                {
                    m_awakeAftCardData = null;
                }
            }
            else
            {
                m_awakeAftCardData = Singleton<UserStatus>.GetInstance().cardPictorialTable[_data.mstId] as CardData;
                if (_data.awakeOriginalId != 0)
                {
                    m_awakeBefCardData = Singleton<UserStatus>.GetInstance().cardPictorialTable[_data.awakeOriginalId] as CardData;
                }
                else
                {
                    m_awakeBefCardData = null;
                }
            }
            // Filled from the master ID; the status tab shows this variant (ORIGINAL_MAX) in album
            // mode.
            m_origMaxCardData = CardMainCalcUtil.GetMaxParamCardData(_data.mstId);
            UpdateModeTab();
        }
        else
        {
            CardDataSetting();
        }
    }

    /// <summary>
    /// Fills every part of the view from one card: the sub-panels, deck and revol flags, labels,
    /// skills, limit break, event bonus, talk-point gauge, icons and button states, and finally
    /// which of the detail, voice or drama frames is visible. It is called whenever the card or the
    /// info mode changes.
    /// </summary>
    private void CardDataSetting()
    {
        CardData _data = null;
        // The album variants can be null, so the AWAKE modes need the matching counterpart to
        // exist before mstId is read below.
        switch (m_infoMode)
        {
            case INFO_MODE.AWAKE_AFTER:
                _data = m_awakeAftCardData;
                break;
            case INFO_MODE.AWAKE_BEFORE:
                _data = m_awakeBefCardData;
                break;
            case INFO_MODE.ORIGINAL_MAX:
                _data = m_origMaxCardData;
                break;
            default:
                _data = DispCardData;
                break;
        }

        m_extraBaseMain.SetCardData(_data);
        m_arBaseMain.SetCardData(_data);

        if (m_cardDetailVoice != null)
        {
            m_cardDetailVoice.Setup(_data.mstId);
        }

        if (m_cardDetailDrama != null)
        {
            m_cardDetailDrama.Setup(_data.mstId);
        }

        // デッキ内であるカードかチェック
        m_isDeckCard = false;
        for (int i = 0; i < Singleton<UserStatus>.GetInstance().playerDecks.Count; i++)
        {
            DeckData deck = Singleton<UserStatus>.GetInstance().playerDecks[i];
            for (int j = 0; j < deck.cardList.Count; j++)
            {
                DeckData.DeckDetail deckDetail = deck.cardList[j];
                if (deckDetail.cardDataId == _data.dataId)
                {
                    m_isDeckCard = true;
                    break;
                }
            }
            if (m_isDeckCard)
            {
                break;
            }
        }

        // レボルカードかチェック
        m_isPrivate = false;
        // Only the first entry of revolCardIdList is compared with the card.
        if (Singleton<UserStatus>.GetInstance().playerState.revolCardIdList != null)
        {
            UInt64 id = Singleton<UserStatus>.GetInstance().playerState.revolCardIdList[0];
            if (id == _data.dataId)
            {
                m_isPrivate = true;
            }
        }


        ////// ラベル //////
        m_TitleLabel.text = "キャスト詳細";

        // 端末でのお気に入り対応
        m_isLockByLocal = _data.isLock;

        CardData.Skill skill = null;
        CardData.LeaderSkill leaderSkill = null;
        // Only the first skill and the first leader skill are shown.
        if (_data.skill != null && _data.skill.Count > 0)
        {
            skill = _data.skill[0] as CardData.Skill;
        }
        if (_data.leaderSkill != null && _data.leaderSkill.Count > 0)
        {
            leaderSkill = _data.leaderSkill[0] as CardData.LeaderSkill;
        }

        // The picture stays disabled and the loading icon stays visible until OnFinishedLoadTex
        // runs. The material is chosen before the load so the texture appears with the right
        // shader.
        if (m_TexChara != null)
        {
            m_TexChara.gameObject.SetActive(true);
            Transform loading_ = m_TexChara.transform.FindChild("LoadingIcon");
            if (loading_ != null)
            {
                loading_.gameObject.SetActive(true);
            }
            m_TexChara.enabled = false;

            if (_data.ShowAwakeState == CardData.AWAKE_STATE.REVOL)
            {
                m_TexChara.material = RevolMaterial;
            }
            else
            {
                m_TexChara.material = DefaultMaterial;
                m_TexChara.shader = DefaultShader;

            }
            // 前のモデルが非表示になってしまわないよう個別にロードする.
            m_TextureAssetCallBackCustom.RequestLoad(ref m_TexChara, _data.fileIconLByShowType,
                new TextureAssetCallBackCustom.CallBack(OnFinishedLoadTex));
        }

        //ラベルリスト対応
        LabelList[(int)LABEL_LIST_ID.NAME].text = _data.nameMain;

        // サブネームセット
        if (_data.nameSub != null && _data.nameSub != string.Empty)
        {
            // 位置調整
            m_LabelNameSub.transform.localPosition = new Vector3(LabelNameSubHosei, 0, 0);
            // サブネーム
            LabelList[(int)LABEL_LIST_ID.SUB_NAME].text = _data.nameSub;
            m_LabelNameSub.AssumeNaturalSize();
            if (m_LabelNameSub.width > LabelNameSubDefaultWidth)
            {
                m_LabelNameSub.width = LabelNameSubDefaultWidth;
            }

            Vector3 iconPos = m_LabelNameSub.transform.localPosition;
            iconPos.x -= m_LabelNameSub.width / 2 + m_SpriteSubIcon.width / 2;

            // The icon appears only for cards with a series ID; the label layout is the same
            // either way.
            if (_data.seriesMstId != 0)
            {
                m_SpriteSubIcon.transform.localPosition = iconPos;
                m_SpriteSubIcon.gameObject.SetActive(true);
            }
            else
            {
                m_SpriteSubIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            // 位置調整
            m_LabelNameSub.transform.localPosition = new Vector3(0, 0, 0);
            // サブネーム
            LabelList[(int)LABEL_LIST_ID.SUB_NAME].text = "---";

            m_SpriteSubIcon.gameObject.SetActive(false);
        }

        LabelList[(int)LABEL_LIST_ID.LV_NOW].text = _data.levelNum.ToString();
        LabelList[(int)LABEL_LIST_ID.LV_MAX].text = _data.levelMax.ToString();

        // ステータスUPは廃止
        LabelList[(int)LABEL_LIST_ID.LV_UP].gameObject.SetActive(false);

        // One over-limit check colours all four level labels together, so the title, slash and
        // both numbers always match.
        bool _flg = _data.IsLvLimitOver();

        CardMainCalcUtil.SetLevelLabelColor(
            LabelList[(int)LABEL_LIST_ID.LV_NOW], 
            _flg, CardMain.LevelLabelColorSetting);
        
        CardMainCalcUtil.SetLevelLabelColor(
            LabelList[(int)LABEL_LIST_ID.LV_MAX],
            _flg, CardMain.LevelLabelColorSetting);
        
        CardMainCalcUtil.SetLevelLabelColor(
            LabelList[(int)LABEL_LIST_ID.LV_TITLE],
            _flg, CardMain.LevelLabelColorSetting);
        
        CardMainCalcUtil.SetLevelLabelColor(
            LabelList[(int)LABEL_LIST_ID.LV_SLASH], 
            _flg, CardMain.LevelLabelColorSetting);

        LabelList[(int)LABEL_LIST_ID.PERFORM].text = _data.performance.ToString();

        // ステータスUPは廃止
        LabelList[(int)LABEL_LIST_ID.PERFORM_UP].gameObject.SetActive(false);

        LabelList[(int)LABEL_LIST_ID.STAMINA].text = _data.toughness.ToString();

        // ステータスUPは廃止
        LabelList[(int)LABEL_LIST_ID.STAMINA_UP].gameObject.SetActive(false);

        // キャラデータがあるはずが無い可能性（スプレッドシート頑張って欲しい）
        CharacterData charaData = Singleton<UserStatus>.GetInstance().GetCharaData(_data.characterId);
        LabelList[(int)LABEL_LIST_ID.LOVE_LV].text = charaData != null ? charaData.lovelyLvNum.ToString() : "--";

        // ステータスUPは廃止
        LabelList[(int)LABEL_LIST_ID.LOVE_UP].gameObject.SetActive(false);

        // トークPtは手動でラベル設定するので表示用ラベルをそれに合わせて変更
        LabelList[(int)LABEL_LIST_ID.FRIEND_NOW].text = _data.kizunaNum.ToString();

        LabelList[(int)LABEL_LIST_ID.FRIEND_MAX].text = "0";
        // ステータスUPは廃止
        LabelList[(int)LABEL_LIST_ID.FRIEND_UP].gameObject.SetActive(false);

        if (skill != null)
        {
            LabelList[(int)LABEL_LIST_ID.SKL_NAME].text = skill.name;
            LabelList[(int)LABEL_LIST_ID.SKL_LV_MAX].text = skill.max_lv.ToString();
            // ステータスUPは廃止
            LabelList[(int)LABEL_LIST_ID.SKL_LV_UP].gameObject.SetActive(false);

            // A skill level of 0 is shown as level 1, and its text then comes from
            // GetGrowSkillText(1) instead of effectText.
            if (skill.level > 0)
            {
                // レベルが付与されているスキルはレベル反映
                LabelList[(int)LABEL_LIST_ID.SKL_LV_NOW].text = skill.level.ToString();
                LabelList[(int)LABEL_LIST_ID.SKL_DETAIL].text = skill.effectText;
            }
            else
            {
                // レベルが付与されていないスキルは1を設定
                LabelList[(int)LABEL_LIST_ID.SKL_LV_NOW].text = 1.ToString();
                LabelList[(int)LABEL_LIST_ID.SKL_DETAIL].text = skill.GetGrowSkillText(1);
            }

        }
        else
        {
            LabelList[(int)LABEL_LIST_ID.SKL_NAME].text = string.Empty;
            LabelList[(int)LABEL_LIST_ID.SKL_LV_NOW].text = "--";
            LabelList[(int)LABEL_LIST_ID.SKL_LV_MAX].text = "--";
            // ステータスUPは廃止
            LabelList[(int)LABEL_LIST_ID.SKL_LV_UP].gameObject.SetActive(false);
            LabelList[(int)LABEL_LIST_ID.SKL_DETAIL].text = "---";
        }

        if (leaderSkill != null)
        {
            LabelList[(int)LABEL_LIST_ID.LSKL_NAME].text = leaderSkill.name;
            LabelList[(int)LABEL_LIST_ID.LSKL_DETAIL].text = leaderSkill.text;
        }
        else
        {
            LabelList[(int)LABEL_LIST_ID.LSKL_NAME].text = string.Empty;
            LabelList[(int)LABEL_LIST_ID.LSKL_DETAIL].text = "---";
        }

        //////////////////////


        // 限界突破１-５
        CardMainCalcUtil.ShowLimitBreakStatus(_data, m_LimitBreakFrame.SafeFind("LimitStepBase"), true);
        if (_data.awake > 0)
        {
            m_LimitBreakFrame.SafeFind("ImgTitle").gameObject.SetActive(true);
        }
        else
        {
            m_LimitBreakFrame.SafeFind("ImgTitle").gameObject.SetActive(false);
        }

        // イベント倍率
        if (EventDataAccessor.Common.isEventEnable)
        {
            MasterData.EventSpecialEffectCard _eventCardData = EventDataAccessor.Common.GetEventSpecialEffectCard(_data.mstId);
            if (_eventCardData != null)
            {
                m_SpriteEventBonus.gameObject.SetActive(true);
                if (_eventCardData.point_magni > 0) 
                { 
                    m_LabelEventBonusPointTitle.gameObject.SetActive(true);
                    LabelList[(int)LABEL_LIST_ID.EVE_BONUS_POINT_UP].gameObject.SetActive(true);
                    LabelList[(int)LABEL_LIST_ID.EVE_BONUS_POINT_UP].text = "+" + (_eventCardData.point_magni - 1).ToString("f2");
                } 
                else 
                {  
                    m_LabelEventBonusPointTitle.gameObject.SetActive(false);
                    LabelList[(int)LABEL_LIST_ID.EVE_BONUS_POINT_UP].gameObject.SetActive(false);
                }
                if (_eventCardData.ticket_magni > 0) 
                { 
                    m_LabelEventBonusTicketTitle.gameObject.SetActive(true);
                    LabelList[(int)LABEL_LIST_ID.EVE_BONUS_TICKET_UP].gameObject.SetActive(true);
                    LabelList[(int)LABEL_LIST_ID.EVE_BONUS_TICKET_UP].text = "+" + (_eventCardData.ticket_magni - 1).ToString("f2");
                }
                else
                {
                    m_LabelEventBonusTicketTitle.gameObject.SetActive(false);
                    LabelList[(int)LABEL_LIST_ID.EVE_BONUS_TICKET_UP].gameObject.SetActive(false);
                }
            }
            else
            {
                m_SpriteEventBonus.gameObject.SetActive(false);
            }
        }

        // 限界突破及びスキルレベルの表示(深化)
        bool _isAlreadyMax = false;
        // キャストアルバムを確認しているかどうか
        switch (m_detailType)
        {
            case DetailType.ALBUM:
            case DetailType.GACHA_SELECT:
            case DetailType.GACHA_LINEUP:
                _isAlreadyMax = true;
                break;
        }


        // カード詳細を見る場合
        if (_isAlreadyMax == false)
        {
            if (_data.IsRevol || _data.AwakeState == CardData.AWAKE_STATE.REVOL)
            {
                // 限界突破ゲージ設定
                float kizunaGoalScale = Singleton<ValreTo>.GetInstance().GetKizunaGageScale(_data);
                m_TalkPointGageBase.SafeFind("GageSpr").localScale = new Vector3(kizunaGoalScale, 1, 1);

                // 未解放ならロック表示.
                if (_data.awake >= 1)
                {
                    m_TalkPointGageBase.SafeFind("GageLockSpr").gameObject.SetActive(false);
                }
                else
                {
                    m_TalkPointGageBase.SafeFind("GageLockSpr").gameObject.SetActive(true);
                }

                // マックス時
                if (_data.kizunaNum >= Singleton<ValreTo>.GetInstance().GetKizunaMax(_data))
                {
                    LabelList[(int)LABEL_LIST_ID.TALK_POINT_MAX].gameObject.SetActive(true);
                }
                else
                {
                    LabelList[(int)LABEL_LIST_ID.TALK_POINT_MAX].gameObject.SetActive(false);
                }

                LabelList[(int)LABEL_LIST_ID.AWAKE_STATUS].text = AWAKE_STATE_STR[_data.awake];
                m_TalkPointFrame.gameObject.SetActive(true);
            }
            else
            {
                m_TalkPointFrame.gameObject.SetActive(false);
            }
        }
        // カードアルバムを見る場合
        else
        {
            m_TalkPointFrame.gameObject.SetActive(false);
        }

        UpdateCardInfoIcon(m_RarityLabel, m_RarityStar, m_TypeIcon, _data);
        // Experience ratio for the gauge's x scale; an expMax of 0 gives 0 instead of dividing by
        // zero. Example: 30 / 120 gives 0.25.
        float num = (_data.expMax != 0) ? (float)_data.expNum / (float)_data.expMax : 0;
        m_ExpGageSprite.transform.localScale = new Vector3(num, 1, 1);
        // The icon is always active; cards without a usable skill just show the empty skill
        // sprite. The enabled branch reads skill[0], the same entry shown in the labels.
        if (_data.isSkillEnable)
        {
            m_SkillIcon.gameObject.SetActive(true);
            m_SkillIcon.spriteName = MusicalGameUtill.SkillType2SprName(_data.skill[0].type);
        }
        else
        {
            m_SkillIcon.gameObject.SetActive(true);
            m_SkillIcon.spriteName = "musical_icon_skill_empty";
        }

        if (_data.isLeaderSkillEnable)
        {
            m_LeaderSkillIcon.gameObject.SetActive(true);
            m_LeaderSkillIcon.spriteName = MusicalGameUtill.LeaderSkillType2SprName(_data.leaderSkill[0].type);
        }
        else
        {
            m_LeaderSkillIcon.gameObject.SetActive(true);
            m_LeaderSkillIcon.spriteName = "musical_icon_skill_empty";
        }

        // Both buttons are refreshed from the current flags: the lock state was just reloaded from
        // the card, and the special button depends on awake and card type.
        UpdateLockBtnDetail();
        UpdateSpecialBtnDetail();

        m_CanRevolIcon.gameObject.SetActive(_data.IsRevol);

        switch (m_infoMode)
        {
            case INFO_MODE.SPECIAL:
                DetailFrame.gameObject.SetActive(false);
                VoiceFrame.transform.localScale = Vector3.one;
                VoiceFrame.gameObject.SetActive(true);
                DramaFrame.gameObject.SetActive(false);
                break;
            case INFO_MODE.DRAMA:
                DetailFrame.gameObject.SetActive(false);
                DramaFrame.transform.localScale = Vector3.one;
                DramaFrame.gameObject.SetActive(true);
                VoiceFrame.gameObject.SetActive(false);
                break;
            default:
                DetailFrame.localScale = Vector3.one;
                DetailFrame.gameObject.SetActive(true);
                VoiceFrame.gameObject.SetActive(false);
                DramaFrame.gameObject.SetActive(false);
                break;
        }


        // The same combine-group test in OnClickCard decides whether a tap opens the multi-card
        // view instead of the single view.
        m_CombiCardIcon.SetActive(_data.GetCombineGroupMstId() > 0);
    }

    /// <summary>
    /// Completion callback for the texture loader. It hides the loading icon under the texture that
    /// was passed in, then enables the m_TexChara field.
    /// </summary>
    public void OnFinishedLoadTex(UITexture tex_)
    {
        Transform loading_ = tex_.transform.FindChild("LoadingIcon");
        if (loading_ != null)
        {
            loading_.gameObject.SetActive(false);
        }
        if (m_TexChara != null)
        {
            m_TexChara.enabled = true;
        }
    }

    /// <summary>
    /// Repeats only the picture part of CardDataSetting for DispCardData, plus the special button,
    /// so a change in the card's show type or awake state can reload the image without rebuilding
    /// the labels.
    /// </summary>
    public void UpdateCardImageByCasting()
    {
        if (m_TexChara != null)
        {
            m_TexChara.gameObject.SetActive(true);
            Transform loading_ = m_TexChara.transform.FindChild("LoadingIcon");
            if (loading_ != null)
            {
                loading_.gameObject.SetActive(true);
            }
            m_TexChara.enabled = false;

            if (DispCardData.ShowAwakeState == CardData.AWAKE_STATE.REVOL)
            {
                m_TexChara.material = RevolMaterial;
            }
            else
            {
                m_TexChara.material = DefaultMaterial;
                m_TexChara.shader = DefaultShader;
            }
            // 前のモデルが非表示になってしまわないよう個別にロードする.
            m_TextureAssetCallBackCustom.RequestLoad(ref m_TexChara, DispCardData.fileIconLByShowType,
                new TextureAssetCallBackCustom.CallBack(OnFinishedLoadTex));
        }

        UpdateSpecialBtnDetail();
    }

    /// <summary>
    /// Static so other screens can reuse it. The star sprite's suffix is chosen by awake &gt; 0,
    /// except that a UR card in REVOL state always gets the STAR rarity sprite and the fifth star
    /// set. A rarity or attribute not listed leaves that sprite unchanged. attrIconBig chooses
    /// between the two attribute icon sets.
    /// </summary>
    public static void UpdateCardInfoIcon(UISprite rareIcn, UISprite rareStar, UISprite attribute, CardData cardData, bool attrIconBig = true)
    {
        switch (cardData.rarity)
        {
            case CardData.RARITY.N:
                ChangeSprite(rareIcn, "cast_Rarity_N");
                if (cardData.awake > 0)
                {
                    ChangeSprite(rareStar, "cast_star_1b");
                }
                else
                {
                    ChangeSprite(rareStar, "cast_star_1a");
                }
                break;
            case CardData.RARITY.R:
                ChangeSprite(rareIcn, "cast_Rarity_R");
                if (cardData.awake > 0)
                {
                    ChangeSprite(rareStar, "cast_star_2b");
                }
                else
                {
                    ChangeSprite(rareStar, "cast_star_2a");
                }
                break;
            case CardData.RARITY.SR:
                ChangeSprite(rareIcn, "cast_Rarity_SR");
                if (cardData.awake > 0)
                {
                    ChangeSprite(rareStar, "cast_star_3b");
                }
                else
                {
                    ChangeSprite(rareStar, "cast_star_3a");
                }
                break;
            case CardData.RARITY.UR:
                if (cardData.AwakeState == CardData.AWAKE_STATE.REVOL)
                {
                    ChangeSprite(rareIcn, "cast_Rarity_STAR");
                    ChangeSprite(rareStar, "cast_star_5b");
                }
                else
                {
                    ChangeSprite(rareIcn, "cast_Rarity_UR");
                    if (cardData.awake > 0)
                    {
                        ChangeSprite(rareStar, "cast_star_4b");
                    }
                    else
                    {
                        ChangeSprite(rareStar, "cast_star_4a");
                    }
                }
                break;
        }

        switch (cardData.attribute)
        {
            case CardData.ATTRIBUTE.MUSIC:
                ChangeSprite(attribute, attrIconBig ? "common_music_icon" : "musical_attribute_music_s");
                break;
            case CardData.ATTRIBUTE.DANCE:
                ChangeSprite(attribute, attrIconBig ? "common_dance_icon" : "musical_attribute_dance_s");
                break;
            case CardData.ATTRIBUTE.STORY:
                ChangeSprite(attribute, attrIconBig ? "common_story_icon" : "musical_attribute_story_s");
                break;
            case CardData.ATTRIBUTE.ALL:
                ChangeSprite(attribute, attrIconBig ? "common_all_icon" : "musical_attribute_story_s");
                break;
        }
    }

    /// <summary>
    /// Sets the sprite and resizes the widget to the atlas entry's native size, so the name must
    /// exist in the sprite's atlas.
    /// </summary>
    public static void ChangeSprite(UISprite spr_, string name_)
    {
        spr_.spriteName = name_;
        UISpriteData data = spr_.GetAtlasSprite();
        spr_.width = data.width;
        spr_.height = data.height;
    }

    /**
     * @fn
     *     ヘッダー: 決定がおされたときのリアクション
     * @return なし
     * 
     */
    public void OnPressDecide()
    {
        StartCoroutine(PressBtnInternal( 0 ));
    }
    /// <summary>
    /// Type 0 closes, 1 buys, 2 locks or unlocks, 3 switches the special display. Only one run at a
    /// time is allowed. For a purchase the checks go in order: lock, then deck, then revol. A
    /// purchase closes the popup only when the card has left cardStock. The close path fades out,
    /// restores the BGM volume and destroys the object.
    /// </summary>
    private IEnumerator PressBtnInternal( int type = 0 )
    {
        if (isActiveByCoroutine)
        {
            yield break;
        }

        isActiveByCoroutine = true;

        // 閉じるか
        bool isClose = false;

        switch (type)
        {
            case 0:
                isClose = true;
                break;
            case 1:
                // OnPressLock is not involved here, so 1 means the card is currently locked.
                if (m_isLockByLocal == 1)
                {
                    // ロック
                    yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.BUY_NG ) );
                }
                else if (m_isDeckCard)
                {
                    // デッキ中
                    yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.BUY_NG2 ) );
                }
                else if (m_isPrivate)
                {
                    // レボルカード
                    yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.BUY_NG3 ) );
                }
                else
                {
                    yield return StartCoroutine(m_onRequestCoroutine(RequestCallbackType.BUY));

                    // 戻るか確認
                    isClose = Singleton<UserStatus>.GetInstance().cardStock.Find(
                        item => item.dataId == DispCardData.dataId) == null;
                }
                break;
            case 2:
                // OnPressLock has already flipped the flag, so 1 means the user just locked the
                // card and LOCK is requested.
                yield return StartCoroutine(m_onRequestCoroutine(
                    m_isLockByLocal == 1
                        ? RequestCallbackType.LOCK
                        : RequestCallbackType.UNLOCK));
                break;
            case 3:
                CardData _data = DispCardData;
                // Non-normal cards are refused first, then unawakened ones; only an awakened
                // normal card asks for SPECIAL_SHOW_ON.
                if (_data.cardType != CardData.CARD_TYPE.NORMAL)
                {
                    // 通常カードではない場合
                    yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.SPECIAL_SHOW_NG ) );
                }
                else if (_data.awake == 0)
                {
                    // 未覚醒の場合
                    yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.SPECIAL_SHOW_NG2 ) );
                }
                else
                {
                    yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.SPECIAL_SHOW_ON ) );
                }
                break;
        }

        if (isClose)
        {
            m_frontGuardMask.gameObject.SetActive(true);

            TweenAlpha _anim = base.gameObject.GetComponent<TweenAlpha>();
            _anim.AddOnFinished(new EventDelegate(() =>
            {
                // When the fade ends, the in-memory BGM volume is put back to the saved
                // "ADXSoundVolumeBGM" preference (or DEFAULT_VOLUME) if they differ, and
                // UpdateVolume is called; the popup is then destroyed.
                if (AdxSoundManager.GetInstance().m_volumeBGM != PlayerPrefs.GetFloat("ADXSoundVolumeBGM", AdxSoundManager.DEFAULT_VOLUME))
                {
                    AdxSoundManager.GetInstance().m_volumeBGM =PlayerPrefs.GetFloat("ADXSoundVolumeBGM", AdxSoundManager.DEFAULT_VOLUME);
                    AdxSoundManager.GetInstance().UpdateVolume();
                }
                Destroy(base.gameObject);
                return;
            }));
            _anim.PlayReverse();
        }
        else
        {
            isActiveByCoroutine = false;
        }
    }

    /**
     * @fn
     *     ヘッダー: 戻るがおされたときのリアクション
     * @return なし
     * 
     */
    public void PressHeaderReturn()
    {
    }

    /**
     * @fn
     *     ヘッダー: 左矢印がおされたときのリアクション
     * @return なし
     * 
     */
    public void PressHeaderArrowLeft()
    {
    }

    /**
     * @fn
     *     ヘッダー: 右矢印がおされたときのリアクション
     * @return なし
     * 
     */
    public void PressHeaderArrowRight()
    {
    }

    /**
     * @fn
     *     フッター: お気に入りがおされたときのリアクション
     * @return なし
     * 
     */
    public void PressFooterFavorite()
    {
    }

    /**
     * @fn
     *     フッター: 決定がおされたときのリアクション
     * @return なし
     * 
     */
    public void PressFooterDecide()
    {
        PressHeaderReturn();
    }

    /**
     * @fn
     *     フッター: 購入がおされたときのリアクション
     * @return なし
     * 
     */
    public void PressFooterBuy()
    {

    }

    /**
     * @fn
     *     フッター: リズム確認がおされたときのリアクション
     * @return なし
     * 
     */
    public void PressFooterRhythm()
    {
        // Leaves this scene entirely by loading "SelRhythm" through the older
        // Application.LoadLevel API.
        Application.LoadLevel("SelRhythm");
    }

    /**
     * @fn
     *     フッター: 購入がおされたときのリアクション
     * @return なし
     * 
     */
    public void OnPressBuy()
    {
        StartCoroutine(PressBtnInternal(1));
    }

    /**
     * @fn
     *     フッター: お気に入りがおされたときのリアクション
     * @return なし
     * 
     */
    public void OnPressLock()
    {
        // The flag and the button visuals change before the request coroutine starts, so the user
        // sees the new state at once; PressBtnInternal reads the flipped value.
        m_isLockByLocal = (m_isLockByLocal == 0 ? 1 : 0);

        UpdateLockBtnDetail();

        StartCoroutine(PressBtnInternal(2));
    }

    /**
     * @fn
     *     フッター: キャスト表示切替がおされたときのリアクション
     * @return なし
     * 
     */
    public void OnPressSpecial()
    {
        StartCoroutine(PressBtnInternal(3));
    }

    public void OnPressGachaCharaSelect()
    {
        StartCoroutine(PressGachaCharaSelectBtnInternal( 0 ));
    }
    /// <summary>
    /// Uses the same guard and closing fade as PressBtnInternal. Destroy is deferred to the end of
    /// the frame, so the callback can still read DispCardData and send it to m_GachaBase after
    /// calling it.
    /// </summary>
    private IEnumerator PressGachaCharaSelectBtnInternal( int type = 0 )
    {
        if (isActiveByCoroutine)
        {
            yield break;
        }

        isActiveByCoroutine = true;

        m_frontGuardMask.gameObject.SetActive(true);
        
        TweenAlpha _anim = base.gameObject.GetComponent<TweenAlpha>();
        _anim.AddOnFinished( new EventDelegate( () => {
            Destroy( gameObject );
            m_GachaBase.SendMessage("PressCharaSelectButton", DispCardData);
            return;
        }));
        _anim.PlayReverse();
    }

    /// <summary>
    /// Unlocked (0) shows the register text in pink; locked shows the release text in black. The
    /// lock icon on the card is visible only while locked.
    /// </summary>
    public void UpdateLockBtnDetail()
    {
        m_LockIcon.gameObject.SetActive(m_isLockByLocal == 1);

        LabelList[(int)LABEL_LIST_ID.LOCK_BTN_DETAIL].text = m_isLockByLocal == 0
            ? "お気に入り登録" : "お気に入り解除";

        Color32 _col = m_isLockByLocal == 0
            ? new Color32(255, 89, 167, 255)
            : new Color32(0, 0, 0, 255);
        LabelList[(int)LABEL_LIST_ID.LOCK_BTN_DETAIL].color = _col;
        m_LockIconSub.color = _col;
    }

    /// <summary>
    /// Only awakened normal cards get the white, active-looking button, and the show-type badge on
    /// the card appears when showType &gt; 0. Every other card gets the black button in grey, and
    /// non-normal cards show "---" as its text.
    /// </summary>
    public void UpdateSpecialBtnDetail()
    {

        UISprite _icons = m_SpecialButton.transform.FindChild("ButtonImage").GetComponent<UISprite>();
        CardData _data = DispCardData;
        if (_data.awake != 0 && _data.cardType == CardData.CARD_TYPE.NORMAL)
        {
            _icons.spriteName = "cmn_win_button_white";
            LabelList[(int)LABEL_LIST_ID.SPECIAL_BTN_DETAIL].color = Color.black;
            LabelList[(int)LABEL_LIST_ID.SPECIAL_BTN_DETAIL].text = "キャスト表示切替";

            Color32 _col = new Color32(0, 0, 0, 255);
            LabelList[(int)LABEL_LIST_ID.SPECIAL_BTN_DETAIL].color = _col;
            m_ShowTypeIconSub.color = _col;
            m_ShowTypeIcon.gameObject.SetActive(_data.showType > 0);
        }
        else
        {
            _icons.spriteName = "layout_button_black";
            LabelList[(int)LABEL_LIST_ID.SPECIAL_BTN_DETAIL].text = 
                (_data.cardType == CardData.CARD_TYPE.NORMAL) ? "キャスト表示切替" : "---";

            Color32 _col = new Color32(197, 197, 197, 255);
            LabelList[(int)LABEL_LIST_ID.SPECIAL_BTN_DETAIL].color = _col;
            m_ShowTypeIconSub.color = _col;
            m_ShowTypeIcon.gameObject.SetActive(false);
        }
        
    }
    
    /// <summary>
    /// Copies the current picture into the enlarged texture, activates the CardDispBase container,
    /// then plays every card tween forward and opens the extra panel.
    /// </summary>
    public void OpenCardSingleView()
    {
        AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false);

        cardDispTex.mainTexture = m_TexChara.mainTexture;
        cardDispTex.transform.parent.parent.gameObject.SetActive(true);
        foreach (UITweener _tween in cardDispTweenList)
        {
            _tween.PlayForward();
        }

        // 単体カード表示機能
        m_extraBaseMain.Open();
    }

    /// <summary>
    /// カードをタップして最前面にスムーズに出てくる処理.
    /// </summary>
    public void OnClickCard()
    {
        if (m_TexChara != null && m_TexChara.enabled)
        {
            // 前面のオブジェクトを通常のオブジェクトのスケールの大きさで後ろに表示していたら前面に表示する.
            if (cardDispTex.transform.parent.localScale.x == 0.6f)
            {
                if (DispCardData.GetCombineGroupMstId() > 0)
                {
                    m_cardDispMulti.SetCardData(DispCardData);
                    m_cardDispMulti.OpenView();
                }
                else
                {
                    OpenCardSingleView();
                }
            }
            // 単体表示ビュー後に戻る処理.
            else if (cardDispTex.transform.parent.localScale.x == 1.22f)
            {
                AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false);

                foreach(UITweener _tween in cardDispTweenList)
                {
                    _tween.PlayReverse();
                }

                // 単体カード表示機能
                m_extraBaseMain.Close();
            }
        }
    }

    /// <summary>
    /// カードをタップした時のアニメーションが終了した時に呼ばれる処理.
    /// </summary>
    public void OnFinishedTweenCardDisp()
    {
        if (cardDispTex.transform.parent.localScale.x == 0.6f)
        {
            cardDispTex.transform.parent.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 情報の切り替え.
    /// </summary>
    public void OnClickChangeInfo()
    {
        // Plays MainFrame's default clip backwards from its end; presses while any animation is
        // playing are ignored.
        if (!MainFrame.animation.isPlaying)
        {
            MainFrame.animation[MainFrame.animation.clip.name].time = MainFrame.animation.clip.length;
            MainFrame.animation[MainFrame.animation.clip.name].speed = -1;

            MainFrame.animation.Play();
        }
    }

    private void OnClickModeTab(int index)
    {
        AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false);
        SetModeTab(index);
    }

    /// <summary>
    /// Tabs 0 to 2 map to ORIGINAL_MAX, SPECIAL and DRAMA; any other index is cast straight to
    /// INFO_MODE. Each call rebuilds the view through CardDataSetting.
    /// </summary>
    private void SetModeTab(int index)
    {
        switch ((TAB_INFO_MODE)index)
        {
            case TAB_INFO_MODE.STATUS:
                m_infoMode = INFO_MODE.ORIGINAL_MAX;
                break;
            case TAB_INFO_MODE.VOICE:
                m_infoMode = INFO_MODE.SPECIAL;
                break;
            case TAB_INFO_MODE.DRAMA:
                m_infoMode = INFO_MODE.DRAMA;
                break;
            default:
                m_infoMode = (INFO_MODE)index;
                break;
        }

        CardDataSetting();
    }

    /// <summary>
    /// Reads the three tabs' switch flags before re-enabling them, so the tab chosen for the
    /// previous card stays selected when paging. With no tab on, the status tab is selected.
    /// Otherwise the flags are applied in the order 0, 2, 1, and each flag that is on calls
    /// SetModeTab, so the last one applied decides the mode.
    /// </summary>
    private void UpdateModeTab()
    {
        CardData _data = DispCardData;

        bool isFlag1 = TabButtonMng.m_tabSwitchActionList[0].SwitchFlag;
        bool isFlag2 = TabButtonMng.m_tabSwitchActionList[1].SwitchFlag;
        bool isFlag3 = TabButtonMng.m_tabSwitchActionList[2].SwitchFlag;

        TabButtonMng.m_tabSwitchActionList[0].Disable(false);
        TabButtonMng.m_tabSwitchActionList[1].Disable(false);
        TabButtonMng.m_tabSwitchActionList[2].Disable(false);
        
        bool IsDisableAwakeTab = false;

        if (Singleton<UserStatus>.GetInstance().cardPictorialTable != null &&
            Singleton<UserStatus>.GetInstance().cardPictorialTable.Count > 0)
        {
            if (_data.awakeAfterId == 0 ||
                (Singleton<UserStatus>.GetInstance().cardPictorialTable[_data.awakeAfterId] as CardData).totalNum == 0)
            {
                IsDisableAwakeTab = true;
            }
        }
        else
        {
            IsDisableAwakeTab = true;
        }

        if (!isFlag1 && !isFlag2 && !isFlag3)
        {
            TabButtonMng.m_tabSwitchActionList[0].SwitchOn();
            TabButtonMng.m_tabSwitchActionList[2].SwitchOff();
            TabButtonMng.m_tabSwitchActionList[1].SwitchOff();

            SetModeTab(0);
            TabButtonMng.SetCurrentTab(0);
        }
        else
        {
            if (isFlag1)
            {
                TabButtonMng.m_tabSwitchActionList[0].SwitchOn();

                SetModeTab(0);
                TabButtonMng.SetCurrentTab(0);
            }
            else
            {
                TabButtonMng.m_tabSwitchActionList[0].SwitchOff();
            }

            if (isFlag3)
            {
                TabButtonMng.m_tabSwitchActionList[2].SwitchOn();

                SetModeTab(2);
                TabButtonMng.SetCurrentTab(2);
            }
            else
            {
                TabButtonMng.m_tabSwitchActionList[2].SwitchOff();
            }

            if (isFlag2)
            {
                TabButtonMng.m_tabSwitchActionList[1].SwitchOn();

                SetModeTab(1);
                TabButtonMng.SetCurrentTab(1);
            }
            else
            {
                TabButtonMng.m_tabSwitchActionList[1].SwitchOff();
            }
        }
    }
}
