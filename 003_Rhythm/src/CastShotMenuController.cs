/*
 * Scene controller for the cast shot menu: it requests the master tables and player data the scene
 * needs, starts background music, prepares the shared menu header and a white screen guard, and
 * once the scene data has arrived, fades the guard in and then checks camera permission.
 * Permission results come back through an observable on the permission plugin, and either form of
 * denial opens a dialog. CastShotMenuListMain reads the cached permission flag before opening the
 * camera view.
 */
using UnityEngine;
using System;
using UniRx;

public class CastShotMenuController : SceneCtrlBase
{
	MenuCommonDisp m_menuCommonDisp;
	public MenuCommonDisp MenuCommonDisp
	{
		get { return m_menuCommonDisp; }
	}
	
	//=====================
	// Permission Logicあたり
	//=====================
	
	[SerializeField]
	private PermissionHelperPlugin _permissionHelper;
	
	[SerializeField]
	private CommonDialogCtrl _permissionDenyDialogCtrl;
	
	/// <summary>
	/// Cached result of the last PermissionCheck; an ALLOWED result from the plugin does not update
	/// it, so it is refreshed only when PermissionCheck runs again, as
	/// CastShotMenuListMain.OnClickThumbnail does when the flag is false.
	/// </summary>
	private bool _hasCameraPermission;
	public bool HasCameraPermission
	{
		get { return _hasCameraPermission; }
	}
	
	void Start()
	{
		// The subscription lives as long as this component through AddTo; any result outside the
		// three handled values throws.
		_permissionHelper.onPermissionResult.Subscribe(result =>
		{
			switch (result.Value)
			{
				case PermissionHelperPlugin.PermissionResult.ALLOWED:
					break;
				case PermissionHelperPlugin.PermissionResult.DENIED:
					OpenMissingPermissionDialog();
					break;
				case PermissionHelperPlugin.PermissionResult.NEVER_ASK_AGAIN:
					OpenMissingPermissionDialog();
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}).AddTo(this);
	}
	
	private void OpenMissingPermissionDialog()
	{
		// Listens only for closes through DecideBtn, and the handler takes no action; every call
		// adds another such subscription that is kept for this component's lifetime.
		_permissionDenyDialogCtrl.OnClose.Where(a =>a == "DecideBtn").Subscribe(_ =>
		{
		}).AddTo(this);
		
		_permissionDenyDialogCtrl.Open();
	}

	//---------------------
	// 初期化
	//--------------------
	protected override void OnInitBoot()
	{
	}
	
	//--------------------//データ要求
	protected override void OnRequestBoot()
	{
		// 必要となるマスター取得
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.USER_DATA_SYSTEM );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.COLLECTION_TREE_MST );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.STORY_MEMBER );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.STORY_LOVELY );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_MST );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_MST );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL );

		// 必要となるデータ取得
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic();
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail();
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();
		MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList();
		MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial();
		MonoSingleton<RequestManager>.GetInstance().RequestItemList();
		MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList();
	}

	//--------------------//データ要求終了
	protected override void OnFinishedRequestBoot()
	{
	}

	//---------------------//シーン初期化
	protected override void OnInitScene()
	{
		// BGMオン
		Singleton<ValreTo>.GetInstance().PlayBGMStrong( "bgm_dressroom01" );

		// リザルトクラスにコントローラを登録
		SetController( this );

		// 上ダイアログを空に
		this.DialogBuilder().AppendComponent<UIButtonCustom>();
		// Hides every part of the shared dialog, so later users, such as the empty-list dialog in
		// CastShotMenuListMain, turn on only the parts they need.
		this.DialogBuilder().PartsAllActive( false );
		m_menuCommonDisp = sceneMain.SafeFind( "MenuCommonDispPanel/MenuCommonDisp" ).GetSafeComponent<MenuCommonDisp>();

		// 幕張り
		SetGuardFadeOut( Color.white );
	}

	//---------------------
	// データ要求
	//--------------------
	protected override void OnRequestScene()
	{
	}

	//--------------------
	// データ要求終了
	//--------------------
	protected override void OnFinishedRequestScene()
	{
		// 共通表示
		m_menuCommonDisp.Init( true, false, true, true );
		m_menuCommonDisp.InitTitle( true, "キャストＳＨＯＴ", true );
		// The return handler is passed as a method name string, so it has to match OnClickReturn
		// exactly.
		m_menuCommonDisp.SetReturnDelegate( this, "OnClickReturn" );

		StartSceneMain();

		//フェードイン終了後カメラ許可ダイアログ表示をキック
		BeginGuardFadeIn(0.5f,Color.white,OnFinishedGuardFadeIn);
	}
	
	/// <summary>
	/// Runs after the 0.5 second white fade-in started in OnFinishedRequestScene, so the permission
	/// prompt comes after the menu is revealed.
	/// </summary>
	void OnFinishedGuardFadeIn()
	{
		//Permissionチェック
		PermissionCheck();
	}

	//ダイアログ開く
	public void PermissionCheck()
	{
		// Reads the permission fresh on each call; only when it is missing is it requested, and
		// the answer arrives through the subscription made in Start.
		_hasCameraPermission = PermissionHelperPlugin.HasPermission(PermissionHelperPlugin.Permission.CAMERA);
		
		if (!_hasCameraPermission)
		{
			_permissionHelper.RequestPermission(PermissionHelperPlugin.Permission.CAMERA);
		}
	}
	
	/// <summary>
	/// Also reached from CastShotMenuListMain when there are no cards, to leave the scene.
	/// </summary>
	public void OnClickReturn()
	{
		m_menuCommonDisp.FadeToLoadPrevLevel();
	}
	
}
