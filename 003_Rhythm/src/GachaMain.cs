/*
 * Runs a gacha menu screen as a set of child panels: top list, lineup, box lineup, box reset,
 * step-up cast select, rate info, draw animation and result. Only one panel is meant to be current
 * at a time. Start registers this object with GachaMainController. Setting the controller's Mode
 * then calls back into onRequestAdvanced and onRequestFinished, which cross-fade from the active
 * panel to the one for the new mode and reset the shared menu header. Button handlers called by
 * the panels open confirm or error dialogs. They store the chosen gacha, button and check result
 * in fields that the ANIME, RESULT and cast-select steps read later. The four play values are
 * static, so every instance shares them and they keep their values until a handler resets them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class GachaMain : MenuBase, GachaMainInterface, GachaMainControllerInterface
{
    public UITweener[] ActiveTweeners;

    /// <summary>
    /// Turned on when a mode change begins and turned off once the new panel starts fading in, or
    /// straight away when no fade is needed.
    /// </summary>
    public GameObject GuardMask;
    /// <summary>
    /// Panel roots; onRequestFinished checks their activeSelf in this declaration order to find
    /// which panel to fade out.
    /// </summary>
    public GameObject gachaMainTopBase;
    public GameObject gachaLinenapBase;
    public GameObject gachaBoxLineupBase;
    public GameObject gachaBoxResetBase;
    public GameObject gachaAnimeBase;
    public GameObject gachaResultBase;
    public GameObject gachaStepCharaSelectBase;
    public GameObject gachaLineupRateBase;

    public GachaMainController m_Controller;

    /// <summary>
    /// One tween slot reused by every fade. SetTweenAlpha writes it by ref, so an onFinished
    /// callback added right after a fade call attaches to that latest tween.
    /// </summary>
    private TweenAlpha m_AlphaAnim;
    private MenuCommonDisp m_menuDisp = null;
    private SimpleDialogCtrl m_dialogCtrl = null;
    private GachaMainTopBaseV2 m_gachaMainTopV2 = null;
    private GachaLinenapBaseV2 m_gachaLinenapV2 = null;
    private GachaBoxLineupBase m_gachaBoxLineup = null;
    private GachaBoxResetBase m_gachaBoxReset = null;
    private GachaStepCharaSelectBase m_gachaStepCharaSelect = null;
    private GachaLineupRateBase m_gachaLineupRateBase = null;
    private GachaAnimeBase m_gachaAnime = null;
    private GachaResultBaseV2 m_gachaResultV2 = null;
    /// <summary>
    /// Static, so the value is shared by all instances and lasts beyond this object. A nonzero
    /// m_playStepCharaSelectID makes OnPressGachaSelect skip cast selection and go straight to the
    /// confirm dialog.
    /// </summary>
    private static int m_playGachaButtonID = 0;
    private static int m_playGachaId = 0;
    private static int m_playStepCharaSelectID = 0;
    private static int m_playStepCharaLevelMax = 0;
    /// <summary>
    /// Check result saved when a step-up or cast-select gacha sends the user to cast selection;
    /// OnPressStepCharaDecision appends its dialogMsg to the cast confirm text.
    /// </summary>
    private GachaData.CheckResultData mResultData = null;
    private GachaData mGachaData = null;
    private GachaData.GachaButtonData mGachaButtonData = null;
    /// <summary>
    /// Starts at 1, takes the pressed button's drawCounts when a gacha is chosen, and is set to 0
    /// when cast confirmation is cancelled.
    /// </summary>
    private int kGachaDrawCount = 1;

    public int playGachaButtonID {
        get { return m_playGachaButtonID; }
        set { m_playGachaButtonID = value; }
    }
    public int playGachaId {
        get { return m_playGachaId; }
        set { m_playGachaId = value; }
    }
    public int playStepCharaSelectID {
        get { return m_playStepCharaSelectID; }
        set { m_playStepCharaSelectID = value; }
    }
    public int playStepCharaLevelMax {
        get { return m_playStepCharaLevelMax; }
        set { m_playStepCharaLevelMax = value; }
    }

    /// <summary>
    /// Read-only views of the current selection, for panels that reach this object through its
    /// interface.
    /// </summary>
    public GachaData.CheckResultData SelectCheckResultData { get { return mResultData; } }
    public GachaData SelectGachaData { get { return mGachaData; } }
    public int SelectGachaDrawCount { get { return kGachaDrawCount; } }
    public GachaData.GachaButtonData SelectGachaButtonData { get { return mGachaButtonData; } }

    public delegate void Callback();
    /// <summary>
    /// Cleared at the start of each finished transition and invoked after the fade-out if something
    /// has set it by then.
    /// </summary>
    private Callback mCallback = null;

    /// <summary>
    /// Sets m_isDecide so that PressChangeSubMode and GetIsReturn stop allowing navigation, then
    /// fades the whole menu out. The default callback, EventSetActiveFalse, deactivates it and
    /// clears the flag.
    /// </summary>
    public void SetEnd()
    {
        m_isDecide = true;
        SetEndAnim();
    }

    /// <summary>
    /// The object is activated before the tween is set up because an inactive GameObject's
    /// components do not update, so a fade on it would never play. The fade runs from alpha 0 to 1
    /// over 0.2 seconds.
    /// </summary>
    private void SetBeginAnim(GameObject toGameObj = null)
    {
        if (toGameObj == null) {
            toGameObj = gameObject;
        }
        toGameObj.SetActive(true);
        SetTweenAlpha(toGameObj, ref m_AlphaAnim, 0f, 1f, 0.2f, UITweener.Method.EaseIn);
    }

    /// <summary>
    /// The callback is added with the one-shot flag, so it fires once for this fade. With no
    /// callback given, the fade deactivates the whole menu through EventSetActiveFalse.
    /// </summary>
    private void SetEndAnim(GameObject fromGameObj = null, EventDelegate.Callback _callback=null)
    {
        if (fromGameObj == null) {
            fromGameObj = gameObject;
        }
        SetTweenAlpha(fromGameObj, ref m_AlphaAnim, 1f, 0f, 0.2f, UITweener.Method.EaseIn);

        if (_callback == null) {
            EventDelegate callback = new EventDelegate();
            callback.Set(this, "EventSetActiveFalse");
            EventDelegate.Add(m_AlphaAnim.onFinished, callback, true);
        }
        else {
            EventDelegate.Add(m_AlphaAnim.onFinished, _callback, true);
        }
    }

    public void EventSetActiveFalse()
    {
        m_isDecide = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Calling Start here wires the controller and the panels before OnEnable's fade and before any
    /// handler can run. Unity still calls Start on its own later, which repeats that setup.
    /// </summary>
    private void Awake()
    {
        m_isDecide = false;

        Start();
    }

    /// <summary>
    /// Each time the menu is enabled it fades itself in and limits concurrent sound playback.
    /// </summary>
    private void OnEnable() {
        // SEが重なるので、一時的に同時再生を押さえる
        SetBeginAnim();
        AdxSoundManager.GetInstance().limitConcurrentEnable = true;
    }

    private void OnDisable() {
        // Uses the lookup that takes false, and restores the default limit only when that lookup
        // finds a sound manager.
        if(AdxSoundManager.GetInstance(false) != null) {
            AdxSoundManager.GetInstance().limitConcurrentEnable = AdxSoundManager.limitConcurrentEnableDefault;
        }
    }

    public void SetMenuDisp(MenuCommonDisp _menuDisp)
    {
        m_menuDisp = _menuDisp;
    }

    /// <summary>
    /// Start passes m_dialogCtrl to every panel, so a dialog set after Start has run only reaches
    /// them if Start runs again.
    /// </summary>
    public void SetDialogCtrl(SimpleDialogCtrl _dialog)
    {
        m_dialogCtrl = _dialog;
    }

    void Start()
    {
        m_Controller.SetInterface(this);

        // Hides every child, including panels left active in the scene, so that the top panel is
        // the only one showing.
        for (int i = 0; i < gameObject.transform.childCount; i++) {
            gameObject.transform.GetChild(i).gameObject.SetActive(false);
        }
        gachaMainTopBase.SetActive(true);

        // The top, lineup and result components are null-checked. The box lineup, box reset, cast
        // select, rate and anime components are used directly, so those objects must carry their
        // components.
        m_gachaMainTopV2 = gachaMainTopBase.GetComponent<GachaMainTopBaseV2>();
        if (m_gachaMainTopV2 != null) {
            m_gachaMainTopV2.SetDialogCtrl(m_dialogCtrl);
            m_gachaMainTopV2.SetGachaMainInterface(this);
        }
        m_gachaLinenapV2 = gachaLinenapBase.GetComponent<GachaLinenapBaseV2>();
        if (m_gachaLinenapV2 != null) {
            m_gachaLinenapV2.SetDialogCtrl(m_dialogCtrl);
            m_gachaLinenapV2.SetGachaMainInterface(this);
        }
        m_gachaBoxLineup = gachaBoxLineupBase.GetComponent<GachaBoxLineupBase>();
        m_gachaBoxLineup.SetDialogCtrl(m_dialogCtrl);
        m_gachaBoxLineup.SetGachaMainInterface(this);
        m_gachaBoxReset = gachaBoxResetBase.GetComponent<GachaBoxResetBase>();
        m_gachaBoxReset.SetDialogCtrl(m_dialogCtrl);
        m_gachaBoxReset.SetGachaMainInterface(this);
        m_gachaStepCharaSelect = gachaStepCharaSelectBase.GetComponent<GachaStepCharaSelectBase>();
        m_gachaStepCharaSelect.SetDialogCtrl(m_dialogCtrl);
        m_gachaStepCharaSelect.SetGachaMainInterface(this);
        m_gachaLineupRateBase = gachaLineupRateBase.GetComponent<GachaLineupRateBase>();
        m_gachaLineupRateBase.SetDialogCtrl(m_dialogCtrl);
        m_gachaLineupRateBase.SetGachaMainInterface(this);
        m_gachaAnime = gachaAnimeBase.GetComponent<GachaAnimeBase>();
        m_gachaAnime.SetDialogCtrl(m_dialogCtrl);
        m_gachaAnime.SetGachaMainInterface(this);
        m_gachaResultV2 = gachaResultBase.GetComponent<GachaResultBaseV2>();
        if (m_gachaResultV2 != null) {
            m_gachaResultV2.SetDialogCtrl(m_dialogCtrl);
            m_gachaResultV2.SetGachaMainInterface(this);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Returns to MAIN unless SetEnd has started closing the menu.
    /// </summary>
    public void PressChangeSubMode()
    {
        if (!m_isDecide) {
            m_Controller.Mode = GachaMainController.MODE.MAIN;
        }
    }

    public bool GetIsReturn()
    {
        if (!m_isDecide) {
            return true;
        }
        return false;
    }

    #region GachaMainControllerInterface
    /// <summary>
    /// 次の状態に遷移する直前に呼ばれる関数です
    /// </summary>
    /// <param name="preMode">現在のモード</param>
    /// <param name="mode">次に遷移するモード</param>
    public void onRequestAdvanced(GachaMainController.MODE preMode, GachaMainController.MODE mode)
    {
        GuardMask.SetActive(true);
        // preMode is the mode being left. Only leaving LINENAP, BOX_LINENAP or BOX_RESET copies
        // the top panel's current selection into mGachaData; the other modes keep whatever a
        // handler stored.
        switch(preMode) {
        case GachaMainController.MODE.MAIN:
            break;
        case GachaMainController.MODE.LINENAP:
            if (m_gachaMainTopV2 != null) {
                mGachaData = m_gachaMainTopV2.GachaSelected;
            }
            break;
        case GachaMainController.MODE.BOX_LINENAP:
            if (m_gachaMainTopV2 != null) {
                mGachaData = m_gachaMainTopV2.GachaSelected;
            }
            break;
        case GachaMainController.MODE.BOX_RESET:
            if (m_gachaMainTopV2 != null) {
                mGachaData = m_gachaMainTopV2.GachaSelected;
            }
            break;
        case GachaMainController.MODE.STEPUP_CHARA_SELECT:
            break;
        case GachaMainController.MODE.LINEUP_RATE_INFO:
            break;
        case GachaMainController.MODE.ANIME:
            break;
        case GachaMainController.MODE.RESULT:
            break;
        }
        return;
    }

    /// <summary>
    /// 遷移要求の処理が完了した後に呼ばれる関数です
    /// </summary>
    /// <param name="mode">現在のモード</param>
    public void onRequestCompleted(GachaMainController.MODE mode)
    {
        // No mode has completion work at present; every case just breaks.
        switch(mode) {
        case GachaMainController.MODE.MAIN:
            break;
        case GachaMainController.MODE.LINENAP:
            break;
        case GachaMainController.MODE.BOX_LINENAP:
            break;
        case GachaMainController.MODE.BOX_RESET:
            break;
        case GachaMainController.MODE.STEPUP_CHARA_SELECT:
            break;
        case GachaMainController.MODE.LINEUP_RATE_INFO:
            break;
        case GachaMainController.MODE.ANIME:
            break;
        case GachaMainController.MODE.RESULT:
            break;
        }
        return;
    }

    /// <summary>
    /// すべての処理が完了し、シーケンスが遷移する時に呼ばれる関数です
    /// この関数でシーケンス遷移を行ってください
    /// </summary>
    /// <param name="mode">現在のモード</param>
    public void onRequestFinished(GachaMainController.MODE mode)
    {
        // The flags default to false. The footer flag is never set, so every mode shows no footer.
        GameObject activeObj = null;
        GameObject showObj   = null;
        string menuTitleStr  = null;
        bool   menuReturnFlg = false;
        bool   menuHeaderFlg = false;
        bool   menuFooterFlg = false;

        mCallback = null;

        // Picks the first active panel in this fixed order. If none is active, activeObj stays
        // null and SetEndAnim falls back to fading the whole menu object.
        if (gachaMainTopBase.activeSelf) {
            activeObj = gachaMainTopBase;
        }
        else if (gachaLinenapBase.activeSelf) {
            activeObj = gachaLinenapBase;
        }
        else if (gachaBoxLineupBase.activeSelf) {
            activeObj = gachaBoxLineupBase;
        }
        else if (gachaBoxResetBase.activeSelf) {
            activeObj = gachaBoxResetBase;
        }
        else if (gachaStepCharaSelectBase.activeSelf) {
            activeObj = gachaStepCharaSelectBase;
        }
        else if (gachaLineupRateBase.activeSelf) {
            activeObj = gachaLineupRateBase;
        }
        else if (gachaAnimeBase.activeSelf) {
            activeObj = gachaAnimeBase;
        }
        else if (gachaResultBase.activeSelf) {
            activeObj = gachaResultBase;
        }

        // For each mode this sets the header title and return button, fills the target panel from
        // the stored selection or user status, and picks the panel to show.
        switch (mode) {
        case GachaMainController.MODE.MAIN:
            menuTitleStr = "選抜会場";
            menuHeaderFlg = false;
            menuReturnFlg = true;
            if (m_gachaMainTopV2 != null) {
                m_gachaMainTopV2.Init();
            }
            showObj = gachaMainTopBase;
            break;
        case GachaMainController.MODE.LINENAP:
            menuTitleStr = "新ラインナップ";
            menuHeaderFlg = false;
            menuReturnFlg = true;
            if (m_gachaLinenapV2 != null) {
                m_gachaLinenapV2.Init(mGachaData);
            }
            showObj = gachaLinenapBase;
            break;
        case GachaMainController.MODE.BOX_LINENAP:
            menuTitleStr = "内容確認";
            menuHeaderFlg = false;
            menuReturnFlg = true;
            if (m_gachaBoxLineup != null) {
                m_gachaBoxLineup.Init(SelectGachaData);
            }
            showObj = gachaBoxLineupBase;
            break;
        // Right after filling the reset panel it opens the "reset done" dialog. Closing that
        // dialog calls PressBoxGachaResetAfter, which asks the menu to switch to the gacha screen.
        case GachaMainController.MODE.BOX_RESET:
            menuTitleStr = "リセット";
            menuReturnFlg = true;
            if (m_gachaBoxReset != null) {
                m_gachaBoxReset.Init(SelectGachaData);
            }
            showObj = gachaBoxResetBase;
            BoxResetAfterDialog(SelectGachaData);
            break;
        case GachaMainController.MODE.STEPUP_CHARA_SELECT:
            menuTitleStr = "キャスト選択";
            menuReturnFlg = true;
            if (m_gachaStepCharaSelect != null) {
                m_gachaStepCharaSelect.Init(SelectGachaData);
            }
            showObj = gachaStepCharaSelectBase;
            break;
        case GachaMainController.MODE.LINEUP_RATE_INFO:
            menuTitleStr = "提供割合確認";
            menuReturnFlg = true;
            if (m_gachaLineupRateBase != null) {
                GachaRateData eachRate = UserStatus.GetInstance().GetGachaRateData();
                m_gachaLineupRateBase.Init(eachRate);
            }
            showObj = gachaLineupRateBase;
            break;
        // Sets no title, and the anime panel is used without a null check. The draw result is read
        // from UserStatus, not from the stored selection.
        case GachaMainController.MODE.ANIME:
            this.m_gachaAnime.Init(UserStatus.GetInstance().orderGachaResult);
            showObj = gachaAnimeBase;
            break;
        case GachaMainController.MODE.RESULT:
            menuTitleStr = "選抜結果";
            menuReturnFlg = true;
            if (m_gachaResultV2 != null) {
                // Needs mGachaButtonData to be non-null, as OnPressGachaSelect leaves it.
                // OnPressBoxGachaReset and BoxResetAfterDialog null it, so RESULT must come after
                // a gacha select.
                m_gachaResultV2.Init(UserStatus.GetInstance().orderGachaResult, mGachaData, mGachaButtonData.buttonID);
            }
            showObj = gachaResultBase;
            break;
        }

        // If the target panel is already showing, or no mode matched, it only releases the guard.
        // For example, MAIN while the top panel is active re-inits the top panel but leaves the
        // header unchanged.
        if ((showObj == null) || showObj.activeSelf) {
            GuardMask.SetActive(false);
            return;
        }

        // The old panel fades out first. Only then are the header and title reset, the optional
        // callback run, the old panel hidden and the new one faded in, so the header never changes
        // while the old panel is still visible.
        SetEndAnim(activeObj, delegate () {
            m_menuDisp.Init(menuReturnFlg, menuHeaderFlg, menuFooterFlg, true);
            m_menuDisp.InitTitle(true, menuTitleStr, true);

            if (this.mCallback != null) {
                this.mCallback();
            }

            GuardMask.SetActive(false);
            activeObj.SetActive(false);
            SetBeginAnim(showObj);
        });
    }
    #endregion GachaMainControllerInterface


    #region GachaMainInterface
    /// <summary>
    /// Acts only on idx 0, the position of the purchase button in the shortage dialog, and
    /// activates the menu display's child named ShopDialog.
    /// </summary>
    public void PressJewelShop(int idx)
    {
        if (idx == 0) {
            m_menuDisp.transform.FindChild("ShopDialog").gameObject.SetActive(true);
        }
    }

    public void PressGotoTheater(int idx)
    {
        if (idx == 0) {
            m_menuDisp.SetChangeHome(true);
        }
    }

    /// <summary>
    /// idx 0 and 1 match the two move-scene buttons added for LIMIT_CARD, in that order. Each
    /// clears its own UserStatus list before switching to the deck menu.
    /// </summary>
    public void PressGotoCasting(int idx)
    {
        if (idx == 0) {
            // 退団する
            UserStatus.GetInstance().gachaResultBuyList = new List<ulong>();
            m_menuDisp.SetChangeDeckMenu(true);
        }
        else if(idx == 1){
            // 強化レッスンに進む
            UserStatus.GetInstance().gachaResultMergList = new List<ulong>();
            m_menuDisp.SetChangeDeckMenu(true);
        }
    }

    public void PressGachaPlay(int idx)
    {
        // Acts only on idx 1, the index of the OK entry in the button list OnPressGachaSelect
        // builds; index 0 there is cancel.
        if (idx == 1) {
            m_Controller.Mode = GachaMainController.MODE.ANIME;
        }
    }

    /// <summary>
    /// ガチャラインナップボタンが押された時に呼ばれる
    /// </summary>
    public void OnPressGachaLinenapButton(GachaData _gachaData)
    {
        // Shows the lineup as an overlay without changing the controller's mode. The top panel
        // stays active, and since it comes first in onRequestFinished's search it would still be
        // treated as the active panel.
        if (m_gachaLinenapV2 != null) {
            m_gachaLinenapV2.Init(_gachaData);
        }
        gachaLinenapBase.SetActive(true);
        SetTweenAlpha(gachaLinenapBase, ref m_AlphaAnim, 0f, 1f, 0.2f, UITweener.Method.EaseIn);
    }

    /// <summary>
    /// ガチャラインナップ[閉じる]ボタンが押された時に呼ばれる
    /// </summary>
    public void OnPressGachaLinenapCloseButton(GachaData _gachaData)
    {
        // Fades the overlay out. The one-shot callback hides it and tells the top panel the lineup
        // has closed.
        SetTweenAlpha(gachaLinenapBase, ref m_AlphaAnim, 1f, 0f, 0.2f, UITweener.Method.EaseIn);
        EventDelegate.Add(m_AlphaAnim.onFinished, delegate () {
            gachaLinenapBase.SetActive(false);
            m_gachaMainTopV2.OnFinishedLinenapBase();
        }, true);
    }

    /// <summary>
    /// ガチャ提供割合ボタンが押された時に呼ばれる
    /// </summary>
    public void OnPressGachaRateButton(GachaData _gachaData)
    {
        // Saves the current mode in RateBeforeMode before switching. The rate panel is filled from
        // UserStatus rate data, not from _gachaData, so storing the gacha after the mode change
        // does not affect that panel's init.
        m_Controller.RateBeforeMode = m_Controller.Mode;
        m_Controller.Mode = GachaMainController.MODE.LINEUP_RATE_INFO;
        mGachaData = _gachaData;
        playGachaId = _gachaData.gachaID;
    }

    /// <summary>
    /// 警告ダイアログを表示する
    /// </summary>
    public void DispWarningDialog(string _title, string _msg)
    {
        // Opens a dialog with a single close button, no handler and a fixed 680x300 size.
        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnData = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
        btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "閉じる"));

        m_dialogCtrl.Open(_title,
                          _msg,
                          btnData,
                          false, null, null, new Vector2(680, 300));
    }

    /// <summary>
    /// ガチャ選抜ボタンが押された時に呼ばれる
    /// </summary>
    public void OnPressGachaSelect(GachaData _gachaData, GachaData.GachaButtonData _gachaButtonData)
    {
        // CheckGachaExec fills data by ref with the dialog title, message and error type for this
        // button's condition type.
        GachaData.CheckResultData data = new GachaData.CheckResultData();

        GachaData.CONDITIONTYPE currencyType = _gachaButtonData.GetConditionType();
        bool isExecGacha = _gachaButtonData.CheckGachaExec(currencyType, ref data);
        if (isExecGacha) {
            switch (_gachaData.GachaKind) {
            case GachaData.Kind.StepUp:
            case GachaData.Kind.CastSelect:
                // Example: a 10-draw step-up gacha with cards and no cast chosen yet (ID 0)
                // switches to STEPUP_CHARA_SELECT with kGachaDrawCount 10 and returns without a
                // dialog. Once a cast has been chosen, the flow falls through to the normal
                // confirm dialog.
                if ((_gachaData.stepupCardList != null) && (_gachaData.stepupCardList.Count > 0)) {
                    // StepUp、CastSelectはキャストの確認ダイアログを出す
                    if (playStepCharaSelectID == 0) {
                        m_Controller.Mode = GachaMainController.MODE.STEPUP_CHARA_SELECT;
                        kGachaDrawCount = _gachaButtonData.drawCounts;
                        mGachaData = _gachaData;
                        mGachaButtonData = _gachaButtonData;
                        mResultData = data;
                        playGachaId = _gachaData.gachaID;
                        return;
                    }
                }
                break;
            }
        }

        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnData = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
        // Only on this path does the chosen gacha and button get stored, so a cancel still leaves
        // them set. mResultData is not updated here.
        if (isExecGacha) {
            btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
            btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
            kGachaDrawCount = _gachaButtonData.drawCounts;
            mGachaData = _gachaData;
            mGachaButtonData = _gachaButtonData;

            m_dialogCtrl.Open(data.dialogTitle,
                              data.dialogMsg,
                              btnData,
                              false,
                              PressGachaPlay, Color.white);
        } else {
            // An error type that is not listed opens no dialog at all.
            switch(data.errType) {
            case GachaData.ERROR_TYPE.SHORTAGE_JEWEL:
            case GachaData.ERROR_TYPE.SHORTAGE_TOLL_JEWEL:
                btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "夢石購入"));

                m_dialogCtrl.Open(data.dialogTitle,
                                  data.dialogMsg,
                                  btnData,
                                  true,
                                  PressJewelShop, null, new Vector2(680, 300));
                break;
            case GachaData.ERROR_TYPE.SHORTAGE_POINT:
            case GachaData.ERROR_TYPE.SHORTAGE_TICKET:
            case GachaData.ERROR_TYPE.LIMIT_NUMBER:
            case GachaData.ERROR_TYPE.LIMIT_TIME:
            case GachaData.ERROR_TYPE.LIMIT_REMAIN_BOX:
            case GachaData.ERROR_TYPE.LIMIT_REMAIN_RESET_BOX:
                btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
                m_dialogCtrl.Open(data.dialogTitle,
                                  data.dialogMsg,
                                  btnData,
                                  false,
                                  null, null, new Vector2(680, 300));
                break;
            case GachaData.ERROR_TYPE.LIMIT_CARD:
                btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "退団する"));
                btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "強化レッスン"));

                m_dialogCtrl.Open(data.dialogTitle,
                                  data.dialogMsg,
                                  btnData,
                                  true, PressGotoCasting, null, null);
                break;
            case GachaData.ERROR_TYPE.LIMIT_BOX:
                btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "ＨＯＭＥ"));

                m_dialogCtrl.Open(data.dialogTitle,
                                  data.dialogMsg,
                                  btnData,
                                  true, PressGotoTheater, null, null);
                break;
            }
        }
    }

    /// <summary>
    /// ボックスガチャのリセットボタンが押された時に呼ばれる
    /// </summary>
    public void OnPressBoxGachaReset(GachaData _gachaData)
    {
        // Stores the gacha so the BOX_RESET mode can read it through SelectGachaData, and drops
        // any button data left from a previous select.
        mGachaData = _gachaData;
        mGachaButtonData = null;

        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnData = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
        btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
        btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

        string title = "リセット確認";
        string msg = "\nガチャの内容をリセットします\n";
        msg += "リセットするとラインナップが変更され\n";
        msg += "ガチャ内のキャスト数は初期状態に戻ります\n";
        msg += "よろしいですか？";

        m_dialogCtrl.Open(title,
                          msg,
                          btnData,
                          false,
                          PressBoxGachaReset);
    }

    /// <summary>
    /// ボックスガチャのリセット処理の実行を確認する
    /// </summary>
    public void PressBoxGachaReset(int idx)
    {
        // OK (idx 1) starts the reset mode; any other button clears the stored gacha id and
        // selection.
        if (idx == 1) {
            m_Controller.Mode = GachaMainController.MODE.BOX_RESET;
        }
        else {
            playGachaId = 0;
            mGachaData = null;
            mGachaButtonData = null;
        }
    }

    /// <summary>
    /// ボックスガチャのリセット処理の実行後を知らせるための処理
    /// </summary>
    public void BoxResetAfterDialog(GachaData _gachaData)
    {
        // Called from onRequestFinished's BOX_RESET case, so this dialog opens while the panel
        // swap is still fading.
        mGachaData = _gachaData;
        mGachaButtonData = null;

        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnData = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
        btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "閉じる"));

        m_dialogCtrl.Open("リセット確認",
                          "\nリセットしました。",
                          btnData,
                          false,
                          PressBoxGachaResetAfter, null, new Vector2(680, 300));
    }

    /// <summary>
    /// ボックスガチャのリセット処理の実行後を知らせるための処理表示が終わった後に呼ばれる
    /// </summary>
    public void PressBoxGachaResetAfter(int idx)
    {
        // Ignores idx, so closing the dialog in any way switches the menu back to the gacha
        // screen.
        m_Controller.GetMenuCommonDisp().SetChangeGacha(true);
    }

    /// <summary>
    /// ステップアップガチャの「決定」が押された時に呼ばれる
    /// </summary>
    public void OnPressStepCharaDecision(GachaData.StepupCardData _stepupCardData)
    {
        // Stores the chosen cast for the draw. The card's display name comes from the user's
        // pictorial table, looked up by the step-up card id.
        playStepCharaSelectID = _stepupCardData.selectId;
        playStepCharaLevelMax = _stepupCardData.isLevelMax;
        CardData cardData = (CardData)UserStatus.GetInstance().cardPictorialTable[_stepupCardData.id];

        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnData = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
        btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
        btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

        string tempBufMsg = String.Format("\n[000000]{0}\n上記のキャストを獲得します[-]\n", cardData.nameMain);

       // Worked example: with drawCounts 10, selectCount becomes 9 and the extra line reports 9
       // casts drawn at normal rates. With drawCounts 1 or no button data the result is 0 or -1,
       // and no extra line is added.
       int selectCount = 0;
        if (mGachaButtonData != null) {
            selectCount = mGachaButtonData.drawCounts;
        }
        selectCount --;
        if (selectCount > 0) {
            tempBufMsg += String.Format("[ff0000]※残りの{0}人は通常の確率で抽選されます[-]", selectCount);
        }

        Color32 colorMsg = new Color32(255, 255, 255, 255);
        Vector2 resizeMsg = new Vector2(670, 480 + 80);
        // Appends the check message stored by OnPressGachaSelect, so this dialog needs the
        // cast-select path to have set mResultData.
        tempBufMsg += "\n\n[000000]" + this.SelectCheckResultData.dialogMsg;
        m_dialogCtrl.Open("キャスト確認",
                          tempBufMsg,
                          btnData,
                          false,
                          PressStepCharaSelected, colorMsg, resizeMsg);
    }

    /// <summary>
    /// ステップアップ選択ダイアログでのボタン押下時の処理
    /// </summary>
    public void PressStepCharaSelected(int idx)
    {
        // OK moves on to the draw animation. Cancel zeroes the draw count and the cast selection,
        // so the next select press on a step-up gacha opens cast selection again.
        if (idx == 1) {
            m_Controller.Mode = GachaMainController.MODE.ANIME;
        }
        else {
            kGachaDrawCount = 0;
            playStepCharaSelectID = 0;
            playStepCharaLevelMax = 0;
        }
    }

    /// <summary>
    /// ショップダイアログが閉じた時に呼ばれる
    /// </summary>
    public void OnFinishedShopDialog()
    {
        // Forwards the event to whichever of the top and result panels exist.
        if (m_gachaMainTopV2 != null) {
            m_gachaMainTopV2.OnFinishedShopDialog();
        }
        if (m_gachaResultV2 != null) {
            m_gachaResultV2.OnFinishedShopDialog();
        }
    }
    #endregion GachaMainInterface
}
