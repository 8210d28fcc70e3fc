/*
 * Fills the UR and SR bonus rows of a gacha rate panel from one entry of the tab's rate list, then
 * passes the same arguments to the base class. InitParam hides both rows first. It then shows and
 * counts only the rarities whose rate exists and whose label is assigned. Last, it shifts the row
 * table left by half the shown width so the rows stay centred on the same point.
 * UpdateFirstLoadComplete asks the table to lay out again after the base class finishes its first
 * load.
 */
using UnityEngine;



/// <summary>
/// GachaBonusRarityRate.
/// ガチャ情報画面:特別BOX
/// </summary>
public class GachaBonusRarityRate : GachaRarityRate
{
	#region Public
	public UILabel labelBonusRateUR;
	public UILabel labelBonusRateSR;
	public UISprite sprBonusRateUR;
	public UISprite sprBonusRateSR;
	public GameObject rareBonusUR;
	public GameObject rareBonusSR;

	public Transform posBonusRareTable;
	public UITable listBonusRareTable;

	#endregion
	
	#region Public Method

    public override void InitParam(GachaRateData.TabInfoData _tabInfoData, int _rateDataIndex)
    {
		if ((_tabInfoData != null) && (_tabInfoData.rateDataAllList != null))
		{
			int rateCount = 0;
			
			// レアボーナスを非表示にする
			rareBonusUR.SetActive(false);
			rareBonusSR.SetActive(false);
            
            // An out-of-range index skips the loop, so both rows stay hidden, rateCount stays 0
            // and the table lands at x = -39.
            if (_rateDataIndex < _tabInfoData.rateDataAllList.Count)
            {
                foreach (GachaRateData.RateData rateData in _tabInfoData.rateDataAllList[_rateDataIndex].rateDataBonusList)
                {
                    if (!rateData.IsRateExist)
	                {
		                continue;
	                }
	
                    string rateText = GetRateText(rateData);
                    switch (rateData.rarity)
                    {
						case CardData.RARITY.UR:
		                    SetUpDownSpriteName(sprBonusRateUR, rateData.GetUpDown);
							// The up/down sprite is set even without a label, but the row is only
							// shown and counted when the label exists.
							if (labelBonusRateUR != null)
							{
								labelBonusRateUR.text = rateText;
								rareBonusUR.SetActive(true);
								rateCount++;
							}
		                    break;
						case CardData.RARITY.SR:
		                    SetUpDownSpriteName(sprBonusRateSR, rateData.GetUpDown);
							if (labelBonusRateSR != null)
							{
								labelBonusRateSR.text = rateText;
								rareBonusSR.SetActive(true);
								rateCount++;
							}
		                    break;
                        default:
                            break;
                    }
                }
            }
			
			// テーブルがあれば、Pos修正
			Vector3 pos = posBonusRareTable.localPosition;
			// Each shown row takes 230 of width: 2 rows give -(460/2)-39 = -269, 1 row gives
			// -115-39 = -154, and none gives -39.
			pos.x = -((rateCount*230)/2)-39;
			posBonusRareTable.localPosition = pos;
			listBonusRareTable.repositionNow = true;
		}
		
		base.InitParam(_tabInfoData, _rateDataIndex);
	}

	public override void UpdateFirstLoadComplete()
	{
		base.UpdateFirstLoadComplete();
		listBonusRareTable.repositionNow = true;
	}
	#endregion
}
