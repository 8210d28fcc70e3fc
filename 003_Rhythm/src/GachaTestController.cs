/*
 * Builds gacha effect data from six popup menus, plays it as a coroutine on m_animeCtrl, and
 * separately shows a new-character animation. StartGacha and StartNewCast both hide the control
 * panel, which is the parent object of m_popupList[0]. FinishAnime is handed to PlayGacha as its
 * callback and shows the panel again. Update shows it once a click comes after the new-character
 * animation has stopped. Indices 0 to 5 of m_popupList are read, so all six entries must be
 * assigned.
 */
using System;
using UnityEngine;

/// <summary>
/// ガチャテスト用コントローラ.
/// </summary>
public class GachaTestController : MonoBehaviour
{
	public GachaAnimeController m_animeCtrl;
	public GameObject m_newCastAnimePrefab;
	
	public UIPopupList[] m_popupList = new UIPopupList[6];
	public Texture dispTexture;
	
	private GameObject m_newCastAnime;

	public void StartGacha()
	{
		GachaEffectData effectData = new GachaEffectData();
		
		// Index 0 is the rarity for the specific card and index 1 is for the rest; if the popup
		// value matches no case, both keep the enum's zero value.
		CardData.RARITY[] cardRarity = new CardData.RARITY[2];
		bool isRandom = false;
		
		//カードレアリティ設定.
		switch(m_popupList[0].value)
		{
		case "UR": 
			cardRarity[0] = CardData.RARITY.UR;
			cardRarity[1] = CardData.RARITY.R;
			break;
		case "SR": 
			cardRarity[0] = CardData.RARITY.SR;
			cardRarity[1] = CardData.RARITY.R;
			break;
		case "R": 
			cardRarity[0] = CardData.RARITY.R;
			cardRarity[1] = CardData.RARITY.R;
			break;
		case "N&R": 
			cardRarity[0] = CardData.RARITY.R;
			cardRarity[1] = CardData.RARITY.N;
			break;
		case "N": 
			cardRarity[0] = CardData.RARITY.N;
			cardRarity[1] = CardData.RARITY.N;
			break;
		case "Random": 
			isRandom = true;
			break;
		}
		
		//ガチャエフェクトタイプ設定.
		switch(m_popupList[5].value)
		{
		case "Free": 
			effectData.effectType = GachaEffectData.EffectType.All;
			break;
		case "Jewel": 
			effectData.effectType = GachaEffectData.EffectType.Solo;
			break;
		}
		
		//ボードハイカラー.
		effectData.isBoardHighColor = m_popupList[1].value == "Board-ON";
		
		//集中線設定.
		effectData.mekuriEffectType = int.Parse(m_popupList[2].value);
		
		// int.Parse throws if the popup text is not numeric.
		int cardNum = int.Parse(m_popupList[4].value);
		for(int i = 0 ; i < cardNum ; i++)
		{
			bool isSpecificCard = i == (cardNum / 2);
			// This overrides the middle-card test, so every card counts as specific: non-random
			// draws all take cardRarity[0], and the spot flag depends only on its other
			// conditions.
			isSpecificCard = true; //とりあえず全ガチャ演出でスポット確認したい人もいるらしいので。
			
			CardData.RARITY cardData = CardData.RARITY.N;
			if(isRandom == true)
			{
				// The int overload excludes the upper bound, so the cast value is 1, 2, 3 or 4.
				cardData = (CardData.RARITY)UnityEngine.Random.Range(1, 5);
			}
			else
			{
				cardData = isSpecificCard ? cardRarity[0] : cardRarity[1];
			}
			
			// The first argument counts down; for example, cardNum 3 gives 3, 2, 1. Spot is set
			// only for non-random draws of Solo type (the Jewel option) with Spot-ON selected.
			effectData.cardEffectData.Add(GachaCardEffectData.GetDummy(
				cardNum - i,
				cardData,
				!isRandom && isSpecificCard && effectData.effectType == GachaEffectData.EffectType.Solo && m_popupList[3].value == "Spot-ON"
			));
		}

		StartCoroutine(m_animeCtrl.PlayGacha(effectData, FinishAnime));
		
		//コントロールパネル非表示.
		m_popupList[0].transform.parent.gameObject.SetActive(false);
	}
	
	private void FinishAnime()
	{
		m_popupList[0].transform.parent.gameObject.SetActive(true);
	}

	//新キャラ通知.
	public void StartNewCast()
	{
		m_newCastAnime = (GameObject)Instantiate(m_newCastAnimePrefab);
		m_newCastAnime.transform.parent = this.transform;
		m_newCastAnime.transform.localPosition = Vector3.zero;
		m_newCastAnime.transform.localScale = Vector3.one;
		m_newCastAnime.transform.Find("CharaN").GetComponent<UITexture>().mainTexture = dispTexture;
		m_newCastAnime.transform.Find("CharaB").GetComponent<UITexture>().mainTexture = dispTexture;
		m_newCastAnime.gameObject.SetActive(true);
		
		//コントロールパネル非表示.
		m_popupList[0].transform.parent.gameObject.SetActive(false);
	}
	
	void Update ()
	{
		// A click removes the animation only after it has stopped playing.
		if(Input.GetMouseButtonDown(0) && m_newCastAnime != null)
		{
			if(m_newCastAnime.animation.isPlaying == false)
			{
				Destroy(m_newCastAnime);
				//コントロールパネル表示.
				m_popupList[0].transform.parent.gameObject.SetActive(true);
			}
		}
	}
}
