using UnityEngine;

/// <summary>
/// 画面の余白（レターボックス）を塗るカメラ。塗りつぶすか、深度だけ消すかを切り替える
/// </summary>
public class LetterBoxMask : MonoBehaviour
{
	public void SetClearFlagColor()
	{
		GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
	}

	public void SetClearFlagDepth()
	{
		// Only depth is cleared, so whatever earlier cameras drew stays visible in the margin.
		GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
	}
}
