using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rate list of one gacha tab: the rarity rates of the shown step on the panel for its rate type,
/// and below them one GachaLineupRateCard per card of the lineup.
/// </summary>
public class GachaLineupRateList : MonoBehaviour
{
	/// <summary>
	/// Rarity panels indexed by GachaRateData.RateType; a type without its own panel uses the first.
	/// </summary>
	public GachaRarityRate[] rarityRateList = new GachaRarityRate[(int)GachaRateData.RateType.Max];
	public GameObject lineupCardPrefab;
	public UITable cardTable;

	private List<GachaLineupRateCard> m_cardList = new List<GachaLineupRateCard>();

	/// <summary>
	/// _step is one-based; the rate data of a step-up gacha are kept per step.
	/// </summary>
	public void Init(GachaRateData.TabInfoData _tabInfoData, int _step)
	{
		if (_tabInfoData == null || _tabInfoData.rateDataAllList == null || _tabInfoData.rateDataAllList.Count == 0)
		{
			return;
		}
		int index = Mathf.Clamp(_step - 1, 0, _tabInfoData.rateDataAllList.Count - 1);
		int rateType = (int)_tabInfoData.GetRateType(index);
		for (int i = 0; i < rarityRateList.Length; i++)
		{
			if (rarityRateList[i] != null)
			{
				rarityRateList[i].gameObject.SetActive(false);
			}
		}
		GachaRarityRate rarityRate = (rateType < rarityRateList.Length && rarityRateList[rateType] != null) ? rarityRateList[rateType] : rarityRateList[0];
		rarityRate.gameObject.SetActive(true);
		rarityRate.InitParam(_tabInfoData, index);

		List<GachaRateData.CardLineupData> lineup = _tabInfoData.rateDataAllList[index].cardLineupDataList;
		if (lineup == null)
		{
			return;
		}
		for (int i = 0; i < lineup.Count; i++)
		{
			GameObject obj = (GameObject)Object.Instantiate(lineupCardPrefab);
			obj.transform.parent = cardTable.transform;
			obj.transform.localScale = Vector3.one;
			obj.name = i.ToString();
			obj.SetActive(true);
			GachaLineupRateCard card = obj.GetSafeComponent<GachaLineupRateCard>();
			card.Init(i, lineup[i], null);
			m_cardList.Add(card);
		}
		cardTable.repositionNow = true;
	}

	public void SetDragScrollView(UIScrollView _scrollView)
	{
		foreach (GachaLineupRateCard card in m_cardList)
		{
			card.SetDragScrollView(_scrollView);
		}
	}
}
