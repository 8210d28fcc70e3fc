/*
 * Runs the backstage scene by filling the base scene controller's hooks. Boot queues master
 * records and player, character, gift, card and deck requests without waiting on them. Scene setup
 * plays the BGM, hides the dialog parts, caches the menu display and covers the screen with a
 * white guard fade. The scene request then runs CoroutineSetWaitRequest, which sends each request
 * only after the previous one has finished and then loads a background chosen by the leader
 * character's company. When that load ends, OnFinishedLoadTexBg sets up the menu display, starts
 * the scene main and fades in.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class BackstageController : SceneCtrlBase {

	// メニュー共通演出
	private MenuCommonDisp m_menuCommonDisp = null;

	//
	// [Public]
	//

	// メニュー共通演出
	public MenuCommonDisp MenuCommonDisp { get { return this.m_menuCommonDisp; } }

	//
	// [Public Override]
	//

	// 起動時の処理
	protected override void OnInitBoot() {
	}

	// 起動時のリクエスト開始
	protected override void OnRequestBoot() {

		// 共通マスタリクエスト群集
		MasterManager master = MonoSingleton<MasterManager>.GetInstance();
		// Each master request is only issued here; nothing in OnRequestBoot waits for it to
		// finish.
		master.RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
		master.RequestMasterRecode(MasterManager.MASTER_TYPE.COMMON_NG_WORD);
		master.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST);
		master.RequestMasterRecode(MasterManager.MASTER_TYPE.ASSET_MST);

		// プレイヤーステート取得
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);

		// キャラクターデータ取得
		MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(true, true, true);

		// 劇場アバター
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);

		// ギフトアイテム取得
		MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true, true, true);

		// カードリスト取得
		MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, true);

		// デッキ情報取得
		MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(true, true, true);
	} // OnRequestBoot()

	// 起動時のリクエスト終了時の処理
	protected override void OnFinishedRequestBoot() {
	}

	// シーンの初期化
	protected override void OnInitScene() {

		// 遷移先のシーンの BGM をストロング再生する
		ValreTo.GetInstance().PlayBGMStrong("bgm_dressroom01");

		// コントローラーの設定
		this.SetController(this);

		// UIボタン
		{
			// Every dialog part gets a UIButtonCustom and is then deactivated, so the parts start
			// hidden until scene code shows them.
			this.DialogBuilder().AppendComponent<UIButtonCustom>();

			this.DialogBuilder().PartsAllActive(false);
		}

		// メニュー共通演出
		this.m_menuCommonDisp = sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		// White here matches the Color.white passed to BeginGuardFadeIn, which runs only after the
		// background texture has loaded.
		SetGuardFadeOut(Color.white);
	} // OnInitScene()

	// シーン開始リクエスト
	protected override void OnRequestScene() {

		// The coroutine is started by its string name, so renaming CoroutineSetWaitRequest without
		// changing this string means it is never found at run time.
		this.StartCoroutine("CoroutineSetWaitRequest");
	} // OnRequestScene()

	// シーン開始リクエスト終了時の処理
	protected override void OnFinishedRequestScene() {
	} // OnFinishedRequestScene()

	// リクエスト待ち
	private IEnumerator CoroutineSetWaitRequest() {
		MasterManager master = MonoSingleton<MasterManager>.GetInstance();
		// The backstage master record is fetched first, and the first wait keeps the status update
		// below from starting until it has finished.
		master.RequestMasterRecode(MasterManager.MASTER_TYPE.BACKSTAGE_SYSTEM);
		yield return this.StartCoroutine("CoroutineWaitRequest");

		// 楽屋状況更新
		MonoSingleton<RequestManager>.GetInstance().RequestUpdateBackstageStatus(true, true, true);
		// A wait follows every request, so each step starts only after RequestManager reports it
		// idle. For example, the talk request below reads LeaderCharacter only after
		// RequestPlayerState has completed.
		yield return this.StartCoroutine("CoroutineWaitRequest");

		// プレイヤー基本情報取得
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
		yield return this.StartCoroutine("CoroutineWaitRequest");

		// プレイヤーステート取得
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
		yield return this.StartCoroutine("CoroutineWaitRequest");

		// プレイヤー詳細情報情報取得
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail(false, true, true);
		yield return this.StartCoroutine("CoroutineWaitRequest");

		// library 情報取得
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false, true, false);
		yield return this.StartCoroutine("CoroutineWaitRequest");

		// 台詞取得
		MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataTheatreTalk(
			UserStatus.GetInstance().playerState.LeaderCharacter,
			false, true, true
		);
		yield return this.StartCoroutine("CoroutineWaitRequest");

		// Only DORVANIX and GENESIS start a background load. Its callback, OnFinishedLoadTexBg, is
		// what finishes the scene setup.
		CharacterData.COMPANY_TYPE company_type = CharacterData.GetCompanyType(UserStatus.GetInstance().playerState.LeaderCharacter);
		UITexture tex_BG = sceneMain.SafeFind("BgPanel/BgTex").GetSafeComponent<UITexture>();
		switch(company_type) {
			case CharacterData.COMPANY_TYPE.DORVANIX: {
				new TextureAssetCallBack(ref tex_BG, "theatre_bs_bg2", this.OnFinishedLoadTexBg);

			}	break;
			case CharacterData.COMPANY_TYPE.GENESIS: {
				new TextureAssetCallBack(ref tex_BG, "theatre_bs_genesis_bg", this.OnFinishedLoadTexBg);

				// For GENESIS, each of the three doors swaps its default Background sprite for
				// Background_genesis.
				sceneMain.SafeFind("MainPanel/BackstageMain/Door_0/Background").GetSafeComponent<UISprite>().gameObject.SetActive(false);
				sceneMain.SafeFind("MainPanel/BackstageMain/Door_1/Background").GetSafeComponent<UISprite>().gameObject.SetActive(false);
				sceneMain.SafeFind("MainPanel/BackstageMain/Door_2/Background").GetSafeComponent<UISprite>().gameObject.SetActive(false);
				sceneMain.SafeFind("MainPanel/BackstageMain/Door_0/Background_genesis").GetSafeComponent<UISprite>().gameObject.SetActive(true);
				sceneMain.SafeFind("MainPanel/BackstageMain/Door_1/Background_genesis").GetSafeComponent<UISprite>().gameObject.SetActive(true);
				sceneMain.SafeFind("MainPanel/BackstageMain/Door_2/Background_genesis").GetSafeComponent<UISprite>().gameObject.SetActive(true);

			}	break;
		}
	} // CoroutineSetWaitRequest()

	// リクエスト待ち
	private IEnumerator CoroutineWaitRequest() {
		while(true) {
			// The loop checks RequestManager once per frame. If nothing is in flight on the first
			// check, the coroutine ends without waiting a frame.
			if(!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
				break;
			}
			yield return null;
		}
	} // CoroutineWaitRequest()

	// 背景読み込み終了
	private void OnFinishedLoadTexBg(UITexture tex_) {

		// メニュー共通演出の初期化
		this.m_menuCommonDisp.Init(false, true, true, true);
		// The menu display cached in OnInitScene is set up here, so OnInitScene must already have
		// run when the texture load finishes.
		this.m_menuCommonDisp.InitTitle(true, "楽屋", true);
		this.m_menuCommonDisp.SetHeaderTpDisp(true);

		// シーンメイン初期化
		this.StartSceneMain();

		// ガードフェード開始
		this.BeginGuardFadeIn(0.5f, Color.white, this.OnFinishedFadeIn);
	} // OnFinishedLoadTexBg()

	// フェード終了時の処理
	private void OnFinishedFadeIn() {
	} // OnFinishedFadeIn()

	// シーンの更新
	protected override bool OnUpdateScene() {
		// DorviTra is advanced once per scene update. The false return is passed back to the base
		// class unchanged.
		DorviTra.GetInstance().Update();
		return false;
	} // OnUpdateScene()

	//
	// [Public]
	//

	// メニュー共通演出の設定
	public void StartMenuCommonDisp(bool isDisp_) {

		// Left anchor, header and footer follow isDisp_, but Show is called on the tension gauge
		// tween whatever isDisp_ is.
		this.m_menuCommonDisp.transform.SafeFind("LeftAnchor").gameObject.SetActive(isDisp_);
		this.m_menuCommonDisp.transform.SafeFind("Header").gameObject.SetActive(isDisp_);
		this.m_menuCommonDisp.transform.SafeFind("Footer").gameObject.SetActive(isDisp_);
		this.m_menuCommonDisp.transform.SafeFind("Header/TensionGageBase").GetSafeComponent<DispTweenCtrl>().Show();
	} // StartMenuCommonDisp()

} // BackstageController
