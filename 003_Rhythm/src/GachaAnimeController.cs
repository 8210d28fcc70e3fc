/*
 * Plays the card-draw reveal as a coroutine. PlayGacha sets up the binder controller from a
 * GachaEffectData and waits for it to call OnFinishGacha. It then creates prefab instances from
 * m_animePrefab, one after another, for the intro, for each card's open and show, or for a single
 * combined results screen. RequestSkip and RequestAllSKip only set flags, and the coroutine checks
 * those flags between frames. Textures come from an optional preloaded wrapper, or else through
 * TextureAssetCallBack. A mask camera under the sound manager has its depth lowered for the whole
 * run and restored at the end, after callbackFinish has been called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaAnimeController : MonoBehaviour {
	public GachaGrindAnimeController m_gachaAnimeCtrl;
	public GameObject[] m_animePrefab = new GameObject[3];
	public GameObject m_skipButton;
	public GameObject m_skipAllButton;
	public GachaAnimeBase m_gachaAnimeBase;

	/// <summary>
	/// Replaced on every PlayGacha call. When it is null, or has no texture under the requested
	/// name, SetupTexture builds a TextureAssetCallBack instead.
	/// </summary>
	private TextureLoderWrapper m_textureLoderWrapper = null;
	public delegate void CallbackFinish();

	// Skipフラグ
	private bool m_skipFlag;
	/// <summary>
	/// Set by RequestAllSKip and cleared at the start of each PlayGacha. After a run, IsAllSkip
	/// reports whether the player skipped everything.
	/// </summary>
	private bool m_skipAllFlag;
	private bool m_sheetListEffectSkipFlag;
	/// <summary>
	/// Set by OnFinishGacha. PlayGacha hands that callback to m_gachaAnimeCtrl.Setting and waits
	/// for this flag before it creates the intro.
	/// </summary>
	private bool m_finishEffect;

	// Use this for initialization
	private void Start () {
	}

	// 全てスキップを行ったかどうか
	public bool IsAllSkip() {
		return m_skipAllFlag;
	}

	public void RequestSkip() {
		m_skipFlag = true;
	}

	public void RequestAllSKip() {
		m_skipAllFlag = true;
	}

	/// <summary>
	/// A texture already held by the wrapper is used directly. Otherwise the texture reference and
	/// name are handed to TextureAssetCallBack.
	/// </summary>
	private void SetupTexture(ref UITexture texture, string name) {
		if (m_textureLoderWrapper != null && m_textureLoderWrapper.GetTexture(name) != null) {
			texture.mainTexture = (Texture)m_textureLoderWrapper.GetTexture(name);
		} else {
			new TextureAssetCallBack( ref texture,  name, null );
		}
	}

	/**
	 * ガチャ演出再生
	 */
	public IEnumerator PlayGacha(GachaEffectData gachaEffectdata, CallbackFinish callbackFinish, TextureLoderWrapper textureLoderWrapper = null)
	{
		// Kept for every SetupTexture call during this run. With the default null, every texture
		// goes through TextureAssetCallBack.
		m_textureLoderWrapper = textureLoderWrapper;
		// バインダーのめくれエフェクトを変更
		m_gachaAnimeCtrl.SwichUnderPaper(gachaEffectdata.mekuriEffectType);
		// ボードの色を変更
		m_gachaAnimeCtrl.SetBoardColor(gachaEffectdata.GetBoradColor());
		// レアを設定
		m_gachaAnimeCtrl.SetGachaGrade(gachaEffectdata.GetGachaGrade());
		// Cleared here so that skip requests left over from an earlier run cannot cut this one
		// short.
		m_skipFlag = false;
		m_skipAllFlag = false;
		m_sheetListEffectSkipFlag = false;

		// シートのレア度で並び変え
		gachaEffectdata.cardEffectData.Sort(delegate(GachaCardEffectData a, GachaCardEffectData b) {
			// b.index - a.index sorts by descending index. For example, indices 0, 2, 1 become 2,
			// 1, 0, so cardEffectdata[0] is the highest-index sheet.
			return b.index - a.index;
		});
		
		// When the mask camera exists, it is switched to clear-flag color mode and its depth is
		// forced to -5. Its old depth is restored after the reveal. oldDepth is only read when _tr
		// is not null.
		Transform _tr = AdxSoundManager.GetInstance().transform.FindChild("MaskCamera");
		float oldDepth = -1;
		if(_tr != null) {
			_tr.gameObject.GetSafeComponent<LetterBoxMask>().SetClearFlagColor();
			oldDepth = _tr.gameObject.camera.depth;
			_tr.gameObject.camera.depth = -5;
		}

		// 起動を待つ
		yield return null;

		Animation _animObs = null;
		List<GachaCardEffectData> cardEffectdata = gachaEffectdata.cardEffectData;

		// The WhiteOut tween is hidden and passed to the binder controller, which uses it for its
		// own sequence.
		TweenAlpha ta = m_gachaAnimeCtrl.transform.FindChild("WhiteOut").transform.GetComponent<TweenAlpha>();
		ta.gameObject.SetActive( false );
		m_finishEffect = false;
		m_gachaAnimeCtrl.Setting( 
			OnFinishGacha,
			ta);
		while( m_finishEffect == false ) {
			yield return null;
		}

		GameObject _obj = null;
		// The intro uses prefab 0. _obj is still null, so nothing is destroyed. Passing isRoot
		// true leaves the profile rotation tweens at their normal durations.
		MakeAnimePrefab(0, ref _obj);
		SetProfileTexture(cardEffectdata, _obj, true, cardEffectdata[0]);
		_animObs = _obj.GetComponent<Animation>();

		// 裏テクスチャ対応
		if(true) {
			string _texturePath = GetBackGroundTexturePath( gachaEffectdata );
			UITexture _texture = _animObs.transform.FindChild("Bg").GetComponent<UITexture>();
			this.SetupTexture(ref _texture, _texturePath);
		}

		// The clip name depends on the card count. For example, 10 cards play
		// "GachaAnimeInCard10", so the intro prefab needs one clip per possible count.
		_animObs.Play("GachaAnimeInCard" + cardEffectdata.Count);
		// アニメーションが終わるまで処理を返さない
		while( _animObs.isPlaying ) {
			yield return null;

			// OnFinishCallbackが呼ばれたら.
			if( m_gachaAnimeCtrl.gameObject.activeSelf ) {
				m_gachaAnimeCtrl.gameObject.SetActive( false );
			}
		}

		// スキップ可能画像を含めた登場場面の表示が終了したら、スキップ可能状態にする
		// ただしスキップボタンのスキップアニメーション中は入らないようにする・ここでスキップボタンを押下されてしまうと挙動がおかしくなる

		// スキップボタンを表示
		m_skipButton.SetActive(true);

		if(m_skipAllButton != null)
		{
			// マルチガチャ前提で 1枚しかない時はボタンを表示させない
			m_skipAllButton.SetActive(gachaEffectdata.cardEffectData.Count > 1);
		}

		// None shows no cards. Solo, or any draw with exactly one card, is revealed card by card.
		// For example, an All draw with a single card still takes the per-card path. All and Max
		// with several cards use the combined prefab 2.
		if(gachaEffectdata.effectType == GachaEffectData.EffectType.None) {
			// 無し
		} else if (( gachaEffectdata.effectType == GachaEffectData.EffectType.Solo ) || (cardEffectdata.Count == 1)) {
			// １枚ごとに披露

			for(int index = 0; index < cardEffectdata.Count; ++index) {
				GachaCardEffectData ced = cardEffectdata[index];

				if(m_sheetListEffectSkipFlag == false) {
					// The first card reuses the intro instance. Each later card replaces _obj with
					// a fresh prefab 0, and isRoot false zeroes its rotation tween durations.
					if( index != 0 ) {
						MakeAnimePrefab(0, ref _obj);
						SetProfileTexture(cardEffectdata, _obj, false, cardEffectdata[index]);
					}

					m_skipFlag = false;
					_animObs = _obj.GetComponent<Animation>();

					// 裏テクスチャ対応
					string _texturePath = GetBackGroundTexturePath( gachaEffectdata ) ;
					UITexture _texture = _animObs.transform.FindChild("Bg").GetComponent<UITexture>();
					this.SetupTexture(ref _texture, _texturePath);

					// S,Openはシート専用で召喚用は存在しない
					// 通常はSだが－箇所「S」を無くす事で「Open#」と同じ置き方になる
					string sheetType = ced.isSpot == false ? string.Empty : "s";
					// For example, sheet index 3 plays "GachaCardOpen3s" when it is a spot sheet
					// and "GachaCardOpen3" otherwise.
					_animObs.Play("GachaCardOpen" + ced.index + sheetType);

					// アニメーションが終わるか、スキップフラグがオンになるまで処理を返さない
					while(_animObs.isPlaying && m_skipFlag == false && m_skipAllFlag == false) {
						yield return null;
					}

					/** スキップ時にSE再生 */
					if(m_skipFlag){
						AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03",false);
					}

					if(m_skipAllFlag) {
						/** スキップ時にSE再生 */
						AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03",false);
						break;
					}
				}

				// 次を表示する前にShow演出のスポットライトが再生されていた場合は止める
				var spotlightPlayback = _animObs.transform.FindChild("SE_Spotlight").GetComponent<AdxSoundPlay>().m_CriAtomExPlayback;
				if (spotlightPlayback != null)
					spotlightPlayback.Value.Stop();

				// Prefab 1 replaces the open instance. SetCardShowStatus turns on the rarity
				// effects and starts the show clip.
				MakeAnimePrefab(1, ref _obj);
				_animObs = _obj.GetComponent<Animation>();
				SetCardShowStatus(_animObs, ced.card, ced.isNew);
				// The flag is cleared after this 0.4 s wait, so a skip pressed during the wait is
				// discarded.
				yield return new WaitForSeconds(0.4f);

				m_skipFlag = false;

				// アニメーションが終わるか、スキップフラグがオンになるまで処理を返さない
				while(_animObs.isPlaying && m_skipFlag == false && m_skipAllFlag == false) {
					yield return null;
				}

				/** スキップ時にSE再生 */
				if(m_skipFlag){
					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03",false);
				}

				// Skip-all during the show step also ends the loop, leaving the remaining cards
				// unshown.
				if(m_skipAllFlag) {
					/** スキップ時にSE再生 */
					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03",false);
					break;
				}
			}
		} else {
			// まとめて披露
			MakeAnimePrefab(2, ref _obj);
			GachaShowResultAll showResult = _obj.GetComponent<GachaShowResultAll>();
			showResult.Init(cardEffectdata);

			// In the combined view only m_skipFlag ends the wait, and skip-all is not checked.
			// After a skip, the results stay up for one more second before the sound plays.
			m_skipFlag = false;
			_animObs = _obj.GetComponent<Animation>();
			_animObs.Play();

			// アニメーションが終わるか、スキップフラグがオンになるまで処理を返さない
			while(_animObs.isPlaying && m_skipFlag == false) {
				yield return null;
			}

			// スキップ時１秒経ってから
			if(m_skipFlag) {
				yield return new WaitForSeconds(1.0f);
			}

			/** スキップ時にSE再生 */
			if(m_skipFlag){
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03",false);
			}

		}

		// Both skip buttons are hidden before the caller is notified.
		m_skipButton.SetActive( false );

		if(m_skipAllButton != null) {
			m_skipAllButton.SetActive( false );
		}

		// The caller is notified while the last instance is still on screen. That instance is
		// destroyed one frame later.
		callbackFinish();

		// 表示の準備が出来てから
		yield return null;

		// 演出を終了する
		GameObject.Destroy(_obj);

		AssetbundleLoader.UnloadUnusedAssets();

		// The camera is restored only when it was found at the start.
		if(_tr != null) {
			_tr.gameObject.GetSafeComponent<LetterBoxMask>().SetClearFlagDepth();
			_tr.gameObject.camera.depth = oldDepth;
		}
	}

	/**
	 * GachaEffectDataから背景テクスチャの取得
	 */
	private string GetBackGroundTexturePath(GachaEffectData _gachaEffectdata) {
		string texturePath;

		// Any grade other than red or yellow falls through to the blue background. For example,
		// GG_RED gives "gacha_bg_red".
		switch(_gachaEffectdata.GetGachaGrade())
		{
			default:
			case GachaEffectData.GachaGrade.GG_BLUE:	texturePath = "gacha_bg_blue";	break;
			case GachaEffectData.GachaGrade.GG_RED:		texturePath = "gacha_bg_red";	break;
			case GachaEffectData.GachaGrade.GG_YELLOW:	texturePath = "gacha_bg_yellow";	break;
		}

		return texturePath;
	}

	/**
	 * アニメーションしているプレハブを作成する
	 */
	private void MakeAnimePrefab(int type, ref GameObject obj)
	{
		// ガチャアニメ中のスキップ不具合・ガチャアニメを新規作成する時も古いガチャアニメを削除するようにする
		if(obj != null) {
			// Destroying the instance passed by ref keeps at most one animation instance alive at
			// a time. type indexes m_animePrefab: 0 for intro and open, 1 for show, 2 for the
			// combined view.
			GameObject.Destroy( obj );
		}
		GameObject animePrefab = m_animePrefab[type];
		obj = (GameObject)GameObject.Instantiate(animePrefab);
		Transform tr = obj.transform;
		// Each instance is parented here with its local position and scale reset, so the prefab's
		// own offset is not used.
		tr.parent = this.transform;
		tr.localPosition = new Vector3(0, 0, 0);
		tr.localScale = new Vector3(1, 1, 1);
		obj.SetActive(true);

		// Tweenが始まったら裏面とかを設定するので駄目
		foreach( UITweener ut in obj.GetComponentsInChildren<UITweener>( true ) ) {
			ut.isNoControllStartTween = true;
		}
	}

	public void OnFinishGacha() {
		m_finishEffect = true;
	}

	/**
	* プロフィール画像設定
	*/
	private void SetProfileTexture(List<GachaCardEffectData> cardEffectList, GameObject _objAnim, bool isRoot, GachaCardEffectData openData) {
		// Every sheet's ProfileAnime{index} child gets its grade's tint and the image opt.img +
		// "_1". For example, grade C gives "gacha_mekuri2_silver_1". Only the sheet being opened
		// also fills the six-image open animation.
		for(int index = 0; index < cardEffectList.Count; ++ index) {
			GachaCardEffectData e = cardEffectList[index];
			Transform _child = _objAnim.transform.SafeFind("ProfileAnime" + e.index);
			if(isRoot == false) {
				// For sheets after the intro, duration 0 makes the rotation tween finish at once.
				TweenRotation tweenRot = _child.GetSafeComponent<TweenRotation>();
				tweenRot.duration = 0;
			}

			GachaCardEffectData.ProfileOpt opt = e.GetProfileOpt();

			{
				UITexture _texture = _child.GetSafeComponent<UITexture>();
				_texture.color = new Color(opt.r, opt.g, opt.b);
				string _path = opt.img + "_" + 1;
				SetupTexture(ref _texture, _path);
			}

			if(openData.index == e.index) {
				_child = _objAnim.transform.SafeFind("ProfileAnimeOpen");
				// Children ProfileAnimeA0 to A5 receive images _1 to _6, and the tint is fully
				// opaque.
				for(int i2 = 0; i2 < 6; ++ i2) {
					int imageNum = i2 + 1;
					Transform _childOpen = _child.SafeFind("ProfileAnimeA" + i2);
					UITexture _texture = _childOpen.GetSafeComponent<UITexture>();
					_texture.color = new Color(opt.r, opt.g, opt.b, 1);
					string _path = opt.img + "_" + imageNum;
					SetupTexture(ref _texture, _path);
				}
			}
		}
	}

	/**
	 * カード表示
	 */
	private void SetCardShowStatus(Animation _obj, CardData _cardData, bool _isNew)
	{
		// All rarity effects are turned off first. Then at most one is turned back on, and N
		// leaves all of them off. NewCard is shown only for new cards.
		GameObject rareEffect = _obj.transform.SafeFind("Rare").gameObject;
		GameObject srareEffect = _obj.transform.SafeFind("SR").gameObject;
		GameObject urareEffect = _obj.transform.SafeFind("UR").gameObject;
		GameObject newCardEffect = _obj.transform.SafeFind("NewCard").gameObject;

		rareEffect.SetActive(false);
		srareEffect.SetActive(false);
		urareEffect.SetActive(false);

		newCardEffect.SetActive( _isNew );

		switch (_cardData.rarity)
		{
			case CardData.RARITY.N : 	break;
			case CardData.RARITY.R : 	rareEffect.SetActive(true); break;
			case CardData.RARITY.SR : 	srareEffect.SetActive(true); break;
			case CardData.RARITY.UR : 	urareEffect.SetActive(true); break;
		}

		GameObject iconImage = _obj.transform.SafeFind ("CardNormal").gameObject;
		UITexture texture = null;
		texture =  iconImage.GetSafeComponent<UITexture>();
		// The large icon is always loaded through TextureAssetCallBack and never from the preload
		// wrapper.
		new TextureAssetCallBack( ref texture, _cardData.fileIconL, null );
		
		string _type = string.Empty;
		switch (_cardData.rarity)
		{
			case CardData.RARITY.N : 	_type = "Normal"; break;
			case CardData.RARITY.R : 	_type = "Rare"; break;
			case CardData.RARITY.SR : 	_type = "SRare"; break;
			case CardData.RARITY.UR : 	_type = "URare"; break;
		}
		// For example, SR plays "GachaAnimeSRare". A rarity outside the four cases leaves _type
		// empty, so "GachaAnime" is played. PlayGacha polls this Animation's isPlaying.
		_obj.Play("GachaAnime" + _type);
	}
}
