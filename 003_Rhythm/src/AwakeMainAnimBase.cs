using UnityEngine;

/// <summary>
/// Special lesson (awakening) animation: the base and material cards join into the card after,
/// with the clip of the awake mode, then the controller is asked for the result. A tap skips to
/// the result.
/// </summary>
public class AwakeMainAnimBase : MonoBehaviour
{
	public CardMainController Controller;

	private bool m_isPlaying;

	public void Setting(ulong _baseDataId, ulong _materialDataId, CardData _afterCardData, OrderData.Awake.AWAKE_MODE _mode)
	{
		UserStatus status = Singleton<UserStatus>.GetInstance();
		SetTex("BaseCardTex", status.GetCardData(_baseDataId));
		SetTex("MaterialCardTex", status.GetCardData(_materialDataId));
		SetTex("AfterCardTex", _afterCardData);
		Animation anim = GetComponent<Animation>();
		if (anim != null)
		{
			anim.Play("AwakeAnime_" + _mode);
		}
		m_isPlaying = true;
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

	private void Update()
	{
		Animation anim = GetComponent<Animation>();
		if (m_isPlaying && (anim == null || !anim.isPlaying))
		{
			Finish();
		}
	}

	public void OnClickSkip()
	{
		if (m_isPlaying)
		{
			Finish();
		}
	}

	private void Finish()
	{
		m_isPlaying = false;
		Controller.Mode = CardMainController.MODE.AWAKE_RESULT;
	}
}
