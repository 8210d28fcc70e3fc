using UnityEngine;

/// <summary>
/// ゲーム内コンポーネントの基底クラス
/// </summary>
public class Base : MonoBehaviour
{
	/// <summary>
	/// Destroys the object if there is one and clears the reference, so the caller can add a fresh
	/// one in its place.
	/// </summary>
	public static void SafeDestroy<T>(ref T obj) where T : Object
	{
		if (obj != null)
		{
			Destroy(obj);
		}
		obj = null;
	}
}
