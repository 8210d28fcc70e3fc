/*
 * Holds private chat data for one card dataId: message and question lists, a system message and a
 * maxSentenceCount value, with no behavior.
 */
using System.Collections.Generic;

public class PrivateChatData
{
	public ulong cardDataId;

	public List<PrivateChatData.MsgData> msgList;

	public List<PrivateChatData.QuestionData> questionList;

	public string systemMsg;

	public int maxSentenceCount;

	public class MsgData
	{
		public MsgData()
		{
		}

		public ulong msgMstId;

		public int cardMstId;

		public ulong writeTime;

		public string message;
	}

	public class QuestionData
	{
		public QuestionData()
		{
		}

		public int index;

		public string answer;
	}
}
