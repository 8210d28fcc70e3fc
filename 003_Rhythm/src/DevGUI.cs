using UnityEngine;

/// <summary>
/// 開発用のGUI（OnGUI）の補助。
/// </summary>
public static class DevGUI
{
	/// 開発画面を作った時の画面の大きさ
	private const float BASE_WIDTH = 1136f;
	private const float BASE_HEIGHT = 640f;

	/// <summary>
	/// Scales GUI laid out for 1136x640 to the screen, keeping its shape (the smaller ratio wins).
	/// </summary>
	public static Matrix4x4 GetScreenFitGUIMatrix()
	{
		float scale = Mathf.Min(Screen.width / BASE_WIDTH, Screen.height / BASE_HEIGHT);
		return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale, scale, 1f));
	}
}
