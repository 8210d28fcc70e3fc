/*
 * Builds the red caution block of a gacha rate screen. The caution text is chosen by the step's
 * rate type, and a pickup note is added when the lineup has one. The body is placed under the
 * title, and prefabSize grows by the block's height.
 */
using UnityEngine;

/// <summary>
/// ガチャ情報画面:注意文言.
/// </summary>
public class GachaCautionText : MonoBehaviour
{
	#region Public
	public Transform transCautionText;
	public UILabel cautionTitleText;
	public UILabel cautionText;
	public Vector3 prefabSize;
	#endregion
	#region Private Member
	private const string castCautionMsg = "キャストごとの提供割合は小数点3位で切り捨てて表示しているため、\n合計が100%にならない場合があります。";
	private const string rateCautionMsg = "提供割合に基づいて1回ごとに抽選を行います。\n提供割合1%のキャストが100回中1回必ず手に入る仕組みではありません。\nまた、キャストは重複して排出される可能性があります。";
	private const string pickupCautionMsg = "特定キャストの確率が上がっているために確率の下がっているキャストがあります。";
	private const float spaceSizeY = 20.0f;

	#endregion
	
	#region Public Method
	
	public void InitParam(GachaRateData.TabInfoData _tabInfoData, int _dispGachaStep)
	{
		string text = string.Empty;
		cautionTitleText.text = "[ff0000]注意";

			
		// typeに応じて切り替え
		switch (_tabInfoData.GetRateType(_dispGachaStep))
		{
			case GachaRateData.RateType.None:
			case GachaRateData.RateType.Bonus:
			case GachaRateData.RateType.Stepup:
			case GachaRateData.RateType.StepupBonus:
			case GachaRateData.RateType.StepupSelect:
			case GachaRateData.RateType.CastSelect:
			{
				text += "キャストごとの提供割合は小数点3位で切り捨てて表示しているため、\n合計が100%にならない場合があります。\n\n";
				text += rateCautionMsg;
				break;
			}
			// Box tabs get only the truncation caution; the per-draw lottery caution is left out.
			case GachaRateData.RateType.Box:
			{
				text += castCautionMsg;
				break;
			}
			// Any other rate type leaves the body empty apart from a possible pickup note.
			default:
				break;
		}

		if( _tabInfoData.IsPickupLineup == true )
		{
			text += "\n\n特定キャストの確率が上がっているために確率の下がっているキャストがあります。";
		}
		cautionText.text = text;
		// The body's top sits 20 below the title, so a 30-high title puts it at y = -50.
		transCautionText.localPosition = new Vector3(0, -(cautionTitleText.height+spaceSizeY), 0);

		// プレハブサイズを設定
		// プレハブ分のサイズを補正
		float size_y = cautionTitleText.height + spaceSizeY + cautionText.height;
		// The height is added, not assigned, so each call grows prefabSize.y again; with a 30-high
		// title and a 100-high body one call adds 150.
		prefabSize.y += size_y;
	}

	#endregion
}
