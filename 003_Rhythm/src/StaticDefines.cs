/// <summary>
/// ゲーム共通の定数
/// </summary>
public static class StaticDefines
{
	/// <summary>
	/// 報酬・消費の種類（AssetData.Asset.assetType の値。AssetData.TYPE と同じ番号）。
	/// この版の AssetData.TYPE に無い種類は、どの TYPE とも重ならない番号にしてある
	/// </summary>
	public static class EItemType
	{
		/// <summary>
		/// Some names differ from their TYPE: POINT is GACHA and GIFT_ITEM is BACKSTAGE.
		/// </summary>
		public const int TYPE_ITEM = (int)AssetData.TYPE.ITEM;
		public const int TYPE_CARD = (int)AssetData.TYPE.CARD;
		public const int TYPE_POINT = (int)AssetData.TYPE.GACHA;
		public const int TYPE_GIFT_ITEM = (int)AssetData.TYPE.BACKSTAGE;
		public const int TYPE_TICKET = (int)AssetData.TYPE.TICKET;
		public const int TYPE_THEATRE_AVATAR = (int)AssetData.TYPE.AVATAR;
		/// <summary>
		/// MAX + n keeps these above every TYPE value, so they never collide. New ones go at MAX +
		/// 5 and on.
		/// </summary>
		public const int TYPE_PRESENT_BOX = (int)AssetData.TYPE.MAX + 1;
		public const int TYPE_GUEST_CHARACTER = (int)AssetData.TYPE.MAX + 2;
		public const int TYPE_FRIEND_APPEARANCE = (int)AssetData.TYPE.MAX + 3;
		public const int TYPE_EXTERNAL_COMMERCIAL_APPEARANCE = (int)AssetData.TYPE.MAX + 4;
	}
}
