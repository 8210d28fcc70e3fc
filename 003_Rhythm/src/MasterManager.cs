/*
 * Loads the game's master tables by type, either from a local cache or from the server, and passes
 * the decoded rows to setters on the MasterStatus singleton. A batch update walks the version
 * master list held by MasterStatus and asks RequestMasterRecode for each type. That switch picks
 * the row class and setter and calls RequestOrderMst, or calls RequestOrderMstSub through
 * reflection for event tables. Both go through connectMaster, which reads the cached text or
 * downloads it. JsonNormalize then reshapes the column and row payload so NewJSON can decode it.
 * The raw decrypted text is cached in PreviewLabs.PlayerPrefs under one key per type and flushed
 * on pause and quit. RequestManager's NowMasterUpdate flag and per-request flags are shared with
 * the rest of the program, and the version master has to be loaded before a batch update has
 * anything to walk.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorbetor;
/// <summary>
/// As a MonoSingleton this class can run the batch update as a coroutine, and it receives Unity's
/// pause and quit messages, which it uses to flush the cache.
/// </summary>
public class MasterManager : MonoSingleton<MasterManager> {
	/// <summary>
	/// Each value is sent to the server as master_mst_id and becomes the suffix of that master's
	/// cache key. Batch updates also recover the type by casting VersionMaster.id, so a value must
	/// equal the id the version master reports. Changing a value points the type at a different
	/// cache entry.
	/// </summary>
	public enum MASTER_TYPE
	{
		NONE							= 0,
		VERSION_MASTER					= 1,
		COMMON_NG_WORD					= 1000,
		SERIES_MST						= 1100,			// シリーズ管理
													
		CARD_MST						= 10000,			// カードマスタ
		CARD_GROUP						= 10001,			// カードグループマスタ
		CARD_GROW_TYPE					= 10002,			// カードの強化の計算に使用するパラメータ
		CARD_FUTION_CASH				= 10003,			// カードの合成にかかるコスト
		CARD_FUTION_SYSTEM				= 10004,			// カードの合成に関する設定
		CARD_COMBINE_GROUP				= 10005,			// カードのコンバインに関する核となる設定
		CARD_COPYRIGHT_GROUP			= 10006,			// コピーライト管理
													
		CARD_SKILL_MST					= 10100,			// スキルマスタ
		CARD_SKILL_DETAIL				= 10101,			// スキルに応じた効果マスター
		CARD_SKILL_GROW_TYPE			= 10102,			// スキルの強化の計算に使用するパラメータ
													
		CARD_DECK_RANK					= 10200,			//!< デッキランクマスタ (DECK_RANK)
		CARD_DECK_NICKNEME_MST			= 10300,			// デッキニックネーム効果
		CARD_DECK_NICKNEME_TERMS		= 10301,			// デッキニックネーム付与条件
													
		CARD_LEADER_SKILL_MST			= 10400,			//!< リーダースキルマスタ
		CARD_LEADER_SKILL_DETAIL		= 10401,			//!< リーダースキル効果
													
		CARD_COMMON_SYSTEM_MST			= 10500,			//!< カード共通定数マスタ
													
		CARD_REVOL_MST					= 10600,			 // フォルテッシモマスタ

		THEATRE_AVATAR_MST				= 30000,			// アバターマスタ
		THEATRE_AVATAR_SALE				= 30001,			// アバター出現率関連
		THEATRE_AVATAR_TERMS			= 30002,			// アバター出現条件
													
		THEATRE_CHEER_GROUP				= 30100,			//!< 応援ゲージ毎報酬テーブル
		THEATRE_CHEER_MANAGER			= 30101,			// ヴォーカルコール報酬テーブルの管理
		THEATRE_CHEER_DROPITEM			= 30102,			// ヴォーカルコールで出る報酬テーブル
													
		THEATRE_HARVEST_SYSTEM			= 30200,			// 収穫システム
		THEATRE_HARVEST_GROUP			= 30201,          //!< 収穫グループ
		THEATRE_HARVEST_MANAGER			= 30202,          //!< 収穫マネージャー
		THEATRE_HARVEST_DROPITEM		= 30203,          //!< 収穫ドロップアイテム、
													
		THEATRE_SD_CHAR_DRESS_MANAGER	= 30300,			// SDコス
		THEATRE_SD_CHAR_DRESS_TERMS		= 30301,			// SDコス出現条件
		THEATRE_SD_CHAR_TALK_MANAGER	= 30400,			// SDキャラクターのセリフ
		THEATRE_SD_CHAR_TALK_TERMS		= 30401,			// SDセリフ出現条件
		THEATRE_SKILL					= 30500,			//!< シアタースキル
		THEATRE_SPECTATOR_POSTION		= 30600,			//!< POSTIONマスター

		BACKSTAGE_MST					= 40000,			// バックステージマスタ
		BACKSTAGE_GROUP					= 40001,			//!< バックステージグループ
		BACKSTAGE_SYSTEM				= 40002,			//!< バックステージシステム
													
		BACKSTAGE_PRESENT_MST			= 40100,			//!< おみやげ
		BACKSTAGE_PRESENT_REACTION		= 40101,			//!< おみやげリアクション
		BACKSTAGE_PRESENT_TERMS			= 40102,			//!< おみやげ親密度変動条件
													
		BACKSTAGE_TALK					= 40200,			//!< バックステージトーク
													
		BACKSTAGE_VISIT					= 40300,          //!< バックステージ訪問条件

		USER_DATA_SYSTEM				= 50000,			// ユーザーレベルマスタ
		USER_DATA_LV					= 50100,			// ユーザーステータス成長

		PERFORM_MST						= 60000,          //!< 公演マスタ
		PERFORM_SYSTEM					= 60001,          //!< 公演システムマスタ
		PERFORM_TERMS					= 60002,          //!< 公演スコア条件マスタ
		PERFORM_MUSICAL_GROUP			= 60003,			//!< 公演グループマスタ
		PERFORM_CLEAR_VOICE				= 60004,			// 公演お祝いメッセージ
													
		PERFORM_REWARD_DROP				= 60100,			//!< ドロップアイテムテーブルマスタ
		PERFORM_REWARD_ITEM				= 60101,          //!< ドロップアイテムマスタ
		PERFORM_REWARD_CLEAR_MANAGER	= 60102,          //!< クリア報酬管理マスタ
		PERFORM_REWARD_COMBO_MANAGER	= 60103,          //!< コンボ報酬管理マスタ
		PERFORM_REWARD_DEFAULT_MANAGER	= 60104,          //!< 基礎パフォーマンス管理マスタ
		PERFORM_REWARD_FULL_MANAGER		= 60105,          //!< フルコンボ管理マスタ
		PERFORM_REWARD_MC_MANAGER		= 60106,          //!< MC基礎報酬管理マスタ
		PERFORM_REWARD_RANK_MANAGER		= 60107,          //!< 報酬ランク管理マスタ
													
		PERFORM_TENSION_LOTTERY			= 60200,			//!< テンション抽選条件
		PERFORM_TENSION_MANAGER			= 60201,			//!< テンション管理

		PERFORM_DRESS_BONUS				= 60402,			//!< 衣装ボーナスマスタ
		PERFORM_PUBLICLY_MC_CARD		= 60500,			// 公演MCカードマスター
		PERFORM_TENSION					= 60600,			//!< テンションボーナスマスタ
		PERFORM_PUBLICLY_COMBO_REWARD_BOOST = 60700,		// 公演コンボ報酬 回数ブースト報酬マスタ
		PERFORM_PUBLICLY_COMBO_REWARD_RATE = 60701,		// 公演コンボ報酬 ドロップボックス抽選マスタ

		QUEST_MANAGER					= 70000,			// クエストマネージャ
		QUEST_CONTENTS					= 70001,			//!< クエスト
													
		QUEST_CLEAR_TERMS				= 70100,			//!< クエスト条件
		QUEST_CLEAR_REWARD				= 70101,			//!< クエスト報酬
		QUEST_CLEAR_UNLOCK				= 70102,			// クエスト解放報酬

		STORY_SYSTEM					= 80000,			// ストーリー
		STORY_MAIN						= 80100,			//!< ストーリーメイン
		STORY_NEWBIE					= 80101,			// 追加ストーリー・新人編
		STORY_MEMBER					= 80102,			// 追加ストーリー・メンバー編
		STORY_LOVELY					= 80103,			// 追加ストーリー・らぶほん
		STORY_BACKSTAGE 				= 80104,			//!< ストーリー楽屋
        STORY_EVENT                     = 80105,          //!< ストーリーイベント
        STORY_CLEAR_REWARD				= 80200,			//!< ストーリー報酬
        
		STORY_COLLECTION 				= 80300,			// ストーリーコレ

		SKILL_TERMS_CONTINUE			= 90000,			// スキル継続条件
        SKILL_TERMS_PROC                = 90001,          //!< スキル確率条件
        SKILL_TERMS_TARGET              = 90002,          //!< スキル対象条件

		CHARACTER_LOVELY				= 100000,			// キャラクターらぶ度
        CPK_FILE_VERSION				= 110000,			//!< ★cpkファイル専用バージョン
		EVENT_MANAGER					= 120000,			//!< 公演イベントの管理
		EVENT_POINT_REWARD_DROP			= 120001,			//!< 公演イベントのポイント報酬ドロップ
		EVENT_POINT_REWARD_ITEM			= 120002,			//!< 公演イベントのポイント報酬アイテム
		EVENT_RANKING_REWARD_RANGE      = 120003,          //!< 公演イベントのランキング報酬範囲
		EVENT_RANKING_REWARD_ITEM       = 120004,          //!< 公演イベントのランキング報酬アイテム
		EVENT_RANKING_REWARD_AGREE      = 120005,          //!< 公演イベントのランキング報酬アイテム
		EVENT_STORY_CONFIG				= 120006,			//!< 公演イベントのストーリー設定
		EVENT_STORY_CONTENTS			= 120007,			//!< 公演イベントのストーリー内容
		EVENT_STORY_CLEAR_REWARD		= 120008,			//!< 公演イベントのストーリークリア報酬
		EVENT_STORY_CLEAR_UNLOCK		= 120009,			//!< 公演イベントのストーリーロック解除条件
		EVENT_STORY_CLEAR_TERMS			= 120010,			//!< 公演イベントのストーリー保存条件
		EVENT_BATTLE_CONFIG				= 120011,			//!< 公演イベントの対戦設定

		EVENT_POINT_BOOST_MANAGER		= 120012,			// 公演イベント・ポイントブースト期間管理
		EVENT_POINT_BOOST_CONTENTS		= 120013,			// 公演イベント・ポイントブースト数値
		EVENT_POINT_BOOST_GROUP			= 120014,			// 公演イベント・ポイントブーストグループ

		EVENT_SPECIAL_EFFECT_CARD		= 120101,			//!< 公演イベントカードの特殊効果

		EVENT_COOP_CONFIG				= 120501,			//!< 協力プレイの設定
		EVENT_COOP_RAID_MST				= 120502,			//!< 協力プレイのレイド定義
		EVENT_COOP_REWARD_GROUP			= 120503,			//!< 協力プレイの報酬マネージャ
		EVENT_COOP_REWARD_DROP			= 120504,			//!< 協力プレイのドロップテーブル
		EVENT_COOP_REWARD_ITEM			= 120505,			//!< 協力プレイのドロップアイテム

        USER_AGREE_MST                  = 130000,                //!< ユーザー利用規約

		ASSET_MST						= 140000,				//!< アセットマスタ

		COLLECTION_TREE_MST				= 150000,				// カードコレ目次
		COLLECTION_TREE_ASSET_MST		= 150001,				// コレクション紐付けマスタ

		COMMON_SD_COMMERCIAL_SCRIPT_MST	= 160000,				// SDコマーシャルの台本
		COMMON_SOCIAL_CONNECTOR_TEXT_MST = 170000,				// SNSコメント共通ノード

		PRIVATE_CHAT_SYSTEM_MST			= 180000,

        HOME_FRAME_MST                  = 190000,                // プロフィールフレームマスタ
        TAPGAME_MST                     = 200000,                // タップゲームマスタ
        

		MAX								= 200001,
	}


	
		#region MasterMstAliases
	/// <summary>
	/// Receives the payload that connectMaster decoded, already typed as the list of rows for one
	/// master.
	/// </summary>
	public delegate void MstRecodeCallback<DataType>( DataType data );
	/// <summary>
	/// Each slot is typed to the same row list that RequestMasterRecode decodes for the matching
	/// master. The avatar terms slot uses MasterBase.Terms rather than a MasterData class, which
	/// matches its case in the switch.
	/// </summary>
	private static MstRecodeCallback<List<MasterData.NgWord>> callback_ng_word;
	private static MstRecodeCallback<List<MasterData.SeriesMst>> callback_series_mst;
	private static MstRecodeCallback<List<MasterData.CardMst>> callback_card_mst;
	private static MstRecodeCallback<List<MasterData.CardGrowType>> callback_card_grow_type;
	private static MstRecodeCallback<List<MasterData.CardFusionSystem>> callback_card_fusion_system;
	private static MstRecodeCallback<List<MasterData.CardCombineGroup>> callback_card_combine_group;
	private static MstRecodeCallback<List<MasterData.CardCopyrightGroup>> callback_card_copyright_group;
	private static MstRecodeCallback<List<MasterData.CardRevolMst>> callback_card_revol_mst;
	private static MstRecodeCallback<List<MasterData.CardSkillMst>> callback_card_skill_mst;
	private static MstRecodeCallback<List<MasterData.CardSkillDetail>> callback_card_skill_detail;
	private static MstRecodeCallback<List<MasterData.CardSkillGrowType>> callback_card_skill_grow_type;
	private static MstRecodeCallback<List<MasterData.CardLeaderSkillMst>> callback_card_leader_skill_mst;
	private static MstRecodeCallback<List<MasterData.CardLeaderSkillDetail>> callback_card_leader_skill_detail;
	private static MstRecodeCallback<List<MasterData.CardCommonSystemMst>> callback_card_common_system_mst;
	private static MstRecodeCallback<List<MasterData.TheatreAvatarMst>> callback_theatre_avatar_mst;
	private static MstRecodeCallback<List<MasterBase.Terms>> callback_theatre_avatar_terms;
	private static MstRecodeCallback<List<MasterData.BackstagePresentMst>> callback_backstage_present_mst;
	private static MstRecodeCallback<List<MasterData.UserDataSystem>> callback_user_data_system;
	private static MstRecodeCallback<List<MasterData.UserDataLv>> callback_user_data_lv;
	private static MstRecodeCallback<List<MasterData.PerformMst>> callback_perform_mst;
	private static MstRecodeCallback<List<MasterData.PerformSystem>> callback_perform_system;
	private static MstRecodeCallback<List<MasterData.PerformMusicalGroup>> callback_perform_musical_group;
	private static MstRecodeCallback<List<MasterData.PerformDressBonus>> callback_perform_dress_bonus_mst;
	private static MstRecodeCallback<List<MasterData.PerformPubliclyMcCard>> callback_perform_publicly_mc_card;
	private static MstRecodeCallback<List<MasterData.PerformTensionBonus>> callback_perform_tension_mst;
	private static MstRecodeCallback<List<MasterData.PerformPubliclyComboRewardBoost>> callback_publicly_combo_reward_boost_mst;
	private static MstRecodeCallback<List<MasterData.PerformPubliclyComboRewardRate>> callback_publicly_combo_reward_rate_mst;
	private static MstRecodeCallback<List<MasterData.StoryNewbie>> callback_story_newbie;
	private static MstRecodeCallback<List<MasterData.StoryMember>> callback_story_member;
	private static MstRecodeCallback<List<MasterData.StoryLovely>> callback_story_lovely;
	private static MstRecodeCallback<List<MasterData.StoryEvent>> callback_story_event;
	private static MstRecodeCallback<List<MasterData.StoryClearReward>> callback_story_clear_reward;
	private static MstRecodeCallback<List<MasterData.SkillContinueTerms>> callback_skill_continue_terms;
	private static MstRecodeCallback<List<MasterData.SkillProcTerms>> callback_skill_proc_terms;
	private static MstRecodeCallback<List<MasterData.SkillTargetTerms>> callback_skill_target_terms;
	private static MstRecodeCallback<List<MasterData.CharacterLovely>> callback_character_lovely;
	private static MstRecodeCallback<List<MasterData.CpkVersion>> callback_cpk_file_version;
	private static MstRecodeCallback<List<MasterData.UserAgree>> callback_user_agree_mst;
	private static MstRecodeCallback<List<MasterData.AssetMst>> callback_asset_mst;
	private static MstRecodeCallback<List<MasterData.CollectionTreeMst>> callback_collection_tree_mst;
	private static MstRecodeCallback<List<MasterData.CollectionTreeAssetMst>> callback_collection_tree_asset_mst;
	private static MstRecodeCallback<List<MasterData.CommonSdCommercialScriptMst>> callback_common_sd_commercial_script_mst;
	private static MstRecodeCallback<List<MasterData.SnsCommentMst>> callback_common_social_connector_text_mst;
	private static MstRecodeCallback<List<MasterData.HomeFrameMst>> callback_home_frame_mst;
	private static MstRecodeCallback<List<MasterData.TapGameMst>> callback_tapgama_mst;
	private static MstRecodeCallback<List<MasterData.VersionMaster>> callback_version_master;
	#endregion


	/// <summary>
	/// マスタ要求時のリクエスト件数
	/// </summary>
	private static readonly int REQUEST_UNIT_NUM = 10;


	/// <summary>
	/// マスタの取得キーを求める
	/// </summary>
	private string GetMasterRecodePrefsKey( int _type )
	{
		// Because the enum is cast to int before the call, the key carries the number and not the
		// name. For example, CARD_MST gives MasterRecodeInClientValues_10000.
		return "MasterRecodeInClientValues_" + _type;
	}

	/// <summary>
	/// Flushing persists the values that connectMaster and SetDownloadRevision have set. This
	/// method, pause and quit are the places in this class where a flush happens.
	/// </summary>
	public void SaveData()
	{
		PreviewLabs.PlayerPrefs.Flush();
	}
	/// <summary>
	/// アプリケーションの終了
	/// </summary>
	public void OnApplicationQuit()
	{
		// The flush runs before the base handler, so the cache is written while this object is
		// still in a normal state.
		PreviewLabs.PlayerPrefs.Flush();

		// Hands on to MonoSingleton's own quit handling after the cache is saved.
		base.OnApplicationQuit();
	}

	/// <summary>
	/// アプリケーションのPAUSEイベント
	///  OSの操作、メモリ不安、アプリケーションのアクティブ切り替え等（アプリケーションが裏画面に）
	/// iOSの場合、シリアライザ記憶をしてもアプリケーションが殺されるとすべて消えてしまうので、ポーズ時に記録させておく。
	/// </summary>
	public void OnApplicationPause( bool _isPause )
	{
		// Only going into the background flushes. Resuming calls this method with false and does
		// nothing.
		if ( _isPause )
		{
			PreviewLabs.PlayerPrefs.Flush();
		}
	}


	/// <summary>
	/// クライアントに保存しているマスタレコードの情報を送信し、更新があれば更新する
	/// </summary>
	private void connectMaster<DataType>( MASTER_TYPE _type, RequestManager.StdCallback<DataType> cb, bool _isForceServer= false, bool _isForceResData = false, bool _isArray = true)
	{
		// Returns its result through cb and not as a return value. For a cache hit the callback
		// runs right away; for a download it runs later from the HTTP handler. _isForceServer
		// ignores any cache and always downloads. _isForceResData forbids downloading, so with no
		// cache the callback gets default data. _isArray says whether the payload holds key and
		// value arrays that JsonNormalize must reshape before decoding.
		string prefKey = GetMasterRecodePrefsKey( (int)_type );
		// Stays null when a forced download skips the cache or when no key exists yet, and either
		// case leads to a download unless _isForceResData is set.
		string clientData = null;

		//キャッシュ確認
		if ( _isForceServer == false && PreviewLabs.PlayerPrefs.HasKey(prefKey) )
		{
			// Holds the decrypted text of an earlier response, exactly as it was stored below.
			clientData = PreviewLabs.PlayerPrefs.GetString( prefKey );
		}
		// A stored empty string counts as no cache, so it is downloaded again and not decoded.
		if ( clientData != null && clientData.Length == 0 )
		{
			clientData = null;
		}

		// Entered on first use of a type, on a forced download, or when the cached value is empty.
		if( clientData == null && _isForceResData == false )
		{
			Log.i( "★新しいバージョンがあるマスタです。更新開始: " + _type );
			/// クライアントにデータがまだない場合。初回起動時あるいはバージョンが変わった場合
			{
				// Every master type uses this same endpoint. Only master_mst_id in the payload
				// tells the types apart.
				string _sendurl="common/get_master_recode";
				Hashtable send_hash = new Hashtable();
				DataType newdata;


				// The session id comes from UserStatus, so a session must already exist before
				// masters can be fetched.
				Ralnezo.CmnAccount.SessionKey skey = Singleton<UserStatus>.GetInstance().sKey;
				send_hash.Add( "sid", skey.sid );
				send_hash.Add( "version", Ralnezo.ServerConnector.GetGameVersion() );
				send_hash.Add( "platform", 2 );
				send_hash.Add( "rnd", 0 );
				send_hash.Add( "login", 0 );

				// Always sent as 0, so the request does not depend on any locally known revision.
				send_hash.Add( "version_mst_revision", 0 );
				// Sends the numeric enum value, which has to match the server's id for this table.
				send_hash.Add( "master_mst_id", (int)_type );
				// Mirrors _isArray as 1 or 0, and the same flag picks the decoding path in the
				// loaded handler below.
				if (_isArray)
					send_hash.Add( "is_array", 1 );
				else
					send_hash.Add( "is_array", 0 );
				
				
				//送信
				HttpHandler hdl = new HttpHandler();
				// The reconnector is built before the URL is set, but it reads hdl.url only when
				// it runs, so a retry sends the same handler with the final URL.
				RequestManager.Reconnector recon = delegate () { Log.i("reconnect : " + hdl.url); Http.connect(hdl); };
				// The whole request hash is JSON-encoded, encrypted with the X_OR mode of
				// Ralnezo.Security, and appended to the endpoint as one path segment.
				hdl.url = _sendurl +"/" + Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, NewJSON.JsonEncode(send_hash) );
				Log.i("Connecting URL: " + hdl.url);
				hdl.timeout = 60;
				// Runs when the response arrives. The bytes are read as UTF-8 and decrypted, and
				// the decrypted text is both what gets cached and what gets decoded.
				hdl.loaded = delegate(byte[] in_data) {
					string restr = System.Text.Encoding.UTF8.GetString(in_data);

					// This decrypted text, not the normalized form, is what goes into the cache,
					// so a cache read below has to normalize it again.
					string decripted = Ralnezo.Security.decrypt(Ralnezo.Security.Mode.X_OR, restr, null);

					// The response is decoded once, for the cache check and the callback alike. A
					// null converted means the response has no "data" object, for example an error
					// payload; it then goes through Ralnezo.Rpc so that the error part can reach the
					// callback.
					string converted = _isArray ? JsonNormalize( decripted ) : null;
					Ralnezo.Rpc<DataType, RequestManager.ErrorResponse> his = converted == null ? new Ralnezo.Rpc<DataType, RequestManager.ErrorResponse>(decripted) : null;

					// A forced download writes the cache whenever the new text differs from the
					// stored text, and creates the key when it is missing.
					if ( _isForceServer )
					{
						if ( PreviewLabs.PlayerPrefs.HasKey(prefKey) )
						{
							//現在のバージョンと新バージョンが違えば更新する
							if ( PreviewLabs.PlayerPrefs.GetString( prefKey ) != decripted )
							{
								PreviewLabs.PlayerPrefs.SetString( prefKey, decripted );
							}
						}
						else
						{
							PreviewLabs.PlayerPrefs.SetString( prefKey, decripted );
						}
					}
					else
					{
						// A normal download replaces the cache only when the response is not an
						// error, so an error is not served from cache on the next read.
						if ( _isArray ? converted != null : his.err == null )
						{
							// When _isArray is false, converted is null, so his is always built
							// and err can be checked here.
							PreviewLabs.PlayerPrefs.SetString( prefKey, decripted );
						}
					}
					
					// The cache is already written by this point, so the callback sees the same
					// text that a later cache read will decode.
					if ( _isArray )
					{
						if ( converted == null )
						{
							// The response had no data object, so the parsed data and error from
							// Ralnezo.Rpc are forwarded. The code -1 means no HTTP error occurred.
							cb.Invoke( his.data, his.err, -1, recon );
						}
						else
						{
							// Decodes the normalized array into the requested list type, for
							// example List<MasterData.CardMst> for CARD_MST.
							newdata     = NewJSON.JsonDecode<DataType>( converted );
							cb( newdata, null, -1, recon );
						}
					}
					else
					{
						cb.Invoke( his.data, his.err, -1, recon );
					}
				};
				// Transport failures pass default data and the HTTP error code. The reconnector
				// goes with them so RequestManager's error handling can resend the same request.
				hdl.error = 
					delegate( int error_code, HttpHandler handle ) {
					cb( default(DataType), null, error_code, recon );
				};
				// Sends without waiting. connectMaster returns before any response, and the cache
				// and callback are handled in loaded or error.
				Http.connect( hdl );			
			}
			
		}
		else if ( clientData != null )
		{
			// No request is sent. The callback runs before connectMaster returns.
			Log.i("同じバージョンのマスタです。更新不要: " + _type );
			/// クライアントにデータがある場合
			{
				DataType newdata;

				if ( _isArray )
				{
					// Cached text is the decrypted raw response, so it goes through the same
					// normalize-then-decode path as a fresh download.
					string converted = JsonNormalize( clientData );
					if ( converted == null )
					{
						Ralnezo.Rpc<DataType, RequestManager.ErrorResponse> his = new Ralnezo.Rpc<DataType, RequestManager.ErrorResponse>(clientData);
						// An empty reconnector is passed because no request was made, so there is
						// nothing to resend.
						cb.Invoke( his.data, his.err, -1, delegate() {} );
					}
					else
					{
						newdata     = NewJSON.JsonDecode<DataType>( converted );
						cb( newdata, null, -1, delegate() {} );
					}
				}
				else
				{
					// For non-array masters the cached text is parsed by Ralnezo.Rpc, just as the
					// loaded handler parses a fresh response.
					Ralnezo.Rpc<DataType, RequestManager.ErrorResponse> his = new Ralnezo.Rpc<DataType, RequestManager.ErrorResponse>(clientData);
					cb.Invoke( his.data, his.err, -1, delegate() {} );
				}
			}
		}
		else
		{
			//本来ありえないはずのクライアントにデータがない場合
			Log.e( "※データが存在しないマスタです。異常事態: " + _type );
			// Reached only when no usable cache exists and _isForceResData forbids a download. The
			// callback gets default data and no error, so RequestOrderMst's null check drops it.
			cb( default(DataType), null, -1, delegate() {} );
		}
	}


	//  JSON.JsonDecode の問題を解決するため、errno.data.k と errno.data.v の要素数から
	//  Hash の形式に直す変換関数。
	//  @param json   変換前の文字列
	//  @return       変換したあとの文字列 or null
	string JsonNormalize( string json )
	{
		// Expects a payload shaped like {"data":{"k":[keys],"v":[[row],...]}} and rebuilds it as
		// an array of objects. For k = ["id","name"] and v = [[1,"a"],[2,"b"]] the output is
		// [{"id":"1","name":"a"},{"id":"2","name":"b"}]. Each row must have at least as many
		// entries as there are keys.
		Dictionary<string, object> t = MiniJSON.Json.Deserialize( json ) as Dictionary<string, object>;
		
		// Returns null for text that is not a JSON object or has no data member. Callers take null
		// to mean an error payload and parse it with Ralnezo.Rpc instead.
		if ( t == null || !t.ContainsKey( "data" ) )
		{
			return null;
		}

		// From here on, data is assumed to be an object that holds both the k and v lists.
		Dictionary<string, object> d = t["data"] as Dictionary<string, object>;
		List<object> keys            = d["k"] as List<object>;
		List<object> vals            = d["v"] as List<object>;

		// The key count sets how many columns are read from each row. Extra entries in a row are
		// ignored.
		int keyCount = keys.Count;
		// With no rows the loop is skipped and the output is "[]", which decodes to an empty list.
		int valCount = vals.Count;
		
		// Every value is written as a quoted string whatever its original type, so the typed
		// decoder has to convert it back. Quotes and backslashes in values and keys are escaped.
		System.Text.StringBuilder str = new System.Text.StringBuilder( 10000 );

		// The separators added inside the loops give valid JSON without a trailing comma.
		str.Append( "[" );

		for ( int i = 0; i < valCount; ++i )
		{
			List<object> val = vals[i] as List<object>;

			// Builds one object per row, pairing keys[j] with val[j] by position.
			str.Append( '{' );

			for ( int j = 0; j < keyCount; ++j )
			{
				str.Append( '"' );
				// Keys are escaped as well, because they also go inside quotes.
				str.Append( EscapeJsonText( keys[j] ) );
				// Closes the key's quote, adds the colon, and opens the value's quote.
				str.Append( "\":\"" );
				// A JSON null in a row makes EscapeJsonText return null. StringBuilder appends
				// nothing for a null string, so the field becomes "".
				str.Append( EscapeJsonText( val[j] ) );
				str.Append( '"' );
				// A comma goes between fields, but not after the last one.
				if ( j != keyCount - 1 )
				{
					str.Append( ',' );
				}
			}
			str.Append( '}' );

			// Rows are separated the same way, so the output has no trailing comma.
			if ( i != valCount - 1 )
			{
				str.Append( ',' );
			}
		}
		str.Append( ']' );

		return str.ToString();
	}

	/// <summary>
	/// Escapes the value's text form for use inside a quoted JSON string. A null value gives null
	/// back, which callers append as nothing.
	/// </summary>
	private static string EscapeJsonText( object _v )
	{
		if ( _v == null )
		{
			return null;
		}
		// Backslashes are doubled before quotes are escaped, so the backslashes added for quotes
		// are not doubled again. For example, a"b\c becomes a\"b\\c.
		return _v.ToString().Replace( "\\", "\\\\" ).Replace( "\"", "\\\"" );
	}

	/// <summary>
	/// Holds the same column and row layout as the server payload, with k for the column names and
	/// v for the rows, each row in column order.
	/// </summary>
	public class MasterDataArray
	{
		public List<string> k = new List<string>();
		public List<List<string>> v = new List<List<string>>();
	}

	/// <summary>
	/// Only the static version does the work. _type has no effect on the result.
	/// </summary>
	DataType ConvertArrayToHash<DataType>( MASTER_TYPE _type, MasterDataArray _dat )
	{
		return ConvertArrayToHashStatic<DataType>( _dat );
	}

	/// マスタデータをJSON文字列に変換
	public static DataType ConvertArrayToHashStatic<DataType>( MasterDataArray _dat )
	{
		// Builds the same array-of-objects JSON as JsonNormalize, but from typed string lists.
		// Keys and values are appended verbatim, and every value is quoted.
		int keyCount = _dat.k.Count;
		int valCount = _dat.v.Count;

		// With no rows, NewJSON is given an empty string, so what it returns then is whatever
		// NewJSON yields for empty input, not an empty "[]" array.
		if ( valCount <= 0 )
		{
			return NewJSON.JsonDecode<DataType>(string.Empty);
		}

		List<string> firstVal = _dat.v[0];
		// Only the first row's length is compared with the key count, and a mismatch is logged
		// without stopping the conversion.
		if (firstVal.Count != keyCount)
		{
			Debug.LogError("different master keys and values length");
		}

		string str = string.Empty;

		System.Text.StringBuilder convertBuilder = new System.Text.StringBuilder(1024);
		
		convertBuilder.Append('[');

		// Example: k = ["id"] and v = [["5"],["6"]] produce [{"id":"5"},{"id":"6"}].
		for ( int i = 0; i < valCount; ++i )
		{
			List<string> val = _dat.v[i];

			convertBuilder.Append('{');

			for ( int j = 0; j < keyCount; ++j )
			{
				string ky = _dat.k[j];
				// Each row is read by key position, so every row needs at least keyCount entries.
				string va = val[j];

				convertBuilder.Append("\"");
				convertBuilder.Append(ky);
				convertBuilder.Append("\":\"");
				convertBuilder.Append(va);
				convertBuilder.Append("\"");

				if ( j != keyCount - 1 )
				{
					convertBuilder.Append(",");
				}
			}
			convertBuilder.Append('}');

			if ( i != valCount - 1 )
			{
				convertBuilder.Append(",");
			}
		}
		convertBuilder.Append(']');

		str = convertBuilder.ToString();
		

		// The typed decoder has to turn the quoted values back into the field types of DataType.
		DataType newdata = NewJSON.JsonDecode<DataType>(str);

		return newdata;
	}

	/// マスタ要求を行う
	private void RequestOrderMst<DataType>( MASTER_TYPE _type, string _requestAPI, MstRecodeCallback<DataType> _cb, bool _isForceServer = false, bool _isForceResData = false, MasterData.VersionMaster _vm_data = null, bool _isArray = true)
	{
		//リクエスト中に管理と保持
		MonoSingleton<RequestManager>.GetInstance().setRequest( _requestAPI, true );
		// The request key _requestAPI is used only for RequestManager's bookkeeping and error
		// handling. The URL is always the shared get_master_recode endpoint. While isNoHost is
		// true, no connection is made.
		if ( !MonoSingleton<RequestManager>.GetInstance().isNoHost )
		{
			connectMaster<DataType>( _type
				, (_dat, _err, _httpcode, _recon) =>
				{
					//エラーコードの確認
					if( MonoSingleton<RequestManager>.GetInstance().GetErrorResponce( _err, _httpcode, _recon, true, _requestAPI ) ==false )
					{
						// Null data skips both the setter callback and the revision save. The
						// request is still marked as finished, so a batch update does not wait on
						// it forever.
						if( _dat != null )
						{
							// The caller's callback stores the rows in MasterStatus before the
							// revision is saved, so a saved revision means its data has already
							// been applied.
							_cb( _dat );
							if( _vm_data != null )
							{
								//更新したリビジョンをPrefs保存する
								string nameid = _vm_data.name + _vm_data.id;
								// The revision key joins name and id. For example, name X and id
								// 10000 give X10000, which SetDownloadRevision extends to
								// X10000DownLoadRevision.
								MonoSingleton<MasterManager>.GetInstance().SetDownloadRevision( nameid, _vm_data.revision );
							}
						}
						//リクエスト終了を通知
						MonoSingleton<RequestManager>.GetInstance().setRequest( _requestAPI, false );
					}
				}
				, _isForceServer
				, _isForceResData
				, _isArray
				);
		}
	}
	

	/// マスタ要求を行う
	public void RequestOrderMstSub<DataType>( MASTER_TYPE _type, string _requestAPI, MstRecodeCallback<object> _cb, bool _isForceServer = false, bool _isForceResData = false, MasterData.VersionMaster _vm_data = null, bool _isArray = true )
	{
		//リクエスト中に管理と保持
		MonoSingleton<RequestManager>.GetInstance().setRequest( _requestAPI, true );
		// The same flow as RequestOrderMst, but public and with an object-typed callback. That
		// lets RequestMasterRecode reach it through reflection when the row type is known only at
		// run time.
		if ( !MonoSingleton<RequestManager>.GetInstance().isNoHost )
		{
			connectMaster<DataType>( _type
				, (_dat, _err, _httpcode, _recon) =>
				{
					//エラーコードの確認
					if( MonoSingleton<RequestManager>.GetInstance().GetErrorResponce( _err, _httpcode, _recon, true, _requestAPI ) ==false )
					{
						if( _dat != null )
						{
							// Receives the decoded list as object. The event case in
							// RequestMasterRecode casts it to IList to walk the rows.
							_cb( _dat );
							if( _vm_data != null )
							{
								//更新したリビジョンをPrefs保存する
								string nameid = _vm_data.name + _vm_data.id;
								MonoSingleton<MasterManager>.GetInstance().SetDownloadRevision( nameid, _vm_data.revision );
							}
						}
						//リクエスト終了を通知
						MonoSingleton<RequestManager>.GetInstance().setRequest( _requestAPI, false );
					}
				}
				, _isForceServer
				, _isForceResData
				, _isArray
				);
		}
	}
	
	/// <summary>
	/// マスタの更新を中断する
	/// </summary>
	public void CancelUpdate()
	{
		// Stopping coroutines ends the batch loop. Clearing the flag lets UpdateMasterRecode start
		// a new batch.
		StopAllCoroutines();
		MonoSingleton<RequestManager>.GetInstance().NowMasterUpdate = false;
	}

	/// <summary>
	/// マスタをまとめて一斉更新する
	/// StartUp（アプリ起動） と マスタ更新画面から通知受け取りで同時に流れてこないように
	/// マスタ更新中はマスタ更新リクエストを送信させない
	/// </summary>
	public void UpdateMasterRecode()
	{
		//マスタ更新中はマスタ更新リクエストを送信させない
		if ( !MonoSingleton<RequestManager>.GetInstance().NowMasterUpdate )
		{
			// Starts at most one batch at a time while NowMasterUpdate is kept up to date. A call
			// made during an update is dropped, not queued.
			StartCoroutine( UpdateMasterRecodeInternal() );
		}

		return;
	}

	private IEnumerator UpdateMasterRecodeInternal()
	{
		// Set before the first request so a second update cannot start during the batch.
		MonoSingleton<RequestManager>.GetInstance().NowMasterUpdate = true;	//更新中開始
		// This table is filled by SetVersionMaster when the version master is requested, so that
		// request must finish first or the loop has nothing to do.
		Hashtable _versionMst = Singleton<MasterStatus>.GetInstance().versionMasterList;

		int requestCount = 0;
		// Hashtable enumeration order is not defined, so the order of requests can't be relied on.
		foreach( DictionaryEntry _de in _versionMst )
		{
			MasterData.VersionMaster _data = (MasterData.VersionMaster)_de.Value;

			// Relies on each version entry's id being one of the enum values above.
			MASTER_TYPE _type = (MASTER_TYPE)_data.id;
						
			// The version master is not fetched again here, because its contents drive this loop.
			if( _type == MASTER_TYPE.VERSION_MASTER )
				continue;

			// Entries not flagged IsNotUpdate are downloaded afresh. The others are read from the
			// cache and only downloaded if it is empty.
			RequestMasterRecode( _type, !_data.IsNotUpdate, _data );
			requestCount++;
			
			// After every ten requests the loop waits until RequestManager reports nothing
			// pending. With 25 entries it waits after the 10th and 20th, and the last 5 are still
			// in flight when the flag is cleared.
			if( requestCount >= REQUEST_UNIT_NUM )
			{
				requestCount = 0;
				// 10個要求ごとに通信状態をチェック
				while ( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( true ) )
				{
					// Yields one frame per check, so the wait never blocks the main thread.
					yield return null;
				}
			}
		}

		//全部リクエストが終了したら終了フラグ
		MonoSingleton<RequestManager>.GetInstance().NowMasterUpdate = false;	//更新中終了
		// Clearing NowMasterUpdate just before this means the batch counts as finished once every
		// request is sent, not once every reply has come back.
		yield break;
	}

	/// <summary>
	/// マスタをまとめて一斉更新する
	/// StartUp（アプリ起動） と マスタ更新画面から通知受け取りで同時に流れてこないように
	/// マスタ更新中はマスタ更新リクエストを送信させない
	/// </summary>
	public void UpdateCpkCleanMasterRecode()
	{
		//マスタ更新中はマスタ更新リクエストを送信させない
		if ( !MonoSingleton<RequestManager>.GetInstance().NowMasterUpdate )
		{
			// Same single-run guard as UpdateMasterRecode, but it refreshes only two masters.
			StartCoroutine( UpdateMasterCpkCleanRecodeInternal() );
		}

		return;
	}

	private IEnumerator UpdateMasterCpkCleanRecodeInternal()
	{
		MonoSingleton<RequestManager>.GetInstance().NowMasterUpdate = true;	//更新中開始
		Hashtable _versionMst = Singleton<MasterStatus>.GetInstance().versionMasterList;

		// The two keys are the string forms of CPK_FILE_VERSION and PERFORM_MUSICAL_GROUP, which
		// shows that versionMasterList is keyed by the id's text.
		Hashtable _enable_Mst = new Hashtable();
		_enable_Mst[MASTER_TYPE.CPK_FILE_VERSION] = _versionMst["110000"];
		_enable_Mst[MASTER_TYPE.PERFORM_MUSICAL_GROUP] = _versionMst["60003"];

		int requestCount = 0;
		// With only two entries the ten-request wait below is never reached.
		foreach( DictionaryEntry _de in _enable_Mst )
		{
			MasterData.VersionMaster _data = (MasterData.VersionMaster)_de.Value;

			MASTER_TYPE _type = (MASTER_TYPE)_data.id;

			// Same rule as the full batch: entries not flagged IsNotUpdate are downloaded afresh.
			RequestMasterRecode( _type, !_data.IsNotUpdate, _data );
			requestCount++;
			
			if( requestCount >= REQUEST_UNIT_NUM )
			{
				requestCount = 0;
				// 10個要求ごとに通信状態をチェック
				while ( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( true ) )
				{
					yield return null;
				}
			}
		}

		//全部リクエストが終了したら終了フラグ
		MonoSingleton<RequestManager>.GetInstance().NowMasterUpdate = false;	//更新中終了
		yield break;
	}

	public void DeleteMasterRecode()
	{
		// Removes the whole PlayerPrefs save file, so cached masters and saved download revisions
		// are lost together. The next request for each type then has to download again.
		PreviewLabs.PlayerPrefs.DeleteSaveFile();
	}

	/// <summary>
	/// マスタ種別からリクエスト
	/// </summary>
	public void RequestMasterRecode( MASTER_TYPE _type , bool _isForceServer = false, MasterData.VersionMaster _vm_data=null)
	{
		// Each case picks the row class, the request key and the MasterStatus setter for one type.
		// Cases that only break, and types not listed, send no request.
		switch ( _type )
		{
		case MASTER_TYPE.VERSION_MASTER					:
					// The version master has its own request method, and _vm_data does not apply
					// to it.
					RequestOrderMstVersionMaster( _isForceServer );
			break;
		case MASTER_TYPE.COMMON_NG_WORD					:	
				RequestOrderMst<List<MasterData.NgWord>>( _type, "OrderMstCommonNgMst",
					(_dat) =>
					{
						//初回のデータのみは強制上書きする、かつ、最初のデータはリストの先頭がくるので、これで。
						bool cur = true;
						foreach ( MasterData.NgWord _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetNgWord( _datum, cur );
							cur = false;
						}
					}
					, _isForceServer, false, _vm_data ); 
			break;
		case MASTER_TYPE.SERIES_MST						:
				RequestOrderMst<List<MasterData.SeriesMst>>( _type, "OrderMstSeriesMst",
					(_dat) =>
					{
						foreach ( MasterData.SeriesMst _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetSeriesMst( _datum );
						}
					}
					, _isForceServer, false, _vm_data ); 
			break;

		case MASTER_TYPE.CARD_MST						:
				RequestOrderMst<List<MasterData.CardMst>>( _type, "OrderMstCardMst",
					(_dat) =>
					{
						foreach ( MasterData.CardMst _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetCardMst( _datum );

							// Each card is also added to the combine group card list, so that list
							// is rebuilt from the same rows.
							Singleton<MasterStatus>.GetInstance().SetCardCombineGroupCardIdList(_datum);
						}
					}
					, _isForceServer, false, _vm_data ); 
			break;
		case MASTER_TYPE.CARD_GROUP						:
			break;
		case MASTER_TYPE.CARD_GROW_TYPE					:
				RequestOrderMst<List<MasterData.CardGrowType>>( _type, "OrderMstCardGrowType",
					(_dat) =>
					{
						foreach ( MasterData.CardGrowType _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetCardGrowType( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.CARD_FUTION_CASH				:
			break;
		case MASTER_TYPE.CARD_FUTION_SYSTEM				:
				RequestOrderMst<List<MasterData.CardFusionSystem>>( _type, "OrderMstCardFusionSystem",
					(_dat) =>
					{
						foreach ( MasterData.CardFusionSystem _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetCardFusionSystem( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.CARD_COMBINE_GROUP				:
				RequestOrderMst<List<MasterData.CardCombineGroup>>( _type, "OrderMstCardCombineGroup",
					(_dat) =>
					{
						foreach ( MasterData.CardCombineGroup _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetCardCombineGroup( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.CARD_COPYRIGHT_GROUP			:
				RequestOrderMst<List<MasterData.CardCopyrightGroup>>( _type, "OrderMstCardCopyrightGroup",
					(_dat) =>
					{
						foreach ( MasterData.CardCopyrightGroup _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetCardCopyrightGroup( _datum );
						}
	
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.CARD_REVOL_MST					:
				RequestOrderMst<List<MasterData.CardRevolMst>>( _type, "OrderMstCardRevolMst",
					(_dat) =>
					{
						foreach ( MasterData.CardRevolMst _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetCardRevolMst( _datum );
						}
						
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.CARD_SKILL_MST					:
			// The list is cleared right away, before any data arrives, and stays empty until the
			// callback refills it, whether from cache or server.
			Singleton<MasterStatus>.GetInstance().CleanCardSkillMstList(); //初回だけでも配列をクリアする
				RequestOrderMst<List<MasterData.CardSkillMst>>( _type, "OrderMstCardSkillMst",
					(_dat) =>
					{
						foreach ( MasterData.CardSkillMst _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetCardSkillMst( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.CARD_SKILL_DETAIL				:
				RequestOrderMst<List<MasterData.CardSkillDetail>>( _type, "OrderMstCardSkillDetail",
					(_dat) =>
					{
						foreach ( MasterData.CardSkillDetail _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetCardSkillDetail( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.CARD_SKILL_GROW_TYPE			:
				RequestOrderMst<List<MasterData.CardSkillGrowType>>( _type, "OrderMstCardSkillGrowType",
					(_dat) =>
					{
						foreach ( MasterData.CardSkillGrowType _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetCardSkillGrowType( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.CARD_DECK_RANK					:
			break;
		case MASTER_TYPE.CARD_DECK_NICKNEME_MST			:
			break;
		case MASTER_TYPE.CARD_DECK_NICKNEME_TERMS		:
			break;
		case MASTER_TYPE.CARD_LEADER_SKILL_MST			:
			// As with card skills, the list is emptied first and stays empty until the callback
			// runs.
			Singleton<MasterStatus>.GetInstance().CleanCardLeaderSkillMstList(); //初回だけでも配列をクリアする
				RequestOrderMst<List<MasterData.CardLeaderSkillMst>>( _type, "OrderMstCardLeaderSkillMst",
					(_dat) =>
					{
						foreach ( MasterData.CardLeaderSkillMst _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetCardLeaderSkillMst( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.CARD_LEADER_SKILL_DETAIL		:
				RequestOrderMst<List<MasterData.CardLeaderSkillDetail>>( _type, "OrderMstCardLeaderSkillDetail",
					(_dat) =>
					{
						foreach ( MasterData.CardLeaderSkillDetail _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetCardLeaderSkillDetail( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.CARD_COMMON_SYSTEM_MST			:
				RequestOrderMst<List<MasterData.CardCommonSystemMst>>( _type, "OrderMstCardCommonSystemMst",
					(_dat) =>
					{
						foreach ( MasterData.CardCommonSystemMst _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetCardCommonSystemMst( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;



		case MASTER_TYPE.THEATRE_AVATAR_MST				:		// アバターマスタ
			// Checking isNoHost here, and not only inside RequestOrderMst, also keeps the request
			// from being marked as pending when no host is available.
			if ( !MonoSingleton<RequestManager>.GetInstance().isNoHost )
			{
				RequestOrderMst<List<MasterData.TheatreAvatarMst>>( _type, "OrderMstTheatreAvatarMst",
					(_dat) =>
					{
						foreach ( MasterData.TheatreAvatarMst _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetTheatreAvatarMst( _datum );
						}
						// 公演を変えてバックステージにあるアバターリストを参照しているのに更新されないのは困る
						Singleton<MasterStatus>.GetInstance().UpdateTheatreAvatarMstListByMusical();
					}
					, _isForceServer, false, _vm_data );
			}
			break;
		case MASTER_TYPE.THEATRE_AVATAR_SALE			:		// アバター出現率関連
			break;
		case MASTER_TYPE.THEATRE_AVATAR_TERMS			:		// アバター出現条件
			// Same early host check as the avatar master, so no pending request is recorded
			// without a host.
			if ( !MonoSingleton<RequestManager>.GetInstance().isNoHost )
			{
				RequestOrderMst<List<MasterBase.Terms>>( _type, "OrderMstTheatreAvatarTerms",
					(_dat) =>
					{
						foreach ( MasterBase.Terms _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetTheatreAvatarTerms( _datum );
						}
						// 公演を変えてバックステージにあるアバターリストを参照しているのに更新されないのは困る
						Singleton<MasterStatus>.GetInstance().UpdateTheatreAvatarMstListByMusical();
					}
					, _isForceServer, false, _vm_data );
			}
			break;
		case MASTER_TYPE.THEATRE_CHEER_GROUP:
			break;
		case MASTER_TYPE.THEATRE_CHEER_MANAGER:
			break;
		case MASTER_TYPE.THEATRE_CHEER_DROPITEM:
			break;
		case MASTER_TYPE.THEATRE_HARVEST_SYSTEM			:		// 収穫管理マスタ
			break;
		case MASTER_TYPE.THEATRE_HARVEST_GROUP			:		//!< 収穫グループ
			break;
		case MASTER_TYPE.THEATRE_HARVEST_MANAGER		:		//!< 収穫マネージャー
			break;
		case MASTER_TYPE.THEATRE_HARVEST_DROPITEM		:		//!< 収穫ドロップアイテム
			break;
		case MASTER_TYPE.THEATRE_SD_CHAR_DRESS_MANAGER	:		// SDコス
			break;
		case MASTER_TYPE.THEATRE_SD_CHAR_DRESS_TERMS	:		// SD衣装出現条件
			break;
		case MASTER_TYPE.THEATRE_SD_CHAR_TALK_MANAGER	:		// SDキャラクターのセリフ
			break;
		case MASTER_TYPE.THEATRE_SD_CHAR_TALK_TERMS		:		// SDセリフ出現条件
			break;
		case MASTER_TYPE.THEATRE_SKILL					:
			break;
		case MASTER_TYPE.THEATRE_SPECTATOR_POSTION		:
			break;
		case MASTER_TYPE.BACKSTAGE_MST					:		// バックステージマスタ
			break;
		case MASTER_TYPE.BACKSTAGE_GROUP				:		 //!< バックステージグループ
			break;
		case MASTER_TYPE.BACKSTAGE_SYSTEM				:		 //!< バックステージシステム
			break;
		case MASTER_TYPE.BACKSTAGE_PRESENT_MST			:		// おみやげマスタ
			// The early host check works the same way here as for the avatar tables.
			if ( !MonoSingleton<RequestManager>.GetInstance().isNoHost )
			{
				RequestOrderMst<List<MasterData.BackstagePresentMst>>( _type, "OrderMstBackstagePresentMst",
					(_dat) =>
					{
						// An empty list is only logged, and the loop then simply stores nothing.
						if( _dat.Count == 0 )
						{
							Debug.LogError( "RequestOrderMst data count 0" );
						}
						foreach ( MasterData.BackstagePresentMst _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetBackstagePresentMst( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			}
			break;
		case MASTER_TYPE.BACKSTAGE_PRESENT_REACTION		:		//!< おみやげリアクション
			break;
		case MASTER_TYPE.BACKSTAGE_PRESENT_TERMS		:		//!< おみやげ親密度変動条件
			break;
		case MASTER_TYPE.BACKSTAGE_TALK					:		// バックステージトーク
			break;
		case MASTER_TYPE.BACKSTAGE_VISIT				:		//!< バックステージ訪問条件
			break;
		case MASTER_TYPE.USER_DATA_SYSTEM				:			// ユーザーレベルマスタ
				RequestOrderMst<List<MasterData.UserDataSystem>>( _type, "OrderMstUserDataSystem",
					(_dat) =>
					{
						foreach ( MasterData.UserDataSystem _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetUserDataSystem( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.USER_DATA_LV					:		// ユーザーステータス成長
				RequestOrderMst<List<MasterData.UserDataLv>>( _type, "OrderMstUserDataLv",
					(_dat) =>
					{
						foreach ( MasterData.UserDataLv _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetUserDataLv( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.PERFORM_MST						:			// 公演マスタ
				RequestOrderMst<List<MasterData.PerformMst>>( _type, "OrderMstPerformMst",
					(_dat) =>
					{
						foreach ( MasterData.PerformMst _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetPerformMst( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.PERFORM_SYSTEM					:			// 公演システムマスタ
				RequestOrderMst<List<MasterData.PerformSystem>>( _type, "OrderMstPerformSystem",
					(_dat) =>
					{
						foreach ( MasterData.PerformSystem _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetPerformSystem( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.PERFORM_TERMS					:			// 公演スコア条件マスタ
			break;
		case MASTER_TYPE.PERFORM_MUSICAL_GROUP			:		//!< 公演グループマスタ
				RequestOrderMst<List<MasterData.PerformMusicalGroup>>( _type, "OrderMstPerformMusicalGroup",
					(_dat) =>
					{
						foreach ( MasterData.PerformMusicalGroup _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetPerformMusicalGroup( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.PERFORM_CLEAR_VOICE			:		 // 公演お祝いメッセージ
			break;
		case MASTER_TYPE.PERFORM_REWARD_DROP			:			//!< ドロップアイテムテーブルマスタ
			break;
		case MASTER_TYPE.PERFORM_REWARD_ITEM			:			//!< ドロップアイテムマスタ
			break;
		case MASTER_TYPE.PERFORM_REWARD_CLEAR_MANAGER	:			//!< クリア報酬管理マスタ
			break;
		case MASTER_TYPE.PERFORM_REWARD_COMBO_MANAGER	:			//!< コンボ報酬管理マスタ
			break;
		case MASTER_TYPE.PERFORM_REWARD_DEFAULT_MANAGER	:			//!< 基礎パフォーマンス管理マスタ
			break;
		case MASTER_TYPE.PERFORM_REWARD_FULL_MANAGER	:			//!< フルコンボ管理マスタ
			break;
		case MASTER_TYPE.PERFORM_REWARD_MC_MANAGER		:			//!< MC基礎報酬管理マスタ
			break;
		case MASTER_TYPE.PERFORM_REWARD_RANK_MANAGER	:			//!< 報酬ランク管理マスタ
			break;
		case MASTER_TYPE.PERFORM_TENSION_LOTTERY		:				//!< テンション抽選条件
			break;
		case MASTER_TYPE.PERFORM_TENSION_MANAGER		:			//!< テンション管理
			break;
		case MASTER_TYPE.PERFORM_DRESS_BONUS			:				//!< 衣装ボーナスマスタ
				RequestOrderMst<List<MasterData.PerformDressBonus>>( _type, "OrderMstPerformDressBonus",
					(_dat) =>
					{
						foreach ( MasterData.PerformDressBonus _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetPerformDressBonusMst( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD:                  // 公演MCカードマスター
				RequestOrderMst<List<MasterData.PerformPubliclyMcCard>>(_type, "OrderMstPerformPubliclyMcCard",
					(_dat) =>
					{
						foreach(MasterData.PerformPubliclyMcCard _datum in _dat)
						{
							// The setter's name is used as it stands on MasterStatus.
							Singleton<MasterStatus>.GetInstance().SePerformPubliclyMcCardMst(_datum);
						}
					}
					, _isForceServer, false, _vm_data);
			break;
		case MASTER_TYPE.PERFORM_TENSION					:		//!< テンションボーナスマスタ
				RequestOrderMst<List<MasterData.PerformTensionBonus>>( _type, "OrderMstPerformTensionBonus",
					(_dat) =>
					{
						foreach ( MasterData.PerformTensionBonus _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetPerformTensionBonusMst( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.PERFORM_PUBLICLY_COMBO_REWARD_BOOST:    //公演コンボ報酬 回数ブースト報酬マスタ
			RequestOrderMst<List<MasterData.PerformPubliclyComboRewardBoost>>(_type, "OrderMstPerformPubliclyComboRewardBoost",
					(_dat) =>
					{
						foreach (MasterData.PerformPubliclyComboRewardBoost _datum in _dat)
						{
							Singleton<MasterStatus>.GetInstance().SetPerformPubliclyComboRewardBoostMst(_datum);
						}
					}
					, _isForceServer, false, _vm_data);
			break;
		case MASTER_TYPE.PERFORM_PUBLICLY_COMBO_REWARD_RATE:    // 公演コンボ報酬 ドロップボックス抽選マスタ
			RequestOrderMst<List<MasterData.PerformPubliclyComboRewardRate>>(_type, "OrderMstPerformPubliclyComboRewardRate",
					(_dat) =>
					{
						foreach (MasterData.PerformPubliclyComboRewardRate _datum in _dat)
						{
							Singleton<MasterStatus>.GetInstance().SetPerformPubliclyComboRewardRateMst(_datum);
						}
					}
					, _isForceServer, false, _vm_data);
			break;
		case MASTER_TYPE.QUEST_MANAGER					:			// クエストマネージャ
			break;
		case MASTER_TYPE.QUEST_CONTENTS					:		//!< クエスト
			break;
		case MASTER_TYPE.QUEST_CLEAR_TERMS				:		//!< クエスト条件
			break;
		case MASTER_TYPE.QUEST_CLEAR_REWARD				:		//!< クエスト報酬
			break;
		case MASTER_TYPE.QUEST_CLEAR_UNLOCK				:			// クエスト解放報酬
			break;
		case MASTER_TYPE.STORY_SYSTEM					:			// ストーリー
			break;
		case MASTER_TYPE.STORY_MAIN						:		//!< ストーリーメイン
			break;
		case MASTER_TYPE.STORY_NEWBIE					:		// 追加ストーリー・新人編
				RequestOrderMst<List<MasterData.StoryNewbie>>( _type, "OrderMstStoryNewbie",
					(_dat) =>
					{
						foreach ( MasterData.StoryNewbie _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetStoryNewbie( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.STORY_MEMBER					:		// 追加ストーリー・メンバー編
				RequestOrderMst<List<MasterData.StoryMember>>( _type, "OrderMstStoryMember",
					(_dat) =>
					{
						foreach ( MasterData.StoryMember _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetStoryMember( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.STORY_LOVELY					:		// 追加ストーリー・らぶほん
				RequestOrderMst<List<MasterData.StoryLovely>>( _type, "OrderMstStoryLovely",
					(_dat) =>
					{
						foreach ( MasterData.StoryLovely _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetStoryLovely( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.STORY_BACKSTAGE 				:		//!< ストーリー楽屋
			break;
		case MASTER_TYPE.STORY_EVENT 			:				// ストーリーイベント
				RequestOrderMst<List<MasterData.StoryEvent>>( _type, "OrderMstStoryEvent",
					(_dat) =>
					{
						foreach( MasterData.StoryEvent _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetStoryEvent( _datum );
                        }
                    }
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.STORY_CLEAR_REWARD				:		//!< ストーリー報酬
				RequestOrderMst<List<MasterData.StoryClearReward>>( _type, "OrderMstStoryClearReward",
					(_dat) =>
					{
						foreach ( MasterData.StoryClearReward _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetStoryClearReward( _datum );
						}
						
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.SKILL_TERMS_CONTINUE			:
				RequestOrderMst<List<MasterData.SkillContinueTerms>>( _type, "OrderMstSkillContinueTerms",
					(_dat) =>
					{
						foreach ( MasterData.SkillContinueTerms _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetSkillContinueTerms( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.SKILL_TERMS_PROC				:		//!< スキル確率条件
				RequestOrderMst<List<MasterData.SkillProcTerms>>( _type, "OrderMstSkillProcTerms",
					(_dat) =>
					{
						foreach ( MasterData.SkillProcTerms _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetSkillProcTerms( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.SKILL_TERMS_TARGET				:		//!< スキル対象条件
				RequestOrderMst<List<MasterData.SkillTargetTerms>>( _type, "OrderMstSkillTargetTerms",
					(_dat) =>
					{
						foreach ( MasterData.SkillTargetTerms _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetSkillTargetTerms( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.CHARACTER_LOVELY				:		// キャラクターらぶ度
				RequestOrderMst<List<MasterData.CharacterLovely>>( _type, "OrderMstCharacterLovely",
					(_dat) =>
					{
						// As with the NG words, only the first row gets true and all later rows
						// get false.
						bool cur = true;
						foreach ( MasterData.CharacterLovely _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetCharacterLovely( _datum, cur );
							cur = false;
						}
					}
					, _isForceServer, false, _vm_data );
			break;
		case MASTER_TYPE.CPK_FILE_VERSION				:		//!< ★cpkファイル専用バージョン
             // PERFORM_MUSICAL_GROUP is the other master refreshed by the cpk-only batch alongside
             // this one.
             RequestOrderMst<List<MasterData.CpkVersion>>(_type, "OrderMstCpkVersion",
				(_dat) =>
				{
					foreach ( MasterData.CpkVersion _datum in _dat )
					{
						Singleton<MasterStatus>.GetInstance().SetCpkFileVersion( _datum );
					}
				}
				, _isForceServer, false, _vm_data );
			break;

		case MASTER_TYPE.EVENT_MANAGER					:
		case MASTER_TYPE.EVENT_POINT_REWARD_DROP		:			//!< 公演イベントのポイント報酬ドロップ
		case MASTER_TYPE.EVENT_POINT_REWARD_ITEM		:			//!< 公演イベントのポイント報酬アイテム
        case MASTER_TYPE.EVENT_RANKING_REWARD_RANGE		:			//!< 公演イベントのランキング報酬範囲
        case MASTER_TYPE.EVENT_RANKING_REWARD_ITEM		:			//!< 公演イベントのランキング報酬アイテム
		case MASTER_TYPE.EVENT_RANKING_REWARD_AGREE		:			//!< 公演イベントのランキング報酬アイテム
		case MASTER_TYPE.EVENT_STORY_CONFIG				:			//!< 公演イベントのストーリー設定
		case MASTER_TYPE.EVENT_STORY_CONTENTS			:			//!< 公演イベントのストーリー内容
		case MASTER_TYPE.EVENT_STORY_CLEAR_REWARD		:			//!< 公演イベントのストーリークリア報酬
		case MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK		:			//!< 公演イベントのストーリーロック解除条件
		case MASTER_TYPE.EVENT_STORY_CLEAR_TERMS		:			//!< 公演イベントのストーリー保存条件
		case MASTER_TYPE.EVENT_BATTLE_CONFIG			:			//!< 公演イベントの対戦設定
		case MASTER_TYPE.EVENT_POINT_BOOST_MANAGER		:			// 公演イベント・ポイントブースト期間管理
		case MASTER_TYPE.EVENT_COOP_CONFIG				:			//!< 協力プレイの設定
		case MASTER_TYPE.EVENT_COOP_RAID_MST			:			//!< 協力プレイのレイド定義
		case MASTER_TYPE.EVENT_COOP_REWARD_DROP			:			//!< 協力プレイのドロップテーブル
		case MASTER_TYPE.EVENT_COOP_REWARD_ITEM			:			//!< 協力プレイのドロップアイテム
		case MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD		:			//!< 公演イベント・カードの特殊効果も統合
			// All event tables share this one path. MasterType2GenericType picks the list type,
			// and SetEventMasterInternal stores each row by type. EVENT_POINT_BOOST_CONTENTS and
			// EVENT_POINT_BOOST_GROUP are not listed, so they go to default and nothing is
			// requested.
			System.Type typ = MasterType2GenericType( _type );

			// The method is found by its name string, so renaming RequestOrderMstSub would make
			// this fail at run time and not at compile time.
			var method = this.GetType().GetMethod("RequestOrderMstSub").MakeGenericMethod(typ);
			// The rows arrive as object because the list type is known only at run time. Each
			// element is passed on without casting.
			var cb = new MstRecodeCallback<object>(
				(_dat) => 
				{
					foreach ( object elm in ( System.Collections.IList ) _dat )
					{
						Singleton<MasterStatus>.GetInstance().SetEventMasterInternal( _type, elm );
					}
				});
			// Reflection does not fill in defaults, so all seven parameters are passed in order.
			// The request key is built from the enum name, for example OrderMstEVENT_MANAGER.
			method.Invoke( this,new object[]{ _type, "OrderMst" + ( _type ).ToString(), cb, _isForceServer, false, _vm_data, true } );
			break;

		case MASTER_TYPE.USER_AGREE_MST                 :       // ユーザー利用規約
				RequestOrderMst<List<MasterData.UserAgree>>( _type, "OrderMstUserAgree",
                    (_dat) =>
                    {
                        foreach ( MasterData.UserAgree _datum in _dat )
                        {
                            Singleton<MasterStatus>.GetInstance().SetUserAgree( _datum );
                        }
                    }
                    , _isForceServer, false, _vm_data );
            break;

		case MASTER_TYPE.ASSET_MST						:
				RequestOrderMst<List<MasterData.AssetMst>>( _type, "OrderMstAssetMst",
					(_dat) =>
					{
						foreach ( MasterData.AssetMst _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetAssetMst( _datum );
						}
					}
					, _isForceServer, false, _vm_data );
			break;

		case MASTER_TYPE.COLLECTION_TREE_MST			:	//!< コレクションマスタ
				RequestOrderMst<List<MasterData.CollectionTreeMst>>( _type, "OrderMstCollectionTreeMst",
                    (_dat) =>
                    {
						// This setter takes the whole decoded list at once, not one row at a time.
						Singleton<MasterStatus>.GetInstance().SetCollectionTreeMst( _dat );
                    }
                    , _isForceServer, false, _vm_data );
            break;

		case MASTER_TYPE.COLLECTION_TREE_ASSET_MST		:	//!< コレクション紐付けマスタ
				RequestOrderMst<List<MasterData.CollectionTreeAssetMst>>( _type, "OrderMstCollectionTreeAssetMst",
					(_dat) =>
					{
						// Like the collection tree, this master is handed over as a whole list.
						Singleton<MasterStatus>.GetInstance().SetCollectionTreeAssetMst( _dat );
					}
					, _isForceServer, false, _vm_data );
            break;
		case MASTER_TYPE.COMMON_SD_COMMERCIAL_SCRIPT_MST	:
				RequestOrderMst<List<MasterData.CommonSdCommercialScriptMst>>(_type, "OrderMstCommonSdCommercialScriptMst",
					( _dat ) =>
					{
						// Another master that is stored as a whole list.
						Singleton<MasterStatus>.GetInstance().SetCommonSdCommercialScriptMstList( _dat );
					}
					, _isForceServer, false, _vm_data );
			break;

		case MASTER_TYPE.COMMON_SOCIAL_CONNECTOR_TEXT_MST		:
				RequestOrderMst<List<MasterData.SnsCommentMst>>(_type, "OrderMstSocialConnectorTextMst",
					(_dat) =>
					{
						foreach ( MasterData.SnsCommentMst _datum in _dat )
						{
							Singleton<MasterStatus>.GetInstance().SetSocialConnectorText( _datum );
						}
					}
					, _isForceServer, false, _vm_data );

			break;
		case MASTER_TYPE.PRIVATE_CHAT_SYSTEM_MST			:
			break;
		case MASTER_TYPE.HOME_FRAME_MST:
				RequestOrderMst<List<MasterData.HomeFrameMst>>(_type, "OrderMstHomeFrameMst",
					(_dat) =>
					{
						foreach (MasterData.HomeFrameMst _datum in _dat)
						{
							Singleton<MasterStatus>.GetInstance().SetHomeFrame(_datum);
						}
					}
					, _isForceServer, false, _vm_data);
			break;
		case MASTER_TYPE.TAPGAME_MST:
				// The request key lacks the OrderMst prefix the others use. It only labels the
				// request in RequestManager and does not change the URL.
				RequestOrderMst<List<MasterData.TapGameMst>>(_type, "TapGameMst",
					(_dat) =>
					{
						foreach (MasterData.TapGameMst _datum in _dat)
						{
							Singleton<MasterStatus>.GetInstance().SetTapGame(_datum);
						}
					}
					, _isForceServer, false, _vm_data);
			break;

		// Unlisted values, including NONE and MAX, send nothing.
		default:
			break;
		}

		return;
	}

	/// <summary>
	/// 汎用リクエストで利用するジェネリクスを求める
	/// </summary>
	public static System.Type MasterType2GenericType( MasterManager.MASTER_TYPE type ) {
		// Gives the list type that RequestOrderMstSub is built with for each event table. An entry
		// must match the row class that SetEventMasterInternal expects for that type. Types with
		// no entry are logged, and null is returned.
		switch (type) {
			case MASTER_TYPE.EVENT_MANAGER                   : return typeof( List<MasterData.EventManager> );
			case MASTER_TYPE.EVENT_POINT_REWARD_DROP		: return typeof( List<MasterData.EventPointRewardDrop> );
			case MASTER_TYPE.EVENT_POINT_REWARD_ITEM		: return typeof( List<MasterData.EventPointRewardItem> );
			case MASTER_TYPE.EVENT_RANKING_REWARD_RANGE     : return typeof( List<MasterData.EventRankingRewardRange> );
			case MASTER_TYPE.EVENT_RANKING_REWARD_ITEM		: return typeof( List<MasterData.EventRankingRewardItem> );
            case MASTER_TYPE.EVENT_RANKING_REWARD_AGREE		: return typeof( List<MasterData.EventRankingRewardAgree> );
			case MASTER_TYPE.EVENT_STORY_CONFIG				: return typeof( List<MasterData.EventStoryConfig> );
			case MASTER_TYPE.EVENT_STORY_CONTENTS			: return typeof( List<MasterData.EventStoryContents> );
			case MASTER_TYPE.EVENT_STORY_CLEAR_REWARD		: return typeof( List<MasterData.EventStoryClearReward> );
			case MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK		: return typeof( List<MasterData.EventStoryClearUnlock> );
			case MASTER_TYPE.EVENT_STORY_CLEAR_TERMS		: return typeof( List<MasterData.EventStoryClearTerms> );
			case MASTER_TYPE.EVENT_BATTLE_CONFIG			: return typeof( List<MasterData.EventBattleConfig> );
			case MASTER_TYPE.EVENT_POINT_BOOST_MANAGER		: return typeof( List<MasterData.EventPointBoostManager> );
			case MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD		: return typeof( List<MasterData.EventSpecialEffectCard> );
			case MASTER_TYPE.EVENT_COOP_CONFIG				: return typeof( List<MasterData.EventCoopConfig> );
			case MASTER_TYPE.EVENT_COOP_RAID_MST			: return typeof( List<MasterData.EventCoopRaidMst> );
			case MASTER_TYPE.EVENT_COOP_REWARD_DROP			: return typeof( List<MasterData.EventCoopRewardDrop> );
			case MASTER_TYPE.EVENT_COOP_REWARD_ITEM			: return typeof( List<MasterData.EventCoopRewardItem> );
			default:
                Debug.LogError("MasterType unkwon:" + type);
                return null;
		}
	}

	/// <summary>
	/// マスタのバージョンを叩く
	/// </summary>
	public void RequestOrderMstVersionMaster( bool _isForceServer= false, bool _isForceResData = false )
	{
		// A request made during a batch update is only logged. The version master is requested
		// anyway.
		if(MonoSingleton<RequestManager>.GetInstance().NowMasterUpdate == true)
		{
			Debug.LogError("RequestOrderMstVersionMaster : Error : マスタ更新中にマスタバージョンの更新リクエストが来ました");
		}

		// No _vm_data is passed, so no download revision is saved for the version master itself.
		// _isArray keeps its default of true.
		RequestOrderMst<List<MasterData.VersionMaster>>(
						MASTER_TYPE.VERSION_MASTER, "OrderMstVersionMaster"
						,
						(_dat) =>
						{
							foreach ( MasterData.VersionMaster _version in _dat )
							{
								// Each entry added here becomes one item that UpdateMasterRecode
								// later walks.
								Singleton<MasterStatus>.GetInstance().SetVersionMaster( _version );
							}
						}
						, _isForceServer, _isForceResData );
	}
	
	/// <summary>
	/// ダウンロードしたマスタのリビジョンを取得
	/// ※ついでに保存しているファイルバージョンのリビジョンを返す
	/// </summary>
	public int GetDownloadRevision( string _name )
	{
		// Uses the same key suffix as SetDownloadRevision. A name never saved gives 0.
		string typeName = _name + "DownLoadRevision";
		int _rev = PreviewLabs.PlayerPrefs.GetInt( typeName, 0 );
		return _rev;
	}

	/// <summary>
	/// ダウンロードしたリビジョンを保存
	/// </summary>
	public void SetDownloadRevision( string _name, int _rev )
	{
		string typeName = _name + "DownLoadRevision";
		//変更点がある場合のみ書き込む
		int _cur = GetDownloadRevision( _name );
		// Writes only when the revision has changed, so an unchanged revision is not set again.
		if( _rev != _cur )
		{
			PreviewLabs.PlayerPrefs.SetInt( typeName, _rev );
		}
	}
}
