/*
 * Drives the screen shown when visiting another user's theater. Setting fills in the header,
 * footer and cheer button from the friend theater data held by FriendTheatreController, and must
 * run before any other member. The cheer and friend-request buttons start a request, show a guard
 * mask and record which request is pending. Update polls that value each frame and, once
 * RequestManager is idle, either plays the cheer reward animation or opens a friend-request result
 * dialog, then clears it. Closing the cheer animation takes two callbacks: the animation's end
 * enables the touch checker, and the touch then hides the animation and locks the cheer button.
 */
using UnityEngine;
using MenuController = FriendTheatreController;

/// <summary>
/// [theater]フレンドシアターメイン処理
/// </summary>
public class TheaterMenuFriendMain : MonoBehaviour
{
    private enum ORDER_FRIEND_RESULT
    {
        REQUEST,
        REQUESTED,
        OVER_OWN,
        OVER_TGT
    }

    private enum REQUEST_TYPE
    {
        NONE,
        CHEER,        // 応援リクエスト
        ORDER_FRIEND, // フレンド申請
    }

    private enum REWORD_TYPE
    {
        GATYA_PT,   // ガチャPt
        AP,         // スタミナ
        ITEM        // アイテム
    }

    /// <summary>
    /// 応援アニメーション終了時のコールバック
    /// </summary>
    private AnimationFinishCallback m_cheerAnimation = null;

    /// <summary>
    /// 下部UIのディスプレイコントローラ
    /// </summary>
    private TweenPositionDisp m_dispFooter = null;

    /// <summary>
    /// タッチ終了め検知用
    /// </summary>
    private CheckTouch m_checkTouch = null;

    /// <summary>
    /// 応援ボタンコライダー
    /// </summary>
    private BoxCollider m_cheerBtnCollider = null;

    /// <summary>
    /// 応援ボタンカバー
    /// </summary>
    private UISprite m_cheerCover = null;

    /// <summary>
    /// False when the visit data says the friend was already cheered, or once a cheer animation has
    /// been dismissed; passed to EnableCheerBtn.
    /// </summary>
    private bool m_isEnableCheer = false;

    /// <summary>
    /// [theater]ダイアログコントローラ
    /// </summary>
    private DialogCtrl m_dialogCtrl = null;

    /// <summary>
    /// Copy of the friend's name, kept for the messages built in OrderFriendResult.
    /// </summary>
    private string m_userName;

    /// <summary>
    /// Speech-bubble sprites for the cheer comment, chosen by friendlyLevel clamped to 1..3 and
    /// shifted to a zero-based index.
    /// </summary>
    private static string[] cheerBackSpriteNameList =
    {
        "Visit_Fukidasi_1",
        "Visit_Fukidasi_2",
        "Visit_Fukidasi_3"
    };

    private UITexture m_cardTexBg = null;
    private UITexture m_cardTexChara = null;
    private UITexture m_cardTexFrame = null;
    private UITexture m_itemIconTex;
    
    /// <summary>
    /// シアターメニュー管理
    /// </summary>
    private MenuController m_menuCtrl = null;

    /// <summary>
    /// Shown while a cheer or friend request is in progress; hidden by OnFinishedFriendOrder, by
    /// OnTouchFinishedAnimation, or by a null cheer result in Update.
    /// </summary>
    private Transform m_cheerGuardMask = null;

    /// <summary>
    /// Pending request kind, set by the click handlers and consumed and reset to NONE by Update.
    /// </summary>
    private REQUEST_TYPE m_requestType = REQUEST_TYPE.NONE;

    /// <summary>
    /// Index 0 pairs an empty sprite name with a default Color. Indices 1 to 3 pair a plate sprite
    /// with its label shadow colour. Both arrays are indexed by the event title's rarity cast to
    /// int.
    /// </summary>
    private readonly string[] titlePlateSpriteName =
    {
        string.Empty,
        "common_plate_copper",
        "common_plate_silver",
        "common_plate_gold"
    };

    private readonly Color[] titlePlateShadowColor =
    {
        new Color(),
        DorviTra.GetInstance().Color(243, 214, 196, 255),
        DorviTra.GetInstance().Color(250, 255, 255, 255),
        DorviTra.GetInstance().Color(255, 253, 145, 255),
    };

