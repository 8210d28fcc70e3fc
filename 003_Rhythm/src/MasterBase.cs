/*
 * Defines master-data record shapes. ActiveTime reads date strings written in master time and
 * converts them to UTC by subtracting the player's server time offset, and System, StoryMst and
 * DramaMst inherit it. The other records keep a fixed set of numbered fields and expose them
 * through getters that take a 1-based index. For an index outside the declared length these
 * getters log an error but still run their switch, and they return 0 when no case matches. Terms
 * also tests a weekday or an hour against a bitmask value.
 */
using System;
using System.Globalization;

public class MasterBase{

	/// <summary>マスタの活性フラグ/期間管理クラス </summary>
	public class ActiveTime
	{
		/// <summary> 開始日時（ともだちランク）</summary>
		public string start_date;
		/// <summary> 終了日時（ともだちランク）</summary>
		public string end_date;
		/// <summary> 追従期間（ともだちランク）</summary>
		public string follow_date;
		/// <summary> 有効 フラグ</summary>
		public bool active_flg;

		/// <summary>
		/// The offset is in seconds and comes from playerBasic; while playerBasic is null it falls
		/// back to 9*60*60, which is 32400 seconds.
		/// </summary>
		private static int ServerTimeDiff
		{
			get{ return Singleton<UserStatus>.GetInstance().playerBasic!=null ? Singleton<UserStatus>.GetInstance().playerBasic.serverTimeDiff : (9*60*60); }
		}

		public static DateTime MasterTime2UtcTime(DateTime masterTime){
			// Master time minus the offset gives UTC: with 32400, a master time of 12:00 becomes
			// 03:00, and UtcTime2MasterTime adds the offset back.
			return masterTime.AddSeconds (-ServerTimeDiff);
		}
		public static DateTime UtcTime2MasterTime(DateTime utcTime){
			return utcTime.AddSeconds (+ServerTimeDiff);
		}

		public DateTime start_date_utc_old
		{
			// The _old getters parse with DateTime.Parse alone, which follows the current culture
			// and throws when the string cannot be read.
			get { return MasterTime2UtcTime( DateTime.Parse( this.start_date ) ); }
		}
		public DateTime end_date_utc_old
		{
			get { return MasterTime2UtcTime( DateTime.Parse( this.end_date ) ); }
		}
		public DateTime follow_date_utc_old
		{
			get { return MasterTime2UtcTime( DateTime.Parse( this.follow_date ) ); }
		}

		public DateTime start_date_utc
		{
			get {
				DateTime result;
				// The fixed invariant format is tried first, so a string laid out as yyyy-MM-dd
				// HH:mm:ss parses the same on any device culture. Any other text falls back to
				// DateTime.Parse, which throws if it also fails.
				if( !DateTime.TryParseExact( this.start_date, "yyyy-MM-dd HH':'mm':'ss", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out result ) ){
					result = DateTime.Parse( this.start_date );
				}
				return MasterTime2UtcTime( result );
			}
		}
		public DateTime end_date_utc
		{
			get {
				DateTime result;
				// Applies the same parsing and conversion as start_date_utc to end_date, and
				// follow_date_utc below does the same for follow_date.
				if( !DateTime.TryParseExact( this.end_date, "yyyy-MM-dd HH':'mm':'ss", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out result ) ){
					result = DateTime.Parse( this.end_date );
				}
				return MasterTime2UtcTime( result );
			}
		}
		public DateTime follow_date_utc
		{
			get {
				DateTime result;
				if( !DateTime.TryParseExact( this.follow_date, "yyyy-MM-dd HH':'mm':'ss", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out result ) ){
					result = DateTime.Parse( this.follow_date );
				}
				return MasterTime2UtcTime( result );
			}
		}
		
	}

	public class System : MasterBase.ActiveTime
	{
		public int id;			// ID
		/// <summary>
		/// Virtual, so derived records can key on a different field; here the key is id.
		/// </summary>
		public virtual int GetMasterKey()
		{
			return id;
		}
	}

