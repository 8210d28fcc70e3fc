/*
 * Builds and orders the friend-selection list for a rhythm game stage, one instantiated panel
 * prefab per friend entry. UpdateParameter only clears the old panels, rebuilds the data list from
 * UserStatus and raises m_updateFlag. The next Update instantiates the panels, copies the stage's
 * attribute, series and group into the m_current fields and calls SortList. SortList reorders
 * m_FriendDataList and writes each sorted entry back into the panel at the same index. The chosen
 * sort is read from RhythmRamData.selectFriendSortIndex as an index into SortTextList, and the
 * sort panel changes it through OnClickSortButton.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


namespace Rhythm
{
	public class SelFriendListController : MonoBehaviour
	{
		private MusicalGameData m_musicalGameData;
		/// <summary>
		/// These delegates are appended to each panel's button when Update creates it, so entries
		/// added to this list later do not reach panels that already exist.
		/// </summary>
		public List<EventDelegate> m_onClick = new List<EventDelegate>();
		public List<EventDelegate> m_onLongPress = new List<EventDelegate>();
		public GameObject m_FriendPanel;
		/// <summary>
		/// Kept index-aligned with m_FriendDataList: SortList puts the i-th sorted entry into the
		/// i-th panel, so both lists must have the same count.
		/// </summary>
		private List<GameObject> m_FriendPanelList = new List<GameObject>();
		private List<SelFriendPanelController.FriendData> m_FriendDataList = new List<SelFriendPanelController.FriendData>();
		private UIScrollBar m_scrollBar;

		private CardData.ATTRIBUTE m_currentAttribute;
		private int m_currentSeriesID;
		private int m_currentMusicalGroupID;
		private SortPanelController m_sortPanel;
		/// <summary>
		/// Sort labels shown by the sort panel. selectFriendSortIndex indexes this list, and
		/// SortList and every panel pick their behaviour by comparing the label text itself.
		/// </summary>
		private List<string> SortTextList = new List<string>() { "パフォーマンス", "イベントボーナス", "タフネス", "レアリティ", "属性" };
		/// <summary>
		/// Set by UpdateParameter and cleared by Update once the panels have been built, so the
		/// rebuild happens at most once per UpdateParameter call.
		/// </summary>
		private bool m_updateFlag = false;

		private void Awake()
		{
			m_scrollBar = transform.FindChild( "Scroll Bar" ).GetComponentInChildren<UIScrollBar>();

			m_sortPanel = transform.FindChild( "SortPanel" ).GetComponentInChildren<SortPanelController>();
			// Removing the "イベントボーナス" label shifts every later label down by one, so the stored
			// sort index always refers to this possibly shortened list.
			if( !EventDataAccessor.Common.isEventEnable )
			{
				SortTextList.Remove( "イベントボーナス" );
			}
			m_sortPanel.Setting( SortTextList, OnClickSortButton, Singleton<RhythmRamData>.GetInstance().selectFriendSortIndex );
		}

		private void Start()
		{
		}

		private void Update()
		{
			if( m_updateFlag )
			{
				Transform backgroundPanel = transform.FindChild( "Scroll View" );

				for( int i = 0; i < m_FriendDataList.Count; ++i )
				{
					GameObject subBG = (GameObject)GameObject.Instantiate( m_FriendPanel );
					SelFriendPanelController pcon = subBG.GetComponent<SelFriendPanelController>();
					pcon.SetParameter( m_FriendDataList[i], m_currentAttribute, m_currentSeriesID, SortTextList[Singleton<RhythmRamData>.GetInstance().selectFriendSortIndex], m_currentMusicalGroupID );
					pcon.m_button.onClick.AddRange( m_onClick );
					pcon.m_button.onLongPress.AddRange( m_onLongPress );
					// Reparenting through transform.parent keeps the world scale, so the local
					// scale is forced back to 1 to undo any scale inherited from the new parent.
					subBG.transform.parent = backgroundPanel;
					subBG.transform.localScale = new Vector3( 1, 1, 1 );
					m_FriendPanelList.Add( subBG );
				}

				UIGrid guis = backgroundPanel.GetComponent<UIGrid>();
				// Lays the newly added children out on the grid before the scroll view is reset to
				// its start.
				guis.Reposition();

				UIScrollView usv = backgroundPanel.GetComponent<UIScrollView>();
				usv.ResetPosition();

				// These are copied only after each panel got its first SetParameter call. SortList
				// then passes the new values to every panel and redraws it, so the final display
				// uses this stage's values.
				m_currentAttribute = m_musicalGameData.mm_attribute;
				m_currentSeriesID = m_musicalGameData.mm_seriesMstId;
				m_currentMusicalGroupID = m_musicalGameData.mm_groupID;

				SortList();

				m_updateFlag = false;
			}
		}

		/// <summary>
		/// Stores the index in the RhythmRamData singleton, so the choice outlives this object and
		/// is used again by Awake the next time the sort panel is set up.
		/// </summary>
		private bool OnClickSortButton( int selectIndex )
		{
			Singleton<RhythmRamData>.GetInstance().selectFriendSortIndex = selectIndex;
			SortList();
			return true;
		}

		/// <summary>
		/// Only clears and refills the data. Panel creation waits for the next Update because
		/// m_updateFlag is set last. textureList is handed to each FriendData.
		/// </summary>
		public void UpdateParameter( MusicalGameData mdata, TextureLoderWrapper textureList )
		{
			for( int i = 0; i < m_FriendPanelList.Count; ++i )
			{
				// Unity's Destroy removes the objects at the end of the frame, and the list is
				// cleared right after so that only new panels are tracked.
				Destroy( m_FriendPanelList[i] );
			}
			m_FriendPanelList.Clear();
			m_FriendDataList.Clear();

			List<PlayerData.Friend> sdata = Singleton<UserStatus>.GetInstance().musicalFriendActorList;
			// A null friend list leaves m_FriendDataList empty, so Update creates no panels.
			if( sdata != null )
			{
				foreach( PlayerData.Friend singledata in sdata )
				{
					m_FriendDataList.Add( new SelFriendPanelController.FriendData( singledata, textureList ) );
				}
			}

			Transform backgroundPanel = transform.FindChild( "Scroll View" );
			UIScrollView usv = backgroundPanel.GetComponent<UIScrollView>();
			usv.ResetPosition();
			m_scrollBar.value = 0;

			m_musicalGameData = mdata;

			m_updateFlag = true;
		}

		private void OnDisable()
		{
		}

		private void SortList()
		{
			// Each later OrderBy or OrderByDescending call re-sorts the whole sequence stably. The
			// last call is therefore the primary key, and earlier keys only break ties. The final
			// order is friend flag, then the chosen key, then ascending m_id.
			var orderByListMain = m_FriendDataList.OrderBy( data => data.m_id );

			string sortString = SortTextList[Singleton<RhythmRamData>.GetInstance().selectFriendSortIndex];
			switch( sortString )
			{
				case "パフォーマンス":
					{
						orderByListMain = orderByListMain.OrderByDescending(
							data =>
							{
								int power = data.m_mainCard.performance;
								if( m_currentAttribute == data.m_mainCard.attribute || m_currentAttribute == CardData.ATTRIBUTE.ALL )
								{
									// Integer math: performance 1001 with a matching or ALL
									// attribute gains 1001*50/100 = 500. A matching non-zero
									// series then adds dressBonus, for example 200, giving a key
									// of 1701. The panel uses the same formula for the value it
									// shows.
									power += data.m_mainCard.performance * 50 / 100;
								}
								if( m_currentSeriesID != 0 && data.m_mainCard.seriesMstId == m_currentSeriesID )
								{
									power += data.m_mainCard.dressBonus;
								}
								return power;
							}
						);
					}
					break;
				case "イベントボーナス":
					{
						// 2次条件
						orderByListMain = orderByListMain.OrderByDescending(
							data =>
							{
								int power = data.m_mainCard.performance;
								if( m_currentAttribute == data.m_mainCard.attribute || m_currentAttribute == CardData.ATTRIBUTE.ALL )
								{
									power += data.m_mainCard.performance * 50 / 100;
								}
								if( m_currentSeriesID != 0 && data.m_mainCard.seriesMstId == m_currentSeriesID )
								{
									power += data.m_mainCard.dressBonus;
								}
								return power;
							}
						);

						// The multiplier sort runs last, so it is the primary key here, and the
						// performance sort above it only breaks ties between equal multipliers.
						if( EventDataAccessor.Common.configType != EventDataAccessor.ConfigType.SCORE )
						{
							orderByListMain = orderByListMain.OrderByDescending( data => EventDataAccessor.Common.GetEventSpecialEffectCardPointMagni( data.m_mainCard.mstId ) );
						}
						else
						{
							orderByListMain = orderByListMain.OrderByDescending( data => EventDataAccessor.Common.GetEventSpecialEffectCardTicketMagni( data.m_mainCard.mstId ) );
						}
					}
					break;
				case "タフネス":
					{
						orderByListMain = orderByListMain.OrderByDescending( data => data.m_mainCard.toughness );
					}
					break;
				case "レアリティ":
					{
						// 2次条件
						orderByListMain = orderByListMain.OrderByDescending( data => data.m_mainCard.awake );

						// Rarity is the primary key, and awake only orders cards that have the
						// same rarity.
						orderByListMain = orderByListMain.OrderByDescending( data => data.m_mainCard.rarity );
					}
					break;
				case "属性":
					{
						// Cards whose attribute equals the current one get key 0 and come first.
						// The rest follow in ascending order of the enum's integer value.
						orderByListMain = orderByListMain.OrderBy( data => data.m_mainCard.attribute == m_currentAttribute ? 0 : (int)data.m_mainCard.attribute );
					}
					break;
				default:
					break;
			}

			// Applied last, so cards with m_isFriend true always come ahead of those without it,
			// whichever sort is chosen.
			orderByListMain = orderByListMain.OrderByDescending( data => data.m_isFriend );

			m_FriendDataList = orderByListMain.ToList();

			for( int i = 0; i < m_FriendDataList.Count; ++i )
			{
				// Relies on the panels built in Update. There must be a panel for every data
				// entry, or this index goes past the end of m_FriendPanelList.
				SelFriendPanelController spanel = m_FriendPanelList[i].GetComponent<SelFriendPanelController>();
				spanel.SetParameter( m_FriendDataList[i], m_currentAttribute, m_currentSeriesID, SortTextList[Singleton<RhythmRamData>.GetInstance().selectFriendSortIndex], m_currentMusicalGroupID );
				spanel.UpdateParameter();
			}

			// The scroll bar goes back to the top so the first sorted entry is visible after each
			// re-sort.
			m_scrollBar.value = 0f;
		}
	}
}
