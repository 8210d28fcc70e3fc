/*
 * Drives an episode selection screen made of a row of tabs, a scrolling list of episode cells and
 * a character picture for the selected episode. Callers fill the tabs with SetupTab and the list
 * with SetupEpList or its main and event wrappers. The list is bound to reused cells ten per frame
 * while a mask blocks input. Setting _selectedEpisodeProperty highlights the matching cell and
 * loads its picture. A first click on a cell only selects it, and a second click plays it, opens
 * the unlock dialog, or passes purchase and lock cases to StoryMain.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;


public class StoryEpSelect : MonoBehaviour {

	/// <summary>
	/// Number of finished character-texture loads after which the next load first unloads unused
	/// assets and restarts the count.
	/// </summary>
	private const int MaxLoadedAssetCount = 100;

	[SerializeField]
	private StoryMain                   _storyMain;
	[SerializeField]
	private GameObject                  _storyEpisodeList;
	[SerializeField]
	private GameObject                  _episodeCellPrefab;
	[SerializeField]
	private CommonDialogCtrl            _episodeReleaseConditionDialog;
	[SerializeField]
	private GameObject                  CharaBase;
	[SerializeField]
	private GameObject                  EpSelectBase;

	[SerializeField]
	private GameObject                  m_GuardMask;

    /*スイッチのタブ用参照*/
    [SerializeField]
    TabSwitchActionCmn[]                TabBtnList;
    [SerializeField]
    GameObject _mainDramaSprite;

	/// <summary>
	/// Holds the pending character-texture load, so a new load can call ClearSetTexture on it
	/// first.
	/// </summary>
	private TextureAssetCallBack        _loadingCharaTextureAssetCallback;
    /// <summary>
    /// Holds the list last bound to cells; SetupEpList compares against it by reference to skip
    /// rebuilding.
    /// </summary>
    private List<DramaData.EpisodeData> _episodeDataList;
	private DramaData.STORY_TYPE        _storyType;
    /// <summary>
    /// A value of -1 means no character or chapter has been given yet.
    /// </summary>
    private int                         _selectedCharacterId = -1;
    private int                         _chapterNumber = -1;
	private int                         _loadedAssetCount;

    private TabBtnData[]                _tabBtnDatas;

	/// <summary>
	/// Holds the current selection. UniRx publishes only when the value changes, so selecting the
	/// same episode again does not repeat the highlight and the texture load.
	/// </summary>
	private readonly ReactiveProperty<DramaData.EpisodeData> _selectedEpisodeProperty                = new ReactiveProperty<DramaData.EpisodeData>();
	/// <summary>
	/// Links each episode to its cell for the current list only; it is cleared each time
	/// SetupEpList binds a different list.
	/// </summary>
	private readonly Dictionary<DramaData.EpisodeData, GameObject> _episodeCellMap             = new Dictionary<DramaData.EpisodeData, GameObject>();
	/// <summary>
	/// Stores cells by list position and keeps them across rebuilds; it never shrinks, and cells
	/// past the current list stay hidden.
	/// </summary>
	private readonly List<GameObject>                        _episodeCellCache           = new List<GameObject>();

	private static Color UnlockColorTint                        = Color.white;
	/// <summary>
	/// Tint for a locked episode's picture; unlocked pictures use plain white.
	/// </summary>
	private static Color LockColorTint                          = new Color(0, 0, 0, 0.7843137f);


	void Awake() {
		// The picture stays hidden until a texture has loaded for a selection.
		CharaBase.SetActive(false);
		_loadedAssetCount   = 0;
		_episodeDataList = new List<DramaData.EpisodeData>();

        //_selectedEpisodeがセットされたら選択中のキャラを表示する
		_selectedEpisodeProperty
			.Where(a => a != null)
			.Subscribe(a => {
				// Walks every bound cell so the old highlight turns off and only the cell with the
				// matching id turns on; the picture load runs for that match.
				foreach (var episode in _episodeCellMap.Keys) {
					var selectedIcon    = _episodeCellMap[episode].transform.Find("Selected").gameObject;
					bool isSelected     = a.id == episode.id;
					selectedIcon.SetActive(isSelected);
				    if (isSelected) {
				        LoadCharacterTexture(episode);
				    }
				}
			}
			).AddTo(this);
	}

    /// <summary>
    /// Pairs tab button i with tabs[i] and hides any button without data. A shown tab gets its name
    /// and a New icon if any of its episodes is new. Only the first enabled tab is switched on, so
    /// for disabled, enabled, enabled the second tab starts selected. Every present entry needs a
    /// non-null episode list, because Any is called on it.
    /// </summary>
    public void SetupTab(TabBtnData[] tabs) {
        _tabBtnDatas = tabs;
        int max = TabBtnList.Length;
        bool foundEnableTab = false;
        for (int i = 0; i < max; ++i) {
            var tab = TabBtnList[i];
            if (tabs == null || i >= tabs.Length || tabs[i] == null) {
                //表示する物がないので、無効化
                tab.gameObject.SetActive(false);
                continue;
            }

            tab.gameObject.SetActive(true);
            tab.SetLabelText(tabs[i].name);
            var tabNewIcon = tab.transform.Find("TabNewIcon").gameObject;
            bool isTabIconVisible = tabs[i].episode.Any(a => a.IsNew);
            tabNewIcon.SetActive(isTabIconVisible);
            if (tabs[i].enable) {
                tab.DisableOff();
                if (!foundEnableTab) {
                    foundEnableTab = true;
                    tab.SwitchOn();
                }
            }
            else {
                tab.DisableOn();
            }
        }
    }
    /// タブのNewマークを更新する
    private void UpdateTabsNewIcon() {
        // The tab data exists only after SetupTab has run.
        if (_tabBtnDatas == null) {
            return;
        }

        for (int i = 0; i < TabBtnList.Length; ++i) {
            TabSwitchActionCmn tab = TabBtnList[i];
            var tabNewIcon = tab.transform.Find("TabNewIcon").gameObject;

            // Buttons beyond the data keep their icon unchanged, because SetupTab already hid
            // them.
            if (i >= _tabBtnDatas.Length) {
                continue;
            }

            TabBtnData tabData = _tabBtnDatas[i];
            if(tabData == null) {
                //表示する物がないので、無効化
                tabNewIcon.SetActive(false);
                continue;
            }
            bool isTabIconVisible = tabData.episode.Any(a => a.IsNew);
            tabNewIcon.SetActive(isTabIconVisible);
        }
    }
	
	/// <summary>
	/// Takes a tab index and rebuilds the list from that tab's episodes with no preselection, so
	/// the first episode is selected; the current character id is kept.
	/// </summary>
	public void TabBtnMessageID(int id) {
		var tabData = _tabBtnDatas[id];
		if (tabData.episode != null) {
            SetupEpList(tabData.episode, tabData.type, null, _selectedCharacterId);
        }
	}

    /// メインドラマのSetup
    /// <param name="selectedEpisodeData">初期選択になるエピソード</param>
    public void SetupMainDaramaEpisodeList(DramaData.ChapterData chapterData, DramaData.EpisodeData selectedEpisodeData) {
        // SetupEpList hides the chapter banner, so the banner is shown again here with the chapter
        // number.
        SetupEpList(chapterData.Episode, DramaData.STORY_TYPE.MAIN, selectedEpisodeData);
        _chapterNumber = chapterData.number;
        _mainDramaSprite.SetActive(true);
        var label = _mainDramaSprite.transform.Find("MainDramaLabel").GetComponent<UILabel>();
        label.text = string.Format("メインドラマ　{0}部", _chapterNumber);
    }
    
    public void SetupEventDaramaEpisodeList(DramaData.ChapterData chapterData) {
        SetupEpList(chapterData.Episode, DramaData.STORY_TYPE.EVENT);
        _chapterNumber = chapterData.number;
        _mainDramaSprite.SetActive(true);
        var label = _mainDramaSprite.transform.Find("MainDramaLabel").GetComponent<UILabel>();
        label.text = chapterData.text;
    }

	/// <summary>
	/// ストーリーエピソード一覧にリストアップすべき情報をすべて設定する
	/// </summary>
	/// <param name="list">エピソードリスト</param>
	/// <param name="storyType">ストーリー種別</param>
    /// <param name="selectEpisodeData">リスト設定時に初期選択になるエピソード。nullの場合はリストの先頭</param>
	/// <param name="selectedCharacterId">選択中のキャラクターID</param>
    public void SetupEpList(List<DramaData.EpisodeData> list, DramaData.STORY_TYPE storyType, DramaData.EpisodeData selectEpisodeData = null, int selectedCharacterId = -1) {
        // The mask blocks input while cells bind. It is lowered at once on the same-list path, or
        // otherwise when the Bind coroutine completes.
        m_GuardMask.SetActive(true);

		_selectedCharacterId    = selectedCharacterId;
		_storyType              = storyType;

        _mainDramaSprite.SetActive(false);

        //リストが同じならリストアップ処理を省略
		if (_episodeDataList == list) {
            // Reached only when the very same list object is passed; a new list with equal
            // contents is rebound. Both paths read element 0 when no episode is given, so the list
            // must not be empty.
            m_GuardMask.SetActive(false);
            var scrollView = _storyEpisodeList.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
            scrollView.ResetPosition();
		    this._selectedEpisodeProperty.Value = selectEpisodeData ?? _episodeDataList[0];
		    return;
		}

		_episodeDataList = list;
		// The old links are dropped, and the cells are hidden and lose the click trigger that
		// carried their old episode, so the rebind starts from an empty map.
		_episodeCellMap.Clear();

		ResetEpisodeCell();

        Observable.FromMicroCoroutine(() => Bind(selectEpisodeData)).Subscribe(_ => {
            m_GuardMask.SetActive(false);
        });
    }


    /// <summary>
    /// Binds ten episodes per frame with the scroll view hidden: 25 episodes take three frames of
    /// 10, 10 and 5. The selection is set only after every cell exists, so the highlight
    /// subscription reaches all of them.
    /// </summary>
    private System.Collections.IEnumerator Bind(DramaData.EpisodeData selectEpisodeData = null) {
        var scrollView = _storyEpisodeList.transform.Find("ScrollView");
        scrollView.gameObject.SetActive(false);
        int index = 0;

        foreach (var chunk in Utility.Chunks(_episodeDataList, 10)) {
            foreach (var episodeData in chunk) {
                BindEpisodeDataToCell(index, episodeData, scrollView, _storyType);
                ++index;
            }
            yield return null;
        }
        
        scrollView.gameObject.SetActive(true);
        this._selectedEpisodeProperty.Value = selectEpisodeData ?? _episodeDataList[0];
        scrollView.GetComponent<UIGrid>().Reposition();

        //横位置のセンタリング
        yield return null;
        // The horizontal offset is applied one frame after Reposition; lists of more than four
        // episodes get the shifted position.
        var pos = scrollView.transform.localPosition;
        pos.x = 0f;
        if (_episodeDataList.Count > 4) {
            pos.x = -17.5f;
        }
        scrollView.transform.localPosition = pos;

        if (selectEpisodeData == null) {
            scrollView.GetComponent<UIScrollView>().ResetPosition();
        } else {
            // The scrollbar is set one frame later still, to the selected episode's share of the
            // list: index 6 of 12 episodes gives 0.5.
            Observable.NextFrame().Subscribe(__ => {
                var panel = scrollView.GetComponent<UIScrollView>();
                var value = ((float)(_episodeDataList.IndexOf(selectEpisodeData)) / (float)(_episodeCellMap.Count));
                panel.verticalScrollBar.value = value;
            });
        }
    }

	// Cellを再利用できる状態にする.
	// 外部からのPool管理に触れないために、非表示にする方向で
	private void ResetEpisodeCell() {
        // Each cell keeps its parent and its label texts until it is bound again.
        foreach (var episode in _episodeCellCache) {
			episode.SetActive(false);
			var trigger = episode.GetComponent<ObservableNGUITrigger>();
			Destroy(trigger);
		}
	}

	// 表示に必要なCellを作って返す.
	private GameObject GenerateEpisodeCell(int index) {
		// Bind requests indices 0, 1, 2 in order, so a missing index equals the cache size and the
		// new cell lands at that position.
		if (_episodeCellCache.Count > index) {
			return _episodeCellCache[index];
		}

		var cell = (GameObject)Instantiate(_episodeCellPrefab);
		_episodeCellCache.Add(cell);
		return cell;
	}

	private void BindEpisodeDataToCell(int index, DramaData.EpisodeData episode, Transform parentTransform, DramaData.STORY_TYPE storyType) {
		var episodeCell = GenerateEpisodeCell(index);
		episodeCell.SetActive(true);

		var cellTransform = episodeCell.transform;
		// Each cell is zeroed under the scroll view, and UIGrid.Reposition in Bind lays the cells
		// out afterwards.
		cellTransform.SetParent(parentTransform);
		cellTransform.localPosition = Vector3.zero;
		cellTransform.localScale    = Vector3.one;

		//BG
		cellTransform.FindChild("Selected").gameObject.SetActive(false);

		//タイトル, サブタイトル
		cellTransform.FindChild("Title").GetComponent<UILabel>().text    = episode.title;
		cellTransform.FindChild("SubTitle").GetComponent<UILabel>().text = episode.subtitle;

		//ベース部分
		var isNewMarkVisible = (!episode.IsLocked && episode.IsNew);
		cellTransform.FindChild("NewIcon").gameObject.SetActive(isNewMarkVisible);
		cellTransform.FindChild("IsLock").gameObject.SetActive(episode.IsLocked);
		cellTransform.FindChild("Filter").gameObject.SetActive(episode.IsLocked);

		//diviver
		var is_long             = storyType != DramaData.STORY_TYPE.EVENT;
		cellTransform.FindChild("SeparatorShort").gameObject.SetActive(!is_long);
		cellTransform.FindChild("SeparatorLong").gameObject.SetActive(is_long);

		//Stone
		var stoneTransform      = cellTransform.FindChild("Stone");
		stoneTransform.gameObject.SetActive(episode.IsPurchase);
		stoneTransform.FindChild("NeedAmount").GetComponent<UILabel>().text = episode.StoneNumText;

		// Captures episode and storyType at bind time. A click on an unselected cell only selects
		// it. A click on the selected cell acts on it and then refreshes the tab New icons.
		var trigger = episodeCell.AddComponent<ObservableNGUITrigger>();
		trigger.OnClickAsObservable()
			.Subscribe(_ => {
				if (_selectedEpisodeProperty.Value == episode) {
					if (storyType == DramaData.STORY_TYPE.EVENT) {
						OnClickEventEpisodeCell(episode);
					}
					else {
						OnClickEpisodeCell(episode);
					}
				    UpdateTabsNewIcon();
				}
				else {
					_selectedEpisodeProperty.Value = episode;
				}
			})
			.AddTo(episodeCell);

		// Dictionary.Add throws if the same episode object appears twice in one list.
		_episodeCellMap.Add(episode, episodeCell);
	}

	

	/// <summary>
	/// Increments readCount on the selected episode object itself, then refreshes the New and lock
	/// icons on its cell, which is found by id.
	/// </summary>
	private void UpdateEpisodeCell(bool incrementReadCount) {
		var episode = _selectedEpisodeProperty.Value;
		if (incrementReadCount) {
			episode.readCount++;
		}
		var cell      = FindEpisodeCellById(episode.id);
		if (cell == null) {
			Debug.LogError(string.Format("Cell Not Found. id = {0}", episode.id));
			return;
		}
		var isNewMarkVisible = episode.IsNew;
		cell.transform.FindChild("NewIcon").gameObject.SetActive(isNewMarkVisible);
		cell.transform.FindChild("IsLock").gameObject.SetActive(episode.IsLocked);
	}
    /// <summary>
    /// Event counterpart of UpdateEpisodeCell that callers outside this class can use; here the
    /// Stone badge follows IsLocked.
    /// </summary>
    public void UpdateEventEpisodeCell(bool incrimentReadCount = false)
    {
        var episode = _selectedEpisodeProperty.Value;
        if (incrimentReadCount)
        {
            episode.readCount++;
        }
        var cell = FindEpisodeCellById(episode.id);
        if (cell == null)
        {
            Debug.LogError(string.Format("Cell Not Found. id = {0}", episode.id));
            return;
        }
        var isNewMarkVisible = episode.IsNew;
        cell.transform.FindChild("NewIcon").gameObject.SetActive(isNewMarkVisible);
        cell.transform.FindChild("Stone").gameObject.SetActive(episode.IsLocked);
    }

	/// <summary>
	/// Scans the map in order, and the first cell whose episode id matches is returned.
	/// </summary>
	private GameObject FindEpisodeCellById(int id) {
		foreach (var element in _episodeCellMap) {
			if (element.Key.id == id) {
				return element.Value;
			}
		}
		return null;
	}

    /// <summary>
    /// A locked episode opens the unlock-condition dialog instead of playing.
    /// </summary>
    private void OnClickEpisodeCell(DramaData.EpisodeData episodeData) {
		if (episodeData.IsLocked) {
			ShowReleaseCondition(episodeData);
			return;
		}

        if (_selectedEpisodeProperty.Value == episodeData){
            UpdateEpisodeCell(true);
            _storyMain.PlayStoryScene(episodeData.id, _storyType);
        }
    }

	private void OnClickEventEpisodeCell(DramaData.EpisodeData episodeData) {
		// Purchase is checked before lock, so an episode that is both goes to the purchase button.
		if (episodeData.IsPurchase) {
            _storyMain.PressPurchaseBtn();
            return;
		}
		else if (episodeData.IsLocked) {
            _storyMain.PressLockedBtn();
            return;
		}

		if (_selectedEpisodeProperty.Value == episodeData){
			UpdateEventEpisodeCell(true);
			_storyMain.PlayStoryScene(episodeData.id, _storyType);
		}
	}

	private void ShowReleaseCondition(DramaData.EpisodeData episodeData) {
		// Hides every condition label and the picture first, then the current story type shows one
		// of them; types without a case show nothing.
		var dialogTransform			= _episodeReleaseConditionDialog.transform.SafeFind("DialogPanel/InfoDialogBase");
		var castLabel				= dialogTransform.Find("CastDramaLabel").gameObject;
		var rCardCastLabel			= dialogTransform.Find("RCardCastDramaLabel").gameObject;
		var mainLabel				= dialogTransform.Find("MainDramaLabel").gameObject;
		var loveLabel				= dialogTransform.Find("LoveDramaLabel").gameObject;
		var newLabel				= dialogTransform.Find("NewbieDramaLabel").gameObject;
		var collectionLabel			= dialogTransform.Find("DctCollectionLabel").gameObject;
		var characterTexture		= dialogTransform.Find("CharacterTexture").gameObject;

		castLabel.SetActive(false);
		rCardCastLabel.SetActive(false);
		mainLabel.SetActive(false);
		loveLabel.SetActive(false);
		newLabel.SetActive(false);
	    collectionLabel.SetActive(false);
		characterTexture.SetActive(false);

        switch (_storyType)
        {
            case DramaData.STORY_TYPE.MAIN:
                {
                    const string template = @"演目をプレイしてランクを上げよう！";

                    // When unlock_text is set, it replaces the fixed prompt.
                    var text = episodeData.unlock_text ?? template;

                    mainLabel.GetComponent<UILabel>().text = text;
                    mainLabel.SetActive(true);
                    break;
                }

            case DramaData.STORY_TYPE.MEMBER:
                {
                    var storyMember = Singleton<MasterStatus>.GetInstance().GetStoryMember(episodeData.id);
                    // A nonzero card group shows only the fixed group label. Otherwise the dialog
                    // names the source card and loads its S image.
                    if(storyMember.card_group_mst_id != 0)
                    {
                        rCardCastLabel.SetActive(true);
                    }
                    else
                    {
                        var sourceCard = Singleton<MasterStatus>.GetInstance().GetCardMst(episodeData.cardId);

                        const CardData.CARD_IMAGE_TYPE cardType = CardData.CARD_IMAGE_TYPE.S;
                        var texturePath = CardData.GetCardImageFileName(cardType, sourceCard.card_mst_id);

                        castLabel.SetActive(true);
                        castLabel.GetComponent<UILabel>().text = string.Format ("{0}を覚醒", sourceCard.name); 

                        var texture = characterTexture.GetComponent<UITexture>();
                        // The picture appears only once loaded, with the mask texture copied from
                        // it.
                        new TextureAssetCallBack(ref texture, texturePath, tex => {
                            var maskTex = characterTexture.transform.Find("CharacterTextureMask").GetComponent<UITexture>();
                            maskTex.mainTexture = texture.mainTexture;
                            characterTexture.SetActive(true);
                        });
                    }
                }
                break;
            
            case DramaData.STORY_TYPE.LOVELY:
                {
                    var characterProfile = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)_selectedCharacterId);
                    var lovely = Singleton<MasterStatus>.GetInstance().GetCharacterLovelyByStoryMstId(_selectedCharacterId, episodeData.id);
                    // Shows the stored level plus one, so level 2 reads as Lv.3.
                    var text = string.Format("{0}　ラブLv.{1}", characterProfile.name, lovely.level + 1);
                    
                    loveLabel.SetActive(true);
                    loveLabel.GetComponent<UILabel>().text = text;
                    break;
                }
            
            case DramaData.STORY_TYPE.NEWBIE:
                {
                    var masterCard = Singleton<MasterStatus>.GetInstance().GetCardMst(episodeData.cardId);
                    const CardData.CARD_IMAGE_TYPE cardType = CardData.CARD_IMAGE_TYPE.S;
                    var texturePath = CardData.GetCardImageFileName(cardType, masterCard.card_mst_id);
                    
                    newLabel.SetActive(true);
                    newLabel.GetComponent<UILabel>().text = string.Format("{0}を入手", masterCard.name);
                    var texture = characterTexture.GetComponent<UITexture>();
                    new TextureAssetCallBack(ref texture, texturePath, tex => {
                        var maskTex = characterTexture.transform.Find("CharacterTextureMask").GetComponent<UITexture>();
                        maskTex.mainTexture = texture.mainTexture;
                        characterTexture.SetActive(true);
                    });
                    break;
                }

            case DramaData.STORY_TYPE.COLLECTION:
                {
                    collectionLabel.SetActive(true);
                    break;
                }
        }

		_episodeReleaseConditionDialog.OnClose
			.Where(a => a == "DecideBtn")
			.Subscribe();

		_episodeReleaseConditionDialog.Open();
	}

	private void CheckClearAssetBundle()
	{
		// Runs before each load: once 100 loads have finished, the next call unloads unused assets
		// and sets the count back to zero.
		if (_loadedAssetCount < MaxLoadedAssetCount) { return; }
		AssetbundleLoader.UnloadUnusedAssets ();
		_loadedAssetCount = 0;
	}

	private void LoadCharacterTexture(DramaData.EpisodeData episodeData) {
		// cardCutin is the default picture. NEWBIE keeps it, and MEMBER keeps it only when the
		// episode has a card, while MAIN, COLLECTION, EVENT and LOVELY replace it.
		var textureName = episodeData.cardCutin;
		//カードのストーリーは、カードのアンロック情報を使用する
		bool isUnlock   = true;
		switch (_storyType) {
			case DramaData.STORY_TYPE.MAIN:
				textureName = "all_0";
				break;

			case DramaData.STORY_TYPE.COLLECTION:
				textureName = "all_1";
				break;

			case DramaData.STORY_TYPE.EVENT:
				// Event pictures are chosen per chapter, so _chapterNumber must already hold the
				// chapter.
				textureName = string.Format("drama_image_chara_{0}", _chapterNumber);
				break;

			case DramaData.STORY_TYPE.LOVELY:
				// Uses the two-digit format {0:D2}: id 12 gives "select_chara_11".
				textureName = string.Format("select_chara_{0:D2}", _selectedCharacterId - 1);
				break;

			case DramaData.STORY_TYPE.MEMBER:
				if (episodeData.cardId == 0) {
				    textureName = string.Format("select_chara_{0:D2}", _selectedCharacterId - 1);
				}
				break;
		}

		// Only MEMBER and NEWBIE can show the locked tint; every other type is drawn as unlocked.
		if (_storyType == DramaData.STORY_TYPE.MEMBER || _storyType == DramaData.STORY_TYPE.NEWBIE) {
			isUnlock = episodeData.IsUnlock;
		}

	    LoadCharacterTexture(textureName, isUnlock);
	}

	private void LoadCharacterTexture(string textureName, bool isUnlock) {
		CheckClearAssetBundle();

		// The picture is hidden until the new one is ready, so the old picture is not shown under
		// a new selection.
		CharaBase.SetActive(false);
		if (string.IsNullOrEmpty (textureName)) {
			Debug.LogError ("textureName is null or empty.");
			return;
		}
		if (_loadingCharaTextureAssetCallback != null) {
			_loadingCharaTextureAssetCallback.ClearSetTexture();
		}
		var texture     = CharaBase.transform.FindChild("CharaTex").GetSafeComponent<UITexture>();
		// When the wanted texture is already on the UITexture, only the tint changes and no load
		// or tween runs.
		if (texture.mainTexture && texture.mainTexture.name == textureName) {
			texture.color = isUnlock ? UnlockColorTint : LockColorTint;
			CharaBase.SetActive(true);
			return;
		}

		_loadingCharaTextureAssetCallback = new TextureAssetCallBack(
			ref texture,
			textureName,
			tex =>
			{
				// When the texture arrives, it is tinted and shown, the appear tween replays from
				// its start, and the load is counted for CheckClearAssetBundle.
				tex.color           = isUnlock ? UnlockColorTint : LockColorTint;
				CharaBase.SetActive(true);

				var tweener         = CharaBase.GetSafeComponent<UITweener>();
			    tweener.ResetToBeginning();
				tweener.PlayForward();
				_loadedAssetCount++;
			});
	}

    public DramaData.EpisodeData GetSelectedEpisode()
    {
        return _selectedEpisodeProperty.Value;
    }

    public DramaData.STORY_TYPE GetSelectedEpStoryType() {
        var episodeData = _selectedEpisodeProperty.Value;
        // An episode-level override above zero replaces the list's story type.
        if(episodeData.override_story_type > 0) {
            return (DramaData.STORY_TYPE)episodeData.override_story_type;
        }
        return _storyType;
    }

    /// <summary>
    /// Holds the data for one tab button, matched to TabBtnList by array index.
    /// </summary>
    public class TabBtnData {
        public string name;
        public bool enable;
        public DramaData.STORY_TYPE type;
        public List<DramaData.EpisodeData> episode;
    }
}