	public class Terms
	{
		public enum Type{
			TIME_ZONE_WEEK_DAYS  = 2005,
			TIME_ZONE_24_HOURS	 = 2006,
			PERFORM_PUBLICLY_OPEN = 4000,
			PERFORM_PUBLICLY_MUSICAL = 4001,
			PERFORM_PUBLICLY_CLEAR = 4002,
			PERFORM_PUBLICLY_FULL = 4003,
			EVENT_STORY_OPEN      = 3003,
			EVENT_STORY_READ      = 3013,
			EVENT_POINT_RANGE		= 9000,
		}
		public enum Value{
			CLEAR_RANK_D = 1,
			CLEAR_RANK_C = 2,
			CLEAR_RANK_B = 3,
			CLEAR_RANK_A = 4,
			CLEAR_RANK_S = 5,
		}

		public int terms_mst_id;
		public int type_1;
		public int value_1;
		public int type_2;
		public int value_2;
		public int type_3;
		public int value_3;
		public int type_4;
		public int value_4;
		public int type_5;
		public int value_5;

		/// <summary>
		/// Virtual, so a derived class can report a different count, but the getters' switches only
		/// cover indices 1 to 5.
		/// </summary>
		public virtual int length{ get { return 5; } }
		
		public virtual int GetMasterKey()
		{
			return terms_mst_id;
		}

		public int getType( int _idx )
		{
			// An out-of-range index only logs and execution continues, so getType(0) or getType(6)
			// logs and then returns 0.
			if( (1 > _idx) || (length < _idx) ){
				UnityEngine.Debug.LogError("Error:IndexOutOfBounds");
			}
			
			switch( _idx ){
				case  1: return type_1;
				case  2: return type_2;
				case  3: return type_3;
				case  4: return type_4;
				case  5: return type_5;
			}
			return 0;
		}
		public int getValue( int _idx )
		{
			// Uses the same bounds handling as getType, and value_n pairs with type_n at the same
			// index.
			if( (1 > _idx) || (length < _idx) ){
				UnityEngine.Debug.LogError("Error:IndexOutOfBounds");
			}
			
			switch( _idx ){
				case  1: return value_1;
				case  2: return value_2;
				case  3: return value_3;
				case  4: return value_4;
				case  5: return value_5;
			}
			return 0;
		}
		
		public static bool IsEnableByTermsWeek(DayOfWeek dow, int terms_value)
		{
			bool is_enable = false;
			switch (dow)
			{
			// Bit n stands for the weekday counted from Sunday as 0, so a terms_value of 0x41 (65)
			// sets bits 0 and 6 and enables only Sunday and Saturday.
			case DayOfWeek.Sunday:		is_enable = ( 0 != ( terms_value & (0x0001<<0) ) );	break;
			case DayOfWeek.Monday:		is_enable = ( 0 != ( terms_value & (0x0001<<1) ) );	break;
			case DayOfWeek.Tuesday:		is_enable = ( 0 != ( terms_value & (0x0001<<2) ) );	break;
			case DayOfWeek.Wednesday:	is_enable = ( 0 != ( terms_value & (0x0001<<3) ) );	break;
			case DayOfWeek.Thursday:	is_enable = ( 0 != ( terms_value & (0x0001<<4) ) );	break;
			case DayOfWeek.Friday:		is_enable = ( 0 != ( terms_value & (0x0001<<5) ) );	break;
			case DayOfWeek.Saturday:	is_enable = ( 0 != ( terms_value & (0x0001<<6) ) );	break;
			}
			return is_enable;
		}
		public static bool IsEnableByTermsHour(int hour, int terms_value)
		{
			// Bit n stands for hour n; for example, a terms_value of 512 has only bit 9 set, so
			// only hour 9 passes.
			return (0 != ( (0x0001<<hour) & terms_value ) );
		}
	}
	
