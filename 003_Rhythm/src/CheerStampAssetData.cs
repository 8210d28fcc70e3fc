/*
 * A plain holder for a cheer stamp's mst_id, name, asset_name and se_name, with no behavior.
 */
using UnityEngine;

public class CheerStampAssetData {
    public int mst_id;
    public string name;
    public string asset_name;
    public string se_name;

    public CheerStampAssetData()
    {
    }
}
