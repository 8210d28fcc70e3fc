/*
 * Plays one character's reaction when it is tapped in the tap game. Start sets up a half-second
 * hop, makes sure the character has IdolCtrl and AdxSoundPlay components, and, if a TapGameGui is
 * found, registers that GUI's count handler as the click callback. OnClickBody runs the callback
 * and then a timed coroutine: spotlight, hop with a smile, voice and emote icon, then icon removal
 * together with the GUI's present check. The spotlight is turned off afterwards. The voice branch
 * reads the leader card from TapGameController's static game data.
 */
using UnityEngine;
using System.Collections;
using System;

public class SDCharaAction : MonoBehaviour
{
	public GameObject baloonObj;
	public TweenPosition bodyJumpTw;
    private EventDelegate clickCallback;

    private AdxSoundPlay adx = null;

    private bool isIdolCanTap = false;
    private TimeSpan pastTime;
    private DateTime reloadTime;
    /// <summary>
    /// Three-second window that Update uses to clear isIdolCanTap after reloadTime.
    /// </summary>
    private TimeSpan allowTapSpan = new TimeSpan(0, 0, 3);

    private UITexture iconTexture;
    // Rhythm.TapGameGui
    private Rhythm.TapGameGui tapGameGui;

	private GameObject spotlight;

    private IdolCtrl idolCtrl;

	private UITweener tweenerSpotlight;
    private TextureAssetCallBack textureAssetCallback;

    void Update() {
        if (this.isIdolCanTap) {
            this.pastTime = DateTime.Now - this.reloadTime;
            if (this.pastTime > this.allowTapSpan) {
                this.isIdolCanTap = false;
            }
        }
    }

	// Use this for initialization
	void Start ()
	{
        AssetbundleLoader.UnloadUnusedAssets();
		if (this.gameObject.GetComponent<TweenPosition> () == null) {
						this.gameObject.AddComponent<TweenPosition> ();
				}
		// The tween goes from the current local position to 20 units higher. The curve below, with
		// keyframes 0, 1 and 0, peaks at the midpoint, so the character rises 20 units and returns
		// within the 0.5 s duration.
		this.gameObject.GetComponent<TweenPosition> ().from.x = this.transform.localPosition.x;
		this.gameObject.GetComponent<TweenPosition> ().from.y = this.transform.localPosition.y;
		this.gameObject.GetComponent<TweenPosition> ().to.x = this.transform.localPosition.x;
		this.gameObject.GetComponent<TweenPosition> ().to.y = this.transform.localPosition.y + 20;

        if (this.baloonObj == null) {
            this.baloonObj = this.gameObject;
        }
        if (this.bodyJumpTw == null) {
            this.bodyJumpTw = this.gameObject.GetComponent<TweenPosition>();
        }
        // Fires when the hop ends, so OnFinsihed returns the face to normal after every jump.
        this.bodyJumpTw.AddOnFinished(new EventDelegate.Callback(this.OnFinsihed));
        this.bodyJumpTw.duration = 0.5f;
        this.bodyJumpTw.animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        if (this.GetComponent<IdolCtrl>() == null) {
            this.gameObject.AddComponent<IdolCtrl>();
        }
        this.idolCtrl = this.gameObject.GetComponent<IdolCtrl>();

        // AdxSoundPlay
        if (this.GetComponent<AdxSoundPlay>() == null) {
            this.gameObject.AddComponent<AdxSoundPlay>();
        }
        adx = GetComponent<AdxSoundPlay>();
        // UIRoot
        UIRoot root = FindObjectOfType( typeof (UIRoot) ) as UIRoot;

        if ( root != null &&
             root.gameObject.transform.Find("GameGui") != null &&
                root.gameObject.transform.Find("GameGui").GetComponent<Rhythm.TapGameGui>() != null )
        {
            // TapGameGui
            tapGameGui = (root.gameObject.transform.Find("GameGui"))
                                .GetComponent<Rhythm.TapGameGui>();
            // Only characters under a UIRoot that has a GameGui with a TapGameGui get a callback.
            // For the rest, a click plays the animation without changing the count.
            this.SetClickCallback( new EventDelegate.Callback( tapGameGui.OnChangeCountLabel ) );
        }
	}
	