    /// <summary>
    /// [theater]フレンドシアター戦設定
    /// </summary>
    public void Setting(bool isFriend_)
    {
        // Cached for the next-friend and friend-request handlers; other members fetch menuCtrl
        // from TheaterComponent each time.
        m_menuCtrl = TheaterComponent.GetInstance().menuCtrl;

        // 応援アニメーションを取得
        m_cheerAnimation = transform.SafeFind("CheerAnimation").GetComponent<AnimationFinishCallback>();

        m_dispFooter =transform.SafeFind("Footer").GetSafeComponent<TweenPositionDisp>();

        m_cheerGuardMask=transform.SafeFind("CheerGuardMask");
        
        // For a friend, the FunctionFriend footer with the cheer button is shown and the leader
        // card image is set up. Otherwise FunctionOther is shown and the cheer fields stay null,
        // so EnableCheerBtn does nothing.
        if (isFriend_)
        {
            Transform tFunctionFriend = m_dispFooter.transform.SafeFind("FunctionFriend");

            // 応援ボタンのコライダーを取得
            tFunctionFriend.gameObject.SetActive(true);
            Transform t = tFunctionFriend.SafeFind("BtnCheer");
            m_cheerBtnCollider = t.GetComponent<BoxCollider>();
            m_cheerCover = m_cheerBtnCollider.transform.SafeFind("Cover").GetSafeComponent<UISprite>();


            string fileIconL = MenuController.GetFriendTheaterData().friendData.leaderCardData.fileIconL;

            Transform tLeaderCard = m_cheerAnimation.transform.SafeFind("LeaderCardBase");
            //テクスチャの背景を取得
            m_cardTexFrame = tLeaderCard.SafeFind("TexFrame").GetSafeComponent<UITexture>();

            // Hands m_cardTexFrame by ref, together with the leader card's fileIconL, to a
            // TextureAssetCallBack; the local is not used afterwards.
            TextureAssetCallBack texBg = new TextureAssetCallBack(ref m_cardTexFrame, fileIconL);
        }
        else
        {
            m_dispFooter.transform.SafeFind("FunctionOther").gameObject.SetActive(true);
            m_cheerBtnCollider = null;
            m_cheerCover = null;
        }

        // アニメーション終了時のコールバックを登録
        m_cheerAnimation.SetCallback(OnFinishedAnimation);

        m_checkTouch = TheaterComponent.GetInstance().menuCtrl.GetCheckTouchCtrl();
        // NGUI's EventDelegate.Set replaces any existing delegates, so calling Setting again still
        // leaves a single OnTouchFinishedAnimation handler.
        EventDelegate.Set(m_checkTouch.GetDelegate(), OnTouchFinishedAnimation);

        //応援済み判定
        //応援を済ませているフレンドは押せない
        m_isEnableCheer = !MenuController.GetFriendTheaterData().friendData.cheer;
        // Must run after the collider lookup above, because EnableCheerBtn returns early while
        // m_cheerBtnCollider is null.
        EnableCheerBtn(m_isEnableCheer);

        // ダイアログコントロールを取得
        m_dialogCtrl = TheaterComponent.GetInstance().menuCtrl.GetDialogCtrl();

        //名前セット
        transform.SafeFind("Header/Title/Name").GetSafeComponent<UILabel>().text = MenuController.GetFriendTheaterData().friendData.name;
        m_userName = MenuController.GetFriendTheaterData().friendData.name;

        //レベル表示
        transform.SafeFind("Header/Title/Rank").GetSafeComponent<UILabel>().text =
            MenuController.GetFriendTheaterData().friendData.level.ToString();

        // With agreeId 0 the event title plate is left untouched. Otherwise the title's rarity
        // picks the plate sprite and shadow colour; for example, rarity 2 selects
        // common_plate_silver and the third colour entry.
        if (MenuController.GetFriendTheaterData().friendData.agreeId != 0)
        {
            ValreTo.EVENT_TITLE_INFO agreeTitleInfo =
                ValreTo.GetInstance().GetEventTitleInfo(MenuController.GetFriendTheaterData().friendData.agreeId);
            transform.SafeFind("Footer/EventTitleBase").gameObject.SetActive(true);
            DorviTra.GetInstance()
            .ChangeSpriteNGUI(
                transform.SafeFind("Footer/EventTitleBase/TitleSpr").GetSafeComponent<UISprite>(),
                titlePlateSpriteName[(int) agreeTitleInfo.rarity]);
            transform.SafeFind("Footer/EventTitleBase/TitleSpr/TitleLabel").GetSafeComponent<UILabel>().text =
                agreeTitleInfo.name;
            transform.SafeFind("Footer/EventTitleBase/TitleSpr/TitleLabel").GetSafeComponent<UILabel>().effectColor =
                this.titlePlateShadowColor[(int) agreeTitleInfo.rarity];
        }
    }

