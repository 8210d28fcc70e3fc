using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ガチャラインナップ一覧.
/// </summary>
public class GachaRateData
{
	public int gachaID;							///< ガチャID.
	public int kind;							///< ガチャ種別
	public int step;							///< ステップアップガチャの場合、情報取得用に送るパラメータ.
	public int stepMax;							///< 天井ガチャの場合、情報取得用に送るパラメータ.
	public List<TabInfoData > tabInfoDataList;	///< ガチャ情報.

	/// <summary>
	/// ガチャ種別取得.
	/// </summary>
	public GachaData.Kind GachaKind {
		get{
			return (GachaData.Kind)this.kind;
		}
	}

	/// <summary>
	/// タブごとのボタン名を取得.
	/// </summary>
	public string GetTabName( TabType _tabType )
	{
		if( tabInfoDataList != null ){
			// Only the first tab of the requested type is used, and an empty string is returned
			// when there is none.
			TabInfoData tabdata = tabInfoDataList.Find( item => item.GetTabType == _tabType );

			if( tabdata != null ){
				return tabdata.tabName;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// タブのタイプ.
	/// </summary>
	public enum TabType {
		Default = 0,
		/// <summary>
		/// One is an alias of Default, so both names compare equal.
		/// </summary>
		One = 0,		///< 一回
		Multi,			///< 複数回
		Special,		///< 特選

		Max,
	}
	/// <summary>
	/// レートタイプ.
	/// </summary>
	public enum RateType {
		None = 0,
		Bonus,					///< ボーナス
		Box,					///< 天井
		Stepup,					///< ステップアップ
		StepupBonus,			///< ステップアップボーナス.
		StepupSelect,			///< ステップアップ選択.
		CastSelect,				///< キャスト選出
		Max,
	}

	/// <summary>
	/// 上下運動.
	/// </summary>
	public enum UpDownType {
		None = 0,
		Up,
		Down,
		Max,
	}

	/// <summary>
	/// レート情報.
	/// </summary>
	public class RateData {
		public CardData.RARITY rarity;		///< リアリティ区分.
		public float rate;					///< レート(%).
		public int upDown;					///< 上下.

		public RateData() {
		}

		/// <summary>
		/// レートが存在するかどうか.
		/// </summary>
		public bool IsRateExist {
			get {
				// Rates below 0.001 would show as "0.000" with F3, so they count as missing.
				return ( rate >= 0.001f ) ? true : false;
			}
		}

		/// <summary>
		/// レート文字列.
		/// </summary>
		public string RateString {
			get {
				return rate.ToString( "F3" );
			}
		}

		/// <summary>
		/// 上下ラベルの種別.
		/// </summary>
		/// <returns>The up down.</returns>
		public UpDownType GetUpDown {
			get {
				return (UpDownType)this.upDown;
			}
		}
	}

	/// <summary>
	/// ラインナップ情報.
	/// </summary>
	public class CardLineupData {
		public int id;		  ///< カードID.
		public int isPickup;			///< ピックアップかどうか
		public int iconType;			///< アイコンのタイプ.
		public int isLevelMax;		///< レベルマックスか
		public string rate;			///< レア確率.
		public string rate2;		///< レア確率.

		public CardLineupData() {
		}

		private enum IconType {
			None	= 0,
			Pickup	= 1,
			Notice	= 2,
			NoticeAndPickup	= 3,
		}

		public bool IsLevelMax {
			get {
				return ( this.isLevelMax == 0 ) == false;
			}
		}
		
		public bool IsPickupCard {
			get {
				// The isPickup flag takes priority; otherwise only icon value 1 counts, and value
				// 3 is reported separately.
				if ( isPickup != 0 ) {
					return true;
				}

				return ( iconType == (int)IconType.Pickup );
			}
		}
		
		public bool IsNoticeLineupCard {
			get {
				return ( iconType == (int)IconType.Notice );
			}
		}
		
		public bool IsNoticeAndPickupCard {
			get {
				return ( iconType == (int)IconType.NoticeAndPickup );
			}
		}
		
		public bool IsNextRateExist {
			// Both null and empty rate2 mean there is no next rate.
			get { return !string.IsNullOrEmpty (this.rate2); }
		}

		/// <summary>
		/// レート文字列.
		/// </summary>
		public string RateString {
			get {
				return rate;
			}
		}

		/// <summary>
		/// レート文字列.
		/// </summary>
		public string Rate2String {
			get {
				return rate2;
			}
		}
 	}

	/// <summary>
	/// すべてのレートデータ.
	/// </summary>
	public class RateDataAll {
		public int rateType;							///< レートタイプ.
		public int drawCounts;						///< ガチャを引く回数
		public List<RateData> rateDataNowList;				///< 通常レート.
		public List<RateData> rateDataBonusList;				///< ボーナスのガチャレート.
		public List<CardLineupData> cardLineupDataList; 	///< カードのラインナップ情報.
		
		public RateDataAll() {
		}
	}

	/// <summary>
	/// タブごとの情報.
	/// </summary>
	public class TabInfoData {
		public int tabType;							///< ガチャのタブ種別.
		public int index;							///< デフォルトで表示するリストのIndex値.
		public int isPickupLineup;					///< ピックアップラインナップかどうか.
		public string tabName;						///< タブごとのガチャの名称
		public List<RateDataAll> rateDataAllList;	///< ラインナップ情報.

		public TabInfoData() {
		}
		public TabType GetTabType {
			get {
				return (TabType)this.tabType;
			}
		}

		/// <summary>
		/// 指定インデックスのレートタイプ取得.
		/// </summary>
		/// <param name="_index">Index.</param>
		public RateType GetRateType( int _index ) {
			// Only the upper bound is checked, so a negative index throws; any index past the end
			// returns None.
			if ( _index < rateDataAllList.Count ) {
				return (RateType)rateDataAllList[ _index ].rateType;
			}
			return RateType.None;
		}

		/// <summary>
		/// ピックアップラインナップかどうか.
		/// </summary>
		/// <returns><c>true</c>, if pickup lineup was ised, <c>false</c> otherwise.</returns>
		public bool IsPickupLineup {
			get {
				return ( this.isPickupLineup == 0 ) == false;
			}
		}
		/// <summary>
		/// ガチャを引く回数.
		/// </summary>
		/// <param name="_index">インデックス値.</param>
		public string GetDrawCountsText( int _index ) {
			// As in GetRateType, only the upper bound is checked, so a negative index throws.
			if ( _index < rateDataAllList.Count ) {
				// For example, a drawCounts of 10 gives "10回".
				return string.Format( "{0}回", rateDataAllList[ _index ].drawCounts );
			}
			return string.Empty;
		}
	}
}
