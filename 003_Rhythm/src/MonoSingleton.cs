using UnityEngine;

/// <summary>
/// シーン上に一つだけ置くコンポーネントの基底。無ければ GetInstance が同名の GameObject を作って付ける
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	/// <summary>
	/// Static fields exist once per closed type, so each T keeps its own instance.
	/// </summary>
	private static T instance;
	private static bool isQuitting = false;

	public static T GetInstance()
	{
		if (instance == null)
		{
			instance = (T)Object.FindObjectOfType(typeof(T));
			// 終了処理中は作り直さない
			if (instance == null && !isQuitting)
			{
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
		}
		return instance;
	}

	protected virtual void Awake()
	{
		// A later duplicate never replaces the instance already registered.
		if (instance == null)
		{
			instance = this as T;
		}
	}

	protected virtual void OnApplicationQuit()
	{
		isQuitting = true;
	}
}
