/// <summary>
/// サーバー無しで動かすとき（isNoHost）のシアターデッキ。何も置いていない
/// </summary>
public class NoHostTheatreDeckData : Singleton<NoHostTheatreDeckData>
{
	public TheatreDeckData GetDeckData()
	{
		// A fresh default deck each call, so changes made to it are not kept.
		return new TheatreDeckData();
	}
}
