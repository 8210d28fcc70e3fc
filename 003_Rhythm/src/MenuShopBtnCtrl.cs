using UnityEngine;

/// <summary>
/// ヘッダーのショップボタン。押せない時は当たりを切ってボタンを暗くする。
/// </summary>
public class MenuShopBtnCtrl : MonoBehaviour
{
	public void SetActive(bool isActive)
	{
		UIButton button = GetComponentInChildren<UIButton>(true);
		if (button != null)
		{
			button.isEnabled = isActive;
		}
		// Includes inactive widgets, so every one turns gray when disabled and white otherwise.
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
		{
			widget.color = isActive ? Color.white : Color.gray;
		}
	}
}
