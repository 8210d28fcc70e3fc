/*
 * Builds purchase catalog objects from decoded JSON Hashtables. Each constructor copies only the
 * keys present, parsing numbers from the value's ToString text and leaving absent keys at 0 or
 * null. PurchaseItemTypeData nests an array of PurchaseDiscountTypeData, and
 * PurchasePremiumPackTypeData nests an array of PurchasePremiumItemTypeData, each built element by
 * element from an ArrayList of Hashtables. A present key holding non-numeric text makes int.Parse
 * throw FormatException, and a present key with a null value makes ToString throw
 * NullReferenceException, so one bad field aborts the whole object.
 */
using System.Collections;
/// <summary>
/// Serializable lets Unity store these objects and show their public fields.
/// </summary>
[System.Serializable]
public class PurchaseDiscountTypeData
{
    public int asset_type_id;
    public int asset_id;
    public int asset_count;

    /// <summary>
    /// Example: a hash of {"asset_id": 12} yields asset_id 12 with the other two fields left at 0;
    /// a value such as 1.5 would throw, since int.Parse accepts no decimals.
    /// </summary>
    public PurchaseDiscountTypeData(Hashtable hash)
    {
        if (hash.ContainsKey("asset_type_id"))
        {
            this.asset_type_id = int.Parse(hash["asset_type_id"].ToString());
        }

        if (hash.ContainsKey("asset_id"))
        {
            this.asset_id = int.Parse(hash["asset_id"].ToString());
        }

        if (hash.ContainsKey("asset_count"))
        {
            this.asset_count = int.Parse(hash["asset_count"].ToString());
        }
    }
}

[System.Serializable]
public class PurchaseItemTypeData
{
    public int purchase_item_data_id;
    public string name;
    public string unityasset;
    public float price;
    public string item_identifier;
    public int asset_type_id;
    public int asset_id;
    public int asset_count;
    public string effective_from;     //  表示開始日時
    public string effective_to;   //  表示終了日時
    public PurchaseDiscountTypeData[] discount_assets;
    public int purchase_campain_id;
    public int purchase_campain_sale_count;
    public int purchase_campain_user_sale_count;

    /// <summary>
    /// Fields are filled in key order; a throw part way leaves no object, since the constructor
    /// does not complete.
    /// </summary>
    public PurchaseItemTypeData(Hashtable hash)
    {
        if (hash.ContainsKey("purchase_item_data_id"))
        {
            this.purchase_item_data_id = int.Parse(hash["purchase_item_data_id"].ToString());
        }

        if (hash.ContainsKey("name"))
        {
            this.name = hash["name"].ToString();
        }

        if (hash.ContainsKey("unityasset"))
        {
            this.unityasset = hash["unityasset"].ToString();
        }

        if (hash.ContainsKey("price"))
        {
            // float.Parse reads the text with the current culture's number format.
            this.price = float.Parse(hash["price"].ToString());
        }

        if (hash.ContainsKey("item_identifier"))
        {
            this.item_identifier = hash["item_identifier"].ToString();
        }

        if (hash.ContainsKey("asset_type_id"))
        {
            this.asset_type_id = int.Parse(hash["asset_type_id"].ToString());
        }

        if (hash.ContainsKey("asset_id"))
        {
            this.asset_id = int.Parse(hash["asset_id"].ToString());
        }

        if (hash.ContainsKey("asset_count"))
        {
            this.asset_count = int.Parse(hash["asset_count"].ToString());
        }

        if (hash.ContainsKey("effective_from"))
        {
            this.effective_from = hash["effective_from"].ToString();
        }

        if (hash.ContainsKey("effective_to"))
        {
            this.effective_to = hash["effective_to"].ToString();
        }

        // discount_assets stays null when the key is absent, but becomes an empty array when the
        // list is empty; casting a null value also gives null and is skipped.
        ArrayList discount_assets = null;
        if (hash.ContainsKey("discount_assets"))
        {
            discount_assets = (ArrayList)hash["discount_assets"];
        }

        if (discount_assets != null)
        {
            this.discount_assets = new PurchaseDiscountTypeData[discount_assets.Count];

            for (int i = 0; i < discount_assets.Count; i++)
            {
                // Each list element must be a Hashtable, or the cast throws InvalidCastException.
                this.discount_assets[i] = new PurchaseDiscountTypeData((Hashtable)discount_assets[i]);
            }
        }

        if (hash.ContainsKey("purchase_campain_id"))
        {
            this.purchase_campain_id = int.Parse(hash["purchase_campain_id"].ToString());
        }

        // Campaign counts are read only after the id is parsed and positive; with id 0 a present
        // sale count of 3 still stays 0.
        if (this.purchase_campain_id > 0)
        {
            if (hash.ContainsKey("purchase_campain_sale_count"))
            {
                this.purchase_campain_sale_count = int.Parse(hash["purchase_campain_sale_count"].ToString());
            }

            if (hash.ContainsKey("purchase_campain_user_sale_count"))
            {
                this.purchase_campain_user_sale_count = int.Parse(hash["purchase_campain_user_sale_count"].ToString());
            }
        }
    }
}

