using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 通信まわりのログを受け取り、コンソールに出して記録する（エラー報告用）
/// </summary>
public class LogCatcher : Singleton<LogCatcher>
{
	private const int MAX_LINE = 500;

	public List<string> lines = new List<string>();

	public void Log(string mes)
	{
		Debug.Log(mes);
		Add(mes);
	}

	public void LogWarning(string mes)
	{
		Debug.LogWarning(mes);
		Add("warning: " + mes);
	}

	public void LogError(string mes)
	{
		Debug.LogError(mes);
		Add("error: " + mes);
	}

	/// <summary>
	/// コンソールには出さず、エラーとして記録だけする
	/// </summary>
	public void AddLogError(string mes)
	{
		Add("error: " + mes);
	}

	private void Add(string line)
	{
		// Keeps at most 500 lines; once full, the oldest line is dropped for each new one.
		if (lines.Count >= MAX_LINE)
		{
			lines.RemoveAt(0);
		}
		lines.Add(line);
	}
}
