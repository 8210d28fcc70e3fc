/*
 * Runs the cast album screen. At boot it queues master tables and registers two voice cue sheets
 * once the common CPK files are bound. At scene request it fetches player data, keeps the cards
 * marked for album display, and shows the character selector. A selection filters those cards into
 * _selectedCharacterCardList, which refreshes the header count; the selector then fades out and
 * the still list is built and faded in. Story playback hides the album and menu until the story's
 * end callback restores them. The guard mask stays up through each fade chain, and return either
 * leaves for the deck menu or fades back to the selector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public class CastAlbumController : SceneCtrlBase
{
    [SerializeField]
    private MenuCommonDisp _menuCommonDisp;
    [SerializeField]
    private GameObject _header;
    [SerializeField]
    private CastAlbumSelector _castAlbumSelector;
    [SerializeField]
    private CastAlbumStillList _castAlbumStillList;
    [SerializeField]
    private StorySceneMain _storySceneMain;
    [SerializeField]
    private GameObject _guradMask;

    /// <summary>
    /// Pictorial cards whose master entry has both active_flg and album_disp_flg set. It is filled
    /// once in OnRequestScene, and each character selection filters it again.
    /// </summary>
    private List<CardData> _cardDataList;

    /// <summary>
    /// Cards for the current selection. Each value assigned in ShowAlbumByCharacterId reaches the
    /// OnAwake subscription that rewrites the header count label. It starts null, which that
    /// subscription filters out.
    /// </summary>
    private readonly ReactiveProperty<List<CardData>> _selectedCharacterCardList =
        new ReactiveProperty<List<CardData>>();

    public CastAlbumController()
    {
    }

    /// <summary>
    /// Seconds for each alpha fade between the selector and the still list.
    /// </summary>
    private static readonly float FADE_DURATION = 0.5f;

    protected override void OnAwake()
    {
        DevTools.Assertion assertion = MonoSingleton<DevTools.Assertion>.GetInstance();
        assertion.enabled = false;
        _menuCommonDisp.gameObject.SetActive(true);
        _menuCommonDisp.SetBgAsset("cast_bg_common_yellow");
        // The common menu calls OnClickReturn by name, and the header ReturnButton below is wired
        // to the same method, so both buttons share one path.
        _menuCommonDisp.SetReturnDelegate(this, "OnClickReturn");
        // Both panels start hidden; OnRequestScene activates the selector only after the requested
        // data has arrived.
        _castAlbumSelector.gameObject.SetActive(false);
        _castAlbumStillList.gameObject.SetActive(false);
        // AddTo ties these subscriptions to this object, so they are disposed with it.
        this._castAlbumSelector.OnSelectedCharacter.Subscribe((Action<int>) (c_id => this.ShowAlbumByCharacterId(c_id))).AddTo(this);
        this._castAlbumStillList.OnClickStoryPlay.Subscribe((Action<string>) (storyName => this.StoryPlay(storyName))).AddTo(this);
        var returnButton = this._header.transform.Find("ReturnButton").gameObject;
        var obtainer = returnButton.AddComponent<ObservableNGUITrigger>();
        obtainer.OnClickAsObservable()
            .Subscribe((Action<UniRx.Unit>) (_ =>
            {
                this.OnClickReturn();
            })).AddTo(this);

        // The null check skips the initial empty value. Example: a list of 8 cards where 5 have
        // totalNum above zero sets the label to 5/8.
        this._selectedCharacterCardList
            .Where((Func<List<CardData>, bool>) (a => a != null))
            .Subscribe((Action<List<CardData>>) (list =>
            {
                // 枠内の進捗度
                Transform compStatus = this._header.transform.Find("CompStatus");
                UILabel txt = compStatus.transform.Find("StatusLabel").GetComponent<UILabel>();
                // 開放されているカードの枚数
                string cardCountNum =
                    (list.Count((Func<CardData, bool>) (cardData => cardData.totalNum > 0)).ToString());
                txt.text = string.Format("{0}/{1}", cardCountNum, list.Count.ToString());
            })).AddTo(this);
        // The mask gets its own click trigger, so a tap on it while it is active only logs a
        // message.
        var maskObtainer = this._guradMask.AddComponent<ObservableNGUITrigger>();
        var res =
            maskObtainer.OnClickAsObservable()
                        .Subscribe(_ => { Debug.Log("tap disabled."); })
                        .AddTo(this);
    }
    
    void OnDestroy()
    {
        // Releases assets that are no longer referenced once this scene object is destroyed.
        AssetbundleLoader.UnloadUnusedAssets();
    }
    
    protected override void OnRequestBoot()
    {
        // Queues each master table the album and story playback read, all with the same false flag
        // and no callback.
        MasterManager instance = MonoSingleton<MasterManager>.GetInstance();
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false, null);
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false, null);
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false, null);
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false, null);
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_COMMON_SYSTEM_MST, false, null);
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false, null);
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false, null);
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false, null);
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_SYSTEM, false, null);
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP, false, null);
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD, false, null);
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_NEWBIE, false, null);
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER, false, null);
        instance.RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false, null);
    }

    protected override void OnFinishedRequestBoot()
    {
        StartCoroutine(DebugConnect());
    }

    /// <summary>
    /// Binds the common-stage CPK list and polls once per frame until every file is bound. It then
    /// registers two voice cue sheets against the binder. Each sheet name is removed before it is
    /// added, so any sheet already held under that name is dropped first.
    /// </summary>
    private System.Collections.IEnumerator DebugConnect()
    {
        AdxFileManager instance = AdxFileManager.GetInstance(true);
        instance.UpdateStageTable();
        instance.BindCpkListMaster(AdxFileManager.STAGE.COMMON);
        // The cue sheets below take the binder, so registration waits here until binding has
        // finished.
        while (!instance.IsBindCpkFileAll())
        {
            yield return new WaitForEndOfFrame();
        }
        CriAtom.RemoveCueSheet("SystemVoice000");
        CriAtom.AddCueSheet("SystemVoice000", "SystemVoice000.acb", "SystemVoice000.awb", AdxFileManager.GetInstance(true).GetBinder());
        CriAtom.RemoveCueSheet("CollaboVoice");
        CriAtom.AddCueSheet("CollaboVoice", "CollaboVoice.acb", "CollaboVoice.awb", AdxFileManager.GetInstance(true).GetBinder());
    }

    /// <summary>
    /// Sends four player-data requests, then checks every frame until RequestManager reports
    /// nothing in flight. FirstOrDefault takes only the first such frame, so the setup body runs
    /// once.
    /// </summary>
    protected override void OnRequestScene()
    {
        var requestManager = MonoSingleton<RequestManager>.GetInstance();
        requestManager.RequestPlayerBasic(false, true, true);
        requestManager.RequestPlayerState(false, true, true, true);

        requestManager.RequestGetDeckList(false, true, true);
        requestManager.RequestCardPictorial(false, true, true);
        Observable.Where(Observable.EveryUpdate(),
            (_) => !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
            .FirstOrDefault().Subscribe((_) =>
            {
                var status = Singleton<MasterStatus>.GetInstance();
                // Keeps only cards whose master entry is active and flagged for album display.
                // Every later per-character list is cut from this one.
                this._cardDataList = Singleton<UserStatus>.GetInstance()
                                                          .cardPictorialList.Where((card) =>
                                                          {
                                                              var m = status.GetCardMst(card.mstId);
                                                              return m.active_flg && m.album_disp_flg;
                                                          })
                                                          .ToList();
                this._castAlbumSelector.gameObject.SetActive(true);
                this._castAlbumStillList.gameObject.SetActive(false);
                this._menuCommonDisp.Init(false, false, true, true);
                this._menuCommonDisp.InitTitle(false, "キャストアルバム", true);
                this.ShowHeader();
                // The counter is hidden instantly because nothing is selected yet;
                // ShowCompleteStatus brings it back after a selection.
                this.HideCompleteStatus(true);
                this.SetGuardMaskActive(false);
                this.StartSceneMain();
            });
    }

    /// <summary>
    /// Swaps the selector for the tapped character's stills as a chain: fade the selector out,
    /// deactivate it, build pages with ChangPageByCardList as a micro coroutine, then fade the list
    /// in. Only after that fade does it drop the guard mask and slide the counter in. The mask
    /// stays up throughout, so no other selection or return can start mid-transition.
    /// </summary>
    private void ShowAlbumByCharacterId(int characterId)
    {
        // Frees assets left from the previous view before new card stills load.
        AssetbundleLoader.UnloadUnusedAssets();
        this.SetGuardMaskActive(true);
        
        // A main-cast id selects only that character's cards, while any other id gathers every
        // non-main-cast card into one shared group. Example: two different non-main-cast ids yield
        // the same list.
        if (CharacterData.IsMaincast(characterId))
            this._selectedCharacterCardList.Value = this._cardDataList
                                                        .Where((Func<CardData, bool>) (data =>
                                                            data.characterId == characterId)).ToList();
        else
            this._selectedCharacterCardList.Value = this._cardDataList
                                                        .Where((Func<CardData, bool>) (data =>
                                                            !CharacterData.IsMaincast(data.characterId ))).ToList();

        // The assignment above has already updated the header label before this fade begins.
        this.FadeOut(this._castAlbumSelector.gameObject, FADE_DURATION).Subscribe((Action<GameObject>) (_ =>
        {
            this._castAlbumSelector.gameObject.SetActive(false);
            Observable.FromMicroCoroutine((Func<UniRx.CancellationToken, System.Collections.IEnumerator>) (o =>
            this._castAlbumStillList.ChangPageByCardList(this._selectedCharacterCardList.Value))).Subscribe(
                    (Action<Unit>) (unit =>
                {
                    this.FadeIn(this._castAlbumStillList.gameObject, FADE_DURATION)
                        .Subscribe((Action<GameObject>) (o =>
                        {
                            this.SetGuardMaskActive(false);
                            this.ShowCompleteStatus();
                        })).AddTo(this);
                    // Runs right after FadeIn starts, so the list is laid out while its alpha
                    // rises from zero.
                    this._castAlbumStillList.Reposition();
                }));
        }));
    }

    /// <summary>
    /// Hides the header, still list, card detail and common menu, then boots the story scene. The
    /// end callback puts those back and deactivates the story scene object.
    /// </summary>
    private void StoryPlay(string scriptFileName)
    {
        this.HideHeader();
        this._castAlbumStillList.gameObject.SetActive(false);
        this._castAlbumStillList.SetCardDetailActive(false);

        this._menuCommonDisp.gameObject.SetActive(false);
        this._storySceneMain.AwakeStoryScene();
        // Registered before LoadScript starts the script.
        this._storySceneMain.SetSceneEndCallback((StorySceneMain.SceneEndCallback) (() =>
        {
            this.ShowHeader();
            this._storySceneMain.gameObject.SetActive(false);
            this._castAlbumStillList.SetCardDetailActive(true);
            this._castAlbumStillList.gameObject.SetActive(true);
            this._menuCommonDisp.gameObject.SetActive(true);
        }));
        this._storySceneMain.LoadScript(scriptFileName);
    }

    /// <summary>
    /// Fades target from 0 to 1 over duration with EaseIn.
    /// </summary>
    private IObservable<GameObject> FadeIn(GameObject target, float duration)
    {
        return this.Fade(target, 0.0f, 1f, duration);
    }

    private IObservable<GameObject> FadeOut(GameObject target, float duration)
    {
        return this.Fade(target, 1f, 0.0f, duration);
    }

    /// <summary>
    /// Builds a one-shot alpha tween and returns a Subject that emits target once and then
    /// completes when the tween finishes. The Subject replays nothing, so each caller here
    /// subscribes straight after the call.
    /// </summary>
    private IObservable<GameObject> Fade(GameObject target, float from, float to, float duration)
    {
        Subject<GameObject> subject = new Subject<GameObject>();
        // Activated first so the tween on it runs. FadeOut leaves the object active at alpha zero,
        // so callers deactivate it in their own handlers.
        target.SetActive(true);
        TweenAlpha tweenAlpha = target.GetComponent<TweenAlpha>();
        // Drops a tween left from an earlier fade before a fresh one is configured.
        if (tweenAlpha != null)
            UnityEngine.Object.Destroy(tweenAlpha);
        tweenAlpha = target.AddComponent<TweenAlpha>();
        tweenAlpha.from = from;
        tweenAlpha.to = to;
        tweenAlpha.duration = duration;
        tweenAlpha.style = UITweener.Style.Once;
        tweenAlpha.steeperCurves = true;
        tweenAlpha.method = UITweener.Method.EaseIn;
        tweenAlpha.SetOnFinished(
            (EventDelegate.Callback) (() =>
            {
                subject.OnNext(target);
                subject.OnCompleted();
            }));
        // Restarts from the from value. Example: FadeOut with FADE_DURATION runs alpha 1 to 0 over
        // 0.5 seconds.
        tweenAlpha.ResetToBeginning();
        return subject;
    }

    /// <summary>
    /// While the selector is showing, return leads to the deck menu. Otherwise it fades the still
    /// list out and the selector in, and holds the guard mask until the selector's fade completes.
    /// </summary>
    private void OnClickReturn()
    {
        // キャスト一覧ならデッキ編成へ戻る、ストーリー一覧ならキャスト一覧へ戻る
        if (this._castAlbumSelector.gameObject.activeSelf)
        {
            // デッキ編成トップに戻る
            this._menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.DECK_MENU);
            return;
        }

        this.SetGuardMaskActive(true);
        // The counter slides out with animation here, unlike the instant hide at scene start.
        this.HideCompleteStatus(false);
        this.FadeOut(this._castAlbumStillList.gameObject, FADE_DURATION)
            .Subscribe(_ =>
            {
                this._castAlbumStillList.gameObject.SetActive(false);
                this.FadeIn(this._castAlbumSelector.gameObject, FADE_DURATION)
                    .Subscribe(o =>
                    {
                        this.SetGuardMaskActive(false);
                    });
            });
    }
    
    /// <summary>
    /// Slides the header in by playing its position tween forward; HideHeader plays the same tween
    /// in reverse.
    /// </summary>
    private void ShowHeader()
    {
        TweenPosition tweenPosition = this._header.GetComponent<TweenPosition>();
        tweenPosition.PlayForward();
    }
    
    private void HideHeader()
    {
        TweenPosition tweenPosition = this._header.GetComponent<TweenPosition>();
        tweenPosition.PlayReverse();
    }

    /// <summary>
    /// Resets the counter to its tween start and replaces the finished callback with an empty one.
    /// Without that, the callback left by HideCompleteStatus would deactivate the counter at the
    /// end of this slide-in.
    /// </summary>
    private void ShowCompleteStatus()
    {
        GameObject go = this._header.transform.Find("CompStatus").gameObject;
        go.gameObject.SetActive(true);
        TweenPosition tweenPosition = go.GetComponent<TweenPosition>();
        tweenPosition.value = tweenPosition.from;
        tweenPosition.SetOnFinished((EventDelegate.Callback) (() => { }));
        tweenPosition.PlayForward();
    }

    /// <summary>
    /// With skipAnimation, the counter snaps to its start position and is hidden at once. Otherwise
    /// it starts from the shown position, plays in reverse and deactivates when the tween finishes.
    /// </summary>
    private void HideCompleteStatus(bool skipAnimation)
    {
        var go = this._header.transform.Find("CompStatus").gameObject;
        var tweenPosition = go.GetComponent<TweenPosition>();
        if (skipAnimation)
        {
            tweenPosition.value = tweenPosition.from;
            go.gameObject.SetActive(false);
            return;
        }

        tweenPosition.value = tweenPosition.to;
        tweenPosition.SetOnFinished((EventDelegate.Callback) (() => { go.gameObject.SetActive(false); }));
        tweenPosition.PlayReverse();
    }

    /// <summary>
    /// Raised at the start of each fade chain and lowered at its end.
    /// </summary>
    private void SetGuardMaskActive(bool value)
    {
        this._guradMask.SetActive(value);
    }
}
