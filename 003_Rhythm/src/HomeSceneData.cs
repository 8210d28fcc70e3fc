/// <summary>
/// ホームシーンデータ
/// </summary>
public class HomeSceneData
{
	/// <summary>
	/// This is the frame currently shown on the home scene.
	/// </summary>
	public int frameId;		///< 現在のフレームId
}
