/*
 * Drives one card tile in card lists and deck screens. Init hides most overlays, stores the card
 * and calls SettingIcon. SettingIcon loads the tile's textures through the four
 * TextureAssetCallBackCustom loaders, choosing them by kThumbnailType, then sets the attribute,
 * parameter, skill, number, event and limit-break overlays. Deck-position tiles run a press, drag
 * and release state machine: OnPress sets flags and Update turns them into callbacks on the move
 * interface. Dropping one deck-position tile on another swaps their cards after a 0.3 second
 * tween, while other tiles report taps and long presses to the default interface.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class CardThumbnail : MonoBehaviour
{
	private const int CARD_BASE_PTN_MAX = 2;
	private const int CARD_BASE_TYPE_MAX = 4;
	/// <summary>
	/// Offsets into AssetNameCardBaseTexture: the L variants start at 0 and the M variants start
	/// one type block later, at 4, matching the two halves of that table.
	/// </summary>
	private const int CARD_BASE_OW_L = 0;
	private const int CARD_BASE_OW_M = CARD_BASE_OW_L+CARD_BASE_TYPE_MAX;

	private const int CARD_FRAME_PTN_MAX = 2;
	private const int CARD_FRAME_TYPE_MAX = 9;
	private const int CARD_FRAME_OW_L = 0;
	/// <summary>
	/// Offsets into AssetNameCardFrameTexture: nine L frames come first, so the M frames start at
	/// index 9.
	/// </summary>
	private const int CARD_FRAME_OW_M = CARD_FRAME_OW_L+CARD_FRAME_TYPE_MAX;

	public UISprite AttributeFrame;
	public GameObject AttributeEffect;
	public GameObject SeriesEffect;
	public GameObject EventEffect;
	public GameObject ComboRewardBoostEffect;
	public UILabel SeriesEffectLabel;
	public GameObject NewIconFrame;
	public GameObject SkillFrame;
	public GameObject KizunaFrame;
	public UISprite NumberFrame;
	public GameObject ValueFrame;
	
	public UISprite ImgCursor;
	public UISprite ImgBase;
	public UISprite ImgJoin;
	public TweenAlpha TweenJoin;
	public UISprite ImgEvolution;
	public TweenAlpha TweenEvolution;
	public UISprite ImgLock;
	public UISprite ImgTap;
	public UISprite ImgSkill;
    public GameObject LimitBreakBase;
	public UISprite ImgLimitBreak;
    public UISprite iconCanRevol;

	public UITexture texCardBg;
	public UITexture texCardImage;
	public UITexture texCardFrame;
	public UITexture texCardThumnail;

	public UILabel LevelNumLabel;
	public UILabel ValueFrameLabel;

	public GameObject LoadingIcon;

	public Material RevolMaterial;
	public Shader DefaultShader;
	public UILabel mSerialNumLabel;

	/// <summary>
	/// Each loader serves the matching UITexture field below, which is passed by ref to its
	/// RequestLoad in SettingCardTexture.
	/// </summary>
	public TextureAssetCallBackCustom texCardBgTACBC = new TextureAssetCallBackCustom();
	public TextureAssetCallBackCustom texCardImageTACBC = new TextureAssetCallBackCustom();
	public TextureAssetCallBackCustom texCardFrameTACBC = new TextureAssetCallBackCustom();
	public TextureAssetCallBackCustom texCardThumnailTACBC = new TextureAssetCallBackCustom();

	public enum TYPE
	{
		NONE = 0,
		CARD_S,
		CARD_M,
		CARD_L,
        DECK_SELECT,
		DECK_POSITION,
        MAX
	}

	/// <summary>
	/// Chooses which texture layout SettingCardTexture builds and which input path is active; it
	/// stays DECK_SELECT until SetThumbnailType changes it.
	/// </summary>
	public CardThumbnail.TYPE kThumbnailType = CardThumbnail.TYPE.DECK_SELECT;

	/// <summary>
	/// Indexed by the card attribute minus 1, clamped at 0 in SettingIcon, so attribute 1 maps to
	/// entry 0.
	/// </summary>
	private string[] SpriteNameMusicalAttribute = new string[]
	{
		"musical_attribute_music_s",
		"musical_attribute_dance_s",
		"musical_attribute_story_s",
		"musical_attribute_story_s",
	};

	/// <summary>
	/// Indexed by attribute minus 1 plus an offset. For example, attribute 2 on a non-main tile
	/// gives 4 + 1 = 5, "musical_panel_m_base_dance".
	/// </summary>
	private string[] AssetNameCardBaseTexture = new string[]
	{
		"musical_panel_l_base_music",
		"musical_panel_l_base_dance",
		"musical_panel_l_base_story",
		"musical_panel_l_base_story",
		"musical_panel_m_base_music",
		"musical_panel_m_base_dance",
		"musical_panel_m_base_story",
		"musical_panel_m_base_story"
	};

	/// <summary>
	/// Indexed by (rarity - 1) * 2 + awake plus an offset. For example, rarity 3 with awake 1 on
	/// the main tile gives 4 + 1 = 5, "musical_panel_l_frame_srare2".
	/// </summary>
	private string[] AssetNameCardFrameTexture = new string[]
	{
		"musical_panel_l_frame_normal",
		"musical_panel_l_frame_normal2",
		"musical_panel_l_frame_rare",
		"musical_panel_l_frame_rare2",
		"musical_panel_l_frame_srare",
		"musical_panel_l_frame_srare2",
		"musical_panel_l_frame_urare",
		"musical_panel_l_frame_urare2",
		"musical_panel_l_frame_urare3",
		"musical_panel_m_frame_normal",
		"musical_panel_m_frame_normal2",
		"musical_panel_m_frame_rare",
		"musical_panel_m_frame_rare2",
		"musical_panel_m_frame_srare",
		"musical_panel_m_frame_srare2",
		"musical_panel_m_frame_urare",
		"musical_panel_m_frame_urare2",
		"musical_panel_m_frame_urare3"
	};

	private UISprite mSprite;
	public UISprite sprite
	{
		get
		{
			return mSprite;
		}
		set
		{
			mSprite = value;
		}
	}

	private CardListCtrl mCardTableBase;
	public void SetCardTableBase(CardListCtrl _base)
	{
		mCardTableBase = _base;
	}

	/// <summary>
	/// Slot number set by SetDecideIndex and passed to every move callback; 0 means the tile shows
	/// no number.
	/// </summary>
	private int kIndex;
	private CardData mCardData;
	private CardThumbnailInterface mDefaultInterface;
	private CardThumbnailMoveInterface mMoveInterface;

    public int ThumbnailIndex
    {
        get
        {
            return kIndex;
            
        }
    }
    public CardData ThumbnailCardData
    {
        get
        {
            return mCardData;
        }
    }
    /// <summary>
    /// The move interface is optional; without it the edge, drag, release, press and swap-finish
    /// callbacks of deck-position tiles are skipped.
    /// </summary>
    public void SetInterface(CardThumbnailInterface _default, CardThumbnailMoveInterface _move = null)
	{
		mDefaultInterface = _default;
		mMoveInterface = _move;
	}

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone keeps this tile's current mCardData
    /// reference even after Init later replaces the field on the live tile.
    /// </summary>
    public CardThumbnail Clone()
    {
        return (CardThumbnail)MemberwiseClone();
    }

	/// <summary>
	/// Applies the new name first so GetAtlasSprite can look it up. If the atlas has no such
	/// sprite, the old name is restored and a warning is logged; otherwise the sprite is resized to
	/// the atlas entry's pixel size.
	/// </summary>
	private void ChangeSprite( UISprite tgt_, string spriteName_ )
	{
		if( tgt_ == null )
			return;

		string org_ = tgt_.spriteName;
		tgt_.spriteName = spriteName_ ;
		UISpriteData sp_conf = tgt_.GetAtlasSprite();
		if( sp_conf == null )
		{
			tgt_.spriteName = org_ ;
			Debug.LogWarning("unknown sprite name : " + spriteName_);
			return ;
		}

		tgt_.width = sp_conf.width;
		tgt_.height = sp_conf.height;
	}

	void Awake()
	{
	}

	void Start()
	{

	}

	/// <summary>
	/// Per-frame gesture state read and written only by Update; bEdge marks the frame of a press
	/// and bDrag stays set from the frame after it until release.
	/// </summary>
	private bool bEdge;
	private bool bDrag;
	private bool bRelease;
	private Vector3 mHoldPos;

	//	OnPress
	private bool PressFlag = false;
	private bool ReleaseFlag = false;
	/// <summary>
	/// True while a swap tween runs; Exchange refuses new swaps on either tile until Init clears
	/// it.
	/// </summary>
	private bool bMoving;

	/// <summary>
	/// Only deck-position tiles react; other types get their input through the button component
	/// instead.
	/// </summary>
	public void OnPress(bool isDown)
	{
        if (kThumbnailType == TYPE.DECK_POSITION)
        {
            if (isDown == true)
            {
                PressFlag = true;
                ReleaseFlag = false;
            }
            else
            {
                PressFlag = false;
                ReleaseFlag = true;
            }
        }
	}

    //	OnDrop
    public void OnDrop(GameObject drag)
    {
        // Dropping another tile onto this one swaps this tile (the target) with the dragged one.
        if (kThumbnailType == TYPE.DECK_POSITION)
        {
            Exchange(this.gameObject, drag);
        }
    }

	void Update()
	{
		// Trace of one gesture: on the press frame the edge callback fires; on the next frame
		// bEdge becomes bDrag and drag callbacks fire every frame; on the release frame bDrag is
		// cleared before the drag check, so that frame sends only the release callback.
		if (kThumbnailType == TYPE.DECK_POSITION)
		{
			// An edge seen last frame becomes dragging this frame, so dragging always starts one
			// frame after the press callback.
			if (bEdge)
			{
				bDrag = true;
			}
			bEdge = false;
			bRelease = false;
			
			if (PressFlag && !bEdge){
				bEdge = true;
				PressFlag = false;
				ReleaseFlag = false;
				if (mMoveInterface != null)
				{
					// The press sound plays only when a move interface is attached, together with
					// its callback.
					AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
					mMoveInterface.onEdgeCardThumbnailMove(kIndex, mCardData, GetMousePosition());
				}
			}
			if (ReleaseFlag && !bRelease){
				bRelease = true;
				bDrag = false;
				PressFlag = false;
				ReleaseFlag = false;
				if (mMoveInterface != null)
				{

					mMoveInterface.onReleaseCardThumbnailMove(kIndex, mCardData, GetMousePosition());
				}
			}
			if (bDrag){
				if (mMoveInterface != null)
				{
					mMoveInterface.onDragCardThumbnailMove(kIndex, mCardData, GetMousePosition());
				}
			}
		}
	}

	/// <summary>
	/// Swaps the card contents of two deck-position tiles. After several null, type and same-card
	/// checks, both tiles are marked moving, tweened toward each other's position for 0.3 seconds,
	/// then each is re-initialised with the other's card and snapped back to its own start
	/// position. The tiles keep their places and indices and only the cards trade.
	/// </summary>
	public void Exchange(GameObject _before_obj, GameObject _after_obj)
	{
		if (_before_obj == null || _after_obj == null)
		{
			Dorbetor.Log.e("CardThumbnail Moving Select Error!!");
			return;
		}
		// Positions are copied before the tweens move the transforms, so each tile can be returned
		// to its own spot in its finish callback.
		Vector3 hold_before_pos = new Vector3(_before_obj.transform.localPosition.x,
		                                      _before_obj.transform.localPosition.y,
		                                      _before_obj.transform.localPosition.z);
		Vector3 hold_after_pos = new Vector3(_after_obj.transform.localPosition.x,
		                                     _after_obj.transform.localPosition.y,
		                                     _after_obj.transform.localPosition.z);
        CardThumbnail hold_before_tmp = _before_obj.GetComponent<CardThumbnail>();
        CardThumbnail hold_after_tmp = _after_obj.GetComponent<CardThumbnail>();

		if (hold_before_tmp == null || hold_after_tmp == null)
		{
			Dorbetor.Log.w("CardThumbnail Moving Select Error!!");
			return;
		}

		if (hold_before_tmp.kThumbnailType != CardThumbnail.TYPE.DECK_POSITION ||
		    hold_after_tmp.kThumbnailType != CardThumbnail.TYPE.DECK_POSITION)
		{
			Dorbetor.Log.w("CardThumbnail Moving Select Error!!");
			return;
		}
        // Snapshots taken before either tween finishes. Each finish callback reads the other
        // tile's card from its clone, so it still sees the pre-swap card after the first callback
        // has already run Init on the live tile.
        CardThumbnail hold_before_data = hold_before_tmp.Clone();
        CardThumbnail hold_after_data = hold_after_tmp.Clone();

		// These are the same live components as above; the finish callbacks call Init on them.
		CardThumbnail before_data = _before_obj.GetComponent<CardThumbnail>();
		CardThumbnail after_data = _after_obj.GetComponent<CardThumbnail>();
		if (before_data.mCardData == null || after_data.mCardData == null)
		{
			Dorbetor.Log.e("CardThumbnail Moving Select Error!!");
			return;
		}
		
		// Swapping a card with itself, or with another tile holding the same dataId, is rejected.
		if (before_data.mCardData.dataId == after_data.mCardData.dataId)
		{
			Dorbetor.Log.e("CardThumbnail Moving Select Error!!");
			return;
		}

		if (before_data.bMoving || after_data.bMoving)
		{
			Dorbetor.Log.w("CardThumbnail Moving Now!!");
			return;
		}
		// Both flags stay set until each tile's finish callback runs Init, which resets them.
		before_data.bMoving = true;
		after_data.bMoving = true;



		PlayTweenPosition(_before_obj, _before_obj.transform.localPosition, _after_obj.transform.localPosition,
		                  0.3f, UITweener.Method.EaseIn, new EventDelegate(delegate()
		                                                                   {
			// Keeps the tile's own index but takes the other tile's pre-swap card; isUseNumber
			// makes SettingIcon show the slot number again.
			CardThumbnailInitParam _param = new CardThumbnailInitParam(before_data.ThumbnailIndex, hold_after_data.ThumbnailCardData);
			_param.isUseNumber = true;
			before_data.Init(_param);
			_before_obj.transform.localPosition = hold_before_pos;
			// Both finish callbacks report through this component's move interface, the drop
			// target's, for both tiles.
			if (mMoveInterface != null)
			{
				mMoveInterface.onFinishCardThumnailMove(before_data.ThumbnailIndex, before_data.ThumbnailCardData);
			}

		                                                                    }));
        
		PlayTweenPosition(_after_obj, _after_obj.transform.localPosition, _before_obj.transform.localPosition,
		                  0.3f, UITweener.Method.EaseIn, new EventDelegate(delegate() 
		                                                          		{
			CardThumbnailInitParam _param = new CardThumbnailInitParam(after_data.ThumbnailIndex, hold_before_data.ThumbnailCardData);
			_param.isUseNumber = true;
			after_data.Init(_param);
			_after_obj.transform.localPosition = hold_after_pos;
			if (mMoveInterface != null)
			{
				mMoveInterface.onFinishCardThumnailMove(after_data.ThumbnailIndex, after_data.ThumbnailCardData);
			}
		                                                        			}));
		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08");
	}



	
	/// <summary>
	/// Any existing TweenPosition is destroyed and a fresh one is added, so the new tween carries
	/// only the given finish delegate and earlier delegates cannot fire again. When the time and
	/// method are omitted, the defaults are 0.5 seconds and EaseIn.
	/// </summary>
	private void PlayTweenPosition(GameObject _go, Vector3 _from, Vector3 _to, 
	                               [Optional][DefaultParameterValue(0.5f)]float _time,
	                               [Optional][DefaultParameterValue(UITweener.Method.EaseIn)]UITweener.Method _method,
	                               EventDelegate _delegate = null)
	{
		TweenPosition tweenPos = _go.GetComponent<TweenPosition>();
		if (tweenPos != null)
		{
			GameObject.Destroy(tweenPos);
		}
		tweenPos = _go.AddComponent<TweenPosition>();
		tweenPos.from = _from;
		tweenPos.to = _to;
		tweenPos.duration = _time;
		tweenPos.style = UITweener.Style.Once;
		tweenPos.steeperCurves = true;
		tweenPos.method = _method;
		if (_delegate != null)
		{
			tweenPos.onFinished.Add(_delegate);
		}
		// Resetting first makes the tween start from _from even if the component's sampled state
		// says otherwise.
		tweenPos.ResetToBeginning();
		tweenPos.Play();
	}

	/// <summary>
	/// Resets the tile to a blank state and rebuilds it for the given card. kDeckParameterType must
	/// be set before SettingIcon runs, because SettingIcon passes it to ShowDeckParameter for deck
	/// tiles.
	/// </summary>
	public void Init(CardThumbnailInitParam _param)
	{
		bMoving = false;
		mCardData = _param.cardData;

        SetActiveObj(NewIconFrame, false);
        SetActiveObj(KizunaFrame, false);
        SetActiveObj(LevelNumLabel, false);
        SetActiveObj(AttributeFrame, false);
        SetActiveObj(NumberFrame, false);
        SetActiveObj(texCardBg, false);
        SetActiveObj(texCardImage, false);
        SetActiveObj(SkillFrame, false);
        SetActiveObj(texCardThumnail, false);
        
        SetActiveObj(ImgTap, true);
        SetActiveObj(AttributeEffect, false);
        SetActiveObj(SeriesEffect, false);
        SetActiveObj(EventEffect, false);
        SetActiveObj(ComboRewardBoostEffect, false);
        SetActiveObj(ImgJoin, false);
        SetActiveObj(ImgEvolution, false);
        SetActiveObj(ImgSkill, false);
        SetActiveObj(LimitBreakBase, false);
        SetActiveObj(iconCanRevol, false);
        kDeckParameterType = _param.dpt;
        SetActiveObj(ValueFrame, false);
        
        

		// When isUseNumber is false the index becomes 0: no number frame, and SettingCardTexture
		// also uses the non-main (M) textures, since only index 1 selects the main layout.
		SettingIcon(true, _param.isUseNumber ? _param.index : 0);


		// This runs after SettingIcon, so it overrides whatever ShowDeckParameter turned on.
		if (!_param.isDispLevel)
		{
            SetActiveObj(KizunaFrame, false);
			SetActiveObj(LevelNumLabel, false);
		}

		// For example, three stock ids show "x3"; a single id writes "x1" but hides the label.
		// With no card or no list the text is left as it was and the label is hidden.
		if (mSerialNumLabel != null)
		{
			bool isStock = false;
			if (_param.cardData != null && _param.cardData.stockDataIdList != null)
			{
				isStock = _param.cardData.stockDataIdList.Count > 1;
				mSerialNumLabel.text = "x" + _param.cardData.stockDataIdList.Count.ToString();
			}
			SetActiveObj(mSerialNumLabel, isStock);
		}
    }

	#region Setting
	/// <summary>
	/// These overloads let callers toggle optional Inspector references without their own null
	/// checks; a null reference is silently ignored.
	/// </summary>
	private void SetActiveObj(UITexture _obj, bool is_active)
	{
		if (_obj != null)
		{
			_obj.gameObject.SetActive(is_active);
		}
	}
    private void SetActiveObj(UISprite _obj, bool is_active)
    {
        if (_obj != null)
        {
            _obj.gameObject.SetActive(is_active);
        }
    }
    private void SetActiveObj(GameObject _obj, bool is_active)
    {
        if (_obj != null)
        {
            _obj.SetActive(is_active);
        }
    }
	private void SetActiveObj(UILabel _obj, bool is_active)
	{
		if (_obj != null)
		{
			_obj.gameObject.SetActive(is_active);
		}
	}
	private void SetActiveObj(NguiPrefabWrapper _obj, bool is_active)
	{
		if (_obj != null)
		{
			_obj.gameObject.SetActive(is_active);
		}
	}
	/// <summary>
	/// Passing isActive false hides the frame and leaves the label text unchanged.
	/// </summary>
	public void SetValueStatus(string _val, bool isActive = true)
	{
		SetActiveObj(ValueFrame, isActive);
		if (isActive == false || ValueFrame == null)
		{
			return;
		}
		if (ValueFrameLabel != null)
		{
			ValueFrameLabel.text = _val;
		}
	}


    /// <summary>
    /// Expects a UIButtonCustom on the same GameObject. Its long-press list is cleared on every
    /// call so repeated Init calls do not stack HoldSelectThumbnail; the handler is added back only
    /// when a card is set.
    /// </summary>
    public void SettingIcon(bool is_active, int _idx, bool _isNew=false)
    {
		UIButtonCustom _btn = this.transform.GetComponent<UIButtonCustom>();
		_btn.onLongPress.Clear();
		if (mCardData != null)
		{
			SettingCardTexture(_idx == 1);

            SetActiveObj(this.NewIconFrame, _isNew);
			SetActiveObj(ImgLock, mCardData.isLock == 1);

            SetActiveObj(AttributeFrame, is_active);
			// attribute 0 or lower clamps to entry 0.
			int List_idx = (int)mCardData.attribute-1;
			if (List_idx < 0)
			{
				List_idx = 0;
			}
			ChangeSprite( AttributeFrame , SpriteNameMusicalAttribute[List_idx]);

			// The parameter label is shown only for NORMAL cards. Deck tiles show the stored
			// parameter type, and every other tile type shows the level.
			if (mCardData.cardType == CardData.CARD_TYPE.NORMAL)
			{
				switch(this.kThumbnailType)
				{
					case TYPE.DECK_SELECT:
					case TYPE.DECK_POSITION:
						ShowDeckParameter(is_active, kDeckParameterType);
						break;
					default:
						ShowDeckParameter(is_active, DeckParameterType.LEVEL);
						break;
				}
            }

			// The skill frame appears when the card has at least one skill.
			if (mCardData.skill != null && mCardData.skill.Count > 0)
			{
				SetActiveObj(SkillFrame, is_active);
			}

            // This also stores _idx in kIndex, which the move callbacks report later.
            SetDecideIndex(is_active, _idx);

			_btn.onLongPress.Add(new EventDelegate(HoldSelectThumbnail));

			// 「ポイント獲得上昇」or「ライブチケット獲得増加」発動中カードに演出を付加
			if (is_active && EventDataAccessor.Common.isEventEnable)
			{
				// The effect is shown when the card has a positive point or ticket magnifier in
				// the current event; the point magnifier is checked first.
				var effectCard = EventDataAccessor.Common.GetEventSpecialEffectCard(mCardData.mstId);
				if (effectCard != null)
				{
					if (effectCard.point_magni > 0)
					{
						ShowEventEffect(true, true);
					}
					else if (effectCard.ticket_magni > 0)
					{
						ShowEventEffect(true, true);
					}
				}
			}

			// 限界突破ステータス表示
			if (this.LimitBreakBase != null) CardMainCalcUtil.ShowLimitBreakStatus(mCardData, this.LimitBreakBase.transform, false);

            // リボルアイコン表示
            ShowIconCanRevol(mCardData.IsRevol);
        }
        else
        {
            // With no card, the index is still stored but the number frame is hidden.
            SetDecideIndex(false, _idx);
        }
    }

	/// <summary>
	/// Deck tiles build three layered textures (base, character image, rarity frame), with the main
	/// slot using the taller L assets. CARD_S, CARD_M and CARD_L load one icon texture that stays
	/// disabled until OnFinishedLoadTex runs. Other types load nothing.
	/// </summary>
	private void SettingCardTexture(bool isMain_)
	{
		SetActiveObj(this.ImgTap, false);			// タップフレームは非表示化
		switch(this.kThumbnailType)
		{
		case TYPE.DECK_SELECT:
		case TYPE.DECK_POSITION:
			// Zero-based attribute index shared by the base texture lookups below.
			int cardFrameIdx = (int)mCardData.attribute -1;

			SetActiveObj(this.texCardBg, true);
			SetActiveObj(this.texCardImage, true);
			SetActiveObj(this.texCardFrame, true);

			if(isMain_)
			{
				if (texCardBg != null)
				{
					// For example, attribute 1 gives base index 0, "musical_panel_l_base_music".
					int base_idx = CARD_BASE_OW_L +0 +cardFrameIdx;
					// The size is applied in the load callback, after the texture arrives, so the
					// widget keeps its fixed 225x246 layout.
					texCardBgTACBC.RequestLoad(ref texCardBg, AssetNameCardBaseTexture[base_idx],
				              (UITexture t) => { texCardBg.width = 225; texCardBg.height = 246; });
				}

				if(texCardImage != null)
				{
					string imgPath = string.Empty;
					// GetDeckImage returns the image path through out; its bool selects the crop
					// rectangle and the shader for that kind of image.
					bool isMemberMain = mCardData.GetDeckImage(out imgPath);
					texCardImageTACBC.RequestLoad(ref texCardImage, imgPath);

					if(isMemberMain)
					{
						// uvRect shows only part of the source image: x 0.33 to 0.69 and y 0.24 to
						// 0.93 in this case.
						texCardImage.uvRect = new Rect(0.33f, 0.24f, 0.36f, 0.69f);
						texCardImage.shader = Shader.Find ("Unlit/ChromaPack Perfect");
					}
					else
					{
						texCardImage.uvRect = new Rect(0.23f, 0.46f, 0.61f, 0.47f);
						texCardImage.shader = Shader.Find ("Unlit/ChromaPack Transparent 18bpp");
					}

					texCardImage.SetDirty ();
				}
				
				if (texCardFrame != null)
				{
					// For example, rarity 2 with awake 0 gives (1 * 2) + 0 = 2,
					// "musical_panel_l_frame_rare".
					int tmp_rare = ((int)mCardData.rarity-1);
					int tmp_awake = mCardData.awake;
					int tmp = (tmp_rare*2) + tmp_awake;

					int frame_idx = CARD_FRAME_OW_L +0 + tmp;
					texCardFrameTACBC.RequestLoad(ref texCardFrame, AssetNameCardFrameTexture[frame_idx],
				              (UITexture t) => { texCardFrame.width = 225; texCardFrame.height = 247; });
					
				}
			}
			else
			{
				if (texCardBg != null)
				{
					// Offsets 0 + 4 select the M half; for example, attribute 3 gives index 6.
					int base_idx = CARD_BASE_OW_L+CARD_BASE_OW_M +cardFrameIdx;
					texCardBgTACBC.RequestLoad(ref texCardBg, AssetNameCardBaseTexture[base_idx],
				              (UITexture t) => { texCardBg.width = 225; texCardBg.height = 118; });
				}
				if(texCardImage != null)
				{
					string imgPath = string.Empty;
					bool isMemberMain = mCardData.GetDeckImage(out imgPath);
					texCardImageTACBC.RequestLoad(ref texCardImage, imgPath);
					
					if(isMemberMain)
					{
						texCardImage.uvRect = new Rect(0.245f, 0.45f, 0.55f, 0.48f);
						texCardImage.shader = Shader.Find ("Unlit/ChromaPack Perfect");
					}
					else
					{
						texCardImage.uvRect = new Rect(0.1f, 0.61f, 0.91f, 0.32f);
						texCardImage.shader = Shader.Find ("Unlit/ChromaPack Transparent 18bpp");
					}

					texCardImage.SetDirty ();	
				}
				if(texCardFrame != null)
				{
					int tmp_rare = ((int)mCardData.rarity-1);
					int tmp_awake = mCardData.awake;
					int tmp = (tmp_rare*2) + tmp_awake;

					// This adds the M offset of 9; for example, rarity 1 with awake 1 gives 9 + 1
					// = 10, "musical_panel_m_frame_normal2".
					int frame_idx = CARD_FRAME_OW_L +0 +CARD_FRAME_OW_M +tmp;
					texCardFrameTACBC.RequestLoad(ref texCardFrame, AssetNameCardFrameTexture[frame_idx],
					              (UITexture t) => { texCardFrame.width = 225; texCardFrame.height = 119; });
				}
			}
			break;
		case TYPE.CARD_S:
			{

				SetActiveObj(this.texCardThumnail, true);
				if (texCardThumnail != null)
				{
					// The loading icon stays visible and the texture stays disabled until
					// OnFinishedLoadTex enables it, so no stale image shows during the load.
					SetVisibleLoadingIcon(true, texCardThumnail);
					texCardThumnail.enabled = false;
					// REVOL cards render with RevolMaterial. Other cards clear the material and
					// fall back to DefaultShader.
					if (mCardData.AwakeState == CardData.AWAKE_STATE.REVOL)
					{
						texCardThumnail.material = RevolMaterial;
					}
					else
					{
						texCardThumnail.material = null;
						texCardThumnail.shader = DefaultShader;
					}
					texCardThumnailTACBC.RequestLoad(ref texCardThumnail,
					                                 mCardData.fileIconS,
					                                 OnFinishedLoadTex);
				}
			}
			break;
		case TYPE.CARD_M:
			{

				SetActiveObj(this.texCardThumnail, true);
				if (texCardThumnail != null)
				{
					SetVisibleLoadingIcon(true, texCardThumnail);
					texCardThumnail.enabled = false;
					if (mCardData.AwakeState == CardData.AWAKE_STATE.REVOL)
					{
						texCardThumnail.material = RevolMaterial;
					}
					else
					{
						texCardThumnail.material = null;
						texCardThumnail.shader = DefaultShader;
					}
					texCardThumnailTACBC.RequestLoad(ref texCardThumnail,
					                                 mCardData.fileIconM,
					                                 OnFinishedLoadTex);
				}
			}
			break;
		case TYPE.CARD_L:
			{

				SetActiveObj(this.texCardThumnail, true);
				if (texCardThumnail != null)
				{
					SetVisibleLoadingIcon(true, texCardThumnail);
					texCardThumnail.enabled = false;
					if (mCardData.AwakeState == CardData.AWAKE_STATE.REVOL)
					{
						texCardThumnail.material = RevolMaterial;
					}
					else
					{
						texCardThumnail.material = null;
						texCardThumnail.shader = DefaultShader;
					}
					texCardThumnailTACBC.RequestLoad(ref texCardThumnail,
					                                 mCardData.fileIconL,
					                                 OnFinishedLoadTex);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Toggles the shared LoadingIcon object if one is assigned.
	/// </summary>
	private void SetVisibleLoadingIcon(bool v, UITexture baseTexture)
	{
		if (this.LoadingIcon != null)
		{
			this.LoadingIcon.SetActive(v);
		}
	}

	/// <summary>
	/// Load-finished callback for the icon textures: it reveals the texture and hides the loading
	/// icon.
	/// </summary>
	public void OnFinishedLoadTex(UITexture tex_)
	{
		if (tex_ != null)
		{
			tex_.enabled = true;
		}
		SetVisibleLoadingIcon(false, tex_);
	}

	/// <summary>
	/// Stores the index, then shows the number sprite only for indices above 0. For example, 3
	/// shows "cast_number_3". Index 1 becomes "cast_number_mains" when _isDeckSet is true,
	/// "cast_number_main" on deck tiles, and otherwise stays "cast_number_1".
	/// </summary>
	public void SetDecideIndex(bool _isActive, int _idx=0, bool _isDeckSet=false)
	{
		kIndex = _idx;
		if( _idx > 0 )
		{
            SetActiveObj(NumberFrame, _isActive);

			if( _isActive && NumberFrame != null )
			{
				string sprName = "cast_number_" + _idx;
				if(_idx == 1)
				{
					if(_isDeckSet)
					{
						sprName = "cast_number_mains";
					}
					else
					{
						if(this.kThumbnailType == TYPE.DECK_SELECT||this.kThumbnailType == TYPE.DECK_POSITION)
						{
							sprName = "cast_number_main";
						}
					}
				}
				ChangeSprite( NumberFrame , sprName);
			}
		}
		else
		{
			SetActiveObj(NumberFrame, false);
		}
        
	}


    /// <summary>
    /// Deck-position tiles disable their UIButtonCustom; their input arrives through OnPress,
    /// OnDrop and Update instead.
    /// </summary>
    public void SetThumbnailType(TYPE _type)
    {
    	kThumbnailType = _type;
        switch (kThumbnailType)
        {
	        case TYPE.DECK_POSITION:
			{
				// デッキポジションだけこの機構は利かない
				UIButtonCustom _button = base.gameObject.GetComponent<UIButtonCustom>();
				_button.enabled = false;
			}
	            break;
	        default:
	            break;
        }
    }


	//現在のマウスの状態
	private bool GetMouseButtonDown()
	{
		return Input.GetMouseButtonDown(0);
	}
	private bool GetMouseButtonUp()
	{
		return Input.GetMouseButtonUp(0);
	}

	/// <summary>
	/// Converts the pointer to a position centred on the first camera and scaled to a 1136x640
	/// layout. For example, on a 2272x1280 screen a pointer at (2272, 1280) gives ratio 0.5 and
	/// returns (568, 320, 0).
	/// </summary>
	private Vector3 GetMousePosition()
	{
		float loadTexX = 1136;
		float loadTexY =  640;
		float dispSizeX = (Camera.allCameras ==null?loadTexX: Camera.allCameras[0].pixelWidth);
		float dispSizeY = (Camera.allCameras ==null?loadTexY: Camera.allCameras[0].pixelHeight);
		float prtRatioX = loadTexX / dispSizeX;
		float prtRatioY = loadTexY / dispSizeY;
		
		return new Vector3((Input.mousePosition.x - dispSizeX/2) * prtRatioX, (Input.mousePosition.y - dispSizeY/2) * prtRatioY, 0);
	}

	/// <summary>
	/// Set by SetUnSelect; while it is true, PressSelectThumbnail ignores presses.
	/// </summary>
	private bool bUnSelected;

	/// <summary>
	/// The GameObject name must parse as an int, since int.Parse throws FormatException otherwise;
	/// the parsed value, not kIndex, is sent as the index.
	/// </summary>
	public void PressSelectThumbnail()
	{
		Debug.Log("PressSelectThumbnail : idx = " + name);
		if (bUnSelected)
		{
			return;
		}
		
		switch (kThumbnailType)
		{
		case TYPE.CARD_S:
		case TYPE.CARD_M:
		case TYPE.CARD_L:
		case TYPE.DECK_SELECT:
            if (mDefaultInterface != null && mDefaultInterface.onPressCardThumbnail(int.Parse(name), mCardData))
			{
				// The tap sound plays only when the callback returns true.
				AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
			}
			break;
		case TYPE.DECK_POSITION:
            if (mMoveInterface != null)
            {
                mMoveInterface.onPressCardThumbnailMove(int.Parse(name), base.gameObject);
            }
			break;
		}
	}
	/// <summary>
	/// Registered as the button's long-press handler in SettingIcon whenever the tile has a card.
	/// </summary>
	public void HoldSelectThumbnail()
	{
		if (mDefaultInterface != null && mDefaultInterface.onHoldCardThumbnail(int.Parse(name), mCardData))
		{
			AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
		}
	}
	public void onPressEnterThumbnail(CardListCtrl.MODE _mode, List<CardData> _list)
    {
    }
    # endregion


	#region Effect

    public void ShowCursor(bool flag_)
	{
		if (ImgCursor != null)
		{
			ImgCursor.gameObject.SetActive(flag_);
		}
	}

	public void ShowJoin(bool _flg)
	{
		if (ImgJoin != null)
		{
			ImgJoin.gameObject.SetActive(_flg);
		}
	}
	public void ShowEvolution(bool _flg)
	{
		if (ImgEvolution != null)
		{
			ImgEvolution.gameObject.SetActive(_flg);
		}
	}
	private void ShowLock(bool _flg)
	{
		if (ImgLock != null)
		{
			ImgLock.gameObject.SetActive(_flg);
		}
	}

    /// <summary>
    /// Dims the icon to 50% grey when unselected. REVOL cards also swap RevolMaterial for
    /// DefaultShader while dimmed and get it back when undimmed. This reads mCardData whenever
    /// texCardThumnail is assigned.
    /// </summary>
    public void SetUnSelect(bool _flg)
    {
        bUnSelected = _flg;

        float _color = 1.0f;
        if (_flg)
        {
            _color = 0.5f;
        }
        if (texCardThumnail != null)
        {
			texCardThumnail.color = new Color(_color, _color, _color);
			if (mCardData.AwakeState == CardData.AWAKE_STATE.REVOL)
			{
				if (_flg)
				{
					texCardThumnail.material = null;
					texCardThumnail.shader = DefaultShader;
				}
				else
				{
					texCardThumnail.material = RevolMaterial;
				}
			}
        }
    }



	public void ShowBaseFrame(bool _flg)
	{
		if (ImgBase != null)
		{
			ImgBase.gameObject.SetActive(_flg);
		}
	}

	public void ShowAttributeEffect(bool _flg)
	{
		if (AttributeEffect != null)
		{
			AttributeEffect.SetActive(_flg);
		}
	}
	
    public void ShowLimitBreak(bool _flg)
    {
        if (ImgLimitBreak != null)
        {
            ImgLimitBreak.gameObject.SetActive(_flg);
        }
    }

    public void ShowIconCanRevol(bool _flg)
    {
        if (iconCanRevol != null)
        {
            iconCanRevol.gameObject.SetActive(_flg);
        }
    }

    /// <summary>
    /// シリーズ比較アイコン表示
    /// </summary>
	/// <param name="_flg">表示する／しない</param>
	/// <param name="awakeVal">0:通常、1:覚醒衣装</param>
	public void ShowSeriesEffect(bool _flg, int awakeVal = 0)
	{
		// awakeVal above 0 shows the Fitcostume2 child instead of Fitcostume1; both children must
		// exist under SeriesEffect when _flg is true.
		if (SeriesEffect != null)
		{
			SeriesEffect.SetActive(_flg);

			// メンバー完成度ポップ詳細の場合のみ覚醒衣装フラグを考慮する
			if (_flg)
			{
				if (awakeVal > 0)
				{
					SeriesEffect.transform.FindChild("Fitcostume1").gameObject.SetActive(false);
					SeriesEffect.transform.FindChild("Fitcostume2").gameObject.SetActive(true);
				}
				else
				{
					SeriesEffect.transform.FindChild("Fitcostume1").gameObject.SetActive(true);
					SeriesEffect.transform.FindChild("Fitcostume2").gameObject.SetActive(false);
				}
			}
		}
	}

    /// <summary>
    /// イベント攻略ポイント増加エフェクト or ライブチケット増加エフェクト
    /// </summary>
    /// <param name="_flg">表示する/しない</param>
    /// <param name="isPoint">増加ポイント</param>
    public void ShowEventEffect(bool _flg, bool isPoint = true)
    {
        // isPoint picks between the EventpointUP and EveticketUP children, and both must exist
        // when _flg is true.
        if (EventEffect != null)
        {
            EventEffect.SetActive(_flg);

            // 「ポイント増加」かそれ以外か１か０を渡す
            if (_flg)
            {
                if (isPoint == true)
                {
                    EventEffect.transform.FindChild("EventpointUP").gameObject.SetActive(true);
                    EventEffect.transform.FindChild("EveticketUP").gameObject.SetActive(false);
                }
                else
                {
                    EventEffect.transform.FindChild("EventpointUP").gameObject.SetActive(false);
                    EventEffect.transform.FindChild("EveticketUP").gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// コンボ報酬ブーストエフェクト
    /// </summary>
    /// <param name="_flg">表示する/しない</param>
    public void ShowComboRewardBoostEffect(bool _flg)
	{
		if (ComboRewardBoostEffect != null)
		{
			ComboRewardBoostEffect.SetActive(_flg);
		}
	}

	
	/// <summary>
	/// The type is stored even when _flg is false, so ChangeDeckParameter always cycles from the
	/// last requested type.
	/// </summary>
	public void ShowDeckParameter(bool _flg, DeckParameterType dpt)
	{
		kDeckParameterType = dpt;
		
		// 一旦すべて非表示
		if(_flg)
		{
			SetActiveObj(ImgSkill, false);
			SetActiveObj(KizunaFrame, false);
			SetActiveObj(LevelNumLabel, false);
		}

		if (_flg && LevelNumLabel != null && mCardData != null)
		{
			// レベルラベルの色指定は必ず行う
			CardMainCalcUtil.SetLevelLabelColor(LevelNumLabel, false);
			
			// 子要素の表示を調整
			Transform childTf = LevelNumLabel.transform.FindChild("Label");
			if(childTf != null)
			{
				UILabel childLabel = childTf.GetComponent<UILabel>();
				// レベルラベルの色指定は必ず行う
				CardMainCalcUtil.SetLevelLabelColor(childLabel, false);

				// The child label is kept only for the level-style types, LEVEL and LOVE_LEVEL.
				childTf.gameObject.SetActive(dpt == DeckParameterType.LEVEL || dpt == DeckParameterType.LOVE_LEVEL);
			}

			switch(dpt)
			{
				case DeckParameterType.LEVEL:
					// At max level the KizunaFrame replaces the number.
					if(mCardData.levelNum == mCardData.levelMax)
					{
						SetActiveObj(KizunaFrame, true);
					}
					else
					{
						SetActiveObj(LevelNumLabel, true);
						LevelNumLabel.text = mCardData.levelNum.ToString();
						
						// レベル限界を超えているかどうか
						if (mCardData.IsLvLimitOver())
						{
							// Both the label and its child label are recoloured; earlier in this
							// method both were reset to the normal colour, so a card that is no
							// longer over the limit reverts.
							CardMainCalcUtil.SetLevelLabelColor(LevelNumLabel, true);

							UILabel childLabel = childTf.GetComponent<UILabel>();
							CardMainCalcUtil.SetLevelLabelColor(childLabel, true);
						}
					}
					break;
				case DeckParameterType.PERFORMANCE:
					SetActiveObj(LevelNumLabel, true);
					LevelNumLabel.text = mCardData.performance.ToString();
					break;
				case DeckParameterType.TOUGHNESS:
					SetActiveObj(LevelNumLabel, true);
					LevelNumLabel.text = mCardData.toughness.ToString();
					break;
				case DeckParameterType.SKILL:
					if(mCardData.isSkillEnable)
					{
						SetActiveObj(ImgSkill, true);
						if (ImgSkill != null)
						{
							// The icon reflects only the first skill's type.
							ImgSkill.spriteName = MusicalGameUtill.SkillType2SprName(mCardData.skill[0].type);
						}
					}
					break;
				case DeckParameterType.LOVE_LEVEL:
					if(mCardData.hasLoveLevel)
					{
						SetActiveObj(LevelNumLabel, true);
						// Shows "0" when no character data is found for the card.
						LevelNumLabel.text = "0";

						CharacterData charaDta = UserStatus.GetInstance().GetCharaData(mCardData.characterId);
						if(charaDta != null)
						{
							LevelNumLabel.text = charaDta.lovelyLvNum.ToString();
						}
					}
					break;
                case DeckParameterType.POINT_BONUS:
                    if (EventDataAccessor.Common.isEventEnable)
                    {
                        var effectCard = EventDataAccessor.Common.GetEventSpecialEffectCard(mCardData.mstId);
                        if (effectCard != null && effectCard.point_magni > 0)
                        {
                            SetActiveObj(LevelNumLabel, true);
                            // Shows the bonus above 1x; for example, a magnifier of 1.5 displays
                            // "+0.50".
                            LevelNumLabel.text = "+" + (effectCard.point_magni - 1).ToString("f2");
                        }
                    }
                    break;
                case DeckParameterType.TICKET_BONUS:
                    if (EventDataAccessor.Common.isEventEnable)
                    {
                        var ticketEffectCard = EventDataAccessor.Common.GetEventSpecialEffectCard(mCardData.mstId);
                        if (ticketEffectCard != null && ticketEffectCard.ticket_magni > 0)
                        {
                            SetActiveObj(LevelNumLabel, true);
                            // Same format as the point bonus; for example, 1.25 shows "+0.25".
                            LevelNumLabel.text = "+" + (ticketEffectCard.ticket_magni - 1).ToString("f2");
                        }
                    }
                    break;
			}
		}
	}
	
	private DeckParameterType kDeckParameterType = DeckParameterType.LEVEL;
	
	// 切り替えたその時点でのタイプを返します
	public CardThumbnail.DeckParameterType ChangeDeckParameter(bool isShowEventBonus)
	{
		// Advances to the next type and wraps at MAX; for example, TICKET_BONUS (6) + 1 = 7, and 7
		// % 7 gives LEVEL.
		DeckParameterType type = (DeckParameterType)(((int)kDeckParameterType + 1) % (int)DeckParameterType.MAX);
		this.ShowDeckParameter(true, type);
		return type;
	}


	#endregion
	/// <summary>
	/// Defaults: no number shown, level display on, LEVEL parameter; callers change fields after
	/// construction, as Exchange does with isUseNumber.
	/// </summary>
	public class CardThumbnailInitParam
	{
		public int index;
		public CardData cardData;
		public bool isUseNumber;
		public bool isDispLevel;
		public DeckParameterType dpt;

		public CardThumbnailInitParam(int _index, CardData _cardData)
		{
			index = _index;
			cardData = _cardData;
			isUseNumber = false;
			isDispLevel = true;
			dpt = DeckParameterType.LEVEL;
		}
	}


	#region COLOR_CARD
	/// <summary>
	/// ChangeDeckParameter cycles through these in declared order, so MAX must stay last and new
	/// types go before it.
	/// </summary>
	public enum DeckParameterType
	{
		LEVEL = 0,
		PERFORMANCE,
		TOUGHNESS,
		SKILL,
		LOVE_LEVEL,
        POINT_BONUS,
		TICKET_BONUS,
		MAX
	};
    #endregion
}
