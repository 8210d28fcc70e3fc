// Token: 0x02000198 RID: 408
public class PremiumData
{
	// Token: 0x060004A6 RID: 1190 RVA: 0x000890A4 File Offset: 0x000872A4
	public PremiumData()
	{
	}

	// Token: 0x0400089A RID: 2202
	public int premiumRemainingDay;

	// Token: 0x0400089B RID: 2203
	public int premiumCharaId;

	// Token: 0x0400089C RID: 2204
	public int premiumStatus;

	// Token: 0x0400089D RID: 2205
	public string memberCardImageName;

	// Token: 0x0400089E RID: 2206
	public int premiumInfoId;

	// Token: 0x0400089F RID: 2207
	public string info_mt_html;
}
