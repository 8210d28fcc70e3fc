using System.Collections.Generic;

// Token: 0x02000199 RID: 409
public class MembershipBonusData
{
	// Token: 0x060004A7 RID: 1191 RVA: 0x00002825 File Offset: 0x00000A25
	public MembershipBonusData()
	{
	}

	// Token: 0x040008A0 RID: 2208
	public List<MembershipBonusMst> membershipBonusMst;

	// Token: 0x040008A1 RID: 2209
	public MembershipBonusUserData membershipBonusUserData;
}
