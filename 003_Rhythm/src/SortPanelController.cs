using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 並び替えの選択パネル。項目のボタン（SortBtn0, SortBtn1, ...）に項目名を出し、押された項目の番号で
/// コールバックを呼ぶ。コールバックが true を返すとその項目を選択中にして、ラベル（SortLabel）に出す。
/// </summary>
public class SortPanelController : MonoBehaviour
{
	public delegate bool SelectCallback(int selectIdx_);

	private List<string> m_textList = new List<string>();
	private SelectCallback m_callback = null;

	public void Setting(List<string> textList, SelectCallback cb, int selectIdx = 0)
	{
		m_textList = textList;
		m_callback = cb;
		// Up to the items, and past them the scene's own numbered objects (a placeholder scene has none of its own).
		for (int i = 0; i < textList.Count || transform.Cast<Transform>().Any(c => c.name == "SortBtn" + i); i++)
		{
			Transform btn = transform.Find("SortBtn" + i);
			btn.gameObject.SetActive(i < textList.Count);
			UILabel label = btn.GetComponentInChildren<UILabel>(true);
			if (label != null && i < textList.Count)
			{
				label.text = textList[i];
			}
		}
		SetSelect(selectIdx);
	}

	/// <summary>
	/// For the item buttons: the number is taken from the pressed button's name ("SortBtn2" is 2).
	/// </summary>
	public void OnClickSortBtn()
	{
		int idx = int.Parse(UIButton.current.name.Substring("SortBtn".Length));
		if (m_callback == null || m_callback(idx))
		{
			SetSelect(idx);
		}
	}

	private void SetSelect(int idx)
	{
		Transform label = transform.Find("SortLabel");
		if (label != null && idx >= 0 && idx < m_textList.Count)
		{
			label.GetComponent<UILabel>().text = m_textList[idx];
		}
	}
}
