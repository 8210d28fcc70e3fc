/*
 * Shows a newly obtained card's animation and then the story scene tied to that card. Init builds
 * the animation view under TransParent, starts the cut-in texture loads, creates the story view on
 * the first call only, asks the server to start the story and loads its script. The animation
 * starts only once loading is done (kStatus LOAD_FINISH) and CallStartScene has set
 * bStartOperation, in either order. After the animation, a tap on the card moves to the story.
 * When the story ends, the read story is reported and the owner interface (or this object) closes
 * the scene; the skip buttons close it directly.
 */
using UnityEngine;
using UniRx;

/// <summary>
/// カード獲得直後のシーン管理
/// CardNewbieScripts用.
/// </summary>
public class CardNewbieScene : MonoBehaviour,AnimationCallbackInterface
{
    // 初期化時アセット参照数.
    const int LOAD_ASSET_DATA_LENGTH = 3;
	/// <summary>
	/// カードアニメシーン.
	/// </summary>
	public GameObject CardNewbieAnimePrefab;
	/// <summary>
	/// ノベルパートシーン.
	/// </summary>
	public GameObject StorySceneViewPrefab;
	/// <summary>
	/// 親の設定（３D）用.
	/// </summary>
	public Transform TransParent;
    public GameObject SkipButton;
	[SerializeField]
	private GameObject SkipAllButton;

	/// <summary>
	/// Stored so that Awake can apply a value set before this component woke up.
	/// </summary>
	private bool _useSkipAllButton;

	/// <summary>
	/// カードアニメ管理クラス.
	/// </summary>
	private AnimationCallback m_CardAnimeView;
	/// <summary>
	/// ノベルパートシーンクラス.
	/// </summary>
	private StorySceneMain m_StorySceneMain;

    /// <summary>
    /// Normal order is LOAD_START, LOAD_FINISH, CARD_ANIME, CARD_WAIT, SCRIPT. NONE and FINISH are
    /// not assigned in this class.
    /// </summary>
    private enum STATUS
    {
        NONE,
        LOAD_START,
        LOAD_FINISH,
        CARD_ANIME,
        CARD_WAIT,
        SCRIPT,
        FINISH,
    }
    // ステータス.
    private STATUS kStatus ;
    // 初期化終わったらOPを始める.
    private bool bStartOperation;
    /// <summary>
    /// When null, the finish paths deactivate this GameObject instead of notifying an owner.
    /// </summary>
    private CardNewbieSceneInterface mInterface = null;
	public bool IsBadgeUpdate = true;
    // 終了時通知する既読idが欲しい
    private int m_read_story_id = 0;



    /// <summary>
    /// SkipAllButton is null-checked here because this can run before Awake.
    /// </summary>
    public void SetUseSkipAllButton(bool value)
	{
		_useSkipAllButton = value;

		if (SkipAllButton != null)
		{
			SkipAllButton.SetActive(value);
		}
	}

	/// <summary>
	/// インターフェイス登録
	/// </summary>
	/// <param name="_interface"></param>
    public void SetCardNewbieSceneInterface(CardNewbieSceneInterface _interface)
    {
        mInterface = _interface;
    }

	/// <summary>
	/// Fires once for each press of the skip-all button, before the story is hidden and the owner
	/// is notified.
	/// </summary>
	readonly Subject<Unit> _onClickAllSkip = new Subject<Unit>();
	public IObservable<Unit> OnClickAllSkip
	{
		get
		{
			return _onClickAllSkip;
		}
	}