    /// <summary>
    /// Sets the hop to play once, so it ends after its current run instead of repeating.
    /// </summary>
    public void StopAnimation() {
        if (this.bodyJumpTw != null) {
            this.bodyJumpTw.style = UITweener.Style.Once;
        }
        return;
    }

	/// <summary>
	/// The count callback runs before the animation starts, so the present decision already exists
	/// when playAnimations reaches ShowGetPresentAnimation 1.8 s later.
	/// </summary>
	public void OnClickBody ()
	{
        AssetbundleLoader.UnloadUnusedAssets();
        if ( clickCallback != null ) {
            clickCallback.Execute();
        }

        // 飼育演出
        StartCoroutine(playAnimations());

        this.reloadTime = DateTime.Now;
	}

    /// <summary>
    /// Timing from the tap: spotlight at 0, hop at 0.7 s, voice and icon at 0.8 s, icon removal and
    /// present at 1.8 s, spotlight shutdown starting at 2.3 s.
    /// </summary>
    private IEnumerator playAnimations() {
        // Spotlight 
        playSpotLight();
        yield return new WaitForSeconds(0.7f); // 0.7
        // Jump & Change a smile face.
        playJumpAndSmile();
        yield return new WaitForSeconds(0.1f); // 0.1
        // play Idol voice.
        playVoice();
        // Icon
        playIcon();

        yield return new WaitForSeconds(1.0f); // 1.0
        // Icon Delete
        iconDelete();
        // Show "You get present."
        if (tapGameGui != null) {
            tapGameGui.ShowGetPresentAnimation();
        }
        yield return new WaitForSeconds(0.5f);
        // Spotlight Off.
        onSpotlightFinished();
    }

    private void playIcon() {
        if (this.transform.FindChild("icon") != null) {
            iconTexture = this.transform.SafeFind("icon").GetSafeComponent<UITexture>();

            textureAssetCallback = new TextureAssetCallBack(
                ref iconTexture,
                "rhythm_emo_0" + UnityEngine.Random.Range(1, 6),
                texture => {
                    iconTexture.gameObject.SetActive( true);
                });
        }
    }

    private void iconDelete() {
        if ( this.iconTexture != null ) {
            this.iconTexture.gameObject.SetActive( false );
            this.iconTexture.mainTexture = null;
        }
    }

    private void playJumpAndSmile() {
        this.bodyJumpTw.style = UITweener.Style.Once;
        this.bodyJumpTw.ResetToBeginning();
        this.bodyJumpTw.PlayForward();
	    this.baloonObj.SetActive(true);
        UITweener tweener = this.baloonObj.GetSafeComponent<UITweener>();
	    tweener.ResetToBeginning();
	    tweener.PlayForward();
	    this.baloonObj.GetComponent<IdolCtrl> ().ChangeFace (IdolCtrl.FACE_TYPE.SMILE);
    }

