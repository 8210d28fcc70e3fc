using UnityEngine;

/// <summary>
/// Special lesson (awakening) animation: the base and material cards join into the card after,
/// with the clip of the awake mode, then the controller is asked for the result. A tap skips to
/// the result.
/// </summary>
public class AwakeMainAnimBase : CardMainAnimBase
{
	protected override CardMainController.MODE ResultMode
	{
		get { return CardMainController.MODE.AWAKE_RESULT; }
	}

	public void Setting(ulong _baseDataId, ulong _materialDataId, CardData _afterCardData, OrderData.Awake.AWAKE_MODE _mode)
	{
		UserStatus status = Singleton<UserStatus>.GetInstance();
		SetTex("BaseCardTex", status.GetCardData(_baseDataId));
		SetTex("MaterialCardTex", status.GetCardData(_materialDataId));
		SetTex("AfterCardTex", _afterCardData);
		Play("AwakeAnime_" + _mode);
	}

	private void SetTex(string _name, CardData _data)
	{
		if (_data == null)
		{
			return;
		}
		UITexture tex = transform.SafeFind(_name).GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref tex, _data.fileIconL);
	}
}
