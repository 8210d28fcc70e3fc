/*
 * Extension methods on the difficulty rank: stepping to the next playable rank with wraparound,
 * plus the display name and color for each rank.
 */
using UnityEngine;

public static class MusicalRankExtensions
{
	// 次の難易度へ.
	public static MusicalData.Rank Next(this MusicalData.Rank _rank)
	{
		// Adds one to the numeric value. MASTER steps to MAX, which wraps to EASY, and NO steps
		// straight to EASY, so NO is never returned.
		var rankInt = (int)_rank	+ 1;
		var nextRank = (MusicalData.Rank)rankInt;
		if (MusicalData.Rank.MAX == nextRank)
		{
			nextRank = MusicalData.Rank.EASY;
		}
		return nextRank;
	}

	// 難易度から名称取得.
	public static string ToName( this MusicalData.Rank _rank )
	{
		switch ( _rank )
		{
		case MusicalData.Rank.EASY:		return "EASY";
		case MusicalData.Rank.NORMAL:	return "NORMAL";
		case MusicalData.Rank.HARD:		return "HARD";
		case MusicalData.Rank.EXPERT:	return "EXPERT";
		case MusicalData.Rank.MASTER:	return "MASTER";
		}
		// NO, MAX and undefined values all read as "NO".
		return "NO";
	}

	// 表示色.
	public static Color32 ToColor(this MusicalData.Rank _rank)
	{
		switch (_rank)
		{
			case MusicalData.Rank.EASY:		return new Color32(0x47, 0xc3, 0xcb, 0xFF);
			case MusicalData.Rank.NORMAL:	return new Color32(0x8b, 0xc0, 0x3f, 0xFF);
			case MusicalData.Rank.HARD:		return new Color32(0xf9, 0x92, 0x4b, 0xFF);
			case MusicalData.Rank.EXPERT:	return new Color32(0xea, 0x2b, 0x2b, 0xFF);
			case MusicalData.Rank.MASTER:	return new Color32(0xb5, 0x4c, 0xcc, 0xFF);
		}
		// Anything that isn't a playable rank reuses EASY's color.
		return new Color32(0x47, 0xc3, 0xcb, 0xFF);
	}
}