    /// <summary>
    /// Fills the cheer animation's comment bubble and reward text from UserStatus.orderCheer and
    /// plays its voice. Update calls it only after a cheer request has returned a non-null
    /// orderCheer.
    /// </summary>
    private void SetCheerReword()
    {
        if(Singleton<UserStatus>.GetInstance().orderCheer == null) return;

        //絵の部分
        Transform commentTrans = m_cheerAnimation.transform;
        // Example: friendlyLevel 0 clamps to 1 and picks Visit_Fukidasi_1, while friendlyLevel 7
        // clamps to 3 and picks Visit_Fukidasi_3.
        int spriteID = Mathf.Clamp(Singleton<UserStatus>.GetInstance().orderCheer.friendlyLevel, 1, 3);
        DorviTra.GetInstance().ChangeSpriteNGUI(commentTrans.SafeFind("Comment").GetSafeComponent<UISprite>(), cheerBackSpriteNameList[spriteID - 1]);
        // Falls back to a fixed message when talkText is null.
        string ownerTalkText = Singleton<UserStatus>.GetInstance().orderCheer.talkText??"マスタデータが未設定です。";
        commentTrans.SafeFind("Comment/Label").GetSafeComponent<UILabel>().text =ownerTalkText;

        //もらいもの表示
        int RewardAssetCount_GachaPt = 0;
        int RewardAssetCount_Stamina = 0;
        string rewardItemIconFileID = null;
        string rewardItemName = null;
        // Gacha points and stamina are summed over all assets. For ITEM assets, only the last
        // one's icon file and name are kept.
        foreach (AssetData.Asset t in Singleton<UserStatus>.GetInstance().orderCheer.assets)
        {
            switch ((AssetData.TYPE) t.assetType)
            {
                case AssetData.TYPE.GACHA:
                RewardAssetCount_GachaPt += t.assetNum;
                break;

                case AssetData.TYPE.STAMINA:
                RewardAssetCount_Stamina += t.assetNum;
                break;

                case AssetData.TYPE.ITEM:
                 rewardItemIconFileID = ValreTo.GetInstance()
                    .GetAssetNameFromLocalMaster((AssetData.TYPE) t.assetType, t.assetId);
                 rewardItemName =ValreTo.GetInstance()
                    .GetNameFromLocalMaster((AssetData.TYPE) t.assetType, t.assetId, false);
                break;
            }
        }

        // Later checks override earlier ones, so an item outranks stamina and stamina outranks
        // gacha points. Example: GACHA 10 and STAMINA 5 with no item gives AP with 5; adding any
        // ITEM asset gives ITEM.
        REWORD_TYPE rewardType = REWORD_TYPE.GATYA_PT;
        int rewardAssetNum = RewardAssetCount_GachaPt;

        if (RewardAssetCount_Stamina > 0)
        {
            rewardAssetNum = RewardAssetCount_Stamina;
            rewardType = REWORD_TYPE.AP;
        }

        if (rewardItemIconFileID != null)
        {
            rewardAssetNum = RewardAssetCount_Stamina;
            rewardType = REWORD_TYPE.ITEM;
        }

        //フレンド画面、報酬表示
        UILabel infoGetLabel_Pre = commentTrans.SafeFind("InfoGet/LabelFront").GetSafeComponent<UILabel>();
        UILabel infoGetLabel_Num = commentTrans.SafeFind("InfoGet/LabelNum").GetSafeComponent<UILabel>();
        UILabel infoGetLabel_Suf = commentTrans.SafeFind("InfoGet/LabelBack").GetSafeComponent<UILabel>();
        switch (rewardType)
        {
            case REWORD_TYPE.GATYA_PT:
                // For gacha points and stamina, the InfoItem node gets a leading '!' in its name.
                // The AP case keeps the existing label texts and sets only the number.
                commentTrans.SafeFind("InfoItem").name = "!" + commentTrans.SafeFind("InfoItem").name;
                infoGetLabel_Pre.text = "ガチャＰｔを";
                infoGetLabel_Num.text = rewardAssetNum.ToString();
                infoGetLabel_Suf.text = "ＧＥＴ！";
                break;
            case REWORD_TYPE.AP:
                commentTrans.SafeFind("InfoItem").name = "!" + commentTrans.SafeFind("InfoItem").name;
                infoGetLabel_Num.text = rewardAssetNum.ToString();
                break;
            case REWORD_TYPE.ITEM:
                // When the number is 0, the InfoGet node is renamed with a leading '!', while the
                // InfoItem text and icon are still filled in.
                if (rewardAssetNum == 0)
                {
                    commentTrans.SafeFind("InfoGet").name ="!" +  commentTrans.SafeFind("InfoGet").name;
                }

                infoGetLabel_Num.text = rewardAssetNum.ToString();
                commentTrans.SafeFind("InfoItem/LabelInfo").GetSafeComponent<UILabel>().text = "「" + rewardItemName + "」をＧＥＴ！";
                m_itemIconTex = commentTrans.SafeFind("InfoItem/IconItem").GetSafeComponent<UITexture>();
                TextureAssetCallBack texBg = new TextureAssetCallBack(ref m_itemIconTex, rewardItemIconFileID);
                break;
        }

        // Plays orderCheer.voice on the VOICE cue sheet.
        ValreTo.GetInstance().PlaySE(Singleton<UserStatus>.GetInstance().orderCheer.voice, AdxSoundManager.CueSheetType.VOICE);
    }

