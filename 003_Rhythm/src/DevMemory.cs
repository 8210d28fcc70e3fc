using UnityEngine;

/// <summary>
/// 開発用のメモリ使用量表示。
/// </summary>
public class DevMemory : MonoBehaviour
{
	private static bool s_isVisible = false;

	public static void SetVisible(bool isVisible)
	{
		s_isVisible = isVisible;
	}

	void OnGUI()
	{
		if (s_isVisible)
		{
			// This shows the managed heap only, in whole KB, e.g. 1,536,000 bytes shows 1500KB.
			// The flag is static, so it applies to every instance.
			GUI.Label(new Rect(10f, 10f, 400f, 30f), "Memory: " + (System.GC.GetTotalMemory(false) / 1024) + "KB");
		}
	}
}
