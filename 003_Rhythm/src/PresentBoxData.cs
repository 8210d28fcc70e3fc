/// <summary>
/// Holds one present-box entry: id, status, granted asset, message, receive flag and date strings.
/// </summary>
public class PresentBoxData
{
	public enum STATUS
	{
		DEFAULT,
		USED,
		POP,
		MAX
	}

	public PresentBoxData()
	{
	}

	public ulong id;

	public PresentBoxData.STATUS status;

	public AssetData.Asset asset;

	public string message;

	public bool isReceive;

	public string updateDate;

	public string createDate;
}
