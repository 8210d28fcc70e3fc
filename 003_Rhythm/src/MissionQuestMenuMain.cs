/*
 * Drives the mission quest menu: it shows the stored mission list as tabs, opens a detail or
 * reward dialog for a clicked cell, and carries a reward claim through to the stamp animation.
 * Awake first initializes the tab root and loads the list through SettiingData, then finds the
 * header labels and the parts of both dialogs. A cell click stores the cell and its status in
 * shared fields, fills a dialog and starts an icon load; the dialog opens only when the load
 * finishes. Claiming a reward switches the controller to REQUEST_REWARD_GET; the dialog's close
 * callback then stamps the stored cell. OnFinishedStamp clears the stored state and fades to the
 * MISSION_QUEST level after one second.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MissionQuestMenuMain : MonoBehaviour {
	//!< ダイアログプレハブ
	private MissionQuestMenuMain.DetailDialog m_detailDialog;
	private MissionQuestMenuMain.RewardDialog m_rewardDialog;
	
	//!< クエスト画面ルートクラス
	public MissionQuestController m_controller;

	//!< タブコントロール
	public MissionQuestTabRoot m_missionQuestTabRoot;

	//!< 表示参照
	private UILabel m_questTitleLabel;
	private UILabel m_questInfoLabel;
	private Transform[] m_questBaseList;

	//!< 操作用定数
	private int m_currentIdx;
	
	//!< ガードマスク
	private GameObject m_guardMask;

	// 反映用ヘルパー
	private MissionQuestData.MissionQuestStatus m_missionQuestStatus;
	private MissionQuestCellData m_missionQuestCellData;
	// 保存しておくタブ
	private MissionQuestData.TabType currentTabType;

	// 反映用文字
	private string[] nextSceneBtnName = { "不明なデータ",
		"劇場へ",
		"楽屋へ",
		"ミュージカルへ",
		"ドラマへ",
		"キャストへ",
		"ガチャへ",
		"ショップへ",
		"HOMEへ",
		"プライベートへ"
	};
	/// <summary>
	/// "現在のミッションデータ情報を表示情報にセットする"
	/// </summary>
	private void SettiingData(){
		// A null list leaves the tabs unbuilt and the badges untouched.
		List<MissionQuestData> PrefData_list = Singleton<UserStatus>.GetInstance().missionQuestDataList;
		if( PrefData_list != null ){
			//!< 現在のタブを取得する
			currentTabType = Singleton<UserStatus>.GetInstance().missionQuestTabType;
			// A stored tab that no list entry uses is replaced by None here and in UserStatus;
			// SetParam then falls back to the first entry's tab.
			if( currentTabType != MissionQuestData.TabType.None ){
				//!< タブに存在しているか確認
				MissionQuestData.TabType setTabType = MissionQuestData.TabType.None;	//!< null回避用とクエスト一覧のじゃないタブの処理
				foreach(MissionQuestData PrefData in PrefData_list ){
					if( PrefData.GetTabType == currentTabType ){
						setTabType = currentTabType;
						break;
					}
				}
				currentTabType = setTabType;			//!< 現在のタブを更新
				Singleton<UserStatus>.GetInstance().missionQuestTabType = setTabType; //!< 現在のタブを更新
			}
			//!< 追加をする本数に関しての問題
			m_missionQuestTabRoot.SetParam( PrefData_list, currentTabType, true);
			// Runs after the tabs are built; it only clears badges and never sets them.
			CheckBadge();
		}
	}

	private void Awake()
	{
		// Must run before SettiingData, because Initialize creates the tab list that SetParam
		// fills and makes this object the receiver of OnChangeTab messages.
		m_missionQuestTabRoot.Initialize(gameObject);
		SettiingData();
		
		// The lookups below run only while the title label is still unset.
		if(m_questTitleLabel == null) {
			//!< ガードガスクの参照と使用
			m_guardMask = transform.SafeFind("GuardMaskPanel").gameObject;
			
			//!< UI更新に必要なコンポーネント取得
			m_questTitleLabel = transform.SafeFind( "Header/TitleBase/BaseImage/TitleLabel" ).GetSafeComponent<UILabel>();
			m_questInfoLabel = transform.SafeFind( "Header/InfoLabel" ).GetSafeComponent<UILabel>();

			//!< 仮報告表示(予約はしておくが使用しない.)
			m_questTitleLabel.text = "クエスト";
			m_questInfoLabel.text = "[000000]クリアしたら[FF0000]「受け取る」[000000]ボタンを押してね！";

			//!< ミッション参照画面ダイアログ
			m_detailDialog = new MissionQuestMenuMain.DetailDialog();
			m_detailDialog.ctrl = m_controller.GetDetailDialogCtrl();
			Transform subDialogbase = m_detailDialog.ctrl.transform.SafeFind( "DialogPanel/InfoDialogBase" );
			m_detailDialog.title = subDialogbase.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
			m_detailDialog.rewardTarget = subDialogbase.SafeFind("MsgLabel").GetSafeComponent<UILabel>();
			m_detailDialog.rewardTex = subDialogbase.SafeFind("RewardTex").GetSafeComponent<UITexture>();
			m_detailDialog.rewardMessage = subDialogbase.SafeFind("RewardMsgLabel").GetSafeComponent<UILabel>();
			m_detailDialog.nextBtnName = subDialogbase.SafeFind("DecideBtn/ButtonImage/ButtonLabel").GetSafeComponent<UILabel>();
			m_detailDialog.decideButton = subDialogbase.SafeFind("DecideBtn");
			m_detailDialog.cancelButton = subDialogbase.SafeFind("CancelBtn");
			// Cached cancel button position; OnClickDetailBtn later overwrites only its x (0 or
			// -200) and keeps y and z.
			m_detailDialog.defaultPosition = m_detailDialog.cancelButton.localPosition;
			
			//!< ミッション報酬画面ダイアログ
			m_rewardDialog = new MissionQuestMenuMain.RewardDialog();
			m_rewardDialog.ctrl = m_controller.GetRewardDialogCtrl();
			subDialogbase = m_rewardDialog.ctrl.transform.SafeFind( "DialogPanel/InfoDialogBase" );
			m_rewardDialog.title = subDialogbase.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
			m_rewardDialog.rewardTarget = subDialogbase.SafeFind("MsgLabel").GetSafeComponent<UILabel>();
			m_rewardDialog.rewardTex = subDialogbase.SafeFind("RewardTex").GetSafeComponent<UITexture>();
			m_rewardDialog.rewardMessage = subDialogbase.SafeFind("RewardMsgLabel").GetSafeComponent<UILabel>();
		}
	}
	
	/// <summary>
	/// クエストセルが押された.[遷移確認]
	/// </summary>
	public void OnClickDetailBtn(MissionQuestCellData _missionQuestCellData)
	{
		//!< 画面遷移中は実行できない
		if(m_controller.SceneMode != MissionQuestController.SCENE_MODE.MAIN){
			// Both click handlers ignore input outside MAIN mode, for example while
			// REQUEST_REWARD_GET is set after a claim.
			return;
		}

		m_missionQuestCellData = _missionQuestCellData;	//!< 取得できるのかの判定(スタンプを押すのに使用)
		m_missionQuestStatus = m_missionQuestCellData.GetMissionQuestStatus;
		m_detailDialog.title.text = m_missionQuestStatus.title;
		// "\\n" is the two-character text backslash-n, not a newline, so a target stored as A\nB
		// is shown as AB.
		m_detailDialog.rewardTarget.text = m_missionQuestStatus.target.Replace("\\n", string.Empty);
		// The dialog is not opened here; OnFinishedLoadTexDetail opens it once the reward icon has
		// loaded.
		new TextureAssetCallBack( ref m_detailDialog.rewardTex, m_missionQuestStatus.reward.fileIconS, OnFinishedLoadTexDetail );
		string rewardAssetname = "アイテム名";

		// Cards show their rarity string inside brackets, while other asset types take their name
		// from the local master by type and id.
		if (m_missionQuestStatus.reward.assetType != (int)AssetData.TYPE.CARD) {
			//!< アイテム名
			rewardAssetname = Singleton<ValreTo>.GetInstance().GetNameFromLocalMaster ((AssetData.TYPE)m_missionQuestStatus.reward.assetType, m_missionQuestStatus.reward.assetId);
		} else {
			rewardAssetname = "キャスト（"+Singleton<ValreTo>.GetInstance().GetCardRarityString(m_missionQuestStatus.reward)+"）";
		}

		// For a name X and an assetNum of 3, the text reads 報酬：X×3.
		m_detailDialog.rewardMessage.text = "報酬：" + rewardAssetname + "×" + m_missionQuestStatus.reward.assetNum;


		// None and any unlisted id hide the jump button and put the cancel button at x 0. The
		// listed scenes show the jump button, move cancel to x -200 and label the jump button from
		// nextSceneBtnName.
		switch( (MissionQuestData.SceneID)m_missionQuestStatus.scene_id ){
		case MissionQuestData.SceneID.None: // 未設定
		default: 
			{
				m_detailDialog.decideButton.gameObject.SetActive( false );
				m_detailDialog.defaultPosition.x = 0;
				m_detailDialog.cancelButton.localPosition = m_detailDialog.defaultPosition;
			}
			break;
		case MissionQuestData.SceneID.Theatre:	//!< 劇場
		case MissionQuestData.SceneID.Backstage:		//!< 楽屋
		case MissionQuestData.SceneID.Musical:		//!< ミュージカル
		case MissionQuestData.SceneID.Story:	//!< ドラマ
		case MissionQuestData.SceneID.Cast:	//!< キャスト
		case MissionQuestData.SceneID.Gacha:	//!< ガチャ
		case MissionQuestData.SceneID.Shop:   //!< ショップ
		case MissionQuestData.SceneID.Home:	//!< HOME
		case MissionQuestData.SceneID.PrivateTop:	//!< プライベート
			{
				m_detailDialog.decideButton.gameObject.SetActive( true );
				m_detailDialog.defaultPosition.x = -200;
				m_detailDialog.cancelButton.localPosition = m_detailDialog.defaultPosition;
				m_detailDialog.nextBtnName.text = nextSceneBtnName[ m_missionQuestStatus.scene_id ];
			}
			break;
		}
	}

	public void OnFinishedLoadTexDetail(UITexture _tex)
	{
		// Opened with no close callback, unlike the reward dialog.
		m_detailDialog.ctrl.Open(null);
	}

	/// <summary>
	/// Maps the stored status's scene_id to a level and fades to it; unknown ids do nothing.
	/// </summary>
	public void OnClickDetailPositive()
	{
		switch( (MissionQuestData.SceneID)m_missionQuestStatus.scene_id ){
		case MissionQuestData.SceneID.Theatre:
			m_controller.FadeToLoadLebel( MenuCommonDisp.LEVEL_ID.THEATRE );
			break;
		case MissionQuestData.SceneID.Backstage:
			m_controller.FadeToLoadLebel( MenuCommonDisp.LEVEL_ID.BACKSTAGE );
			break;
		// The status's musical_id is stored in RhythmRamData before the fade starts.
		case MissionQuestData.SceneID.Musical:
			//!< 曲データーの参照?
			Singleton<Rhythm.RhythmRamData>.GetInstance().playMusicalId = m_missionQuestStatus.musical_id;

			//!< フェードを開始
			m_controller.FadeToLoadLebel( MenuCommonDisp.LEVEL_ID.SELRHTHM );

			break;
		case MissionQuestData.SceneID.Story:
			m_controller.FadeToLoadLebel( MenuCommonDisp.LEVEL_ID.STORY_MAIN );
			break;
		case MissionQuestData.SceneID.Cast:
			m_controller.FadeToLoadLebel( MenuCommonDisp.LEVEL_ID.DECK_MENU );
			break;
		case MissionQuestData.SceneID.Gacha:
			m_controller.FadeToLoadLebel( MenuCommonDisp.LEVEL_ID.GACHA );
			break;
		case MissionQuestData.SceneID.Shop:
			m_controller.FadeToLoadLebel( MenuCommonDisp.LEVEL_ID.SHOP_ALL_TOP );
			break;
		case MissionQuestData.SceneID.Home:
			m_controller.FadeToLoadLebel( MenuCommonDisp.LEVEL_ID.MENU );
			break;
		case MissionQuestData.SceneID.PrivateTop:
			m_controller.FadeToLoadLebel( MenuCommonDisp.LEVEL_ID.PRIVATE_TOP );
			break;

		default:
			break;
		}
	}


	/// <summary>
	/// 完了ボタンの押下時.[報酬付与確認]
	/// </summary>
	/// <param name="_missionQuestCellData">Mission quest cell data.</param>
	public void OnClickGetBtn(MissionQuestCellData _missionQuestCellData)
	{
		//!< 画面遷移中は実行できない
		if(m_controller.SceneMode != MissionQuestController.SCENE_MODE.MAIN){
			return;
		}

		m_missionQuestCellData = _missionQuestCellData;	//!< 取得できるのかの判定(スタンプを押すのに使用)
		m_missionQuestStatus = m_missionQuestCellData.GetMissionQuestStatus;

		//!< タイトルと報酬情報の反映
		m_rewardDialog.title.text = "【達成済】" + m_missionQuestStatus.title;
		m_rewardDialog.rewardTarget.text = m_missionQuestStatus.target.Replace("\\n", string.Empty);

		// OnFinishedLoadTex opens the dialog once the icon has loaded and resets the click lock.
		new TextureAssetCallBack( ref m_rewardDialog.rewardTex, m_missionQuestStatus.reward.fileIconS, OnFinishedLoadTex );

		string rewardAssetname = "アイテム名";
		if (m_missionQuestStatus.reward.assetType != (int)AssetData.TYPE.CARD) {
				//!< アイテム名
			rewardAssetname = Singleton<ValreTo>.GetInstance().GetNameFromLocalMaster ((AssetData.TYPE)m_missionQuestStatus.reward.assetType, m_missionQuestStatus.reward.assetId);
		} else {
			rewardAssetname = "キャスト（"+Singleton<ValreTo>.GetInstance().GetCardRarityString(m_missionQuestStatus.reward)+"）";
		}
		
		m_rewardDialog.rewardMessage.text = "報酬：" + rewardAssetname + "×" + m_missionQuestStatus.reward.assetNum;
	}

	public void OnFinishedLoadTex(UITexture _tex)
	{
		// Clearing the lock lets exactly one press, either claim or close, through for this
		// opening.
		m_rewardDialog.isBtnClick = false;
		// OnClosedRewardDialog runs when this dialog closes, whether after a claim or after a
		// plain close.
		m_rewardDialog.ctrl.Open (OnClosedRewardDialog);
	}
	
	public void OnClickGetReward()
	{
		// A claim stores the request ids, switches the controller to REQUEST_REWARD_GET and shows
		// the guard mask. The lock then blocks a second claim or a close press.
		if( m_rewardDialog.isBtnClick == true ) {
			return;
		}

		m_controller.SetOrderRewardGetRequestInfo(m_missionQuestStatus.ManagerMstId, m_missionQuestStatus.mst_id);	//!< 報酬をもらえるクエストの設定
		m_controller.SceneMode = MissionQuestController.SCENE_MODE.REQUEST_REWARD_GET;									//!< リクエストモードに移る
		m_guardMask.SetActive(true);																					//!< ガードマスクを起動する
		
		m_rewardDialog.isBtnClick = true;
	}
	
	public void OnClickClose()
	{
		// After Close the lock stays set, so no further press is taken until OnFinishedLoadTex
		// opens the dialog again.
		if( m_rewardDialog.isBtnClick == true ) {
			return;
		}

		m_rewardDialog.ctrl.Close();
		m_rewardDialog.isBtnClick = true;
	}

	public void OnClosedRewardDialog()
	{
		// A plain close leaves the mode unchanged, so only a close that follows a claim reaches
		// the stamp.
		if( m_controller.SceneMode == MissionQuestController.SCENE_MODE.REQUEST_REWARD_GET ) {
			//!< ダイアログのシーンが動いている場合の判定
			ExecGetReward();
		}
	}


	/// <summary>
	/// サーバー側に報酬取得リクエスト送信.
	/// </summary>
	private void ExecGetReward()
	{
		// Null once OnFinishedStamp has run, so a later close does not stamp a cell.
		if( m_missionQuestCellData != null ) {
			/// セルにあったほうが追加がラクな為セルに設定
			m_missionQuestCellData.SetStamp(true);
		}
	}

	/// <summary>
	/// STAMPアニメーションの終了後.[印鑑遷移確認]
	/// </summary>
	public void OnFinishedStamp()
	{
		m_missionQuestCellData	 = null;
		m_missionQuestStatus	 = null;

		// 報酬取得時に効果音を再生
		Singleton<ValreTo>.GetInstance().PlaySE ("yt_36", AdxSoundManager.CueSheetType.COMMON_SE, false);

		// The coroutine waits one second and then fades to the MISSION_QUEST level.
		StartCoroutine( StampDipsWait () );
	}

	/// <summary>
	/// ミッションのスタンプを押した後に印を離す処理待ち(エフェクトを表示する必要を感じないのでスタンプの
	/// 後にフェードアウトさせる)
	/// </summary>
	private IEnumerator StampDipsWait(){
		yield return new WaitForSeconds( 1.0f );	//!< 1秒後にフェードアウトを行う(アニメーション想定値関係)

		//!< 強制的にフェードを行う
		m_controller.FadeToLoadLebel( MenuCommonDisp.LEVEL_ID.MISSION_QUEST );
	}
	
	
	/// <summary>
	/// バッジの有無を確認し、更新する
	/// </summary>
	private void CheckBadge(){
		// Example: entries of Start with 0 remaining and another tab with 2 remaining give total
		// true and beginner false, so only the beginner badge is cleared.
		List<MissionQuestData> PrefData_list = Singleton<UserStatus>.GetInstance().missionQuestDataList;
		if(PrefData_list != null){
			bool beginner = false;
			bool total = false;
			foreach(MissionQuestData PrefData in PrefData_list ){
				bool isBeginner = PrefData.GetTabType == MissionQuestData.TabType.Start;
				if( PrefData.RewardRemainCount > 0 ){
					total = true;
					if( isBeginner ){
						beginner = true;
					}
				}
			}
			if (!total) {
				Singleton<UserStatus>.GetInstance().badgeInfo.saveSet (PlayerData.BadgeInfo.ID.MISSION_QUEST, false);
			}
			if( !beginner ){
				Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.MISSION_QUEST_BEGINNER, false);	//!< ビギナーのミッションなし
			}
		}
	}
	
	private void OnChangeTab(MissionQuestData.TabType tabType){
		// Reached through SendMessage from MissionQuestTabRoot.ChangeTab, because this object was
		// passed to it as the parent; keeps UserStatus in step with the visible tab.
		currentTabType = tabType;
		Singleton<UserStatus>.GetInstance().missionQuestTabType = tabType;
	}

	/// <summary>
	/// Holds the parts of the detail dialog found in Awake; defaultPosition is reused as scratch
	/// for the cancel button's position.
	/// </summary>
	private class DetailDialog
	{
		public CommonDialogCtrl ctrl;
		public UILabel title;
		public UILabel rewardTarget;
		public UITexture rewardTex;
		public UILabel rewardMessage;
		public UILabel nextBtnName;
		public Transform decideButton;
		public Transform cancelButton;
		public Vector3 defaultPosition;
	}

	/// <summary>
	/// isBtnClick is the one-press lock shared by the claim and close buttons.
	/// </summary>
	private class RewardDialog
	{
		public CommonDialogCtrl ctrl;
		public UILabel title;
		public UILabel rewardTarget;
		public UITexture rewardTex;
		public UILabel rewardMessage;
		public bool isBtnClick;
	}
}
