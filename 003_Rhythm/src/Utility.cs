using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 共通の小さな処理（文字色、子の検索、UNIX時間、残り時間の文字列など）。
/// </summary>
public static class Utility
{
	/// 文字色（NGUIの色指定）
	public const string ColorDefaultTextStr = "[3c2814]";
	public const string ColorParameterUpStr = "[1e8c1e]";
	public const string ColorParameterDownStr = "[c81e1e]";
	public const string ColorStoneTextStr = "[d22882]";

	/// UNIX時間の起点（UTC）
	public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Looks for a descendant of root with the name, at any depth, inactive ones too; the first
	/// found (depth first, in child order) wins, null when none.
	/// </summary>
	public static Transform FindChild(Transform root, string name)
	{
		// Not anywhere below: the direct child (a blank one where the scene is not written).
		return FindBelow(root, name) ?? root.Find(name);
	}

	private static Transform FindBelow(Transform root, string name)
	{
		foreach (Transform child in root)
		{
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindBelow(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static bool IsNullOrEmpty<T>(ICollection<T> list)
	{
		return list == null || list.Count == 0;
	}

	/// <summary>
	/// Splits the list into runs of at most size items, in order.
	/// </summary>
	public static IEnumerable<List<T>> Chunks<T>(IEnumerable<T> source, int size)
	{
		List<T> chunk = new List<T>(size);
		foreach (T item in source)
		{
			chunk.Add(item);
			if (chunk.Count >= size)
			{
				yield return chunk;
				chunk = new List<T>(size);
			}
		}
		if (chunk.Count > 0)
		{
			yield return chunk;
		}
	}

	//---------------------------------------------
	// 時間
	//---------------------------------------------
	/// <summary>
	/// A time that is not marked local is taken as UTC.
	/// </summary>
	public static int DateTime2UnixTime(DateTime dateTime)
	{
		if (dateTime.Kind == DateTimeKind.Local)
		{
			dateTime = dateTime.ToUniversalTime();
		}
		return (int)((dateTime.Ticks - UnixEpoch.Ticks) / TimeSpan.TicksPerSecond);
	}

	public static DateTime UnixTime2DateTime(int unixTime)
	{
		return UnixEpoch.AddSeconds(unixTime);
	}

	public static DateTime UnixTime2LocalDateTime(int unixTime)
	{
		return UnixTime2DateTime(unixTime).ToLocalTime();
	}

	/// <summary>
	/// Seconds from the unix time to the server time now; negative for a time still ahead.
	/// </summary>
	public static int GetElapSec(int unixTime)
	{
		return Singleton<UserStatus>.GetInstance().playerBasic.now() - unixTime;
	}

	/// <summary>
	/// The time passed since the unix time in its largest unit ("3日", "5時間", "12分", "40秒").
	/// </summary>
	public static int GetElapTime(int unixTime, out string elap)
	{
		int sec = Mathf.Max(GetElapSec(unixTime), 0);
		if (sec >= ValreTo.GameTime.SEC_DAY)
		{
			elap = (sec / ValreTo.GameTime.SEC_DAY) + "日";
		}
		else if (sec >= ValreTo.GameTime.SEC_HOURS)
		{
			elap = (sec / ValreTo.GameTime.SEC_HOURS) + "時間";
		}
		else if (sec >= ValreTo.GameTime.SEC_MINUTE)
		{
			elap = (sec / ValreTo.GameTime.SEC_MINUTE) + "分";
		}
		else
		{
			elap = sec + "秒";
		}
		return sec;
	}

	/// <summary>
	/// Time left in its two largest units: 93784 gives "1日2時間", 3720 "1時間2分", 125 "2分",
	/// 40 "40秒", 0 or less "0秒".
	/// </summary>
	public static string MakeLimitTimeString(long sec)
	{
		ValreTo.GameTime time = new ValreTo.GameTime((int)Math.Max(sec, 0));
		if (time.day > 0)
		{
			return time.day + "日" + time.hours + "時間";
		}
		if (time.hours > 0)
		{
			return time.hours + "時間" + time.minute + "分";
		}
		if (time.minute > 0)
		{
			return time.minute + "分";
		}
		return time.second + "秒";
	}

	/// <summary>
	/// The time left until the unix time, or empty once it has passed.
	/// </summary>
	public static string GetRemainTimeText(ulong endTime)
	{
		long remain = (long)endTime - Singleton<UserStatus>.GetInstance().playerBasic.now();
		return remain > 0 ? MakeLimitTimeString(remain) : string.Empty;
	}

	//---------------------------------------------
	// 端末
	//---------------------------------------------
	/// <summary>
	/// Turned off, the screen stays in the orientation it has (landscape when it was rotating).
	/// </summary>
	public static void ScreenAutoRotateEnable(bool isEnable)
	{
		if (isEnable)
		{
			Screen.orientation = ScreenOrientation.AutoRotation;
		}
		else if (Screen.orientation == ScreenOrientation.AutoRotation)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
	}

	/// <summary>
	/// Adds a cue sheet from the files shipped with the app (no CPK binder).
	/// </summary>
	public static void CriAtomAddCueSheetByLocal(string name, string acbFile, string awbFile)
	{
		CriAtom.AddCueSheet(name, acbFile, awbFile, null);
	}
}
