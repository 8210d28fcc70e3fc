/*
 * Groups the gacha list by tab type, keeping for each type how many entries it has and which entry
 * is currently shown. It also drives the tab buttons and the tab background. Initialize rebuilds
 * these counters and an index list that maps each entry to its type, its position within that type
 * and its position in the full list. ChangeIndex uses that map to switch one tab's current entry,
 * and ChangeTab highlights the chosen tab. Tab, gacha button and rate presses are relayed to the
 * parent object by SendMessage.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 本家のタブ＞オブジェクトのルート
/// </summary>
public class GachaTabRoot : MonoBehaviour {

	/// <summary>
	/// Tally for one tab type: num counts the entries of that type, and currentData is the entry
	/// the tab shows.
	/// </summary>
	public class GachaTabCount
	{
		public GachaData.TabType type;

		public int num;

		public GachaData currentData = null;

		public GachaTabCount( GachaData.TabType _type )
		{
			type = _type;
			num = 0;

			currentData = null;
		}
	}

	public UISprite tabBg;

	public string[] tabSpriteNameArray = new string[(int)GachaData.TabType.Max];

	// タブ数分配置
	public GachaTabButton[] tabButtonArray = new GachaTabButton[(int)GachaData.TabType.Max];
	
	private GameObject parentObject = null;
	
	private List<GachaData> gachaDataList = null;
	
	// タブ数分用意
	private GachaTabCount[] gachaTabCountArray = null;

	private GachaData.TabType currentTabType = GachaData.TabType.Max;

	/// <summary>
	/// index is the entry's position among entries of the same type; dataIndex is its position in
	/// the full gacha list.
	/// </summary>
	public class GachaTabIndex
	{
		public GachaData.TabType tabType;
		public int index;

		public int dataIndex;
	}

	// タブ切り替えのためとりあえず必要
	private List<GachaTabIndex> gachaTabIndexList = null;

	public UITable tabTable = null;
	private Vector3 tabTabelLocalPosition = Vector3.zero;
		
	#region メソッド
	// Use this for initialization
	public void Initialize( List<GachaData> _gachaDataList, GameObject _parent, GachaData.TabType _tabType, bool _resetTabButton, int _gachaDataIndex = 0 )
	{
		parentObject = _parent;
		gachaDataList = _gachaDataList;

		// カウンタ作成
		gachaTabCountArray = new GachaTabCount[(int)GachaData.TabType.Max];
		for( int i = 0; i < (int)GachaData.TabType.Max; ++i ) {
			gachaTabCountArray[i] = new GachaTabCount( (GachaData.TabType)i );
		}

		// 何番目のタブがどのインデックスのガチャリス地に格納されているのか
		gachaTabIndexList = new List<GachaTabIndex>();

		// Example: types [Default, Ticket, Default] with _tabType Default and _gachaDataIndex 1.
		// The first Default gets index 0 and becomes current because nothing is set yet. The
		// second Default gets index 1, matches the request and replaces it. An entry whose type is
		// not below Max is still added to the list with index 0, but is not counted.
		int kIndex = gachaDataList.Count;
		for( int i = 0; i < kIndex; ++i ) {
			GachaData gachaData = gachaDataList[i];
			GachaData.TabType tabType = gachaData.GachaTabType;

			GachaTabIndex tabIndex = new GachaTabIndex();
			tabIndex.tabType = tabType;
			tabIndex.dataIndex = i;

			if( (int)tabType < (int)GachaData.TabType.Max ) {

				GachaTabCount count = gachaTabCountArray[(int)tabType];

				// タブタイプとガチャリスト内インデックスがおなじだったら入れ替え
				// 同じじゃなかったら常に更新。
				// リストのてっぺんのガチャにすることで、並び順をガチャ表示に設定できるようにした

				if( tabType == _tabType && count.num == _gachaDataIndex ) {
					count.currentData = gachaData;
					
				} else if( count.currentData == null ) {
					count.currentData = gachaData;
				}


				tabIndex.index = count.num; 
				count.num++;

				gachaTabCountArray[(int)tabType] = count;
			}

			gachaTabIndexList.Add( tabIndex );
		}


		// addされるタブ情報が違う場合は、初期化する
		if( _resetTabButton == true ) {

			int activeCount = 0;
			
			// 表示するタブの情報を更新してボタンの見た目変えたり
			for( int i = 0; i < (int)GachaData.TabType.Max; ++i ) {
				
				GachaTabButton button = tabButtonArray[i];
				if( button != null ) {

					// A tab counts as selected only if its type has entries, so asking for an
					// empty type selects no button.
					bool selected = gachaTabCountArray[i].num > 0 && i == (int)_tabType;
					
					button.Initialize( (GachaData.TabType)i, base.gameObject, selected );

					if( gachaTabCountArray[i].num > 0 ) {
						button.gameObject.SetActive( true );
						activeCount++;

					} else {
						button.gameObject.SetActive( false );
					}
				}

			}


			tabTable.Reposition();

			
			// The offset is computed only while the stored position is still zero and is then
			// reused, so repeated Initialize calls do not keep shifting the table. Each of four
			// tabs that is hidden moves the table right by 182: three active tabs give +182.
			if( tabTabelLocalPosition == Vector3.zero ) {
				tabTabelLocalPosition = 
					new Vector3( tabTable.transform.localPosition.x + (4 - activeCount) * 182, tabTable.transform.localPosition.y, tabTable.transform.localPosition.z );
			}

			tabTable.transform.localPosition = tabTabelLocalPosition;
		}


		// ChangeTab returns early when the type is already current, so re-initializing on the same
		// tab does not reapply highlighting or the background.
		ChangeTab( _tabType );
	}

	public void ChangeIndex( GachaData.TabType _tabType, int _gachaDataIndex )
	{
		// Types out of range are ignored. If no entry has the given type and position, the tab's
		// current entry stays unchanged.
		if( (int)_tabType < (int)GachaData.TabType.Max ) {

			// タブタイプを更新
			GachaTabCount tabCount = gachaTabCountArray[(int)_tabType];

			
			foreach( GachaTabIndex tabIndex in gachaTabIndexList ) {
				if( tabIndex.tabType == _tabType && tabIndex.index == _gachaDataIndex ) {
					
					tabCount.currentData = gachaDataList[tabIndex.dataIndex];
					
					break;
				}
			}

			gachaTabCountArray[(int)_tabType] = tabCount;
		}
	}


	/// <summary>
	/// Needs Initialize to have built the counters. Every tabButtonArray element must be non-null
	/// here, and _tabType must be below Max because it indexes the sprite name array. A tab with no
	/// entries is shown as locked.
	/// </summary>
	public void ChangeTab( GachaData.TabType _tabType, bool _force = false )
	{
		if( currentTabType == _tabType && _force == false ) {
			return;
		}

		// ボタン強調表示		
		foreach( GachaTabButton button in tabButtonArray ) {

			bool selected = (button.tabType == _tabType);
			bool locked = (gachaTabCountArray[(int)button.tabType].num == 0);

			button.ChangeButtonSelected( selected, locked, false );
		}

		// 背景画像を変更
		tabBg.spriteName = this.tabSpriteNameArray[(int)_tabType];

		// タブタイプを更新
		currentTabType = _tabType;
	}

	public void ResetItemInfo()
	{

	}

	/// <summary>
	/// Relays to the parent under OnChangeTab; nothing is sent while no parent has been set.
	/// </summary>
	private void OnPressTabButton( GachaData.TabType _tabType )
	{
		if( parentObject != null ) {
			parentObject.SendMessage( "OnChangeTab", _tabType );
		}
	}

	private void OnPressGachaButton( GachaData.GachaButtonData _buttonData )
	{
		if( parentObject != null ) {
			parentObject.SendMessage( "OnPressGachaButton", _buttonData );
		}
	}

	/// <summary>
	/// 本家のレートチェックボタンを押した
	/// </summary>
	private void OnPressGachaRateButton( GachaData _gachaData )
	{
		if( parentObject != null ) {
			parentObject.SendMessage( "OnPressGachaRate", _gachaData );
		}
	}
	
	#endregion
}
