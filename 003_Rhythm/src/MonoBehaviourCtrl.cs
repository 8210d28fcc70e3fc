using UnityEngine;

/// <summary>
/// 一時停止に対応するコンポーネントの基底クラス。
/// PauseAll / ResumeAll は全インスタンス共通の停止状態を切り替え、各部品は IsPause を見て更新を止める。
/// </summary>
public class MonoBehaviourCtrl : MonoBehaviour
{
	private static bool s_isPause = false;

	public static void PauseAll()
	{
		s_isPause = true;
	}

	public static void ResumeAll()
	{
		s_isPause = false;
	}

	public static bool IsPause()
	{
		return s_isPause;
	}
}
