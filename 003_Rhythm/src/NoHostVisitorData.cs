using System.Collections.Generic;

/// <summary>
/// サーバー無しで動かすとき（isNoHost）のシアター来場者。誰も来ていない
/// </summary>
public class NoHostVisitorData : Singleton<NoHostVisitorData>
{
	public List<VisitorData> GetDataTableList()
	{
		// A new empty list each call, never null.
		return new List<VisitorData>();
	}
}
