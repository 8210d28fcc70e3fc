using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ページ位置の点（子の UISprite）。Setting でページ数分の点を横に並べ、現在のページの点を大きく見せる。
/// 最初の子を点の元にする。
/// </summary>
public class PagePositionFrameCtrl : MonoBehaviour
{
	/// 点の間隔
	private const float POINT_SPACE = 30f;
	/// 現在以外の点の大きさ
	private const float NORMAL_SCALE = 0.7f;

	private List<UISprite> m_spriteList = new List<UISprite>();

	/// <summary>
	/// Lays out num points centred on this object; the first point is the active one.
	/// </summary>
	public void Setting(int num)
	{
		UISprite template = GetComponentInChildren<UISprite>(true);
		foreach (UISprite sprite in m_spriteList)
		{
			// The template is reused as point 0, so only its clones are destroyed.
			if (sprite != template)
			{
				Destroy(sprite.gameObject);
			}
		}
		m_spriteList.Clear();
		if (template == null)
		{
			return;
		}
		for (int i = 0; i < num; i++)
		{
			UISprite sprite = (i == 0) ? template : (UISprite)Instantiate(template, template.transform.parent);
			sprite.name = "Point" + i;
			// Centred on zero: num = 3 gives x = -30, 0 and 30.
			sprite.transform.localPosition = new Vector3((i - (num - 1) * 0.5f) * POINT_SPACE, 0f, 0f);
			sprite.gameObject.SetActive(true);
			m_spriteList.Add(sprite);
		}
		// With num 0 the template is hidden and the list stays empty.
		template.gameObject.SetActive(num > 0);
		SetActivePoint(0);
	}

	public UISprite[] GetSpriteList()
	{
		return m_spriteList.ToArray();
	}

	public void SetActivePoint(int no)
	{
		for (int i = 0; i < m_spriteList.Count; i++)
		{
			m_spriteList[i].transform.localScale = Vector3.one * ((i == no) ? 1f : NORMAL_SCALE);
		}
	}
}