	// ドロップマスタ
	public class DropMst
	{
		public int percent_1;
		public int rarity_1;
		public int percent_2;
		public int rarity_2;
		public int percent_3;
		public int rarity_3;
		public int percent_4;
		public int rarity_4;
		public int percent_5;
		public int rarity_5;
		public int percent_6;
		public int rarity_6;
		public int percent_7;
		public int rarity_7;
		public int percent_8;
		public int rarity_8;

		/// <summary>
		/// A public field rather than a property, set to 8 to match the eight percent and rarity
		/// pairs; both getters check indices against it.
		/// </summary>
		public int length = 8;

		public int getPercent( int _idx )
		{
			// As in Terms, an index outside 1 to length logs and then falls through to 0, and
			// getRarity reads the rarity at the same index.
			if( (1 > _idx) || (length < _idx) ){
				UnityEngine.Debug.LogError("Error:IndexOutOfBounds");
			}
			
			switch( _idx ){
			case  1: return percent_1;
			case  2: return percent_2;
			case  3: return percent_3;
			case  4: return percent_4;
			case  5: return percent_5;
			case  6: return percent_6;
			case  7: return percent_7;
			case  8: return percent_8;
			}
			return 0;
		}
		public int getRarity( int _idx )
		{
			if( (1 > _idx) || (length < _idx) ){
				UnityEngine.Debug.LogError("Error:IndexOutOfBounds");
			}
			
			switch( _idx ){
			case  1: return rarity_1;
			case  2: return rarity_2;
			case  3: return rarity_3;
			case  4: return rarity_4;
			case  5: return rarity_5;
			case  6: return rarity_6;
			case  7: return rarity_7;
			case  8: return rarity_8;
			}
			return 0;
		}
	}

	// アイテムマスタ
	public class ItemMst
	{
		public int asset_type_1;
		public int asset_id_1;
		public int asset_num_1;
		public int asset_type_2;
		public int asset_id_2;
		public int asset_num_2;
		public int asset_type_3;
		public int asset_id_3;
		public int asset_num_3;
		public int asset_type_4;
		public int asset_id_4;
		public int asset_num_4;
		public int asset_type_5;
		public int asset_id_5;
		public int asset_num_5;
		public int asset_type_6;
		public int asset_id_6;
		public int asset_num_6;
		public int asset_type_7;
		public int asset_id_7;
		public int asset_num_7;
		public int asset_type_8;
		public int asset_id_8;
		public int asset_num_8;
		public int asset_type_9;
		public int asset_id_9;
		public int asset_num_9;
		public int asset_type_10;
		public int asset_id_10;
		public int asset_num_10;
		public int asset_type_11;
		public int asset_id_11;
		public int asset_num_11;
		public int asset_type_12;
		public int asset_id_12;
		public int asset_num_12;
		public int asset_type_13;
		public int asset_id_13;
		public int asset_num_13;
		public int asset_type_14;
		public int asset_id_14;
		public int asset_num_14;
		public int asset_type_15;
		public int asset_id_15;
		public int asset_num_15;
		
		public int used_index = 1;

		/// <summary>
		/// There are fifteen asset slots but length reports 8. For indices 9 to 15 the getters
		/// therefore log an error and still return the stored field, because their switches cover 1
		/// to 15.
		/// </summary>
		public virtual int length{ get { return 8; } }
		public int getAssetType( int _idx )
		{
			if( (1 > _idx) || (length < _idx) ){
				UnityEngine.Debug.LogError("Error:IndexOutOfBounds");
			}
			
			switch( _idx ){
			case  1: return asset_type_1;
			case  2: return asset_type_2;
			case  3: return asset_type_3;
			case  4: return asset_type_4;
			case  5: return asset_type_5;
			case  6: return asset_type_6;
			case  7: return asset_type_7;
			case  8: return asset_type_8;
			case  9: return asset_type_9;
			case 10: return asset_type_10;
			case 11: return asset_type_11;
			case 12: return asset_type_12;
			case 13: return asset_type_13;
			case 14: return asset_type_14;
			case 15: return asset_type_15;
			}
			return 0;
		}
		
