/*
 * Shows the home screen's deck cards one at a time, cycles through them by timer, horizontal drag
 * or the two change buttons, and plays a character voice when the card is tapped. Each change
 * clones the CharaTexBase template beside the shown card and fills the clone with the next or
 * previous deck card. It then tweens both clones across and destroys the old one. m_isChange
 * blocks any new change from the start of a change until 0.1 seconds after its tween ends. Awake
 * runs first, then Setting shows the first card, and StartWork starts the auto-change timer task.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomeCardBaseMain : SystemCtrlBase
{
	private const string PREFS_KEY_WALLPAPER = "home_prefs_key_wallpaper";
	private HomeController m_controller;
	private HomeBaseMain m_sceneMain;
	private CriAtomSource m_voice;
	private CardData m_dispCardData;
	private List<CardData> m_deckCardList;
	/// <summary>
	/// Index of the shown card in m_deckCardList; it wraps at both ends, so it stays in 0..Count-1
	/// while the deck is non-empty.
	/// </summary>
	private int m_deckCardIdx;
	/// <summary>
	/// Template whose local position and scale every clone copies, and whose x is the rest point
	/// that tweens move to and from.
	/// </summary>
	private GameObject m_charaTexBase;
	private HomeCharaTexBaseMain m_currentCharaTexBaseMain;
	private HomeCharaTexBaseMain m_nextCharaTexBaseMain;
	private bool m_isDrag;
	/// <summary>
	/// True from the start of ChangeCharaTexBase until UpdateWaitDestroy ends; the timer, drag and
	/// button handlers start no other change while it is set.
	/// </summary>
	private bool m_isChange;
	/// <summary>
	/// Seconds left before the timer moves to the next card; reset to cardChangeTime when a change
	/// starts and again when its tween ends.
	/// </summary>
	private float m_time;
	private float m_destroyTime;
	// 時間でカードが切り替わるまでの時間
	public float cardChangeTime = 10.0f;
	/// <summary>
	/// Voice numbers for the generic voice, picked uniformly by index; 409 fills three of the
	/// eleven slots, so it comes up more often than the rest.
	/// </summary>
	private int[] voiceAssetNameList = { 409, 401, 405, 402, 403, 408, 407, 404, 406, 409, 409 };
	private System.Random rand = new System.Random();

	private CardDetailVoicePlayer _voicePlayer;

	void Awake()
	{
		this.m_controller = this.Controller<HomeController>();
		this.m_sceneMain = this.SceneMainComponent<HomeBaseMain>();

		this.m_voice          = base.transform.GetSafeComponent<CriAtomSource>();
		this.m_charaTexBase   = base.transform.SafeFind("CharaTexBase").gameObject;
		this.m_isDrag         = false;

		this.m_deckCardList = Singleton<ValreTo>.GetInstance().GetDeckCardList(1);

		this.m_deckCardIdx = 0;
		// Index 0 is read only when the deck has cards; an empty list just disables the
		// component below.
		if (this.m_deckCardList.Count > 0)
		{
			this.m_dispCardData = this.m_deckCardList[this.m_deckCardIdx];
		}

		// The first card is shown on a clone rather than on the template, so later clones can keep
		// copying the template's unmoved position.
		GameObject gameObject = (GameObject)Object.Instantiate(this.m_charaTexBase);
		gameObject.transform.parent        = this.m_charaTexBase.transform.parent;
		gameObject.transform.localPosition = this.m_charaTexBase.transform.localPosition;
		gameObject.transform.localScale    = this.m_charaTexBase.transform.localScale;
		gameObject.transform.gameObject.SetActive(true);
		this.m_currentCharaTexBaseMain = gameObject.transform.GetSafeComponent<HomeCharaTexBaseMain>();

		if (this.m_deckCardList.Count <= 0)
		{
			base.enabled = false;
		}

		this.m_time = cardChangeTime;

		_voicePlayer = GetComponent<CardDetailVoicePlayer>();
    }

    /// <summary>
    /// Per-frame task added by StartWork. The countdown pauses while the voice player is playing.
    /// Once the countdown reaches zero with no change running, it moves to the next card, as a left
    /// drag does. It returns false on every path, unlike UpdateWaitDestroy, which returns true once
    /// its wait ends.
    /// </summary>
    private bool UpdateChangeCard(object value)
	{
		if(_voicePlayer.IsPlaying())
		{
			return false;
		}

		this.m_time -= Time.deltaTime;
		if(this.m_time > 0f)
		{
			return false;
		}

		if(this.m_isChange)
		{
			return false;
		}

		ChangeCharaTexBase(DorviTra.DRAG_DIRECTION.LEFT);

		return false;
	}

	/// <summary>
	/// Shows the card at the current index on the clone made in Awake, then disables the component
	/// until StartWork turns it back on; with an empty deck Awake already disabled it, so it
	/// returns before indexing the list.
	/// </summary>
	public void Setting()
	{
		if (! this.enabled)
		{
			return;
		}

		this.m_currentCharaTexBaseMain.Setting(this.m_deckCardList[this.m_deckCardIdx]);
		this.m_currentCharaTexBaseMain.gameObject.SetActive(true);

		this.enabled = false;
	}

	public void StartWork()
	{
		this.enabled = true;
		base.AddTask(new UpdateSystemCtrl.TaskDelegate(this.UpdateChangeCard), null, null);
	}
    
	/// <summary>
	/// A voice counts as playing if this component's CriAtomSource is playing or preparing, or if
	/// the detail voice player reports playing, so a tap never overlaps either source.
	/// </summary>
	private bool IsVoicePlaying()
	{
		if (this.m_voice.status == CriAtomSource.Status.Playing || this.m_voice.status == CriAtomSource.Status.Prep)
		{
			return true;
		}

		return _voicePlayer.IsPlaying();
	}

	// 通常時
	private void OnClick()
	{
		if(IsVoicePlaying())
		{
			return;
		}

		// Cards whose showType is not 0 look up master data by awakeOriginalId instead of their
		// own master id.
		int cardId = (m_dispCardData.showType == 0) ? m_dispCardData.mstId : m_dispCardData.awakeOriginalId;
		MasterData.CardMst cardMst = MasterStatus.Instance.GetCardMst(cardId);

		if (cardMst == null)
		{
			return;
		}

		var position = UICamera.currentTouch.pos;

		// The screen is split at half its width: a tap right of centre tries the skill voice, one
		// left of it the solo voice, and each falls back to the generic voice.
		if (position.x > Screen.width * 0.5f)
		{
			if (!isCalling)
			{
				StartCoroutine(OnClickRight(cardMst));
			}
		}
		else
		{
			if (!isCalling)
			{
				StartCoroutine(OnClickLeft(cardMst));
			}
		}
	}

	/// <summary>
	/// Set for the whole of a click coroutine, including its 0.5 second wait, so taps in that
	/// window start nothing.
	/// </summary>
	bool isCalling = false;
	IEnumerator OnClickLeft(MasterData.CardMst cardMst)
	{
		isCalling = true;

        if (PlaySoloCharangeVoice(cardMst))
		{
            yield return null;
        }
        else
        {
			PlayUniversalVice(cardMst);
		}

        // 経過時間 < 指定時間
        yield return new WaitForSeconds(0.5f);
		isCalling = false;
	}

	IEnumerator OnClickRight(MasterData.CardMst cardMst)
	{
		isCalling = true;

		// スキルボイス再生
		if(PlaySkillVoice(cardMst))
		{
			yield return null;
		}
		else
		{
			PlayUniversalVice(cardMst);
		}

        // 経過時間 < 指定時間
        yield return new WaitForSeconds(0.5f);
		isCalling = false;
	}

    //　ソロ楽曲衣装のユニット名呼びかけボイス再生
    bool PlaySoloCharangeVoice(MasterData.CardMst cardMst)
	{
		//　ソロ楽曲衣装の所属グループ検索
		MasterStatus ms = MasterStatus.Instance;
		Hashtable list = ms.GetPerformMusicalGroupList();
		// Returns true at the first group, in the Hashtable's unordered enumeration, that has an
		// MC record for this card, and false if none does.
		foreach(MasterData.PerformMusicalGroup pg in list.Values)
		{
			MasterData.PerformPubliclyMcCard ppm = ms.GetPerformPubliclyMcCardMst(cardMst.card_mst_id, pg.sound_cpk);
			if(ppm == null) continue;
			int voiceId = ppm.mc_voice_id;
			_voicePlayer.PlaySoloVoice(voiceId, cardMst.character_mst_id);
			return true;
		}
		return false;
	}

	// スキル用のボイスの再生
	bool PlaySkillVoice(MasterData.CardMst card)
	{
		// A voice id set on the card master wins and is played with true; otherwise one is derived
		// from the user's own copy of the card and played with false.
		if(card.skill_voice_id != 0)
		{
			_voicePlayer.PlaySkillVoice(card.skill_voice_id, card.character_mst_id, true);
			return true;
		}

		int voiceId = GetSkillVoiceId(card);
		if(voiceId != 0)
		{
            _voicePlayer.PlaySkillVoice(voiceId, card.character_mst_id, false);
            return true;
		}

		return false;
	}

	int GetSkillVoiceId(MasterData.CardMst card)
	{
		CardData cardData = UserStatus.Instance.GetCardPictorial(card.card_mst_id);

		// 0 means no voice: it is returned when the card is not in the user's pictorial list or
		// its skill is disabled; otherwise the first skill's effect type picks the id.
		if((cardData == null)||(!cardData.isSkillEnable)) return 0;
		return Rhythm.RhythmSkillController.EffectType2VoiceId(cardData.skill[0].type);
	}

	//　汎用ボイス　
	bool PlayUniversalVice(MasterData.CardMst cardMst)
	{
		int characterId = cardMst.character_mst_id;

		// Only main-cast characters get a generic voice; for others nothing plays, and the click
		// still holds its 0.5 second lock.
		if (!CharacterData.IsMaincast(characterId))
		{
			return false;
		}

		// NextDouble is in [0, 1), so the index is 0..10; for example 0.95 * 11 = 10.45 truncates
		// to 10.
		int index = (int)(rand.NextDouble() * voiceAssetNameList.Length);
		string cueSheetName = AdxSoundManager.CueSheetName[1];
		string cueName = AdxSoundManager.GetVoiceCueName(characterId, voiceAssetNameList[index], "sv_");
		// The cue sheet and cue are set on the shared source before Play, replacing whatever it
		// last played.
		m_voice.cueSheet = cueSheetName;
		m_voice.cueName = cueName;
		m_voice.volume = 1.0f;
		m_voice.Play();

		return true;
	}

	public void OnLongPressCard()
	{
		if(! this.enabled)
		{
			return;
		}

		// Hides every dialog part, shows the base sprite resized to 380 by 440 along with the
		// TestBase part, and opens the dialog; OnClickTestBtnToClose closes it.
		this.DialogBuilder().PartsAllActive(false).PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(380f, 440f)).PartsActive<SystemSearchObject>("TestBase", true).Open(0f);
	}

	public void OnClickTestBtnToClose()
	{
		this.DialogBuilder().Close();
	}

	private void OnDrag(Vector2 delta)
	{
		if (! this.enabled || this.m_isDrag || this.m_isChange)
		{
			return;
		}

		// Only a move of more than 32 units along x in a single event counts; each smaller delta
		// is ignored on its own, not summed.
		if (Mathf.Abs(delta.x) <= 32f)
		{
			return;
		}

		DorviTra.DRAG_DIRECTION direction;
		// Dragging left shows the next card and dragging right the previous one, since
		// ChangeCharaTexBase maps LEFT to +1 and RIGHT to -1.
		if (delta.x < 0f)
		{
			direction = DorviTra.DRAG_DIRECTION.LEFT;
		}
		else
		{
			direction = DorviTra.DRAG_DIRECTION.RIGHT;
		}

		this.ChangeCharaTexBase(direction);

		// Stays set until OnDragOut, so a single drag triggers at most one change.
		this.m_isDrag = true;
	}

	public void OnDragOut(GameObject draggedObject)
	{
		this.m_isDrag = false;
	}

	/// <summary>
	/// Steps the index with wraparound and builds the incoming card on a new clone offset by
	/// distance. It then tweens both clones by distance.x. With the template at x = 0 and LEFT,
	/// distance.x is 1136: the new clone starts at 1136 and moves to 0, while the current one moves
	/// from 0 to -1136.
	/// </summary>
	private void ChangeCharaTexBase(DorviTra.DRAG_DIRECTION dire)
	{
		this.DispGuardMaskLayer(true, 1.0f / 255.0f, null);

		this.m_isChange = true;
		this.m_time = this.cardChangeTime;

		Vector3 distance = Vector3.zero;
		if (dire == DorviTra.DRAG_DIRECTION.LEFT)
		{
			distance = this.m_charaTexBase.transform.localPosition + new Vector3(1136f, 0f, 0f);

			this.m_deckCardIdx++;

			// With a 3-card deck, index 2 moves to 3 and wraps to 0; going the other way, index 0
			// wraps to 2.
			if (this.m_deckCardIdx >= this.m_deckCardList.Count)
			{
				this.m_deckCardIdx = 0;
			}
		}
		else
		{
			distance = this.m_charaTexBase.transform.localPosition + new Vector3(-1136f, 0f, 0f);

			this.m_deckCardIdx--;

			if (this.m_deckCardIdx < 0)
			{
				this.m_deckCardIdx = this.m_deckCardList.Count - 1;
			}
		}

		GameObject gameObject = (GameObject)Object.Instantiate(this.m_charaTexBase);
		gameObject.transform.parent = this.m_charaTexBase.transform.parent;
		gameObject.transform.localPosition = this.m_charaTexBase.transform.localPosition + distance;
		gameObject.transform.localScale = this.m_charaTexBase.transform.localScale;
		// Unity's Instantiate adds a (Clone) suffix to the name, so the clone is renamed to match
		// the template.
		gameObject.name = "CharaTexBase";

		this.m_nextCharaTexBaseMain = gameObject.transform.GetSafeComponent<HomeCharaTexBaseMain>();
		this.m_nextCharaTexBaseMain.Setting(this.m_deckCardList[this.m_deckCardIdx]);
		this.m_nextCharaTexBaseMain.gameObject.SetActive(true);

		this.m_currentCharaTexBaseMain.TweenMoveLR(this.m_charaTexBase.transform.localPosition.x, this.m_charaTexBase.transform.localPosition.x - distance.x, null);
		// Only the incoming clone's tween gets the finish callback, so the swap and cleanup run
		// once per change.
		this.m_nextCharaTexBaseMain.TweenMoveLR(gameObject.transform.localPosition.x, gameObject.transform.localPosition.x - distance.x, new EventDelegate.Callback(this.OnFinishedTweenMoveCharaTexBase));
	}

	/// <summary>
	/// Finishes a change: the outgoing clone is destroyed and the incoming one becomes current. The
	/// shown card data and the timer are then updated to match the new index.
	/// </summary>
	public void OnFinishedTweenMoveCharaTexBase()
	{
		Object.Destroy(this.m_currentCharaTexBaseMain.gameObject);
		this.m_currentCharaTexBaseMain = this.m_nextCharaTexBaseMain;

		this.m_dispCardData = this.m_deckCardList[this.m_deckCardIdx];

		this.m_time = this.cardChangeTime;

		// 切り替え時にビカッとなるのを防ぐために少しだけ遅延させる
		this.m_destroyTime = 0.1f;
		base.AddTask(new UpdateSystemCtrl.TaskDelegate(this.UpdateWaitDestroy), null, null);
	}

	/// <summary>
	/// Counts down m_destroyTime and returns true once it reaches zero, after clearing m_isChange
	/// and calling DispGuardMaskLayer with false, so changes can start again.
	/// </summary>
	private bool UpdateWaitDestroy(object value)
	{
		this.m_destroyTime -= Time.deltaTime;
		if (this.m_destroyTime > 0f)
		{
			return false;
		}

		this.m_isChange = false;
		this.DispGuardMaskLayer(false, 0.5f, null);

		return true;
	}

	/// <summary>
	/// The right button moves forward like a left drag and plays the shared sound effect; it is
	/// ignored while a change is running.
	/// </summary>
	public void OnClickChangeR()
	{
		if (this.m_isChange)
		{
			return;
		}

		ChangeCharaTexBase(DorviTra.DRAG_DIRECTION.LEFT);

		Singleton<ValreTo>.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false);
	}

	/// <summary>
	/// The left button steps back like a right drag, with the same sound and the same guard.
	/// </summary>
	public void OnClickChangeL()
	{
		if (this.m_isChange)
		{
			return;
		}

		this.ChangeCharaTexBase(DorviTra.DRAG_DIRECTION.RIGHT);

		Singleton<ValreTo>.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false);
	}
}
