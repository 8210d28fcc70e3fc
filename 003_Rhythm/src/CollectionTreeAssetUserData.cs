/// <summary>
/// Holds only collection_asset_mst_id, a long master id, and has no behavior.
/// </summary>
public class CollectionTreeAssetUserData  {

    public long collection_asset_mst_id;

    public CollectionTreeAssetUserData() { }



}
