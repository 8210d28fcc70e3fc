/*
 * Builds one tab button per mission data entry, laid out in a horizontal row under tabRoot, and
 * keeps one of them selected. Initialize must run first, because it creates the button list and
 * initializes the cell list. SetParam adds the buttons and calls ChangeTab. A press on a button
 * comes back as OnPressTabButton, which also calls ChangeTab. ChangeTab restyles every button and
 * rebuilds the quest cell list for the matching data. It then reports the tab to the parent
 * through an OnChangeTab message.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// ミッションのプレハブのタブを管理するスクリプト
/// </summary>
public class MissionQuestTabRoot : MonoBehaviour{
	
	//!< プレハブタブ参照情報
	public GameObject tabButtonPrefab;
	public GameObject tabRoot;
	
	//!< クエストを実行した時の処理
	public MissionQuestCellData missionCompleteQuestCellData;
	public GameObject missionCompleteQuestCellDataEmpty;
	public MissionQuestCellList	missionQuestCellList;
	
	//!< 実行データー
	private List<MissionQuestTabButton>	tabButtonList;		//!< タブ削除用の実行データー
	private MissionQuestData.TabType	currentTabType;		//!< 現在のタブを探す時に使用する変数
	private GameObject					parentObject;		//!< 親のゲームオブジェクトを取得
	private List<MissionQuestData> 		missionQuestDataList;
	
	/// <summary>
	/// ミッションのタブの初期化
	/// </summary>
	/// <param name="_parent">Parent.</param>
	public void Initialize(GameObject _parent) {
		currentTabType = MissionQuestData.TabType.None;
		parentObject = _parent;
		missionQuestDataList = null;
		
		//!< セルの無効化
		missionCompleteQuestCellData.gameObject.SetActive( false );
		missionCompleteQuestCellDataEmpty.SetActive( false );
		
		//!< タブの表示更新
		tabButtonList = new List<MissionQuestTabButton>();
		
		//!< クエストリストの初期化
		missionQuestCellList.Initialize (parentObject);
	}
	
	/// <summary>
	/// タブのデリート
	/// </summary>
	public void OnDestroy(){
		//!< 初期化
		DeleteTabButtonList();
	}

	/// <summary>
	/// Called from OnDestroy; hides the completion cell, destroys each button object (null entries
	/// are skipped) and empties the list.
	/// </summary>
	public void DeleteTabButtonList(){
		if(tabButtonList != null && tabButtonList.Count > 0){

			//!< クリア演出を無効化
			missionCompleteQuestCellData.gameObject.SetActive( false );
			
			int tabCount		= tabButtonList.Count;
			for(int i = 0;i < tabCount;i++){
				MissionQuestTabButton button	= tabButtonList[i];
				
				if(button != null){
					Destroy( button.gameObject );
				}
			}
			tabButtonList.Clear ();
		
		}
	}
	
	/// <summary>
	/// クエストの現在の情報を元に表示内容にセット
	/// </summary>
	/// <param name="prefDataList">ミッション一覧.</param>
	/// <param name="_tabType">最初に表示するタブの種類.</param>
	/// <param name="_resetTabButton">タブのリセットを行うかどうか.</param>
	public void SetParam(List<MissionQuestData> _missionQuestDataList, MissionQuestData.TabType _tabType, bool _resetTabButton) {
		
		missionQuestDataList 	= _missionQuestDataList;
		currentTabType 			= _tabType;
		
		if( missionQuestDataList != null ){
			//!< 選択されたタブが不正な物だったら一番最初の情報に変更
			if( currentTabType == MissionQuestData.TabType.None ){
				// Needs at least one entry when the tab is None; for example, None with entries A
				// and B picks A.
				currentTabType	= missionQuestDataList[0].GetTabType;
			}
			
			
			int index 			= 0;
			foreach(MissionQuestData missionData in missionQuestDataList) {
				//!< ボタンの追加
				AddTabButton(missionData, index++, missionData.GetTabType == _tabType);
			}
			ChangeTab(currentTabType, true);
		}
	}
	
	/// <summary>
	/// タブボタン追加
	/// </summary>
	/// <param name="_missionQuestData">Mission quest data.</param>
	/// <param name="_index">Index.</param>
	/// <param name="_isSelected">If set to <c>true</c> is selected.</param>
	private void AddTabButton(MissionQuestData _missionQuestData, int _index, bool _isSelected){
		//!< タブの追加処理
		GameObject tabButtonObject 								= NGUITools.AddChild (tabRoot, tabButtonPrefab);
		MissionQuestTabButton tabButton 							= tabButtonObject.GetComponent<MissionQuestTabButton> ();
		
		if( tabButton != null ){
			// With tabSizeX 200, index 2 gives x 400 and the name tab_002.
			int positionX											= tabButton.GetWidth * _index;	//!< タブを表示するサイズを取得
			
			//!< 返還の設定や登録を行う
			tabButtonObject.SetActive(true);
			tabButtonObject.name 										= string.Format("tab_{0:d3}", _index);
			tabButtonObject.transform.localPosition 					= new Vector3(positionX, 0.0f, 0.0f );
			
			//!< 初期化など
			tabButton.Initialize( _missionQuestData, this.gameObject, _isSelected );
			tabButtonList.Add(tabButton);
		}else{
			//!< 生成に失敗していたらオブジェクト自体も削除する
			Destroy( tabButtonObject );
		}
	}
	
	/// <summary>
	/// ボタンが押された時の処理.
	/// </summary>
	/// <param name="_tabType">Tab type.</param>
	private void OnPressTabButton( MissionQuestData.TabType _tabType ){
		//!< 選択中のタブの更新を行う
		ChangeTab( _tabType );
	}
	
	/// <summary>
	/// 選択されたタブを変更したのを内部処理が呼びました.
	/// </summary>
	/// <param name="_tabType">Tab type.</param>
	/// <param name="_force">If set to <c>true</c> _force.</param>
	private void ChangeTab(MissionQuestData.TabType _tabType, bool _force = false ){
			//!< ボタンの入れ替えを行う
			foreach(MissionQuestTabButton tabButton in tabButtonList){
				// Every button is restyled; only buttons whose type matches are selected, and none
				// are disabled.
				bool selected	= tabButton.tabType == _tabType;
				bool disable	= false;
				tabButton.ChangeButtonSelected( selected, disable );
			}
			currentTabType	= _tabType;
		
		
		//!< 選択されたタブの更新を行う
		foreach(MissionQuestData missionData in missionQuestDataList) {
			// If several entries share the tab type, each one rebuilds the list and the last one
			// wins.
			if(currentTabType == missionData.GetTabType ) {
				//!< リストを作りなおす
				MakeQuestList(missionData);
			}
		}
		
		//!< 親の処理に動いた事を教える
		if( parentObject != null ){
			// Received by MissionQuestMenuMain.OnChangeTab, which stores the tab in UserStatus.
			parentObject.SendMessage( "OnChangeTab", _tabType );
		}
	}
	
	/// <summary>
	/// 変更が行われた時のリスト作り直し.
	/// </summary>
	/// <param name="_missionQuestData">Mission quest data.</param>
	private void MakeQuestList(MissionQuestData _missionQuestData ){
		//!< クリア演出の更新
		if( _missionQuestData.quest_clear_reward_list != null && _missionQuestData.quest_clear_reward_list.Count > 0 ){
			missionCompleteQuestCellData.gameObject.SetActive( true );
			// The first reward entry fills the completion cell.
			missionCompleteQuestCellData.Initialize( _missionQuestData.quest_clear_reward_list[0], parentObject, true);
			
			missionCompleteQuestCellDataEmpty.SetActive( false );
		}else{
			missionCompleteQuestCellData.gameObject.SetActive( false );
			missionCompleteQuestCellDataEmpty.SetActive( true );
		}
		
		//!< クエスト一覧リストの更新
		missionQuestCellList.DeleteQuestCellList();
		missionQuestCellList.SetParam( _missionQuestData );
	}
}
