/*
 * Applies paged responses for the home and theatre scenes to the shared UserStatus singleton. Each
 * handler first passes errors to GetErrorResponce and stops if it returns true. Otherwise it
 * copies only the sections whose flag is set in the response's connection object, and leaves the
 * other stored values as they were. Sections are applied in a fixed order, so a later section can
 * rely on an earlier one; for example, the character ranking is attached to a player state stored
 * just before it. When the response sets isApiFinish, setRequest is called with false; otherwise
 * the next page is requested with the index incremented and the other flags passed on unchanged.
 */
using System;
using System.Linq;
using UnityEngine;

public partial class RequestManager : MonoSingleton<RequestManager> {
	/// <summary>
	/// Shape of a typed request callback: the decoded data, an error object, the HTTP status code
	/// and a Reconnector, which the handlers here only forward to GetErrorResponce.
	/// </summary>
	public delegate void StdCallback<DataType>(DataType data, ErrorResponse err, int status_code, Reconnector recon);
	public delegate void Reconnector();

	/// <summary>
	/// Handles one page of home scene data. The first four parameters match StdCallback. sendTime
	/// is stamped on the player basics, and _index, _isForce, _isUseCw and _isLogin are passed on
	/// when the next page is requested.
	/// </summary>
	private void onRequestCompleted_GetHomeData(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon, bool _isUseCw , string strMethod , int sendTime , int _index , bool _isForce , bool _isLogin) {
		if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
		{
			return;
		}
		// sendTime is written into the response object before that object is stored, so the stored
		// playerBasic carries it as localTime.
		if ( _dat.homeSceneConnection.playerBasic )
		{
			_dat.playerBasic.localTime = sendTime;
			Singleton<UserStatus>.GetInstance().playerBasic = _dat.playerBasic;
		}
		if ( _dat.homeSceneConnection.playerState )
		{
			Singleton<UserStatus>.GetInstance().playerState = _dat.playerState;
			// Each menu entry is also registered through SetMenuSdInfo; a null menuInfoList skips
			// this step.
			if (_dat.playerState.menuInfoList != null)
			{
				foreach (MenuSdInfoCtrl.MenuSdInfo menuInfo in _dat.playerState.menuInfoList)
				{
					Singleton<UserStatus>.GetInstance().SetMenuSdInfo(menuInfo);
				}
			}
		}
		// This block runs after the playerState block, so when both flags are set the ranking
		// lands on the newly stored state. It expects a stored playerState to exist, and it also
		// replaces playerDetail with a fresh empty Detail.
		if ( _dat.homeSceneConnection.characterList )
		{
			Singleton<UserStatus>.GetInstance().playerState.lovelyRanking = _dat.characterList;
			Singleton<UserStatus>.GetInstance().playerDetail = new PlayerData.Detail();
		}
		if ( _dat.homeSceneConnection.sdCommercialDataList )
		{
			Singleton<UserStatus>.GetInstance().SetSdCommercialDataList(_dat.sdCommercialDataList);
		}
		if ( _dat.homeSceneConnection.commercialStroryData )
		{
			// The stored value is cleared first, so a flagged section with no data, or with an id
			// of 0, leaves no story stored.
			Singleton<UserStatus>.GetInstance().commercialStroryData = null;
			if (_dat.commercialStroryData != null && _dat.commercialStroryData.id != 0)
			{
				Singleton<UserStatus>.GetInstance().commercialStroryData = _dat.commercialStroryData;
			}
		}
		if ( _dat.homeSceneConnection.playerAcceptFriends )
		{
			Singleton<UserStatus>.GetInstance().playerAcceptFriends = _dat.playerAcceptFriends;
		}
		// Unlike the other sections, this list is not gated by a connection flag. It is stored
		// whenever the response carries one, and a null list keeps the old value.
		if (_dat.bingoCardInfoList != null)
		{
			Singleton<UserStatus>.GetInstance().bingoCardInfoList = _dat.bingoCardInfoList;
		}
		if ( _dat.homeSceneConnection.characterTalk )
		{
			// The leader comes from this response's playerState if present, else from the stored
			// one, else 0. Character ids map to list positions minus one: leader 3 sets
			// characterList[2], while 0 or less skips the talk.
			int leaderChar = (_dat.playerState != null)? _dat.playerState.leaderCharacter
			               :((Singleton<UserStatus>.GetInstance().playerState != null)? Singleton<UserStatus>.GetInstance().playerState.leaderCharacter :0);
			if (leaderChar > 0)
			{
				Singleton<UserStatus>.GetInstance().characterList[leaderChar-1].theatreTalk = _dat.characterTalk;
			}
		}
		if ( _dat.homeSceneConnection.badgeInfo )
		{
			// The badge info held before this response is kept so it can be passed to update on
			// the new object after the swap; null means nothing was held.
			PlayerData.BadgeInfo orderStatus = null;
			if (Singleton<UserStatus>.GetInstance().badgeInfo != null) orderStatus = Singleton<UserStatus>.GetInstance().badgeInfo;
			if (orderStatus != null) Debug.Log ("hold order badge state : " 
			                                    + orderStatus.backstage + " : " 
			                                    + orderStatus.musical + " : " 
			                                    + orderStatus.story + " : " 
			                                    + orderStatus.friend + " : " 
			                                    + orderStatus.avatar + " : " 
			                                    + orderStatus.collection_tree + " : " 
			                                    + orderStatus.present + " : " 
			                                    + orderStatus.awake + " : " 
			                                    + orderStatus.force_news + " : " 
			                                    +orderStatus.mission_quest + " : " 
			                                    +orderStatus.mission_quest_new + " : " 
			                                    +orderStatus.mission_quest_beginner );
			Debug.Log ("dat badge check : backstage " + _dat.badgeInfo.backstage);
			Debug.Log ("dat badge check : musical " + _dat.badgeInfo.musical);
			Debug.Log ("dat badge check : story " + _dat.badgeInfo.story);
			Debug.Log ("dat badge check : friend " + _dat.badgeInfo.friend);
			Debug.Log ("dat badge check : avatar " + _dat.badgeInfo.avatar);
			Debug.Log ("dat badge check : collection_tree " + _dat.badgeInfo.collection_tree);
			Debug.Log ("dat badge check : present " + _dat.badgeInfo.present);
			Debug.Log ("dat badge check : awake " + _dat.badgeInfo.awake);
			Debug.Log ("dat badge check : force_news " + _dat.badgeInfo.force_news);
			Debug.Log ("dat badge check : mission_quest " + _dat.badgeInfo.mission_quest);
			Debug.Log ("dat badge check : mission_quest_new " + _dat.badgeInfo.mission_quest_new);
			Debug.Log ("dat badge check : mission_quest_beginner " + _dat.badgeInfo.mission_quest_beginner);
			Singleton<UserStatus>.GetInstance().badgeInfo = _dat.badgeInfo;
			Singleton<UserStatus>.GetInstance().badgeInfo.update(orderStatus);
		}
		if (_dat.homeSceneConnection.loginBonus)
		{
			// The login bonus is kept only when bonusInfoList has at least one entry; a null bonus
			// or an empty list clears it.
			if (_dat.loginBonus != null && _dat.loginBonus.bonusInfoList != null && _dat.loginBonus.bonusInfoList.Count > 0)
			{
				Singleton<UserStatus>.GetInstance().loginBonus = _dat.loginBonus;
			}
			else
			{
				Singleton<UserStatus>.GetInstance().loginBonus = null;
			}
			
			// When a bonus was stored, follow-up requests refresh the player state and the present
			// box list, count and log, each with the fixed arguments shown.
			if (Singleton<UserStatus>.GetInstance().loginBonus != null)
			{
				// Card, deck and pictorial lists are also requested again when the bonus carries
				// cardRevolData whose CheckCardList returns false.
				if (_dat.loginBonus.cardRevolData != null && !_dat.loginBonus.cardRevolData.CheckCardList())
				{
					Debug.Log("cardRevolData No CardList");
					MonoSingleton<RequestManager>.GetInstance().RequestCardList(false, true, true);
					MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(false, true, true);
					MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(false, true, true);
				}
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxList(0, 300, true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum(true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxLog(0, 300, true, true, true);
			
			}
		}
		// This section and the four after it each clear their stored value first, so a flagged
		// section with null data removes what was held.
		if (_dat.homeSceneConnection.campaignBoostData)
		{
			Singleton<UserStatus>.GetInstance().campaignBoostData = null;
			if (_dat.campaignBoostData != null)
			{
				Singleton<UserStatus>.GetInstance().campaignBoostData = _dat.campaignBoostData;
			}
		}
		if (_dat.homeSceneConnection.limitedOfferData)
		{
			Singleton<UserStatus>.GetInstance().limitedOfferData = null;
			if (_dat.limitedOfferData != null)
			{
				Singleton<UserStatus>.GetInstance().limitedOfferData = _dat.limitedOfferData;
				// The end time is derived through MakeEndUnixTime on each newly stored offer
				// object.
				Singleton<UserStatus>.GetInstance().limitedOfferData.MakeEndUnixTime();
			}
		}
		if (_dat.homeSceneConnection.homeInfomationData)
		{
			Singleton<UserStatus>.GetInstance().homeInfomationData = null;
			if (_dat.homeInfomationData != null)
			{
				Singleton<UserStatus>.GetInstance().homeInfomationData = _dat.homeInfomationData;
			}
		}
		if (_dat.homeSceneConnection.homeSceneData)
		{
			Singleton<UserStatus>.GetInstance().homeSceneData = null;
			if (_dat.homeSceneData != null)
			{
				Singleton<UserStatus>.GetInstance().homeSceneData = _dat.homeSceneData;
			}
		}
		if (_dat.homeSceneConnection.membershipBonusData)
		{
			Singleton<UserStatus>.GetInstance().membershipBonusData = null;
			if (_dat.membershipBonusData != null)
			{
				Singleton<UserStatus>.GetInstance().membershipBonusData = _dat.membershipBonusData;
			}
		}
		// Only the final page calls setRequest. Every other page requests the next one with _index
		// pre-incremented; for example, page 0 leads to RequestHomeSceneData(1, ...).
		if (_dat.isApiFinish)
		{
			setRequest("GetHomeData", false);
		}
		else
		{
			RequestHomeSceneData(++_index, _isForce, _isUseCw,_isLogin);
		}
	}
	/// <summary>
	/// Same flow as the home handler, but it reads the theatreSceneConnection flags and adds the
	/// theatre sections.
	/// </summary>
	private void onRequestCompleted_GetTheatreSceneData(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon, bool _isUseCw , string strMethod , int sendTime , int _index , bool _isForce , bool _isLogin) {
		if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
		{
			return;
		}
		if ( _dat.theatreSceneConnection.playerBasic )
		{
			_dat.playerBasic.localTime = sendTime;
			Singleton<UserStatus>.GetInstance().playerBasic = _dat.playerBasic;
		}
		if ( _dat.theatreSceneConnection.playerState )
		{
			Singleton<UserStatus>.GetInstance().playerState = _dat.playerState;
			if (_dat.playerState.menuInfoList != null)
			{
				foreach (MenuSdInfoCtrl.MenuSdInfo menuInfo in _dat.playerState.menuInfoList)
				{
					Singleton<UserStatus>.GetInstance().SetMenuSdInfo(menuInfo);
				}
			}
		}
		if ( _dat.theatreSceneConnection.characterList )
		{
			Singleton<UserStatus>.GetInstance().playerState.lovelyRanking = _dat.characterList;
			Singleton<UserStatus>.GetInstance().playerDetail = new PlayerData.Detail();
		}
		if ( _dat.theatreSceneConnection.stageList )
		{
			Singleton<UserStatus>.GetInstance().stageList = _dat.stageList;
			// List<T>.Reverse works in place on the stored list, so the stored order is the
			// reverse of the server's. This applies to the stage, floor, wall, chair and interior
			// lists: [A, B, C] becomes [C, B, A], and TheatreDeckData index lookups then see C at
			// 0.
			Singleton<UserStatus>.GetInstance().stageList.Reverse();
		}
		if ( _dat.theatreSceneConnection.floorList )
		{
			Singleton<UserStatus>.GetInstance().floorList = _dat.floorList;
			Singleton<UserStatus>.GetInstance().floorList.Reverse();
		}
		if ( _dat.theatreSceneConnection.wallList )
		{
			Singleton<UserStatus>.GetInstance().wallList = _dat.wallList;
			Singleton<UserStatus>.GetInstance().wallList.Reverse();
		}
		if ( _dat.theatreSceneConnection.chairList )
		{
			Singleton<UserStatus>.GetInstance().chairList = _dat.chairList;
			Singleton<UserStatus>.GetInstance().chairList.Reverse();
		}
		if ( _dat.theatreSceneConnection.interiorList )
		{
			Singleton<UserStatus>.GetInstance().interiorList = _dat.interiorList;
			Singleton<UserStatus>.GetInstance().interiorList.Reverse();
		}
		if ( _dat.theatreSceneConnection.theatreDeck )
		{
			Singleton<UserStatus>.GetInstance().theatreDeck = _dat.theatreDeck;
		}
		if ( _dat.theatreSceneConnection.visitorList )
		{
			Singleton<UserStatus>.GetInstance().visitorList = _dat.visitorList;
		}
		if ( _dat.theatreSceneConnection.characterTalk )
		{
			int leaderChar = (_dat.playerState != null)? _dat.playerState.leaderCharacter
			               :((Singleton<UserStatus>.GetInstance().playerState != null)? Singleton<UserStatus>.GetInstance().playerState.leaderCharacter :0);
			if (leaderChar > 0)
			{
				Singleton<UserStatus>.GetInstance().characterList[leaderChar-1].theatreTalk = _dat.characterTalk;
			}
		}
		if ( _dat.theatreSceneConnection.playerFriends )
		{
			Singleton<UserStatus>.GetInstance().playerFriends = _dat.playerFriends;
		}
		if ( _dat.theatreSceneConnection.isNewAvatar )
		{
			Singleton<UserStatus>.GetInstance().isNewAvatar = _dat.isNewAvatar;
		}
		if ( _dat.theatreSceneConnection.cheerStampList )
		{
			Singleton<UserStatus>.GetInstance().cheerStampList = _dat.cheerStampList;
		}
		if ( _dat.theatreSceneConnection.cheerStampAssetList )
		{
			Singleton<UserStatus>.GetInstance().cheerStampAssetList = _dat.cheerStampAssetList;
		}
		if ( _dat.theatreSceneConnection.giftCharList )
		{
			Singleton<UserStatus>.GetInstance().giftCharList = _dat.giftCharList;
		}
		if ( _dat.theatreSceneConnection.badgeInfo )
		{
			// Same badge swap as the home handler: the previously held badge, possibly null, is
			// passed to update on the new one.
			PlayerData.BadgeInfo heldBadge = Singleton<UserStatus>.GetInstance().badgeInfo;
			if (heldBadge != null)
			{
				Debug.Log ("hold order badge state : "
				           + heldBadge.backstage + " : "
				           + heldBadge.musical + " : "
				           + heldBadge.story + " : "
				           + heldBadge.friend + " : "
				           + heldBadge.avatar + " : "
				           + heldBadge.collection_tree + " : "
				           + heldBadge.present + " : "
				           + heldBadge.awake + " : "
				           + heldBadge.force_news + " : "
				           + heldBadge.mission_quest + " : "
				           + heldBadge.mission_quest_new + " : "
				           + heldBadge.mission_quest_beginner );
			}
			PlayerData.BadgeInfo newBadge = _dat.badgeInfo;
			Debug.Log ("dat badge check : backstage " + newBadge.backstage);
			Debug.Log ("dat badge check : musical " + newBadge.musical);
			Debug.Log ("dat badge check : story " + newBadge.story);
			Debug.Log ("dat badge check : friend " + newBadge.friend);
			Debug.Log ("dat badge check : avatar " + newBadge.avatar);
			Debug.Log ("dat badge check : collection_tree " + newBadge.collection_tree);
			Debug.Log ("dat badge check : present " + newBadge.present);
			Debug.Log ("dat badge check : awake " + newBadge.awake);
			Debug.Log ("dat badge check : force_news " + newBadge.force_news);
			Debug.Log ("dat badge check : mission_quest " + newBadge.mission_quest);
			Debug.Log ("dat badge check : mission_quest_new " + newBadge.mission_quest_new);
			Debug.Log ("dat badge check : mission_quest_beginner " + newBadge.mission_quest_beginner);
			Singleton<UserStatus>.GetInstance().badgeInfo = newBadge;
			Singleton<UserStatus>.GetInstance().badgeInfo.update(heldBadge);
		}

		if ( _dat.isApiFinish )
		{
			setRequest("GetTheatreSceneData", false);
		}
		else
		{
			// Later pages are requested through RequestTheatreSceneData, with the same index
			// increment as the home handler.
			RequestTheatreSceneData(++_index, _isForce, _isUseCw,_isLogin);
		}
	}
	

	/// <summary>
	/// Callback types that name the finished request method; the failure callback also carries its
	/// ErrorResponse.
	/// </summary>
	public delegate void onRequestCompletedCallback(string _method);
	public delegate void onRequestFailedCallback(string _method, ErrorResponse _error);
}
