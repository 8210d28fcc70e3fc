using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレゼントデータクラス.
/// </summary>
public class GiftData
{
	public GiftData()
	{
	}
	
	/// <summary>
	/// プレゼントキャラ情報
	/// </summary>
	public class GiftChar
	{
		public int characterId;		/// キャラID
		public string message;		/// 挨拶文
		public string voice;		/// ボイス
		public int faceType;		/// 表情
	}

	/// <summary>
	/// プレゼントアイテム情報
	/// </summary>
	public class GiftItem
	{
		/// <summary>
		/// 好みタイプ.
		/// </summary>
		public enum FAVTYPE {
			/// <summary>
			/// These values come from the server as numbers, and _BAD is 1, so this order is not
			/// one of rising liking.
			/// </summary>
			_NORMAL		= 0,	///< なみ
			_BAD		= 1,	///< きらい
			_GOOD		= 2,	///< すき
			_GREAT		= 3,	///< だいすき
			_EXCELLENT	= 4,	///< ちょーすきっ
			_GRACIOUS	= 5,	///< あいしてるっ
		};
		/// <summary>
		/// キャラごとの好みデータ.
		/// </summary>
		public class favData {
			public int charaID;		///< キャラクターID
			public FAVTYPE type;	///< 好みタイプ
			public double value;	///< 好みパラメータ
		};
		public int stdId;                    ///< マスタID
		public int uid;                    ///< サーバが発行するプレゼントアイテムのID
		public bool newbie;
		public bool salable;
		public bool isopen;
		public string name;
		public int iconType;                ///< プレゼントアイテムの種類
		public string unlockText;
		public int price;

		public int tension;				///< 難易度変動値
		public bool isYumeiro;			///< 夢色プレゼントかどうか.
		public bool isGenesis;			///< Genesis.
		/// <summary>
		/// ルーム区分.
		/// </summary>
		public enum ROOM_TYPE {
			Backstage = 0,		///< バックステージ.
			GuestRoom,			///< ゲストルーム.
		};
		public ROOM_TYPE roomType;		///< BD or GR.
		public int priority;			///< 優先度

		/// 各担当への好き嫌い度
		public List<favData > favList;

		/// いくつ送れるか
		public int num;

		// 含イベントキャラ
		public List<int> sendCharaIDs;

		/// <summary>
		/// file名に使用するIdentifier.
		/// </summary>
		public string fileIconS {
			get {
				// For example, iconType 12 gives "p_12".
				return "p_" + iconType;
			}
		}
	};

	/// <summary>
	/// プレゼント表チェック後の結果を表示する画面用データ
	/// </summary>
	public class GiftResult {
		/// <summary>
		/// 結果区分.
		/// </summary>
		public enum RESULT_TYPE {
			/// <summary>
			/// RESULT_TYPE follows FAVTYPE values 0 to 3 only; values 4 and 5 have no matching
			/// result.
			/// </summary>
			_NORMAL = 0,	///< なみ
			_BAD,			///< きらい
			_GOOD,			///< すき
			_GREAT,			///< だいすき
			_MAX
		};
		/// <summary>
		/// 結果メッセージ用パラメータ
		/// </summary>
		public RESULT_TYPE result;				///< あげた結果メッセージのタイプ
		public int tension_before;					///< 担当の機嫌数値（前
		public int tension_after;					///< 担当の機嫌数値（後
		public int love_before;						///< 担当のラブ度数値（前
		public int love_after;						///< 担当のラブ度数値（後
		public int love_up;							///< 担当のラブ度上昇数値量
		public PlayerData.RevolTalkPointUpParam cardRevolData;	///< 連続会話ポイント実績獲得情報
		public int lovelyExp;						///< ラブリー育成経験値
		public int lovelyExpMax;					///< ラブリー育成経験値Max
		public int lovelyExpTotal;					///< ラブリー育成経験値合計
		public int lovelyLvMax;						///< ラブリー育成レベルMax
		public int lovelyLvNum;						///< ラブリー育成レベル
		public bool updatedPresentNum;				///< 既存アイテムのプレゼント数が更新されているフラグ

		///< ドラマストーリー
		public List<string> love_storyList;			///< ドラマ
		public int result_script_id;				///< ドラマシナリオid
		public string result_script_file_name {
			get {
				// The script file name always comes from the BACKSTAGE story type, whatever the
				// room.
				return DramaData.GetScriptFileName (DramaData.STORY_TYPE.BACKSTAGE, this.result_script_id);
			}
		}

		public bool isMissionClear;
	};
}
