// Token: 0x0200019E RID: 414
public class PresentBoxData
{
	// Token: 0x020001AA RID: 426
	public enum STATUS
	{
		// Token: 0x040008B5 RID: 2229
		DEFAULT,
		// Token: 0x040008B6 RID: 2230
		USED,
		// Token: 0x040008B7 RID: 2231
		POP,
		// Token: 0x040008B8 RID: 2232
		MAX
	}

	// Token: 0x060004B8 RID: 1208 RVA: 0x00002825 File Offset: 0x00000A25
	public PresentBoxData()
	{
	}

	// Token: 0x040008B0 RID: 2224
	public ulong id;

	// Token: 0x040008B1 RID: 2225
	public PresentBoxData.STATUS status;

	// Token: 0x040008B2 RID: 2226
	public AssetData.Asset asset;

	// Token: 0x040008B3 RID: 2227
	public string message;

	// Token: 0x040008B4 RID: 2228
	public bool isReceive;

	// Token: 0x040008B5 RID: 2229
	public string updateDate;

	// Token: 0x040008B6 RID: 2230
	public string createDate;
}
