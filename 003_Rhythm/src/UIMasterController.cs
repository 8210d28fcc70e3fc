using UnityEngine;

/// <summary>
/// デバッグ画面のマスターデータ操作。
/// </summary>
public class UIMasterController : MonoBehaviour
{
	/// <summary>
	/// Brings every master table up to date from the server.
	/// </summary>
	public void SetupMasterData()
	{
		MasterManager.GetInstance().UpdateMasterRecode();
	}
}
