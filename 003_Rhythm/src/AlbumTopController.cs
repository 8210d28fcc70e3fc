/*
 * Runs the album top scene through the base class's boot and scene hooks. At boot it requests
 * player basic data, player state and the USER_DATA_SYSTEM master record. Scene init plays the
 * BGM, registers itself as the controller, prepares the dialog builder, finds the shared
 * MenuCommonDisp panel and sets a white guard fade-out. Once scene requests finish, it sets up
 * that panel with its title and calls StartSceneMain. The panel's left anchor, header and footer
 * are shown only when StartMenuCommonDisp is called, which AlbumTopBaseMain does after its fade-in
 * ends. Each button handler either fades back to the cast tree menu or sets a reward category and
 * fades to the reward screen.
 */
using UnityEngine;

/// <summary>
/// アルバムトップのメインコントローラー
/// </summary>
public class AlbumTopController : SceneCtrlBase 
{
	/// <summary>
	/// Stays null until OnInitScene finds it, so OnFinishedRequestScene, StartMenuCommonDisp and
	/// every click handler must only run after scene init.
	/// </summary>
	private MenuCommonDisp m_menuCommonDisp; // 共通画面管理

	/// <summary>
	/// 初期ブートの前処理
	/// </summary>
	protected override void	OnInitBoot()
	{
		// 特に無し
	}

	/// <summary>
	/// 初期ブートのリクエスト
	/// </summary>
	protected override void	OnRequestBoot()
	{
		// プレイヤー情報取得
		RequestManager.GetInstance().RequestPlayerBasic( false, true, true );
		// ユーザー状態取得
		RequestManager.GetInstance().RequestPlayerState( false, true, true, true );

		// ユーザー情報取得
		MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM , false , null);
	}

	/// <summary>
	/// 初期ブートのリクエスト終了
	/// </summary>
	protected override void	OnFinishedRequestBoot()
	{}
	
	/// <summary>
	/// シーン初期化
	/// </summary>
	protected override void	OnInitScene()
	{
		Singleton<ValreTo>.GetInstance ().PlayBGMStrong ("bgm_dressroom01");

		// コントローラーを登録
		SetController( this );
		
		// ダイアログ用データ
		this.DialogBuilder().AppendComponent<UIButtonCustom>();
		this.DialogBuilder().PartsAllActive( false );

		// 共通部品取得
		m_menuCommonDisp = sceneMain.SafeFind(
			"MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();

		// フェードアウト処理指定
		SetGuardFadeOut( Color.white );
	}

	/// <summary>
	/// シーンリクエスト
	/// </summary>
	protected override void	OnRequestScene()
	{
	}

	/// <summary>
	/// シーンリクエスト終了
	/// </summary>
	protected override void	OnFinishedRequestScene()
	{
		// 共通部品セットアップ
		m_menuCommonDisp.Init( true, true, true, true );
		// The panel is set up before StartSceneMain so it is ready when the scene begins.
		m_menuCommonDisp.InitTitle( true, "獲得コレクション", true );

		// シーン開始
		StartSceneMain();
	}

	/// <summary>
	/// シーン更新
	/// </summary>
	protected override bool	OnUpdateScene()
	{
		// The DorviTra singleton is updated once per call, and false is returned on every call,
		// whatever state the scene is in.
		Singleton<DorviTra>.GetInstance ().Update ();

		return false;
	}

	/// 共通メニューの表示
	public void StartMenuCommonDisp( bool isDisp_ )
	{
		// 共通部品の表示/非表示
		m_menuCommonDisp.transform.SafeFind( "LeftAnchor" ).gameObject.SetActive( isDisp_ );
		// The left anchor, header and footer are always switched together by the same flag.
		m_menuCommonDisp.transform.SafeFind( "Header" ).gameObject.SetActive( isDisp_ );
		m_menuCommonDisp.transform.SafeFind( "Footer" ).gameObject.SetActive( isDisp_ );
	}


/* Call Functions */
	/// <summary>　
	/// キャストツリーへ遷移
	/// </summary>
	public void OnClickReturn()
	{	
		// Returning needs no category; it goes straight to the cast tree menu level.
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_TREE_MENU);
	}
	/// <summary>　
	/// ボイス
	/// </summary>
	public void OnClickVoice()
	{
		// Every reward button follows the same pattern: the category is set through the static
		// SetType first, then the fade to the shared CAST_TREE_REWARD level starts.
		CastTreeRewardController.SetType(CastTreeRewardController.TYPE.VOICE);
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_TREE_REWARD);
	}
	/// <summary>　
	/// スナップ
	/// </summary>
	public void OnClickSnapshot()
	{
		CastTreeRewardController.SetType(CastTreeRewardController.TYPE.SNAPSHOT);
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_TREE_REWARD);
	}	
	/// <summary>　
	/// ちょい台本
	/// </summary>
	public void OnClickLittleStory()
	{
		CastTreeRewardController.SetType(CastTreeRewardController.TYPE.LITTLESTORY);
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_TREE_REWARD);
	}
	/// <summary>　
	/// ジャケット
	/// </summary>
	public void OnClickJacket()
	{
		CastTreeRewardController.SetType(CastTreeRewardController.TYPE.JACKET);
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_TREE_REWARD);
	}
	/// <summary>　
	/// その他
	/// </summary>
	public void OnClickOther()
	{
		CastTreeRewardController.SetType(CastTreeRewardController.TYPE.OTHER);
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_TREE_REWARD);
	}
}
