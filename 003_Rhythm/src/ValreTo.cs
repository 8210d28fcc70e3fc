/*
 * Game-wide helpers backed by the UserStatus and MasterStatus singletons and by AdxSoundManager.
 * They find the main deck's leader card (deck card index 1) by matching the deck's cardDataId
 * against the player's card stock, and build card lists for a deck number. They map asset types to
 * display names and icon names, play BGM, sound effects and voices, and compute a card's bond
 * gauge scale from its revol master thresholds. Two pieces of state persist across calls: the name
 * of the BGM playing now, and a static random character id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//--- 共通で使用する汎用処理
public class ValreTo : Singleton<ValreTo>
{
    /// <summary>
    /// Splits a total second count into days, hours, minutes and seconds, and keeps the original
    /// total in fullSecond.
    /// </summary>
    public class GameTime
    {
        public const int SEC_DAY = 86400;
        public const int SEC_HOURS = 3600;
        public const int SEC_MINUTE = 60;

        public int day;
        public int hours;
        public int minute;
        public int second;
        public int fullSecond;

        public GameTime()
        {
        }

        public GameTime(
            int day_,
            int hours_,
            int minute_,
            int second_,
            int fullSecond_)
        {
            day = day_;
            hours = hours_;
            minute = minute_;
            second = second_;
            fullSecond = fullSecond_;
        }

        /// <summary>
        /// Each unit is taken with integer division, and the remainder is passed to the next
        /// smaller unit. For example, 90061 gives 1 day, 1 hour, 1 minute and 1 second.
        /// </summary>
        public GameTime(int second_)
        {
            fullSecond = second_;
            day = second_ / SEC_DAY;
            second_ %= SEC_DAY;
            hours = second_ / SEC_HOURS;
            second_ %= SEC_HOURS;
            minute = second_ / SEC_MINUTE;
            second_ %= SEC_MINUTE;
            second = second_;
        }
    }

    /// <summary>
    /// Static, so every instance shares one value. It stays 1 until SetRandomReaderCharacterId
    /// runs.
    /// </summary>
    static int m_randomReaderCharacterId = 1;

	/// <summary>
	/// Name last passed to PlayBGM or PlayBGMStrong, used so PlayBGM can skip restarting the same
	/// track.
	/// </summary>
	private string playNow = null;

    public void TestLogin()
    {
        Boot.enableHost(true);
        Boot.InitByIP( "http",  "10.25.144.31" );
    }

    public void TestLoginLocal()
    {
        Boot.enableHost(true);
        Boot.InitByIP( "http",  "127.0.0.1" );
    }

    /// <summary>
    /// 現在時刻を取得する
    /// </summary>
    /// <returns></returns>
    public static DateTime GetNowTime()
    {
        // Converts the Unix time from the player's basic status into a local DateTime.
        return Utility.UnixTime2LocalDateTime( Singleton<UserStatus>.GetInstance().playerBasic.now() );
    }

    /// <summary>
    /// UnityEngine.Random.Range with int arguments excludes the upper bound, so 13 yields ids 1
    /// through 12.
    /// </summary>
    public void SetRandomReaderCharacterId()
    {
        // 対象キャラクターIDは「1～12」
        m_randomReaderCharacterId = UnityEngine.Random.Range( 1, 13 );
    }

    public int GetRandomReaderCharacterId()
    {
        return m_randomReaderCharacterId;
    }

    //＠プレイヤーリーダーのキャラクターIDを取得する
    /// <summary>
    ///     [共通メソッド] プレイヤーリーダーのキャラクターIDを取得する(ローカル）
    /// </summary>
    public int GetLeaderCharacterId( ref string ext_ )
    {
        // The search is decks, then the MAIN deck, then the card at index 1, then the stock card
        // with the same dataId. It returns 1 when any step finds nothing.
        if( null != Singleton<UserStatus>.GetInstance().playerDecks )
        {
            foreach( DeckData deck in Singleton<UserStatus>.GetInstance().playerDecks )
            {
                if( DeckData.TYPE.MAIN == deck.mainFlg )
                {
                    foreach( DeckData.DeckDetail detail in deck.cardList )
                    {
                        if( 1 == detail.index )
                        {
                            foreach( CardData card in Singleton<UserStatus>.GetInstance().cardStock )
                            {
                                if( card.dataId == detail.cardDataId )
                                {
                                    // ext_ is written only for a UR card with a non-empty SD asset
                                    // name. Otherwise the caller's value stays as it was, while
                                    // the character id is still returned.
                                    if( CardData.RARITY.UR == card.rarity && null != card.sdCharaAssetName && card.sdCharaAssetName != String.Empty )
                                    {
                                        ext_ = card.sdCharaAssetName;
                                    }
                                    return card.characterId;
                                }
                            }
                        }
                    }
                }
            }
        }
        return 1;
    }

    //＠プレイヤーリーダーのCardDataを取得する
    /// <summary>
    ///     [共通メソッド] プレイヤーリーダーのCard情報を取得する(ローカル)
    /// </summary>
    public CardData GetLeaderCardData()
    {
        // Same leader search as GetLeaderCharacterId, but it returns the CardData itself, or logs
        // an error and returns null when none is found.
        if( null != Singleton<UserStatus>.GetInstance().playerDecks )
        {
            foreach( DeckData deck in Singleton<UserStatus>.GetInstance().playerDecks )
            {
                if( DeckData.TYPE.MAIN != deck.mainFlg )
                {
                    continue;
                }

                foreach( DeckData.DeckDetail detail in deck.cardList )
                {
                    if( 1 != detail.index )
                    {
                        continue;
                    }

                    foreach( CardData card in Singleton<UserStatus>.GetInstance().cardStock )
                    {
                        if( card.dataId != detail.cardDataId )
                        {
                            continue;
                        }

                        return card;
                    }
                }
            }
        }

        Debug.LogError( "Leader Cast Card is Not Found." );
        return null;
    }

    /// <summary>
    ///     [共通メソッド] ローカルのデッキ情報からユーザーマスタIDで取得する
    /// </summary>
    /// <param name="deckNo_"></param>
    /// <returns></returns>
    public List<CardData> GetDeckCardList(int deckNo_)
    {
        // Never returns null. The list is empty when there are no decks or no deck has index
        // deckNo_.
        List<CardData> retCard = new List<CardData>();

        if (null != Singleton<UserStatus>.GetInstance().playerDecks)
        {
            foreach (DeckData deck in Singleton<UserStatus>.GetInstance().playerDecks)
            {
                // Every deck whose index equals deckNo_ contributes, not just the first one.
                if (deck.index != deckNo_)
                {
                    continue;
                }

                foreach (DeckData.DeckDetail detail in deck.cardList)
                {
                    // Cards are added in deck slot order. A slot whose dataId matches several
                    // stock cards adds each of them.
                    foreach (CardData card in Singleton<UserStatus>.GetInstance().cardStock)
                    {
                        if (card.dataId != detail.cardDataId)
                        {
                            continue;
                        }

                        retCard.Add(card);
                    }
                }
            }
        }

        return retCard;
    }

    //＠プレイヤーリーダーのマスタIDを取得する
    /// <summary>
    ///     [共通メソッド] プレイヤーリーダーのマスタIDを取得する
    /// </summary>
    public int GetReaderMasterId()
    {
        // Same leader search as above, but it returns mstId, or -1 when no leader card is found.
        if (null != Singleton<UserStatus>.GetInstance().playerDecks)
        {
            foreach (DeckData deck in Singleton<UserStatus>.GetInstance().playerDecks)
            {
                if (DeckData.TYPE.MAIN == deck.mainFlg)
                {
                    foreach (DeckData.DeckDetail detail in deck.cardList)
                    {
                        if (1 == detail.index)
                        {
                            foreach (CardData card in Singleton<UserStatus>.GetInstance().cardStock)
                            {
                                if (card.dataId == detail.cardDataId)
                                {
                                    return card.mstId;
                                }
                            }
                        }
                    }
                }
            }
        }

        return -1;
    }

    //＠メインデッキのマスタIDを取得する
    public List<CardData> GetMainDeckMasterId()
    {
        // Returns the card list of the first MAIN deck through GetDeckCardList. Unlike that
        // method, this returns null when there are no decks or no MAIN deck.
        List<CardData> retCard = null;
        if (null != Singleton<UserStatus>.GetInstance().playerDecks)
        {
            foreach (DeckData deck in Singleton<UserStatus>.GetInstance().playerDecks)
            {
                if (DeckData.TYPE.MAIN == deck.mainFlg)
                {
                    retCard = GetDeckCardList(deck.index);
                    break;
                }
            }
        }

        return retCard;
    }

    /// <summary>
    /// [共通メソッド] ローカルのマスタから、アイコンとかに表示する名前を取得する
    /// </summary>
    /// <param name="type_"></param>
    /// <param name="mstId_"></param>
    /// <returns></returns>
    public string GetNameFromLocalMaster(AssetData.TYPE type_, int mstId_,bool isAbstraction=false)
    {
        // Master-backed types (ITEM, CARD, BACKSTAGE, AVATAR, AGREE) return the master's name.
        // When the lookup gives null they break out to "unknown type". The other listed types
        // return a fixed label, and any type with no case also gets "unknown type".
        switch (type_)
        {
            case AssetData.TYPE.ITEM:
                {
                    MasterData.AssetMst asset = Singleton<MasterStatus>.GetInstance().GetAssetMst(mstId_);

                    if (asset != null)
                    {
                        return asset.name;
                    }

                    break;
                }

            case AssetData.TYPE.CARD:
                {
					MasterData.CardMst card = Singleton<MasterStatus>.GetInstance().GetCardMst(mstId_);

                    if (card != null)
                    {
                        // With isAbstraction set, only the rarity is shown, taken from
                        // rarity_name. For example, rarity 3 gives "キャスト(SR)".
                        return isAbstraction ? "キャスト(" + rarity_name[card.rarity] +")" : card.name;
                    }

                    break;
                }

            case AssetData.TYPE.GACHA:
                {
                    return "ガチャpt";
                }

            case AssetData.TYPE.EXP:
                {
                    return "経験値";
                }

            case AssetData.TYPE.MONEY:
                {
                    return "夢石";
                }

            case AssetData.TYPE.EMOTIONAL:
                {
                    return "☆";
                }

            case AssetData.TYPE.FRIENDLY:
                {
                    return "親密度";
                }

            case AssetData.TYPE.LOVELY:
                {
                    return "ラブpt";
                }

            case AssetData.TYPE.BACKSTAGE:
                {
					MasterData.BackstagePresentMst back = Singleton<MasterStatus>.GetInstance().GetBackstagePresentMst( mstId_ );

                    if (back != null)
                    {
                       return back.name;
                    }

                    break;
                }

            case AssetData.TYPE.EVENT:
                {
                    return "イベントポイント";
                }
                
            case AssetData.TYPE.STAMINA:
                {
                    return "ＡＰ";
                }

            case AssetData.TYPE.TICKET:
                {
                    return "引換券";
                }
				
			case AssetData.TYPE.AVATAR:
				{
					MasterData.TheatreAvatarMst cnst = Singleton<MasterStatus>.GetInstance().GetTheatreAvatarMst (mstId_);
					
					if (cnst != null) {
						return cnst.name;
					}
					
					break;
				}
            
            case AssetData.TYPE.AGREE:
                {
                    MasterData.UserAgree cnst = Singleton<MasterStatus>.GetInstance().GetUserAgree(mstId_);
                    
                    if (cnst != null)
                    {
                        return cnst.name;
                    }

                    break;
                }

            case AssetData.TYPE.EVENT_TICKET:
                {
                    return "イベントチケット";
                }

            case AssetData.TYPE.HOME_FRAME:
                {
                    MasterData.HomeFrameMst frame = Singleton<MasterStatus>.GetInstance().GetHomeFrame(mstId_);

                    return frame.name;
                }
        }

        return "unknown type";
    }

    /// <summary>
    /// [共通メソッド] カードの"N","R","SR","UR"で文字列を返す
    /// </summary>
    /// <returns></returns>
    public string GetCardRarityString(AssetData.Asset asset_)
    {
        // Non-card assets get a fixed label. Card assets index rarity_name by the master rarity,
        // so 1 gives "N" and 4 gives "UR".
        if (asset_.AssetType != AssetData.TYPE.CARD)
        {
            return "カード以外のアセット";
        }

		MasterData.CardMst card = Singleton<MasterStatus>.GetInstance().GetCardMst(asset_.assetId);
        
        return rarity_name[card.rarity];
    } 

    /// <summary>
    /// [共通メソッド] ローカルのマスタから、アイコンとかに表示する名前を取得する
    /// </summary>
    /// <param name="type_"></param>
    /// <param name="mstId_"></param>
    /// <returns></returns>
    public string GetAssetNameFromLocalMaster(AssetData.TYPE type_, int mstId_)
    {
        // Returns icon or image names instead of display names. The master-backed types fall back
        // to "unknown type" when their lookup returns null.
        switch (type_)
        {
            case AssetData.TYPE.ITEM:
                {
					MasterData.AssetMst asset = Singleton<MasterStatus>.GetInstance().GetAssetMst(mstId_);

                    if (asset != null)
                    {
                        return asset.image;
                    }

                    break;
                }

            case AssetData.TYPE.CARD:
                {
                    // Cards have no icon name here, so an empty string is returned.
                    return string.Empty;
                }

            case AssetData.TYPE.GACHA:
                {
                    return "item_gachapt";
                }

            case AssetData.TYPE.EXP:
                {
                    return "item_exp";
                }

            case AssetData.TYPE.MONEY:
                {
                    return "item_s_1001";
                }

            case AssetData.TYPE.EMOTIONAL:
                {
                    return "item_ep";
                }

            case AssetData.TYPE.FRIENDLY:
                {
                    return "item_partner";
                }

            case AssetData.TYPE.LOVELY:
                {
                    return "item_love";
                }

            case AssetData.TYPE.BACKSTAGE:
                {
					MasterData.BackstagePresentMst back = Singleton<MasterStatus>.GetInstance().GetBackstagePresentMst( mstId_ );

                    if (back != null)
                    {
                        return back.image;
                    }

                    break;
                }

            case AssetData.TYPE.EVENT:
                {
                    return "item_eventpt";
                }

            case AssetData.TYPE.STAMINA:
                {
                    return "item_dummy";
                }

            case AssetData.TYPE.TICKET:
                {
                    return "item_coupon";
                }

			case AssetData.TYPE.AVATAR:
			{
				MasterData.TheatreAvatarMst avatar = Singleton<MasterStatus>.GetInstance().GetTheatreAvatarMst( mstId_ );
				
				if (avatar != null) {
					return avatar.unityasset;
				}
				
				break;
			}

            case AssetData.TYPE.AGREE:
                {
                    return "pchara_s_00";
                }

            case AssetData.TYPE.EVENT_TICKET:
                {
                    // The icon name is "item_event_" plus a prefix that EventDataAccessor.Utill
                    // derives from the event manager id.
                    return "item_event_" + EventDataAccessor.Utill.ManagerMstID2TicketIconNamePrefix(mstId_);
                }
        }

        return "unknown type";
    }

	// 追加ここから--------------------
	
	//＠BGMの再生
	public void PlayBGM(string name_)
	{
		// Asking for the track already recorded in playNow does nothing, so calling this every
		// frame or on every screen entry does not restart the music.
		if( playNow == name_ )
		{
			return;
		}

		AdxSoundManager.GetInstance(true).PlayBgm(name_, true);
		playNow = name_;
	}

	public void PlayBGMStrong(string name_)
	{
		// Always calls PlayBgm, even for the current track, and still records the name so a later
		// PlayBGM can skip it.
		AdxSoundManager.GetInstance(true).PlayBgm(name_, true);
		playNow = name_;
	}

	public CriAtomExPlayback? PlaySE(string name_, AdxSoundManager.CueSheetType cueSheet_ = AdxSoundManager.CueSheetType.COMMON_SE, bool isLoop_ = false )
	{
		// Returns null while the sound manager is not ready, so callers must handle a missing
		// playback handle. Otherwise the cue from cueSheet_ (COMMON_SE by default) is played.
		if ( false == AdxSoundManager.GetInstance(true).IsReady )
		{
			return null;
		}
		return AdxSoundManager.GetInstance(true).PlayAdx(cueSheet_, name_, isLoop_);
	}

	public CriAtomExPlayback? PlayVoice(int charaId_, int voiceId_ )
	{
		if (false == AdxSoundManager.GetInstance(true).IsReady)
		{
			return null;
		}
		
		// Same readiness check as PlaySE, then passes the character and voice ids with the fixed
		// "sv_" argument.
		return AdxSoundManager.GetInstance(true).PlayVoice(charaId_, voiceId_,"sv_");
	}

	/// <summary>
	/// Name and rarity of a UserAgree master entry, copied out together with its id.
	/// </summary>
	public class EVENT_TITLE_INFO
	{
		public int agreeId;
		public string name;
		public int rarity;
	}
	
	public EVENT_TITLE_INFO GetEventTitleInfo(int agreeId_)
	{

		MasterData.UserAgree agree = Singleton<MasterStatus>.GetInstance().GetUserAgree(agreeId_);
		
		// agreeId_ must exist in the master, because a null agree makes the name copy throw.
		EVENT_TITLE_INFO info = new global::ValreTo.EVENT_TITLE_INFO ();

		info.agreeId = agreeId_;
		info.name = agree.name;
		info.rarity = agree.rarity;
		
		return info;
	}

	/// <summary>
	/// Index 0 is empty so the card rarity values 1 to 4 can index N, R, SR and UR directly.
	/// </summary>
	private string[] rarity_name = { string.Empty, "N", "R", "SR", "UR" };

	public bool IsSetRevolCard()
	{
		// Only the first list entry is checked for 0. A null list, an empty list or a leading 0
		// all count as no revol card being set.
		if (Singleton<UserStatus>.GetInstance().playerState.revolCardIdList == null ||
           Singleton<UserStatus>.GetInstance().playerState.revolCardIdList.Count == 0 ||
            Singleton<UserStatus>.GetInstance().playerState.revolCardIdList [0] == 0) //0が混じっていることもあるので…
		{
			return false;
		}

		return true;
	}

	public float GetKizunaGageScale(CardData card_)
	{
        // This placeholder object is replaced inside SetKizunaParam through the ref parameter.
        KizunaParam kizunaParam = new KizunaParam();
        Debug.Log("Order Revol Mst : " + card_.mstId);
        SetKizunaParam(ref kizunaParam, card_.awakeOriginalId);
		
		float scale = 0.0f;
		
        // halfIndex counts from 1, hence the minus one. The maximum is the last non-zero threshold
        // in the list.
        int halftIndex = kizunaParam.kizunaList[kizunaParam.halfIndex - 1];
        int maxIndex   = kizunaParam.kizunaList[kizunaParam.kizunaList.Count - 1];

        // The first half of the gauge is the bond count over the half threshold, capped at 1.
        float half_gage = (float)card_.kizunaNum / (float)halftIndex;

        if( half_gage > 1.0f)
        {
            half_gage = 1.0f;
        }

        float max_gage = 0.0f;

        // The second half fills only for an awakened card that has reached the half threshold. For
        // example, with thresholds [100,200,300,400] and halfIndex 2, the half threshold is 200
        // and the maximum is 400. A bond count of 300 gives a first half of 1 and a second half of
        // 100/200 = 0.5.
        if (card_.awake > 0 && card_.kizunaNum >= halftIndex)
        {
            max_gage = (float)(card_.kizunaNum - halftIndex) / (float)(maxIndex - halftIndex);

            if( max_gage > 1.0f )
            {
                max_gage = 1.0f;
            }
        }

        // Averaging the halves gives 0 to 1. The example above gives 0.75, and the same card
        // unawakened stops at 0.5.
        scale = (half_gage + max_gage) / 2.0f;
		
		return scale;
	}

    /// <summary>
    /// halfIndex is a 1-based position into kizunaList, and kizunaList holds the non-zero bond
    /// thresholds in master column order.
    /// </summary>
    public class KizunaParam
    {
        public int halfIndex = 0;
        public List<int> kizunaList = null;
    }

    /// <summary>
    /// Takes the parameter by ref because it assigns a new object that the caller must see.
    /// </summary>
    private void SetKizunaParam(ref KizunaParam kizunaParam_, int cardMstId_)
    {
        kizunaParam_ = new KizunaParam();
        // Looked up by the card's awakeOriginalId, which is also the key GetKizunaMax uses.
        MasterData.CardRevolMst cardRevolMst = Singleton<MasterStatus>.GetInstance().GetCardRevolMst(cardMstId_);
        kizunaParam_.halfIndex = cardRevolMst.half_index;
        kizunaParam_.kizunaList = new List<int>();

        // Zero thresholds are skipped, so a later column moves to an earlier list position.
        // halfIndex is copied as-is and is not adjusted for the skipped columns.
        if (cardRevolMst.kizuna_1 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_1); }
        if (cardRevolMst.kizuna_2 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_2); }
        if (cardRevolMst.kizuna_3 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_3); }
        if (cardRevolMst.kizuna_4 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_4); }
        if (cardRevolMst.kizuna_5 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_5); }
        if (cardRevolMst.kizuna_6 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_6); }
        if (cardRevolMst.kizuna_7 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_7); }
        if (cardRevolMst.kizuna_8 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_8); }
        if (cardRevolMst.kizuna_9 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_9); }
        if (cardRevolMst.kizuna_10 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_10); }
        if (cardRevolMst.kizuna_11 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_11); }
        if (cardRevolMst.kizuna_12 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_12); }
        if (cardRevolMst.kizuna_13 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_13); }
        if (cardRevolMst.kizuna_14 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_14); }
        if (cardRevolMst.kizuna_15 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_15); }
        if (cardRevolMst.kizuna_16 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_16); }
        if (cardRevolMst.kizuna_17 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_17); }
        if (cardRevolMst.kizuna_18 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_18); }
        if (cardRevolMst.kizuna_19 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_19); }
        if (cardRevolMst.kizuna_20 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_20); }
        if (cardRevolMst.kizuna_21 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_21); }
        if (cardRevolMst.kizuna_22 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_22); }
        if (cardRevolMst.kizuna_23 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_23); }
        if (cardRevolMst.kizuna_24 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_24); }
        if (cardRevolMst.kizuna_25 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_25); }
        if (cardRevolMst.kizuna_26 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_26); }
        if (cardRevolMst.kizuna_27 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_27); }
        if (cardRevolMst.kizuna_28 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_28); }
        if (cardRevolMst.kizuna_29 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_29); }
        if (cardRevolMst.kizuna_30 != 0) { kizunaParam_.kizunaList.Add(cardRevolMst.kizuna_30); }
    }

    /// <summary>
    /// Returns the maximum from the same revol master that the gauge uses, as computed by
    /// CardRevolMst.GetActualMaxValue.
    /// </summary>
    public int GetKizunaMax(CardData card_)
    {
        MasterData.CardRevolMst cardRevolMst = Singleton<MasterStatus>.GetInstance().GetCardRevolMst(card_.awakeOriginalId);

        return cardRevolMst.GetActualMaxValue();
    }

// 追加ここまで--------------------
}