[System.Serializable]
public class PurchasePremiumPackTypeData
{
    public int premium_pack_mst_id;
    public int rank;
    public string rank_name;
    public int due_date;
    public string image_name;
    public int info_mst_id;
    public int unlock_buy_rank;
    public int unlock_buy_count;
    public string start_date;
    public string end_date;
    public PurchasePremiumItemTypeData[] premium_item_mst_list;
    /// <summary>
    /// Same optional-key rules as the item constructor; due_date is parsed as an int, not a date.
    /// </summary>
    public PurchasePremiumPackTypeData (Hashtable hash)
    {
        if (hash.ContainsKey("premium_pack_mst_id"))
        {
            this.premium_pack_mst_id = int.Parse(hash["premium_pack_mst_id"].ToString());
        }

        if (hash.ContainsKey("rank"))
        {
            this.rank = int.Parse(hash["rank"].ToString());
        }

        if (hash.ContainsKey("rank_name"))
        {
            this.rank_name = hash["rank_name"].ToString();
        }

        if (hash.ContainsKey("due_date"))
        {
            this.due_date = int.Parse(hash["due_date"].ToString());
        }

        if (hash.ContainsKey("image_name"))
        {
            this.image_name = hash["image_name"].ToString();
        }

        if (hash.ContainsKey("info_mst_id"))
        {
            this.info_mst_id = int.Parse(hash["info_mst_id"].ToString());
        }

        if (hash.ContainsKey("unlock_buy_rank"))
        {
            this.unlock_buy_rank = int.Parse(hash["unlock_buy_rank"].ToString());
        }

        if (hash.ContainsKey("unlock_buy_count"))
        {
            this.unlock_buy_count = int.Parse(hash["unlock_buy_count"].ToString());
        }

        if (hash.ContainsKey("start_date"))
        {
            this.start_date = hash["start_date"].ToString();
        }

        if (hash.ContainsKey("end_date"))
        {
            this.end_date = hash["end_date"].ToString();
        }

        // Null when the key is absent, empty when the list is empty, matching the discount list
        // handling.
        ArrayList premiumItemList = null;
        if (hash.ContainsKey("premium_item_mst_list"))
        {
            premiumItemList = (ArrayList)hash["premium_item_mst_list"];
        }

        if (premiumItemList != null)
        {
            this.premium_item_mst_list = new PurchasePremiumItemTypeData[premiumItemList.Count];

            for (int i = 0; i < premiumItemList.Count; i++)
            {
                // Each element must be a Hashtable; its own constructor applies the same
                // optional-key rules.
                this.premium_item_mst_list[i] = new PurchasePremiumItemTypeData((Hashtable)premiumItemList[i]);
            }
        }
    }
}

[System.Serializable]
public class PurchasePremiumItemTypeData
{
    public int premium_item_mst_id;
    public int premium_pack_mst_id;
    public int android_item_mst_id;
    public int ios_item_mst_id;
    public int character_id;
    public int membership_service_mst_id;
    public string start_date;
    public string end_date;
    public int active_flag;
    /// <summary>
    /// Every field is optional, and the two date fields are kept as raw text without parsing.
    /// </summary>
    public PurchasePremiumItemTypeData(Hashtable hash)
    {
        if (hash.ContainsKey("premium_item_mst_id"))
        {
            this.premium_item_mst_id = int.Parse(hash["premium_item_mst_id"].ToString());
        }

        if (hash.ContainsKey("premium_pack_mst_id"))
        {
            this.premium_pack_mst_id = int.Parse(hash["premium_pack_mst_id"].ToString());
        }

        if (hash.ContainsKey("android_item_mst_id"))
        {
            this.android_item_mst_id = int.Parse(hash["android_item_mst_id"].ToString());
        }

        if (hash.ContainsKey("ios_item_mst_id"))
        {
            this.ios_item_mst_id = int.Parse(hash["ios_item_mst_id"].ToString());
        }

        if (hash.ContainsKey("character_id"))
        {
            this.character_id = int.Parse(hash["character_id"].ToString());
        }

        if (hash.ContainsKey("membership_service_mst_id"))
        {
            this.membership_service_mst_id = int.Parse(hash["membership_service_mst_id"].ToString());
        }

        if (hash.ContainsKey("start_date"))
        {
            this.start_date = hash["start_date"].ToString();
        }

        if (hash.ContainsKey("end_date"))
        {
            this.end_date = hash["end_date"].ToString();
        }

        if (hash.ContainsKey("active_flag"))
        {
            // active_flag is kept as the parsed integer; no value range is enforced here.
            this.active_flag = int.Parse(hash["active_flag"].ToString());
        }
    }
}
