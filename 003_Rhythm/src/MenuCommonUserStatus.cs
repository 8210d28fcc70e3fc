using UnityEngine;

/// <summary>
/// デバッグ用のユーザー状態表示（子の UILabel に出す）。
/// </summary>
public class MenuCommonUserStatus : MonoBehaviour
{
	public void SetData(UserStatus status)
	{
		UILabel label = GetComponentInChildren<UILabel>(true);
		// Any missing piece leaves the label's previous text as it was.
		if (label == null || status == null || status.playerBasic == null)
		{
			return;
		}
		label.text = string.Format("ID:{0}\nNAME:{1}", status.playerBasic.publicId, status.playerBasic.name);
	}
}
