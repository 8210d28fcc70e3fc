/*
 * Holds one limited offer's banner, dialog texts and end times, and answers whether the whole
 * offer, its gacha part or its shop part is still open at the player's current time. The ulong end
 * times are seconds since the 1970 UTC epoch. MakeEndUnixTime must run after they are set, because
 * it turns each one into the private int Unix time that the queries compare with
 * playerBasic.now(). Before that call the private times are 0, so the queries compare against 0.
 */
using UnityEngine;

/// <summary>
/// マスターデータ.限定企画データ.
/// </summary>
public class LimitedOfferData {
	/// <summary>ロビーのバナー用画像ファイルパス</summary>
	public string	bannerName;
	/// <summary>ダイアログを開いた時のタイトル</summary>
	public string	dialogTitle;
	/// <summary>ガチャしか開いていない時のダイアログメッセージ</summary>
	public string	gachaMessage;
	/// <summary>ショップしか開いていない時のダイアログメッセージ</summary>
	public string	shopMessage;
	/// <summary>両方空いているときのダイアログメッセージ</summary>
	public string	bothMessage;
	/// <summary>いずれも終了するまでの時間</summary>
	public ulong	allOfferEndTime;
	/// <summary>ガチャが終了するまでの時間</summary>
	public ulong	gachaOfferEndTime;
	/// <summary>ショップが終了するまでの時間</summary>
	public ulong	shopOfferEndTime;
	/// <summary>自動でダイアログを開くかどうかのフラグ</summary>
	public int		isOpenDialog;

	/// <summary>全ての終了まで</summary>
	private int	allOfferEndUnixTime;
	/// <summary>ガチャ終了までのUNIXTIME</summary>
	private int	gachaOfferEndUnixTime;
	/// <summary>ショップ終了までのUNIXTIME</summary>
	private int	shopOfferEndUnixTime;

	public void MakeDummy()
	{
	}

	/// <summary>
	/// それぞれのUnixTimeの作成.
	/// </summary>
	public void MakeEndUnixTime()
	{
		// Each ulong becomes a UTC DateTime through GetTimeToLong and then passes through
		// Utility.DateTime2UnixTime, whose result is stored as an int.
		allOfferEndUnixTime		= Utility.DateTime2UnixTime (GetTimeToLong(allOfferEndTime));
		gachaOfferEndUnixTime	= Utility.DateTime2UnixTime (GetTimeToLong (gachaOfferEndTime));
		shopOfferEndUnixTime	= Utility.DateTime2UnixTime (GetTimeToLong (shopOfferEndTime));
	}

	/// <summary>
	/// 数値をdatetimeにする.
	/// </summary>
	/// <returns>The time of the long.</returns>
	/// <param name="_seconds">Seconds.</param>
	private System.DateTime GetTimeToLong(ulong _seconds)
	{
		System.DateTime	start = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		// Adds the seconds to the UTC epoch, so 86400 gives midnight UTC on the day after the
		// epoch.
		return start.AddSeconds ((double)_seconds);
	}

	/// <summary>
	/// unixtimeに変換する.
	/// </summary>
	/// <returns>The unix time.</returns>
	/// <param name="targetTime">Target time.</param>
	public ulong GetUnixTime(System.DateTime targetTime)
	{
		// timeT1jで減算した結果はTimeSpan
		System.DateTime start = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Unspecified);
		// DateTime subtraction ignores Kind, so targetTime is measured against the epoch exactly
		// as given, and the cast drops any fractional seconds.
		return (ulong)(targetTime - start).TotalSeconds;
	}

	/// <summary>
	/// ダイアログのメッセージ取得.
	/// </summary>
	public string DialogMessage
	{
		get{
			string message = string.Empty;
			int now = Singleton<UserStatus> .GetInstance().playerBasic.now ();
			
			// fraction works as a two-bit mask, with 1 for an open gacha and 2 for an open shop.
			// For example, an ended gacha and an open shop give 2 and select shopMessage.
			int fraction = 0;

			if (now < gachaOfferEndUnixTime) {
				fraction++;
			}
			if (now < shopOfferEndUnixTime) {
				fraction += 2;
			}

			switch (fraction) {
			case 1:
				message = gachaMessage;
				break;
			case 2:
				message = shopMessage;
				break;
			case 3:
				message = bothMessage;
				break;
			// When both parts have ended, fraction stays 0 and the message stays empty.
			default:
				break;
			}

			return message;
		}
	}

	public bool IsExistLimitedOffer()
	{
		bool isExist = false;

		int now = Singleton<UserStatus> .GetInstance().playerBasic.now ();

		// The offer counts as open only strictly before its end second, so it is over once now
		// equals the end.
		if (now < allOfferEndUnixTime) {
			isExist = true;
		}

		return isExist;
	}

	/// <summary>
	/// 時間まで残っている時間が表示できそうであれば表示できる文字列を返す
	/// </summary>
	public string GetEndTimeText()
	{
		string endText = string.Empty;

		int now = Singleton<UserStatus> .GetInstance().playerBasic.now ();

		if (now < allOfferEndUnixTime) {
			System.TimeSpan span = Utility.UnixTime2DateTime (allOfferEndUnixTime) - Utility.UnixTime2DateTime (now);

			// Counts are truncated: 1 day 23 hours shows 1 day, 90 minutes shows 1 hour, and
			// anything under an hour shows the ending-soon text.
			if (span.TotalDays >= 1) {
				endText = string.Format ("あと{0}日", (int)span.TotalDays);
			} else if (span.TotalHours >= 1) {
				endText = string.Format ("あと{0}時間", (int)span.TotalHours);
			} else {
				endText = "もうすぐ終了！";
			}
		} else {
			endText = "終了しました。";
		}

		return endText;
	}

	public bool IsExistGachaButton()
	{
		bool isExist = false;

		int now = Singleton<UserStatus> .GetInstance().playerBasic.now ();

		// Uses the same strict comparison against the gacha end time, while IsExistShopButton
		// compares against the shop end time.
		if (now < gachaOfferEndUnixTime) {
			isExist = true;
		}

		return isExist;
	}

	public bool IsExistShopButton()
	{
		bool isExist = false;

		int now = Singleton<UserStatus> .GetInstance().playerBasic.now ();

		if (now < shopOfferEndUnixTime) {
			isExist = true;
		}

		return isExist;
	}
}
