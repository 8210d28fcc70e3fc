using System.Collections.Generic;

/// <summary>
/// One cell of a collection tree, built from its master row: what it shows, what unlocks it, its
/// reward, and the cells it links to.
/// </summary>
public class FolderTreeCellState
{
	/// <summary>
	/// Side the incoming line comes from. MAX means no incoming line.
	/// </summary>
	public enum DIRECTION
	{
		UP,
		RIGHT,
		DOWN,
		MAX
	}

	public enum TYPE
	{
		DATA,
		CONNECT
	}

	/// <summary>
	/// Values of the master's main_lock_type.
	/// </summary>
	public enum MAIN_LOCK_TYPE
	{
		NONE,
		LEVEL,
		LOVELY_LEVEL
	}

	/// <summary>
	/// Values of the master's drama_lock_type.
	/// </summary>
	public enum DRAMA_LOCK_TYPE
	{
		NONE,
		NEWBIE,
		CAST
	}

	public int index;
	public string title;
	public TYPE type;
	public DIRECTION direction;

	public MAIN_LOCK_TYPE lock_type;
	public int lock_value;
	public DRAMA_LOCK_TYPE lock_drama_type;
	public int lock_drama_charactor_id;
	public int lock_drama_value;
	public List<AssetData.Asset> lock_key_asset;

	public ColectionTreeAssetData reward;

	public List<FolderTreeCellState> childList;
	public List<FolderTreeCellState> parentList;
	public List<FolderTreeCellState> parentDataList;
}
