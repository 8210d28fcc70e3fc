using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アプリ内ログ。Dorbetor.Log の出力レベルに関係なく、直近の記録を残す
/// </summary>
public class AppLog : Singleton<AppLog>
{
	public enum TYPE
	{
		INFO,
		WARNING,
		ERROR,
	}

	private const int MAX_LINE = 500;

	public List<KeyValuePair<TYPE, string>> lines = new List<KeyValuePair<TYPE, string>>();

	/// <summary>
	/// isConsole が true ならコンソールにも出す（Dorbetor.Log は自分で出すので false）
	/// </summary>
	public void Set(object mes, bool isConsole, TYPE type)
	{
		// At most MAX_LINE entries are kept, and the oldest is dropped first.
		if (lines.Count >= MAX_LINE)
		{
			lines.RemoveAt(0);
		}
		// The concatenation turns a null message into an empty string.
		lines.Add(new KeyValuePair<TYPE, string>(type, "" + mes));
		if (isConsole)
		{
			Debug.Log(mes);
		}
	}

	public void Log(string mes, TYPE type)
	{
		Set(mes, false, type);
	}
}
