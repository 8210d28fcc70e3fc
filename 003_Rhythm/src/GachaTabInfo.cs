/*
 * Fills one gacha tab's holdings window (paid and free stones, tickets or gacha points) and shows
 * up to three draw buttons. Each button slot is matched to the entry in GachaData.buttonList whose
 * buttonID equals the slot index plus one. Initialize must run first, because it stores the data
 * and the parent object that ChangeText, ResetItemInfo and the press handlers rely on. Only that
 * first SetItemInfo call sets titles and which label group is enabled; later calls refresh only
 * counts and the background. Gacha button and rate button presses are passed to the stored parent
 * by SendMessage.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// ガチャのタブの情報（レア券有償無償やガチャpt表示ウィンドウ
/// </summary>
public class GachaTabInfo : MonoBehaviour
{
	public enum ButtonKind
	{
		Once = 0,
		Times,
		Special,
		Max
	}

	public UnityEngine.GameObject rootObject;
	public UISprite gachaItemBG;
	public UILabel gachaItemStoneTitle;
	public UILabel gachaItemBuyTitle;
	public UILabel gachaItemFreeTitle;
	public UILabel gachaItemBuyNum;
	public UILabel gachaItemFreeNum;
	public UILabel gachaItemTicketTitle;
	public UILabel gachaItemTicketNum;
	public UILabel gachaItemPointTitle;
	public UILabel gachaItemPointNum;

	public List<UILabel> gachaStoneLabelList = new List<UILabel>();
	public List<UILabel> gachaTicketLabelList = new List<UILabel>();
	public List<UILabel> gachaPointLabelList = new List<UILabel>();

	/// <summary>
	/// Indexed by ButtonKind: slot i serves the buttonList entry whose buttonID is i + 1, and null
	/// slots are skipped in every loop.
	/// </summary>
	public GachaButton[] gachaButtonArray = new GachaButton[(int)ButtonKind.Max];

	
	public GachaData.TabType tabType;

	[SerializeField]
	private float gachaButtonOneFirstPosition = -70.0f;			// ガチャ表示が通常排出だけのときのボタン位置
	[SerializeField]
	private float gachaButtonFriendOneFirstPosition = 85.0f;		// プレミアムの通常排出だけの

	private GameObject parentObject = null;

	private GachaData gachaData = null;

	#region メソッド

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_gachaData">表示したいガチャデータ</param>
	public void Initialize( GachaData _gachaData, GameObject _parent )
	{

		gachaData = _gachaData;
		parentObject = _parent;

		// Passing true here makes this the only place that sets title texts and enables the stone,
		// ticket or point label group.
		SetItemInfo( _gachaData, true );

		GachaButton selectButton = null;
		GachaData.GachaButtonData selectButtonData = null;
		int activeCount = 0;

		for( int i = 0; i < (int)ButtonKind.Max; ++i ) {

			bool show = false;

			GachaButton button = gachaButtonArray[i];
			if( button == null ) {
				continue;
			}

			// Every slot is first shown and reset, then hidden again below unless a matching entry
			// with disp set keeps it visible; a slot with no matching entry ends hidden.
			button.gameObject.SetActive( true );
			button.ResetButtonCustom();

			foreach( GachaData.GachaButtonData buttonData in gachaData.buttonList ) {
				if( i + 1 == buttonData.buttonID ) {

					GachaButton.ButtonType buttonType = gachaData.GetButtonType( buttonData.buttonID );
					button.Initialize( buttonType, buttonData, base.gameObject );

					show = buttonData.disp != 0;

					// selectButtonData is overwritten by each matched entry until a shown button
					// is chosen, so it ends up belonging to the same slot as selectButton.
					// Example: slot 0 has disp 0 and slot 1 is shown, so the data from slot 0 is
					// replaced by the data from slot 1.
					if( selectButton == null ) {
						selectButtonData = buttonData;
					}

					break;
				}
			}

			// For Friend tabs, if there are exactly three entries and the third has disp set, only
			// slot 2 may show. Otherwise slot 2 is forced hidden. Example: with three entries all
			// shown, slots 0 and 1 are hidden.
			if( _gachaData.GachaTabType == GachaData.TabType.Friend ) {

				bool isCheck = false;

				if( _gachaData.buttonList.Count == 3 && _gachaData.buttonList[2].disp != 0 ) {
					isCheck = true;
				}

				// ガチャptの時は、1,2が表示されているときは3番目を表示しない、逆も同じ。
				if( isCheck ) {
					show &= (i == 2);

				} else {
					show &= !(i == 2);
				}

			}

			button.gameObject.SetActive( show );
			if( show ) {
				activeCount++;

				if( selectButton == null ) {
					selectButton = button;
				}
			}

		}


		// 1つしか表示してなくて、複数回ガチャを排出するとき、ボタンの位置をずらす
		if( activeCount == 1 && _gachaData.GachaTabType != GachaData.TabType.Friend && selectButtonData.drawCounts > 1) {
			// Reached only when exactly one button is visible, so selectButton and
			// selectButtonData are both set from that visible slot.
			selectButton.transform.localPosition =
				new Vector3( gachaButtonOneFirstPosition, selectButton.transform.localPosition.y,
				             selectButton.transform.localPosition.z );
		}


	}

	/// <summary>
	/// Refreshes holdings counts and button texts for new data, but leaves titles, button
	/// visibility and positions as Initialize set them.
	/// </summary>
	public void ChangeText( GachaData _gachaData )
	{
		gachaData = _gachaData;

		SetItemInfo( _gachaData );

		for( int i = 0; i < (int)ButtonKind.Max; ++i ) {

			GachaButton button = gachaButtonArray[i];
			if( button == null ) {
				continue;
			}

			foreach( GachaData.GachaButtonData buttonData in gachaData.buttonList ) {
				if( i + 1 == buttonData.buttonID ) {

					button.ChangeText( buttonData );
					break;
				}
			}
		}
	}

	/// <summary>
	/// Reapplies the data last passed to Initialize or ChangeText, and does nothing before either
	/// has run.
	/// </summary>
	public void ResetItemInfo()
	{
		if( gachaData != null ) {
			SetItemInfo( gachaData );
		}
	}

	public void ChangeDisp( bool _active )
	{
		
		if( rootObject != null ) {
			rootObject.SetActive( _active );
		}

		if( _active ) {

		}
	}

	/// <summary>
	/// Sets the sprite name and then resizes the widget to that sprite's native size in its atlas.
	/// </summary>
	private void ChangeSprite( UISprite spr_, string name_ )
	{
		spr_.spriteName = name_;
		
		UISpriteData spr = spr_.GetAtlasSprite();
		spr_.width  = spr.width;
		spr_.height = spr.height;
	}

	/// <summary>
	/// ガチャの持ってる金額とかを表示します
	/// </summary>
	/// <param name="_gachaData">ガチャデータ</param>
	/// <param name="_isFirst">初回かどうか</param>
	private void SetItemInfo( GachaData _gachaData, bool _isFirst = false )
	{
		string bgSprit = string.Empty;

		switch( _gachaData.GachaTabType ) {
		case GachaData.TabType.Default:
		case GachaData.TabType.Selection:

			bgSprit = "gacha_top_base_usejewel";

			if( gachaItemBuyNum != null ) {
				gachaItemBuyNum.text = Singleton<UserStatus>.GetInstance().playerState.jewelBuy.ToString();
			}
			if( gachaItemFreeNum != null ) {
				gachaItemFreeNum.text = Singleton<UserStatus>.GetInstance().playerState.jewelFree.ToString();
			}
			
			break;
		case GachaData.TabType.Ticket:

			bgSprit = "gacha_top_base_useticket";

			// Ticket tabs take the ticket name and count from the first button entry, so
			// buttonList must not be empty here.
			GachaData.GachaButtonData button = _gachaData.buttonList[0];
			string ticketName = string.Empty;
			int ticketNum = button.GetGachaItemCount( ref ticketName );
			if( gachaItemTicketTitle != null ) {
				gachaItemTicketTitle.text = "所持" + ticketName;
			}
			if( gachaItemTicketNum != null ) {
				gachaItemTicketNum.text = ticketNum.ToString();
			}
			
			break;
		case GachaData.TabType.Friend:

			bgSprit = "gacha_top_base_usegachapt";

			if( gachaItemPointNum != null ) {
				gachaItemPointNum.text = Singleton<UserStatus>.GetInstance().playerState.gacha.ToString();
			}
			
			break;
		}

		if( gachaItemBG != null ) {
			gachaItemBG.spriteName = bgSprit;
		}

		// Refresh calls stop here, after only the counts and background have changed.
		if( _isFirst == false ) {
			return;
		}

		bool showStone = false;
		bool showTicket = false;
		bool showPoint = false;

		switch( _gachaData.GachaTabType ) {
		case GachaData.TabType.Default:
		case GachaData.TabType.Selection:

			showStone = true;

			if( gachaItemStoneTitle != null ) {
				gachaItemStoneTitle.text = "所持夢石";
			}
			if( gachaItemBuyTitle != null ) {
				gachaItemBuyTitle.text = "有償";
			}
			if( gachaItemFreeTitle != null ) {
				gachaItemFreeTitle.text = "無償";
			}
			
			break;

		case GachaData.TabType.Ticket:
			
			showTicket = true;
			
			break;

		case GachaData.TabType.Friend:

			showPoint = true;

			if( gachaItemPointTitle != null ) {
				gachaItemPointTitle.text = "所持ガチャpt";
			}
			
			break;
		}



		// Only the label group that matches the tab type is enabled. A tab type not listed in the
		// switch leaves all three groups disabled.
		foreach( UILabel label in gachaStoneLabelList ) {
			label.enabled = showStone;
		}
		foreach( UILabel label in gachaTicketLabelList ) {
			label.enabled = showTicket;
		}
		foreach( UILabel label in gachaPointLabelList ) {
			label.enabled = showPoint;
		}
	}
	
	
	/// <summary>
	/// Adds up num over every owned gacha-ticket item with a matching mstId, so several stacks
	/// combine: stacks of 3 and 2 return 5. The name stays unchanged when no master entry exists.
	/// </summary>
	private int GetGachaTicketCount( int _ticketId, ref string _ticketName )
	{
		int ret = 0;

		List<ItemData> ticketList = Singleton<UserStatus>.GetInstance().GetItemType( ItemData.TYPE.GACHA_TICKET );

		// マスターから名前とってくる
		MasterData.AssetMst asset = Singleton<MasterStatus>.GetInstance().GetAssetMst( _ticketId );
		if( asset != null ) {
			_ticketName = asset.name;
		}


		foreach( ItemData data in ticketList ) {
			if( data.mstId == _ticketId ) {
				ret += data.num;
			}
		}

		return ret;
	}

	/// <summary>
	/// Passes the pressed button's data unchanged to the parent, under OnPressGachaButton; nothing
	/// is sent while no parent has been set.
	/// </summary>
	private void OnPressButton( GachaData.GachaButtonData _buttonData )
	{
		if( parentObject != null ){
			parentObject.SendMessage( "OnPressGachaButton", _buttonData );
		}
	}

	/// <summary>
	/// Sends the data stored by the latest Initialize or ChangeText, which may be null before
	/// either has run.
	/// </summary>
	public void OnPressRateButton()
	{
		if( parentObject != null ) {
			parentObject.SendMessage( "OnPressGachaRateButton", this.gachaData );
		}
	}

	#endregion
}