		public int getAssetId( int _idx )
		{
			// Uses the same bounds check as getAssetType, and type, ID and count at one index come
			// from the fields with the same suffix.
			if( (1 > _idx) || (length < _idx) ){
				UnityEngine.Debug.LogError("Error:IndexOutOfBounds");
			}
			
			switch( _idx ){
			case  1: return asset_id_1;
			case  2: return asset_id_2;
			case  3: return asset_id_3;
			case  4: return asset_id_4;
			case  5: return asset_id_5;
			case  6: return asset_id_6;
			case  7: return asset_id_7;
			case  8: return asset_id_8;
			case  9: return asset_id_9;
			case 10: return asset_id_10;
			case 11: return asset_id_11;
			case 12: return asset_id_12;
			case 13: return asset_id_13;
			case 14: return asset_id_14;
			case 15: return asset_id_15;
			}
			return 0;
		}
		
		public int getAssetNum( int _idx )
		{
			if( (1 > _idx) || (length < _idx) ){
				UnityEngine.Debug.LogError("Error:IndexOutOfBounds");
			}
			
			switch( _idx ){
			case  1: return asset_num_1;
			case  2: return asset_num_2;
			case  3: return asset_num_3;
			case  4: return asset_num_4;
			case  5: return asset_num_5;
			case  6: return asset_num_6;
			case  7: return asset_num_7;
			case  8: return asset_num_8;
			case  9: return asset_num_9;
			case 10: return asset_num_10;
			case 11: return asset_num_11;
			case 12: return asset_num_12;
			case 13: return asset_num_13;
			case 14: return asset_num_14;
			case 15: return asset_num_15;
			}
			return 0;
		}
	}

	// ドロップアイテムマスタ
	public class DropItemMst
	{
		public int drop_rarity;
		public int asset_type;
		public int asset_id;
		public int asset_num;
		public bool active_flg;
	}

	/// <summary>
	/// Inherits the active-period fields and their UTC conversions from ActiveTime, and DramaMst
	/// extends it further.
	/// </summary>
	public class StoryMst : ActiveTime
	{
		public int story_mst_id;
		public string unityasset;
		public int unlock_list_active_flg;
		public int unlock_asset_num;
	}

	public class DramaMst : StoryMst
	{
		public int index;
		public string title; 			// ドラマ名
    	public string thumbnail; 		// ドラマ一覧画像
    	public string flavor_text; 		// 短いテキスト
    	public int clear_reward_mst_id;	// コンプリートボーナスマスタ
	}

	// スキルパラメータマスタ
	public class SkillParamMst
	{
		/// <summary>
		/// Both getters use this as the upper index bound, matching the three type and value pairs;
		/// unlike the length in Terms, it cannot be overridden.
		/// </summary>
		public static readonly int LENGTH = 3;
		/// <summary>効果グループに紐づくスキルid </summary>
		public int terms_mst_id;
		public int type_1;
		public int value_1;
		public int type_2;
		public int value_2;
		public int type_3;
		public int value_3;

		public int getType( int _idx )
		{
			// An out-of-range index only logs, and the switch then falls through to return 0;
			// getValue behaves the same way.
			if( 1 > _idx || SkillParamMst.LENGTH < _idx ){
				UnityEngine.Debug.LogError( "Error:IndexOutOfBounds" );
			}

			switch( _idx ){
			case  1: return type_1;
			case  2: return type_2;
			case  3: return type_3;
			}
			return 0;
		}
		public int getValue( int _idx )
		{
			if( 1 > _idx || SkillParamMst.LENGTH < _idx ){
				UnityEngine.Debug.LogError( "Error:IndexOutOfBounds" );
			}

			switch( _idx ){
			case  1: return value_1;
			case  2: return value_2;
			case  3: return value_3;
			}
			return 0;
		}
	}

	// グループマスタ
	public class GroupMst
	{
		public int group_mst_id;
		public string name;
	}
}
