using UnityEngine;

/// <summary>
/// ヘルプの画面。Open で表示し、閉じるボタン（OnClickClose）で隠す。
/// </summary>
public class HelpLayerCtrl : MonoBehaviour
{
	public void Open()
	{
		gameObject.SetActive(true);
	}

	public void OnClickClose()
	{
		// Only hides the object. Open shows the same object again, with its state kept.
		gameObject.SetActive(false);
	}
}
