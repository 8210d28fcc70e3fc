/*
 * Fills one card-view clone with a card's art and slides it horizontally. Setting picks the art by
 * rarity: the stand cut-in for N and R, the icon background for SR and UR. It hides both textures
 * until the load callback re-enables the one used, and caches the TweenPosition. TweenMoveLR uses
 * that cached tween, so Setting must run first.
 */
using UnityEngine;

public class HomeCharaTexBaseMain : SystemCtrlBase
{
	private CardData m_dispCardData;
	private TweenPosition m_tweenPos;

	public void Setting(CardData target_)
	{
		this.m_tweenPos = base.transform.GetSafeComponent<TweenPosition>();

		UITexture standTex = base.transform.SafeFind("CharaStandTex").GetSafeComponent<UITexture>();
		UITexture bgTex = base.transform.SafeFind("CharaBgTex").GetSafeComponent<UITexture>();

		standTex.gameObject.SetActive(false);
		bgTex.gameObject.SetActive(false);

		this.m_dispCardData = target_;

		// Rarities outside the four cases load nothing and leave both textures hidden.
		switch(this.m_dispCardData.rarity)
		{
		case CardData.RARITY.N:
		case CardData.RARITY.R:
			standTex.enabled = false;
			new TextureAssetCallBack(ref standTex, this.m_dispCardData.fileCutinByShowType, this.OnFinishedLoadStand);
			break;

		case CardData.RARITY.SR:
		case CardData.RARITY.UR:
			bgTex.enabled = false;
			new TextureAssetCallBack(ref bgTex, this.m_dispCardData.fileIconBGByShowType, this.OnFinishedLoadBg);
			break;
		}
	}

	public UITexture GetTex()
	{
		switch(this.m_dispCardData.rarity)
		{
		case CardData.RARITY.N:
		case CardData.RARITY.R:
			return base.transform.SafeFind("CharaStandTex").GetSafeComponent<UITexture>();

		case CardData.RARITY.SR:
		case CardData.RARITY.UR:
			return base.transform.SafeFind("CharaBgTex").GetSafeComponent<UITexture>();

		// An unknown rarity logs an error and returns a new UITexture instead of null.
		default:
			Debug.LogError("unknown Rarity.");
			return new UITexture();
		}
	}

	private void OnFinishedLoadStand(UITexture tex_)
	{
		tex_.gameObject.SetActive(true);
		tex_.enabled = true;
	}

	private void OnFinishedLoadBg(UITexture tex_)
	{
		tex_.gameObject.SetActive(true);
		tex_.enabled = true;
	}

	public void TweenMoveLR(float from_, float to_, EventDelegate.Callback cb_ = null)
	{
		this.m_tweenPos.ResetToBeginning();
		this.m_tweenPos.from = new Vector3(from_, base.transform.localPosition.y);
		this.m_tweenPos.to = new Vector3(to_, base.transform.localPosition.y);

		// Clearing onFinished drops callbacks from earlier moves, so a view tweened without a
		// callback never fires an old one.
		this.m_tweenPos.onFinished.Clear();
		if (cb_ != null)
		{
			EventDelegate.Set(this.m_tweenPos.onFinished, cb_);
		}

		this.m_tweenPos.PlayForward();
	}
}
