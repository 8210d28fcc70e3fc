/*
 * Builds the vertical mission list by creating one prefab cell per quest status under listPanel
 * and keeping the created cells so they can be destroyed later. Initialize must run before
 * SetParam, because it creates the cell list and stores the parent object that each cell forwards
 * its events to. OnDestroy removes the cells along with this component.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionQuestCellList : MonoBehaviour
{
	/// <summary>
	/// Lists with fewer than this many quests disable every cell's collider, so two quests turn
	/// scrolling off and three leave it on.
	/// </summary>
	private const int SCROLL_ENABLE = 3;

	public GameObject missionQuestCellPrefab;		// 任務一覧用のPrefab
	public GameObject listPanel;					// 任務が登録されるUIParentOriginal（UIScrollView）
	public UIScrollView missionQuestScrollView;		// 任務一覧用のUIScrollView
	public UIPanel scrollPanel;						// 任務一覧用のUIPanel

	private GameObject parentObject;			// 本画面のルートGameObject（Scriptへのアクセス用）
	private MissionQuestData missionQuestData;	// ミッションクエスト用表示データ
	private List<MissionQuestCellData> missionQuestCellDataList;	// 任務表示用のCellData一覧


	/// <summary>Initialize</summary>
	public void Initialize(GameObject _parent)
	{
		this.parentObject = _parent;
		this.missionQuestCellDataList = new List<MissionQuestCellData>();
	}


	/// <summary>OnDestroy</summary>
	public void OnDestroy()
	{
		DeleteQuestCellList();
	}


	/// <summary>任務の表示用パラメータ設定</summary>
	/// <param name="_missionQuestData">任務情報</param>
	public void SetParam(MissionQuestData _missionQuestData)
	{
		missionQuestData = _missionQuestData;
		int questCount = missionQuestData.status_list != null ? missionQuestData.status_list.Count : 0;
		// Cells are appended, and those from an earlier SetParam stay unless DeleteQuestCellList
		// runs first.
		for (int i = 0; i < questCount; ++i) {
			MissionQuestData.MissionQuestStatus missionQuestStatus = missionQuestData.status_list[i];
			AddMissionQuestCell(missionQuestStatus, i, questCount < SCROLL_ENABLE);
		}

		// スクロール表示位置を初期化する
	    missionQuestScrollView.ResetPosition();
	}


	/// <summary>任務情報のセルを生成して情報を表示する</summary>
	private void AddMissionQuestCell(MissionQuestData.MissionQuestStatus _status, int _index, bool _stopScroll)
	{
		GameObject cell = NGUITools.AddChild(listPanel, missionQuestCellPrefab);
		MissionQuestCellData cellData = cell.GetComponent<MissionQuestCellData>();

		if (cellData != null)
		{
			cell.SetActive(true);
			// Index 2 gives the name cell_002 and the position (-490, -272), with each cell placed
			// 136 units below the one before it.
			cell.name = string.Format("cell_{0:d3}", _index);
			int baseX = -490;
			int baseY = _index * -136;
			cell.transform.localPosition = new Vector3(baseX, baseY);
			cellData.Initialize(_status, parentObject, false);
			if (_stopScroll) {
				cellData.DisableScroll();
			}

			missionQuestCellDataList.Add(cellData);
		}
		else {
			// A prefab without MissionQuestCellData is discarded, but its index still counts,
			// which leaves an empty row.
			Destroy(cell);
		}
	}
	

	/// <summary>任務一覧を削除する</summary>
	public void DeleteQuestCellList()
	{
		if (missionQuestCellDataList != null && missionQuestCellDataList.Count > 0) {
			int listCount = missionQuestCellDataList.Count;
			for (int i = 0; i < listCount; ++i) {
				MissionQuestCellData cellData = missionQuestCellDataList[i];
				if (cellData != null) {
					Destroy(cellData.gameObject);
				}
			}
			missionQuestCellDataList.Clear();
		}
	}
}
