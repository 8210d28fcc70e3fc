using System.Collections.Generic;

/// <summary>
/// サーバー無しで動かすとき（isNoHost）のアバター一覧。マスタにあるアバターをすべて一つずつ持っていることにする
/// </summary>
public class NoHostAvatarData : Singleton<NoHostAvatarData>
{
	/// <summary>
	/// マスタのアバター（id 順）
	/// </summary>
	public static List<AvatarData> MstTable
	{
		get
		{
			// Rebuilt from master data on every access, including each call of the per-place lists
			// below.
			List<AvatarData> list = new List<AvatarData>();
			foreach (MasterData.TheatreAvatarMst mst in Singleton<MasterStatus>.GetInstance().GetTheatreAvatarMstList().Values)
			{
				AvatarData data = new AvatarData();
				data.id = mst.theatre_avatar_mst_id;
				data.name = mst.name;
				data.price = mst.price;
				data.assetName = mst.unityasset;
				data.interiorPlace = (AvatarData.INTERIOR_PLACE)mst.type;
				// Every avatar counts as owned once and open, while the sale flag follows master
				// data.
				data.num = 1;
				data.isOpen = true;
				data.isSale = mst.sale_flg;
				list.Add(data);
			}
			// Sorted by id so the order does not depend on how the master dictionary enumerates.
			list.Sort((a, b) => a.id.CompareTo(b.id));
			return list;
		}
	}

	public List<AvatarData> GetMstTableStageList() { return GetList(AvatarData.INTERIOR_PLACE.STAGE); }
	public List<AvatarData> GetMstTableWallList() { return GetList(AvatarData.INTERIOR_PLACE.WALL); }
	public List<AvatarData> GetMstTableFloorList() { return GetList(AvatarData.INTERIOR_PLACE.FLOOR); }
	public List<AvatarData> GetMstTableChairList() { return GetList(AvatarData.INTERIOR_PLACE.CHAIR); }
	public List<AvatarData> GetMstTableInteriorList() { return GetList(AvatarData.INTERIOR_PLACE.INTERIOR); }

	private List<AvatarData> GetList(AvatarData.INTERIOR_PLACE place)
	{
		return MstTable.FindAll(a => a.interiorPlace == place);
	}
}
