using System.Collections.Generic;

/// <summary>
/// サーバー無しで動かすとき（isNoHost）のバナー。お知らせはサーバーからしか来ないので無し
/// </summary>
public class NoHostBannerData : Singleton<NoHostBannerData>
{
	public List<PlayerData.BannerInfo> GetDataTableList()
	{
		// A new empty list each call, never null.
		return new List<PlayerData.BannerInfo>();
	}
}
