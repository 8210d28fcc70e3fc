using System.Collections.Generic;

// Token: 0x020001A3 RID: 419
public class PrivateChatData
{
	/// <summary>
	/// Id of the card whose chat this is.
	/// </summary>
	public ulong cardDataId;

	/// <summary>
	/// Messages of the chat.
	/// </summary>
	public List<PrivateChatData.MsgData> msgList;

	public List<PrivateChatData.QuestionData> questionList;

	public string systemMsg;

	/// <summary>
	/// Upper bound on sentences for this chat.
	/// </summary>
	public int maxSentenceCount;

	// Token: 0x020001AF RID: 431
	public class MsgData
	{
		// Token: 0x060004BB RID: 1211 RVA: 0x00002825 File Offset: 0x00000A25
		public MsgData()
		{
		}

		// Token: 0x040008C8 RID: 2248
		public ulong msgMstId;

		// Token: 0x040008C9 RID: 2249
		public int cardMstId;

		// Token: 0x040008CA RID: 2250
		public ulong writeTime;

		// Token: 0x040008CB RID: 2251
		public string message;
	}

	// Token: 0x020001B2 RID: 434
	public class QuestionData
	{
		// Token: 0x060004BC RID: 1212 RVA: 0x00002825 File Offset: 0x00000A25
		public QuestionData()
		{
		}

		// Token: 0x040008CE RID: 2254
		public int index;

		// Token: 0x040008CF RID: 2255
		public string answer;
	}
}
