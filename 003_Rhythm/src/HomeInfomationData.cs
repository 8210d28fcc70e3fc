/// <summary>
/// ホームインフォメーションデータクラス
/// </summary>
public class HomeInfomationData
{
	public int			id;			///< インフォメーションのID
	public string		title;		///< インフォメーションのタイトル
	public string		message;	///< インフォメーション詳細文
	public	string		banner;		///< バナー
	public	string		bgImage;	///< 背景
	/// <summary>
	/// A nonzero value means the notice is shown when the game starts.
	/// </summary>
	public int			force;		///< ゲーム開始時に表示するインフォメーションかどうか
}
