/*
 * Shows the leader card's art: N and R load the cut-in into CharaStandTex, SR and UR load the icon
 * background into CharaBgTex. Each texture's object is activated once its load finishes. Unlike
 * the deck view, it uses file names not chosen by show type.
 */
using UnityEngine;

public class HomeCharaTexMngr : SystemCtrlBase
{
	private CardData m_leaderCardData;

	public void Setting()
	{
		this.m_leaderCardData = Singleton<ValreTo>.GetInstance().GetLeaderCardData();

		switch(this.m_leaderCardData.rarity)
		{
		case CardData.RARITY.N:
		case CardData.RARITY.R:
			UITexture standTex = base.transform.SafeFind("CharaStandTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref standTex, this.m_leaderCardData.fileCutin, this.OnFinishedLoadStand);
			break;

		case CardData.RARITY.SR:
		case CardData.RARITY.UR:
			UITexture bgTex = base.transform.SafeFind("CharaBgTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref bgTex, this.m_leaderCardData.fileIconBG, this.OnFinishedLoadBg);
			break;
		}
	}

	private void OnFinishedLoadStand(UITexture tex_)
	{
		tex_.gameObject.SetActive(true);
	}

	private void OnFinishedLoadBg(UITexture tex_)
	{
		tex_.gameObject.SetActive(true);
	}
}