	void Awake()
	{
		SkipAllButton.SetActive(_useSkipAllButton);
	}
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_cardData">カードデータ</param>
	public void Init( CardData _cardData )
	{
        // With no story id nothing is loaded, and the scene closes at once through StorySceneEnd.
        if (_cardData.storyNewbieMstId == 0)
        {
            this.StorySceneEnd();
            return;
        }
        kStatus = STATUS.LOAD_START;
        // Reset so that a start request left over from an earlier Init cannot start this run.
        bStartOperation = false;

		GameObject loadPrefab = null;
        // カードアニメ読み込み
        if (m_CardAnimeView != null)
        {
            // Destroys the previous animation view on re-Init, so only one instance exists under
            // TransParent.
            GameObject.Destroy(m_CardAnimeView.gameObject);
            m_CardAnimeView = null;
        }

        loadPrefab = GameObject.Instantiate(CardNewbieAnimePrefab) as GameObject;
        loadPrefab.transform.parent = TransParent;
        // Resets the local transform so the prefab sits at the parent's origin, whatever its own
        // values are.
        loadPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        loadPrefab.transform.localPosition = Vector3.zero;
		loadPrefab.transform.localRotation = Quaternion.identity;
        // The true argument also includes tweens on inactive children.
        UITweener[] tweenList = loadPrefab.GetComponentsInChildren<UITweener>(true);
        foreach (UITweener tw in tweenList)
        {
            tw.isNoControllStartTween = true;
        }
        m_CardAnimeView = loadPrefab.GetComponent<AnimationCallback>();
        // Makes this scene the receiver of OnAnimationClipFinish, which moves the status to
        // CARD_WAIT.
        m_CardAnimeView.SetAnimationCallbackInterface(this);

		// カードの画像などを動的設定
		Transform trCharaN = m_CardAnimeView.transform.Find("CharaN");
		Transform trCharaB = m_CardAnimeView.transform.Find("CharaB");
		UITexture texCharaN = trCharaN.GetComponent<UITexture>();
        // Shows a placeholder texture until the asset load replaces it. Both CharaN and CharaB
        // load the same fileCutin asset.
        texCharaN.mainTexture = Resources.Load("DORVELIO/Common/Effect/dot_clear") as Texture;
        new TextureAssetCallBack(ref texCharaN, _cardData.fileCutin, this.OnLoadAssetBundleComplete);
		UITexture texCharaB = trCharaB.GetComponent<UITexture>();
        texCharaB.mainTexture = Resources.Load("DORVELIO/Common/Effect/dot_clear") as Texture;
		new TextureAssetCallBack (ref texCharaB, _cardData.fileCutin, this.OnLoadAssetBundleComplete);

		// バックボタンのコールバック設定
		Transform trBgCard = loadPrefab.transform.FindChild("BgCard");
		UIButtonCustom buttonCustom = trBgCard.GetComponent<UIButtonCustom>();
		EventDelegate OnCallBack = new EventDelegate();
		// Bound by method name, so renaming PressEndAnimation breaks the tap without a compile
		// error.
		OnCallBack.Set(this, "PressEndAnimation");
		buttonCustom.onClick.Add(OnCallBack);

        // Hidden until PressSkipAnimetion or the animation flow uses it.
        m_CardAnimeView.gameObject.SetActive(false);

        // The story view is created once and reused, so its end callback is registered only once.
        if (m_StorySceneMain == null)
        {
            loadPrefab = GameObject.Instantiate(StorySceneViewPrefab) as GameObject;
            loadPrefab.transform.parent = TransParent;
            loadPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            loadPrefab.transform.localPosition = Vector3.zero;
			loadPrefab.transform.localRotation = Quaternion.identity;
            m_StorySceneMain = loadPrefab.GetComponent<StorySceneMain>();
            m_StorySceneMain.SetSceneEndCallback(this.StorySceneEnd);
        }

        // シナリオを読み込む
        m_read_story_id = _cardData.storyNewbieMstId;
        if (_cardData.storyNewbieMstId == 0)
        {
            Debug.LogError("error: storyNewbieMstId null");
        }
        else
        {
            RequestManager requestManager = MonoSingleton<RequestManager>.GetInstance();
            requestManager.RequestOrderStartStory(DramaData.STORY_TYPE.NEWBIE, _cardData.storyNewbieMstId);
        }

        // Loads the script preset chosen by story type NEWBIE and the card's story id.
        m_StorySceneMain.LoadScriptPreset( DramaData.GetScriptFileName(DramaData.STORY_TYPE.NEWBIE, _cardData.storyNewbieMstId) );

        m_StorySceneMain.gameObject.SetActive(false);
	    // Moves to LOAD_FINISH without waiting for the texture callbacks. Whichever call comes
	    // first advances the status, and the guard in OnLoadAssetBundleComplete ignores the rest.
	    this.OnLoadAssetBundleComplete(null);

        //スキップボタンをONに.
        SkipButton.SetActive(true);
	}

