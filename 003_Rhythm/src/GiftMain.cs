/*
 * Drives a gift-selection screen for one character, set by SetChara before Init. Each activation
 * fades the screen in; Init loads the character model, builds the gift list once from the user's
 * gift items (filtered by room type and character group), sorts it and selects a usable top item.
 * Taps reach OnClickID, which opens the unlock dialog for locked items or calls SetSelectedItem to
 * fill the detail pane and possibly play a tap voice. The shared m_isDecide flag blocks input
 * while a fade-out, dialog close or confirm transition runs. Confirming sends the order, updates
 * local item data, fades a full mask in and then switches the controller mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftMain : MenuBase
{
	/// <summary>
	/// Played forward when the screen is shown and backward when it is hidden.
	/// </summary>
	public UITweener[]	ActiveTweeners		= null;
	/// <summary>
	/// Hidden on fade-in; faded in over the screen before the mode change.
	/// </summary>
	public GameObject	FadeMaskFull		= null;
	/// <summary>
	/// Shown with the unlock dialog and hidden again when it closes.
	/// </summary>
	public GameObject	GuardMask			= null;

	public GameObject	SelectedBase		= null;

	public GameObject	UnlockDialog		= null;

	// SINGLEスタイルに必要
	public LAppModelTheatreBase m_LAppModelTheatreBase	= null;
	public GyroBG		m_GyroBG						= null;
	
	// GIFT LIST SINGLE
	public GameObject				m_GiftItemFramePrefab		= null;
	public GameObject				m_GiftItemListBase			= null;
	public UILabel				m_GiftItemSortNameLabel			= null;
	/// <summary>
	/// Values start at 1, so they index icon_chara_name directly and, minus one, the rows of
	/// tap_voice; SUBARU (7) is the boundary that SetSelectedItem uses to split favorite markers
	/// into two groups.
	/// </summary>
	private enum CHARA_ID : int
	{
		KYO =	1,
		IORI,
		SOUSEI,
		HINATA,
		TAKUTO,
		AMANE,
		SUBARU,
		RYOSUKE,
		TAKUMA,
		YUTARO,
		REI,
		GAKU,
		MAX
	}
	
	/// <summary>
	/// Value order matches sort_name; _MAX only marks the wraparound point, and the toggle never
	/// lands on _NO.
	/// </summary>
	public enum SORT : int
	{
		_NO = 0,
		_CHEAP,
		_EXPENSIVE,
		_NUMBER,
		_MAX,
	}

	public GiftMainController	m_Controller		= null;
	private TweenAlpha			m_myAnim			= null;

	/// <summary>
	/// 1-based character ID; it picks the model, the tap voice row, the marker sprite and the
	/// sent-list checks.
	/// </summary>
	private	int		m_CharaID				= 0;
	
	// GIFT LIST SINGLE
	private bool	m_initGiftItemList		= false;
	/// <summary>
	/// Slot 0 is empty so a character ID is the index, e.g. ID 3 gives "sousei" and the sprite
	/// "charaprof_marker_sousei".
	/// </summary>
	private	static string[]		icon_chara_name = new string[]{"", "kyo", "iori", "sousei", "hinata", "takuto", "amane",
		"subaru", "ryosuke", "takuma", "yutaro", "rei", "gaku"};
	/// <summary>
	/// Indexed by position in the user's gift list, not by display order; slots for skipped items
	/// stay null.
	/// </summary>
	private	GameObject[]		m_giftItemListObject	= null;
	/// <summary>
	/// Holds gift list indexes only for items that got a list entry; sorting reorders this list,
	/// not the objects.
	/// </summary>
	private List<int>					m_giftItemSortList		= null;
	private TextureAssetCallBack[]		m_giftItemListTexsCb	= null;
	private UITexture[]					m_giftItemListTexs		= null;
	private UITexture					m_selectedItemTexs		= null;
	private UITexture					m_selectedItemTexTarget	= null;
	private GameObject					m_selectedItemIcon		= null;
	private GameObject					m_selectedItemIconLd	= null;
	/// <summary>
	/// -1 means nothing is selected yet; otherwise the gift list index of the highlighted entry.
	/// </summary>
	private int							m_select_num			= -1;
	
	/// <summary>
	/// Static, so the chosen order is kept by any later instance of this screen.
	/// </summary>
	private	static	SORT		sort_type			= SORT._CHEAP;
	private	static	string[]	sort_name			= new string[]{"なし", "安い順", "高い順", "所持数"};
		
	/// <summary>
	/// One row per character ID minus one; OnClickID picks one of the three columns at random.
	/// </summary>
	private string[,]		tap_voice		= new string[,]
		{
			{"sv_01222", "sv_01223", "sv_01224"},
			{"sv_02222", "sv_02223", "sv_02224"},
			{"sv_03222", "sv_03223", "sv_03224"},
			{"sv_04222", "sv_04223", "sv_04224"},
			{"sv_05222", "sv_05223", "sv_05224"},
			{"sv_06222", "sv_06223", "sv_06224"},
			{"sv_07222", "sv_07223", "sv_07224"},
			{"sv_08222", "sv_08222", "sv_08222"},
			{"sv_09222", "sv_09222", "sv_09222"},
			{"sv_10222", "sv_10222", "sv_10222"},
			{"sv_11222", "sv_11222", "sv_11222"},
            { "sv_12222", "sv_12222", "sv_12222"},
		};
		
		
	//SubModeコール
	public void SetEnd(){
		// Input stays blocked until EventSetActiveFalse clears the flag at the end of the
		// fade-out.
		m_isDecide	= true;
		SetEndAnim();
	}
	
	private	void SetBeginAnim()
	{
		FadeMaskFull.SetActive( false );
		SetTweenAlpha( gameObject, ref m_myAnim, 0.0f, 1.0f, 0.2f, UITweener.Method.EaseIn );
		// Play, reset, then play again restarts each tweener from its start, whatever state it was
		// left in.
		foreach( UITweener ut in ActiveTweeners ){
			ut.Play( true );
			ut.ResetToBeginning();
			ut.Play( true );
		}
	}
	
	private	void SetEndAnim()
	{
		foreach( UITweener ut in ActiveTweeners ){
			ut.Play( false );
			ut.ResetToBeginning();
			ut.Play( false );
		}
		
		SetTweenAlpha( gameObject, ref m_myAnim, 1.0f, 0.0f, 0.2f, UITweener.Method.EaseIn );
		EventDelegate anim_end_event		= new EventDelegate();
		anim_end_event.Set( this, "EventSetActiveFalse" );
		// The last argument makes the callback one-shot, so it fires for this fade-out only and
		// does not stay attached for the next fade-in.
		EventDelegate.Add( m_myAnim.onFinished, anim_end_event, true );
	}
	/// <summary>
	/// Invoked by name when the fade-out ends; deactivating the object means OnEnable runs the
	/// fade-in again next time it is shown.
	/// </summary>
	public void EventSetActiveFalse()
	{
		m_isDecide	= false;
		FadeMaskFull.SetActive(false);
		gameObject.SetActive(false);
	}
	
	public void SetChara( int _id ){
		m_CharaID	= _id;
	}

   /// <summary>
   /// Callback for a list icon load; it expects the texture's parent to hold an ItemIconLd
   /// placeholder and swaps that for the loaded icon.
   /// </summary>
   public void ItemTexLoaded(UITexture _tex)
	{
		_tex.gameObject.SetActive( true );
		_tex.gameObject.transform.parent.FindChild("ItemIconLd").gameObject.SetActive( false );
	}
	
	// GIFT LIST SINGLE
	private void InitGiftItemList()
	{
		// Arrays are sized to the whole gift list so that slot i always matches giftItemList[i].
		int num							= Singleton<UserStatus>.GetInstance().giftItemList.Count;
		m_giftItemListObject		= new GameObject[num];
		m_giftItemSortList			= new List<int>();
		m_giftItemListTexs			= new UITexture[num];
		m_giftItemListTexsCb		= new TextureAssetCallBack[num];
		
		int emotional	= Singleton<UserStatus>.GetInstance().playerState.emotional;
		
		for( int i = 0; i < num; ++i )
		{
			GiftData.GiftItem item	= Singleton<UserStatus>.GetInstance().giftItemList[i];
			// Items with none owned that also are not for sale get no entry at all.
			if( item.num == 0 && item.salable == false ) continue;
			
			// Only items whose room type matches the current room are listed.
			bool bRoomType = (item.roomType == GiftData.GiftItem.ROOM_TYPE.Backstage && GiftMainController.IsBackstage() ) ||
								( item.roomType == GiftData.GiftItem.ROOM_TYPE.GuestRoom && GiftMainController.IsGuestRoom() );
			if( !bRoomType ) continue;
			
			int charaID = GiftMainController.GetGiftCharaID();
			if( CardData.IsDreamCompanyCharacterID(charaID ) && !item.isYumeiro  ) continue;	// ドリカム専用アイテム処理
			if( CardData.IsGenesisCharacterID(charaID) && !item.isGenesis ) continue;			// ジェネ専用アイテム処理

			// Each kept item gets a frame from the prefab under the list base, named with its gift
			// list index.
			GameObject giftItemSelectedInstance	= (GameObject)Object.Instantiate(m_GiftItemFramePrefab);
			giftItemSelectedInstance.transform.parent	= m_GiftItemListBase.transform;
			giftItemSelectedInstance.transform.localScale	= new Vector3(1.0f, 1.0f, 1.0f);
			giftItemSelectedInstance.name = "GiftItem" + i.ToString();
			
			GameObject itemIcon	= giftItemSelectedInstance.transform.FindChild("ItemIcon").gameObject;
			m_giftItemListTexs[i]		= itemIcon.GetSafeComponent<UITexture>();
			// The icon stays hidden behind the loading placeholder until ItemTexLoaded runs.
			itemIcon.SetActive( false );
			giftItemSelectedInstance.transform.FindChild("ItemIconLd").gameObject.SetActive( true );
			m_giftItemListTexsCb[i]		= new TextureAssetCallBack( ref m_giftItemListTexs[i], item.fileIconS, ItemTexLoaded );
			
	        
			// Three label layouts: for sale and unlocked (price, or the free label when price is 0
			// or less), for sale but locked (unlock-condition text), and not for sale (a red dash
			// price). Owned counts of zero show in red, e.g. "x[ff0000]0".
			if( item.salable )
			{
            	if( item.isopen ){
					if( item.price > 0 ){
						giftItemSelectedInstance.transform.FindChild("FreeLabel").gameObject.SetActive( false );
						giftItemSelectedInstance.transform.FindChild("EpIcon").gameObject.SetActive( true );
		            	GameObject price		= giftItemSelectedInstance.transform.FindChild("PriceLabel").gameObject;
						price.SetActive( true );
		            	string priceStr;
						// A price above the player's emotional value shows in red, e.g. emotional
						// 80 and price 100 give "[ff0000]100".
						if( emotional < item.price )	priceStr	= "[ff0000]" + item.price.ToString();
						else							priceStr	= item.price.ToString();
		            
		            	price.GetSafeComponent<UILabel>().text		= priceStr;
	
			            string numStr;
			            if( item.num > 0 )	numStr	= "x" + item.num.ToString();
			            else				numStr	= "x[ff0000]" + item.num.ToString();
		            
	        			giftItemSelectedInstance.transform.FindChild("NumLabel").GetComponent<UILabel>().text 	= numStr;
	   				}else{
						giftItemSelectedInstance.transform.FindChild("FreeLabel").gameObject.SetActive( true );
						giftItemSelectedInstance.transform.FindChild("PriceLabel").gameObject.SetActive( false );
						giftItemSelectedInstance.transform.FindChild("EpIcon").gameObject.SetActive( false );
						
						giftItemSelectedInstance.transform.FindChild("NumLabel").gameObject.SetActive( false );
						giftItemSelectedInstance.transform.FindChild("NumBase").gameObject.SetActive( false );
					}
				}else{
					giftItemSelectedInstance.transform.FindChild("FreeLabel").gameObject.SetActive( false );
					giftItemSelectedInstance.transform.FindChild("EpIcon").gameObject.SetActive( true );
		            	GameObject price		= giftItemSelectedInstance.transform.FindChild("PriceLabel").gameObject;
		            	price.SetActive( true );
		            	price.GetSafeComponent<UILabel>().text		= "[ffeb04]"+"開放条件";
						giftItemSelectedInstance.transform.FindChild("NumLabel").gameObject.SetActive( false );
						giftItemSelectedInstance.transform.FindChild("NumBase").gameObject.SetActive( false );
				}
			}else{
				giftItemSelectedInstance.transform.FindChild("FreeLabel").gameObject.SetActive( false );
				giftItemSelectedInstance.transform.FindChild("EpIcon").gameObject.SetActive( true );
				GameObject price		= giftItemSelectedInstance.transform.FindChild("PriceLabel").gameObject;
            	price.SetActive( true );
				price.GetSafeComponent<UILabel>().text		= "[ff0000]－";
				string numStr;
				if( item.num > 0 ) numStr	= "x" + item.num.ToString();
				else numStr	= "x[ff0000]" + item.num.ToString();
            
				giftItemSelectedInstance.transform.FindChild("NumLabel").GetComponent<UILabel>().text = numStr;
			}
			
			BtnMessageOnClickID msgOnClick = giftItemSelectedInstance.GetComponent<BtnMessageOnClickID>();
			msgOnClick.OnClickNotify	= gameObject;

			// The entry is clickable when owned, locked (so a tap opens the unlock dialog), or for
			// sale and free or affordable; otherwise its ID is -1, which OnClickID ignores, and it
			// is grayed out.
			if( item.num > 0 || item.isopen == false || (item.salable && (item.price <= 0 || emotional >= item.price)) ){
				msgOnClick.ID				= i;
			}else{
				msgOnClick.ID				= -1;
				giftItemSelectedInstance.GetSafeComponent<UIWidget>().color = Color.gray;
				itemIcon.GetSafeComponent<UIWidget>().color = Color.gray;
			}
			
			bool isItemNewbie	= false;
			if( item.isopen )
			{
				// One key per item standard ID: the first time an unlocked item is listed it shows
				// NEW and the key is stored, so later builds skip the NEW mark.
				string key	= "GiftItem" + item.stdId.ToString() + "Newbie";
				if( !PlayerPrefs.HasKey( key ) )
				{
					isItemNewbie	= true;
					PlayerPrefs.SetInt( key, 0 );
				}
			}
			
			
			giftItemSelectedInstance.transform.FindChild("NewIcon").gameObject.SetActive( isItemNewbie );
			
			// 参照不可能
			giftItemSelectedInstance.transform.FindChild("LockFrame").gameObject.SetActive( item.isopen == false );
			
			
			
			// Set to m_CharaID only when the current character rates the item GOOD or better and
			// has already been sent it; otherwise 0 and the marker is hidden.
			int mostFondly	= 0;
			if( item.favList != null && item.sendCharaIDs != null && item.sendCharaIDs.Count > 0 ){
				foreach( GiftData.GiftItem.favData fave in item.favList ){
					if( fave.type >= GiftData.GiftItem.FAVTYPE._GOOD ){
						if( fave.charaID == m_CharaID && item.sendCharaIDs.Contains(fave.charaID) ){
							mostFondly	= fave.charaID;
							break;
						}
					}
				}
			}
			
			Transform charaIcon	= giftItemSelectedInstance.transform.FindChild("CharaIcon1");
			if( mostFondly == 0 )
			{
				charaIcon.gameObject.SetActive( false );
			}else{
				charaIcon.gameObject.SetActive( true );
				// Every loaded atlas is scanned, and the last one that holds the sprite is the one
				// kept.
				UIAtlas[] allAtlas			= Resources.FindObjectsOfTypeAll<UIAtlas>();
				foreach( UIAtlas atlas in allAtlas ){
					if( atlas.GetSprite( "charaprof_marker_" + icon_chara_name[mostFondly] ) != null )
					{
						charaIcon.GetSafeComponent<UISprite>().atlas	= atlas;
					}
				}
				charaIcon.GetSafeComponent<UISprite>().spriteName	= "charaprof_marker_" + icon_chara_name[mostFondly];
			}
			
			m_giftItemListObject[i]		= giftItemSelectedInstance;
			// Only indexes added here take part in sorting and in choosing the top item.
			m_giftItemSortList.Add(i);
		}
		
		// Saved once after the loop so that every NEW key stored above persists.
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Comparison over gift list indexes for List.Sort; it reads the static sort_type, and ties
	/// fall back to higher priority first. With _CHEAP, prices 30 and 50 give -20, so a comes
	/// first; equal prices with priorities 2 and 5 give 3, so b comes first.
	/// </summary>
	private static int CompareGiftItem(int a, int b){
		GiftData.GiftItem item_a	= Singleton<UserStatus>.GetInstance().giftItemList[a];
		GiftData.GiftItem item_b	= Singleton<UserStatus>.GetInstance().giftItemList[b];
		
		int ret;
		switch( sort_type ){
		case SORT._NO:
			ret	= 0;
			break;
		case SORT._CHEAP:
			ret	= item_a.price - item_b.price;
			break;
		case SORT._EXPENSIVE:
			ret	= item_b.price - item_a.price;
			break;
		case SORT._NUMBER:
			// Larger owned counts come first.
			ret	= item_b.num - item_a.num;
			break;
		default:
			ret	= 0;
			break;
		}
		if( ret == 0 ){
			ret	= item_b.priority - item_a.priority;
		}
		
		return ret;
	}
	
	public void SortGiftItemList()
	{
		// List.Sort is not stable, so items equal in both key and priority may swap between sorts.
		m_giftItemSortList.Sort(CompareGiftItem);
		
		int pos	=0;
		foreach( int ite_num in m_giftItemSortList ){
			GameObject item	= m_giftItemListObject[ite_num];
			// Entries are laid out in a row 150 units apart in sorted order, e.g. the third item
			// sits at x = 300.
			item.transform.localPosition	= new Vector3(150.0f*pos, 6.96f, 0.0f);
			pos++;
		}
	}
	
	private void SetSortName(){
		m_GiftItemSortNameLabel.text	= sort_name[(int)sort_type];
	}
	
	public void PressSortGiftItemToggle(){
		if( m_isDecide ) return;

		// Cycles _CHEAP, _EXPENSIVE, _NUMBER, then back to _CHEAP.
		sort_type	= (SORT)((int)sort_type+1);
		if( (int)sort_type >= (int)SORT._MAX ){
			sort_type	= SORT._CHEAP;
		}
		
		SetSortName();
		
		SortGiftItemList();
		
		UIScrollView listScrollView		= m_GiftItemListBase.GetSafeComponent<UIScrollView>();
		// The scroll view is reset before the selection moves to the first usable item of the new
		// order.
		listScrollView.ResetPosition();
		
		SetSelectedItem( GetActiveTopItemNum() );
	}
	
	/// <summary>
	/// This returns the first unlocked item in sorted order that is owned or is free or affordable.
	/// When there is none it returns the first listed item, or 0 when the list is empty.
	/// </summary>
	private int GetActiveTopItemNum(){
		int emotional	= Singleton<UserStatus>.GetInstance().playerState.emotional;
		foreach( int ite_num in m_giftItemSortList ){
			GiftData.GiftItem itemData	= Singleton<UserStatus>.GetInstance().giftItemList[ite_num];
			if( itemData.isopen == false )	continue;
			if( (itemData.num > 0) ||
				(itemData.salable && (itemData.price <= 0 || emotional >= itemData.price ) ) 
			){
				return ite_num;
			}
		}
		
		if( m_giftItemSortList.Count > 0 ) return m_giftItemSortList[0];
		return 0;	// 一つもないのは想定外
	}

	/// <summary>
	/// Polls once per frame until the list entry's icon has a texture, then copies it to the detail
	/// pane and hides the placeholder.
	/// </summary>
	public	System.Collections.IEnumerator	ItemSelectedTexLoadWait(){
		while( m_selectedItemTexTarget.mainTexture == null ) yield return null;
		
		m_selectedItemTexs.mainTexture	= m_selectedItemTexTarget.mainTexture;
		
		SelectedBase.transform.FindChild("ItemIcon").gameObject.SetActive( true );
		SelectedBase.transform.FindChild("ItemIconLd").gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Returns true only when the selection changes; reselecting the same item just shows the pane
	/// and returns false, which stops OnClickID from replaying the voice.
	/// </summary>
	private	bool		SetSelectedItem(int _list_num)
	{
		bool ret = false;
		if( m_select_num != _list_num )
		{
			ret	= true;
			// フレームOFF
			if ( m_select_num >= 0 )
			{
				// The sound plays only when moving away from an earlier selection, not on the
				// first one.
				m_giftItemListObject[m_select_num].transform.FindChild("SelectFrame").gameObject.SetActive(false);
				SelectedBase.GetSafeComponent<AdxSoundPlay>().Play();
			}
			
			// フレームON
			m_select_num	= _list_num;
			Transform itemPanel		= m_giftItemListObject[m_select_num].transform;
			GameObject selectFrame	= itemPanel.FindChild("SelectFrame").gameObject;
			selectFrame.SetActive(true);
			// フレームアニメ
			UITweener selectFrame_anim	= selectFrame.GetSafeComponent<UITweener>();
			selectFrame_anim.ResetToBeginning();
			selectFrame_anim.PlayForward();
			
			GiftData.GiftItem itemData		= Singleton<UserStatus>.GetInstance().giftItemList[_list_num];
			Transform base_panel			= SelectedBase.transform;
			base_panel.FindChild("ItemName").GetComponent<UILabel>().text	= itemData.name;
			
			//Icon
			m_selectedItemTexTarget	= itemPanel.FindChild("ItemIcon").GetComponent<UITexture>();
			if( m_selectedItemIcon == null ) m_selectedItemIcon = base_panel.FindChild("ItemIcon").gameObject;
			if( m_selectedItemTexTarget.mainTexture != null ){
				m_selectedItemIcon.SetActive( true );
				m_selectedItemIcon.GetComponent<UITexture>().mainTexture		= m_selectedItemTexTarget.mainTexture;
			}else{
				StopCoroutine( ItemSelectedTexLoadWait() );
				m_selectedItemIcon.SetActive( true );
				m_selectedItemTexs	= m_selectedItemIcon.GetSafeComponent<UITexture>();
				m_selectedItemTexs.mainTexture		= null;
				m_selectedItemIcon.SetActive( false );
				if( m_selectedItemIconLd == null ) m_selectedItemIconLd = base_panel.FindChild("ItemIconLd").gameObject;
				m_selectedItemIconLd.SetActive( true );
				StartCoroutine( ItemSelectedTexLoadWait() );
			}
			// True only once this item has been sent to the current character; until then the
			// gauge effect is shown as hidden text.
			bool mustUp	= itemData.sendCharaIDs		!= null ? itemData.sendCharaIDs.Contains( m_CharaID ) : false;
			
			// favSum counts all GOOD-or-better ratings, while mostLikedChara keeps only characters
			// already sent the item; if some like it but none were sent, the label shows instead
			// of icons.
			List<int>	mostLikedChara	= new List<int>();
			int favSum						= 0;
			if( itemData.favList != null && itemData.sendCharaIDs != null ){
				foreach( GiftData.GiftItem.favData fave in itemData.favList ){
					if( fave.type >= GiftData.GiftItem.FAVTYPE._GOOD ){
						favSum++;
						if( itemData.sendCharaIDs.Count > 0 && itemData.sendCharaIDs.Contains(fave.charaID) ){
							mostLikedChara.Add( fave.charaID );
						}
					}
				}
			}
			if( favSum > 0 )
			{
				if( mostLikedChara.Count > 0 )
				{
					Transform	favIconBase	= base_panel.FindChild("FavIconBase");
					favIconBase.gameObject.SetActive( true );
					
					int favShowCount	= 0;
					// Characters with IDs up to SUBARU show markers only for liked IDs in that
					// range, others only for IDs 8 and up; the seven FavIcon slots are all hidden
					// first, then filled in order.
					if( m_CharaID <= (int)CHARA_ID.SUBARU ){
						for( int i = 0 ; i < 7 ; i++ ){
							GameObject obj = favIconBase.FindChild("FavIcon"+(i+1).ToString()).gameObject;
							obj.SetActive( false );
						}
						
						for( int i = 0 ; i < mostLikedChara.Count ; i++ ){
							if( mostLikedChara[i] <= (int)CHARA_ID.SUBARU && favShowCount < 7 )
							{
								GameObject obj = favIconBase.FindChild("FavIcon"+(favShowCount+1).ToString()).gameObject;
								obj.SetActive( true );
								
								UIAtlas[] allAtlas			= Resources.FindObjectsOfTypeAll<UIAtlas>();
								foreach( UIAtlas atlas in allAtlas ){
									if( atlas.GetSprite( "charaprof_marker_" + icon_chara_name[mostLikedChara[i]] ) != null )
									{
										obj.GetSafeComponent<UISprite>().atlas	= atlas;
									}
								}
							
								obj.GetSafeComponent<UISprite>().spriteName	= "charaprof_marker_" + icon_chara_name[mostLikedChara[i]];
								favShowCount++;
							}
						}
					}else{
						for( int i = 0 ; i < 7 ; i++ ){
							GameObject obj = favIconBase.FindChild("FavIcon"+(i+1).ToString()).gameObject;
							obj.SetActive( false );
						}
						
						for( int i = 0 ; i < mostLikedChara.Count ; i++ ){
							if( mostLikedChara[i] >= 8 && favShowCount < 7 )
							{
								GameObject obj = favIconBase.FindChild("FavIcon"+(favShowCount+1).ToString()).gameObject;
								obj.SetActive( true );
								
								UIAtlas[] allAtlas			= Resources.FindObjectsOfTypeAll<UIAtlas>();
								foreach( UIAtlas atlas in allAtlas ){
									if( atlas.GetSprite( "charaprof_marker_" + icon_chara_name[mostLikedChara[i]] ) != null )
									{
										obj.GetSafeComponent<UISprite>().atlas	= atlas;
									}
								}
							
								obj.GetSafeComponent<UISprite>().spriteName	= "charaprof_marker_" + icon_chara_name[mostLikedChara[i]];
								favShowCount++;
							}
						}
					
					}
					
					base_panel.FindChild("FavIconLabel").gameObject.SetActive(false);
				}else
				{
					base_panel.FindChild("FavIconBase").gameObject.SetActive(false);
					base_panel.FindChild("FavIconLabel").gameObject.SetActive(true);
				}
			}else
			{
				base_panel.FindChild("FavIconBase").gameObject.SetActive(false);
				base_panel.FindChild("FavIconLabel").gameObject.SetActive(false);
			}
			
			// Tension bands: 0 is none, below 50 small, below 100 medium, below 200 large,
			// otherwise the top band; e.g. tension 120 gives large.
			string detailText	= "[000000]ゲージ：";
			if( !mustUp )
			{
				detailText	+= "[ff0000]？？？[-]アップ";
			}else{
				if( itemData.tension == 0 )			detailText	+= "アップしない";
				else if( itemData.tension < 50 )	detailText	+= "小アップ";
				else if( itemData.tension < 100 )	detailText	+= "中アップ";
				else if( itemData.tension < 200 )	detailText	+= "大アップ";
				else								detailText	+= "超アップ";
			}
			
			base_panel.FindChild("ItemDetail1").GetComponent<UILabel>().text	= detailText;
			
			// For a priced item, an owned one previews the count dropping by one, e.g. "3 → 2"; an
			// unowned one previews the emotional balance, e.g. 300 with price 120 gives "300 →
			// 180". Free items show the free label.
			if( itemData.price > 0 ){
				if( itemData.num > 0 ){
					selectFrame	= base_panel.FindChild("ItemDetail3").gameObject;
					selectFrame.SetActive( true );
					selectFrame.GetComponent<UILabel>().text	= "[000000]所持：" + itemData.num.ToString() + " → " + 
						Utility.ColorParameterDownStr + (itemData.num-1).ToString();
					base_panel.FindChild("EpIcon").gameObject.SetActive( false );
						
					base_panel.FindChild("ItemDetail2").gameObject.SetActive(false);
				}else{
					int myEmotion	= Singleton<UserStatus>.GetInstance().playerState.emotional;
					selectFrame	= base_panel.FindChild("ItemDetail2").gameObject;
					selectFrame.SetActive( true );
					selectFrame.GetComponent<UILabel>().text	= "[000000]" + myEmotion.ToString() + " → " + 
						Utility.ColorParameterDownStr + (myEmotion-itemData.price).ToString();
					base_panel.FindChild("EpIcon").gameObject.SetActive( true );
					
					base_panel.FindChild("ItemDetail3").gameObject.SetActive(false);
				}
			}else{
				base_panel.FindChild("ItemDetail2").gameObject.SetActive( true );
				base_panel.FindChild("ItemDetail2").GetComponent<UILabel>().text	= "[ff8000]無料";
				base_panel.FindChild("EpIcon").gameObject.SetActive( false );
					
				base_panel.FindChild("ItemDetail3").gameObject.SetActive(false);
			}
			
			// 詳細ペイン
			selectFrame_anim	= SelectedBase.GetSafeComponent<UITweener>();
			if( selectFrame_anim != null )
			{
				selectFrame_anim.ResetToBeginning();
				selectFrame_anim.PlayForward();
			}
		}
		
		SelectedBase.SetActive( true );
		
		return ret;
	}
	/// <summary>
	/// After sending the request, the local state is updated to match: the owned count drops by
	/// one, but never below zero, and, when the item has a sent list, the character is recorded
	/// as sent so that later previews reveal the gauge.
	/// </summary>
	private	void	GiftItemRequest()
	{
		// With no selection nothing is sent and no local data changes.
		if( m_select_num >= 0 )
		{
			GiftData.GiftItem item	= Singleton<UserStatus>.GetInstance().giftItemList[m_select_num];
			
			// Tutorial mode sends a separate request type.
			if( !m_Controller.IsTutorial() ) MonoSingleton<RequestManager>.GetInstance().RequestOrderGiftItem( m_CharaID, item.stdId, 0 );
			else MonoSingleton<RequestManager>.GetInstance().RequestOrderGiftItemTutorial( m_CharaID, item.stdId, 0 );

			Singleton<UserStatus>.GetInstance().giftItemList[m_select_num].newbie	= false;
			if( Singleton<UserStatus>.GetInstance().giftItemList[m_select_num].num > 0 ){
				Singleton<UserStatus>.GetInstance().giftItemList[m_select_num].num--;
			}
			if( Singleton<UserStatus>.GetInstance().giftItemList[m_select_num].sendCharaIDs != null &&
				!Singleton<UserStatus>.GetInstance().giftItemList[m_select_num].sendCharaIDs.Contains(m_CharaID) ){
				Singleton<UserStatus>.GetInstance().giftItemList[m_select_num].sendCharaIDs.Add(m_CharaID);
			}
		}
	}
	
	private void Awake () {
		// Input starts unblocked.
		m_isDecide	= false;
	}
	
	void OnEnable( ){
		// Runs on every activation, so each show fades in again.
		SetBeginAnim();
	}
	
	// GIFT LIST SINGLE
	public	void Init()
	{
		// The model is set on every call, but the list is built only once, so later calls reuse
		// the entries and labels from the first build.
		string charaNameId	= StorySceneView.GetCharaNameID( m_CharaID );
		m_LAppModelTheatreBase.SetModel( charaNameId );
		
		if( !m_initGiftItemList )
		{
			InitGiftItemList();
			
			SetSortName();
			
			SortGiftItemList();
			
			m_initGiftItemList	= true;
		}
		
		UIScrollView listScrollView		= m_GiftItemListBase.GetSafeComponent<UIScrollView>();
		listScrollView.ResetPosition();
		
		SetSelectedItem( GetActiveTopItemNum() );
	}
	
	private void Start () {
	}
	
	/// <summary>
	/// Seconds the model keeps looking at the last touch after release.
	/// </summary>
	private	float		lookat_timer			= 0.0f;

	/// <summary>
	/// While pressed, the model looks at the pointer and the timer resets to 3 seconds; once it
	/// runs out, SetLookAtScreen() with no arguments is called every frame. The gyro angle is
	/// divided by 5 and clamped, e.g. -2.5 gives 0.5, and beyond ±5 it saturates.
	/// </summary>
	void Update () {
		if( m_LAppModelTheatreBase.GetModel() != null )
		{
			if ( Input.GetMouseButton(0) )
			{
				m_LAppModelTheatreBase.GetModel().SetLookAtScreen( Input.mousePosition.x, Input.mousePosition.y );
				lookat_timer		= 3.0f;
			}else{
				lookat_timer		-= Time.deltaTime;
				if( lookat_timer <= 0 )
				{
					m_LAppModelTheatreBase.GetModel().SetLookAtScreen();
				}
			}
			
			
			float ratio	= Mathf.Clamp( (-m_GyroBG.GetAngleY/5.0f), -1.0f, 1.0f );
			m_LAppModelTheatreBase.GetModel().setAccel( ratio, 0.0f, 0.0f );
		}
	}
	
	// アイテム一覧タップ
	public	void OnClickID(int _id)
	{
		if( m_isDecide	)	return;
		if( _id >= 0 )
		{
			GiftData.GiftItem call_item = Singleton<UserStatus>.GetInstance().giftItemList[_id];
			// A locked item opens the dialog with its unlock text instead of being selected.
			if( !call_item.isopen ){ OpenUnlockDialog( call_item.unlockText );	return; }

			// The voice plays only when the selection changed, a model exists and it is not
			// already speaking.
			if( SetSelectedItem( _id ) && 
				(m_LAppModelTheatreBase.GetModel() != null) &&
				(m_LAppModelTheatreBase.GetModel().isVoicePlaying() == false) )
			{
				string cueSheet	= AdxSoundManager.CueSheetName[(int)ADX_SOUND.VOICE];
				string cueName		= tap_voice[(m_CharaID-1), Random.Range(0,3)];
				m_LAppModelTheatreBase.SetVoice( cueSheet, cueName, 0.5f );
			}
		}
	}
	
	// 詳細画面
	public	void OpenUnlockDialog( string _msg )
	{

		UnlockDialog.SetActive( true );
		
		Transform child = UnlockDialog.transform.FindChild("LabelMsg");
		child.GetSafeComponent<UILabel>().text	= _msg;
		GuardMask.SetActive( true );

		UITweener unlock_anim	= UnlockDialog.GetSafeComponent<UITweener>();
		// Clearing the finish callbacks keeps a close callback added by PressCloseUnlockDialog
		// from firing when the dialog opens.
		unlock_anim.onFinished.Clear();
		unlock_anim.PlayForward();
		unlock_anim.ResetToBeginning();
		unlock_anim.PlayForward();
	}

	public	void PressCloseUnlockDialog()
	{
		// Input stays blocked until the reverse tween ends and CloseUnlockDialog clears the flag.
		m_isDecide	= true;
		UITweener unlock_anim	= UnlockDialog.GetSafeComponent<UITweener>();
		EventDelegate event_rev	= new EventDelegate();
		event_rev.Set( this, "CloseUnlockDialog" );
		EventDelegate.Add( unlock_anim.onFinished, event_rev, true );
		unlock_anim.PlayReverse();
		unlock_anim.ResetToBeginning();
		unlock_anim.PlayReverse();
	}
	
	public	void CloseUnlockDialog()
	{
		UnlockDialog.SetActive( false );
		GuardMask.SetActive( false );
		m_isDecide	= false;
	}
	
	
	// モードチェンジ
	public	void	PressChangeSubMode()
	{
		if( m_isDecide ) return;
		
		// The request goes out and local data is updated before the fade starts; the flag set
		// below blocks a second confirm.
		GiftItemRequest();
		
		FadeMaskFull.SetActive(true);
		TweenAlpha tA = null;
		SetTweenAlpha( FadeMaskFull, ref tA, 0.0f, 1.0f, 0.5f, UITweener.Method.EaseIn );

		EventDelegate anim_end_event		= new EventDelegate();
		anim_end_event.Set( this, "EventPressChangeSubMode" );
		EventDelegate.Add( tA.onFinished, anim_end_event, true );
		
		m_isDecide	= true;
	}
	
	/// <summary>
	/// Invoked by name when the full-mask fade ends; it releases input and switches the
	/// controller's mode.
	/// </summary>
	public	void	EventPressChangeSubMode()
	{
		m_isDecide	= false;
		m_Controller.Mode	= GiftMainController.MODE.gift_SCENE;
	}
} 
