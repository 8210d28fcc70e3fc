using UnityEngine;

/// <summary>
/// バックグラウンド移動の処理。アプリが裏へ回るとき、保存待ちのデータを書き出す
/// </summary>
public class BackgroundSystem : MonoBehaviour
{
	private static BackgroundSystem instance;

	public static void Init()
	{
		// Repeated calls do nothing once the object exists.
		if (instance == null)
		{
			GameObject go = new GameObject("BackgroundSystem");
			Dorbetor.Scene.DontDestroyOnLoad(go);
			instance = go.AddComponent<BackgroundSystem>();
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			// Both stores are written when the app goes to the background, since it may be ended
			// there without a normal quit.
			PlayerPrefs.Save();
			PreviewLabs.PlayerPrefs.Flush();
		}
	}
}
