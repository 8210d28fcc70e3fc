/*
 * Extends the rate panel with a step label numbered from one and a remaining-draw count, both
 * written after the base InitParam fills the table.
 */
using UnityEngine;

public class GachaStepupRarityRate : GachaRarityRate
{
	//指定ラベル
	public UILabel labelStep;
	public UILabel labelTimes;



	public override void InitParam(GachaRateData.TabInfoData _tabInfoData, int _rateDataIndex)
	{
		//親クラスの初期化
		base.InitParam(_tabInfoData, _rateDataIndex);

		//ステップ数描画
		labelStep.text = string.Format("[000000]ステップ{0}", _rateDataIndex + 1);	//ステップは0~だが、表示は1~が良い

		//ガチャ実行可能回数描画
		labelTimes.text = string.Format("[EB549B]{0}", _tabInfoData.GetDrawCountsText(_rateDataIndex) );
	}
}
