/*
 * Drives a two-stage page-peel reveal. Setting plays the intro clip "mekuri00", and once it stops,
 * Update moves to step 2, freezes the grind clip at its first frame and turns the collider on.
 * While the player holds and drags, DragAction turns drag distance into the frozen clip's
 * normalized time. Past a threshold it lets the clip play forward, hides the effects and starts
 * the fade, and Update then calls the finish callback once the clip and the fade have both
 * stopped. SwichUnderPaper must run before step 2 begins, because it chooses between the slow clip
 * "mekuri01" and the normal clip "mekuri02", and that choice is read when the clip is armed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// かんな擦るアニメ
/// </summary>
public class GachaGrindAnimeController : MonoBehaviour
{

	/// <summary>
	/// The clips are looked up by name, so this Animation must contain "mekuri00", "mekuri01" and
	/// "mekuri02".
	/// </summary>
	public Animation m_playAnime;
	/// <summary>
	/// The collider's enabled flag is the input gate: OnPress and DragAction do nothing while it is
	/// off. It is off from Setting until the intro ends, and again once a pull is decided.
	/// </summary>
	public BoxCollider m_colider;
	public GameObject m_infoAttention;
	public Transform m_underPaperBase;
	public SpriteRenderer m_boardSprite;
	public SpriteRenderer m_backGround;
	public SpriteRenderer m_topPaper;
	public GameObject m_gachaEffects;
	public GameObject m_binderEffects;
	public GameObject m_backGroundGray;
	public GameObject m_whiteOut;
	/// <summary>
	/// The four slots match the children "paper0" to "paper3" under m_underPaperBase.
	/// </summary>
	public GameObject[] m_underPaper = new GameObject[4];

	private bool m_isSlowAnimation;
	/// <summary>
	/// This baseline is added to the scrubbed time, so a fresh press (zero distance) already sits
	/// at 0.25 * 0.5 = 0.125 of the normal clip. The slow baseline gives 0.03125.
	/// </summary>
	private const float defaultPow = 0.25f;
	private const float defaultPow_slow = 0.0625f;

	/// <summary>
	/// m_isDecideSE limits the scrape sound to once per press. m_isDecidePlay is set once a drag
	/// passes its threshold. m_isFinishPlay makes the finish callback fire only once.
	/// </summary>
	private bool m_isDecideSE;
	private bool m_isDecidePlay;
	private bool m_isFinishPlay;
	private bool m_isDragging;

	public delegate void CallbackFinish ();
	private CallbackFinish m_callBackFinish;

	private TweenAlpha mFadeTweenAlpha = null;

	/// <summary>
	/// 1 while the intro clip plays, 2 while the page is interactive; Update ignores any other
	/// value.
	/// </summary>
	private int m_step;

	/// <summary>
	/// Drag origin in the centered 1136x640 space of GetMousePosition, recorded on each press.
	/// </summary>
	private Vector3 startPos;

	public void Setting ( CallbackFinish cb ,TweenAlpha ta )
	{
		gameObject.SetActive ( true );

		m_callBackFinish = cb;
		mFadeTweenAlpha = ta;

		//アニメパーツ初期化
		m_isDecideSE = false;
		m_isDecidePlay = false;
		m_isFinishPlay = false;
		m_isDragging = false;

		// Step 1 makes Update wait for "mekuri00" to stop before arming the drag. The collider
		// stays off until then, so early touches are ignored.
		m_step = 1;

		m_playAnime.Play ( "mekuri00" );
		m_colider.enabled = false;

		m_gachaEffects.gameObject.SetActive ( true );
	}

	// Use this for initialization
	void Awake ()
	{
	}

	// Use this for initialization
	void Start ()
	{

	}

	/// <summary>
	/// 図案選出
	/// </summary>
	/// <param name="type">Type.</param>
	public void SwichUnderPaper ( int type )
	{
		// Type 3 both picks the slow clip and shows paper3. A type outside 0..3 hides every paper.
		m_isSlowAnimation = type == 3;
		// The children are looked up only while slot 0 is empty, so the search runs on the first
		// call and the found objects are reused afterwards.
		if ( m_underPaper [ 0 ] == null ) {
			for ( int i = 0; i < m_underPaper.Length; i++ ) {
				m_underPaper [ i ] = m_underPaperBase.FindChild ( "paper" + i ).gameObject;
			}
		}
		for ( int i = 0; i < m_underPaper.Length; i++ ) {
			m_underPaper [ i ].SetActive ( type == i );
		}
	}

	/// <summary>
	/// 画板色で変更
	/// </summary>
	/// <param name="col">Col.</param>
	public void SetBoardColor ( Color32 col )
	{
		m_boardSprite.color = col;
	}

	/// <summary>
	/// アニメする背景の枠色
	/// </summary>
	/// <param name="_grade">Grade.</param>
	public void SetGachaGrade ( GachaEffectData.GachaGrade _grade )
	{
		string path = "DORVELIO/GachaMain/GachaEffect/";

		//すべてのエフェクトを非表示(必須)
		foreach ( Transform t in m_gachaEffects.transform ) {
			t.gameObject.SetActive ( false );
		}
		m_binderEffects.gameObject.SetActive ( false );
		m_whiteOut.gameObject.SetActive ( false );

		//デフォルトの背景設定(必須)
		Sprite setBackDefaultSprite = m_backGround.GetComponent <SpriteRenderer> ().sprite;
		// The gray background is requested for every grade. Blue then hides the gray layer, red
		// and yellow leave it active, and any other grade shows only the gray layer.
		new SpriteAssetCallBack ( ref setBackDefaultSprite, "gacha_bg_gray", OnLoadBackGroundGrayAssetBundleComplete );
		m_backGroundGray.gameObject.SetActive ( true );

		switch ( _grade ) {
		case GachaEffectData.GachaGrade.GG_BLUE:
			Sprite setBackSprite = m_backGround.GetComponent <SpriteRenderer> ().sprite;
			new SpriteAssetCallBack ( ref setBackSprite, "gacha_bg_blue", OnLoadBackGroundAssetBundleComplete );
			// The top paper is loaded directly from Resources under path. The effect children
			// eff_gacha_board1 to eff_gacha_board3 must exist under m_gachaEffects. Red adds the
			// white-out, and yellow adds both the binder and the white-out.
			m_topPaper.sprite = Resources.Load<Sprite> ( path + "mekuri_mekuri" );
			m_gachaEffects.transform.FindChild ( "eff_gacha_board1" ).gameObject.SetActive ( true );
			m_backGroundGray.gameObject.SetActive ( false );

			break;
		case GachaEffectData.GachaGrade.GG_RED:
			Sprite setBackSprite2 = m_backGround.GetComponent <SpriteRenderer> ().sprite;
			new SpriteAssetCallBack ( ref setBackSprite2, "gacha_bg_red", OnLoadBackGroundAssetBundleComplete );
			m_topPaper.sprite = Resources.Load<Sprite> ( path + "mekuri_mekuri2" );
			m_gachaEffects.transform.FindChild ( "eff_gacha_board2" ).gameObject.SetActive ( true );
			//white
			m_whiteOut.gameObject.SetActive ( true );
			break;
		case GachaEffectData.GachaGrade.GG_YELLOW:
			Sprite setBackSprite3 = m_backGround.GetComponent <SpriteRenderer> ().sprite;
			new SpriteAssetCallBack ( ref setBackSprite3, "gacha_bg_yellow", OnLoadBackGroundAssetBundleComplete );
			m_topPaper.sprite = Resources.Load<Sprite> ( path + "mekuri_mekuri3" );
			m_gachaEffects.transform.FindChild ( "eff_gacha_board3" ).gameObject.SetActive ( true );
			m_binderEffects.gameObject.SetActive ( true );
			m_whiteOut.gameObject.SetActive ( true );
			break;

		default:
			break;
		}
	}

	//BG読込コールバック
	public void OnLoadBackGroundGrayAssetBundleComplete ( Sprite _sprite )
	{
		// Receives the loaded gray sprite and puts it on the gray layer's renderer.
		m_backGroundGray.GetComponent <SpriteRenderer> ().sprite = _sprite;
	}

	//BG読込コールバック
	public void OnLoadBackGroundAssetBundleComplete ( Sprite _sprite )
	{
		m_backGround.GetComponent <SpriteRenderer> ().sprite = _sprite;
	}

	// Update is called once per frame
	void Update ()
	{
		switch ( m_step ) {
		case 1:
			// Once the intro stops, the grind clip starts at time 0 with speed 0. It holds its
			// first frame and only moves when OnPress or DragAction writes its time.
			if ( !m_playAnime.isPlaying ) {
				m_step = 2;

				string animPath = GetAnimationPath ( m_isSlowAnimation );
				m_playAnime.Play ( animPath );
				m_playAnime [ animPath ].time = 0.0f;
				m_playAnime [ animPath ].speed = 0.0f;
				m_colider.enabled = true;

				m_infoAttention.SetActive ( true );
				// The finger tween is restarted so the hint animates from its beginning each time
				// it appears.
				m_infoAttention.transform.FindChild ( "SpriteFinger" ).GetComponent <TweenPosition> ().ResetToBeginning ();
			}
			break;

		case 2:
			// DragAction runs before the hint check, so the time it writes this frame decides
			// whether the hint stays.
			if ( m_isDragging ) {
				DragAction ();
			}

			string animPath2 = GetAnimationPath ( m_isSlowAnimation );
			// The hint shows only while no pull is decided and the clip sits exactly at time 0,
			// that is, before any drag or after a release has rewound it. Any other time hides it.
			bool isStartTime = !m_isDecidePlay && m_playAnime [ animPath2 ].time == 0.0f;
			if ( isStartTime ) {
				if ( !m_infoAttention.activeSelf ) {
					m_infoAttention.SetActive ( true );
					m_infoAttention.transform.FindChild ( "SpriteFinger" ).GetComponent <TweenPosition> ().ResetToBeginning ();
				}
			} else {
				m_infoAttention.SetActive ( false );
			}

			if ( m_isDecidePlay ) {
				if ( !m_isFinishPlay ) {
					if ( !m_playAnime.isPlaying ) {
						// Finishing waits for both the clip to stop and the fade tween, if there
						// is one, to become disabled.
						if ( mFadeTweenAlpha == null || !mFadeTweenAlpha.enabled ) {
							m_isFinishPlay = true;
							if ( m_callBackFinish != null ) {
								m_callBackFinish ();
							}
						}
					}
				}
			}
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Raises the press event.
	/// </summary>
	/// <param name="isDown">If set to <c>true</c> is down.</param>
	public void OnPress ( bool isDown )
	{

		// After a decision the collider is off, so a later release cannot reverse the clip that is
		// playing forward.
		if ( !m_colider.enabled ) {
			return;
		}

		if ( isDown ) {
			string animPath = GetAnimationPath ( m_isSlowAnimation );
			// The press jumps the frozen clip to half the baseline, the same value DragAction
			// writes for zero distance, so the first drag frame causes no jump.
			m_playAnime.Play ( animPath );
			m_playAnime [ animPath ].speed = 0.0f;
			startPos = GetMousePosition ();
			m_isDragging = true;

			if ( m_isSlowAnimation ) {
				m_playAnime [ animPath ].normalizedTime = defaultPow_slow * 0.5f;
			} else {
				m_playAnime [ animPath ].normalizedTime = defaultPow * 0.5f;
			}
			if ( !m_isDecideSE ) {
				m_isDecideSE = true;
				AdxSoundManager.GetInstance ().PlayAdx ( AdxSoundManager.CueSheetType.COMMON_SE, "yt_52",false );
			}
		} else {
			m_isDragging = false;
			m_isDecideSE = false;
			// Release sets both clips to speed -1, so whichever one was scrubbed plays backward
			// toward its start.
			m_playAnime ["mekuri01"].speed = -1;
			m_playAnime ["mekuri02"].speed = -1;
		}
	}

	/// <summary>
	/// ドラッグのアクション
	/// </summary>
	private void DragAction ()
	{

		if ( !m_colider.enabled ) {
			return;
		}

		//動かした分を距離にして正規化してタイム代入
		Vector3 dis = GetMousePosition () - startPos;



		// Only drags that move right and up act, with 10 units of slack on each axis. Any other
		// drag leaves the page where it is.
		if ( dis.x >= -10f && dis.y >= -10f) {
			// Example: a normal drag of 100 units gives time 0.75 and normalized time 0.375. A
			// normal pull is decided past 150 units (time > 1.0), a slow one past 41.25 units
			// (0.0625 + 41.25 / 300 = 0.2). Scrubbing therefore covers at most 0.5 of the normal
			// clip and 0.1 of the slow clip.
			float time = dis.magnitude / 200f + defaultPow;
			float time_slow = dis.magnitude / 300f + defaultPow_slow;

			// The branches cannot overlap: a slow drag under 41.25 units keeps time below about
			// 0.46, and a normal drag never enters this branch.
			if ( time_slow > 0.2f && m_isSlowAnimation ) {
				m_binderEffects.gameObject.SetActive ( false );
				m_gachaEffects.gameObject.SetActive ( false );
				m_colider.enabled = false;
				m_isDecidePlay = true;
				m_playAnime ["mekuri01"].speed = 1;

				// The slow pull leaves its sound and fade timing to DelayWhiteOut. The coroutine
				// is started by its name string, so renaming the method stops it from running.
				StartCoroutine ( "DelayWhiteOut" );
			} else if ( time > 1.0f ) {
				m_binderEffects.gameObject.SetActive ( false );
				m_gachaEffects.gameObject.SetActive ( false );
				m_colider.enabled = false;
				m_isDecidePlay = true;
				// The normal pull plays forward at once, with its sound and a 0.4 fade started in
				// the same frame.
				m_playAnime ["mekuri02"].speed = 1;
				AdxSoundManager.GetInstance ().PlayAdx ( AdxSoundManager.CueSheetType.COMMON_SE, "yt_48",false );
				GachaAnimeBase.SetTweenAlphaFadeStart ( mFadeTweenAlpha, 0.4f );
			} else {
				string animPath = GetAnimationPath ( m_isSlowAnimation );
				// Halving the time keeps the scrub within the first part of the clip; the rest
				// plays only after the decision.
				m_playAnime [ animPath ].normalizedTime =(m_isSlowAnimation ? time_slow : time) * 0.5f;
				m_playAnime [ animPath ].speed = 0.0f;
				if ( !m_isDecideSE ) {
					m_isDecideSE = true;

					AdxSoundManager.GetInstance ().PlayAdx ( AdxSoundManager.CueSheetType.COMMON_SE, "yt_52",false );
				}
			}		
		}
	}

	/// <summary>
	/// Delays the white out.
	/// </summary>
	/// <returns>The white out.</returns>
	private IEnumerator DelayWhiteOut ()
	{
		// Measured from the decision: sound at 0.6 s, fade at 2.29 s, second sound at 2.49 s.
		yield return new WaitForSeconds ( 0.6f );
		AdxSoundManager.GetInstance ().PlayAdx ( AdxSoundManager.CueSheetType.COMMON_SE, "yt_48",false );
		yield return new WaitForSeconds ( 1.69f );
		GachaAnimeBase.SetTweenAlphaFadeStart ( mFadeTweenAlpha, 0.5f );

		yield return new WaitForSeconds ( 0.2f );
		AdxSoundManager.GetInstance ().PlayAdx ( AdxSoundManager.CueSheetType.COMMON_SE, "yt_48",false );
	}

	/// <summary>
	/// マウスのポジションを取得
	/// </summary>
	/// <returns>The mouse position.</returns>
	private Vector3 GetMousePosition ()
	{
		// Converts pixels into a space centered on the screen and scaled to 1136x640, using the
		// first camera's pixel size. For example, on a 2272x1280 camera a pointer at (2272, 640)
		// maps to (568, 0).
		float pWidth = 1136f;
		float pHeight = 640f;
		float bSwidth = Camera.allCameras == null ? pWidth : Camera.allCameras [ 0 ].pixelWidth;
		float bSHeight = Camera.allCameras == null ? pHeight : Camera.allCameras [ 0 ].pixelHeight;
		float pWScale = pWidth / bSwidth;
		float pHScale = pHeight / bSHeight;

		return new Vector3 ( ( Input.mousePosition.x - bSwidth / 2.0f ) * pWScale, ( Input.mousePosition.y - bSHeight / 2.0f ) * pHScale, 0.0f );
	}

	/// <summary>
	/// パス取得
	/// </summary>
	/// <returns>The animation path.</returns>
	/// <param name="_isSlow">If set to <c>true</c> is slow.</param>
	private string GetAnimationPath ( bool _isSlow = false )
	{
		return _isSlow ? "mekuri01" : "mekuri02";
	}
}
