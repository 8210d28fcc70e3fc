/*
 * Fetches per-player data and stores each result in fields of the shared UserStatus singleton:
 * login bonus, banners, story lists, character data, theatre decorations and spectators, and
 * friend lists. Each request method runs the same steps: it may return early, marks its named
 * request busy with setRequest(name, true) and builds a Hashtable of parameters. It then either
 * calls connectStd with an endpoint path, a callback and a timeout, or, when isNoHost is set,
 * fills the same fields at once from local NoHost data. The callback passes the error, HTTP code
 * and reconnect values to GetErrorResponce, and writes the data and clears the busy flag only when
 * that returns false. Callers can watch the request flag, or the field becoming non-null, to learn
 * when a result has arrived.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ionic.Zlib;
using System;

/// <summary>
/// リクエスト処理を纏めたクラス
/// </summary>
public partial class RequestManager : MonoSingleton<RequestManager> 
{
	#region ログインボーナス
	/// <summary>
	/// Unless _isForce is true, a non-null loginBonus means the bonus was already fetched, and the
	/// call does nothing. Unlike most requests here, _isLogin defaults to false.
	/// </summary>
	public void RequestPlayerLoginBonus( bool _isForce = false, bool _isUseCw = true, bool _isLogin = false )
	{
		if( _isForce == false )
		{
			if( Singleton<UserStatus>.GetInstance().loginBonus != null )
			{
				//一度ログインボーナスを取得している場合は取得しない
				return;
			}
		}
		
		// The busy flag is set before loginBonus is reset. Anything polling therefore sees both
		// the flag and the null field until the callback finishes.
		setRequest( "PlayerLoginBonus", true );
		//パスが通りやすいようにPlayerにNullを入れておく
		Singleton<UserStatus>.GetInstance().loginBonus = null;
		
		Dorbetor.Log.i( this.name + ": Request PlayerLoginBonus" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();

		// HTTPリクエスト開始
		string httpMethod = "login_bonus/get_list";
		// isNoHost switches every request in this file to local data with no network call. In that
		// mode the busy flag is set and cleared within the same call.
		if(!isNoHost)
		{
			connectStd<PlayerData.LoginBonusData>(httpMethod, request_params, _isLogin, (_dat, _err, _httpcode, _recon) => 
			{
				// GetErrorResponce returns false when there is no error. When it reports an error,
				// this callback changes neither loginBonus nor the busy flag, so the flag stays
				// set.
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					// The bonus is kept only when its list has at least one entry. A null or empty
					// list leaves loginBonus null, so the next non-forced call asks the server
					// again.
					if(_dat != null && _dat.bonusInfoList != null && _dat.bonusInfoList.Count > 0)
					{
						Singleton<UserStatus>.GetInstance().loginBonus = _dat;
						// When a bonus is stored, four follow-up requests run with their flags set
						// to true: player state, the present-box list with arguments 0 and 300,
						// the present count, and the present log with arguments 0 and 300.
						MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( true, true, true, true);//状態取得

						//プレゼントを取得する
						MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxList( 0, 300, true, true, true);
						//プレゼント数を取得する
						MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum(true, true, true);
						//ログを取得する
						MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxLog( 0, 300, true, true, true );

					}
					// As long as there was no error, the busy flag is cleared whether or not a
					// bonus was stored.
					setRequest( "PlayerLoginBonus", false);
				}
			}, 15);
		}
		else
		{
			// Offline mode builds the bonus from NoHostLoginBonusData without checking whether its
			// list is empty.
			Singleton<UserStatus>.GetInstance().loginBonus = new PlayerData.LoginBonusData();
			Singleton<UserStatus>.GetInstance().loginBonus.bonusInfoList = Singleton<NoHostLoginBonusData>.GetInstance().GetData();
			setRequest( "PlayerLoginBonus", false);
		}
	}
	#endregion

	#region バナー
	/// <summary>
	/// Same cache rule as the login bonus: a non-null bannerList ends a non-forced call early.
	/// </summary>
	public void RequestPlayerBannerList( bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		if( _isForce == false )
		{
			if( Singleton<UserStatus>.GetInstance().bannerList != null )
			{
				//一度取得している場合は取得しない
				return;
			}
		}
		
		setRequest( "PlayerBannerList", true );
		//パスが通りやすいようにPlayerにNullを入れておく
		Singleton<UserStatus>.GetInstance().bannerList = null;
		
		Dorbetor.Log.i( this.name + ": Request PlayerBannerList" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();
		
		// HTTPリクエスト開始
		string httpMethod = "news_info/banner_list";
		if(!isNoHost)
		{
			connectStd<List<PlayerData.BannerInfo>>(httpMethod, request_params, _isLogin, (_dat, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					// Whatever connectStd delivered is stored as is, with no null or empty check.
					Singleton<UserStatus>.GetInstance().bannerList = _dat;
					setRequest( "PlayerBannerList", false);
				}
			}, 15);
		}
		else
		{
			Singleton<UserStatus>.GetInstance().bannerList = Singleton<NoHostBannerData>.GetInstance().GetDataTableList();
			setRequest( "PlayerBannerList", false);
		}
	}
	#endregion

	#region ドラマ
	/// <summary>
	/// Loads the drama list, with the same non-null cache rule as the other list requests.
	/// </summary>
	public void RequestStoryDataList( bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		if( _isForce == false )
		{
			if( Singleton<UserStatus>.GetInstance().dramaList != null )
			{
				//一度取得している場合は取得しない
				return;
			}
		}
		
		setRequest( "StoryDataList", true );
		//パスが通りやすいようにPlayerにNullを入れておく
		Singleton<UserStatus>.GetInstance().dramaList = null;
		
		Dorbetor.Log.i( this.name + ": Request StoryDataList" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();
		
		// HTTPリクエスト開始
		string httpMethod = "story_data/get_story_data_list";
		if(!isNoHost)
		{
			// The reply is read as a whole UserStatus object, and only its dramaList is copied
			// into the singleton.
			connectStd<UserStatus>(httpMethod, request_params, _isLogin, (_dat, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					Singleton<UserStatus>.GetInstance().dramaList = _dat.dramaList;
					setRequest( "StoryDataList", false);
				}
			}, 15);
		}
		else
		{
			// Offline mode builds dummy drama data in code. It makes 4 main chapters of 5 episodes
			// and 10 event chapters of 10 episodes. It adds 7 character entries and one shared
			// entry for other characters.
			var drama = new DramaData();
			drama.MainDrama = new List<DramaData.ChapterData>();
			for(int i = 0; i < 4; ++i) {
				var chapter = new DramaData.ChapterData();
				chapter.number = i + 1;
				chapter.image = string.Empty;
				// The \\n sequences in these literals are a backslash followed by n, not line
				// breaks.
				chapter.text = "メインのドラマです。\\n" + chapter.number + "章\\nテスト\\nテスト\\nテスト\\nテスト";
				chapter.Episode = new List<DramaData.EpisodeData>();
				for(int j = 0; j < 5; j++){
					var ep = new DramaData.EpisodeData();
					// UnityEngine.Random.Range with int arguments excludes the upper bound, so
					// readCount is 0 to 19.
					ep.readCount = UnityEngine.Random.Range(0,20);
					// Main episode ids encode chapter and episode. Chapter index i = 1 and episode
					// index j = 2 give (1 + 1) * 100 + 2 + 1 = 203.
					ep.id = (i+1) * 100 + j + 1;
					ep.cardId = 0;
					ep.title = "EP." + (j + 1);
					ep.subtitle = (i + 1) + "章 " + (j + 1) + "話";
					ep.image = "backstage_bg";
					chapter.Episode.Add(ep);
				}
				drama.MainDrama.Add(chapter);
			}
			drama.EventDrama = new List<DramaData.ChapterData>();
			for(int i = 0; i < 10; ++i) {
				var chapter = new DramaData.ChapterData();
				chapter.number = i + 1;
				// The image suffix cycles from 1 to 4 through i % 4 + 1. Chapter index 5 gives 5 %
				// 4 + 1 = 2.
				chapter.image = "drama_image_eventselector_0" + ((i % 4) + 1).ToString();
				chapter.text = "2015." + chapter.number + ".15〜" + chapter.number + ".29\\n開催";
				chapter.Episode = new List<DramaData.EpisodeData>();
				for(int j = 0; j < 10; j++){
					var ep = new DramaData.EpisodeData();
					ep.readCount = UnityEngine.Random.Range(0,20);
					// Event, character and other-character episodes all use id 0; only main
					// episodes get distinct ids.
					ep.id = 0;
					ep.cardId = 0;
					ep.title = "EP." + (j + 1);
					ep.subtitle = "イベント" + (i + 1) + " その" + (j + 1);
					ep.image = "backstage_bg";
					chapter.Episode.Add(ep);
				}
				drama.EventDrama.Add(chapter);
			}
			drama.MainCharaDrama = new List<DramaData.CharaList>();
			// Each of the 7 character entries gets 10 main, 10 sub and 5 extra episodes.
			for(int i = 0; i < 7; ++i) {
				var chapter = new DramaData.CharaList();
				chapter.MainEpisode = new List<DramaData.EpisodeData>();
				for(int j = 0; j < 10; j++){
					var ep = new DramaData.EpisodeData();
					ep.readCount = UnityEngine.Random.Range(0,20);
					ep.id = 0;
					ep.cardId = 0;
					ep.title = "EP." + (j + 1);
					ep.subtitle = "恋愛エピソード、その" + (j + 1);
					ep.image = "backstage_bg";
					chapter.MainEpisode.Add(ep);
				}
				chapter.SubEpisode = new List<DramaData.EpisodeData>();
				for(int j = 0; j < 10; j++){
					var ep = new DramaData.EpisodeData();
					ep.readCount = UnityEngine.Random.Range(0,20);
					ep.id = 0;
					ep.cardId = 0;
					ep.title = "EP." + (j + 1);
					ep.subtitle = "サブエピソード、その" + (j + 1);
					ep.image = "backstage_bg";
					chapter.SubEpisode.Add(ep);
				}
				chapter.ExtEpisode = new List<DramaData.EpisodeData>();
				for(int j = 0; j < 5; j++){
					var ep = new DramaData.EpisodeData();
					ep.readCount = UnityEngine.Random.Range(0,20);
					ep.id = 0;
					ep.cardId = 0;
					ep.title = "EP." + (j + 1);
					ep.subtitle = "出会いエピソード、その" + (j + 1);
					ep.image = "backstage_bg";
					chapter.ExtEpisode.Add(ep);
				}
				drama.MainCharaDrama.Add(chapter);
			}
			drama.OtherCharaDrama = new DramaData.CharaList();
			// The other-character entry has no main episode list, so code reading it must allow
			// MainEpisode to be null.
			drama.OtherCharaDrama.MainEpisode = null;
			drama.OtherCharaDrama.SubEpisode = new List<DramaData.EpisodeData>();
			for(int i = 0; i < 32; ++i) {
				var chara = new DramaData.EpisodeData();
				chara.readCount = UnityEngine.Random.Range(0,20);
				chara.id = 0;
				// Sub entries get even card ids: i = 0 gives 10002 and i = 31 gives 10064.
				chara.cardId = 10000 + i * 2 + 2;
				chara.title = chara.cardId + "太郎";
				chara.subtitle = "もうエサとは呼ばせない";
				chara.image = "backstage_bg";
				drama.OtherCharaDrama.SubEpisode.Add(chara);
			}
			drama.OtherCharaDrama.ExtEpisode = new List<DramaData.EpisodeData>();
			for(int i = 0; i < 32; ++i) {
				var chara = new DramaData.EpisodeData();
				chara.readCount = UnityEngine.Random.Range(0,20);
				chara.id = 0;
				// Extra entries get the odd ids in between: i = 0 gives 10001 and i = 31 gives
				// 10063. The two lists therefore never share a card id.
				chara.cardId = 10000 + i * 2 + 1;
				chara.title = chara.cardId + "太郎";
				chara.subtitle = "エサと呼ばないで";
				chara.image = "backstage_bg";
				drama.OtherCharaDrama.ExtEpisode.Add(chara);
			}
			// The dummy data is assigned only once it is fully built, so dramaList goes straight
			// from null to the complete structure.
			Singleton<UserStatus>.GetInstance().dramaList = drama;
			setRequest( "StoryDataList", false);
		}
	}
	#endregion

	#region キャラクター図鑑
	/// <summary>
	/// Fetches the character list and also builds characterTable, a Hashtable keyed by each
	/// character id as a string, for lookups by id.
	/// </summary>
	public void RequestCharacterDataList( bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		if( _isForce == false )
		{
			if( Singleton<UserStatus>.GetInstance().characterList != null )
			{
				//一度取得している場合は取得しない
				return;
			}
		}
		
		setRequest( "CharacterDataList", true );
		//パスが通りやすいようにPlayerにNullを入れておく
		Singleton<UserStatus>.GetInstance().characterList = null;
		
		Dorbetor.Log.i( this.name + ": Request CharacterDataList" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();
		
		// HTTPリクエスト開始
		string httpMethod = "character_data/get_character_data_list";
		if(!isNoHost)
		{
			connectStd<List<CharacterData>>(httpMethod, request_params, _isLogin, (_dat, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					Singleton<UserStatus>.GetInstance().characterList = _dat;
					
					// The table is rebuilt from scratch on each successful load, so entries from
					// an earlier list do not remain. Hashtable.Add throws on a duplicate key, so
					// two characters with the same characterId would stop the loop with an
					// exception before the busy flag is cleared.
					Singleton<UserStatus>.GetInstance().characterTable = new Hashtable();
					foreach( CharacterData data in Singleton<UserStatus>.GetInstance().characterList )
					{
						Singleton<UserStatus>.GetInstance().characterTable.Add( data.characterId.ToString(), data );
					}
					
					setRequest( "CharacterDataList", false);
				}
			}, 15);
		}
		else
		{
			Singleton<UserStatus>.GetInstance().characterList = Singleton<NoHostCharacterData>.GetInstance().GetDataTableList();
			Singleton<UserStatus>.GetInstance().characterTable = new Hashtable();
			int index = 0;
			foreach( CharacterData data in Singleton<UserStatus>.GetInstance().characterList )
			{
				// Offline mode gives each character a lovelyLvNum that steps by 8 in list order:
				// 0, 8, 16 and so on.
				data.lovelyLvNum = index;
				index += 8;
				Singleton<UserStatus>.GetInstance().characterTable.Add( data.characterId.ToString(), data );
			}
			setRequest( "CharacterDataList", false);
		}
	}


	/// <summary>
	/// Sends a request to the profile-watch endpoint with no parameters. The boolean reply is not
	/// stored, and there is no cache check, so every call sends a request.
	/// </summary>
	public void RequestWatchCharaProfile( bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		setRequest( "RequestWatchCharaProfile", true );
		
		Dorbetor.Log.i( this.name + ": Request RequestWatchCharaProfile" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();
		
		// HTTPリクエスト開始
		string httpMethod = "character_data/watch_character_profile";
		if(!isNoHost)
		{
			connectStd<bool>(httpMethod, request_params, _isLogin, (_dat, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					setRequest( "RequestWatchCharaProfile", false);
				}
			}, 15);
		}
		else
		{
			setRequest( "RequestWatchCharaProfile", false);
		}
	}

	/// <summary>
	/// Loads the theatre talk lines for one character into that character's entry in characterList.
	/// The entry is found by list position _character_id - 1, so id 1 maps to index 0.
	/// characterList must already be loaded with at least _character_id entries.
	/// </summary>
	public void RequestCharacterDataTheatreTalk(int _character_id = 1, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		setRequest( "CharacterDataTheatreTalk", true );

		// In offline mode the whole character list is first reloaded from NoHostCharacterData,
		// which replaces any list loaded earlier. characterTable is not rebuilt here.
		if(isNoHost)
		{
			Singleton<UserStatus>.GetInstance().characterList = Singleton<NoHostCharacterData>.GetInstance().GetDataTableList();
		}
		Debug.Log("talk character id = " +_character_id);
		//パスが通りやすいようにClearしておく
		Singleton<UserStatus>.GetInstance().characterList[_character_id-1].theatreTalk = null;
		
		Dorbetor.Log.i( this.name + ": Request CharacterTheatreTalk" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();

		// The id sent to the server is the same one-based value used above to pick the list entry.
		request_params.Add("character_mst_id", _character_id);

		// HTTPリクエスト開始
		string httpMethod = "character_data/get_character_data_theatre_talk";
		if(!isNoHost)
		{
			connectStd<List<CharacterData.TheatreTalkInfo>>(httpMethod, request_params, _isLogin, (_dat, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{				
					// The closure captures _character_id, so the reply is written to the same
					// entry that was cleared before the request.
					Singleton<UserStatus>.GetInstance().characterList[_character_id-1].theatreTalk = _dat;
					setRequest( "CharacterDataTheatreTalk", false);
				}
			}, 15);
		}
		else
		{
			Singleton<UserStatus>.GetInstance().characterList[_character_id-1].theatreTalk = Singleton<NoHostCharacterData>.GetInstance().GetTalkList();
			setRequest( "CharacterDataTheatreTalk", false);
		}
	}
	#endregion
	

	#region シアター衣装






	/// <summary>
	/// シリーズ情報をリクエストする(2rd)
	/// </summary>
	/// <param name="_isForce"></param>
	/// <param name="_isUseCw"></param>
	/// <param name="_isLogin"></param>
	public void RequestSeriesData( bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		// A non-forced call returns early once seriesDataList is set.
		if( _isForce == false )
		{
			if( Singleton<UserStatus>.GetInstance().seriesDataList != null )
			{
				//一度取得している場合は取得しない
				return;
			}
		}
		
		setRequest( "SeriesData", true );
		//パスが通りやすいようにnullにしておく
		Singleton<UserStatus>.GetInstance().seriesDataList = null;
		
		Dorbetor.Log.i( this.name + ": Request SeriesData" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();
		
		// HTTPリクエスト開始
		string httpMethod = "theatre_avatar/get_series_list";
		if(!isNoHost)
		{
			// As with the drama list, the reply is read as a UserStatus and only seriesDataList is
			// taken from it.
			connectStd<UserStatus>(httpMethod, request_params, _isLogin, (_dat, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					Singleton<UserStatus>.GetInstance().seriesDataList = _dat.seriesDataList;

					setRequest( "SeriesData", false);
				}
			}, 15);
		}
		else
		{
			// Offline mode has no series data, so seriesDataList stays null after this branch and
			// a later non-forced call runs again.
			setRequest( "SeriesData", false);
		}
	}

	/// <summary>
	/// シアター衣装をリクエストする
	/// </summary>
	/// <param name="_isForce"></param>
	/// <param name="_isUseCw"></param>
	/// <param name="_isLogin"></param>
	public void RequestTheatreAvatar( bool _isForce = true, bool _isUseCw = true, bool _isLogin = true )
	{
		// _isForce defaults to true here. A call with false returns at once without checking any
		// cached list, so this method fetches only on forced calls.
		if( _isForce == false )
		{
			//強制でない場合は取得しない
			return;
		}
		
		setRequest( "TheatreAvatar", true );

		
		Dorbetor.Log.i( this.name + ": Request TheatreAvatar" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();

		// HTTPリクエスト開始
		string httpMethod = "theatre_avatar/get_avatar_list";
		if(!isNoHost)
		{
			connectStd<UserStatus>(httpMethod, request_params, _isLogin, (_dat, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					// Five decoration lists arrive in one UserStatus reply and replace the
					// player's own lists.
					Singleton<UserStatus>.GetInstance().stageList = _dat.stageList;
					Singleton<UserStatus>.GetInstance().floorList = _dat.floorList;
					Singleton<UserStatus>.GetInstance().wallList = _dat.wallList;
					Singleton<UserStatus>.GetInstance().chairList = _dat.chairList;
					Singleton<UserStatus>.GetInstance().interiorList = _dat.interiorList;

					//並び替え
					Singleton<UserStatus>.GetInstance().stageList.Reverse();
					// List.Reverse works in place, so each list ends up in the reverse of the
					// server order. Every list must be non-null here, or Reverse throws.
					Singleton<UserStatus>.GetInstance().floorList.Reverse();
					Singleton<UserStatus>.GetInstance().wallList.Reverse();
					Singleton<UserStatus>.GetInstance().chairList.Reverse();
					Singleton<UserStatus>.GetInstance().interiorList.Reverse();
					setRequest( "TheatreAvatar", false);
				}
			}, 30);	// 30秒タイムアウト
		}
		else
		{
			// Offline data comes from the NoHostAvatarData master tables and is not reversed, so
			// it keeps the table order.
			Singleton<UserStatus>.GetInstance().stageList = Singleton<NoHostAvatarData>.GetInstance().GetMstTableStageList();
			Singleton<UserStatus>.GetInstance().floorList = Singleton<NoHostAvatarData>.GetInstance().GetMstTableFloorList();
			Singleton<UserStatus>.GetInstance().wallList = Singleton<NoHostAvatarData>.GetInstance().GetMstTableWallList();
			Singleton<UserStatus>.GetInstance().chairList = Singleton<NoHostAvatarData>.GetInstance().GetMstTableChairList();
			Singleton<UserStatus>.GetInstance().interiorList = Singleton<NoHostAvatarData>.GetInstance().GetMstTableInteriorList();
			setRequest( "TheatreAvatar", false);
		}
	}
	
	/// <summary>
	/// フレンドのシアター衣装をリクエストする
	/// </summary>
	/// <param name="_isForce"></param>
	/// <param name="_isUseCw"></param>
	/// <param name="_isLogin"></param>
	public void RequestTheatreFriendAvatar( int _uid, bool _isForce = true, bool _isUseCw = true, bool _isLogin = true )
	{
		// Same rule as RequestTheatreAvatar: only forced calls fetch.
		if( _isForce == false )
		{
			//強制でない場合は取得しない
			return;
		}
		
		setRequest( "TheatreFriendAvatar", true );
		
		
		Dorbetor.Log.i( this.name + ": Request TheatreFriendAvatar" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();
		// friend_id selects whose decorations the server returns.
		request_params.Add("friend_id", _uid);
		// HTTPリクエスト開始
		string httpMethod = "theatre_avatar/get_friend_avatar_list";
		if(!isNoHost)
		{
			connectStd<UserStatus>(httpMethod, request_params, _isLogin, (_dat, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					// The friend's lists go into separate friend fields, so the player's own
					// stageList and the others stay untouched.
					Singleton<UserStatus>.GetInstance().friendStageList = _dat.stageList;
					Singleton<UserStatus>.GetInstance().friendFloorList = _dat.floorList;
					Singleton<UserStatus>.GetInstance().friendWallList = _dat.wallList;
					Singleton<UserStatus>.GetInstance().friendChairList = _dat.chairList;
					Singleton<UserStatus>.GetInstance().friendInteriorList = _dat.interiorList;
					
					//並び替え
					Singleton<UserStatus>.GetInstance().friendStageList.Reverse();
					// These lists are reversed in place, the same way as the player's own lists.
					Singleton<UserStatus>.GetInstance().friendFloorList.Reverse();
					Singleton<UserStatus>.GetInstance().friendWallList.Reverse();
					Singleton<UserStatus>.GetInstance().friendChairList.Reverse();
					Singleton<UserStatus>.GetInstance().friendInteriorList.Reverse();

					setRequest( "TheatreFriendAvatar", false);
				}
			}, 30);	// 30秒タイムアウト
		}
		else
		{
			// Offline mode gives the friend the same master tables as the player.
			Singleton<UserStatus>.GetInstance().friendStageList = Singleton<NoHostAvatarData>.GetInstance().GetMstTableStageList();
			Singleton<UserStatus>.GetInstance().friendFloorList = Singleton<NoHostAvatarData>.GetInstance().GetMstTableFloorList();
			Singleton<UserStatus>.GetInstance().friendWallList = Singleton<NoHostAvatarData>.GetInstance().GetMstTableWallList();
			Singleton<UserStatus>.GetInstance().friendChairList = Singleton<NoHostAvatarData>.GetInstance().GetMstTableChairList();
			Singleton<UserStatus>.GetInstance().friendInteriorList = Singleton<NoHostAvatarData>.GetInstance().GetMstTableInteriorList();
			setRequest( "TheatreFriendAvatar", false);
		}
	}
	
	/// <summary>
	/// 新規UniqueAvatarフラグを取得する
	/// </summary>
	/// <param name="_isForce"></param>
	/// <param name="_isUseCw"></param>
	/// <param name="_isLogin"></param>
	public void RequestTheatreIsNewAvatar( bool _isForce = true, bool _isUseCw = true, bool _isLogin = true )
	{
		// Only forced calls fetch.
		if( _isForce == false )
		{
			//強制でない場合は取得しない
			return;
		}
		
		// isNewAvatar is reset to false just after the busy flag is set. It reads false while the
		// request is in flight, and stays false if the request reports an error.
		setRequest( "TheatreIsNewAvatar", true );
		//パスが通りやすいようにfalseにしておく
		Singleton<UserStatus>.GetInstance().isNewAvatar = false;
		
		Dorbetor.Log.i( this.name + ": Request TheatreIsNewAvatar" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();

		// HTTPリクエスト開始
		string httpMethod = "theatre_avatar/is_new_avatar";
		if(!isNoHost)
		{
			connectStd<bool>(httpMethod, request_params, _isLogin, (_dat, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					Singleton<UserStatus>.GetInstance().isNewAvatar = _dat;
					
					setRequest( "TheatreIsNewAvatar", false);
				}
			}, 15);
		}
		else
		{
			// Offline mode always reports no new avatar.
			Singleton<UserStatus>.GetInstance().isNewAvatar = false;
			setRequest( "TheatreIsNewAvatar", false);
		}
	}
	#endregion
	

	#region シアター
	/// <summary>
	/// Fetches the spectator list without clearing visitorList first, so the old list stays
	/// readable until the reply replaces it. _isForce is not consulted.
	/// </summary>
	public void RequestGetTheatreSpectator( bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		setRequest( "GetTheatreSpectator", true );
		
		
		Dorbetor.Log.i( this.name + ": Request GetTheatreSpectator" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();
		
		// HTTPリクエスト開始
		string httpMethod = "theatre_visitor/get_spectator_list";
		if(!isNoHost)
		{
			connectStd<UserStatus>(httpMethod, request_params, _isLogin, (_dat, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					Singleton<UserStatus>.GetInstance().visitorList = _dat.visitorList;
					
					setRequest( "GetTheatreSpectator", false);
				}
			}, 15);
		}
		else
		{
			// Offline mode gives the get call and both update calls the same NoHostVisitorData
			// list.
			Singleton<UserStatus>.GetInstance().visitorList = Singleton<NoHostVisitorData>.GetInstance().GetDataTableList();
			setRequest( "GetTheatreSpectator", false);
		}
	}
	
	/// <summary>
	/// Sends the update request for the spectator list. visitorList is cleared first and stays null
	/// until a successful reply.
	/// </summary>
	public void RequestUpdateTheatreSpectator( bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		setRequest( "UpdateTheatreSpectator", true );
		//パスが通りやすいようにnullにしておく
		Singleton<UserStatus>.GetInstance().visitorList = null;
		
		Dorbetor.Log.i( this.name + ": Request UpdateTheatreSpectator" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();
		
		// HTTPリクエスト開始
		string httpMethod = "theatre_visitor/update_spectator_list";
		if(!isNoHost)
		{
			connectStd<UserStatus>(httpMethod, request_params, _isLogin, (_dat, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					Singleton<UserStatus>.GetInstance().visitorList = _dat.visitorList;
					// After a successful update, RequestPlayerBasic is called with true as its
					// first argument and with this call's _isUseCw and _isLogin. This happens
					// before the busy flag below is cleared.
					RequestPlayerBasic( true, _isUseCw, _isLogin );	//背景を返すため、セーブをする

					setRequest( "UpdateTheatreSpectator", false);
				}
			}, 30);	// 30秒タイムアウト
		}
		else
		{
			Singleton<UserStatus>.GetInstance().visitorList = Singleton<NoHostVisitorData>.GetInstance().GetDataTableList();
			setRequest( "UpdateTheatreSpectator", false);
		}
	}

	/// <summary>
	/// Updates the spectators of the friend identified by uid_. The result goes into the same
	/// visitorList used for the player's own theatre, so it replaces that list.
	/// </summary>
	public void RequestUpdateFriendTheatreSpectator( int uid_, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		setRequest( "UpdateFriendTheatreSpectator", true );
		//パスが通りやすいようにnullにしておく
		Singleton<UserStatus>.GetInstance().visitorList = null;
		
		Dorbetor.Log.i( this.name + ": Request UpdateFriendTheatreSpectator" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();
		
		request_params.Add("friend_id", uid_);
		// HTTPリクエスト開始
		string httpMethod = "theatre_visitor/update_friend_spectator_list";
		if(!isNoHost)
		{
			connectStd<UserStatus>(httpMethod, request_params, _isLogin, (_dat, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					Singleton<UserStatus>.GetInstance().visitorList = _dat.visitorList;
					// Logs the index of each visitor whose visitorType is not 0. The list itself
					// is stored unchanged above.
					foreach(var v in _dat.visitorList)
					{
						if(v.visitorType != 0)
							Debug.Log("friend set index = " +v.index);
					}
					setRequest( "UpdateFriendTheatreSpectator", false);
				}
			}, 15);
		}
		else
		{
			Singleton<UserStatus>.GetInstance().visitorList = Singleton<NoHostVisitorData>.GetInstance().GetDataTableList();
			setRequest( "UpdateFriendTheatreSpectator", false);
		}
	}

	/// <summary>
	/// Fetches the decoration deck at _deckIndex and stores it in theatreDeck. There is no cache
	/// check.
	/// </summary>
	public void RequestTheatreAvatarDeckData( int _deckIndex = 0, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest( "TheatreAvatarDeckData", true );
		
		Dorbetor.Log.i( this.name + ": Request TheatreAvatarDeckData" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();
		request_params.Add( "deck_index", _deckIndex);
		// HTTPリクエスト開始
		string httpMethod = "theatre_avatar/get_avatar_deck_data";
		if(!isNoHost)
		{
			connectStd<UserStatus>(httpMethod, request_params, _isLogin, (_dat, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					Singleton<UserStatus>.GetInstance().theatreDeck = _dat.theatreDeck;
					setRequest( "TheatreAvatarDeckData", false);
				}
			}, 15);
		}
		else
		{
			Singleton<UserStatus>.GetInstance().theatreDeck = Singleton<NoHostTheatreDeckData>.GetInstance().GetDeckData();
			setRequest( "TheatreAvatarDeckData", false);
		}
	}
	public void RequestTheatreFriendAvatarDeckData( int _friendId, int _deckIndex = 0, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest( "TheatreFriendAvatarDeckData", true );
		
		Dorbetor.Log.i( this.name + ": Request TheatreFriendAvatarDeckData" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();
		request_params.Add( "deck_index", _deckIndex);
		// Both deck_index and friend_id are sent, selecting one deck of one friend.
		request_params.Add( "friend_id", _friendId);
		// HTTPリクエスト開始
		string httpMethod = "theatre_avatar/get_friend_avatar_deck_data";
		if(!isNoHost)
		{
			connectStd<UserStatus>(httpMethod, request_params, _isLogin, (_dat, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					// The friend's deck overwrites the same theatreDeck field that
					// RequestTheatreAvatarDeckData fills. After this call theatreDeck no longer
					// holds the player's own deck.
					Singleton<UserStatus>.GetInstance().theatreDeck = _dat.theatreDeck;
					setRequest( "TheatreFriendAvatarDeckData", false);
					// Logs the stored deck's chairId after the busy flag has already been cleared.
					Debug.Log("Request Set = " +Singleton<UserStatus>.GetInstance().theatreDeck.chairId);
				}
			}, 15);
		}
		else
		{
			// Offline mode returns the same NoHostTheatreDeckData deck for every friend and deck
			// index.
			Singleton<UserStatus>.GetInstance().theatreDeck = Singleton<NoHostTheatreDeckData>.GetInstance().GetDeckData();
			setRequest( "TheatreFriendAvatarDeckData", false);
		}
	}
	#endregion




	#region フレンド
	/// <summary>
	/// Loads the friend list with the usual cache rule. _isDeleteNew is sent as is_delete_new on
	/// every request that goes out.
	/// </summary>
	public void RequestPlayerFriends( bool _isDeleteNew = false ,bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		if( _isForce == false )
		{
			if( Singleton<UserStatus>.GetInstance().playerFriends != null )
			{
				//一度取得している場合は取得しない
				return;
			}
		}
		
		setRequest( "PlayerFriends", true );
		//パスが通りやすいようにPlayerにNullを入れておく
		Singleton<UserStatus>.GetInstance().playerFriends = null;
		
		Dorbetor.Log.i( this.name + ": Request PlayerFriends" );

		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();
		request_params.Add("is_delete_new", _isDeleteNew);
		
		// HTTPリクエスト開始
		string httpMethod = "friend_data/get_friend_data_list";
		if(!isNoHost)
		{
			// The reply is deserialized straight into a list of PlayerData.Friend and stored
			// without further checks.
			connectStd<List<PlayerData.Friend>>(httpMethod, request_params, _isLogin, (_datas, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					Singleton<UserStatus>.GetInstance().playerFriends = _datas;
					setRequest( "PlayerFriends", false);
				}
			}, 15);
		}
		else
		{
			List<PlayerData.Friend> friendList = new List<PlayerData.Friend>();
			// Offline mode makes 20 dummy friends through GetDummyFriend, with indexes 1 to 20
			// inclusive.
			for(int index = 1; index <= 20; ++index)
			{
				var dummyFriend = GetDummyFriend(index);
				friendList.Add(dummyFriend);
			}

			Singleton<UserStatus>.GetInstance().playerFriends = friendList;
			setRequest( "PlayerFriends", false);
		}
	}

	/// <summary>
	/// Loads the friend accept list into playerAcceptFriends, with the same cache rule and
	/// is_delete_new parameter as RequestPlayerFriends.
	/// </summary>
	public void RequestPlayerAcceptFriends( bool _isDeleteNew = false,bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		if( _isForce == false )
		{
			if( Singleton<UserStatus>.GetInstance().playerAcceptFriends != null )
			{
				//一度取得している場合は取得しない
				return;
			}
		}
		
		setRequest( "PlayerAcceptFriends", true );
		//パスが通りやすいようにPlayerにNullを入れておく
		Singleton<UserStatus>.GetInstance().playerAcceptFriends = null;
		
		Dorbetor.Log.i( this.name + ": Request PlayerAcceptFriends" );
		// リクエストパラメータ登録
		Hashtable request_params = new Hashtable();
		request_params.Add("is_delete_new", _isDeleteNew);
		
		// HTTPリクエスト開始
		string httpMethod = "friend_data/get_friend_accept_list";
		if(!isNoHost)
		{
			connectStd<List<PlayerData.Friend>>(httpMethod, request_params, _isLogin, (_datas, _err, _httpcode, _recon) => 
			{
				if ( GetErrorResponce ( _err, _httpcode, _recon, _isUseCw, httpMethod ) == false )
				{
					Singleton<UserStatus>.GetInstance().playerAcceptFriends = _datas;
					setRequest( "PlayerAcceptFriends", false);
					// After a successful load, and once this request's busy flag is cleared,
					// RequestPlayerBadgeState is called with false, true, false.
					RequestPlayerBadgeState ( false, true, false );
				}
			}, 15);
		}
		else
		{
			List<PlayerData.Friend> friendList = new List<PlayerData.Friend>();
			// Offline mode makes 10 dummy friends with indexes 1 to 10, the same indexes as the
			// first 10 entries of the offline friend list.
			for(int index = 1; index <= 10; ++index)
			{
				var dummyFriend = GetDummyFriend(index);
				friendList.Add(dummyFriend);
			}
			
			Singleton<UserStatus>.GetInstance().playerAcceptFriends = friendList;
			setRequest( "PlayerAcceptFriends", false);
		}
	}




	#endregion
}
