/*
 * Single-draw rate panel: after the base class fills the rates, labelTimes gets the draw-count
 * text for the chosen rate entry, prefixed with a colour tag.
 */
using UnityEngine;

/// <summary>
/// GachaNormalRarityRate
/// 「1回ガチャ」時のレアリティ確率
/// </summary>
public class GachaNormalRarityRate : GachaRarityRate
{
	#region Public
	public UILabel labelTimes;

	#endregion
	
	#region Public Method

    public override void InitParam(GachaRateData.TabInfoData _tabInfoData, int _rateDataIndex)
    {
        base.InitParam(_tabInfoData, _rateDataIndex);

		// 回数部分が変わるのでここで呼ぶ
		labelTimes.text = "[EB549B]" + _tabInfoData.GetDrawCountsText(_rateDataIndex);
	}
	#endregion
}
