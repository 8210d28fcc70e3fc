using System.Collections.Generic;
using UnityEngine;

// アイテムショップデータ
public class ItemShopData {
	public enum SALE_TYPE {	// セール中フラグ
		NONE = 0,		// セール中以外
		SALE = 1,		// セール中
	};

    public enum BUY_TYPE {	// 購入方法
		FREE = 0,		// 無料
		PREMIERE = 1,	// ジュエル
		ASSET = 2		// アイテム
	};

	public enum TRADE_TYPE {	// 売却制限
		NO_RIMIT = 0,		// なし
		MONTH = 1,			// 月毎
		PERIOD = 2,			// 期間内
		LIMITED_PREV = 3
	};

	public int	id;					// マスタID
	/// <summary>
	/// Stored as int; compare it with SALE_TYPE values by casting.
	/// </summary>
	public int	sale_type;			// セールかどうか
	/// <summary>
	/// Holds a BUY_TYPE value as a plain int.
	/// </summary>
	public int	buy_type;			// 購入タイプ
	public int	priceAssetType;		
	public int	priceAssetId;
	public int	priceAssetNum;
	public int	price;				// 価格
    /// <summary>
    /// Holds a TRADE_TYPE value; tradeNum is the limit counted over that span.
    /// </summary>
    public int  trade_type;         // 売却イプ
    public int  tradeNum;           // 売却可能数
    public List<AssetData.Asset> asset;       // アイテム情報
	public string lineup_text;
	public string detail_text;
	public string unlock_text;
	public string startDate;
	public string endDate;
	public string img;
	/// <summary>
	/// Compared with the ShopType values below, which start at 1.
	/// </summary>
	public int		shop_type;		// 購入タイプ

	public enum ShopType {
		// 通常
		NORMAL	= 1,
		// バッジ
		BADGE	= 2
	};
}
