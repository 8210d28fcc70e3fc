using System;

public class GoodsShopData
{
	public int id;						///< ショップID
	public int price;					///< 価格
	public int tradeNum;				///< 交換可能回数
	public AssetData.Asset asset;		///< アセットID
	public int type;					///< アセットカテゴリー
	/// <summary>
	/// These dates are kept as raw strings and are not parsed here.
	/// </summary>
	public String startDate;			///< 開始日時
	public String endDate;				///< 終了日時
	public String img;					///< バナー画像URL
	public GoodsShopData()
	{
	}
}
