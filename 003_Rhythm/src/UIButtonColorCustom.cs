using UnityEngine;

/// <summary>
/// ボタンを押している間、対象（tweenTarget）の絵を暗くする。
/// </summary>
public class UIButtonColorCustom : MonoBehaviour
{
	/// 押下中の色
	private static readonly Color PRESSED_COLOR = new Color(0.7f, 0.7f, 0.7f, 1f);

	public GameObject tweenTarget;

	void OnPress(bool isPressed)
	{
		if (tweenTarget == null)
		{
			return;
		}
		foreach (UIWidget widget in tweenTarget.GetComponentsInChildren<UIWidget>(true))
		{
			// Only RGB changes, so each widget keeps its alpha. Release sets white, not the
			// widget's earlier color.
			widget.color = new Color(isPressed ? PRESSED_COLOR.r : 1f, isPressed ? PRESSED_COLOR.g : 1f, isPressed ? PRESSED_COLOR.b : 1f, widget.color.a);
		}
	}
}
