/*
 * Holds story lists (main, event, per-character and collection) made of EpisodeData. Each
 * episode's state is worked out from three integers: is_unlock, unlock_list_active_flg and
 * unlock_asset_num. ChapterData and CharaList combine those per-episode checks over their lists.
 * GetScriptFileName turns a story type and an ID into a script file name with a prefix for each
 * type.
 */
using System.Collections.Generic;

public class DramaData
{
	/// <summary>
	/// 各シナリオにおける台本ファイルのIDタイプ
	/// </summary>
	public enum STORY_TYPE : int
	{
		NONE = 0,				// バグ扱い
		MAIN = 1,				// メインストーリー
		MEMBER = 2,				// メンバーストーリー
		EVENT = 3,				// イベントストーリー
		LOVELY = 4,				// Lovelyストーリー
		NEWBIE = 5,				// 新人ストーリー
		BACKSTAGE = 6,			// バックステージストーリー
		COLLECTION = 7,			// コレクションストーリー
		MAX = 8,

		COMMERCIAL = 200,		// CMシナリオストーリー(assetBundleには入っているが再生はしない)
	}

	public List<ChapterData>	MainDrama;
	public List<ChapterData>	EventDrama;
	public List<CharaList>		MainCharaDrama;
	public CharaList			OtherCharaDrama;
	public List<EpisodeData>	CollectionDrama;

	public class EpisodeData
	{
		public int readCount;
		public int id;
		public int cardId;
		public string title;
		public string subtitle;
		public string image;
		public int override_story_type;
		public int unlock_list_active_flg;	// 解放リスト表示
		public int unlock_asset_num;		// 解放に必要なジュエル数
		public int is_unlock;				// 開放済みフラグ
		public string unlock_text;			// 解放に必要なテキスト（未使用）

		public bool alRead { get { return readCount > 0; } }
		public string cardIconS { get { return CardData.GetCardImageFileName( CardData.CARD_IMAGE_TYPE.S, cardId ); } }
		public string cardCutin { get { return CardData.GetCardImageFileName( CardData.CARD_IMAGE_TYPE.C, cardId ); } }

		/// <summary>
		/// True only when readCount is 0 or less and is_unlock is non-zero.
		/// </summary>
		public bool IsNew	// New !!
		{
			get {
				bool ret = false;
				// 未読かつ開放済みなら
				if( alRead == false && IsUnlock == true ){
					ret = true;
				}
				return ret;
			}
		}
		/// <summary>
		/// An episode is shown if it is unlocked or if it is listed in the unlock list, even while
		/// still locked.
		/// </summary>
		public bool IsDisp	// 表示するか
		{
			get {
				bool ret = false;
				if( is_unlock != 0 ){
					ret = true;
				}
				if( unlock_list_active_flg != 0 ){
					ret = true;
				}
				return ret;
			}
		}
		public bool IsUnlock	// 開放済みなら
		{
			get {
				if( is_unlock == 0 ){
					return false;
				}
				return true;
			}
		}
		/// <summary>
		/// An unlocked episode is never purchasable. For example, is_unlock 0,
		/// unlock_list_active_flg 1 and unlock_asset_num 50 gives true.
		/// </summary>
		public bool IsPurchase	// 購入可能なら
		{
			get {
				bool ret = false;
				if( is_unlock != 0 ){
					return ret;
				}
				if( unlock_list_active_flg != 0 && unlock_asset_num > 0 ){
					ret = true;
				}
				return ret;
			}
		}
		/// <summary>
		/// True only for a listed, still locked episode priced at 0. With a negative
		/// unlock_asset_num, both IsPurchase and IsLocked are false.
		/// </summary>
		public bool IsLocked	// 購入不可なら
		{
			get {
				bool ret = false;
				if( is_unlock != 0 ){
					return ret;
				}
				if( unlock_list_active_flg != 0 && unlock_asset_num == 0 ){
					ret = true;
				}
				return ret;
			}
		}

		public string StoneNumText
		{
			get{
				return unlock_asset_num.ToString();
			}
		}
		public int StoneNum
		{
			get{
				return unlock_asset_num;
			}
		}
	}

	public class ChapterData
	{

		public int number;

		public string text;
		public string image;

		public List<EpisodeData> Episode;


