using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ScrollListBuilder が作るリストの１セル。Contents で中身の部品を名前で操作し、ContentsNo が
/// データの何番目かを表す。
/// </summary>
public class ScrollListBuilderObject : MonoBehaviour
{
	public delegate void OnClickDelegate(ScrollListBuilderObject obj_);

	private SystemCtrlObject m_contents = null;

	/// データの番号
	public int ContentsNo { get; set; }

	/// セルの中身
	public SystemCtrlObject Contents
	{
		get
		{
			if (m_contents == null)
			{
				m_contents = GetComponent<SystemCtrlObject>();
				if (m_contents == null)
				{
					m_contents = gameObject.AddComponent<SystemCtrlObject>();
				}
			}
			return m_contents;
		}
	}

	/// <summary>
	/// Makes the button call back with this cell.
	/// </summary>
	public void AttachOnClickDelegate(List<EventDelegate> onClick, OnClickDelegate cb)
	{
		EventDelegate.Set(onClick, () => cb(this));
	}

	public void AttachButtonDelegate(List<EventDelegate> onClick, EventDelegate.Callback cb)
	{
		EventDelegate.Set(onClick, cb);
	}
}
