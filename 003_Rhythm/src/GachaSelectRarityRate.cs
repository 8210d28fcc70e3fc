/*
 * Extends the rate panel with a step label numbered from one, a fixed notice line and a
 * remaining-draw count, all written after the base table is filled.
 */
using UnityEngine;

public class GachaSelectRarityRate : GachaRarityRate
{
	//指定ラベル
	public UILabel labelStep;
	public UILabel labelSelect;
	public UILabel labelTimes;


	public override void InitParam(GachaRateData.TabInfoData _tabInfoData, int _rateDataIndex)
	{
		//親クラスの初期化
		base.InitParam(_tabInfoData, _rateDataIndex);

		//ステップ数描画
		labelStep.text = string.Format("[000000]ステップ{0}", _rateDataIndex + 1);	//ステップは0~だが、表示は1~が良い
		labelSelect.text = "[000000]選択したキャストが必ず手に入ります";

		//ガチャ実行可能回数描画
		labelTimes.text = "[EB549B]のこり" + _tabInfoData.GetDrawCountsText( _rateDataIndex );
	}
}