    /// <summary>
    /// Skipping sends no finish-story request; only StorySceneEnd reports the story as read.
    /// </summary>
    public void OnClickSkipButton()
    {
        SkipButton.SetActive(false);
		SkipAllButton.SetActive( false );

        if (m_StorySceneMain != null)
        {
            m_StorySceneMain.gameObject.SetActive(false);
        }

        if (mInterface != null)
        {
            mInterface.OnStorySceneFinish();
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Raises the click all skip event.
	/// </summary>
	public void OnClickSkipAllButton()
	{
		SkipButton.SetActive (false);
		SkipAllButton.SetActive (false);

		_onClickAllSkip.OnNext (Unit.Default);

		if (m_StorySceneMain != null)
		{
			m_StorySceneMain.gameObject.SetActive(false);
		}

		if (mInterface != null)
		{
			mInterface.OnStorySceneFinish();
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}

	public void OnLoadAssetBundleComplete(UITexture _tex) 
    {
        // Only the first completion while loading counts. Later calls, including those arriving
        // during CARD_ANIME or SCRIPT, change nothing.
        if (kStatus != STATUS.LOAD_START)
        {
            // なぜかコールバック２回来てたから対応
            // テクスチャ２つあるから２回来るのか
            // WWWの出来上がり回数も２回なんだけど・・・.
            return;
        }
        kStatus = STATUS.LOAD_FINISH;
        if (bStartOperation)
        {
            this.OnStartScene();
        }
    }

    /// <summary>
    /// 処理を始める.
    /// </summary>
    public void CallStartScene( )
    {
        // Start handshake. If this runs during LOAD_START, the flag is kept and
        // OnLoadAssetBundleComplete starts the scene later. If loading has already finished, the
        // scene starts here.
        bStartOperation = true;
        if (kStatus == STATUS.LOAD_FINISH)
        {
            this.OnStartScene();
        }
    }

    private void OnStartScene()
    {
        this.kStatus = STATUS.CARD_ANIME;
        this.m_CardAnimeView.PlayAnim( null, true );
        
    }

    /// <summary>
    /// Any clip id ends the animation phase and enables the card tap.
    /// </summary>
    public void OnAnimationClipFinish(int _animId)
    {
        this.kStatus = STATUS.CARD_WAIT;
    }


    private void OnFinishAnimation()
    {
        // アニメ終了後...だけどこのアニメ使わない.
    }

	/// <summary>
	/// カードウィンドウ押した時
	/// </summary>
    public void PressEndAnimation()
    {
        // Taps during loading, during the animation or after the story has begun are ignored, so
        // the story cannot be started twice.
        if (this.kStatus != STATUS.CARD_WAIT)
        {
            return;
        }
		//スキップボタンOFF
		SkipButton.SetActive(false);

        this.PressSkipAnimetion();
        return ;
    }

    /// <summary>
    /// スキップボタンがおされた.
    /// </summary>
    public void PressSkipAnimetion()
    {
        // No status check here. Callers must make sure that Init has created both views.
        kStatus = STATUS.SCRIPT;
        m_CardAnimeView.gameObject.SetActive(false);
        m_StorySceneMain.AwakeStoryScene();
        
        if (mInterface != null) mInterface.OnStorySceneStart();
    }


    /// <summary>
    /// ノベルパートが終了した.
    /// </summary>
    public void StorySceneEnd()
    {
        if (m_StorySceneMain != null)
        {
            m_StorySceneMain.gameObject.SetActive(false);
        }

        // 新人ストーリーを１回みたことにする
        if (m_read_story_id != 0)
        {
            // Reports the story as read, passing IsBadgeUpdate on to the request. An id of 0 sends
            // nothing.
            RequestManager requestManager = MonoSingleton<RequestManager>.GetInstance();
            requestManager.RequestOrderFinishStory(DramaData.STORY_TYPE.NEWBIE, m_read_story_id, _isBadgeUpdate: IsBadgeUpdate);
        }

        if (mInterface != null)
        {
            mInterface.OnStorySceneFinish();
        } else
        {
            this.gameObject.SetActive(false);
        }
    }
}
