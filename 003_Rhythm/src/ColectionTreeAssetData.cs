/// <summary>
/// Extends the collection tree asset master record with an icon lookup. IconAssetName reads the
/// inherited type field as COLLECTION_TREE_ASSET_TYPE and picks an icon asset name from it. Most
/// types map to a fixed name. ITEM and CARD instead parse asset_name as an integer: ITEM looks it
/// up in the MasterStatus asset master, and CARD builds a name from the number.
/// </summary>
public class ColectionTreeAssetData : MasterData.CollectionTreeAssetMst
{

    /// <summary>
    /// ASSET_TYPE reads these by number, so values run 0..8 in declaration order, and reordering
    /// them changes which icon each stored type gets.
    /// </summary>
    public enum COLLECTION_TREE_ASSET_TYPE{
        NONE = 0,
        TYPE_SE,
        SNAPSHOT,
        LITTLESTORY,
        JACKET,
        OTHER,
        ITEM,
        CARD,
        DRAMA
    }

    bool unlockd;
    public CollectionTreeAssetUserData user_data;

    public ColectionTreeAssetData()
    {

    }
    public ColectionTreeAssetData( MasterData.CollectionTreeAssetMst _base)
        : base(_base)
    {
    }

    COLLECTION_TREE_ASSET_TYPE ASSET_TYPE { get { return (COLLECTION_TREE_ASSET_TYPE)type; } }


    public string IconAssetName
    {
        get
        {
            // NONE, and any type value with no case below, returns this empty string.
            string iconName = string.Empty;

            switch (ASSET_TYPE)
            {
                case COLLECTION_TREE_ASSET_TYPE.TYPE_SE:
                    iconName = "item_voice";
                    break;

                case COLLECTION_TREE_ASSET_TYPE.JACKET:
                    iconName = "item_poster";
                    break;

                case COLLECTION_TREE_ASSET_TYPE.LITTLESTORY:
                    iconName = "item_tips";
                    break;

                case COLLECTION_TREE_ASSET_TYPE.SNAPSHOT:
                    iconName = "item_materials";
                    break;

                case COLLECTION_TREE_ASSET_TYPE.OTHER:
                    iconName = "item_others";
                    break;

                case COLLECTION_TREE_ASSET_TYPE.ITEM:
                    // int.Parse throws FormatException when asset_name is not a whole number, so
                    // ITEM and CARD entries need a numeric asset_name.
                    int id_asset = int.Parse(asset_name);
                    MasterData.AssetMst asset = Singleton<MasterStatus>.GetInstance().GetAssetMst(id_asset);
                    iconName = asset.image;
                
                    break;

                case COLLECTION_TREE_ASSET_TYPE.CARD:
                    int id_card = int.Parse(asset_name);
                    // No zero padding is applied: asset_name "007" parses to 7 and gives
                    // "card_s_7".
                    iconName = "card_s_" + (id_card);
                    break;

                case COLLECTION_TREE_ASSET_TYPE.DRAMA:
                    iconName = "item_drama";
                    break;


            }

            return iconName;
        
        }
    }
}
