using UnityEngine;

/// <summary>
/// 全ボタンの入力制御。複数の指で同時に別のボタンを押せないよう、タッチを一本にする
/// </summary>
public static class AllBtnControllSystem
{
	public static void Init()
	{
		// This applies to the whole app: Unity then reports only the first touch, so a second
		// finger is ignored.
		Input.multiTouchEnabled = false;
	}
}
