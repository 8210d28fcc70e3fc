using UnityEngine;

/// <summary>
/// タイトル。Boot から来たとき、メンテナンス・接続エラーならその表示をして止まる。
/// そうでなければログイン完了を待ち、バージョン確認、マスタの更新、手持ちの一覧の読み込みをしてから Home へ進む（TutorialSkip と同じ手順）
/// </summary>
public class TitleController : MonoBehaviour
{
	/// <summary>
	/// Update moves one step forward after each case that breaks, so the order of these values is
	/// the order of the flow.
	/// </summary>
	private enum STEP
	{
		WAIT_LOGIN = 0,
		VERSION_CHECK,
		WAIT_VERSION_CHECK,
		MASTER_VERSION,
		MASTER_UPDATE,
		PLAYER_STATUS,
		CPK_CHECK,
		CPK_DOWNLOAD,
		CPK_WAIT,
		CPK_BIND,
		CHANGE_NEXT_SCENE,
		STOP,
	}

	// Boot やチュートリアルが、タイトルに来る前に立てる
	private static bool s_isMentenance = false;
	private static bool s_isConnectError = false;
	private static bool s_isSkipTitleMain = false;
	private static bool s_isTakeOverError = false;

	private STEP m_step = STEP.WAIT_LOGIN;
	private bool m_isMentenance = false;
	private bool m_isOpenMentenanceWeb = false;

	public static void SetMentenanceMode()
	{
		s_isMentenance = true;
	}

	public static void SetConnectError()
	{
		s_isConnectError = true;
	}

	/// <summary>
	/// チュートリアルの終わりに呼ばれる。次のタイトルではメンテナンス確認とマスタ更新を飛ばす（済んでいるため）
	/// </summary>
	public static void SetSkipTitleMain()
	{
		s_isSkipTitleMain = true;
	}

	public static void SetTakeOverError()
	{
		s_isTakeOverError = true;
	}

	private void Start()
	{
		if (s_isTakeOverError)
		{
			s_isTakeOverError = false;
			// 閉じるまでタイトルは先へ進まない
			m_step = STEP.STOP;
			SystemDialogController.GetInstance().Open("引き継ぎエラー", "データ引き継ぎに失敗しました。");
			SystemDialogController.GetInstance().SetBtn("OK", () => {
				// Going back to WAIT_LOGIN restarts the whole flow.
				m_step = STEP.WAIT_LOGIN;
			});
		}
		// If both errors are set, this Open replaces the take-over dialog, so only the retry
		// dialog shows.
		if (s_isConnectError)
		{
			s_isConnectError = false;
			m_step = STEP.STOP;
			SystemDialogController.GetInstance().Open("通信エラー", "サーバーに接続できませんでした。\n通信状況をご確認ください。");
			SystemDialogController.GetInstance().SetBtn("リトライ", () => {
				MonoSingleton<RequestManager>.GetInstance().SetSceneBoot();
			});
		}
	}

