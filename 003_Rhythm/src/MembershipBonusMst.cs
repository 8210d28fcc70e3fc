using System.Collections.Generic;

// Token: 0x0200019A RID: 410
public class MembershipBonusMst
{
	// Token: 0x060004A8 RID: 1192 RVA: 0x00002825 File Offset: 0x00000A25
	public MembershipBonusMst()
	{
	}

	// Token: 0x040008A2 RID: 2210
	public int bonus_index;

	// Token: 0x040008A3 RID: 2211
	public List<AssetData.Asset> Asset;
}
