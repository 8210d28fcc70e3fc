/*
 * Runs a looping, auto-scrolling banner carousel built from the user's banner list. Awake pulls
 * the beginner-quest banner and any active event banner out of the list, shows the event banner in
 * a separate fixed frame, and builds one slot per remaining banner plus a wrap-around copy at each
 * end. While the carousel is shown, Update drives a timed tween that slides the panel one step,
 * and a tap stops it and resets the timer. Whenever the panel's clip offset reaches a full banner
 * width, either by dragging or by the tween, OnClipMove snaps back to the centre, rotates the real
 * banners one slot, refreshes the two end copies and moves the position mark.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialBannerBaseMain : SystemCtrlBase
{
    //====================================
    // public field
    //====================================
    public float bannerScrollTime = 2.0f;           // 自動スクロールの時間
    /// <summary>
    /// Only x is read: it is the spacing between slots and the drag distance that counts as one
    /// page turn.
    /// </summary>
    public Vector2 bannerSize;                      // バナーの大きさ
    public BannerPosMarkBaseMain bannerPosMark;     // バナーの位置を示す箱

    //====================================
    // public getter/setter
    //====================================
    public bool isButtonEnable
    {
        get
        {
            return m_isButtonEnable;
        }
        set
        {
            m_isButtonEnable = value;
        }
    }

    //====================================
    // private function
    //====================================
    void Awake()
    {
        // If several banners have the same scene id, the last one in the list wins the fixed event
        // or beginner-quest role below.
        m_infoList = Singleton<UserStatus>.GetInstance().bannerList;

        bool isEventEnable = false;
        PlayerData.BannerInfo fixEventBanner = null;
        PlayerData.BannerInfo fixCrossBanner = null;

        foreach(var data in m_infoList)
        {
            switch((PlayerData.BannerInfo.SCENE_ID)data.scene_id)
            {
                case PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST:
                    //初心者クエストのデータ
                    m_isBeginnerQuest = true;
                    fixCrossBanner = data;
                    break;
                case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:
                    //イベントチェック
                    if(EventDataAccessor.Common.isEventEnable)
                    {
                        isEventEnable = true;
                        fixEventBanner = data;
                    }
                    break;
                case PlayerData.BannerInfo.SCENE_ID.GACHA:
                case PlayerData.BannerInfo.SCENE_ID.NEWS:
                case PlayerData.BannerInfo.SCENE_ID.EVENT_NOTIFICATION:
                default:
                    break;
            }
        
        }

        // The fixed frame is shown only when the event check was true, even if an EVENT_TOP banner
        // exists.
        if(isEventEnable)
        {
            //イベントが有効な時は、バナーに出す
            var frame = transform.parent.parent.SafeFind("FixEventBannerBase/BannerFrameBase").gameObject;
            var tex = frame.transform.SafeFind("TexPanel/EventBannerFix/Banner").GetSafeComponent<UITexture>();
            new TextureAssetCallBack(ref tex, fixEventBanner.assetName, null);
            frame.SetActive(true);
        }

        // Both special banners are removed from the list, so the carousel shows only the remaining
        // banners.
        if(fixEventBanner != null)
        {
            m_infoList.Remove(fixEventBanner);
        }

        if(fixCrossBanner != null)
        {
            m_infoList.Remove(fixCrossBanner);
        }

        if(m_infoList.Count <= 0)    // 表示するバナーが一つもない場合バナー自体必要ないので非表示にしておく
        {
            transform.parent.gameObject.SetActive(false);
            transform.gameObject.SetActive(false);
            // Setting the tween's from and to to the current position keeps the hidden carousel
            // from sliding when the tween plays.
            transform.parent.GetSafeComponent<TweenPositionDisp>().from = transform.parent.localPosition;
            transform.parent.GetSafeComponent<TweenPositionDisp>().to = transform.parent.localPosition;
            return;
        }
        m_panel = transform.GetSafeComponent<UIPanel>();
        m_scrollView = transform.GetSafeComponent<UIScrollView>();
        m_bannerFrameBase = transform.SafeFind("BannerFrameBase").gameObject;
        m_containtsBase = transform.SafeFind("ContaintsBase").gameObject;
        m_bannerNoList = new List<int>();
        m_bannerObjList = new List<GameObject>();
        m_containtsObjList = new List<GameObject>();
        m_bannerPosBase = transform.parent;
        m_openTween = m_bannerPosBase.GetSafeComponent<TweenPosition>();
        m_tweenDisp = m_bannerPosBase.GetSafeComponent<TweenPositionDisp>();
        m_tweenParam = transform.GetSafeComponent<TweenParam>();
        m_badgeLabelList = new List<UILabel>();
        m_errorDlg = transform.parent.parent.SafeFind("BannerErrorDialog").GetSafeComponent<CommonDialogCtrl>();

        // Every clip movement of the panel, whether from a drag or from AutoScroll, goes through
        // OnClipMove.
        m_panel.onClipMove = OnClipMove;

        // Builds count + 2 slots: the first holds a copy of the last banner and the last holds a
        // copy of the first, so scrolling wraps. With 3 banners the slots show data 2, 0, 1, 2, 0.
        for(int i = 0; i < m_infoList.Count + 2; ++i)
        {


            GameObject containts = (GameObject)Instantiate(m_containtsBase);
            containts.transform.parent = m_containtsBase.transform.parent;
            // Slot i sits at bannerSize.x * (i - 1), so slot 1, the first real banner, sits at x =
            // 0 in the centre.
            containts.transform.localPosition = new Vector3(-bannerSize.x + bannerSize.x * i, 0, 0);
            containts.transform.localScale = Vector3.one;
            containts.name = i.ToString();

            GameObject bannerFrame = (GameObject)Instantiate(m_bannerFrameBase);
            bannerFrame.transform.parent = containts.transform;
            bannerFrame.transform.localPosition = Vector3.zero;
            bannerFrame.transform.localScale = Vector3.one;
            if(i != 0 && i != m_infoList.Count + 2 - 1)
            {
                // Collects the m_bannerObjList indices of the real frames (1..count). The two end
                // copies are left out, so the list has one entry per banner.
                m_bannerNoList.Add(i);
            }
            int j = 0;

            if(i == 0)
            {
                j = m_infoList.Count - 1;
            }
            else if(i == m_infoList.Count + 2 - 1)
            {
                j = 0;
            }
            else
            {
                j = i - 1;
            }
            PlayerData.BannerInfo info = m_infoList[j];
            // The frame name stores its m_infoList index, and OnClipMove and the position mark
            // read it back with int.Parse.
            bannerFrame.name = j.ToString();
            UITexture image = bannerFrame.transform.SafeFind("TexPanel/BannerTex").GetSafeComponent<UITexture>();
            new TextureAssetCallBack(ref image, info.assetName, null);

            containts.SetActive(true);
            m_containtsObjList.Add(containts);

            bannerFrame.SetActive(true);
            m_bannerObjList.Add(bannerFrame);
        }

        m_nowPage = 0;
        bannerPosMark.Setting(m_infoList.Count);
        m_openFlag = false;
        this.enabled = true;

        m_isButtonEnable = false;
    }

    void OnClipMove(UIPanel panel_)
    {
        // Nothing happens until the clip offset reaches a full banner width in either direction.
        // Smaller drags leave the layout as it is.
        if(panel_.clipOffset.x == 0 || Mathf.Abs(panel_.clipOffset.x) - bannerSize.x < 0)
        {
            return;
        }

        // 左方向を動かしているかチェック
        bool isLeft = false;
        if(panel_.clipOffset.x < 0)
        {
            isLeft = true;
        }
        // Resets the scroll to the centre before the frames are reordered, so the step looks
        // seamless.
        panel_.clipOffset = Vector2.zero;
        panel_.gameObject.transform.localPosition = Vector3.zero;


        // A positive offset means the view moved to the next banner, so the order rotates left,
        // [1,2,3] becomes [2,3,1]. A negative offset rotates it right, giving [3,1,2].
        if(isLeft == false)
        {
            List<int> tmpNoList = new List<int>();
            for(int i = 1; i < m_bannerNoList.Count; ++i)
            {
                tmpNoList.Add(m_bannerNoList[i]);
            }
            tmpNoList.Add(m_bannerNoList[0]);
            //中身の入れ替え
            m_bannerNoList = tmpNoList;
        }
        else
        {
            List<int> tmpNoList = new List<int>();
            tmpNoList.Add(m_bannerNoList[m_bannerNoList.Count - 1]);
            for(int i = 0; i < m_bannerNoList.Count - 1; ++i)
            {
                tmpNoList.Add(m_bannerNoList[i]);
            }
            //中身の入れ替え
            m_bannerNoList = tmpNoList;
        }

        // バナーの交換
        for(int i = 1; i < m_containtsObjList.Count - 1; ++i)
        {
            // Reparents the real frames into slots 1..count in the rotated order, so the slot at x
            // = 0 now holds the next or previous banner.
            m_bannerObjList[m_bannerNoList[i - 1]].transform.parent = m_containtsObjList[i].transform;
            m_bannerObjList[m_bannerNoList[i - 1]].transform.localPosition = Vector3.zero;
            m_bannerObjList[m_bannerNoList[i - 1]].transform.localScale = Vector3.one;
        }

        // ダミー用のバナーを差し替える
        GameObject topBannerFrame = m_bannerObjList[0];

        // The left end copy takes the data of the frame now in the last real slot. With 3 banners
        // rotated to [2,3,1], frame 1 ("0") is last, so slot 0 shows data 0, left of data 1 in the
        // centre.
        int oldData = int.Parse(m_bannerObjList[m_bannerNoList[m_bannerNoList.Count - 1]].name);
        PlayerData.BannerInfo frontInfo = m_infoList[oldData];

        UITexture topTex = topBannerFrame
            .transform.SafeFind("TexPanel/BannerTex")
            .GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref topTex, frontInfo.assetName, null);
        topBannerFrame.name = oldData.ToString();
        m_bannerObjList[0].transform.localPosition = Vector3.zero;
        m_bannerObjList[0].transform.localScale = Vector3.one;

        GameObject lastBannerFrame = m_bannerObjList[m_bannerObjList.Count - 1];
        // The right end copy takes the data of the frame in the first real slot. In the same
        // example frame 2 ("1") gives data 1, right of data 0 in the last real slot.
        oldData = int.Parse(m_bannerObjList[m_bannerNoList[0]].name);
        PlayerData.BannerInfo lastInfo = m_infoList[oldData];
     
        UITexture lastTex = lastBannerFrame
            .transform.SafeFind("TexPanel/BannerTex")
            .GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref lastTex, lastInfo.assetName, null);
        lastBannerFrame.name = oldData.ToString();
        m_bannerObjList[m_bannerObjList.Count - 1].transform.localPosition = Vector3.zero;
        m_bannerObjList[m_bannerObjList.Count - 1].transform.localScale = Vector3.one;

        // Only real frames are parented under slot 1, so this finds the centre banner's data index
        // and lights its mark.
        for(int i = 0; i < m_bannerObjList.Count; ++i)
        {
            // 真ん中のオブジェクトに
            if(m_bannerObjList[i].transform.parent != m_containtsObjList[1].transform)
            {
                continue;
            }

            int index = int.Parse(m_bannerObjList[i].name);          
            bannerPosMark.SetActiveMark(index);
            break;
        }

    }

    // 自動スクロールのトゥイーンで切り替わりの間で実行される
    void AutoScroll()
    {
        // Copies the tween value into the panel each frame. Moving the transform by x while the
        // clip offset is set to -x keeps the clip region in place on screen, so the contents
        // scroll.
        if(!m_tweenParam.enabled)
        {
            return;
        }

        transform.localPosition = new Vector3(m_tweenParam.value.x,
                                          transform.localPosition.y,
                                          0);
        m_panel.clipOffset = new Vector2(-m_tweenParam.value.x, 0);
    }

    // 自動スクロールで画面が切り替わりの後に実行される
    public void OnFinishedAutoScroll()
    {
        transform.localPosition = new Vector3(m_tweenParam.to.x,
                                          transform.localPosition.y,
                                          0);
        m_panel.clipOffset = new Vector2(-m_tweenParam.to.x, 0);
        m_tweenParam.enabled = false;
        // The panel now sits at the tween's end offset, so this call performs the page turn and
        // recentres it.
        OnClipMove(m_panel); // 次の描画に移行
    }

    void CheckAutoScroll()
    {
        if(m_openFlag)
            return;

        // A tap cancels any running step and restarts the idle count, so the carousel never moves
        // under the user's finger.
        if(Singleton<DorviTra>.GetInstance().IsTap())
        {
            m_tweenParam.enabled = false;
            m_autoScrollTime = 0.0f;
            return;
        }

        AutoScroll();


        // The idle time only counts while no step is running, so a new step cannot start until the
        // current one ends.
        if(m_tweenParam.enabled == false)
        {
            m_autoScrollTime += Time.deltaTime;
        }

        if(m_autoScrollTime >= bannerScrollTime)
        {
            m_tweenParam.from = new Vector3(transform.localPosition.x, 0, 0);
            // A positive position snaps back to 0. Otherwise the tween moves left, which makes the
            // clip offset positive, and OnClipMove treats that as a step to the next banner.
            if(transform.localPosition.x > 0)
            {
                m_tweenParam.to = new Vector3(0, 0, 0);
            }
            else
            {
                m_tweenParam.to = new Vector3(-320, 0, 0);
            }


            m_tweenParam.ResetToBeginning();
            m_tweenParam.PlayForward();
            m_autoScrollTime = 0.0f;
        }

    }

    void Update()
    {
        // Scrolling is only checked while the TweenPositionDisp reports the carousel as shown.
        if(m_tweenDisp.IsDisp == false)
        {
            return;
        }

        CheckAutoScroll();
    }

    //====================================
    // private variable
    //====================================
    private List<PlayerData.BannerInfo> m_infoList;
    private List<UILabel> m_badgeLabelList;
    private GameObject m_bannerFrameBase;
    private GameObject m_containtsBase;
    private UIPanel m_panel;
    private UIScrollView m_scrollView;
    /// <summary>
    /// Order of the real frames (indices into m_bannerObjList) across slots 1..count. OnClipMove
    /// rotates it on each page turn.
    /// </summary>
    private List<int> m_bannerNoList;
    /// <summary>
    /// The count + 2 slot objects in left-to-right order. Their positions never change, and only
    /// their child frames are swapped.
    /// </summary>
    private List<GameObject> m_containtsObjList;
    /// <summary>
    /// Frames in creation order. Index 0 and the last index are the end copies, and each frame's
    /// name is its m_infoList index.
    /// </summary>
    private List<GameObject> m_bannerObjList;
    private TweenPosition m_openTween;
    private bool m_openFlag;
    private Transform m_bannerPosBase;
    private TweenParam m_tweenParam;
    private float m_autoScrollTime;            // 自動スクロールのカウント
    private TweenPositionDisp m_tweenDisp;
    private CommonDialogCtrl m_errorDlg;
    private bool m_isButtonEnable;             // タップの有効無効
    private bool m_isBeginnerQuest;
    private UILabel m_beginnerQuestBadgeLabel;
    private int m_nowPage;
}
