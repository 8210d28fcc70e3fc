using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's text table: lines "key=text" of the TextAsset Resources/TextResource, read once by
/// Load. A missing asset leaves the table empty.
/// </summary>
public class TextResourceManager : Singleton<TextResourceManager>
{
	private const string RESOURCE_PATH = "TextResource";

	private Dictionary<string, string> m_textTable;

	public void Load()
	{
		if (m_textTable != null)
		{
			return;
		}
		m_textTable = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>(RESOURCE_PATH);
		if (asset == null)
		{
			return;
		}
		foreach (string line in asset.text.Split('\n'))
		{
			int sep = line.IndexOf('=');
			if (sep > 0)
			{
				m_textTable[line.Substring(0, sep).Trim()] = line.Substring(sep + 1).TrimEnd('\r');
			}
		}
	}
}
