/*
 * Fills the provided-rate panel for one tab and step. InitParam first hides every rarity row and
 * arrow. Then, for each rate entry that exists, it writes a colored percentage label, sets the
 * up/down arrow and shows that rarity's row, counting the rows shown. The count shifts the table
 * left so the shown rows sit centred, and a flag makes Update ask the table to reposition once
 * more on the next frame. Subclasses add step labels or a bonus table on top of this.
 */
using UnityEngine;

public class GachaRarityRate : MonoBehaviour
{

	//提供割合ラベル
	public UILabel labelNowRateUR;
	public UILabel labelNowRateSR;
	public UILabel labelNowRateR;
	public UILabel labelNowRateN;
	public UISprite sprNowRateUR;
	public UISprite sprNowRateSR;
	public UISprite sprNowRateR;
	public UISprite sprNowRateN;
	public Vector3 prefabSize;

	//レアレア出現率箇所
	public GameObject rareUR;
	public GameObject rareSR;
	public GameObject rareR;
	public GameObject rareN;
	public Transform posRareTable;
	public UITable listRareTable;

	/// <summary>
	/// Set after an InitParam with a valid index, and consumed by the next Update, which runs the
	/// reposition once more.
	/// </summary>
	private bool bFirstLoadComplete;

	//通常排出率描画に使用
	private static readonly string[] upDownSpriteName = {"gacha_lineup_arrow_up", "gacha_lineup_arrow_up", "gacha_lineup_arrow_down" };

	//----------------------------------------------------------
	//Gachaリストパネル内　提供割合の表示位置を変更
	//----------------------------------------------------------
	//表の位置、計算をならべなおす
	public virtual void InitParam(GachaRateData.TabInfoData _tabInfoData, int _rateDataIndex)
	{
		/*-------------------------------------------------------------------------------
		 * 表示時に初期化
		 *-------------------------------------------------------------------------------*/
		bFirstLoadComplete = false;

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
			rareUR.SetActive( false );
			rareSR.SetActive( false );
			rareR.SetActive( false );
			rareN.SetActive( false );
			//UPDOWN矢印表示リセット
			if ( sprNowRateUR != null )
				sprNowRateUR.enabled = false;
			if ( sprNowRateSR != null )
				sprNowRateSR.enabled = false;
			if ( sprNowRateR != null )
				sprNowRateR.enabled = false;
			if ( sprNowRateN != null )
				sprNowRateN.enabled = false;

			/*-------------------------------------------------------------------------------
			 * 表示処理
			 *-------------------------------------------------------------------------------*/
			//ステップ数と配列数のチェック
			if ( _rateDataIndex < _tabInfoData.rateDataAllList.Count )
			{
				// An index past the list leaves every row hidden, skips centring and leaves the
				// flag false.
				foreach( var i in _tabInfoData.rateDataAllList[_rateDataIndex].rateDataNowList )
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
					case CardData.RARITY.UR:
						// A row is shown and counted only when its label exists, though the arrow
						// sprite is set either way.
						SetUpDownSpriteName( sprNowRateUR, i.GetUpDown );
						//ラベルに指定
						if (labelNowRateUR != null)
						{
							labelNowRateUR.text = strRate;
							rareUR.SetActive( true );
							cnt++;
						}
						break;
					case CardData.RARITY.SR:
						SetUpDownSpriteName( sprNowRateSR, i.GetUpDown );
						//ラベルに指定
						if (labelNowRateSR != null )
						{
							labelNowRateSR.text = strRate;
							rareSR.SetActive( true );
							cnt++;
						}
						break;
					case CardData.RARITY.R:
						SetUpDownSpriteName( sprNowRateR, i.GetUpDown );
						//ラベルに指定
						if (labelNowRateR != null )
						{
							labelNowRateR.text = strRate;
							rareR.SetActive( true );
							cnt++;
						}
						break;
					case CardData.RARITY.N:
						SetUpDownSpriteName( sprNowRateN, i.GetUpDown );
						//ラベルに指定
						if (labelNowRateN != null )
						{
							labelNowRateN.text = strRate;
							rareN.SetActive( true );
							cnt++;
						}
						break;
					default:
						break;
					}
				}

				//表描画数から中央表示に補正(個数を使って数を半分にすれば中間が求められる)
				Vector3 pos = posRareTable.localPosition;
				const int modifyPos = 230;	//個数で割ってはみ出した分の修正用差分の初期値
				// Shifts left by half of 230 per shown row, plus 39: three rows give -(690/2)-39 =
				// -384, and none gives -39. Integer division drops the half, so one row gives
				// -154.
				pos.x = -((cnt * modifyPos) / 2) - 39;
				posRareTable.localPosition = pos;
				listRareTable.repositionNow = true;

				//初回表示時に位置補正を行わせる
				bFirstLoadComplete = true;
			}

		}
	}

	/// <summary>
	/// Runs the deferred reposition once after each successful InitParam, then clears the flag.
	/// </summary>
	private void Update()
	{
		if (bFirstLoadComplete)
		{
			this.UpdateFirstLoadComplete();
			bFirstLoadComplete = false;
		}
	}

	//初回表示時に位置補正を行わせる
	public virtual void UpdateFirstLoadComplete()
	{
		listRareTable.repositionNow = true;		//ここで補正が入るが、
		//補正が入る直前の状態はセットされていず、表示が一瞬中央になってしまう。
	}

	//表示用文字列を作成
	protected string GetRateText( GachaRateData.RateData _rateData )
	{
		// Prefixes an NGUI color tag chosen by upDown and appends a percent sign; values 1 and 2
		// have their own colors, and anything else uses the 0 color. A null entry gives a dash
		// placeholder.
		string result = string.Empty;

		if ( _rateData != null )
		{
			switch ( _rateData.upDown )
			{
			case 0:
			default:
				result = "[000000]" + _rateData.RateString + "%";
				break;
			case 1:
				result = "[F08C00]" + _rateData.RateString + "%";
				break;
			case 2:
				result = "[009CFF]" + _rateData.RateString + "%";
				break;
			}
		}
		else
		{
			result = "[000000]---";
		}

		return result;
	}
	protected void SetUpDownSpriteName( UISprite _spr, GachaRateData.UpDownType _upDown )
	{
		if ( _spr != null )
		{
			// The sprite name is looked up by the UpDownType value cast to int; a value past the
			// end of the table keeps the current name but still controls visibility.
			if ( (int)_upDown < upDownSpriteName.Length )
			{
				_spr.spriteName = upDownSpriteName[(int)_upDown];
			}
			// Only None hides the arrow.
			_spr.enabled = ( _upDown != GachaRateData.UpDownType.None );
		}
	}
}
