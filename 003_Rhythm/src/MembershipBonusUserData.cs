// Token: 0x0200019B RID: 411
public class MembershipBonusUserData
{
	// Token: 0x060004A9 RID: 1193 RVA: 0x00002825 File Offset: 0x00000A25
	public MembershipBonusUserData()
	{
	}

	// Token: 0x040008A4 RID: 2212
	public int bonus_index;
}
