/*
 * Runs the tutorial cast picker: the player chooses a company and pages through its cast, and each
 * settled page is shown as a still animation, then a model, then a comment balloon. Awake sorts
 * character IDs 1 to 12 into the company components, caches UI pieces and fades in through the
 * controller's fade panel. Update steps m_mode from STILL_ANIM to SETUP_L2DMODEL and back to WAIT,
 * with load callbacks handling the other transitions. Whenever the company component reports it is
 * working, everything shown is torn down, and it is rebuilt for the new page once the component is
 * idle. The guard mask blocks input during fades and model loading, and a coroutine brings back
 * the profile play button when playback becomes allowed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TutorialCastSelectMain : MonoBehaviour
{
	/// <summary>
	/// Title for the company-choice screen set by DispSelectCompany; the next constant is set when
	/// ChangeCompany first opens the cast screen.
	/// </summary>
	const string TITLE_SELECT_COMPANY = "劇団を選択してください";
	const string TITLE_SELECT_CAST = "主演にしたいキャラクターを選択してください";

    [SerializeField]
    private Transform m_CastSelectComponent;

    /// <summary>
    /// カンパニー(グルーピング)画面の親要素
    /// </summary>
    [SerializeField]
    private Transform m_GroupSelectComponent;
    [SerializeField]
    private UILabel m_TitleLabel;
    /// <summary>
    /// Indexed like m_CompanyCompnent (company value minus one); ChangeCompany leaves only the
    /// current company's entry active.
    /// </summary>
    [SerializeField]
    private GameObject[] m_StorySelected;
    
    /// <summary>
    /// Templates indexed by company value minus one. SetChara shows a clone of the template,
    /// because DestroyChara destroys whatever m_nowStillAsset points to.
    /// </summary>
    [SerializeField]
    private TutorialCastSelectStillAnim[] m_animObj;
    [SerializeField]
    private TutorialCastSelectCompanyComponent[] m_CompanyCompnent;
    public TutorialCastSelectController controller;
    public Transform commentObj;
    public LAppModelTheatreBase l2dBase;
    public GameObject guardMask;
    
    public GameObject CharaPlayBtn;

	/// <summary>
	/// カンパニーの現在選択中のページ
	/// </summary>
	private int m_nowPage;
 
	private CharacterData.COMPANY_TYPE m_nowCompany;
	private TutorialCastSelectCompanyComponent m_nowCompanyCompnent;
	private TutorialCastSelectStillAnim m_nowStillAsset;
    /// <summary>
    /// Index 0 is the left-arrow icon and 1 the right-arrow icon; CheckPageChange fills them with
    /// the neighbouring pages' cast icons.
    /// </summary>
    private UISprite[] m_scrollBtnCharaIcon;

	private int m_backTexLoadCount;

	private GameObject m_loadingIcon;

	private bool m_prevSpotLightActive = false;

	/// <summary>
	/// 履歴のラベル
	/// </summary>
	private UILabel m_historyLabel;

	/// <summary>
	/// Set by every RenewHistoryLabel call and cleared after the scroll sound plays, so the sound
	/// plays once each time the company component starts working.
	/// </summary>
	private bool m_isSePlay;

	/// <summary>
	/// カンパニーキャラの説明文
	/// </summary>
	private UITexture m_commentTex;

	private UIPanel m_l2dPanel;

	/// <summary>
	/// Update does nothing until this is set. It is set only by the fade callbacks in
	/// activatedAction and OnFinishedAwakeFadeIn; Awake's own fade-in only lowers the guard mask.
	/// </summary>
	private bool m_isWorkStart;

	private MODE m_mode = MODE.WAIT;

	/// <summary>
	/// Display build stages: SETUP_CHARA while the still textures load, STILL_ANIM while the still
	/// plays, SETUP_L2DMODEL while the model initialises, and WAIT when idle or finished.
	/// </summary>
	enum MODE
	{
		WAIT,
		SETUP_CHARA,
		STILL_ANIM,
		SETUP_L2DMODEL,
		SETUP_COMMENT,
	}

    void Awake()
    {
		//カンパニーに属するキャラ名IDを指定している
		List<int>[] idList = new List<int>[(int)CharacterData.COMPANY_TYPE.MAX - 1];
        // There is one list per company slot. Company values map to slot (value − 1), and the
        // array must match the number of company components.
        if (idList.Length == this.m_CompanyCompnent.Length)
        {
            //  キャラクター情報生成
            for (int i = 0; i < idList.Length; i++)
            {
                idList[i] = new List<int>();
            }
			// Character IDs 1 to 12 are sorted by CharacterData.GetCompanyType, so each company
			// component receives its own IDs in ascending order.
			for (int i = 1; i < 13; i++)
			{
				idList[(int)CharacterData.GetCompanyType(i) - 1].Add(i);
			}

            for (int i = 0; i < idList.Length; ++i)
            {
                this.m_CompanyCompnent[i].Init(idList[i].ToArray());
            }
        }
        else
        {
            Debug.LogError("カンパニーの数とCompanyComponentの数が一致しません");
            // On a mismatch, the rest of Awake is skipped: the arrow icons, labels, play button
            // and fade-in are not set up.
            return;
        }

        this.m_scrollBtnCharaIcon = new UISprite[2];
        this.m_scrollBtnCharaIcon[0] = this.m_CastSelectComponent.SafeFind("GUIPanel/AllowBtnCharaL/Image/CharaIcon").GetSafeComponent<UISprite>();
        this.m_scrollBtnCharaIcon[1] = this.m_CastSelectComponent.SafeFind("GUIPanel/AllowBtnCharaR/Image/CharaIcon").GetSafeComponent<UISprite>();

        this.m_historyLabel = this.m_CastSelectComponent.SafeFind("Footer/HistoryLabel").GetSafeComponent<UILabel>();

        this.m_loadingIcon = this.m_CastSelectComponent.SafeFind("StillPanel/LoadingIcon").gameObject;
        this.m_l2dPanel = this.m_CastSelectComponent.SafeFind("CharaFrame").GetSafeComponent<UIPanel>();
        
        this.m_nowPage = 0;

        this.m_prevSpotLightActive = false;
        // Page 0 gives cast name ID 1, or 8 when the company is GENESIS, and the footer label is
        // filled from that profile.
        this.RenewHistoryLabel();

        this.m_isSePlay = true;

        // Stopping any running waiter before starting a new one keeps a single waiter; the button
        // is hidden and its collider disabled until the waiter shows it.
        base.StopCoroutine("WaitCanPlayProfAnimation");
        CharaPlayBtn.SetActive(false);
        CharaPlayBtn.transform.FindChild("PlayBtn").collider.enabled = false;
        base.StartCoroutine("WaitCanPlayProfAnimation");

        // The guard mask stays up until the initial fade-in completes.
        guardMask.SetActive(true);
        controller.GetFadeCtrl().In(() =>
        {
            this.guardMask.SetActive(false);
        }, 0f);
    }

    /// <summary>
    /// Ignored while the guard mask is shown. Otherwise the display is torn down, and Update
    /// rebuilds it for the same page once the company component is idle.
    /// </summary>
    public void OnClickCastDetail()
    {
        if (guardMask.activeSelf == false)
        {
            DestroyChara();
        }
    }

    /// <summary>
    /// BGM volume drops to 0.6 while the profile plays; WaitCanPlayProfAnimation restores it to 1
    /// when playback is allowed again.
    /// </summary>
    public void OnClickPlayBtn()
    {
        if (l2dBase.CanPlayProfAnimation())
        {
			if (AdxSoundManager.GetInstance().CriAtomSourceBGM != null)
			{
				AdxSoundManager.GetInstance().CriAtomSourceBGM.volume = 0.6f;
			}
            l2dBase.PlayProfAnimation();

            base.StopCoroutine("WaitCanPlayProfAnimation");
            this.ProfAnimPlayBtnOff();
            base.StartCoroutine("WaitCanPlayProfAnimation");
        }
    }

    /// <summary>
    /// プロフィールの再生ボタンが押せるようになるまで待つ
    /// </summary>
    /// <returns></returns>
    public IEnumerator WaitCanPlayProfAnimation()
    {
        // Polls once per frame until the model reports that the profile animation can be played.
        while (!l2dBase.CanPlayProfAnimation())
        {
            yield return null;
        }

		if (AdxSoundManager.GetInstance().CriAtomSourceBGM != null)
		{
			AdxSoundManager.GetInstance().CriAtomSourceBGM.volume = 1f;
		}

        this.ProfAnimPlayBtnOn();
    }

    /// <summary>
    /// Old finish handlers are cleared so a pending hide callback cannot deactivate the button. The
    /// fade is rewound and played so it starts from its beginning, and a one-shot handler enables
    /// the collider when it ends.
    /// </summary>
    private void ProfAnimPlayBtnOn()
    {
		CharaPlayBtn.SetActive(true);
		TweenAlpha tweenAlpha = CharaPlayBtn.GetComponent<TweenAlpha>();
        tweenAlpha.onFinished.Clear();
		tweenAlpha.PlayForward();
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
        EventDelegate finishedDelegate = new EventDelegate();
        finishedDelegate.Set(this, "ProfAnimPlayBtnOnFinish");
        EventDelegate.Add(tweenAlpha.onFinished, finishedDelegate, true);
    }

    public void ProfAnimPlayBtnOnFinish()
    {
        CharaPlayBtn.transform.FindChild("PlayBtn").collider.enabled = true;
    }

    /// <summary>
    /// The collider is disabled at once so the button can't be pressed while it fades out; the
    /// object is deactivated only when the reverse fade finishes.
    /// </summary>
    private void ProfAnimPlayBtnOff()
    {
        CharaPlayBtn.transform.FindChild("PlayBtn").collider.enabled = false;
        TweenAlpha tweenAlpha = CharaPlayBtn.GetSafeComponent<TweenAlpha>();
        tweenAlpha.onFinished.Clear();
        tweenAlpha.PlayReverse();
        EventDelegate finishedDelegate = new EventDelegate();
        finishedDelegate.Set(this, "ProfAnimPlayBtnOffFinish");
        EventDelegate.Add(tweenAlpha.onFinished, finishedDelegate, true);
    }

    public void ProfAnimPlayBtnOffFinish()
    {
        CharaPlayBtn.SetActive(false);
    }

	private void OnFinishedAwakeFadeIn()
	{
        this.guardMask.SetActive(false);
		this.m_isWorkStart = true;
	}

	private void SetChara()
	{
		// Builds only when nothing is shown and a company is chosen, so Update's per-frame calls
		// build the display once per page.
		if ((this.m_nowStillAsset != null) || (this.m_nowCompany == CharacterData.COMPANY_TYPE.NONE))
		{
			return;
		}
        //  ひかりやしゅうかなどの絵
		this.m_loadingIcon.SetActive(true);

        this.m_mode = MODE.SETUP_CHARA;
		// Highlights the current page's background; DestroyChara passes −1 to clear it.
		this.m_nowCompanyCompnent.SetBackColor(this.m_nowPage);

        //チュートリアル中のキャスト選択初期画面より任意のキャラクターを選択すると強制終了することある
        Transform temp_AnimObj = m_animObj[(int)this.m_nowCompany - 1].transform;
        // 新たにアニメーションをインスタンス化
        Transform inst_AnimObj = (Instantiate(temp_AnimObj.gameObject) as GameObject).transform;
        inst_AnimObj.parent = temp_AnimObj.transform.parent;
        inst_AnimObj.localPosition = temp_AnimObj.transform.localPosition;
        inst_AnimObj.localScale = temp_AnimObj.transform.localScale;
        // シーン上にあるコンポーネントはデストロイしてしまうので、新たにインスタンス化したアニメーションをいじる。
        m_nowStillAsset = inst_AnimObj.GetComponent<TutorialCastSelectStillAnim>();
        // Texture loading is asynchronous; StillAssetLoadCallback starts the animation when it
        // completes.
        m_nowStillAsset.SetTextures(this.m_nowCompanyCompnent.GetCastId(this.m_nowPage), StillAssetLoadCallback);
    }

	private void StillAssetLoadCallback()
	{
        // A load finishing after DestroyChara has reset the mode or cleared the asset is ignored,
        // so a stale still never plays.
        if (this.m_mode == MODE.WAIT)
        {
            return;
        }
        if (this.m_nowStillAsset == null)
        {
            return;
        }

		this.m_loadingIcon.gameObject.SetActive(false);
		this.m_nowStillAsset.PlayAnim();

        this.m_mode = MODE.STILL_ANIM;
	}

	private void SetL2DModel()
	{
        if (this.m_mode != MODE.STILL_ANIM)
        {
            return;
        }

		// キャラ名ID = カスト名ID + 1。
		int l2dCastNameId = this.m_nowPage + 1;
		// Example: page 2 gives ID 3, or 10 for GENESIS, matching RenewHistoryLabel's mapping.
		if (this.m_nowCompany == CharacterData.COMPANY_TYPE.GENESIS)
		{
			l2dCastNameId += 7; 
		}
        // The guard mask stays up while the model initialises, and SetCommentPlate lowers it.
        this.guardMask.SetActive(true);
		this.l2dBase.SetModel(StorySceneView.GetCharaNameID(l2dCastNameId));
        this.m_mode = MODE.SETUP_L2DMODEL;

        base.StopCoroutine("WaitCanPlayProfAnimation");
        this.ProfAnimPlayBtnOff();
        base.StartCoroutine("WaitCanPlayProfAnimation");
	}

	/// <summary>
	/// Clones the balloon template, copying its transform. The mode returns to WAIT, so Update
	/// stops advancing, and the balloon root is activated by CommentAssetLoadCallback once its
	/// texture loads.
	/// </summary>
	private void SetCommentPlate()
	{
        this.guardMask.SetActive(false);
        //  ふきだし

        GameObject obj = GameObject.Instantiate(this.commentObj.gameObject) as GameObject;
        obj.transform.parent = commentObj.transform.parent;
        obj.transform.localPosition = commentObj.transform.localPosition;
        obj.transform.localScale = commentObj.transform.localScale;
        obj.transform.eulerAngles = commentObj.transform.eulerAngles;

        this.m_mode = MODE.WAIT;

        this.m_commentTex = obj.transform.SafeFind("MesRote/Message").GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref m_commentTex,
                                 m_nowCompanyCompnent.GetCommentName(m_nowPage),
                                 CommentAssetLoadCallback);
    }

	private void CommentAssetLoadCallback(UITexture tex_)
	{
        // If DestroyChara has cleared the texture reference first, the late load does nothing.
        if (this.m_commentTex == null)
        {
            return;
        }
        // The grandparent of Message is the cloned balloon root.
        this.m_commentTex.transform.parent.parent.gameObject.SetActive(true);
	}

    /// <summary>
    /// 絵から破棄する
    /// </summary>
	public void DestroyChara()
	{
        // Each part is checked before it is torn down, so Update can call this every frame while
        // the company component works.
        this.m_loadingIcon.gameObject.SetActive(false);
        this.m_nowCompanyCompnent.SetBackColor(-1);

        if (this.l2dBase.GetModel() != null)
        {
            this.l2dBase.ModelDispose();
            // The model panel is moved off screen to x 2048; Update moves it back to (350, −43)
            // once a new model is initialised.
            this.m_l2dPanel.transform.localPosition = new Vector3(2048, 0f,0f);
            AssetbundleLoader.UnloadUnusedAssets();
			if (AdxSoundManager.GetInstance().CriAtomSourceBGM != null)
			{
				AdxSoundManager.GetInstance().CriAtomSourceBGM.volume = 1f;
			}

            base.StopCoroutine("WaitCanPlayProfAnimation");
            CharaPlayBtn.SetActive(false);
            CharaPlayBtn.transform.FindChild("PlayBtn").collider.enabled = false;
            base.StartCoroutine("WaitCanPlayProfAnimation");
        }
        if (this.m_nowStillAsset != null)
        {
            Destroy(this.m_nowStillAsset.gameObject);
        }
        this.m_nowStillAsset = null;
        if (this.m_commentTex != null)
        {
            Destroy(this.m_commentTex.transform.parent.parent.gameObject);
        }
        this.m_commentTex = null;

        // With WAIT and no still asset left, the next idle frame lets SetChara rebuild the
        // display.
        this.m_mode = MODE.WAIT;
	}

    /// <summary>
    /// モデルから破棄する
    /// </summary>
    public void DestroyModel()
    {
        if (this.l2dBase.GetModel() != null)
        {
            this.l2dBase.ModelDispose();
            this.m_l2dPanel.transform.localPosition = new Vector3(2048, 0f, 0f);
            AssetbundleLoader.UnloadUnusedAssets();
            if (AdxSoundManager.GetInstance().CriAtomSourceBGM != null)
            {
                AdxSoundManager.GetInstance().CriAtomSourceBGM.volume = 1f;
            }
        }
    }

    /// <summary>
    /// 復帰用
    /// </summary>
    public void ReStart()
    {
		// Only after a fade-in callback has set m_isWorkStart; SetChara does nothing if a still is
		// already shown.
		if (this.m_isWorkStart)
		{
			this.SetChara();
		}
    }

    public void setupSelectChara(UITexture _tex)
    {
        _tex.gameObject.SetActive(true);
    }
    
    public int GetNowPage()
    {
        return this.m_nowPage;
    }

    public CharacterData.COMPANY_TYPE GetNowGroup()
    {
        return this.m_nowCompany;
    }

    /// <summary>
    /// The page is pushed to the company component first, and CheckPageChange then copies it back
    /// into m_nowPage.
    /// </summary>
    public void ChangePage(int page_)
    {
        //  強制的にセットアップする形に変更
        this.m_nowCompanyCompnent.SetPageNo(page_);

        this.CheckPageChange();
        this.RenewHistoryLabel();
    }

    private void RenewHistoryLabel()
    {
        // キャラ名ID = カスト名ID + 1。
        int castNameId = this.m_nowPage + 1;
        if (this.m_nowCompany == CharacterData.COMPANY_TYPE.GENESIS)
        {
            castNameId += 7;
        }
        CharacterDataProfileTable.CharacterDataMainProfile profile = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)castNameId);
        this.m_historyLabel.text = profile.tutorialHistory;

        // チュートリアルの場合は、履歴テキストの切り替わり時にＳＥを鳴らす。
        this.m_isSePlay = true;
    }
    /// <summary>
    /// キャラクター選択ページで、今表示しているページを選択状態にする
    /// </summary>
    private void SetActivePagePoint(int idx_)
    {
        UISprite[] spLists = this.m_nowCompanyCompnent.GetPagePositionSpriteList();
        for (int i = 0; i < spLists.Length; i++)
        {
            if (i == idx_)
            {
                spLists[i].transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                spLists[i].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }
        }
    }
    /// <summary>
    /// ページの変更を確認して、変更があればスプライトを入れ替える
    /// </summary>
    private void CheckPageChange()
    {        
        // Refreshes only on a real change. Example with 4 casts: page 0 shows left 3 and right 1;
        // page 3 shows left 2 and right 0.
        if (this.m_nowPage != this.m_nowCompanyCompnent.GetPageNo())
        {
            this.m_nowPage = this.m_nowCompanyCompnent.GetPageNo();
            this.SetActivePagePoint(this.m_nowPage);

            //  前に戻る矢印の処理:現在0だったら最後のページ、1以上は一つ前
            int page_l = this.m_nowPage - 1 >= 0 ? this.m_nowPage - 1
                                                 : this.m_nowCompanyCompnent.GetCastMax() - 1;
            //  次に進む矢印の処理:最後のページだったら0、それ以外は一つ後
            int page_r = this.m_nowPage + 1 < this.m_nowCompanyCompnent.GetCastMax() ? this.m_nowPage + 1
                                                                                      : 0;

            Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(this.m_scrollBtnCharaIcon[0]
                                                        , this.m_nowCompanyCompnent.GetCastIconName(page_l));
            Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(this.m_scrollBtnCharaIcon[1]
                                                        , this.m_nowCompanyCompnent.GetCastIconName(page_r));
        }
    }

    /// <summary>
    /// キャラクター選択
    /// </summary>
    /// <param name="company_">Company.</param>
	/// <param name="page_">表示ページの指定　0以上</param>
    public void ChangeCompany(CharacterData.COMPANY_TYPE company_, int page_ = 0)
    {
        // NONE and MAX are bounds, not companies, and are rejected.
        if (company_ <= CharacterData.COMPANY_TYPE.NONE
            || company_ >= CharacterData.COMPANY_TYPE.MAX)
        {
            Debug.LogError("存在しないグループ" + company_ + "に変更しようとしました");
            return;
        }        

        // Coming from the company screen, the cast screen is swapped in and its title is set.
        if (this.m_nowCompany == CharacterData.COMPANY_TYPE.NONE)
        {
            //  はじめてページを開いた時
            this.m_CastSelectComponent.gameObject.SetActive(true);
            this.m_GroupSelectComponent.gameObject.SetActive(false);

            m_TitleLabel.text = TITLE_SELECT_CAST;
        }

        this.m_nowCompany = company_;
        int nowCompany = (int)this.m_nowCompany - 1;

        this.m_nowCompanyCompnent = this.m_CompanyCompnent[nowCompany];
		// Once activation completes, the component calls activatedAction, which fades in and
		// unlocks Update.
		this.m_nowCompanyCompnent.Activate(this.activatedAction);

        this.m_StorySelected[nowCompany].SetActive(true);

        for (int i = 0; i < this.m_CompanyCompnent.Length; ++i)
        {
            if (i != nowCompany)
            {
                this.m_CompanyCompnent[i].Deactivate();
                this.m_StorySelected[i].SetActive(false);
            }
        }
        
        // Tears down what is shown, then raises the loading icon and guard mask until
        // activatedAction's fade-in finishes.
        this.DestroyChara();

        this.m_loadingIcon.SetActive(true);
        this.guardMask.SetActive(true);
        // Setting −1 forces CheckPageChange to refresh, even when page_ equals the previous page.
        this.m_nowPage = -1;
        this.ChangePage(page_);
    }

	public void activatedAction()
	{
		this.controller.GetFadeCtrl().In(() =>
		{
			this.guardMask.SetActive(false);
			this.m_isWorkStart = true;
		}, 0f);
    }

    public void ScrollNextButton()
    {
        this.m_nowCompanyCompnent.PageScrollNext();
    }

    public void ScrollBackButton()
    {
        this.m_nowCompanyCompnent.PageScrollBack();
    }

    /// <summary>
    /// グループ選択画面を表示する
    /// </summary>
    public void DispSelectCompany()
    {
        // Setting NONE stops Update early and makes the next ChangeCompany swap the cast screen
        // back in.
        this.m_CastSelectComponent.gameObject.SetActive(false);
        this.m_GroupSelectComponent.gameObject.SetActive(true);

        this.m_nowCompany = CharacterData.COMPANY_TYPE.NONE;
        this.m_TitleLabel.text = TITLE_SELECT_COMPANY;
    }

    void Update()
    {
		// Nothing runs before a fade callback sets m_isWorkStart, or while the company screen is
		// showing.
		if (!this.m_isWorkStart || (this.m_nowCompany == CharacterData.COMPANY_TYPE.NONE))
		{
			return;
		}

        switch (this.m_mode)
        {
        case MODE.WAIT:
            break;
        case MODE.SETUP_CHARA:
            break;
        case MODE.STILL_ANIM:
            // The model load waits until the still animation has finished playing.
            if (this.m_nowStillAsset.IsPlayingAnim)
            {
                break;
            }
            this.SetL2DModel();
            break;
        case MODE.SETUP_L2DMODEL:
            //何もしない
            if (!this.l2dBase.GetModel().isInitialized())
            {
                break;
            }

            // The model is initialised, so its panel moves back on screen from the off-screen x
            // 2048, and the balloon follows.
            this.m_l2dPanel.transform.localPosition = new Vector3(350, -43, 0);
            this.SetCommentPlate();
            break;
        }

        // While the component is idle, the page is synced, the display is built and the label
        // refreshed. While it works, the scroll sound plays once and the display is torn down
        // every frame.
        if (!this.m_nowCompanyCompnent.IsWorking())
        {
            this.CheckPageChange();
            this.SetChara();
            this.RenewHistoryLabel();
        }
        else
        {
            if (this.m_isSePlay)
            {
				Singleton<ValreTo>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false);
                this.m_isSePlay = false;
            }
            this.DestroyChara();
        }

    }
}
