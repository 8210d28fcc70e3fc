using UnityEngine;

/// <summary>
/// 劇場のお気に入り（マーク）リストのダイアログ。
/// </summary>
public class MarkListDialogCtrl : MonoBehaviour
{
	public void OpenMarkList()
	{
		gameObject.SetActive(true);
		TweenScale scale = GetComponent<TweenScale>();
		if (scale != null)
		{
			scale.PlayForward();
		}
	}
}
