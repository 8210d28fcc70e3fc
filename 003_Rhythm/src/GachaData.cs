/*
 * Holds one gacha's data as sent in its fields, with nested types for buttons, box gachas, tabs
 * and check results, and decides whether a gacha button may be played and what confirmation text
 * to show. Raw int fields become enums through cast properties, and GachaTabType turns the
 * category into a tab. InitParam must run first, since it copies the parent's ID, kind, name and
 * box remainder into every GachaButtonData. CheckGachaExec on a button then checks currency or
 * tickets, play limits and storage space in that order, and writes errors or dialog text into a
 * CheckResultData passed by ref. Player currency, items, storage space and current time come from
 * the UserStatus singleton.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ガチャデータ.
/// </summary>
public class GachaData
{
	public int gachaID;										///< ガチャID
	/// <summary>
	/// Raw category cast to V2Type by GachaV2Type, which GachaTabType then maps to a tab.
	/// </summary>
	public int type_v2;										///< ガチャタイプ
	/// <summary>
	/// Raw kind cast to Kind by GachaKind; InitParam copies that Kind into every button.
	/// </summary>
	public int kind;										///< ガチャ種別
	public string bannerImage;								///< バナー画像URL.
	public string title;									///< タイトル.
	public ulong startTime;								///< 開始時刻
	public ulong endTime;									///< 終了時刻
	public string infoMsg;									///< インフォメッセージ.
	public string info_mt_html;
	public string gachaName;								///< ガチャ名
	public string tabName;									///< タブ名
	public int tab_type;									///< タブタイプ
	public List<GachaButtonData > buttonList;			///< ボタンリスト
	public string description;								///< 説明文
	public int stepType;									///< ステップアップガチャに使用するタイプ
	public List<StepupCardData> stepupCardList;			///< ステップアップガチャに使用
	/// <summary>
	/// Null for gachas without box data; BoxID, IsBoxResetOK and GetRemainText fall back to
	/// defaults when it is null.
	/// </summary>
	public BoxInfoData boxInfoData;							///< 天井ガチャに使用
	public List<BoxLineupData> boxLineupList;				///< 天井ガチャに使用
	public List<CommercialData> commercialList;				///< ステップアップガチャの商材情報
	public string promotionMessage = null;					/// プロモーション活用告知文言

	/// <summary>
	/// Returned by GetJewelName for the free and paid jewel IDs and joined into the dialog text.
	/// </summary>
	private const string jewelName = "夢石";
	private const string jewelTollName = "有償夢石";

	/// <summary>
	/// ガチャタブの項目別名称.
	/// </summary>
	/// <param name="_tabType">Tabのタイプ.</param>
	public static string GetGachaName( TabType _tabType )
	{
		string name_str = string.Empty;

		// UserStatus fills name_str through ref; an empty string is returned whenever that lookup
		// reports false.
		if ( Singleton<UserStatus>.GetInstance().GetGachaTabName( _tabType, ref name_str ) ) {
			return name_str;
		}

		return string.Empty;
	}

	/// <summary>
	/// ガチャタブのタグ物理名取得.
	/// </summary>
	public TabType GachaTabType {
		get {
			// Max is the fallback, so None, Max, Tutorial or any unlisted V2Type gives
			// TabType.Max. The mapping uses cases rather than a cast because TabType.Default is 0
			// while V2Type.Recommended is 1.
			TabType ret = TabType.Max;

			switch( GachaV2Type ){
			case V2Type.Recommended:
				ret = TabType.Default;
				break;

			case V2Type.Selection:
				ret = TabType.Selection;
				break;

			case V2Type.Ticket:
				ret = TabType.Ticket;
				break;

			case V2Type.Friend:
				ret = TabType.Friend;
				break;
			}

			return ret;
		}

	}

	/// <summary>
	/// ガチャカテゴリの取得.
	/// </summary>
	public V2Type GachaV2Type {
		get{
			// The cast has no range check, so any int is returned as a V2Type value.
			return (V2Type)this.type_v2;
		}
	}

	/// <summary>
	/// ガチャ種別取得.
	/// </summary>
	public Kind GachaKind {
		get{
			return (Kind)this.kind;
		}
	}

	/// <summary>
	/// Init.
	/// </summary>
	public void InitParam()
	{
		// A null name becomes empty, so the name copied into the buttons and joined into dialog
		// titles is never null.
		if ( string.IsNullOrEmpty( gachaName ) ) {
			gachaName = string.Empty;
		}

		// Button methods such as CheckGachaLimit and SetDialogText read only the button's own
		// fields, so this copy must happen before they run. Null entries are skipped.
		if ( this.buttonList != null ) {
			foreach ( GachaButtonData item in this.buttonList ) {
				if ( item != null ) {
					item.gachaID = gachaID;
					item.gachaKind = GachaKind;
					item.gachaName = gachaName;

					// For gachas that are not box gachas, or when boxInfoData is null, remainBox
					// stays at its default of 0.
					if ( GachaKind == Kind.Box && boxInfoData != null ) {
						item.remainBox = this.boxInfoData.remainNow;
					}
				}
			}
		}
	}

	/// <summary>
	/// Unix時間をシステム時刻へ.
	/// </summary>
	public static DateTime GetTimeToLong( ulong seconds )
	{
		// Treats the value as seconds after the Unix epoch in UTC; for example, 86400 gives
		// exactly one day after the epoch. A result past DateTime's maximum makes AddSeconds throw
		// ArgumentOutOfRangeException.
		return new System.DateTime( 1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc ).AddSeconds( seconds );
	}

	/// <summary>
	/// ステップアップガチャの取得.
	/// </summary>
	public StepType GachaStepType {
		get {
			return (StepType)this.stepType;
		}
	}

	/// <summary>
	/// 天井ガチャ用のBOX取得.
	/// </summary>
	public int BoxID {
		get {
			int ret = 0;

			if ( boxInfoData != null ) {
				ret = boxInfoData.boxID;
			}

			return ret;
		}
	}

	/// <summary>
	/// リセット可能かどうか.
	/// </summary>
	/// <returns><c>true</c>, if boxt reset was oked, <c>false</c> otherwise.</returns>
	public bool IsBoxResetOK()
	{
		bool bRet = false;

		if ( boxInfoData != null ) {
			// Any nonzero isResetOK counts as resettable; for example, 2 gives true and 0 gives
			// false.
			bRet = ( ( boxInfoData.isResetOK == 0 ) == false );
		}

		return bRet;
	}

	/// <summary>
	/// ステップアップガチャの残り数の文字列作成.
	/// </summary>
	/// <param name="_rarity">Rarity.</param>
	public string GetRemainText( CardData.RARITY _rarity )
	{
		// Stays empty when boxInfoData is null or no entry has the rarity.
		string num = string.Empty;

		if ( boxInfoData != null ) {
			// CHANCE reads the single remainNow counter instead of remainList. For example,
			// remainNow 0 gives "[ff0000]0" and remainNow 5 gives "5" with no prefix tag.
			if ( _rarity == CardData.RARITY.CHANCE ) {
				// チャンス.
				if ( boxInfoData.remainNow == 0 ) {
					num = "[ff0000]" + boxInfoData.remainNow.ToString();
				} else {
					num = boxInfoData.remainNow.ToString();
				}
			} else if ( boxInfoData.remainList != null ) {
				// 指定のレアリティ.
				foreach ( BoxRemainInfo item in boxInfoData.remainList ) {
					// The first entry with the rarity wins. For example, now 3 and max 10 give
					// "[ffffff]3/10", and now 0 gives "[ff0000]0/10".
					if ( item.rarity == _rarity ) {
						if ( item.now > 0 ) {
							num = string.Format( "[ffffff]{0}/{1}", item.now, item.max );
						} else {
							num = string.Format( "[ff0000]{0}/{1}", item.now, item.max );
						}

						return num;
					}
				}
			}
		}

		return num;
	}
	/// <summary>
	/// Gets the remain gauge rate.
	/// </summary>
	/// <returns>The remain gauge rate.</returns>
	/// <param name="_rarity">Rarity.</param>
	public float GetRemainGaugeRate( CardData.RARITY _rarity )
	{
		float ratio = 0.0f;

		// Only entries with a positive max are used, so nothing is divided by zero. For example,
		// now 3 and max 10 give 0.3. The result is 0 when no entry matches.
		if ( boxInfoData.remainList != null ) {
			foreach ( BoxRemainInfo item in boxInfoData.remainList ) {
				if ( item.rarity == _rarity && item.max > 0 ) {
					ratio = (float)item.now / (float)item.max;

					return ratio;
				}
			}
		}

		return ratio;
	}

	/// <summary>
	/// ガチャボタンのアイテムタイプ.
	/// </summary>
	public GachaButton.ButtonType GetButtonType( int _buttonID )
	{
		GachaButton.ButtonType ret = GachaButton.ButtonType.None;

		// Only the Default and Selection tabs look at the button, reading its asset ID as a jewel
		// ID. Ticket and Friend return a fixed type whatever the button ID, and any other tab
		// returns None.
		switch( GachaTabType )
		{
		case TabType.Default:
		case TabType.Selection:
			GachaData.GachaButtonData buttondata = GetButtonData( _buttonID );
			// An unknown button ID, or an asset ID that is neither BUY nor FREE, leaves the result
			// as None.
			if( buttondata != null )
			{
				ItemData.JEWEL_MST jewelMstID = (ItemData.JEWEL_MST)buttondata.AssetMstID;
				switch( jewelMstID )
				{
				case ItemData.JEWEL_MST.BUY:
					ret = GachaButton.ButtonType.TollJewel;
					break;

				case ItemData.JEWEL_MST.FREE:
					ret = GachaButton.ButtonType.Jewel;
					break;

				default:
					break;
				}
			}
			break;

		case TabType.Ticket:
			ret = GachaButton.ButtonType.Ticket;
			break;

		case TabType.Friend:
			ret = GachaButton.ButtonType.Friend;
			break;
		}

		return ret;
	}

	/// <summary>
	/// ボタンデータ検索.
	/// </summary>
	/// <returns>The button data.</returns>
	/// <param name="_buttonID">Button I.</param>
	public GachaButtonData GetButtonData( int _buttonID )
	{
		GachaButtonData button = null;

		// Linear search that returns the first button with the ID, or null when none matches.
		foreach ( GachaButtonData item in buttonList ) {
			if ( item.buttonID == _buttonID ) {
				button = item;
				break;
			}
		}

		return button;
	}




	/// <summary>
	/// 期間文字列の取得.
	/// </summary>
	public string GetTermsText()
	{
		string strRet = string.Empty;

		// The end time is converted to Unix seconds and back through Utility, giving the DateTime
		// that is displayed.
		int unix = Utility.DateTime2UnixTime( GetTimeToLong(endTime) );
		DateTime time = Utility.UnixTime2LocalDateTime( unix );

		// An end time in year 2036 or later gives an empty string, so no period text is shown.
		if( 2036 <= time.Year )
		{
			return String.Empty;
		}

		// DayOfWeek indexes the weekday characters with Sunday as 0, so a Wednesday picks index 3.
		// The year is padded to four digits and the other parts to two.
		strRet = string.Format(
			"{0:0000}/{1:00}/{2:00} ({5}) {3:00}:{4:00} まで",
			time.Year, time.Month, time.Day, time.Hour, time.Minute, "日月火水木金土".Substring( (int)time.DayOfWeek, 1 )
		);
		return strRet;
	}
	/// <summary>
	/// プロモーション活用告知文言
	/// </summary>
	public string GetPromotionText()
	{
		// Null becomes empty; an empty message is returned as it is.
		if (promotionMessage != null) {
			return promotionMessage;
		}
		return String.Empty;
	}

	/// <summary>
	/// チケットガチャ用の情報.
	/// </summary>
	public class TicketInfoData
	{
		/// <summary>
		/// The constructor sets ticketCost to 1, unlike the other numbers, which start at 0;
		/// ticketMessage starts as null rather than empty.
		/// </summary>
		public int ticketId;							///< チケットId
		public int ticketCost;							///< チケットのコスト
		public int ticketNum;							///< 持ってるチケットの枚数
		public string ticketName;						///< チケットの名称
		public string ticketMessage;					///< チケット関連の説明文

		public TicketInfoData() {
			ticketId = 0;
			ticketCost = 1;
			ticketNum = 0;
			ticketName = String.Empty;
			ticketMessage = null;
		}
	}

	/// <summary>
	/// ガチャの実行チェック用.
	/// </summary>
	public class CheckResultData
	{
		/// <summary>
		/// The check methods fill this in order. Each failing check overwrites errType and the
		/// dialog strings, and a fully passing check gets confirmation text instead.
		/// </summary>
		public CONDITIONTYPE conditionType;	///< ガチャ実行条件（通常、セールなど）
		public ERROR_TYPE errType;			///< エラーの種類
		/// チケットIds
		public int ticketId;
		/// 持ってるチケットの枚数
		public int ticketNum;
		/// チケットの名称
		public string ticketName;
		public string dialogTitle;			///< ダイアログのタイトル.
		public string dialogMsg;			///< ダイアログ文字.

		public CheckResultData() {
			conditionType = CONDITIONTYPE.NONE;
			errType = ERROR_TYPE.NONE;
			ticketId = 0;
			ticketNum = 0;
			ticketName = null;
			dialogTitle = null;
			dialogMsg = null;
		}

		/// <summary>
		/// 夢石不足エラーメッセージをセット
		/// </summary>
		/// <param name="isToll">有料夢石判定</param>
		public void SetJewelErrMsg( bool isToll )
		{
			// Changes only the error and dialog fields. Callers pass true when the button's asset
			// ID is the paid jewel ID.
			if( isToll )
			{
				errType = ERROR_TYPE.SHORTAGE_TOLL_JEWEL;
				dialogTitle = "有償夢石不足";
				dialogMsg = "\n有償夢石が不足しているためガチャを引けません。";
			}
			else
			{
				errType = ERROR_TYPE.SHORTAGE_JEWEL;
				dialogTitle = "夢石不足";
				dialogMsg = "\n夢石が不足しているためガチャを引けません。";
			}
		}

		/// <summary>
		/// チケット不足エラーメッセージをセット
		/// </summary>
		public void SetTicketErrMsg()
		{
			errType = ERROR_TYPE.SHORTAGE_TICKET;
			dialogTitle = "チケット不足";
			dialogMsg = "\nチケットが不足しているためガチャを引けません。";
		}
	}

	/// <summary>
	/// ガチャタブ情報.
	/// </summary>
	public class GachaTabInfoData
	{
		public TabType tabType;					///< タブ名.
		/// <summary>
		/// index and gachaID describe the entry of gachaList currently shown for tabType.
		/// </summary>
		public int index;						///< 現在表示中のガチャリストのIndex.
		public int gachaID;						///< 現在表示中のガチャID.
		public List<GachaData> gachaList;		///< 表示対象の一覧.

		/// <summary>
		/// 初期化.
		/// </summary>
		public GachaTabInfoData() {
			tabType = TabType.Max;
			index = 0;
			gachaID = 0;
			gachaList = new List<GachaData>();
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init( TabType _tabType ) {
			tabType = _tabType;
			index = 0;
			gachaID = 0;
			// The existing list is cleared in place rather than replaced, so every holder of this
			// list reference sees it empty.
			gachaList.Clear();
		}
	}

	/// <summary>
	/// ガチャボタンデータ.
	/// </summary>
	public class GachaButtonData
	{
		public int disp;				///< バナー部分を表示する.
		/// <summary>
		/// Matched by GetButtonData. IsFriendFreeGacha treats ID 3 with cost 0 and a GACHA asset
		/// type as the free friend button.
		/// </summary>
		public int buttonID;				///< ボタンID 1 , 10
		/// <summary>
		/// The thousands part gives the item type through ItemType; the whole value is compared
		/// with jewel master IDs and with held items' mstId.
		/// </summary>
		public int assetID;
		public int type;					///< アイテムのタイプ
		public int cost;					///< 価格
		public int costDefault;				///< 価格デフォルト
		public int drawCounts;				///< 1度にガチャを回した数.
		/// <summary>
		/// IsEnableLimitCount accepts -1 or any positive value; 0 and other negatives block play.
		/// </summary>
		public int canPlayCounts;			///< プレイ可能な回数 残りor回数の設定があった場合.
		public ulong endTime;				///< 終了時刻
		public int addItemCounts;			///< 引けるガチャの個数
		public int addItemKinds;			///< ガチャおまけ　アイテムの数
		public string balloonMessage;		///< ガチャボタンの吹き出しメッセージ
		public string warningMessage;		///< ガチャ引く時の注意文言
		/// <summary>
		/// These fields and remainBox are filled from the parent GachaData by InitParam; remainBox
		/// is set only for box gachas.
		/// </summary>
		public int gachaID;
		public Kind gachaKind;
		public int remainBox;				///< 天井ガチャ用の残り数.
		public string gachaName;
		
		public GachaButtonData() {
		}

		public ItemData.TYPE ItemType {
			get {
				// Integer division keeps the thousands part; for example, assetID 2005 gives TYPE
				// value 2 and 999 gives 0.
				return (ItemData.TYPE)(assetID / 1000);
			}
		}

		public AssetData.TYPE AssetType {
			get { return (AssetData.TYPE)type; }
			set { type = (int)value; }
		}

		public int AssetMstID {
			get { return assetID; }
			set { assetID = value; }
		}

		/// <summary>
		/// ガチャボタンに表示するアイテム名を取得.
		/// </summary>
		/// <param name="_itemName">GachaButtonに表示するアイテム名.</param>
		/// <returns></returns>
		public bool GetGachaButtonItemName( ref string _itemName )
		{
			bool res_b = false;

			// The label starts as the default consume text. The method returns false only for a
			// jewel-type asset that is neither the paid nor the free jewel, and then the default
			// label stays.
			_itemName = "消費";

			ItemData.TYPE itemType = ItemType;
			switch( itemType ) {
				case ItemData.TYPE.JEWEL: {
					switch( (ItemData.JEWEL_MST)this.assetID ) {
					case ItemData.JEWEL_MST.BUY:
						res_b = true;
						_itemName = "(有償) 消費";
						break;
					case ItemData.JEWEL_MST.FREE:
						res_b = true;
						break;
					}

					break;
				}
				default: {
					res_b = true;
					break;
				}
			}

			return res_b;
		}

		/// <summary>
		/// ガチャボタンで表示する所持アイテムの取得 
		/// </summary>
		/// <param name="_itemName">取得するゲーム内アイテム名</param>
		/// <returns></returns>
		public int GetGachaItemCount( ref string _itemName )
		{
			int itemCount = 0;
			// Sums num over every held item of this type whose mstId equals assetID, so separate
			// stacks add up; for example, stacks of 2 and 3 give 5.
			List<ItemData> ditc = Singleton<UserStatus>.GetInstance().GetItemType( ItemType );

			switch (ItemType)
			{
				// Only tickets and jewels change _itemName. A ticket keeps the caller's name when
				// the master lookup returns null, and an unknown jewel ID sets it to null.
				case ItemData.TYPE.GACHA_TICKET:
					MasterData.AssetMst mst = Singleton<MasterStatus>.GetInstance().GetAssetMst( assetID );
					if( mst != null )
					{
						_itemName = mst.name;
					}
					break;

				case ItemData.TYPE.JEWEL:
					_itemName = GetJewelName();
					break;
			}

			foreach (ItemData item in ditc)
			{
				if( item.mstId == assetID )
				{
					itemCount = itemCount + item.num;
				}
			}
			return itemCount;
		}
		/// <summary>
		/// 現状の価格とボタンデータの初期値を比較
		/// </summary>
		/// <returns>実行条件</returns>
		public CONDITIONTYPE GetConditionType()
		{
			CONDITIONTYPE ret = CONDITIONTYPE.NONE;
			// For jewels the current cost is compared with costDefault: with costDefault 300, cost
			// 250 gives SALE, 350 gives MARKUP and 300 gives NOMAL. Tickets give TICKET and other
			// item types give NOMAL, so NONE is never returned.
			switch( ItemType )
			{
			case ItemData.TYPE.GACHA_TICKET:
				ret = CONDITIONTYPE.TICKET;
				break;
			case ItemData.TYPE.JEWEL:
				ret = CONDITIONTYPE.NOMAL;
				if( cost < costDefault )
				{
					ret = CONDITIONTYPE.SALE;
				}
				else if( cost > costDefault )
				{
					ret = CONDITIONTYPE.MARKUP;
				}
				break;
			default:
				ret = CONDITIONTYPE.NOMAL;
				break;
			}
			return ret;
		}

		/// <summary>
		/// 回数制限をチェック.
		/// </summary>
		/// <param name="_resultData">CheckResultData.</param>
		public bool CheckGachaLimit( ref CheckResultData _resultData )
		{
			bool is_limit = false;

			// All three checks run, and each failing one overwrites errType. When several fail,
			// the period error wins over the box error, and the box error over the count error.
			// One dialog is written, matching the last type set.
			if( IsEnableLimitCount() == false ){
				_resultData.errType = ERROR_TYPE.LIMIT_NUMBER;
				is_limit = true;
			}

			if ( (gachaKind == Kind.Box) && (IsEnableBoxRemainCount() == false) ) {
				// When no cards remain at all, the message asks for a reset; when some remain but
				// too few, it reports the shortage.
				if ( remainBox == 0 ) {
					_resultData.errType = ERROR_TYPE.LIMIT_REMAIN_RESET_BOX;
				} else {
					_resultData.errType = ERROR_TYPE.LIMIT_REMAIN_BOX;
				}
				is_limit = true;
			}

			if ( IsEnableTime() == false) {
				_resultData.errType = ERROR_TYPE.LIMIT_TIME;
				is_limit = true;
			}

			if( is_limit == true )
			{
				switch( _resultData.errType ){
				case ERROR_TYPE.LIMIT_NUMBER:
					_resultData.dialogTitle = "ガチャ回数上限";
					_resultData.dialogMsg = "\nガチャ回数が上限に達したため\nこれ以上ガチャを引けません。";
					break;
				case ERROR_TYPE.LIMIT_REMAIN_BOX:
					_resultData.dialogTitle = "キャスト不足";
					_resultData.dialogMsg = "\nガチャ内の残りキャスト数が不足しています";
					break;
				case ERROR_TYPE.LIMIT_REMAIN_RESET_BOX:
					_resultData.dialogTitle = "キャスト不足";
					_resultData.dialogMsg = "\nガチャ内にキャストが残っていません\nリセットしてください";
					break;
				case ERROR_TYPE.LIMIT_TIME:
					_resultData.dialogTitle = "期間限定";
					_resultData.dialogMsg = "\nガチャ期間が終了したため\nこれ以上ガチャを引けません。";
					break;
				}
			}
			return is_limit;
		}

		/// <summary>
		/// 天井ガチャの残り数チェック.
		/// </summary>
		/// <returns><c>true</c>, if enable box remain count was ised, <c>false</c> otherwise.</returns>
		private bool IsEnableBoxRemainCount()
		{
			bool bRet = false;

			// For example, 9 remaining cards with a 10-draw button fail, and 10 pass.
			if ( remainBox >= drawCounts ) {
				bRet = true;
			}

			return bRet;
		}

		/// <summary>
		/// 回数制限チェック。
		/// </summary>
		/// <returns></returns>
		private bool IsEnableLimitCount()
		{
			bool bRet = false;

			if( canPlayCounts == -1 || canPlayCounts > 0 ){
				bRet = true;
			}

			return bRet;
		}

		/// <summary>
		/// 期間内かどうかチェック.
		/// </summary>
		/// <returns></returns>
		public bool IsEnableTime()
		{
			bool bRet = false;
			// Compares the player's current time from UserStatus with the end time in Unix
			// seconds. A limit of 0 always passes, and a current time equal to the limit already
			// fails.
			int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
			int limit = Utility.DateTime2UnixTime( GetTimeToLong(endTime) );

			if( limit == 0 || now < limit ) {
				bRet = true;
			}
			return bRet;
		}

		/// <summary>
		/// プレゼントボックスの空きをチェック.
		/// </summary>
		/// <returns></returns>
		public bool CheckPresentBoxLimit( ref CheckResultData _resultData )
		{
			var ret = false;
			
			int vacantStock = Singleton<UserStatus>.GetInstance().GetVacantCardStock();
			int vacantPresent = Singleton<UserStatus>.GetInstance().GetVacantPresentBox();
			
			int itemNumber = 0;
			
			// CARD, GACHA and any unlisted asset type need a free card-stock slot for each draw.
			// Only ITEM also counts its bonus items against the present box.
			switch( AssetType ) {
			case AssetData.TYPE.CARD:
			case AssetData.TYPE.GACHA:
			default:
		        // カードストック空き容量を超えるとリクエストエラー発生
				if(vacantStock < drawCounts) {
					ret = true;
					_resultData.errType = ERROR_TYPE.LIMIT_CARD;
					_resultData.dialogTitle = "注意";
					_resultData.dialogMsg = "\n所持キャストがいっぱいでガチャを\nプレイできません。\nキャストを整理してください";
				}
				break;
			case AssetData.TYPE.ITEM:
				// The bonus count must first fit in the present box alone.
				itemNumber = addItemKinds;

		        // おまけの分が空きがないとためエラーを発生させる
				if(vacantPresent < itemNumber )
				{
					ret = true;
					_resultData.errType = ERROR_TYPE.LIMIT_BOX;
					_resultData.dialogTitle = "注意";
					_resultData.dialogMsg = "\nプレゼントＢＯＸがいっぱいでガチャを\nプレイできません。\nプレゼントＢＯＸを整理してください";
				}
				// カードおまけがついてくるガチャ
				else if (vacantStock + vacantPresent < drawCounts + itemNumber) {
					ret = true;
					_resultData.errType = ERROR_TYPE.LIMIT_BOX;
					_resultData.dialogTitle = "注意";
					_resultData.dialogMsg = "\nプレゼントＢＯＸがいっぱいでガチャを\nプレイできません。\nプレゼントＢＯＸを整理してください";
				}	// if
				break;
			}
			return ret;
		}

		/// <summary>
		/// 所持夢石数。有料夢石を優先して消費します
		/// </summary>
		/// <returns>所持夢石数</returns>
		public int GetJewelNum()
		{
			// Reads paid or free jewels from the player state according to assetID. A non-jewel
			// item type or an unknown jewel ID gives 0, so any positive cost then fails the jewel
			// comparisons in CheckGachaExec.
			int jewel = 0;

			ItemData.TYPE itemType = ItemType;
			switch( itemType ){
			case ItemData.TYPE.JEWEL:
				switch( (ItemData.JEWEL_MST)this.assetID ) {
				case ItemData.JEWEL_MST.BUY:
					jewel = Singleton<UserStatus>.GetInstance().playerState.jewelBuy;
					break;
				case ItemData.JEWEL_MST.FREE:
					jewel = Singleton<UserStatus>.GetInstance().playerState.jewel;
					break;
				}

				break;
			}

			return jewel;
		}

		/// <summary>
		/// 夢石名を返す。
		/// </summary>
		/// <returns>夢石名</returns>
		private string GetJewelName()
		{
			// Null for anything but the two known jewel IDs; callers join the result into text.
			string name = null;

			ItemData.TYPE itemType = ItemType;
			switch( itemType ) {
			case ItemData.TYPE.JEWEL: {
				switch( (ItemData.JEWEL_MST)this.assetID )
				{
				case ItemData.JEWEL_MST.BUY:
					name = jewelTollName;
					break;
				case ItemData.JEWEL_MST.FREE:
					name = jewelName;
					break;
				}
				break;
			}
			}
			return name;
		}
		
		/// <summary>
		/// ガチャ用のチケットの取得
		/// </summary>
		private int GetGachaTicketCount( int _ticketId, ref string _ticketName )
		{
			// Works like GetGachaItemCount but for an explicit ticket ID; the name is overwritten
			// only when the master record exists.
			int itemCount = 0;
			List<ItemData> ditc = Singleton<UserStatus>.GetInstance().GetItemType( ItemData.TYPE.GACHA_TICKET );

			MasterData.AssetMst mst = Singleton<MasterStatus>.GetInstance().GetAssetMst( _ticketId );
			if( mst != null )
			{
				_ticketName = mst.name;
			}

			foreach (ItemData item in ditc)
			{
				if( item.mstId == _ticketId )
				{
					itemCount = itemCount + item.num;
				}
			}
			return itemCount;
		}

		/// <summary>
		/// フレンド紹介の無料ガチャかどうか.
		/// </summary>
		/// <returns>The friend free gacha.</returns>
		public bool IsFriendFreeGacha()
		{
			// コストが0でアセットタイプがガチャなら..
			// 紹介ガチャの無料ボタンのみ..
			if( AssetType == AssetData.TYPE.GACHA && cost == 0 && buttonID == 3 ){
				return true;
			}

			return false;
		}

		/// <summary>
		/// アセットタイプに応じてダイアログの文章をセット
		/// </summary>
		public void SetDialogText( ref CheckResultData _resultData )
		{
			// Relies on conditionType, ticketName and ticketNum already placed in _resultData by
			// CheckGachaExec. The after-value shown is the current amount minus cost; for example,
			// 100 points at cost 30 show 100 → 70. Asset types other than GACHA and ITEM leave the
			// dialog fields as they were.
			switch( AssetType )
			{
			case AssetData.TYPE.GACHA:
				// A zero-cost GACHA button always gets the single free play text, whatever
				// drawCounts is.
				if( cost == 0 )
				{
					_resultData.dialogTitle = "フレンドガチャ 1回";
					_resultData.dialogMsg = Utility.ColorDefaultTextStr + "\n1日1回無料ガチャを\nプレイしますか？";
				}
				else
				{
					int pt = Singleton<UserStatus>.GetInstance().playerState.gacha;
					_resultData.dialogTitle = "フレンドガチャ " + drawCounts + "回";
					_resultData.dialogMsg = Utility.ColorDefaultTextStr + "ガチャptを消費してフレンドガチャを\n" + drawCounts.ToString() + "回プレイしますか？\n\n";
					_resultData.dialogMsg += "ガチャpt : " + pt + " → " + Utility.ColorParameterDownStr + ( pt - cost ).ToString();
				}
				break;
			case AssetData.TYPE.ITEM:
				switch( ItemType )
				{
				case ItemData.TYPE.JEWEL:
					int jewel = GetJewelNum();
					_resultData.dialogTitle = gachaName + " " + drawCounts + "回";
					_resultData.dialogMsg = Utility.ColorDefaultTextStr + GetJewelName() + "を消費して\n" + gachaName + "を\n" + drawCounts.ToString() + "回プレイしますか？\n\n";
					_resultData.dialogMsg += GetJewelName() + " : " + jewel + " → " + Utility.ColorParameterDownStr;
					switch( _resultData.conditionType )
					{
					case GachaData.CONDITIONTYPE.NOMAL:
						_resultData.dialogMsg += ( jewel - cost ).ToString();
						break;
					case GachaData.CONDITIONTYPE.SALE:
					case GachaData.CONDITIONTYPE.MARKUP:
						_resultData.dialogMsg += ( jewel - cost ).ToString();
						break;

					// Under the TICKET condition, the jewel text built above is replaced by ticket
					// text that uses the ticket fields from _resultData.
					case GachaData.CONDITIONTYPE.TICKET:
						_resultData.dialogMsg = Utility.ColorDefaultTextStr + _resultData.ticketName + "を消費して\n" + gachaName + "を\n" + drawCounts.ToString() + "回プレイしますか？\n\n";
						_resultData.dialogMsg += _resultData.ticketName + " : " + _resultData.ticketNum + " → " + Utility.ColorParameterDownStr;
						_resultData.dialogMsg += ( _resultData.ticketNum - cost ).ToString();
						break;
					}
					break;

				case ItemData.TYPE.GACHA_TICKET:
					//チケットガチャのダイアログ情報
					_resultData.dialogTitle = gachaName + " " + drawCounts + "回";
					_resultData.dialogMsg = Utility.ColorDefaultTextStr + _resultData.ticketName + "を消費して\n" + gachaName + "を\n" + drawCounts.ToString() + "回プレイしますか？\n\n";
					_resultData.dialogMsg += _resultData.ticketName + " : " + _resultData.ticketNum + " → " + Utility.ColorParameterDownStr;
					_resultData.dialogMsg += ( _resultData.ticketNum - cost ).ToString();
					break;
				}
				break;
			}
		}

		/// <summary>
		/// ガチャが実行出来るかどうかのチェック
		/// </summary>
		/// <param name="_conditionType">実行条件</param>
		/// <param name="_resultData">チェックにひっかかった場合のエラー情報</param>
		/// <returns>実行可能かどうか</returns>
		public bool CheckGachaExec( CONDITIONTYPE _conditionType, ref CheckResultData _resultData )
		{
			bool is_ok = false;
			// The condition is stored first so that SetDialogText can read it later. Then come the
			// currency or ticket check, the play limits, storage space, and finally the dialog
			// text. Conditions with no case below, such as NONE or TICKET_ONLY, return false
			// without setting an error.
			_resultData.conditionType = _conditionType;

			int jewel = GetJewelNum();
			
			//夢石・チケットが足りないかチェック
			switch( _conditionType )
			{
			case CONDITIONTYPE.NOMAL:
				//ガチャに使用する消費アイテムの存在チェック
				switch( AssetType )
				{
				// Gacha points: a cost of zero always passes; otherwise the player's gacha point
				// total must reach cost.
				case AssetData.TYPE.GACHA:
					//チェック済みであれば引ける
					if( cost == 0 || Singleton<UserStatus>.GetInstance().playerState.gacha >= cost )
					{
						is_ok = true;
					}
					//不足していたらエラー
					else
					{
						_resultData.errType = ERROR_TYPE.SHORTAGE_POINT;
						_resultData.dialogTitle = "ポイント不足";
						_resultData.dialogMsg = "\nガチャptが不足しているためガチャを引けません。";
					}
					break;
				case AssetData.TYPE.ITEM:
					switch( ItemType )
					{
					case ItemData.TYPE.JEWEL:
						if( jewel >= cost )
						{
							is_ok = true;
						}
						//不足していたらエラー
						else
						{
							// true selects the paid-jewel shortage message; any other ID gets the
							// free-jewel message.
							_resultData.SetJewelErrMsg( assetID == (int)ItemData.JEWEL_MST.BUY );
						}
						break;

					case ItemData.TYPE.GACHA_TICKET:
						//ガチャチケットの存在チェック
						_resultData.ticketId = assetID;
						_resultData.ticketNum = GetGachaTicketCount( _resultData.ticketId, ref _resultData.ticketName );

						// Tickets are compared with drawCounts, not cost; for example, 9 tickets
						// for a 10-draw button fail.
						if( _resultData.ticketNum >= drawCounts )
						{
							is_ok = true;
						}
						//不足してたらエラー
						else
						{
							_resultData.SetTicketErrMsg();
						}
						break;
					}
					break;
				}
				break;
			// Sale and markup prices are always checked against jewels from GetJewelNum, whatever
			// the asset type.
			case CONDITIONTYPE.SALE:
			case CONDITIONTYPE.MARKUP:
				//ガチャに使用する消費アイテムの存在チェック
				if( jewel >= cost )
				{
					is_ok = true;
				}
				else
				{
					_resultData.SetJewelErrMsg( assetID == (int)ItemData.JEWEL_MST.BUY );
				}
				break;

			case CONDITIONTYPE.TICKET:
				//チケットガチャで存在チェック
				_resultData.ticketId = assetID;
				_resultData.ticketNum = GetGachaTicketCount( _resultData.ticketId, ref _resultData.ticketName );

				if( _resultData.ticketNum >= drawCounts )
				{
					is_ok = true;
				}
				//不足してたらエラー
				else
				{
					_resultData.SetTicketErrMsg();
				}
				break;
			}
			
			//回数制限、プレゼントボックスの空きチェック
			if( is_ok == true ){
				// || short-circuits, so when a limit fails the storage check is skipped and the
				// limit's error stays in _resultData.
				if( CheckGachaLimit( ref _resultData) == true || CheckPresentBoxLimit( ref _resultData ) == true )
				{
					is_ok = false;
				}
			}

			//ダイアログに表示する文字を作成
			if( is_ok == true ){
				SetDialogText( ref _resultData );
			}

			return is_ok;
		}
	}

	/// <summary>
	/// ステップガチャカード情報.
	/// </summary>
	public class StepupCardData
	{
		public int id;				///< マスターID
		public int selectId;			///< 選出可能なカードのマスターID
		public int isLevelMax;
		
		public StepupCardData() {
		}

		public bool IsLevelMax {
			get {
				// Any nonzero isLevelMax counts as true.
				return ( this.isLevelMax == 0 ) == false;
			}
		}
	}

	/// <summary>
	/// BOXレアティ情報.
	/// </summary>
	public class BoxRemainInfo
	{
		/// <summary>
		/// Matched against the requested rarity by GetRemainText and GetRemainGaugeRate.
		/// </summary>
		public CardData.RARITY rarity;		///< レアリティ.
		public int now;						///< 現在の数
		public int max;						///< 最大の数
		public BoxRemainInfo() {
		}
	}

	/// <summary>
	/// 天井ガチャの情報.
	/// </summary>
	public class BoxInfoData
	{
		public List<BoxRemainInfo> remainList;	///< 残り数.
		/// <summary>
		/// GetRemainText shows it for the CHANCE rarity, and InitParam copies it into each button's
		/// remainBox for box gachas.
		/// </summary>
		public int remainNow;					///< チャンスの所の現在の数
		public int boxID;						///< リセットに使用するBox
		public int isResetOK;					///< リセット可能であるか

		public BoxInfoData() {
		}
	}

	/// <summary>
	/// 天井ガチャラインナップ情報.
	/// </summary>
	public class BoxLineupData
	{
		public int id;				///< カードのマスターID
		public int isGet;			///< 取得済みかどうか.
		public int now;			///< 現在の数
		public int max;			///< 最大の数

		public int isLevelMax;		///< レベルマックスか
		
		public BoxLineupData() {
		}
		
		public bool IsLevelMax {
			get {
				return ( this.isLevelMax == 0 ) == false;
			}
		}
	}

	/// <summary>
	/// レート情報.
	/// </summary>
	public class RateData
	{
		public CardData.RARITY rarity;		///< リアリティ区分.
		public float rate;					///< レート(%).
		
		public RateData() {
		}

		/// <summary>
		/// レート文字列.
		/// </summary>
		public string RateString {
			get {
				// F3 gives three decimals, so 12.5 becomes 12.500, with the decimal separator of
				// the current culture.
				return rate.ToString( "F3" );
			}
		}
	}

	/// <summary>
	/// 商材データ.
	/// </summary>
	public class CommercialData
	{
		public int card_mst_id;
		public string img;
		public int status_type;
		public int is_level_max;

		public CommercialData() {
		}
	}

	public enum CONDITIONTYPE {
		/// <summary>
		/// NONE is 0, the value a new CheckResultData starts with; GetConditionType yields NOMAL,
		/// SALE, MARKUP or TICKET.
		/// </summary>
		NONE = 0,
		NOMAL,				//通常
		SALE,				//セール
		MARKUP,				//値上げ
		TICKET,				//チケットガチャ
		TICKET_ONLY,		//チケットガチャ(チケットのみで引く)
		SP_TICKET_ONLY,		//特別チケットガチャ(チケットのみで引く＆得られるカードはリストの内容から抽選)
		MAX,
	}

	/// <summary>
	/// ガチャ実行エラーの種類
	/// </summary>
	public enum ERROR_TYPE {
		/// <summary>
		/// The CheckResultData default; a failing check replaces it with one of the other values.
		/// </summary>
		NONE = 0,					//エラーなし
		SHORTAGE_JEWEL,				//夢石が不足しています
		SHORTAGE_TOLL_JEWEL,		//有償夢石が不足しています
		SHORTAGE_POINT,				//ガチャポイントが不足しています
		SHORTAGE_TICKET,			//ガチャチケットが不足しています
		LIMIT_NUMBER,				//ガチャプレイ回数が上限に達しています
		LIMIT_TIME,					//ガチャ期間が終了しています
		LIMIT_CARD,					//未所持カード所持数枠数がいっぱいです
		LIMIT_BOX,					//プレゼントボックスがいっぱいです
		LIMIT_REMAIN_BOX,			//天井ガチャ.. 残りカードが無いとガチャ引けない.
		LIMIT_REMAIN_RESET_BOX,		//天井ガチャ.. 残りカードが無いのでリセットしなといけないかも
		UNKNOWN,					//通信エラー
		MAX
	}

	/// <summary>
	/// ガチャタブの種類.
	/// </summary>
	public enum TabType {
		/// <summary>
		/// Default and Recommended share 0, so Selection is 1, Ticket 2, Friend 3 and Max 4. V2Type
		/// instead starts its categories at 1.
		/// </summary>
		Default  = 0,	///< おすすめ ( 初期カテゴリ )
		Recommended = 0,

		Selection,		///< セレクション
		Ticket,			///< チケット
		Friend,

		Max,
	}

	/// <summary>
	/// ガチャカテゴリ.
	/// </summary>
	public enum V2Type {
		/// <summary>
		/// GachaTabType maps Recommended through Friend to tabs; None, Max and Tutorial map to
		/// TabType.Max.
		/// </summary>
		None = 0,			///< なし.

		Recommended,		///< おすすめ ( 初期カテゴリ )
		Selection,			///< セレクション
		Ticket,				///< チケット
		Friend,				///< フレンド

		Max,

		Tutorial = 999999999,			///< チュートリアル用
	}

	/// <summary>
	/// ガチャ種別.
	/// </summary>
	public enum Kind {
		None = 0,
		Normal,			///< 通常ガチャ.
		StepUp,			///< ステップアップガチャ.
		/// <summary>
		/// Box is the only kind that changes the button checks, adding the remaining-card test and
		/// the remainBox copy.
		/// </summary>
		Box,			///< 天井ガチャ.

		/// <summary>
		/// キャスト選出
		/// </summary>
		CastSelect,

		Max,
	}

	/// <summary>
	/// ステップアップガチャタイプ.
	/// </summary>
	public enum StepType {
		/// <summary>
		/// Cast from the raw stepType field by GachaStepType.
		/// </summary>
		None = 0,
		Lopp,			///< ねばったら.
		Endless,		///< つづける.
		Max,
	}

}
