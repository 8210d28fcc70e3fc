using UnityEngine;

/// <summary>
/// Scene controller of the collection tree reward gallery. The album top sets which kind of reward
/// the gallery opens on before loading it; the shown list entry is kept for the panels.
/// </summary>
public class CastTreeRewardController : SceneCtrlBase
{
	/// <summary>
	/// Reward kinds, numbered as ColectionTreeAssetData.COLLECTION_TREE_ASSET_TYPE.
	/// </summary>
	public enum TYPE
	{
		VOICE = 1,
		SNAPSHOT,
		LITTLESTORY,
		JACKET,
		OTHER
	}

	/// <summary>
	/// One reward of a tree: the tree's position in the tree list, the cell group and the cell.
	/// </summary>
	public class ListInfo
	{
		public int treeId;
		public int treeGroupHashKey;
		public FolderTreeCellState cellState;

		/// <summary>
		/// The cell's reward.
		/// </summary>
		public ColectionTreeAssetData AssetData
		{
			get { return cellState.reward; }
		}
	}

	private static TYPE s_type = TYPE.VOICE;

	public ListInfo CurrentListInfo { get; set; }

	public static void SetType(TYPE _type)
	{
		s_type = _type;
	}

	/// <summary>
	/// The reward lists are built from the collection tree data the boot loaded; the panel of the
	/// kind the album top chose wakes with the scene main (the mini dramas, OTHER, are the only
	/// panel the code holds).
	/// </summary>
	protected override void OnFinishedRequestScene()
	{
		if (s_type == TYPE.OTHER)
		{
			sceneMain.SafeFind("RewardMiniDramaBasePanel").GetSafeComponent<RewardMiniDramaBasePanelMain>();
		}
		StartSceneMain();
	}
}