    /// <summary>
    /// 応援ボタンの有効/無効設定
    /// </summary>
    /// <param name="isEnable_"></param>
    private void EnableCheerBtn(bool isEnable_)
    {
        // Null on non-friend visits (see Setting), so the button state is then left untouched.
        if (m_cheerBtnCollider == null)
        {
            return;
        }

        // An enabled button has a live collider and a hidden cover; a disabled one has its
        // collider off and the cover shown.
        if (isEnable_)
        {
            m_cheerBtnCollider.enabled = true;
            m_cheerCover.gameObject.SetActive(false);
        }
        else
        {
            m_cheerBtnCollider.enabled = false;
            m_cheerCover.gameObject.SetActive(true);
            
        }
    }

    /// <summary>
    /// アニメーション終了時のコールバック
    /// </summary>
    public void OnFinishedAnimation()
    {
        // Re-enables the touch checker whose delegate Setting pointed at OnTouchFinishedAnimation.
        m_checkTouch.enabled = true;
    }

    /// <summary>
    /// タッチ終了時のコールバック
    /// </summary>
    public void OnTouchFinishedAnimation()
    {
        // Hides the animation and guard mask and locks the cheer button, so cheering works once
        // per Setting.
        m_cheerAnimation.gameObject.SetActive(false);
        m_cheerGuardMask.gameObject.SetActive(false);
        m_isEnableCheer = false;
        EnableCheerBtn(m_isEnableCheer);
    }

    /// <summary>
    /// 応援ボタンのクリックイベント
    /// </summary>
    public void OnClickedCheer()
    {
        MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.EFC_CHEER, false, false);

