/*
 * Holds one deck: names, ranks, a position index, main and last-used flags, and DeckDetail entries
 * that each point to a card by ID. A card object is fetched from UserStatus each time cardData is
 * read, so cardDataList builds a new list on every access. isEnableDeckByRhythm accepts a deck
 * only with exactly MEMBER_COUNT_MAX details, none with card ID 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeckData{
	public const int MEMBER_COUNT_MAX = 7;

	public string name;
	public string nickname;
	public int performanceRank;
	public int toughnessRank;

	public int index;		//0開始
	public TYPE mainFlg;
	public USED lastUsedFlg;

	public enum AUTO{
		NONE = 0,
		MUSIC = 1,
		DANCE = 2,
		STORY = 3,
		MAXIMAM = 4,
		MAX = 5
	}
	public enum TYPE{
		NONE = 0,
		MAIN = 1,	// index0のときの値: 他は全部０
		MAX = 2
	}
	public enum USED{
		NONE = 0,
		USED = 1,	// 編成を記憶したデッキを覚えておくための値
		MAX = 2
	}


	public List<DeckDetail> cardList;


	/// <summary>
	/// This counter is shared by all test decks and goes up by one per call, so the first deck is
	/// named "TestData1".
	/// </summary>
	private static int incId = 1;
	public List<CardData> cardDataList {
		get {
			List<CardData> result = new List<CardData>();
			foreach (DeckDetail deckDetail in cardList) {
				result.Add (deckDetail.cardData);
			}
			return result;
		}
	}
	public DeckDetail leaderDeckDetail {
		get {
			// The leader is the detail whose index is 1. Find returns null when no detail has that
			// index.
			return cardList.Find (item => item.index == DeckDetail.LeaderIndex);
		}
	}

	/// <summary>
	/// ガチャリズムのチーム情報としてデッキが活かせるか
	/// </summary>
	public bool isEnableDeckByRhythm {
		get {
			if (cardList == null) {
				return false;
			}
			// Fewer or more than seven details both make the deck unusable.
			if (cardList.Count != DeckData.MEMBER_COUNT_MAX) {
				return false;
			}
			foreach (DeckData.DeckDetail deckDetail in cardList) {
				if (deckDetail.cardDataId == 0) {
					return false;
				}
			}
			return true;
		}
	}


	/// <summary>
	/// debug用.
	/// </summary>
	/// <returns>The test data.</returns>
	public static DeckData getTestData(int tmp = 0){
		DeckData test = new DeckData();
		test.name = "TestData" + incId.ToString();
		test.index = tmp + 1;
		test.mainFlg = DeckData.TYPE.NONE;
		test.lastUsedFlg = DeckData.USED.NONE;
		test.cardList = new List<DeckDetail>();
		// The details get indices 1 to 7 and card IDs 1 to 7, so the first one is the leader.
		for (int i = 0; i < 7; i++) {
			DeckDetail deckDetail = new DeckDetail ();
			deckDetail.index = i + 1;
			deckDetail.cardDataId = (ulong)(i + 1);
			test.cardList.Add (deckDetail);
		}
		incId++;
		return test;
	}

	public class DeckDetail{
		public ulong cardDataId;
		public int index;
		public CardData cardData {
			get {
				return Singleton<UserStatus>.GetInstance ().GetCardData (cardDataId);
			}
		}
		public static int LeaderIndex {
			get {
				return 1;
			}
		}
	}
}
