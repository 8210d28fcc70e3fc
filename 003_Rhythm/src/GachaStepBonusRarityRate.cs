/*
 * Adds a second, bonus rate table with only UR and SR rows, filled and centred the same way as the
 * base table. The base InitParam then runs last to fill the normal rows. Its
 * UpdateFirstLoadComplete repositions both tables on the frame after setup.
 */
using UnityEngine;

public class GachaStepBonusRarityRate : GachaRarityRate
{
	//指定ラベル
	public UILabel labelStep;

	//提供割合ラベル
	public UILabel labelBonusRateUR;
	public UILabel labelBonusRateSR;
	public UISprite sprBonusRateUR;
	public UISprite sprBonusRateSR;

	//レアレア出現率箇所
	public GameObject rareBonusUR;
	public GameObject rareBonusSR;
	public Transform posBonusRareTable;
	public UITable listBonusRareTable;


	public override void InitParam(GachaRateData.TabInfoData _tabInfoData, int _rateDataIndex)
	{
		/*-------------------------------------------------------------------------------
		 * nullチェック
		 *-------------------------------------------------------------------------------*/
		if ( (_tabInfoData != null) && (_tabInfoData.rateDataAllList != null) )
		{

			/*-------------------------------------------------------------------------------
			 * 各種初期化
			 *-------------------------------------------------------------------------------*/
			//描画数リセット
			int cnt = 0;
			//レア表示リセット
			rareBonusUR.SetActive( false );
			rareBonusSR.SetActive( false );



			/*-------------------------------------------------------------------------------
			 * 表示処理
			 *-------------------------------------------------------------------------------*/
			//ステップ数と配列数のチェック
			if ( _rateDataIndex < _tabInfoData.rateDataAllList.Count )
			{
				//ステップ数描画
				labelStep.text = string.Format("[000000]ステップ{0}", _rateDataIndex + 1);	//ステップは0~だが、表示は1~が良い

				// Reads rateDataBonusList instead of the normal list; only UR and SR rows exist
				// here, so other rarities are skipped.
				foreach( var i in _tabInfoData.rateDataAllList[_rateDataIndex].rateDataBonusList )
				{
					//データが存在しない場合は表示しない
					if ( !i.IsRateExist )
						continue;

					//ここに出現したのは存在するアイテムのみなので表示する。
					//提供割合文字列作成
					string strRate = GetRateText( i );

					//レア種で切り分け
					switch ( i.rarity )
					{
					// Rows start hidden, and each is shown again only if its label exists.
					case CardData.RARITY.UR:
						SetUpDownSpriteName( sprBonusRateUR, i.GetUpDown );
						//ラベルに指定
						if (labelBonusRateUR != null)
						{
							labelBonusRateUR.text = strRate;
							rareBonusUR.SetActive( true );
							cnt++;
						}
						break;
					case CardData.RARITY.SR:
						SetUpDownSpriteName( sprBonusRateSR, i.GetUpDown );
						//ラベルに指定
						if (labelBonusRateSR != null )
						{
							labelBonusRateSR.text = strRate;
							rareBonusSR.SetActive( true );
							cnt++;
						}
						break;
					default:
						break;
					}
				}
			}

			//表描画数から中央表示に補正(個数を使って数を半分にすれば中間が求められる)
			Vector3 pos = posBonusRareTable.localPosition;
			// Unlike the base class, centring runs even when the index is past the list, where no
			// rows give x = -39.
			const int modifyPos = 230;	//個数で割ってはみ出した分の修正用差分の初期値
			pos.x = -((cnt * modifyPos) / 2) - 39;
			posBonusRareTable.localPosition = pos;
			listBonusRareTable.repositionNow = true;
		}



		//親クラスを最後に初期化する・・・場合です
		base.InitParam(_tabInfoData, _rateDataIndex);

	}




	//初回表示時に位置補正を行わせる
	public override void UpdateFirstLoadComplete()
	{
		// Called from the inherited Update; the flag comes from the base InitParam, which runs
		// last here and sets it only for a valid index.
		base.UpdateFirstLoadComplete();
		listBonusRareTable.repositionNow = true;		//子クラスでも行いたい。
	}

}
