using UnityEngine;

/// <summary>
/// ページ単位のスクロールパネルで、今パネルの中央にあるページの番号を返す。
/// ページはパネル直下のアクティブな子で、左（上）から数える。
/// </summary>
public class ScrollViewCenteringCtrl : MonoBehaviour
{
	public int GetPageNo()
	{
		UIPanel panel = GetComponent<UIPanel>();
		Vector2 center = panel == null ? Vector2.zero : panel.clipOffset;
		int pageNo = 0;
		int index = 0;
		float best = float.MaxValue;
		foreach (Transform child in transform)
		{
			// Inactive children are skipped and not counted, so the page number counts active
			// pages only.
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			float distance = Vector2.Distance(new Vector2(child.localPosition.x, child.localPosition.y), center);
			// Strict less-than means the earlier page wins a tie.
			if (distance < best)
			{
				best = distance;
				pageNo = index;
			}
			index++;
		}
		return pageNo;
	}
}