    private void playVoice()
    {
        // The leader's own character plays a skill voice: the card's ex-skill voice if set,
        // otherwise the awakening source's skill voice when that applies, otherwise the fixed
        // SET_09 voice.
        if (idolCtrl.GetSdCharaId() == Rhythm.TapGameController.getGameData().m_leaderCard.characterId)
        {
            CardData cardPictorial = Singleton<UserStatus>.GetInstance().GetCardPictorial(Rhythm.TapGameController.getGameData().m_leaderCard.mstId);
            // 上限解放スキルボイスIDが有効だったらボイス一覧ボタンで再生したのと同じものを再生し、
            // 上限解放スキルボイスIDが無効だったら従来どおりの決まり文句ボイスを再生する
            if (cardPictorial.exSkillVoiceID != 0) { // 上限解放スキルボイスIDが有効だったら
                Rhythm.TapGameController.soundCtrl.PlaySkillVoice(cardPictorial.characterId, cardPictorial.exSkillVoiceID);
            }
            else
            {
                MasterData.CardMst srcMst = Singleton<MasterStatus>.GetInstance().GetCardMst(cardPictorial.awakeOriginalId);
                if (cardPictorial.isAlreadyAwake && cardPictorial.isOriginSeleted() && (srcMst.skill_voice_id != 0))
                {
                    Rhythm.TapGameController.soundCtrl.PlaySkillVoice(srcMst.character_mst_id, srcMst.skill_voice_id);
                }
                else
                {
                    int voiceId = Rhythm.RhythmSkillController.EffectType2VoiceId(SkillEffectType.SET_09);
                    AdxSoundManager.GetInstance(true).PlayVoice(cardPictorial.characterId, voiceId ,"sv_");
                }
            }
        }
        else
        {
            // Band or others
            adx.adxCueName = "sv_" + idolCtrl.GetSdCharaId().ToString("00") + "601";
            adx.adxCueSheet = AdxSoundManager.CueSheetType.VOICE;
            adx.Play();
        }
    }

	private void playSpotLight ()
	{
		// A new spotlight is instantiated on every tap; the previous copy is destroyed first, so
		// each character leaves at most one under the parent.
		if (this.spotlight != null) {
			Destroy (this.spotlight);
		}
		this.spotlight = (GameObject)Instantiate ((GameObject)Resources.Load ("DORVELIO/Common/Spotlight"));
		this.spotlight.transform.parent = this.transform.parent;
		// Placed under the character's parent, 10 units left of and 98 units above the character.
		this.spotlight.transform.localPosition = new Vector3 (this.transform.localPosition.x - 10, this.transform.localPosition.y + 98, 0);
		this.spotlight.transform.localScale = new Vector3 (1, 1, 1);
		this.tweenerSpotlight = this.spotlight.GetComponent<UITweener> ();
	}

    private void onSpotlightFinished ()
	{
        StartCoroutine(SpotlightOff());
	}

    /// <summary>
    /// After 1.5 s, both beams slide back in 0.1 s, about 3.9 s after the tap. SpotlightDelete
    /// hides the spotlight when Spotlight1 finishes.
    /// </summary>
    private IEnumerator SpotlightOff() {
        yield return new WaitForSeconds(1.5f);
		this.tweenerSpotlight.transform.FindChild ("Spotlight1").GetComponent<TweenPosition> ().duration = 0.1f;
		this.tweenerSpotlight.transform.FindChild ("Spotlight2").GetComponent<TweenPosition> ().duration = 0.1f;
		this.tweenerSpotlight.transform.FindChild ("Spotlight1").GetComponent<TweenPosition> ().PlayReverse ();
		this.tweenerSpotlight.transform.FindChild ("Spotlight2").GetComponent<TweenPosition> ().PlayReverse ();
		this.tweenerSpotlight.transform.FindChild ("Spotlight1").GetComponent<TweenPosition> ().SetOnFinished (new EventDelegate.Callback (this.SpotlightDelete));
    }

	private void SpotlightDelete ()
	{
		this.spotlight.gameObject.SetActive (false);
	}

	public void OnFinsihed ()
	{
		if (this.baloonObj != null) {
			this.baloonObj.GetComponent<IdolCtrl> ().ChangeFace (IdolCtrl.FACE_TYPE.NORMAL);
		}
	}
	
	/// <summary>
	/// Rebuilds the delegate from the target and method name. The target must be a MonoBehaviour,
	/// or the cast passes null.
	/// </summary>
	public void SetClickCallback ( EventDelegate.Callback cb_ )
	{
		clickCallback = new EventDelegate();
		clickCallback.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
	}
}
