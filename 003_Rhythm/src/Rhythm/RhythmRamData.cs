using System.Collections.Generic;

namespace Rhythm
{
	// 楽曲選択からリズムゲーム・リザルト・楽曲選択へ戻るまで持ち回る選択内容
	public class RhythmRamData : Singleton<RhythmRamData>
	{
		// 選んだテンションボーナス
		public class SelectTensionBonus
		{
			public int mstId;
			public int usePt;
			public MusicalData.TensionBonusResult.EffectType effectType;
			public int effectValue;
		}

		public int playMusicalId;
		public MusicalData.Segment selectedSegment;
		public int selectDeckIndex;
		public bool isMainDeckSetting;
		public ulong selectFriendId;
		public int selectFriendSortIndex;
		public SelectTensionBonus selectTensionBonus;
		public bool useTensionPoint;
		public bool useEventItem;
		// AP消費の倍率
		public int rateAP = 1;
		public int rateAPDefault = 1;
		// リズムシーンのチュートリアル種類(RhythmController.TutorialMode)とタイミング調整
		public int tutorialType;
		public int calibrationType;
		// デバッグ用のタイミングずらし(ms)
		public int saveOffset;
		public bool isMusicalListUpdateSkip;
		// 楽曲一覧から外すグループ
		public List<int> ExclusionGroupIdList = new List<int>();
		// プレイで新しく遊べるようになった楽曲
		public List<MusicalGameData> openMusicalDataList = new List<MusicalGameData>();
		public List<PlayerData.MainQuestInfo> m_mainQuestClearInfoList;
		public List<MusicalData.StoryKeyData> m_mainStoryOldData;
		public bool m_isShowStoryOld;

		public bool hasMainQuestClearInfo
		{
			// A null list and an empty list both count as no clear info.
			get { return m_mainQuestClearInfoList != null && m_mainQuestClearInfoList.Count > 0; }
		}

		public string GetRateAPText
		{
			get { return "×" + rateAP; }
		}

		public string GetRateAPTitleText
		{
			get { return "AP消費"; }
		}

		public string GetRateEventTicketTitleText
		{
			get { return "チケット消費"; }
		}

		public string GetRateAPWithTitleText
		{
			get { return GetRateAPTitleText + GetRateAPText; }
		}

		/// <summary>
		/// The ticket text also uses rateAP as its multiplier.
		/// </summary>
		public string GetRateEventTicketWithTitleText
		{
			get { return GetRateEventTicketTitleText + GetRateAPText; }
		}

		// チュートリアル種類から、プレイで進めるメインチュートリアルを出す(本番チュートリアルのみ)
		public static PlayerData.TutorialMainID RhythmTutorialType2TutorialMainID(int tutorialType)
		{
			// Only value 2 advances a main tutorial. Every other value, including TutorialMode 3
			// and 4, gives NONE.
			return tutorialType == 2 ? PlayerData.TutorialMainID.MAIN006 : PlayerData.TutorialMainID.NONE;
		}
	}
}
