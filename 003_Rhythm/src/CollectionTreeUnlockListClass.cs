/*
 * Holds a list of collection asset master IDs as plain data.
 */
using System.Collections.Generic;

/// <summary>
/// 解放リスト
/// </summary>
public class CollectionTreeUnlockListClass  {

	public List<long> collection_asset_mst_id;
}
