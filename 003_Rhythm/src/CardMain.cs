/*
 * Runs the card menu screen. The Press handlers set m_Controller.Mode, and the onRequest callbacks
 * move the screen through the card panels for deck editing, merge lessons, awake lessons, the card
 * list and selling. For each request, onRequestAdvanced copies the user's picks from the child
 * panels into fields that the controller reads through the Select properties. onRequestCompleted
 * then applies the outcome to the UserStatus singleton, and onRequestFinished configures the next
 * panel and cross-fades to it. onRequestReturn only raises a flag that the next onRequestAdvanced
 * consumes, which keeps stored selections on a back step. SetDialogCtrl and SetMenuDisp must run
 * before Start and the first request, and the static helpers decide which cards may be awake bases
 * or materials.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Each Press handler except the three awake-tutorial forwarders returns early while m_isDecide is
/// set. SetEnd raises the flag and EventSetActiveFalse clears it, so the buttons stay dead while
/// the screen fades out after a decision.
/// </summary>
public class CardMain : MenuBase, CardMainControllerInterface
{
    /// <summary>
    /// Signature for mCallback, which onRequestFinished picks per mode and runs once the outgoing
    /// panel has faded out, before the incoming panel fades in.
    /// </summary>
    public delegate void Callback();

    #region NGUI UI部品
    // UITweener
    public UITweener[] ActiveTweeners;
    // ガードマスク
    public GameObject GuardMask;
    // UI
    public GameObject CardMainListBase;                  // キャストメインリストUI
    /// <summary>
    /// These panel roots and CardMainListBase are tested in onRequestFinished in this order to find
    /// the panel to fade out; if several were active, only the first one found would be faded and
    /// hidden.
    /// </summary>
    public GameObject DeckMainListBase;                  // デッキメインリストUI
    public GameObject DeckExchangeBase;                  // デッキ配置変更UI
    public GameObject CardTableBase;                     // カードリストUI
    public GameObject MergMainTopBase;                   // 合成メイン一覧UI
    public GameObject MergMainAnimBase;                  // 合成演出UI
    public GameObject AwakeMainTopBase;                  // 特訓メインUI
    public GameObject AwakeMainAnimBase;                 // 特訓演出UI
    public GameObject ResultBase;                        // 結果表示UI
    // UIダミー
    public GameObject DummyBase;                         // デッキリーダー選択ダミー
    #endregion
    #region ミニチュートリアル
    /// <summary>
    /// Shows the per-screen mini tutorials for SettingMiniTutorial and OnClickHelpBtn; both
    /// dereference it without a null check, so it has to be assigned.
    /// </summary>
    public MiniTutorialCtrl miniTutorialCtrl = null;
    #endregion
    /// <summary>
    /// Parent and prefab for the awake tutorial panel; Start instantiates the prefab under this
    /// root only while the awake tutorial is incomplete, and leaves tutorialAwakeCtrlPanel null
    /// when either reference is missing.
    /// </summary>
    public GameObject awakeTutorialRoot = null;
    public GameObject tutorialAwakeCtrlPanelPrefab = null;
    /// <summary>
    /// Not serialized, so it exists only once Start has created it. The handlers call it whenever
    /// IsCompleteAwakeTutorial is false without a null check, which assumes Start built it.
    /// </summary>
    [NonSerialized] public TutorialAwakeCtrlPanel tutorialAwakeCtrlPanel = null;

    /// <summary>
    /// Controller
    /// </summary>
    public CardMainController m_Controller;
    /// <summary>
    /// リストレベルラベルのカラー設定
    /// </summary>
    public static readonly CardMainCalcUtil.LevelLabelColorSetting LevelLabelColorSetting = new CardMainCalcUtil.LevelLabelColorSetting()
    {
        defaultColor = new Color32(49, 49, 49, 255),
        defaultEffectStyle = UILabel.Effect.None
    };

    /// <summary>
    /// A single tween shared by SetBeginAnim and SetEndAnim through the ref argument of
    /// SetTweenAlpha, so fade-ins and fade-outs use the same onFinished list; that is why the end
    /// listeners are added as one-shot.
    /// </summary>
    private TweenAlpha m_AlphaAnim;                     // αアニメーション
    /// <summary>
    /// Start queues one icon load per stocked card here, and Update polls IsLoading until the queue
    /// drains.
    /// </summary>
    private TextureLoderWrapper mTextureLoderWrapper = new TextureLoderWrapper();
    private MenuCommonDisp m_menuDisp;                  // メニュー共通表示
    private UIButtonCustom m_menuHelpBtn;
    private SimpleDialogCtrl m_simpleDialogCtrl;        // ダイアログ
    private CardListCtrl m_cardListCtrl;                // カードリスト（汎用）
    private CardDetailDisp m_cardDetailDisp;            // カード詳細表示
    private DeckMainListBase m_deckMainList;            // デッキメインリスト
    private DeckExchangeBase m_deckExchange;            // デッキ交換
    private MergMainTopBase m_mergMainTop;              // 合成メイン一覧
    private MergMainAnimBase m_mergMainAnim;            // 合成演出
    private AwakeMainTopBase m_awakeMainTop;            // 特訓メイン一覧
    private AwakeMainAnimBase m_awakeMainAnim;          // 特訓演出
    private ResultBase m_resultBase;                    // 結果表示

    /// <summary>
    /// Update latches this to true on the first frame the loader reports it is not loading; nothing
    /// here sets it back to false.
    /// </summary>
    private bool mTextureLoderFinish = false;
    /// <summary>
    /// These properties expose the values captured in onRequestAdvanced for the requested mode, so
    /// they keep the last request's values until a later request overwrites them.
    /// </summary>
    public int SelectDeckIndex { get { return kDeckIndex; } }
    public DeckData.AUTO SelectDeckAutoType { get { return kDeckAutoType; } }
    public ulong SelectCardBaseId { get { return kCardBaseDataId; } }
    public List<ulong> SelectCardDataIdList { get { return mCardDataIds; } }
    public ulong SelectCardMatrialId { get { return kCardMaterialDataId; } }
    public string ChangeDeckName { get { return mDeckName; } }
	public CardListCtrl CardListCtrl { get { return m_cardListCtrl; } }

    /// <summary>
    /// Its base depends on the last writer. onRequestAdvanced stores RequestIndex + 1 for the deck
    /// decide requests, while onRequestFinished stores RequestIndex itself because it indexes
    /// playerDecks. With RequestIndex 2, SelectDeckIndex reads 3 after a decide request but 2 after
    /// the casting or position screen opens.
    /// </summary>
    private int kDeckIndex = 0;
    private DeckData.AUTO kDeckAutoType = DeckData.AUTO.MAXIMAM;
    private ulong kCardBaseDataId = 0;
    /// <summary>
    /// Null until the first request that fills it. Depending on the last request, it carries the
    /// deck card order, the sale list or the merge materials, and onRequestCompleted and the merge
    /// result use whatever it holds.
    /// </summary>
    private List<ulong> mCardDataIds = null;
    private ulong kCardMaterialDataId = 0;
    private string mDeckName;
    /// <summary>
    /// Cleared at the top of every onRequestFinished and read only when the fade-out finishes, so a
    /// mode that sets no callback runs none.
    /// </summary>
    private Callback mCallback = null;
    /// <summary>
    /// Set by onRequestFinished for the deck, merge base, awake base and card list screens and
    /// reused by the help button; modes that do not set it leave the previous value in place.
    /// </summary>
    private MiniTutorialCtrl.TYPE m_currentMiniTutorial;                                // 現在のミニチュートリアルの状態
    private EventDelegate.Callback m_currentMiniTutorialFinishCallBack;                 // ミニチュートリアル終了時のコールバック設定
    /// <summary>
    /// Raised by onRequestReturn, then read and cleared at the start of the next onRequestAdvanced,
    /// so a back step affects exactly one transition.
    /// </summary>
    private bool m_returnFlag = false;                  // 戻るフラグ(カードリストに遷移した時のみ用)


    /// <summary>
    /// 決定してるかどうかの検査用
    /// </summary>
    public void SetEnd()
    {
        // The flag is raised before the fade starts, so every guarded Press handler ignores input
        // during the fade; the default end listener clears it again when the root is hidden.
        m_isDecide = true;
        SetEndAnim(null);
    }
    #region アニメーションセット
    /// <summary>
    /// ビギンアニメをセット
    /// </summary>
    private void SetBeginAnim(GameObject toGameObj = null)
    {
        // アニメさせるオブジェクト指定がなければ全て
        if (toGameObj == null) toGameObj = gameObject;
        // Activation comes before the tween because Unity does not update components on an
        // inactive object, so a fade-in on a hidden panel would never run.
        toGameObj.SetActive(true);
        // フェードイン
        SetTweenAlpha(toGameObj, ref m_AlphaAnim,
            0.0f, 1.0f, 0.2f,
            UITweener.Method.EaseIn);

    }
    /// <summary>
    /// エンドアニメをセット
    /// </summary>
    private void SetEndAnim(GameObject fromGameObj = null, EventDelegate.Callback _callback = null)
    {
        // アニメさせるオブジェクト指定がなければ全て
        if (fromGameObj == null) fromGameObj = gameObject;
        // フェードアウト
        SetTweenAlpha(fromGameObj, ref m_AlphaAnim,
            1.0f, 0.0f, 0.2f,
            UITweener.Method.EaseIn);

        // 終了時に非表示設定
        if (_callback == null)
        {
            // Without a caller callback, the fade ends by calling EventSetActiveFalse on this
            // component, which hides the whole root and clears m_isDecide.
            EventDelegate _finished = new EventDelegate();
            // The listener is bound by method name, so renaming EventSetActiveFalse would break it
            // without a compile error.
            _finished.Set(this, "EventSetActiveFalse");
            // The last argument makes the listener one-shot; since m_AlphaAnim is shared, a
            // persistent listener would fire again at the end of every later fade, fade-ins
            // included.
            EventDelegate.Add(m_AlphaAnim.onFinished, _finished, true);
        }
        else
        {
            // A supplied callback replaces the default, so the root stays active and the callback
            // has to hide whatever it needs; onRequestFinished hides the outgoing panel itself.
            EventDelegate.Add(m_AlphaAnim.onFinished, _callback, true);
        }
    }
    /// <summary>
    /// Public because the fade-out listener finds it by name.
    /// </summary>
    public void EventSetActiveFalse()
    {

        m_isDecide = false;                 //決定できるように
        gameObject.SetActive(false);
    }
    #endregion
    void Awake()
    {
        // Awacke中でもAnimarionState(Active)を取るので仕方なくstaticで取る
        // 「決定」時やBACK時に余計な操作がはいらないように
        m_isDecide = false;
    }
    /// <summary>
    /// Every activation of the root fades it in from alpha 0 to 1 through SetBeginAnim.
    /// </summary>
    void OnEnable()
    {
        SetBeginAnim();
    }
    #region 外部から設定する要素
    /// <summary>
    /// MenuCommonDispの設定を行う
    /// </summary>
    /// <param name="_menuDisp"></param>
    public void SetMenuDisp(MenuCommonDisp _menuDisp)
    {
        // onRequestFinished needs this for the help and check buttons, the header and title and
        // the background tint, and the album, profile and shot buttons load their levels through
        // it.
        m_menuDisp = _menuDisp;
    }
    /// <summary>
    /// SimpleDialogの設定を行う
    /// </summary>
    /// <param name="_simple"></param>
    public void SetDialogCtrl(SimpleDialogCtrl _simple)
    {
        // Has to be set before Start, which hands it on to the awake tutorial panel, the card list
        // and the merge and awake top panels.
        m_simpleDialogCtrl = _simple;
    }
    /// <summary>
    /// 詳細設定
    /// </summary>
    /// <param name="_detail"></param>
    public void SetDetailDisp(CardDetailDisp _detail)
    {
        // Only tested for null when the card list opens; when it is set, the list preselects the
        // card last shown in detail.
        m_cardDetailDisp = _detail;
    }
    #endregion

    #region Start/Update
    /// <summary>
    /// Registers with the controller, hides the panels, builds the awake tutorial panel when
    /// needed, sets the merge campaign badge, queues icon loads and caches the panel components
    /// that the request handlers use.
    /// </summary>
    void Start()
    {
        // メニュー操作用の設定
        m_Controller.SetInterface(this);
        // 全て非表示
        for (int i = 0; i < transform.childCount; i++)
        {
            // Hides every direct child, DummyBase included, so the first onRequestFinished finds
            // no active panel and fades out DummyBase instead.
            transform.GetChild(i).gameObject.SetActive(false);
        }

        // If any of these checks fails, the panel stays null, while the tutorial calls elsewhere
        // test only the tutorial state and assume the panel exists whenever the tutorial is
        // incomplete.
        if (!Singleton<UserStatus>.GetInstance().IsCompleteAwakeTutorial()
            && awakeTutorialRoot != null
            && tutorialAwakeCtrlPanelPrefab != null && tutorialAwakeCtrlPanel == null)
        {
            // NGUITools.AddChild instantiates the prefab as a child of the tutorial root.
            GameObject panelYure = NGUITools.AddChild(awakeTutorialRoot, tutorialAwakeCtrlPanelPrefab);
            tutorialAwakeCtrlPanel = panelYure.GetComponent<TutorialAwakeCtrlPanel>();
            tutorialAwakeCtrlPanel.SetSimpleDialogCtrl(m_simpleDialogCtrl);
            awakeTutorialRoot.SetActive(true);
            panelYure.SetActive(true);
        }

        // The player's current time selects which fusion-system entries are in effect.
        int nowTime = Singleton<UserStatus>.GetInstance().playerBasic.now();
        int mSystemId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM);

        MasterData.CardFusionSystem map = Singleton<MasterStatus>.GetInstance().GetCardFusionSystem(nowTime, 1);
        // map is the entry for id 1 and mapSp the entry for the player's current system id; when
        // both resolve to the same entry their great-result values match and the badge stays
        // hidden.
        MasterData.CardFusionSystem mapSp = Singleton<MasterStatus>.GetInstance().GetCardFusionSystem(nowTime, mSystemId);

        // A differing great-result value turns the badge on and prints the end date of mapSp; the
        // single-letter M and d patterns give month and day without zero padding.
        if (mapSp.merg_result_great != map.merg_result_great)
        {
            CardMainListBase.transform.SafeFind("CardMainList/CardOptFrame2/AmazingUp").gameObject.SetActive(true);
            CardMainListBase.transform.SafeFind("CardMainList/CardOptFrame2/AmazingUp/AmzBase/Label").GetComponent<UILabel>().text = mapSp.end_date_utc.ToString("M月d日まで");
        }
        else
        {
            CardMainListBase.transform.SafeFind("CardMainList/CardOptFrame2/AmazingUp").gameObject.SetActive(false);
        }

        // A null stock queues nothing, and Update then latches the loader as finished on its first
        // frame.
        if (Singleton<UserStatus>.GetInstance().cardStock != null)
        {
            for (int i = 0; i < Singleton<UserStatus>.GetInstance().cardStock.Count; ++i)
            {
                CardData data = Singleton<UserStatus>.GetInstance().cardStock[i];
                mTextureLoderWrapper.RequestLoad(data.fileIconM);
            }
        }

        // These lookups must complete before any request handler runs, since the handlers use
        // these fields without null checks.
        m_cardListCtrl = CardTableBase.GetComponent<CardListCtrl>();
        m_cardListCtrl.Init();
        // Detail popups from the list are parented under the parent of the controller's UI root
        // camera.
        m_cardListCtrl.SetCardDetailDispParent(m_Controller.UIRootCamera.parent);
        m_cardListCtrl.SetDialogCtrl(m_simpleDialogCtrl);

        m_deckMainList = this.DeckMainListBase.GetComponent<DeckMainListBase>();
        m_deckExchange = this.DeckExchangeBase.GetComponent<DeckExchangeBase>();
        m_mergMainTop = this.MergMainTopBase.GetComponent<MergMainTopBase>();
        m_mergMainTop.SetDialogCtrl(m_simpleDialogCtrl);
        m_mergMainAnim = this.MergMainAnimBase.GetComponent<MergMainAnimBase>();
        m_awakeMainTop = this.AwakeMainTopBase.GetComponent<AwakeMainTopBase>();
        m_awakeMainTop.SetDialogCtrl(m_simpleDialogCtrl);
        m_awakeMainAnim = this.AwakeMainAnimBase.GetComponent<AwakeMainAnimBase>();
        // The result panel is cached here, but MERG_RESULT and AWAKE_RESULT in onRequestFinished
        // look the component up again on their own.
        m_resultBase = this.ResultBase.GetSafeComponent<ResultBase>();
        m_resultBase.Init();
    }

    /// <summary>
    /// ガチャ処理からここに来たかどうかチェックを行う
    /// </summary>
    /// <returns></returns>
    public CardMainController.DISPOSE_MODE calcDisposeGacha()
    {
        // Stays NONE when neither gacha hand-off list is set; when both are set, the merge list
        // wins.
        CardMainController.DISPOSE_MODE ret = CardMainController.DISPOSE_MODE.NONE;

        // 購入するのと合成するのに使うため分岐
        if (Singleton<UserStatus>.GetInstance().gachaResultMergList != null)
        {
            // 合体選択のリスト
            List<ulong> selectMaterialDataIds = Singleton<UserStatus>.GetInstance().gachaResultMergList;
            // 合体リストの接続
            m_mergMainTop.SetSelectMaterialDataIds(selectMaterialDataIds);
            // 合体カードを取る
            ulong selectCardDataId = Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId;
            // ガチャ後状態からカードが抜けてる場合の処理
            List<CardData> cardStock = Singleton<UserStatus>.GetInstance().cardStock;
            // The remembered base is reused only if it is non-zero and still in the stock. If the
            // card was sold its id is not found, the result is MERG_BASE, and the user picks a new
            // base while the gacha materials stay set.
            if (selectCardDataId > 0 && cardStock != null && cardStock.Find((item) => item.dataId == selectCardDataId) != null)
            {
                m_mergMainTop.SetSelectBaseDataId(selectCardDataId);
                // The merge hand-off list is cleared below in both branches, so it is handed over
                // only once.
                ret = CardMainController.DISPOSE_MODE.MERG;
            }
            else
            {
                // 見つからなかった時
                ret = CardMainController.DISPOSE_MODE.MERG_BASE;
            }
            // gachaResultMergList初期化
            Singleton<UserStatus>.GetInstance().gachaResultMergList = null;
        }
        // 売却
        else if (Singleton<UserStatus>.GetInstance().gachaResultBuyList != null)
        {
            // The buy list is not cleared here; SettingBuyMultiple reads it as the preselection
            // and clears it when the sale screen opens.
            ret = CardMainController.DISPOSE_MODE.BUY;
        }
        return ret;
    }

    /// <summary>
    /// Polls the loader each frame until it first reports idle; after that, the flag short-circuits
    /// the check.
    /// </summary>
    void Update()
    {
        // 全部読み込みが終わった。
        if (!mTextureLoderFinish && !mTextureLoderWrapper.IsLoading)
        {
            mTextureLoderFinish = true;
        }
    }


    #region ボタン押下
    public void PressChangeSubMode()
    {
        if (m_isDecide) return;
        //サブモードを切り替える
        m_Controller.Mode = CardMainController.MODE.MAIN;
    }
    #endregion
    #endregion
    /// <summary>
    /// 戻るリクエストを送るかどうか
    /// </summary>
    /// <returns></returns>
    public bool GetIsReturn()
    {
        if (m_isDecide) return false;
        return false;
    }

    #region インターフェース操作
    //メニューを開く
    public void PressOpenDeckMain()
    {
        if (m_isDecide) return;
        //デッキメインにリクエストを投げる
        m_Controller.Mode = CardMainController.MODE.DECK_MAIN;
    }

    //開く
    public void PressOpenMergShow()
    {
        if (m_isDecide) return;
        // Goes straight to the merge top while the remembered base card is still owned; otherwise
        // the stale materials are dropped before base selection opens. With
        // castingMergBaseCardDataId at 0, the second path is always taken.
        ulong selectCardDataId = Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId;
        List<CardData> cardStock = Singleton<UserStatus>.GetInstance().cardStock;
        if (selectCardDataId > 0 && cardStock != null && cardStock.Find((item) => item.dataId == selectCardDataId) != null)
        {
            m_Controller.Mode = CardMainController.MODE.MERG_MAIN;
        }
        else
        {
            m_mergMainTop.SetSelectMaterialDataIds(null);
            m_Controller.Mode = CardMainController.MODE.MERG_BASE_TOP;
        }
    }
    //ひらく
    public void PressOpenAwakeShow()
    {
        if (m_isDecide) return;
        m_Controller.Mode = CardMainController.MODE.AWAKE_BASE_TOP;
        // While the awake tutorial is incomplete, the tutorial panel created in Start is told
        // about the click after the mode request.
        if (!Singleton<UserStatus>.GetInstance().IsCompleteAwakeTutorial())
        {
            // チュートリアルタイプをセット
            tutorialAwakeCtrlPanel.OnClickAwakeTop();
        }
    }
    public void PressOpenTableShow()
    {
        if (m_isDecide) return;
        m_Controller.Mode = CardMainController.MODE.TABLE_SHOW;
    }
    public void PressOpenAlbum()
    {
        if (m_isDecide) return;
        // The album, profile and shot menus are separate levels loaded through the common menu
        // fade, not controller modes.
        m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.ALBUM);

    }
    public void PressOpenProfile()
    {
        if (m_isDecide) return;
        m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CHARA_PROFILE);

    }
    public void PressOpenCastShot()
    {
        if (m_isDecide) return;
        m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_SHOT_MENU);
    }

    #region チュートリアル
    // 特訓トップで選択
    public void PressAwakeBaseSelect()
    {
        // These tutorial forwarders are not blocked by m_isDecide and do nothing once the awake
        // tutorial is complete.
        if (!Singleton<UserStatus>.GetInstance().IsCompleteAwakeTutorial())
            tutorialAwakeCtrlPanel.OnClickAwakeBaseSelect();
    }
    // 特訓トップで決定
    public void PressAwakeBaseDicide()
    {
        if (!Singleton<UserStatus>.GetInstance().IsCompleteAwakeTutorial())
            tutorialAwakeCtrlPanel.OnClickAwakeBaseDicide();
    }
    // 特訓トップから値選択画面にもどる
    public void PressAwakeMaterialDicide()
    {
        if (!Singleton<UserStatus>.GetInstance().IsCompleteAwakeTutorial())
            tutorialAwakeCtrlPanel.OnClickAwakeMaterialDicide();
    }
    #endregion
    #endregion

    /// <summary>
    /// コントローラから呼ばれる
    /// modeが現在の状況
    /// </summary>
    /// <param name="requestMode"></param>
    /// <param name="mode"></param>
    public void onRequestAdvanced(CardMainController.MODE requestMode, CardMainController.MODE mode)
    {
        // _isBack is true only when onRequestReturn ran since the previous advance; the flag is
        // cleared at once so that it affects this call alone.
        bool _isBack = false;
        if (m_returnFlag) _isBack = true;
        m_returnFlag = false;
        // The guard mask blocks input from here until onRequestFinished either returns early or
        // reaches the end of its fade-out.
        GuardMask.SetActive(true);

        // リクエストモードから値を反映させる
        switch (requestMode)
        {
            case CardMainController.MODE.MAIN:
                // Returning to the main list drops any selection left in the shared card list.
                m_cardListCtrl.ResetSelect();
                break;
            #region デッキ操作
            case CardMainController.MODE.DECK_CASTING_DECIDE:
                // RequestIndex is the position in playerDecks, so SelectDeckIndex is one-based
                // here; RequestIndex 0 is reported as 1.
                kDeckIndex = m_deckMainList.RequestIndex + 1;
                // The deck's new cards come from the list panel's current selection.
                mCardDataIds = m_cardListCtrl.GetCardDataIdList();
                break;
            case CardMainController.MODE.DECK_NAME_CHENGE:
                kDeckIndex = m_deckMainList.RequestIndex + 1;
                mDeckName = m_deckMainList.ChangeDeckName;
                break;
            case CardMainController.MODE.DECK_POSITION_DECIDE:
                kDeckIndex = m_deckMainList.RequestIndex + 1;
                // For a position change, the card order comes from the exchange panel instead of
                // the list.
                mCardDataIds = m_deckExchange.GetCardDataIdList();
                break;
            case CardMainController.MODE.DECK_AUTO_SELECT:
                kDeckIndex = m_deckMainList.RequestIndex + 1;
                kDeckAutoType = m_deckMainList.SelectDeckAutoType;
                break;
            case CardMainController.MODE.DECK_MASTER:
                kDeckIndex = m_deckMainList.RequestIndex + 1;
                break;
            case CardMainController.MODE.DECK_RESET:
                kDeckIndex = m_deckMainList.RequestIndex + 1;
                break;
            #endregion
            #region 演出用
            case CardMainController.MODE.MERG_ANIM:
                // Captured before the animation so that MERG_ANIM and MERG_RESULT in
                // onRequestFinished can read the base id and the material list, whose cards are
                // later removed from the stock.
                kCardBaseDataId = m_mergMainTop.SelectBaseDataId;
                mCardDataIds = m_mergMainTop.SelectMaterialDataIds;
                break;
            case CardMainController.MODE.AWAKE_ANIM:
                // The awake animation and result read these two ids from the fields, not from the
                // awake top panel.
                kCardBaseDataId = m_awakeMainTop.SelectBaseDataId;
                kCardMaterialDataId = m_awakeMainTop.SelectMaterialDataId;
                break;
            #endregion
            #region 合成処理
            case CardMainController.MODE.MERG_MAIN:
                // Coming from the awake top, its base is carried into the merge top and into the
                // persisted merge base, with no materials.
                if (mode == CardMainController.MODE.AWAKE_MAIN)
                {
                    m_mergMainTop.SetSelectBaseDataId(m_awakeMainTop.SelectBaseDataId);
                    Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId = m_awakeMainTop.SelectBaseDataId;
                    m_mergMainTop.SetSelectMaterialDataIds(null);
                }
                // Coming from the result, the materials are cleared so the next merge starts with
                // the same base and no materials.
                if (mode == CardMainController.MODE.MERG_RESULT)
                {
                    // 素材カードだけ消す 結果画面で消すと厄介ので
                    m_mergMainTop.SetSelectMaterialDataIds(null);
                }
                // Coming from the main list, the merge base is restored from the id persisted in
                // UserStatus.
                if (mode == CardMainController.MODE.MAIN)
                {
                    // 結果解凍時
                    m_mergMainTop.SetSelectBaseDataId(Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId);
                    m_mergMainTop.SetSelectMaterialDataIds(null);
                }
                // 戻ってた 保存消すとき
                if (_isBack)
                {
                    // On a back step, the selection held by the merge top is kept and the card
                    // list's selection is not read.
                    break;
                }
                // データを再設定
                switch (mode)
                {
                    // A base picked in the list becomes the merge base and is persisted, which is
                    // what PressOpenMergShow and calcDisposeGacha check later.
                    case CardMainController.MODE.MERG_BASE_TOP:
                    case CardMainController.MODE.MERG_BASE_SELECT:
                        m_mergMainTop.SetSelectBaseDataId(m_cardListCtrl.GetCardDataIdBySelect());
                        Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId = m_cardListCtrl.GetCardDataIdBySelect();
                        break;
                    case CardMainController.MODE.MERG_MATERIAL_SELECT:
                        // A material pick replaces the whole material list with the list's
                        // selection.
                        m_mergMainTop.SetSelectMaterialDataIds(m_cardListCtrl.GetCardDataIdList());
                        break;
                }
                break;
            #endregion
            #region 特訓処理
            case CardMainController.MODE.AWAKE_MAIN:
                // Switching from the merge top keeps the same base and preselects the first entry
                // of the ranked material list; for a ranked list of 42 then 17, material 42 is
                // chosen. An empty list leaves the material selection as it was.
                if (mode == CardMainController.MODE.MERG_MAIN)
                {
                    ulong awakeBaseCardDataId = m_mergMainTop.SelectBaseDataId;
                    m_awakeMainTop.SetSelectBaseDataId(awakeBaseCardDataId);
                    // 素材として使えるカードリストの先頭を選択状態にする
                    List<ulong> materialCardIdList = GetAwakeMaterialCardByUserStatus(awakeBaseCardDataId);
                    if (materialCardIdList != null && materialCardIdList.Count > 0)
                    {
                        m_awakeMainTop.SetSelectMaterialDataId(materialCardIdList[0]);
                    }
                }
                if (mode == CardMainController.MODE.MAIN)
                {
                    // Coming from the main list, the awake selection starts empty; 0 stands for no
                    // card.
                    m_awakeMainTop.SetSelectBaseDataId(0);
                    m_awakeMainTop.SetSelectMaterialDataId(0);
                }
                // 戻ってた 保存消すとき
                if (_isBack)
                {
                    break;
                }
                switch (mode)
                {
                    case CardMainController.MODE.AWAKE_BASE_TOP:
                    case CardMainController.MODE.AWAKE_BASE_SELECT:
                        // A newly picked base gets the best-ranked material preselected, as when
                        // switching from the merge top.
                        ulong awakeBaseDataId = m_cardListCtrl.GetCardDataIdBySelect();
                        m_awakeMainTop.SetSelectBaseDataId(awakeBaseDataId);
                        // 素材として使えるカードリストの先頭を選択状態にする
                        List<ulong> materialCardIdList = GetAwakeMaterialCardByUserStatus(awakeBaseDataId);
                        if (materialCardIdList != null && materialCardIdList.Count > 0)
                        {
                            m_awakeMainTop.SetSelectMaterialDataId(materialCardIdList[0]);
                        }
                        break;
                    case CardMainController.MODE.AWAKE_RESULT:
                        // onRequestFinished for AWAKE_RESULT has already set the base to the new
                        // card's id, or to 0 once the card reached the limit-break maximum. A kept
                        // base gets the next ranked material, or both ids are cleared when none is
                        // left; a cleared base also clears the material.
                        ulong beforeAwakeBaseDataId = m_awakeMainTop.SelectBaseDataId;
                        if (beforeAwakeBaseDataId > 0)
                        {
                            List<ulong> resultMaterialCardIdList = GetAwakeMaterialCardByUserStatus(beforeAwakeBaseDataId);
                            if (resultMaterialCardIdList != null && resultMaterialCardIdList.Count > 0)
                            {
                                m_awakeMainTop.SetSelectMaterialDataId(resultMaterialCardIdList[0]);
                            }
                            else
                            {
                                m_awakeMainTop.SetSelectBaseDataId(0);
                                m_awakeMainTop.SetSelectMaterialDataId(0);
                            }
                        }
                        else
                        {
                            m_awakeMainTop.SetSelectMaterialDataId(0);
                        }
                        break;
                    case CardMainController.MODE.AWAKE_MATERIAL_SELECT:
                        m_awakeMainTop.SetSelectMaterialDataId(m_cardListCtrl.GetCardDataIdBySelect());
                        break;
                }
                break;
            #endregion
            #region デッキシーン
            case CardMainController.MODE.DECK_MAIN:
            case CardMainController.MODE.DECK_CASTING_MULTIPLE:
            case CardMainController.MODE.DECK_CASTING_OTHER:
            case CardMainController.MODE.DECK_POSITION_CHENGE:
                break;
            #endregion
            #region 合成選択
            case CardMainController.MODE.MERG_BASE_TOP:
            case CardMainController.MODE.MERG_BASE_SELECT:
                // 結果・メイン・ベース未選択の特訓へ進むときは選択を解除する
                if (mode == CardMainController.MODE.MERG_RESULT
                    || (mode == CardMainController.MODE.AWAKE_MAIN && m_awakeMainTop.SelectBaseDataId == 0)
                    || mode == CardMainController.MODE.MAIN)
                {
                    // Leaving base selection for the result, the main list, or an awake top with
                    // no base clears both the local and the persisted merge base along with the
                    // materials.
                    m_mergMainTop.SetSelectBaseDataId(0);
                    Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId = 0;
                    m_mergMainTop.SetSelectMaterialDataIds(null);
                }
                break;
            case CardMainController.MODE.MERG_MATERIAL_SELECT:
                break;
            case CardMainController.MODE.MERG_RESULT:
                break;
            #endregion
            #region 特訓選択
            case CardMainController.MODE.AWAKE_BASE_TOP:
            case CardMainController.MODE.AWAKE_BASE_SELECT:
                // Leaving awake base selection for the main list or the merge top drops both awake
                // picks.
                if (mode == CardMainController.MODE.MAIN || mode == CardMainController.MODE.MERG_MAIN)
                {
                    m_awakeMainTop.SetSelectBaseDataId(0);
                    m_awakeMainTop.SetSelectMaterialDataId(0);
                }
                break;
            case CardMainController.MODE.AWAKE_MATERIAL_SELECT:
            case CardMainController.MODE.AWAKE_RESULT:
                break;
            #endregion
            #region キャスト一覧
            case CardMainController.MODE.TABLE_SHOW:
            case CardMainController.MODE.BUY_MULTIPLE_SELECT:
                break;
            #endregion
            #region 売却カード選択
            case CardMainController.MODE.BUY_MULTIPLE_DECIDE:
                // The ids to sell are captured now; onRequestCompleted removes exactly these from
                // the stock and the deck details.
                mCardDataIds = m_cardListCtrl.GetCardDataIdList();
                break;
            #endregion
            #region ロック
            case CardMainController.MODE.CARD_LOCK_DECIDE:
            case CardMainController.MODE.CARD_UNLOCK_DECIDE:
            case CardMainController.MODE.SPECIAL_SHOW_ON:
            case CardMainController.MODE.SPECIAL_SHOW_OFF:
                // Lock, unlock and the special-view toggles act on the card currently shown in
                // detail.
                kCardBaseDataId = m_cardListCtrl.DetailDispCardDataId;
                break;
            #endregion
            #region キャスト詳細
            case CardMainController.MODE.CARD_BUY_DECIDE:
                // A single sale is wrapped in a fresh one-element list so onRequestCompleted can
                // use the same removal path as the bulk sale.
                mCardDataIds = new List<ulong>();
                mCardDataIds.Add(m_cardListCtrl.DetailDispCardDataId);
                break;
            #endregion
        }
    }

    /// <summary>
    /// Applies the local follow-up once a request for mode is done: it refreshes deck frames or
    /// statuses, removes sold cards or refreshes the card detail, and the other modes need nothing
    /// here.
    /// </summary>
    public void onRequestCompleted(CardMainController.MODE mode)
    {
        switch (mode)
        {
            #region メイン
            case CardMainController.MODE.MAIN: break;
            #endregion
            #region デッキ
            case CardMainController.MODE.DECK_MAIN:
                m_deckMainList.UpdateDeckFrameAll();
                break;
            case CardMainController.MODE.DECK_CASTING_DECIDE:
            case CardMainController.MODE.DECK_POSITION_DECIDE:
            case CardMainController.MODE.DECK_AUTO_SELECT:
            case CardMainController.MODE.DECK_RESET:
                // Only the deck at RequestIndex changed, so only its frame is rebuilt.
                m_deckMainList.UpdateDeckFrame(m_deckMainList.RequestIndex);
                break;
            case CardMainController.MODE.DECK_NAME_CHENGE:
                m_deckMainList.UpdateDeckStatus(m_deckMainList.RequestIndex);
                break;
            case CardMainController.MODE.DECK_MASTER:
                // A master change refreshes the status of every deck, with one call per entry of
                // playerDecks.
                for (int i = 0; i < Singleton<UserStatus>.GetInstance().playerDecks.Count; i++)
                {
                    m_deckMainList.UpdateDeckStatus(i);
                }
                break;
            case CardMainController.MODE.DECK_CASTING_MULTIPLE:
            case CardMainController.MODE.DECK_CASTING_OTHER:
            case CardMainController.MODE.DECK_POSITION_CHENGE: break;
            #endregion
            #region 合成処理
            case CardMainController.MODE.MERG_BASE_SELECT:
            case CardMainController.MODE.MERG_MATERIAL_SELECT:
            case CardMainController.MODE.MERG_MAIN:
            case CardMainController.MODE.MERG_ANIM:
            case CardMainController.MODE.MERG_RESULT:
                break;
            #endregion
            #region 特訓処理
            case CardMainController.MODE.AWAKE_BASE_SELECT:
            case CardMainController.MODE.AWAKE_MATERIAL_SELECT:
            case CardMainController.MODE.AWAKE_MAIN:
            case CardMainController.MODE.AWAKE_ANIM:
            case CardMainController.MODE.AWAKE_RESULT:
                break;
            #endregion
            #region テーブル表示
            case CardMainController.MODE.TABLE_SHOW:
            case CardMainController.MODE.BUY_MULTIPLE_SELECT: break;
            #endregion
            #region ロック操作
            case CardMainController.MODE.CARD_LOCK_DECIDE:
            case CardMainController.MODE.CARD_UNLOCK_DECIDE:
                break;
            #endregion
            #region 売却
            case CardMainController.MODE.BUY_MULTIPLE_DECIDE:
            case CardMainController.MODE.CARD_BUY_DECIDE:
                // mCardDataIds was filled in onRequestAdvanced for both sale modes, so the sold
                // cards leave the stock and the deck details here.
                Singleton<UserStatus>.GetInstance().RemoveCards(mCardDataIds);
                Singleton<UserStatus>.GetInstance().RemoveDeckDetailCards(mCardDataIds);
                // The selection is reset because it can still hold the ids of sold cards.
                m_cardListCtrl.ResetSelect();
                break;
            #endregion
            #region キャスト詳細操作
            case CardMainController.MODE.SPECIAL_SHOW_ON:
            case CardMainController.MODE.SPECIAL_SHOW_OFF:
                m_cardListCtrl.UpdateCardDetail();
                break;
            #endregion
        }
    }
    /// <summary>
    /// Picks the panel for mode, configures the shared card list and the menu flags, then fades the
    /// current panel out and the new one in, with mCallback run in between.
    /// </summary>
    public void onRequestFinished(CardMainController.MODE mode)
    {
        Debug.Log("onRequestFinished:" + mode);
        // 複数引きの全売却を表示中
        bool dispingBuyMultipleA = false;
        // dispingBuyMultipleA is true only for the sale selection; it forces the fade even when
        // the card table is already showing, because that screen configures the list in its
        // callback.
        GameObject activeObj = null;
        GameObject showObj = null;
        string menuTitleStr = null;
        bool menuReturnFlg = false;
        bool menuHeaderFlg = false;
        bool menuFooterFlg = false;
        // Both callbacks are reset so that a mode which sets none does not run the previous
        // mode's.
        mCallback = null;
        m_currentMiniTutorialFinishCallBack = null;

        // ヘルパーボタンと一括チェックボタンは基本的に共通処理のため、一度非表示とする
        m_menuDisp.SetHelpBtnDeactive();
        // This is the default button state for every mode; within this method only DECK_MAIN swaps
        // it for the help button.
        m_menuDisp.SetBingoCheckBtnActive();

        #region activeObj求め
        // カレント（アクティファイ）オブジェクトを求める
        if (CardMainListBase.activeSelf)
            activeObj = CardMainListBase;
        else if (DeckMainListBase.activeSelf)
            activeObj = DeckMainListBase;
        else if (DeckExchangeBase.activeSelf)
            activeObj = DeckExchangeBase;
        else if (MergMainTopBase.activeSelf)
            activeObj = MergMainTopBase;
        else if (MergMainAnimBase.activeSelf)
            activeObj = MergMainAnimBase;
        else if (AwakeMainTopBase.activeSelf)
            activeObj = AwakeMainTopBase;
        else if (AwakeMainAnimBase.activeSelf)
            activeObj = AwakeMainAnimBase;
        else if (this.CardTableBase.activeSelf)
            activeObj = CardTableBase;
        else if (ResultBase.activeSelf)
            activeObj = ResultBase;
        else
        {
            // Nothing is active on the first call after Start, so DummyBase is shown only to give
            // the fade-out a target; the fade's end callback hides it again.
            DummyBase.SetActive(true);
            activeObj = DummyBase;
        }
            
        #endregion

        switch (mode)
        {
            #region ゼロ
            // WAIT leaves showObj null, so the method only lowers the guard mask and returns.
            case CardMainController.MODE.WAIT: break;
            #endregion
            #region メインリスト
            case CardMainController.MODE.MAIN:
                menuTitleStr = "キャストメニュー";
                menuHeaderFlg = true;
                menuFooterFlg = true;
                showObj = CardMainListBase;
                break;
            #endregion
            #region デッキメイン
            case CardMainController.MODE.DECK_MAIN:
                // The tutorial type is stored so that both the automatic display in
                // SettingMiniTutorial and the help button open the casting tutorial.
                m_currentMiniTutorial = MiniTutorialCtrl.TYPE.CAST_CASTING;
                menuTitleStr = "チーム編成";
                menuReturnFlg = true;
                menuFooterFlg = true;
                showObj = DeckMainListBase;
                m_menuDisp.SetBingoCheckBtnDeactive();
                m_menuDisp.SetHelpBtnActive(OnClickHelpBtn);
                mCallback = SettingMiniTutorial;
                break;
            #endregion
            #region デッキ設定（複数、単数）
            case CardMainController.MODE.DECK_CASTING_MULTIPLE:
                menuTitleStr = "チーム編成";
                menuReturnFlg = true;
                // Here the index stays as RequestIndex because it indexes playerDecks directly.
                kDeckIndex = m_deckMainList.RequestIndex;
                CardListCtrl.SettingData multiSetting = new CardListCtrl.SettingData();
                List<CardData> userCards = Singleton<UserStatus>.GetInstance().cardStock;
                // Cards flagged isDeckDisable are made unselectable, and the Contains check keeps
                // duplicate ids out of the list.
                for (int i = 0; i < userCards.Count; i++)
                {
                    CardData data = userCards[i];
                    if (data.isDeckDisable)
                    {
                        //無条件で非表示
                        if (!multiSetting.mUnSelectCardIdList.Contains(data.dataId))
                            multiSetting.mUnSelectCardIdList.Add(data.dataId);
                    }
                }
                m_cardListCtrl.SettingDeckParam(0,0);
                m_cardListCtrl.Setting(CardListCtrl.MODE.DECK_MULTIPLE, multiSetting);
                showObj = CardTableBase;
                break;
            case CardMainController.MODE.DECK_CASTING_OTHER:
                menuTitleStr = "チーム編成";
                menuReturnFlg = true;
                kDeckIndex = m_deckMainList.RequestIndex;
                CardListCtrl.SettingData otherSetting = new CardListCtrl.SettingData();
                DeckData otherDeckData = Singleton<UserStatus>.GetInstance().playerDecks[kDeckIndex];
                // The preselection is a fixed array with one zero slot per deck member, indexed by
                // the one-based detail.index. The member at CardSelectIndex + 1 becomes the base
                // to replace and its slot stays 0, while the others fill their slots and are
                // hidden. For a five-card deck with CardSelectIndex 1, the card at index 2 is the
                // base and slot 1 stays empty.
                otherSetting.mSelectCardIdList = new List<ulong>(new ulong[otherDeckData.cardList.Count]);
                for (int i = 0; i < otherDeckData.cardList.Count; i++)
                {
                    DeckData.DeckDetail detail = otherDeckData.cardList[i];
                    if (detail.index == m_deckMainList.CardSelectIndex + 1)
                    {
                        otherSetting.mBaseCardDataId = detail.cardDataId;
                    }
                    else
                    {
                        // 選択してるデッキが所有してるカードは存在しないので消す
                        if (!otherSetting.mUnSelectCardIdList.Contains(detail.cardDataId))
                            otherSetting.mUnSelectCardIdList.Add(detail.cardDataId);
                        // Every detail.index has to lie between 1 and the deck size, or this slot
                        // write throws.
                        otherSetting.mSelectCardIdList[detail.index - 1] = detail.cardDataId;
                    }
                }
                // 他デッキに入ってるカードは除く
                List<CardData> cardStock = Singleton<UserStatus>.GetInstance().cardStock;
                for (int i = 0; i < cardStock.Count; i++)
                {
                    CardData data = cardStock[i];
                    if (data.isDeckDisable && !otherSetting.mUnSelectCardIdList.Contains(data.dataId))
                    {
                        //無条件で非表示
                        otherSetting.mUnSelectCardIdList.Add(data.dataId);
                    }
                }
                // The base performance and toughness are computed from the unchanged deck and
                // passed to the list along with the single-casting settings.
                Rhythm.RhythmGameData.DeckParameter p = new Rhythm.RhythmGameData.DeckParameter();
                p.CalcDeckParameter(Singleton<UserStatus>.GetInstance(), otherDeckData, 0, CardData.ATTRIBUTE.NO, null);
                m_cardListCtrl.SettingDeckParam(p.BasePerformance, p.BaseToughness);
                m_cardListCtrl.Setting(CardListCtrl.MODE.DECK_SINGLE, otherSetting);
                showObj = CardTableBase;
                break;
            case CardMainController.MODE.DECK_POSITION_CHENGE:
                menuTitleStr = "配置変更";
                menuReturnFlg = true;
                kDeckIndex = m_deckMainList.RequestIndex;
                // Reset runs before Init so the exchange panel rebuilds from the deck at
                // kDeckIndex.
                m_deckExchange.Reset();
                m_deckExchange.Init(kDeckIndex);
                showObj = DeckExchangeBase;
                break;
            #endregion
            #region ディレクトその他　
            // The decide modes set no panel, so showObj stays null and the method returns early
            // after lowering the mask.
            case CardMainController.MODE.DECK_CASTING_DECIDE:
            case CardMainController.MODE.DECK_POSITION_DECIDE:break;
            case CardMainController.MODE.DECK_AUTO_SELECT:
            case CardMainController.MODE.DECK_MASTER:
            case CardMainController.MODE.DECK_RESET:break;
            #endregion
            #region 合成処理
            case CardMainController.MODE.MERG_BASE_TOP:
            case CardMainController.MODE.MERG_BASE_SELECT:
                m_currentMiniTutorial = MiniTutorialCtrl.TYPE.CAST_MERG;
                menuTitleStr = "強化レッスン";
                menuReturnFlg = true;
                // Cards that are deck-disabled or at maximum parameters cannot be merge bases, and
                // neither can a card already chosen as material.
                List<CardData> cardUserStatus1 = Singleton<UserStatus>.GetInstance().cardStock;
                CardListCtrl.SettingData mergMainList = new CardListCtrl.SettingData();
                for (int i = 0; i < cardUserStatus1.Count; i++)
                {
                    CardData data = cardUserStatus1[i];
                    bool isNotSelect = false;
                    if (data.isDeckDisable) isNotSelect = true;
                    if (data.isMaxParameter) isNotSelect = true;
                    if (isNotSelect && !mergMainList.mUnSelectCardIdList.Contains(data.dataId)) mergMainList.mUnSelectCardIdList.Add(data.dataId);
                }
                if (m_mergMainTop.SelectMaterialDataIds != null)
                {
                    foreach (ulong cardDataId in m_mergMainTop.SelectMaterialDataIds)
                    {
                        if (!mergMainList.mUnSelectCardIdList.Contains(cardDataId)) mergMainList.mUnSelectCardIdList.Add(cardDataId);
                    }
                }
                // The current base, if any, is preselected; 0 means none.
                if (m_mergMainTop.SelectBaseDataId != 0)
                {
                    mergMainList.mSelectCardIdList.Add(m_mergMainTop.SelectBaseDataId);
                }
                m_cardListCtrl.Setting(global::CardListCtrl.MODE.MERG_BASE, mergMainList);
                showObj = CardTableBase;

                // The merge mini tutorial runs after the fade-out, and only if IsDispTutorial
                // still reports it as due.
                mCallback = SettingMiniTutorial;
                break;
            case CardMainController.MODE.MERG_MATERIAL_SELECT:
                menuTitleStr = "強化レッスン";
                menuReturnFlg = true;
                CardListCtrl.SettingData matrialsList = new CardListCtrl.SettingData();
                // The base itself and every card listed in any player deck are hidden from the
                // material list.
                matrialsList.mBaseCardDataId = m_mergMainTop.SelectBaseDataId;
                //合体のベース以外が出るようにする
                matrialsList.mUnSelectCardIdList.Add(m_mergMainTop.SelectBaseDataId);
                //それぞれのデッキに入ってるカードは非表示
                for (int i = 0; i < Singleton<UserStatus>.GetInstance().playerDecks.Count; i++)
                {
                    DeckData data = Singleton<UserStatus>.GetInstance().playerDecks[i];
                    for (int j = 0; j < data.cardList.Count; j++)
                    {
                        DeckData.DeckDetail detail = data.cardList[j];
                        if (!matrialsList.mUnSelectCardIdList.Contains(detail.cardDataId)) matrialsList.mUnSelectCardIdList.Add(detail.cardDataId);
                    }
                }
                // The chosen materials are preselected, except the one GetSelectMaterialCardDataId
                // returns.
                ulong materialSelectCardId = m_mergMainTop.GetSelectMaterialCardDataId;
                if (m_mergMainTop.SelectMaterialDataIds != null)
                {
                    foreach (ulong cardDataId in m_mergMainTop.SelectMaterialDataIds)
                    {
                        if (cardDataId == materialSelectCardId)
                        {
                            continue;
                        }
                        matrialsList.mSelectCardIdList.Add(cardDataId);
                    }
                }
                m_cardListCtrl.Setting(global::CardListCtrl.MODE.MERG_MATERIAL, matrialsList);
                showObj = CardTableBase;
                break;
            case CardMainController.MODE.MERG_MAIN:
                menuTitleStr = "強化レッスン";
                menuReturnFlg = true;
                menuFooterFlg = true;
                m_mergMainTop.SetThumbnail(m_mergMainTop.SelectBaseDataId, m_mergMainTop.SelectMaterialDataIds);
                showObj = MergMainTopBase;
                break;
            case CardMainController.MODE.MERG_ANIM:
                // 結果取得
                OrderData.TRAIN_RESULT mergTrainingResult = Singleton<UserStatus>.GetInstance().orderMerg.result;
                CardData baseData = Singleton<UserStatus>.GetInstance().GetCardData(kCardBaseDataId);
                CardData afterData = Singleton<UserStatus>.GetInstance().orderMerg.afterCard;
                // A base that was already at its level cap is shown as a success whatever the
                // order reports; levelNum equal to levelMax counts as capped.
                if (baseData.levelNum >= baseData.levelMax) mergTrainingResult = OrderData.TRAIN_RESULT.SUCCESS;
                //強化演出設定
                if (baseData.isSkillEnable)
                {
                    // Skill growth is the level difference of the first skill between the order's
                    // after card and the stocked base; from level 2 to 3 the difference is 1 and
                    // the skill-up effect plays. This path needs a non-empty skill array on both
                    // cards.
                    int skillLevel = afterData.skill[0].level - baseData.skill[0].level;
                    m_mergMainAnim.Setting(kCardBaseDataId, m_mergMainTop.SelectMaterialCardDatas, mergTrainingResult, m_mergMainTop.IsMaxLvFlg, skillLevel > 0);
                }
                else
                {
                    m_mergMainAnim.Setting(kCardBaseDataId, m_mergMainTop.SelectMaterialCardDatas, mergTrainingResult, m_mergMainTop.IsMaxLvFlg, false);
                }
                // The animation screens tint the background, and both result screens set it back
                // to white.
                m_menuDisp.SetBgColorTint(new Color(0.8627451f, 0.8627451f, 0.8627451f));
                showObj = MergMainAnimBase;
                break;
            case CardMainController.MODE.MERG_RESULT:
                menuTitleStr = "レッスン結果";
                // 選抜メンバー図鑑埋めの誘導番組
                if (Singleton<UserStatus>.GetInstance().orderMerg.isMissionClear)
                {
                    Singleton<UserStatus>.GetInstance().SetMenuSdInfo(MenuSdInfoCtrl.MenuSdInfo.CreateBingoInfo(CharacterData.ID.GENESIS_MAX));
                }
                ResultBase mergResultBase = this.ResultBase.GetSafeComponent<ResultBase>();
                CardData mergBaseCardData = m_mergMainTop.SelectBaseCardData;
                CardData mergAfterCardData = Singleton<UserStatus>.GetInstance().orderMerg.afterCard;
                mergAfterCardData.CheckRevol();
                // onRequestAdvanced leaves mCardDataIds alone for MERG_RESULT, so it still holds
                // the materials captured when MERG_ANIM was requested.
                Singleton<UserStatus>.GetInstance().AddCardData(mergAfterCardData);
                // materialとして送られてequipのDataIdに含まれていないはずだが余分に取得されるケースがあるので
                // 他のデッキに混同して帰る不具合を防ぐ
                Singleton<UserStatus>.GetInstance().RemoveCards(mCardDataIds);
                Singleton<UserStatus>.GetInstance().RemoveDeckDetailCards(mCardDataIds);
                // The result panel gets the base, the after card, the order's rewards and its
                // story flag; the last argument is 0 for merges.
                mergResultBase.Setting(global::ResultBase.MODE.MERG, mergBaseCardData, mergAfterCardData, Singleton<UserStatus>.GetInstance().orderMerg.rewardList, Singleton<UserStatus>.GetInstance().orderMerg.isStoryOpen, 0);
                m_menuDisp.SetBgColorTint(Color.white);
                showObj = ResultBase;
                break;
            #endregion
            #region 特訓処理
            case CardMainController.MODE.AWAKE_BASE_TOP:
            case CardMainController.MODE.AWAKE_BASE_SELECT:
                menuTitleStr = "特別レッスン";
                menuReturnFlg = true;
                // 強化のトップで渡されるカードのリスト
                List<CardData> awakeBaseCardList = GetAwakeBaseCardByUserStatus();
                // 特訓対象リスト
                List<ulong> awakeBaseDataIdList = new List<ulong>();
                // checkAwakeFlag means at least one card can be an awake base; awakeFlag means at
                // least one such base already has awake above 0, which gates the limit-break
                // tutorial.
                bool checkAwakeFlag = awakeBaseCardList.Count > 0;
                bool awakeFlag = false;
                for (int i = 0; i < awakeBaseCardList.Count; ++i)
                {
                    awakeBaseDataIdList.Add(awakeBaseCardList[i].dataId);
                    if (awakeBaseCardList[i].awake > 0)
                    {
                        awakeFlag = true;
                    }
                }

                // 表示対象リスト
                CardListCtrl.SettingData awakeMainList = new CardListCtrl.SettingData();
                List<CardData> cardStock2 = Singleton<UserStatus>.GetInstance().cardStock;
                // Every stocked card that is not a valid base is made unselectable, so only
                // candidates can be tapped.
                foreach (CardData data in cardStock2)
                {
                    // 特訓対象のリストからターゲットを抜く
                    if (awakeBaseDataIdList.Contains(data.dataId))
                    {
                        continue;
                    }
                    if (!awakeMainList.mUnSelectCardIdList.Contains(data.dataId))
                    {
                        awakeMainList.mUnSelectCardIdList.Add(data.dataId);
                    }
                }
                // A base carried over from onRequestAdvanced stays preselected.
                if (m_awakeMainTop.SelectBaseDataId != 0)
                {
                    awakeMainList.mSelectCardIdList.Add(m_awakeMainTop.SelectBaseDataId);
                }
                m_cardListCtrl.Setting(global::CardListCtrl.MODE.AWAKE_BASE, awakeMainList);
                showObj = CardTableBase;
                #region 特訓チュートリアル中
                if (!Singleton<UserStatus>.GetInstance().IsCompleteAwakeTutorial())
                {
                    // 対象テーブルを取得し、記録
                    tutorialAwakeCtrlPanel.StartCastSelect();
                }
                #endregion
                // With the awake tutorial done and the awake mini tutorial due, that tutorial runs
                // after the fade. Otherwise the limit-break tutorial runs if it is due and a
                // candidate already has awake above 0. When no base is possible, SettingAwakeInfo
                // runs after the mini tutorial closes, or as the fade callback itself when no
                // tutorial is chosen.
                if (Singleton<UserStatus>.GetInstance().IsCompleteAwakeTutorial()
                    && MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.CAST_AWAKE))
                {
                    // 本来特訓で開くチュートリアル
                    m_currentMiniTutorial = MiniTutorialCtrl.TYPE.CAST_AWAKE;
                    mCallback = SettingMiniTutorial;
                    if (!checkAwakeFlag) m_currentMiniTutorialFinishCallBack = SettingAwakeInfo;
                }
                else if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.CAST_LIMITBREAK)
                    && awakeFlag)
                {
                    // LBチュートリアル
                    m_currentMiniTutorial = MiniTutorialCtrl.TYPE.CAST_LIMITBREAK;
                    mCallback = SettingMiniTutorial;
                    if (!checkAwakeFlag) m_currentMiniTutorialFinishCallBack = SettingAwakeInfo;
                }
                else
                {
                    if (!checkAwakeFlag) mCallback = SettingAwakeInfo;
                }

                break;
            case CardMainController.MODE.AWAKE_MATERIAL_SELECT:
                menuTitleStr = "特別レッスン";
                menuReturnFlg = true;
                CardListCtrl.SettingData awakeMatrialsList = new CardListCtrl.SettingData();
                // The material list needs the base id; the candidates come from
                // GetAwakeMaterialCardByUserStatus, which already excludes the base, deck members
                // and locked cards.
                awakeMatrialsList.mBaseCardDataId = m_awakeMainTop.SelectBaseDataId;
                if (m_awakeMainTop.SelectMaterialDataId != 0)
                {
                    awakeMatrialsList.mSelectCardIdList.Add(m_awakeMainTop.SelectMaterialDataId);
                }
                // 素材として表示できるリスト
                List<ulong> awakeMaterialCardDataIdList = GetAwakeMaterialCardByUserStatus(awakeMatrialsList.mBaseCardDataId);
                List<CardData> cardStock3 = Singleton<UserStatus>.GetInstance().cardStock;
                // Any stocked card outside the candidate list is made unselectable.
                foreach (CardData data in cardStock3)
                {
                    // 表示対象リストからターゲットを抜く
                    if (awakeMaterialCardDataIdList.Contains(data.dataId))
                    {
                        continue;
                    }
                    if (!awakeMatrialsList.mUnSelectCardIdList.Contains(data.dataId))
                    {
                        awakeMatrialsList.mUnSelectCardIdList.Add(data.dataId);
                    }
                }
                m_cardListCtrl.Setting(global::CardListCtrl.MODE.AWAKE_MATERIAL, awakeMatrialsList);
                showObj = CardTableBase;
                break;
            case CardMainController.MODE.AWAKE_MAIN:
                menuTitleStr = "特別レッスン";
                menuReturnFlg = true;
                menuFooterFlg = true;
                #region 特訓チュートリアル中
                if (!Singleton<UserStatus>.GetInstance().IsCompleteAwakeTutorial())
                {
                    // 対象テーブルを取得し、記録
                    tutorialAwakeCtrlPanel.StartAwakeMaterialSelect();
                }
                #endregion
                m_awakeMainTop.SetThumbnail(m_awakeMainTop.SelectBaseDataId, m_awakeMainTop.SelectMaterialDataId);
                showObj = AwakeMainTopBase;
                break;
            case CardMainController.MODE.AWAKE_ANIM:
                CardData awakeAfterCardData = Singleton<UserStatus>.GetInstance().orderAwake.afterCard;
                // The ids captured in onRequestAdvanced for AWAKE_ANIM drive the animation,
                // together with the order's after card and mode.
                m_awakeMainAnim.Setting(kCardBaseDataId, kCardMaterialDataId, awakeAfterCardData, Singleton<UserStatus>.GetInstance().orderAwake.mode);
                m_menuDisp.SetBgColorTint(new Color(0.8627451f, 0.8627451f, 0.8627451f));
                showObj = AwakeMainAnimBase;
                break;
            case CardMainController.MODE.AWAKE_RESULT:
                menuTitleStr = "レッスン結果";
                // 選抜メンバー図鑑埋めの誘導番組
                if (Singleton<UserStatus>.GetInstance().orderAwake.isMissionClear)
                {
                    Singleton<UserStatus>.GetInstance().SetMenuSdInfo(MenuSdInfoCtrl.MenuSdInfo.CreateBingoInfo(CharacterData.ID.GENESIS_MAX));
                }
                ResultBase awakeResultBase = this.ResultBase.GetSafeComponent<ResultBase>();
                // The base is looked up before the stock is changed below.
                CardData awakeBaseCardData = Singleton<UserStatus>.GetInstance().GetCardData(kCardBaseDataId);
                CardData awakeAftertCardData = Singleton<UserStatus>.GetInstance().orderAwake.afterCard;
                awakeAftertCardData.CheckRevol();
                List<ulong> removeCardDataIds = new List<ulong>();
                // Each consumed card is removed unless its id was kept as the result's id. For
                // base 10, material 20 and an after card with id 10, only 20 is removed, and deck
                // slots holding 10 are pointed at 10 again.
                if (kCardBaseDataId != awakeAftertCardData.dataId)
                {
                    removeCardDataIds.Add(kCardBaseDataId);
                }
                if (kCardMaterialDataId != awakeAftertCardData.dataId)
                {
                    removeCardDataIds.Add(kCardMaterialDataId);
                }
                Singleton<UserStatus>.GetInstance().RemoveCards(removeCardDataIds);
                Singleton<UserStatus>.GetInstance().AddCardData(awakeAftertCardData);
                Singleton<UserStatus>.GetInstance().AddCardPictorial(awakeAftertCardData);
                // Deck slots that held the base are pointed at the after card's id, and then the
                // removed ids are passed to RemoveDeckDetailCards.
                Singleton<UserStatus>.GetInstance().ChangeDeckDetailCard(kCardBaseDataId, awakeAftertCardData.dataId);
                Singleton<UserStatus>.GetInstance().RemoveDeckDetailCards(removeCardDataIds);
                m_cardListCtrl.ResetSelect();
                //リミットブレイク上限に達していない場合は継続して特訓できるように
                if (awakeAftertCardData.limitNum < CardData.GetMaxLimitBreakNum())
                {
                    // A card still below the limit-break maximum stays selected, so the next
                    // advance from AWAKE_RESULT can preselect another material; otherwise the base
                    // is cleared.
                    m_awakeMainTop.SetSelectBaseDataId(awakeAftertCardData.dataId);
                }
                else
                {
                    m_awakeMainTop.SetSelectBaseDataId(0);
                }

                awakeResultBase.Setting(global::ResultBase.MODE.AWAKE, awakeBaseCardData, awakeAftertCardData, Singleton<UserStatus>.GetInstance().orderAwake.rewardList, Singleton<UserStatus>.GetInstance().orderAwake.isStoryOpen, Singleton<UserStatus>.GetInstance().orderAwake.storyMemberMstId);
                m_menuDisp.SetBgColorTint(Color.white);
                showObj = ResultBase;
                #region 特訓チュートリアル中
                if (!Singleton<UserStatus>.GetInstance().IsCompleteAwakeTutorial())
                {
                    // 対象テーブルを取得し、記録
                    tutorialAwakeCtrlPanel.StartResultMessage();
                }
                #endregion
                break;
            #endregion
            #region テーブル表示
            case CardMainController.MODE.TABLE_SHOW:
                menuTitleStr = "キャスト一覧";
                menuReturnFlg = true;
                CardListCtrl.SettingData tableSetting = new CardListCtrl.SettingData();
                // 表示前の画面で見てたカードがつく
                if (m_cardDetailDisp != null)
                {
                    // When a detail display is set, the card last shown in detail becomes the
                    // list's base and is preselected.
                    tableSetting.mBaseCardDataId = m_cardListCtrl.DetailDispCardDataId;
                    tableSetting.mSelectCardIdList.Add(tableSetting.mBaseCardDataId);
                }
                m_cardListCtrl.Setting(global::CardListCtrl.MODE.CARD_LIST, tableSetting);
                showObj = CardTableBase;
                m_currentMiniTutorial = MiniTutorialCtrl.TYPE.CAST_LIST;
                mCallback = SettingMiniTutorial;
                break;
            case CardMainController.MODE.BUY_MULTIPLE_SELECT:
                menuTitleStr = "キャスト退団";
                menuReturnFlg = true;
                // The sale list is configured in SettingBuyMultiple after the fade-out, not here.
                mCallback = SettingBuyMultiple;
                showObj = CardTableBase;
                dispingBuyMultipleA = true;
                break;
            #endregion
            #region 売却
            case CardMainController.MODE.BUY_MULTIPLE_DECIDE:
                break;
            case CardMainController.MODE.CARD_BUY_DECIDE:
                break;
            #endregion
            #region ロック操作
            case CardMainController.MODE.CARD_LOCK_DECIDE:
            case CardMainController.MODE.CARD_UNLOCK_DECIDE:
                break;
            #endregion
            #region キャスト詳細操作
            case CardMainController.MODE.SPECIAL_SHOW_ON:
            case CardMainController.MODE.SPECIAL_SHOW_OFF:
                break;
            #endregion
        }
        // 売却カードの出力をしてない
        if (!dispingBuyMultipleA)
        {
            // 表示対象がない、または既に表示中の場合は切り替えない
            if (showObj == null || showObj.activeSelf)
            {
                // カード選択終了
                GuardMask.SetActive(false);
                // Only the guard mask is lowered on this path: the menu is not re-initialised and
                // mCallback does not run, so a mode whose panel is already showing skips its
                // callback.
                return;

            }
        }
        // The end callback replaces the default, so the root stays active. mCallback is read from
        // the field when the fade ends, so a further onRequestFinished before then would swap it.
        SetEndAnim(activeObj, delegate
        {
            // メニュー
            // ヘルパーはコールバックをnullで送ることで無効化
            m_menuDisp.Init(menuReturnFlg, menuHeaderFlg, menuFooterFlg, true);
            // タイトル表示
            m_menuDisp.InitTitle(menuTitleStr != null, menuTitleStr);
            if (mCallback != null)
            {
                mCallback();
            }
            // カード選択終了
            GuardMask.SetActive(false);
            // In the sale case, activeObj and showObj can be the same table; it is hidden here,
            // and SetBeginAnim reactivates it so that it fades in again.
            activeObj.SetActive(false);
            SetBeginAnim(showObj);
        });
    }
    /// <summary>
    /// 売却を出す場合の状態の事前設定 見栄え用
    /// </summary>
    void SettingBuyMultiple(){
        // Preselects the gacha sale hand-off list, then clears it so that only the first sale
        // screen after a gacha gets this preselection; without the list, the screen opens with
        // nothing selected.
        CardListCtrl.SettingData buySetting = new CardListCtrl.SettingData();
        if (Singleton<UserStatus>.GetInstance().gachaResultBuyList != null)
        {
            buySetting.mSelectCardIdList = Singleton<UserStatus>.GetInstance().gachaResultBuyList;
            Singleton<UserStatus>.GetInstance().gachaResultBuyList = null;
        }
        m_cardListCtrl.Setting(global::CardListCtrl.MODE.BUY_MULTIPLE, buySetting);
    }

    /// <summary>
    /// 開始時に特訓できないか見栄え用( 表示は直さなくていいので自動でもどる。)
    /// </summary>
    void SettingAwakeInfo()
    {
        // Called only when no card qualifies as an awake base, either directly after the fade or
        // when the mini tutorial closes.
        m_cardListCtrl.DispAwakeInfo();
    }

    /// <summary>
    /// ミニチュートリアルを表示する
    /// </summary>
    private void SettingMiniTutorial(){
        // Skips the tutorial when IsDispTutorial reports it is not due, and passes along the
        // finish callback set by onRequestFinished.
        if (MiniTutorialCtrl.IsDispTutorial(m_currentMiniTutorial))
        {
            miniTutorialCtrl.Setting(m_currentMiniTutorial, true, m_currentMiniTutorialFinishCallBack);
        }
    }

    public void onRequestReturn(CardMainController.MODE requestMode, CardMainController.MODE mode)
    {
        // Setting the flag is the only effect, since every case below just breaks.
        m_returnFlag = true;
        switch (requestMode)
        {
            #region メイン
            case CardMainController.MODE.MAIN: break;
            #endregion
            #region デッキ時の時の戻り処理
            case CardMainController.MODE.DECK_CASTING_DECIDE:
            case CardMainController.MODE.DECK_POSITION_DECIDE:
            case CardMainController.MODE.DECK_NAME_CHENGE:
            case CardMainController.MODE.DECK_AUTO_SELECT:
            case CardMainController.MODE.DECK_MASTER:
            case CardMainController.MODE.DECK_RESET:
                break;
            #endregion
            #region 演出
            case CardMainController.MODE.MERG_ANIM:
            case CardMainController.MODE.AWAKE_ANIM:
                break;
            #endregion
            #region 簡易一覧の戻り処理
            case CardMainController.MODE.MERG_MAIN:
            case CardMainController.MODE.AWAKE_MAIN:
                break;
            #endregion
            #region デッキシーン
            case CardMainController.MODE.DECK_MAIN:
            case CardMainController.MODE.DECK_CASTING_MULTIPLE:
            case CardMainController.MODE.DECK_CASTING_OTHER:
            case CardMainController.MODE.DECK_POSITION_CHENGE:
                break;
            #endregion
            #region 合成戻り処理
            case CardMainController.MODE.MERG_BASE_SELECT:
            case CardMainController.MODE.MERG_MATERIAL_SELECT:
            case CardMainController.MODE.MERG_RESULT:
                break;
            #endregion
            #region 特訓戻り処理
            case CardMainController.MODE.AWAKE_BASE_SELECT:
            case CardMainController.MODE.AWAKE_MATERIAL_SELECT:
            case CardMainController.MODE.AWAKE_RESULT:
                break;
            #endregion
            #region キャスト一覧
            case CardMainController.MODE.TABLE_SHOW:
            case CardMainController.MODE.BUY_MULTIPLE_SELECT:
                break;
            case CardMainController.MODE.BUY_MULTIPLE_DECIDE:
                break;
            #endregion
            #region キャスト詳細
            case CardMainController.MODE.CARD_BUY_DECIDE:
            case CardMainController.MODE.CARD_LOCK_DECIDE:
            case CardMainController.MODE.CARD_UNLOCK_DECIDE:
            case CardMainController.MODE.SPECIAL_SHOW_ON:
            case CardMainController.MODE.SPECIAL_SHOW_OFF:
                break;
            #endregion
        }
    }
    /// <summary>
    /// 現在保持しているリストから特訓できるカードのリストを返す
    /// デッキに入っていない ノンレアじゃない 特訓回数が規定内
    /// 同時装備できないものの確認もここで入れるかも
    /// </summary>
    /// <returns>The awake card by user status.</returns>
    public static List<CardData> GetAwakeBaseCardByUserStatus()
    {
        // Returns the cards that pass IsPossibleAwake and have at least one usable material in the
        // stock; the break adds each base only once. A null stock or deck table gives an empty
        // list.
        List<CardData> userCards = new List<CardData>();
        // The deck id table is fetched once and passed down, so IsAwakeEnableCard does not fetch
        // it for every pair; the scan is quadratic in the stock size.
        System.Collections.Hashtable userDeckCardIds = Singleton<UserStatus>.GetInstance().GetCardDataIdListByDeckIn();
        List<CardData> cardStock = Singleton<UserStatus>.GetInstance().cardStock;

        if (cardStock == null || userDeckCardIds == null)
        {
            return userCards;
        }
        for (int i = 0; i < cardStock.Count; i++)
        {
            CardData baseData = cardStock[i];

            if (!baseData.IsPossibleAwake()) continue;
            // 使えるものがあるかルーチン
            for (int j = 0; j < cardStock.Count; j++)
            {
                CardData material = cardStock[j];
                if (IsAwakeEnableCard(baseData, material, userDeckCardIds))
                {
                    userCards.Add(baseData);
                    break;
                }
            }
        }
        return userCards;
    }
    /// <summary>
    /// target選択した時に使えるカードのリストを返す
    /// </summary>
    /// <returns>The awake card by user status.</returns>
    public static List<ulong> GetAwakeMaterialCardByUserStatus(ulong targetCardDataId)
    {
        // Returns the ids of usable materials for the given base, best match first, or an empty
        // list when the stock or deck table is null.
        List<ulong> userCards = new List<ulong>();
        // 既にデッキに入ってるカードは特訓に使えない 
        System.Collections.Hashtable userDeckCardIds = Singleton<UserStatus>.GetInstance().GetCardDataIdListByDeckIn();
        List<CardData> cardStock = Singleton<UserStatus>.GetInstance().cardStock;
        if (!(cardStock == null || userDeckCardIds == null))
        {
            List<CardData> materialCards = new List<CardData>();
            // The base lookup returns null for an id not in the stock, such as 0;
            // IsAwakeEnableCard then rejects every material, the list stays empty and the sort
            // keys that read baseCard are never evaluated.
            CardData baseCard = Singleton<UserStatus>.GetInstance().cardStock.Find((item) => item.dataId == targetCardDataId);
            for (int j = 0; j < cardStock.Count; j++)
            {
                CardData material = cardStock[j];
                if (IsAwakeEnableCard(baseCard, material, userDeckCardIds))
                {
                    materialCards.Add(material);
                }
            }
            // レベルの低い順にベースと同じ
            // 属性は同じ ベースと同じ 特訓回数が最低 攻撃が最低
            var rarityListCards = materialCards.OrderBy((data) => data.levelNum).OrderBy((data) => baseCard.attribute == data.attribute ? 0 : 1).OrderBy((data) => baseCard.characterId == data.characterId ? 0 : 1).OrderBy((data) => data.rarity).OrderBy((data) => baseCard.awakeOriginalId == data.awakeOriginalId ? 0 : 1).ToList();
            // Each chained OrderBy re-sorts the whole list stably, so the last key is the primary
            // one. The order is same awakeOriginalId first, then lower rarity, then same
            // character, same attribute and lowest level. A different-origin card of rarity 1
            // therefore ranks below a same-origin card of rarity 3.
            for (int j = 0; j < rarityListCards.Count; j++)
            {
                userCards.Add(rarityListCards[j].dataId);
            }
        }
        return userCards;
    }
    /// <summary>
    /// baseCardにmaterialCardをawakeの素材として使えるかどうかを返す
    /// 対象の素材を持っているかは検査してない
    /// </summary>
    /// <returns><c>true</c>, if awakeable to card was ised, <c>false</c> otherwise.</returns>
    /// <param name="baseCard">Base card.</param>
    /// <param name="materialCard">Material card.</param>
    public static bool IsAwakeEnableCard(CardData baseCard, CardData materialCard, System.Collections.Hashtable _deckCardDataIds = null)
    {
        // ビッグバン中はデッキキャッシュを優先する
        if (_deckCardDataIds == null)
        {
            // With no table passed, the deck ids are fetched on every call, before the null
            // checks.
            _deckCardDataIds = Singleton<UserStatus>.GetInstance().GetCardDataIdListByDeckIn();
        }
        if (baseCard == null || materialCard == null)
        {
            return false;
        }
        // baseCard側の検査
        if (baseCard.cardType != CardData.CARD_TYPE.NORMAL)
        {
            return false;
        }
        // A base has to be a NORMAL card still below the limit-break maximum.
        if (baseCard.limitNum >= CardData.GetMaxLimitBreakNum())
        {
            return false;
        }
        // materialCard側の検査
        // 同じカード
        if (baseCard.dataId == materialCard.dataId)
        {
            return false;
        }
        // NORMAL materials pass this block. AWAKE_ONLY needs a base with awake 0, LIMIT_ONLY needs
        // a base with awake at least 1, AWAKE_LIMIT takes any base, and every other type is
        // rejected.
        if (materialCard.cardType != CardData.CARD_TYPE.NORMAL)
        {
            if (materialCard.cardType == CardData.CARD_TYPE.AWAKE_ONLY)
            {
                if (baseCard.awake > 0)
                {
                    return false;
                }
            }
            else if (materialCard.cardType == CardData.CARD_TYPE.LIMIT_ONLY)
            {
                // LIMIT BREAKしかないものはLIMIT BREAKしてないと使えない
                if (baseCard.awake < 1)
                {
                    return false;
                }
            }
            else if (materialCard.cardType != CardData.CARD_TYPE.AWAKE_LIMIT)
            {
                return false;
            }
        }
        if (materialCard.limitNum >= CardData.GetMaxLimitBreakNum())
        {
            return false;
        }
        // 同じ大元のカードIDから生成されているカードかどうか
        if (baseCard.IsSameOriginalCard(materialCard) == false)
        {
            // LimitNumに関係なくそれぞれ使えないルートは削る
            if ((materialCard.cardType == CardData.CARD_TYPE.AWAKE_ONLY || materialCard.cardType == CardData.CARD_TYPE.LIMIT_ONLY || materialCard.cardType == CardData.CARD_TYPE.AWAKE_LIMIT))
            {
                // For different-origin special materials, a characterId or seriesMstId of 0
                // matches any base and an attribute at or above ALL matches any attribute;
                // otherwise each must equal the base's. The material's rarity value must also be
                // at least the base's, so a base of value 3 rejects a material of value 2.
                if (materialCard.characterId > 0 && baseCard.characterId != materialCard.characterId)
                {
                    return false;
                }
                if (materialCard.attribute < CardData.ATTRIBUTE.ALL && baseCard.attribute != materialCard.attribute)
                {
                    return false;
                }
                // 特訓元がレアリティの近い「下位」のカードでなければ特訓できない
                if ((int)baseCard.rarity > (int)materialCard.rarity)
                {
                    return false;
                }

                if (materialCard.seriesMstId > 0 && baseCard.seriesMstId != materialCard.seriesMstId)
                {
                    return false;
                }
            }
            // それ以外の場合は別のカードなので使えない
            else
            {
                // A different-origin NORMAL material is never usable.
                return false;
            }
        }
        // Cards whose ids are keys in the deck table, and cards with isLock equal to 1, are
        // refused as materials.
        if (_deckCardDataIds.ContainsKey(materialCard.dataId))
        {
            return false;
        }
        if (materialCard.isLock == 1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// ミニチュートリアルボタン押下時
    /// </summary>
    public void OnClickHelpBtn(){
        // Unlike SettingMiniTutorial, this opens the current tutorial without asking
        // IsDispTutorial, with the same finish callback.
        miniTutorialCtrl.Setting(m_currentMiniTutorial, true, m_currentMiniTutorialFinishCallBack);
    }
}