        //応援リクエストを送る
        MonoSingleton<RequestManager>.GetInstance().RequestOrderCheerFriendTheatre(
            (int)MenuController.GetFriendTheaterData().friendData.id, 0, 0f, 0f, false, true, true);
        // Recording the type lets Update handle the response once RequestManager stops reporting a
        // request in progress.
        m_requestType = REQUEST_TYPE.CHEER;
        m_cheerGuardMask.gameObject.SetActive(true);
    }

    /// <summary>
    /// [theater]戻るボタン
    /// </summary>
    public void OnClickedReturn()
    {
        TheaterComponent.GetInstance().menuCtrl.ReturnHome();
    }

    /// <summary>
    /// プロフィール表示ボタンのClickイベント
    /// </summary>
    public void OnClickedProfile()
    {
        TheaterComponent.GetInstance().menuCtrl.OpenFriendProfile();
    }

    /// <summary>
    /// フレンド遷移ボタン
    /// </summary>
    public void OnClickedNextFriend()
    {
        m_menuCtrl.OnClickFriendGo();
    }

    /// <summary>
    /// フレンド申請ボタンのClickイベント
    /// </summary>
    public void OnClickedOrderFriend()
    {
        TheatreController.FriendTheaterData data = MenuController.GetFriendTheaterData();

        // FriendOrder calls back OnFinishedFriendOrder, which hides the guard mask. The result
        // dialog is opened separately by Update through OrderFriendResult.
        m_menuCtrl.FriendOrder(data.friendData.id, data.friendData.name, m_menuCtrl.TheaterMode, OnFinishedFriendOrder);
        m_cheerGuardMask.gameObject.SetActive(true);
        m_requestType = REQUEST_TYPE.ORDER_FRIEND;
    }

    // フレンド申請終了時コールバック
    private void OnFinishedFriendOrder()
    {
        m_cheerGuardMask.gameObject.SetActive(false);
    }
    
    // フレンド申請結果
    private void OrderFriendResult()
    {
        // Only the first entry of orderFriendReq is read; values outside the listed cases open no
        // dialog.
        switch (Singleton<UserStatus>.GetInstance().orderFriendReq[0])
        {
            case OrderData.FRIEND_RESULT.NO:
                // フレンド申請に失敗しました
                m_dialogCtrl.OpenMessagePositive("フレンド申請", "フレンド申請が遅れませんでした。\n通信環境の良い場所で再度お試しください。");
                break;
            case OrderData.FRIEND_RESULT.SUCCESS:
                m_dialogCtrl.OpenMessagePositive("フレンド申請", m_userName+ " さんに\nフレンド申請を送りました。");
                // フレンド申請に成功しました
                break;
            case OrderData.FRIEND_RESULT.REQUESTED:
                // 既にフレンド申請済みです
                m_dialogCtrl.OpenMessagePositive("フレンド申請", "既にフレンド申請済みです。");
                break;
            case OrderData.FRIEND_RESULT.OVER_BY_SELF:
                // 自分のフレンド数がMAXです
                m_dialogCtrl.OpenMessagePositive("フレンド申請", "フレンド数がMAXのため\n申請を送れません。");
                break;
            case OrderData.FRIEND_RESULT.OVER_BY_FRIEND:
                // 相手のフレンド数がMAXです
                m_dialogCtrl.OpenMessagePositive("フレンド申請", m_userName + " さんのフレンド数が\nMAXのため申請を送れません。");
                break;
            default:
                break;
        }
    }
    
    //-------------------------

    private void Update()
    {
        // Nothing to do unless a click handler has recorded a pending request.
        if (m_requestType == REQUEST_TYPE.NONE)
        {
            return;
        }

        // Waits while RequestManager reports a request in flight, so results are read only after
        // it completes.
        if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
        {
            return;
        }

        switch (m_requestType)
        {
            case REQUEST_TYPE.CHEER:
                // A null orderCheer leaves no reward to show, so the button is disabled and the
                // mask removed without playing the animation.
                if (Singleton<UserStatus>.GetInstance().orderCheer == null)
                {
                    EnableCheerBtn(false);
                    m_cheerGuardMask.gameObject.SetActive(false);
                }
                else
                {
                    // 表示内容に合わせて調整
                    SetCheerReword();
                    // The guard mask stays up while the animation plays and is hidden by
                    // OnTouchFinishedAnimation.
                    m_cheerAnimation.gameObject.SetActive(true);
                }
                
                break;
            
            case REQUEST_TYPE.ORDER_FRIEND:
                OrderFriendResult();
                break;
            
            default:
                break;
        }

        // Reset so each request's result is handled in one frame only.
        m_requestType = REQUEST_TYPE.NONE;
    }
}