	private void Update()
	{
		// This is checked before the STOP return, so maintenance takes over even when a step is
		// stopped. m_isMentenance makes it happen once.
		if (s_isMentenance && !m_isMentenance)
		{
			ChangeMentenanceMode();
		}
		RequestManager rm = MonoSingleton<RequestManager>.GetInstance();
		// No step runs while any request is in flight, so the step after a request only runs once
		// that request has finished.
		if (m_step == STEP.STOP || rm.GetIsRequesting())
		{
			return;
		}
		switch (m_step)
		{
		case STEP.WAIT_LOGIN:
			// ログイン（新規作成なら create_user まで）が終わるとセッションキーが入る
			if (Singleton<UserStatus>.GetInstance().sKey == null)
			{
				return;
			}
			// This goes straight to Home and skips the version check, master update, list loading
			// and CPK steps.
			if (s_isSkipTitleMain)
			{
				s_isSkipTitleMain = false;
				m_step = STEP.CHANGE_NEXT_SCENE;
				return;
			}
			break;
		case STEP.VERSION_CHECK:
			rm.RequestLoginCheck(true, true, true);
			break;
		case STEP.WAIT_VERSION_CHECK:
			// 1004 ならバージョンアップ。タイトルにいるときは RequestManager は窓を開かずこちらに任せる
			if (rm.isVersionUpMode)
			{
				rm.openVersionUpWindow();
				m_step = STEP.STOP;
				return;
			}
			if (!rm.isTitleVersionCheckRequestEnd)
			{
				return;
			}
			break;
		case STEP.MASTER_VERSION:
			rm.RequestPlayerBasic(true, true, false);
			MonoSingleton<MasterManager>.GetInstance().RequestOrderMstVersionMaster(true);
			break;
		case STEP.MASTER_UPDATE:
			{
				// Keeps the current revision when no entry has id 1. If several entries have id 1,
				// the last one seen wins.
				int revision = Singleton<MasterStatus>.GetInstance().CurrentVersionMstRevision;
				foreach (string key in Singleton<MasterStatus>.GetInstance().versionMasterList.Keys)
				{
					MasterData.VersionMaster tempVersionMaster = (MasterData.VersionMaster)Singleton<MasterStatus>.GetInstance().versionMasterList[key];
					if (tempVersionMaster.id == 1)
					{
						revision = tempVersionMaster.revision;
					}
				}
				Singleton<MasterStatus>.GetInstance().CurrentVersionMstRevision = revision;
				MonoSingleton<MasterManager>.GetInstance().UpdateMasterRecode();
				break;
			}
		case STEP.PLAYER_STATUS:
			// Home は手持ちの一覧を読み込み済みとして始まる
			rm.RequestPlayerState(true, true, true, true);
			rm.RequestCharacterDataList(true, true, true);
			rm.RequestTheatreAvatar(true, true, true);
			rm.RequestGiftItemList(true, true, true);
			rm.RequestCardList(true, true, true);
			rm.RequestGetDeckList(true, true, true);
			rm.RequestItemList(true, true, true);
			rm.RequestCollectionTreeUnlockList(true, true, true);
			rm.RequestStoryDataList(true, true, true);
			rm.RequestCardPictorial(true, true, true);
			break;
		case STEP.CPK_CHECK:
			// 最初のステージの CPK（ドラマのスクリプトなど）で端末にないものを入れ、バインドする（TutorialSkip の CPK_DL と同じ）
			AdxFileManager.GetInstance(true).UpdateStageTable();
			AdxFileManager.GetInstance(true).CheckExistCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
			break;
		case STEP.CPK_DOWNLOAD:
			// Waiting steps return until ready, so the increment at the end only runs once the
			// condition holds.
			if (!AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll())
			{
				return;
			}
			AdxFileManager.GetInstance(true).StartDownLoadCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
			break;
		case STEP.CPK_WAIT:
			if (!AdxFileManager.GetInstance(true).IsFinishInstallCpkFileAll())
			{
				return;
			}
			AdxFileManager.GetInstance(true).BindCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
			break;
		case STEP.CPK_BIND:
			if (!AdxFileManager.GetInstance(true).IsBindCpkFileAll())
			{
				return;
			}
			break;
		case STEP.CHANGE_NEXT_SCENE:
			Singleton<UserStatus>.GetInstance().isDispHomeInfomation = true;
			// STOP and return stop the increment and keep the scene load from being requested
			// again.
			Application.LoadLevel("Home");
			m_step = STEP.STOP;
			return;
		}
		m_step++;
	}

	/// <summary>
	/// メンテナンス中の表示に切り替える（RequestManager はタイトルにいるときここを呼ぶ）
	/// </summary>
	public void ChangeMentenanceMode()
	{
		// The static flag is cleared so a later Update does not call this again.
		s_isMentenance = false;
		m_isMentenance = true;
		m_step = STEP.STOP;
		// お知らせのページがあれば開く。開いている間、RequestManager は他のダイアログを出さない
		if (!string.IsNullOrEmpty(Boot.mt_url))
		{
			Application.OpenURL(Boot.mt_url);
			m_isOpenMentenanceWeb = true;
		}
		SystemDialogController.GetInstance().Open("メンテナンス", "ただ今メンテナンス中です。\n詳細は公式サイトをご覧ください。");
		SystemDialogController.GetInstance().SetBtn("タイトルへ", () => {
			MonoSingleton<RequestManager>.GetInstance().SetSceneBoot();
		});
	}

	public bool IsOpenMentenanceWeb()
	{
		return m_isOpenMentenanceWeb;
	}
}
