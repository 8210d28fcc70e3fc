/*
 * One cell of the per-cast rate list. Init copies a lineup entry into the rate labels, the pickup
 * and notice icons and the card thumbnail, and SetDragScrollView then lets the thumbnail drag the
 * list. A second rate line, when present, also raises the rate background to 48. SetDragScrollView
 * reads that height for the collider, so it belongs after Init.
 */
using UnityEngine;

/// <summary>
/// ガチャ情報画面:キャストごとの提供割合.
/// </summary>
public class GachaLineupRateCard : MonoBehaviour
{
	#region Public
	public CardThumbnail cardThumbnail;
	public UILabel rateText1;
	public UILabel rateText2;
	public UISprite iconPickup;
	public UISprite iconNotice;
	public UISprite iconNoticeAndPickup;
	public UISprite rateBG;
	#endregion
	#region Private Member
	private GachaRateData.CardLineupData cardLineupData;
	#endregion

	#region Public Method

	public void Init(int _index, GachaRateData.CardLineupData _cardLineupData, CardThumbnailInterface _interface)
	{
		cardLineupData = _cardLineupData;
		// With null data nothing is set and the labels, icons and thumbnail keep their previous
		// state.
		if (cardLineupData != null)
		{
			rateText1.text = cardLineupData.RateString;
			if (_cardLineupData.IsNextRateExist)
			{
				rateText2.text = cardLineupData.Rate2String;
				rateText2.gameObject.SetActive(true);
				rateBG.height = 48;
			}
			rateBG.enabled = true;
			iconPickup.enabled = cardLineupData.IsPickupCard;
			iconNotice.enabled = cardLineupData.IsNoticeLineupCard;
			iconNoticeAndPickup.enabled = cardLineupData.IsNoticeAndPickupCard;
			InitCardThumbnail(_index, cardLineupData.id, _interface, cardLineupData.IsLevelMax);
		}
	}
	
	public void SetDragScrollView(UIScrollView _scrollView)
	{
		// Each call adds another UIDragScrollView to the thumbnail, so this should run once per
		// cell.
		if (cardThumbnail != null)
		{
			// UIDragScrollViewを追加.
			UIDragScrollView drag = cardThumbnail.gameObject.AddComponent<UIDragScrollView>();
			drag.scrollView = _scrollView;
			BoxCollider collider = cardThumbnail.gameObject.GetComponent<BoxCollider>();
			if (collider != null)
			{
				// The collider covers the 120-square thumbnail plus the rate background: a 48-high
				// background gives 120 by 168.
				collider.size = new Vector3(120, 120+rateBG.height, 1);
			}
		}
	}

	#endregion

	#region Private Method
	private void InitCardThumbnail(int _index, int _cardMstId, CardThumbnailInterface _interface, bool _isLevelMax)
	{
		if (cardThumbnail != null)
		{
			CardData cardData = Singleton<UserStatus>.GetInstance().GetCloneCardPictorial(_cardMstId);
            // A level-max entry is raised to max level here and, through isDispLevel below, shown
            // with its level.
            if (_isLevelMax && cardData != null)
            {
                cardData.SetLevelMaxCast();
            }
			CardThumbnail.CardThumbnailInitParam init = new CardThumbnail.CardThumbnailInitParam(_index, cardData);
			init.isUseNumber = false;
			init.isDispLevel = _isLevelMax;
			cardThumbnail.Init(init);
			// The thumbnail is initialised even when no card is found for the id; its name,
			// interface and icons are only set when one is found.
			if (cardData != null)
			{
				cardThumbnail.gameObject.name = _index.ToString();
				cardThumbnail.SetInterface(_interface);
				cardThumbnail.SettingIcon(false, _index, false);
			}
		}
	}
	#endregion
}
