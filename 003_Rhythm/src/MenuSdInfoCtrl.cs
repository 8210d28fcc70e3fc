using UnityEngine;

/// <summary>
/// メニューに出るSDキャラのお知らせ。
/// </summary>
public class MenuSdInfoCtrl : MonoBehaviour
{
	/// <summary>
	/// お知らせ１件（サーバーからも同じ形で届く）。同じ id のお知らせは、前のものがメッセージを出し終えるまで置き換わる。
	/// </summary>
	public class MenuSdInfo
	{
		/// お知らせの種類
		public enum TYPE
		{
			NONE,
			FRIEND,		// フレンド
			PRESENT,	// プレゼント
			BINGO,		// ビンゴ
		}

		public long id;
		public int type;
		public int characterId;
		public string message;
		public bool endMessage;

		/// <summary>
		/// Notices made on the device take the negative of their type as id, so each kind has one
		/// slot and never meets a server id.
		/// </summary>
		private static MenuSdInfo Create(TYPE type_, CharacterData.ID charaId_, string message_)
		{
			MenuSdInfo info = new MenuSdInfo();
			info.id = -(long)type_;
			info.type = (int)type_;
			info.characterId = (int)charaId_;
			info.message = message_;
			info.endMessage = false;
			return info;
		}

		public static MenuSdInfo CreateFriendInfo(CharacterData.ID charaId_, string message_ = null)
		{
			return Create(TYPE.FRIEND, charaId_, message_);
		}

		public static MenuSdInfo CreatePresentInfo(CharacterData.ID charaId_, string message_ = null)
		{
			return Create(TYPE.PRESENT, charaId_, message_);
		}

		public static MenuSdInfo CreateBingoInfo(CharacterData.ID charaId_, string message_ = null)
		{
			return Create(TYPE.BINGO, charaId_, message_);
		}
	}
}
