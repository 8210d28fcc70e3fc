/*
 * Drives the rate screen's tab row. Initialize sorts the screen's tab data by tab type: it counts
 * the entries per type, picks the entry each type shows, and records each entry's ordinal within
 * its type and its position in the full list. ChangeIndex later uses that position to switch the
 * shown entry. With _resetTabButton, Initialize also lays out buttons for the types that have
 * data. ChangeTab restyles every button, and presses sent up by the buttons go on to the parent as
 * OnChangeTab.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaLineupRateTabRoot : MonoBehaviour
{
	/// <summary>
	/// Per tab type: how many entries it has and the entry currently shown for it.
	/// </summary>
	public class LineupRateTabCount
	{
		public GachaRateData.TabType type;
		public int num;
		public GachaRateData.TabInfoData currentData;

		public LineupRateTabCount(GachaRateData.TabType _type)
		{
			type = _type;
			num = 0;
			currentData = null;
		}
	}

	/// <summary>
	/// index is the entry's ordinal among entries of its own tab type; dataIndex is its position in
	/// tabInfoDataList.
	/// </summary>
	public class LineupRateTabIndex
	{
		public GachaRateData.TabType tabType;
		public int index;
		public int dataIndex;
	}

	public Transform[] tabButtonTransArray = new Transform[3];
	public GachaLineupRateTabButton[] tabButtonArray = new GachaLineupRateTabButton[3];
	public UISprite tabBg;
	public UITable tabTable;

	private GameObject parentObject;
	private GachaRateData gachaRateData;
	//種別ごとのデータ取得用.
	private LineupRateTabCount[] lineupRaleTabCountArray;
	//データ取得用.
	private List<LineupRateTabIndex> lineupRateTabIndexList;
	private GachaRateData.TabType currentTabType = GachaRateData.TabType.Max;

    public void Initialize(GachaRateData _gachaRateData, GameObject _parent, GachaRateData.TabType _tabType, bool _resetTabButton = false)
    {
		parentObject = _parent;
		gachaRateData = _gachaRateData;

		lineupRaleTabCountArray = new LineupRateTabCount[(int)GachaRateData.TabType.Max];
		for (int i = 0; i < (int)GachaRateData.TabType.Max; i++)
		{
			//初期化.
			lineupRaleTabCountArray[i] = new LineupRateTabCount((GachaRateData.TabType)i);
		}
		lineupRateTabIndexList = new List<LineupRateTabIndex>();

		int tabInfoDataListCount = _gachaRateData.tabInfoDataList.Count;
		for (int i = 0; i < tabInfoDataListCount; i++)
		{
			GachaRateData.TabInfoData tabInfoData = _gachaRateData.tabInfoDataList[i];
			GachaRateData.TabType tabInfoDataTabType = tabInfoData.GetTabType;
			LineupRateTabIndex rateTabIndex = new LineupRateTabIndex();
			rateTabIndex.tabType = tabInfoDataTabType;
			rateTabIndex.dataIndex = i;
			// An entry whose type is Max or above is still listed but not counted, and its index
			// stays 0.
			if (tabInfoDataTabType < GachaRateData.TabType.Max)
			{
				LineupRateTabCount rateTabCount = lineupRaleTabCountArray[(int)tabInfoDataTabType];
				//設定可能ならば設定.
				if (tabInfoDataTabType == _tabType)
				{
					// For the requested type the last matching entry wins, while other types keep
					// their first. Take type-0 entries at 0 and 1 and a type-1 entry at 2:
					// requesting type 0 shows entry 1 for type 0 and entry 2 for type 1.
					rateTabCount.currentData = tabInfoData;
				}
				else
				{
					if (rateTabCount.currentData == null)
					{
						rateTabCount.currentData = tabInfoData;
					}
				}
				// Ordinals count up per type, so the two type-0 entries in that example get 0 and
				// 1.
				rateTabIndex.index = rateTabCount.num;
				rateTabCount.num++;
				lineupRaleTabCountArray[(int)tabInfoDataTabType] = rateTabCount;
			}
			lineupRateTabIndexList.Add(rateTabIndex);
		}
		if (_resetTabButton)
		{
			//初期位置調整用.
			float firstPosX = 2.0f;
			// Visible buttons sit at y -32, starting at x 2 in steps of 214. With types 0 and 2
			// present they land at x 2 and 216, and type 1 is hidden.
			float posY = -32.0f;
			for (int i = 0; i < (int)GachaRateData.TabType.Max; i++)
			{
				GachaLineupRateTabButton tabButton = tabButtonArray[i];
				if (tabButton != null)
				{
					// A type with no entries is never shown as selected, even when it is the
					// requested one.
					bool isSelected = (lineupRaleTabCountArray[i].num > 0)
						&& (i == (int)_tabType);
					// Passing this object as parent routes the button's presses to
					// OnPressTabButton below.
					tabButton.Initialize((GachaRateData.TabType)i, _gachaRateData, gameObject, isSelected);
					if (lineupRaleTabCountArray[i].num > 0)
					{
						tabButton.gameObject.SetActive(true);
						Vector3 pos = tabButtonTransArray[i].localPosition;
						pos.x = firstPosX;
						pos.y = posY;
						tabButtonTransArray[i].localPosition = pos;
						//X方向調整.
						firstPosX += 214.0f;
					}
					else
					{
						tabButton.gameObject.SetActive(false);
					}
				}
			}
		}
		//タブ設定.
		ChangeTab(_tabType, _resetTabButton);
	}

	public void ChangeIndex(GachaRateData.TabType _tabType, int _gachaDataIndex)
	{
		if (_tabType < GachaRateData.TabType.Max)
		{
			LineupRateTabCount rateTabCount = lineupRaleTabCountArray[(int)_tabType];
			foreach (LineupRateTabIndex d in lineupRateTabIndexList)
			{
				if ((d.tabType == _tabType) && (d.index == _gachaDataIndex))
				{
					// If no entry of that type has the given ordinal, the shown entry is left
					// unchanged.
					rateTabCount.currentData = gachaRateData.tabInfoDataList[d.dataIndex];
					break;
				}
			}
			lineupRaleTabCountArray[(int)_tabType] = rateTabCount;
		}
	}

	public void ChangeTab(GachaRateData.TabType _tabType, bool _force = false)
	{
		// Initialize passes _resetTabButton as _force, so the buttons are restyled even when the
		// tab type has not changed.
		if ((currentTabType != _tabType) || (_force))
		{
			foreach (GachaLineupRateTabButton d in tabButtonArray)
			{
				// Unlike the layout loop in Initialize, this reads every array element, so none
				// may be null.
				bool isSelected = (d.tabType == _tabType);
				bool isDisable = (lineupRaleTabCountArray[(int)d.tabType].num == 0);
				d.ChangeButtonSelected(isSelected, isDisable);
			}
		
			currentTabType = _tabType;
		}
	}

    private void OnPressTabButton(GachaRateData.TabType _tabType)
    {
        if (parentObject != null)
        {
            parentObject.SendMessage("OnChangeTab", _tabType);
        }
    }
}
