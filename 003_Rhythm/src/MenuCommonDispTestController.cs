/*
 * Test scene that requests player data, several master tables and the character, gift, card, deck,
 * item, story and pictorial lists during boot. Scene setup hides the dialog parts and looks up the
 * MenuCommonDisp component. When the scene request phase finishes, it initializes that menu, sets
 * the title MenuCommonDispTest and starts the scene main. After that, each update only drives the
 * DorviTra singleton, and the empty overrides leave their phases with no work here.
 */
using UnityEngine;

/// <summary>
/// テスト用共通メニュー表示
/// </summary>
public class MenuCommonDispTestController : SceneCtrlBase
{
	/// <summary>
	/// Null until OnInitScene finds it, and OnFinishedRequestScene calls into it, so that method
	/// depends on OnInitScene having run first.
	/// </summary>
	private MenuCommonDisp m_menuCommonDisp;

	protected override void OnInitBoot ()
	{
	}

	protected override void OnRequestBoot ()
	{
		RequestManager.GetInstance ().RequestPlayerBasic (false, true, true);
		RequestManager.GetInstance ().RequestPlayerState (false, true, true, true);//リクエストQ状態確認
		MasterManager.GetInstance ().RequestMasterRecode (MasterManager.MASTER_TYPE.ASSET_MST, false);
		MasterManager.GetInstance ().RequestMasterRecode (MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false);
		MasterManager.GetInstance ().RequestMasterRecode (MasterManager.MASTER_TYPE.STORY_MEMBER, false);//ストーリープラス
		MasterManager.GetInstance ().RequestMasterRecode (MasterManager.MASTER_TYPE.STORY_LOVELY, false);
		MasterManager.GetInstance ().RequestMasterRecode (MasterManager.MASTER_TYPE.CARD_MST, false);
		MasterManager.GetInstance ().RequestMasterRecode (MasterManager.MASTER_TYPE.CARD_SKILL_MST, false);
		MasterManager.GetInstance ().RequestMasterRecode (MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false);
		MasterManager.GetInstance ().RequestMasterRecode (MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false);
		MasterManager.GetInstance ().RequestMasterRecode (MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false);
		MasterManager.GetInstance ().RequestMasterRecode (MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false);
		MasterManager.GetInstance ().RequestMasterRecode (MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false);
		MasterManager.GetInstance ().RequestMasterRecode (MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false);
		MasterManager.GetInstance ().RequestMasterRecode (MasterManager.MASTER_TYPE.USER_AGREE_MST, false);
		RequestManager.GetInstance ().RequestCharacterDataList (false,true,true);//リクエスト
		RequestManager.GetInstance ().RequestTheatreAvatar (true,true,true);

		RequestManager.GetInstance ().RequestGiftItemList (false,true,true);//リクエスト

		RequestManager.GetInstance ().RequestCardList (false,true,true);//リクエスト
		RequestManager.GetInstance ().RequestGetDeckList (false,true,true);//リクエスト
		RequestManager.GetInstance ().RequestItemList (false,true,true);//リクエスト
		RequestManager.GetInstance ().RequestCollectionTreeUnlockList (false,true,true);
		RequestManager.GetInstance ().RequestStoryDataList (false,true,true);//リクエスト終了
		RequestManager.GetInstance ().RequestCardPictorial (false,true,true);
	}

	/** 初期化：ステートベース*/
	protected override void OnFinishedRequestBoot ()
	{
	}

	protected override void OnInitScene ()
	{
		//追加アニメを全て非表示
		this.DialogBuilder ().PartsAllActive (false);
		// The lookup goes by path under sceneMain, so renaming MenuCommonDispPanel or its
		// MenuCommonDisp child in the scene breaks it.
		m_menuCommonDisp = sceneMain.SafeFind (
			"MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp> ();
	}

	protected override void OnRequestScene ()
	{
	}

	/** 初期化：ステートベース*/
	protected override void OnFinishedRequestScene ()
	{
		// 共通メニュー表示
		m_menuCommonDisp.Init (false, true, true, true);
		//タイトル設定
		m_menuCommonDisp.InitTitle (true, "MenuCommonDispTest", true);
		//メインメニュー処理
		StartSceneMain ();
	}

	protected override bool OnUpdateScene ()
	{
		// This is the scene's only per-frame work, and the return value is false on every frame.
		Singleton<DorviTra>.GetInstance ().Update ();
		return false;
	}
}
