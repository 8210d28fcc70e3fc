using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スクロールリストを作る。Build で指定数のセルを元のセル（子の ScrollListBuilderObject）から複製して並べ、
/// 次の更新で初期化デリゲート、続いて終了デリゲートを全セルのリストで呼ぶ（初期化が false を返すと終了は呼ばない）。
/// </summary>
public class ScrollListBuilder : MonoBehaviour
{
	public delegate bool CellSettingDelegate(List<ScrollListBuilderObject> cellList_);

	private ScrollListBuilderObject m_template = null;
	private List<ScrollListBuilderObject> m_cellList = new List<ScrollListBuilderObject>();
	private CellSettingDelegate m_initDelegate = null;
	private CellSettingDelegate m_termDelegate = null;
	private bool m_isBuildRequest = false;
	private bool m_isInit = false;

	public List<ScrollListBuilderObject> CellList
	{
		get { return m_cellList; }
	}

	/// 一度でも作り終えたか
	public bool IsInit
	{
		get { return m_isInit; }
	}

	public ScrollListBuilder Build(int count)
	{
		// Removes the previous cells first, so calling Build again never adds to old cells.
		DestroyTargetObject();
		if (m_template == null)
		{
			// The template cell is a child; in an unwritten scene Find makes it a blank placeholder child (stubs/UnityEngine/Placeholders.cs).
			Transform cell = transform.Find(typeof(ScrollListBuilderObject).Name);
			// Looks for the child by name first, then falls back to any child that has the
			// component, including inactive ones.
			m_template = cell != null ? cell.GetComponent<ScrollListBuilderObject>() : GetComponentInChildren<ScrollListBuilderObject>(true);
		}
		if (m_template != null)
		{
			// The template is hidden and only its clones are shown.
			m_template.gameObject.SetActive(false);
			for (int i = 0; i < count; i++)
			{
				// Clones share the template's parent, so the same UIGrid lays them out.
				ScrollListBuilderObject cell = (ScrollListBuilderObject)Instantiate(m_template, m_template.transform.parent);
				cell.name = m_template.name + "_" + i;
				cell.ContentsNo = i;
				cell.gameObject.SetActive(true);
				m_cellList.Add(cell);
			}
			UIGrid grid = m_template.transform.parent.GetComponent<UIGrid>();
			if (grid != null)
			{
				grid.Reposition();
			}
		}
		// The delegates run in the next Update, even when count is 0 or no template was found;
		// they then get an empty list.
		m_isBuildRequest = true;
		return this;
	}

	public ScrollListBuilder SetCellSettingInitDelegate(CellSettingDelegate cb)
	{
		m_initDelegate = cb;
		return this;
	}

	public ScrollListBuilder SetCellSettingTermDelegate(CellSettingDelegate cb)
	{
		m_termDelegate = cb;
		return this;
	}

	/// <summary>
	/// Destroys the cells made by Build.
	/// </summary>
	public void DestroyTargetObject()
	{
		foreach (ScrollListBuilderObject cell in m_cellList)
		{
			if (cell != null)
			{
				Destroy(cell.gameObject);
			}
		}
		m_cellList.Clear();
	}

	void Update()
	{
		if (!m_isBuildRequest)
		{
			return;
		}
		m_isBuildRequest = false;
		m_isInit = true;
		// If init returns false, term is skipped for this build.
		if (m_initDelegate != null && !m_initDelegate(m_cellList))
		{
			return;
		}
		if (m_termDelegate != null)
		{
			m_termDelegate(m_cellList);
		}
	}
}
