/// <summary>
/// フレンドデータクラス.
/// </summary>
public class FriendData
{
	public int index;			/// フレンド表示用のインデックス値
	public ulong uid;			/// UID
	/// <summary>
	/// The name shown for the friend.
	/// </summary>
	public string name;			/// フレンド名
	public string msg;			/// 挨拶文字列
	public int assetType;		/// アセットタイプ
	/// <summary>
	/// What this id means depends on assetType.
	/// </summary>
	public int	assetId;		/// アセットID.(例: アセットタイプがカードなら、カードIDになります。)
	public int	assetNum;		/// アセット枚数(カードは必ず1枚)
}
