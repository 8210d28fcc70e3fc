using UnityEngine;

/// <summary>
/// 劇場のホームメニュー（右側のボタン群）。ボタンのバッジを今の状態に合わせる。
/// </summary>
public class MenuHomeMain : MonoBehaviour
{
	/// <summary>
	/// Each BingoButtonCtrl under the menu shows or hides itself by the bingo state.
	/// </summary>
	public void CheckBadge()
	{
		foreach (BingoButtonCtrl bingo in GetComponentsInChildren<BingoButtonCtrl>(true))
		{
			bingo.CheckShow();
		}
	}
}
