/// <summary>
/// Plain data holder for one visitor entry: user id, slot index, status, name and text, drop
/// rarity, a reward asset given by type, id and amount, last and next harvest times as integers,
/// visitor type, and friend data that the constructor leaves unset. In each nested enum, NONE is
/// the zero default.
/// </summary>
public class VisitorData {
	public VisitorData() {}

	public VisitorData(
		int	 id_,
		int userId_,
		int index_,
		int spectatorUserId_,
		UNIT_STATUS status_,
		string name_,
		string text_,
		DROP_RARITY rarity_,
		AssetData.TYPE assetType_,
		int assetId_,
		int assetNum_,
		int lastHarvestDate_,
		int nextHarvestDate_,
		VISITOR_TYPE visitorType_)
	{
		userId				= userId_;
		index 				= index_;
		status				= status_;
		name				= name_;
		text				= text_;
		rarity				= rarity_;
		assetType			= assetType_;
		assetId				= assetId_;
		assetNum			= assetNum_;
		lastHarvestDate 	= lastHarvestDate_;
		nextHarvestDate 	= nextHarvestDate_;
		visitorType			= visitorType_;
	}

	public enum UNIT_STATUS
	{
		NONE,
		CANNOT,
		CAN_DO,
		COMPLETE
	}

	public enum DROP_RARITY
	{
		NONE = 0,
		NORMAL,
		RARE,
		HIGH_RARE,
		AP,
		EVENT,
		KIZUNA
	}

	public enum VISITOR_TYPE
	{
		NONE = 0,
		/// <summary>フレンド</summary>
		FRIEND = 1,
		/// <summary>それ以外</summary>
		OTHER = 2,
	}

	public class VisitFriend
	{
		public bool isMissionClear;
	}

	public int					index;
	public int					userId;
	public UNIT_STATUS			status;
	public string				name;
	public string				text;
	public DROP_RARITY			rarity;
	public AssetData.TYPE		assetType;
	public int					assetId;
	public int					assetNum;
	public int					lastHarvestDate;
	public int					nextHarvestDate;
	public VISITOR_TYPE			visitorType;
	public PlayerData.Friend	friendData;
}