		// ありとあらゆるエピソード判定系メソッド
		public bool HasNewEpisode()
		{
			foreach( EpisodeData data in Episode ){
				if( data.IsNew == true ){
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns true on an empty list. An episode that is locked but hidden
		/// (unlock_list_active_flg 0) counts as not locked and makes this false.
		/// </summary>
		public bool IsAllLock()
		{
			foreach( EpisodeData data in Episode ){
				if( data.IsLocked == false ){
					return false;
				}
			}
			return true;
		}
		public bool HasPurchaseEpisode()
		{
			foreach( EpisodeData data in Episode ){
				if( data.IsPurchase == true ){
					return true;
				}
			}
			return false;
		}
	}

	public class CharaList
	{
		public List<EpisodeData> MainEpisode;
		public List<EpisodeData> SubEpisode;
		public List<EpisodeData> ExtEpisode;

		/// <summary>
		/// True when at least one of the three lists is non-empty, as judged by
		/// Utility.IsNullOrEmpty.
		/// </summary>
		public bool HasEpisode()
		{
			return
				!Utility.IsNullOrEmpty( MainEpisode )
				||!Utility.IsNullOrEmpty( SubEpisode )
				||!Utility.IsNullOrEmpty( ExtEpisode );
		}

		/// <summary>
		/// Checks the Main, Sub and Ext lists in that order, skips any list that is null or empty,
		/// and stops at the first new episode.
		/// </summary>
		public bool HasNewEpisode()
		{
			if( !Utility.IsNullOrEmpty( MainEpisode ) ){
				foreach( EpisodeData data in MainEpisode ){
					if( data.IsNew == true ){
						return true;
					}
				}
			}
			if( !Utility.IsNullOrEmpty( SubEpisode ) ){
				foreach( EpisodeData data in SubEpisode ){
					if( data.IsNew == true ){
						return true;
					}
				}
			}
			if( !Utility.IsNullOrEmpty( ExtEpisode ) ){
				foreach( EpisodeData data in ExtEpisode ){
					if( data.IsNew == true ){
						return true;
					}
				}
			}
			return false;
		}
	}

	public class EventStory{
		public List<Contents> contents;
		public List<AssetData.Asset> completeReward;
		public bool completeFlg;

		public class Contents{
			public string name;
			public int contentsId;
			public string termsText;
			public List<AssetData.Asset> assets;
			public bool rewardSendFlg;
			public bool clearFlg;
			public bool newFlg;
		}
	}

	public class CommercialStory
	{
		/// <summary>
		/// id == resId
		/// </summary>
		public int id;
	}

	/// <summary>
	/// The ID is zero-padded to a width fixed for each type; for example, MAIN with 12 gives
	/// "md_0012". A longer ID is not cut, so 123456 gives "md_123456". NONE, MAX and any other
	/// unlisted type return null.
	/// </summary>
	public static string GetScriptFileName( STORY_TYPE _type, int _id )
	{
		switch( _type ) {
		case STORY_TYPE.MAIN:
			return "md_" + _id.ToString( "0000" );
		case STORY_TYPE.MEMBER:
			return "sd_" + _id.ToString( "000000" );
		case STORY_TYPE.EVENT:
			return "ed_" + _id.ToString( "00000000" );
		case STORY_TYPE.LOVELY:
			return "ld_" + _id.ToString( "00000" );	// マスターデータ上checkは5ケタだが、現在4ケタしか使用していない為どうするか
		case STORY_TYPE.NEWBIE:
			return "gd_" + _id.ToString( "00000" );
		case STORY_TYPE.BACKSTAGE:
			return "pd_" + _id.ToString( "000000000" );	// マスターデータ上checkは9ケタだが、現在6ケタしか使用していない為どうするか

		case STORY_TYPE.COMMERCIAL:
			return "cm_" + _id.ToString( "000000" );	// commercialIdが6桁

		case STORY_TYPE.COLLECTION:
			return "cl_" + _id.ToString("000000");

		default:
			return null;
		}
	}
	/// <summary>
	/// The string is appended as it is, with no padding, so the caller must pass the ID already
	/// padded; MAIN with "0012" gives "md_0012".
	/// </summary>
	public static string GetScriptFileName( STORY_TYPE _type, string _id )
	{
		switch( _type ) {
		case STORY_TYPE.MAIN:
			return "md_" + _id;
		case STORY_TYPE.MEMBER:
			return "sd_" + _id;
		case STORY_TYPE.EVENT:
			return "ed_" + _id;
		case STORY_TYPE.LOVELY:
			return "ld_" + _id;		// 何桁で来るのか調べていない
		case STORY_TYPE.NEWBIE:
			return "gd_" + _id;
		case STORY_TYPE.BACKSTAGE:
			return "pd_" + _id;		// 何桁で来るのか調べていない

		case STORY_TYPE.COMMERCIAL:
			return "cm_" + _id;		// 何桁で来るのか調べていない

		case STORY_TYPE.COLLECTION:
			return "cl_" + _id;		// 何桁で来るのか調べていない
		
		default:
			return null;
		}
	}

	/// <summary>
	/// Returns an instance whose lists are all unset.
	/// </summary>
	public static DramaData getTestData(){
		return new DramaData();
	}

}
