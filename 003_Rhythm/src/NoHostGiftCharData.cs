using System.Collections.Generic;

/// <summary>
/// サーバー無しで動かすとき（isNoHost）のバックステージのキャラクター。挨拶はサーバーからしか来ないので無し
/// </summary>
public class NoHostGiftCharData : Singleton<NoHostGiftCharData>
{
	public List<GiftData.GiftChar> GetDataList()
	{
		// A new empty list each call, never null.
		return new List<GiftData.GiftChar>();
	}
}
