namespace Rhythm
{
	// スコアバトルで同じ楽曲を遊ぶユーザー1人分の情報(サーバーから受け取る)
	public class RhythmEventMatchingUserInfo
	{
		public string name;
		public int level;
		public int leaderCardMstId;
		public int resultScore;
		public int resultCombo;
		// スコア順の順位(同点は同順位)
		public int order;

		// 自分の情報をデッキのリーダーで作る
		public static RhythmEventMatchingUserInfo MakeDataByUserStatus(UserStatus us, DeckData deck)
		{
			RhythmEventMatchingUserInfo info = new RhythmEventMatchingUserInfo();
			info.name = us.playerBasic.name;
			info.level = us.playerState.level;
			// If the deck or its leader card is missing, leaderCardMstId stays 0. Score, combo and
			// order are never set here.
			if (deck != null && deck.leaderDeckDetail != null && deck.leaderDeckDetail.cardData != null)
			{
				info.leaderCardMstId = deck.leaderDeckDetail.cardData.mstId;
			}
			return info;
		}

		// サーバーが無いときの相手
		public static RhythmEventMatchingUserInfo GetDummy(int index)
		{
			// Worked example: index 2 gives level 20, score 200000 and combo 100. Every dummy uses
			// the same test card.
			RhythmEventMatchingUserInfo info = new RhythmEventMatchingUserInfo();
			info.name = "対戦相手" + index;
			info.level = index * 10;
			info.leaderCardMstId = CardData.getTestData(0).mstId;
			info.resultScore = index * 100000;
			info.resultCombo = index * 50;
			return info;
		}
	}
}
