using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lesson (merge) animation: plays the clip of the result grade, with the level-max and skill-up
/// marks when they apply, then asks the controller for the result. A tap skips to the result.
/// </summary>
public class MergMainAnimBase : CardMainAnimBase
{
	protected override CardMainController.MODE ResultMode
	{
		get { return CardMainController.MODE.MERG_RESULT; }
	}

	public void Setting(ulong _baseDataId, List<CardData> _materialCardDatas, OrderData.TRAIN_RESULT _result, bool _isMaxLv, bool _isSkillUp)
	{
		CardData baseData = Singleton<UserStatus>.GetInstance().GetCardData(_baseDataId);
		UITexture baseTex = transform.SafeFind("BaseCardTex").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref baseTex, baseData.fileIconL);
		for (int i = 0; _materialCardDatas != null && i < _materialCardDatas.Count; i++)
		{
			UITexture tex = transform.SafeFind("MaterialTex_" + i).GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref tex, _materialCardDatas[i].fileIconM);
		}
		transform.SafeFind("MaxLv").gameObject.SetActive(_isMaxLv);
		transform.SafeFind("SkillUp").gameObject.SetActive(_isSkillUp);
		Play("MergAnime_" + _result);
	}
}
