/*
 * Builds each character's collection tree from the collection-tree master rows, grouping cells by
 * group_id_index into three maps that share that key: cell lists, master rows by tree_index, and
 * cells by tree_index. GetCollectionTreeDataListByCharactorID first passes every master row to
 * Converter, which keeps only rows whose group_id matches the character and turns each one into a
 * FolderTreeCellState with no links. A second pass then joins cells by tree_index through the
 * line_* and parent_* fields, and swaps each placeholder reward for the full entry built by
 * GetRewardList, which pairs asset master rows with the user's data. Linking has to come after
 * conversion, because link targets are looked up in listHashList, which only Converter fills.
 * GetCollectionTreeDataList repeats this for a range of character IDs and shares one reward map
 * across them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static MasterData;

public class CollectionTreeData  {

	/// <summary>
	/// ツリーのインデックス
	/// </summary>
	public enum TREE_INDEX{
		MAIN,
		CHARA_0,
		CHARA_1,
		CHARA_2,
		CHARA_3,
		CHARA_4,
		CHARA_5,
		CHARA_6
	}
	// ツリーデータ
	public CharacterData.ID group_id;
	// ツリー番号ごとのツリーデータ
	public Dictionary<int, List<FolderTreeCellState>> folderTreeCellStateGroupHash = new Dictionary<int, List<FolderTreeCellState>>();
	// ツリー番号ごとのマスターデータ
	public Dictionary<int, Dictionary<int, CollectionTreeMst>> mstHashList = new Dictionary<int, Dictionary<int,CollectionTreeMst>>();
	// ツリー番号ごとのデータリンク
	public Dictionary<int, Dictionary<int, FolderTreeCellState>> listHashList = new Dictionary<int, Dictionary<int, FolderTreeCellState>>();

	/// <summary>
	/// 全てのキャラクターのコレクションツリーデータの表示セットを作成
	/// </summary>
	/// <returns>The collection tree data list.</returns>
	public static List<CollectionTreeData> GetCollectionTreeDataList(){

		// Either master list being absent stops the build, and the caller gets null instead of a
		// list.
		if( Singleton<MasterStatus>.GetInstance().CollectionTreeMstList == null ){
			return null;
		}
		if( Singleton<MasterStatus>.GetInstance().CollectionTreeAssetMst == null ){
			return null;
		}

		//報酬リスト
		Dictionary<long,ColectionTreeAssetData> reward_list = GetRewardList();


		// Each entry is one character's tree, or null when that character has no master rows, so
		// callers must check every entry for null.
		List<CollectionTreeData> list = new List<CollectionTreeData>();
	
		// Starts at NONE and stops once the integer value reaches 13, so the list holds one slot
		// per ID in that span.
		for( CharacterData.ID id = CharacterData.ID.NONE ; (int)id < 13 ; id++ )
		{
			// Passing the shared reward map means GetRewardList runs once for the whole list
			// rather than once per character.
			CollectionTreeData val  = GetCollectionTreeDataListByCharactorID(id,reward_list);
			list.Add(val);
		}

		return list;
	}

	/// <summary>
	/// キャラクター別のコレクションツリーデータを作る
	/// </summary>
	/// <returns>The collection tree data list by charactor I.</returns>
	/// <param name="_id">identifier.</param>
	public static CollectionTreeData GetCollectionTreeDataListByCharactorID( CharacterData.ID _id, Dictionary<long,ColectionTreeAssetData> reward_data = null ){

		if( Singleton<MasterStatus>.GetInstance().CollectionTreeMstList == null ){
			return null;
		}
		if( Singleton<MasterStatus>.GetInstance().CollectionTreeAssetMst == null ){
			return null;
		}

		// When called on its own, the method builds the reward map itself. The asset master was
		// checked above, so the map is not null here.
		if( reward_data == null ){
			reward_data = GetRewardList();
		}


		// データ作成
		CollectionTreeData ctd= new CollectionTreeData();
		// マスター分ループ
		foreach( CollectionTreeMst mst in Singleton<MasterStatus>.GetInstance().CollectionTreeMstList ){
			// 変換する
			ctd.Converter(_id,mst);
		}

		// Second pass, which links the cells. All three maps were filled under the same
		// group_id_index by Converter, so indexing mstHashList and listHashList with this key
		// finds an entry.
		foreach( int group_index in ctd.folderTreeCellStateGroupHash.Keys ){
			// 各部位データ
			List<FolderTreeCellState> group_list = ctd.folderTreeCellStateGroupHash[group_index];
			// マスターホルダー
			Dictionary<int, CollectionTreeMst> mst_holder = ctd.mstHashList[group_index];
			// 構築用リスト
			Dictionary<int, FolderTreeCellState> list_array = ctd.listHashList[group_index];

			if( group_list != null ){
				// 該当キャラクターに対して関連付け開始
				foreach( FolderTreeCellState state in group_list ){

					// The placeholder reward from ConvertMstToFolderTreeCellState carries only the
					// asset ID. It is replaced by the full entry, which also holds the user's
					// data. If the ID is not in the map, the placeholder stays.
					if( state.reward != null && reward_data != null && reward_data.ContainsKey(state.reward.collection_asset_mst_id) ){
						state.reward = reward_data[state.reward.collection_asset_mst_id];
					}
						
					// mst_holder is keyed by the same tree_index as the cell, so this fails only
					// if a cell's row could not be recorded.
					if( mst_holder.ContainsKey(state.index) == true ){
						CollectionTreeMst mst = mst_holder[state.index];
						// リストにぶら下げる
						if( mst.line_child_up != 0 ){
							// A field value of 0 means there is no link. The up, right and down
							// child targets go into childList in that order. A target with no cell
							// in this group logs an error naming this cell's own index, and that
							// link is skipped.
							if( list_array.ContainsKey(mst.line_child_up) )
								state.childList.Add(list_array[mst.line_child_up]);
							else
								Debug.LogError(string.Format("CollectionTreeMstがありません:{0}",state.index));
						}
						if( mst.line_child_right != 0 ){
							if( list_array.ContainsKey(mst.line_child_right) )
								state.childList.Add(list_array[mst.line_child_right]);
							else
								Debug.LogError(string.Format("CollectionTreeMstがありません:{0}",state.index));
						}
						if( mst.line_child_down != 0 ){
							if( list_array.ContainsKey(mst.line_child_down) )
								state.childList.Add(list_array[mst.line_child_down]);
							else
								Debug.LogError(string.Format("CollectionTreeMstがありません:{0}",state.index));
						}
						// The line_parent_* targets go into parentList in up, left, down order,
						// kept apart from the child links.
						if( mst.line_parent_up != 0 ){
							if( list_array.ContainsKey(mst.line_parent_up) )
								state.parentList.Add(list_array[mst.line_parent_up]);
							else
								Debug.LogError(string.Format("CollectionTreeMstがありません:{0}",state.index));
						}
						if( mst.line_parent_left != 0 ){
							if( list_array.ContainsKey(mst.line_parent_left) )
								state.parentList.Add(list_array[mst.line_parent_left]);
							else
								Debug.LogError(string.Format("CollectionTreeMstがありません:{0}",state.index));
						}
						if( mst.line_parent_down != 0 ){
							if( list_array.ContainsKey(mst.line_parent_down) )
								state.parentList.Add(list_array[mst.line_parent_down]);
							else
								Debug.LogError(string.Format("CollectionTreeMstがありません:{0}",state.index));
						}
						// The parent_* fields without the line_ prefix fill a third list,
						// parentDataList, separate from parentList, again in up, left, down order.
						if( mst.parent_up != 0 ){
							if( list_array.ContainsKey(mst.parent_up) )
								state.parentDataList.Add(list_array[mst.parent_up]);
							else
								Debug.LogError(string.Format("CollectionTreeMstがありません:{0}",state.index));
						}
						if( mst.parent_left != 0 ){
							if( list_array.ContainsKey(mst.parent_left) )
								state.parentDataList.Add(list_array[mst.parent_left]);
							else
								Debug.LogError(string.Format("CollectionTreeMstがありません:{0}",state.index));
						}
						if( mst.parent_down != 0 ){
							if( list_array.ContainsKey(mst.parent_down) )
								state.parentDataList.Add(list_array[mst.parent_down]);
							else
								Debug.LogError(string.Format("CollectionTreeMstがありません:{0}",state.index));
						}
					}
					else{
						Debug.LogError(string.Format("CollectionTreeMstがありません:{0}",state.index));
					}
				}
			}
		}

		//見つからなかった時はnull
		if( ctd.folderTreeCellStateGroupHash.Count == 0 ){
			// No master row matched this character, so null is returned rather than an empty
			// object.
			ctd = null;
		}

		return ctd;
	}


	/// <summary>
	/// 報酬情報リストを取得
	/// </summary>
	/// <returns>The reward list.</returns>
	public static Dictionary<long,ColectionTreeAssetData> GetRewardList(){
		// Without the asset master there is nothing to build, so null is returned.
		if( Singleton<MasterStatus>.GetInstance().CollectionTreeAssetMst == null ){
			return null;
		}
		//報酬リスト
		Dictionary<long,CollectionTreeAssetUserData> reward_data = Singleton<UserStatus>.GetInstance().GetCollectionTreeAssetUserDataList();
		// The map is keyed by collection_asset_mst_id. A repeated ID in the asset master makes Add
		// throw.
		Dictionary<long,ColectionTreeAssetData> reward_list = new Dictionary<long, ColectionTreeAssetData>();
		foreach( CollectionTreeAssetMst data in Singleton<MasterStatus>.GetInstance().CollectionTreeAssetMst ){
			ColectionTreeAssetData val = new ColectionTreeAssetData(data);
			// The user's entry is attached only when the user has one for that ID; otherwise
			// user_data is left as the constructor set it.
			if( reward_data != null && reward_data.ContainsKey(val.collection_asset_mst_id) ){
				val.user_data = reward_data[val.collection_asset_mst_id];
			}
			reward_list.Add(val.collection_asset_mst_id,val);
		}
		return reward_list;
	}


	/// <summary>
	/// 各キャラクターのツリーデータ一覧
	/// </summary>
	/// <param name="_id">キャラクターID</param>
	/// <param name="_mst">マスターデータ</param>
	public void Converter(CharacterData.ID _id, CollectionTreeMst _mst){
		
		// Rows for other characters are ignored, which lets the caller feed every master row in
		// without filtering first.
		if( _id != (CharacterData.ID)_mst.group_id ){
			return;
		}

		// This is set on every matching row. If no row matches, group_id keeps its default value.
		group_id = _id;

		// 各部位データ
		List<FolderTreeCellState> group_list = null;
		// A new group_id_index gets an entry in all three maps at once, which keeps the maps' keys
		// the same for the linking pass.
		if( folderTreeCellStateGroupHash.ContainsKey(_mst.group_id_index) == false ){
			group_list = new List<FolderTreeCellState>();
			folderTreeCellStateGroupHash.Add(_mst.group_id_index,group_list);
		}
		else{
			group_list = folderTreeCellStateGroupHash[_mst.group_id_index];
		}

		// マスターホルダー
		Dictionary<int, CollectionTreeMst> mst_holder = null;
		if( mstHashList.ContainsKey(_mst.group_id_index) == false ){
			mst_holder = new Dictionary<int, CollectionTreeMst>();
			mstHashList.Add(_mst.group_id_index,mst_holder);
		}
		else{
			mst_holder = mstHashList[_mst.group_id_index];
		}

		// 構築用リスト
		Dictionary<int, FolderTreeCellState> list_array = null;
		if( listHashList.ContainsKey(_mst.group_id_index) == false ){
			list_array = new Dictionary<int, FolderTreeCellState>();
			listHashList.Add(_mst.group_id_index,list_array);
		}
		else{
			list_array = listHashList[_mst.group_id_index];
		}


		// 1マスデータを作る
		FolderTreeCellState data = ConvertMstToFolderTreeCellState(_mst);

		// 該当キャラクターに対して関連付け開始
		group_list.Add (data);							//フォルダツリーセルのリスト
		// A repeated tree_index within one group_id_index makes these Adds throw, after the cell
		// has already been appended to group_list.
		mst_holder.Add( data.index, _mst);				//詳細情報の記録用マスタリスト仮置き
		list_array.Add( data.index, data);				//リンク接続の記録用リスト
	}

	/// <summary>
	/// フォルダツリーのセルに変換する
	/// </summary>
	/// <returns>The mst to folder tree cell state.</returns>
	/// <param name="_mst">マスタデータ</param>
	public FolderTreeCellState ConvertMstToFolderTreeCellState(CollectionTreeMst _mst){
		// Builds a cell from one master row. Its link lists start empty and are filled later from
		// the other cells.
		FolderTreeCellState dummy = new FolderTreeCellState();

		// セル自体の情報
		dummy.index = _mst.tree_index;
		// For example, tree_index 12 gives the title "No.12".
		dummy.title = "No." + _mst.tree_index.ToString();
		// disp_type 0 or 2 makes a DATA cell; any other value makes a CONNECT cell.
		if( _mst.disp_type == 0 || _mst.disp_type == 2 )
			dummy.type = FolderTreeCellState.TYPE.DATA;
		else
			dummy.type = FolderTreeCellState.TYPE.CONNECT;
		// The first non-zero field of line_parent_down, line_parent_left and line_parent_up
		// decides the direction: down gives UP, left gives RIGHT, up gives DOWN, and none of them
		// leaves MAX. A row with both line_parent_down and line_parent_left set gets UP.
		dummy.direction = FolderTreeCellState.DIRECTION.MAX;
		if( _mst.line_parent_down != 0 )
			dummy.direction = FolderTreeCellState.DIRECTION.UP;
		else if( _mst.line_parent_left != 0 )
			dummy.direction = FolderTreeCellState.DIRECTION.RIGHT;
		else if( _mst.line_parent_up != 0 )
			dummy.direction = FolderTreeCellState.DIRECTION.DOWN;

		// The master integers are cast straight to the enums, with no range check.
		dummy.lock_type = (FolderTreeCellState.MAIN_LOCK_TYPE)_mst.main_lock_type;
		dummy.lock_value = _mst.main_lock_value;

		dummy.lock_drama_type = (FolderTreeCellState.DRAMA_LOCK_TYPE)_mst.drama_lock_type;
		dummy.lock_drama_charactor_id = _mst.drama_lock_charactor_id;
		dummy.lock_drama_value = _mst.drama_lock_num;

		dummy.lock_key_asset = new List<AssetData.Asset>();
		// Up to three key lock assets are added, each only when its ID is non-zero, so the list
		// holds between zero and three entries.
		if( _mst.key_lock_id_1 != 0 ){
			AssetData.Asset asset = new AssetData.Asset();
			asset.assetType = _mst.key_lock_type_id_1;
			asset.assetId = _mst.key_lock_id_1;
			asset.assetNum = _mst.key_lock_num_1;
			dummy.lock_key_asset.Add(asset);
		}

		if( _mst.key_lock_id_2 != 0 ){
			AssetData.Asset asset = new AssetData.Asset();
			asset.assetType = _mst.key_lock_type_id_2;
			asset.assetId = _mst.key_lock_id_2;
			asset.assetNum = _mst.key_lock_num_2;
			dummy.lock_key_asset.Add(asset);
		}

		if( _mst.key_lock_id_3 != 0 ){
			AssetData.Asset asset = new AssetData.Asset();
			asset.assetType = _mst.key_lock_type_id_3;
			asset.assetId = _mst.key_lock_id_3;
			asset.assetNum = _mst.key_lock_num_3;
			dummy.lock_key_asset.Add(asset);
		}

		// 報酬アセット
		dummy.reward = null;
		// Only the ID is stored here; the linking pass swaps in the full reward entry.
		if( _mst.collection_asset_mst_id != 0 ){
			dummy.reward = new ColectionTreeAssetData();
			dummy.reward.collection_asset_mst_id = _mst.collection_asset_mst_id;
		}

		// つながるマスの情報
		dummy.childList = new List<FolderTreeCellState>();
		// These lists are filled after every cell exists, by the linking pass in
		// GetCollectionTreeDataListByCharactorID.
		dummy.parentList = new List<FolderTreeCellState>();
		dummy.parentDataList = new List<FolderTreeCellState>();

		return dummy;
	}




}
