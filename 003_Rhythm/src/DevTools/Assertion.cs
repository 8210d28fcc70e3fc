using UnityEngine;

namespace DevTools
{
	/// <summary>
	/// 開発用のアサーション。条件を満たさない時はログに残し、有効な間はシステムダイアログで知らせる。
	/// </summary>
	public class Assertion : MonoSingleton<Assertion>
	{
		public static void IsNotNull(object obj, string message)
		{
			if (obj == null)
			{
				StartShowDialog(message);
			}
		}

		public static void IsNull(object obj, string message)
		{
			if (obj != null)
			{
				StartShowDialog(message);
			}
		}

		public static void StartShowDialog(string message)
		{
			Debug.LogError("Assertion: " + message);
			// Disabling the component (as the album screen does) keeps the log but shows no dialog.
			if (GetInstance().enabled)
			{
				SystemDialogController.GetInstance().Open("Assertion", message);
				SystemDialogController.GetInstance().SetBtn("OK", () => {});
			}
		}
	}
}
