using System.Collections.Generic;

/// <summary>
/// サーバー無しで動かすとき（isNoHost）のログインボーナス。もらえるものは無い
/// </summary>
public class NoHostLoginBonusData : Singleton<NoHostLoginBonusData>
{
	public List<PlayerData.LoginBonusInfo> GetData()
	{
		// A new empty list each call, never null.
		return new List<PlayerData.LoginBonusInfo>();
	}
}
