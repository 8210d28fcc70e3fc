/*
 * Holds one item's master fields and owned count, and derives icon file names and display labels
 * from them. Instantiate copies an item field by field into a new object. The small icon name
 * comes from the asset master held by the MasterStatus singleton, while the medium and large names
 * are built from a prefix and the master ID. The title and unit labels are picked by a switch on
 * the item type, and any type without its own case yields an empty string.
 */
using UnityEngine;

/// <summary>
/// アイテムデータ.
/// </summary>
public class ItemData {

	/// <summary>
	/// タイプ.
	/// </summary>
	public enum TYPE{
		NONE			= 0,
		JEWEL			= 1,
		HEAL			= 2,
		GACHA_TICKET	= 3,
		POINT_UP		= 4,
		STAFF			= 5,
		CARD_HAVE		= 6,
		TREE_KEY		= 7,
		EVENT_ITEM_UP	= 8,
		CHAT_ITEM		= 9,
		CHAT_RESET		= 10,
		SEAL_FLOWER		= 11,
		TAP_SOUND		= 12,
		MAX				= 13,
	}

	public enum JEWEL_MST{
		NONE			= 0,
		BUY				= 1001,
		FREE			= 1002
	}

	public enum CHAT_RESET_MST{
		RESET			= 10001
	}

	public enum TREE_KEY_ID{
		CHARA_1			=	7001,
		CHARA_2			=	7002,
		CHARA_3			=	7003,
		CHARA_4			=	7004,
		CHARA_5			=	7005,
		CHARA_6			=	7006,
		CHARA_7			=	7007,
		COMMON_1		=	7101,
		COMMON_2		=	7102,
		COMMON_3		=	7103
	}

	#region member variable

    /// <summary>マスターID.</summary>
    public int mstId;
	/// <summary>グループID.</summary>
	public int group;
	/// <summary>名称.</summary>
	public string name;
	/// <summary>アイテムタイプ.</summary>
	public TYPE	type;
	/// <summary>インベントリリストで使用されるか.</summary>
	public bool listUsedFlg;
	/// <summary>道具説明文.</summary>
	public string flavorText;
	/// <summary>単位.</summary>
	public string unit;
	/// <summary>アイテム増減値.</summary>
	public int value;
	/// <summary>所持数.</summary>
	public int num;
	#endregion

	#region public method
	/// <summary>
	/// Instantiate the specified data.
	/// </summary>
	/// <param name="data">Data.</param>
	public static ItemData Instantiate(ItemData data){
		// Only the listed fields are copied, so group and listUsedFlg keep their defaults of 0 and
		// false in the new item, and num carries over the current owned count.
		ItemData item = new ItemData (){
			mstId		= data.mstId,
			name		= data.name,
			type		= data.type,
			flavorText	= data.flavorText,
			unit		= data.unit,
			value		= data.value,
			num			= data.num
		};
		return item;
	}
	#endregion

	#region static method
	public static string GetFileIconS(int _mstId)
	{
		// The asset record is looked up by master ID, and only its image field is returned as the
		// small icon name.
		MasterData.AssetMst	mst	= Singleton<MasterStatus>.GetInstance().GetAssetMst(_mstId);
		return	mst.image;
	}
	#endregion

	#region access method
	/// <summary>
	/// ファイルアイコンSのファイル名.
	/// </summary>
	/// <returns></returns>
	public string fileIconS{
		get{
			return GetFileIconS(this.mstId);
		}
	}
	/// <summary>
	/// ファイルアイコンMのファイル名.
	/// </summary>
	/// <returns>The file icon M.</returns>
	public string fileIconM{
		get{
			// Built from the ID alone: mstId 1001 gives "item_m_1001", and fileIconL follows the
			// same pattern with the "item_l_" prefix.
			return "item_m_" + this.mstId;
		}
	}
	/// <summary>
	/// ファイルアイコンLのファイル名.
	/// </summary>
	/// <returns></returns>
	public string fileIconL{
		get{
			return "item_l_" + this.mstId;
		}
	}

	/// <summary>
	/// 項目名タイトル.
	/// </summary>
	/// <returns>The unit.</returns>
	public string unitTitle{
		get{
			// Only HEAL and STAFF yield a title; every other type, including those without a case
			// such as TREE_KEY, reaches the empty string at the end.
			switch (this.type) {
			case TYPE.NONE:
				break;
			case TYPE.JEWEL:
				break;
			case TYPE.HEAL:
				return "ＡＰ";
			case TYPE.GACHA_TICKET:
				break;
			case TYPE.POINT_UP:
				break;
			case TYPE.STAFF:
				return "訪問回数";
			case TYPE.CARD_HAVE:
				break;
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// 単位名.
	/// </summary>
	/// <returns></returns>
	public string unitValue{
		get{
			// GACHA_TICKET and CARD_HAVE return the same counter, STAFF returns its own, and every
			// remaining type returns an empty string.
			switch (this.type) {
			case TYPE.NONE:
				break;
			case TYPE.JEWEL:
				break;
			case TYPE.HEAL:
				return string.Empty;
			case TYPE.GACHA_TICKET:
				return "枚";
			case TYPE.POINT_UP:
				break;
			case TYPE.STAFF:
				return "回";
			case TYPE.CARD_HAVE:
				return "枚";
			}
			return string.Empty;
		}
	}
	#endregion
}
