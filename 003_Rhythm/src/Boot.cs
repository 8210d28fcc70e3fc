/*
 * Starts the game by picking a server from the inspector's IPAddrType, asking it through a server
 * connector for the real host and asset URLs, and then running the one-time Init. Init prepares
 * the HTTP layer and either logs in with the UUID stored in PlayerPrefs or creates a new account.
 * Login and creation answer through static callbacks that store the keys in UserStatus, grow the
 * timeout and retry, show a dialog, switch the title to maintenance mode, or call Reboot and
 * reload the Boot scene. Update moves to the next scene once Init has run and the sound manager is
 * ready. Nearly all state is static, so it outlives the Boot scene and is shared by the static
 * helpers.
 */
using UnityEngine;
using System.Collections;

public class Boot : MonoBehaviour {
	/// <summary>
	/// Each value's number indexes ip_addr_tbl and protocol_tbl, so the enum and both tables must
	/// keep the same order and the same length of eleven entries.
	/// </summary>
	public enum IPADDR
	{
		Final = 0,
		Staging,
		Staging2,
		Staging3,
		Staging4,
		Intra,
		Intra2,
		Intra3,
		Intra4,
        QA,
        Local,
	}
	/// <summary>
	/// Set in the inspector; ServerConnection reads it to pick the host and protocol.
	/// </summary>
	public IPADDR IPAddrType;
	public GameObject m_goUIRoot;
	public bool deleteClientMaster = false;
	/// <summary>
	/// Filled when the test_create_user reply is read into a Boot in testCreateUser, which copies
	/// these keys into the account.
	/// </summary>
	private Ralnezo.CmnAccount.LoginKey mL = new Ralnezo.CmnAccount.LoginKey();
	private Ralnezo.CmnAccount.SessionKey mS = new Ralnezo.CmnAccount.SessionKey();

	public static string protocol_header = "https";
	public static string ip_addr = "theater-game.example";
	public static string test_ip_addr = "127.0.0.1";
	public static string intra_ip_addr = "dev1.game.example";
	public static string staging_ip_addr = "stg1.game.example";
	public static string intra_3_ip_addr = "dev3.game.example";
	public static string intra_4_ip_addr = "dev4.game.example";
	public static string intra_2_ip_addr = "dev2.game.example";
	public static string staging_2_ip_addr = "stg2.game.example";
	public static string staging_3_ip_addr = "stg3.game.example";
	public static string staging_4_ip_addr = "stg4.game.example";
	public static string qa_ip_addr = "qa.game.example";
	public static string final_ip_addr = "android.game.example";
	/// <summary>
	/// Indexed by (int)IPADDR: Final is 0 and the first entry, and Local is 10 and the last entry
	/// (test_ip_addr).
	/// </summary>
	public static string[] ip_addr_tbl = {
		final_ip_addr,
		staging_ip_addr,
		staging_2_ip_addr,
		staging_3_ip_addr,
		staging_4_ip_addr,
		intra_ip_addr,
		intra_2_ip_addr,
		intra_3_ip_addr,
		intra_4_ip_addr,
        qa_ip_addr,
        test_ip_addr
    };
	
	/// <summary>
	/// Parallel to ip_addr_tbl; only the last entry, used for Local, is plain http.
	/// </summary>
	private static string[] protocol_tbl = {
		"https",
		"https",
		"https",
		"https",
		"https",
		"https",
		"https",
		"https",
		"https",
		"https",
		"http"
	};
	/// <summary>
	/// ConnectCallBack sets these four, either from the server's reply or from the tables;
	/// webview_url falls back to base_url.
	/// </summary>
	public static string assetbundle_url = null;
	public static string adx_url = null;
	public static string base_url = null;		// サーバ接続用
	public static string webview_url = null;	// webview用
    public static string mt_url = null;

    private static bool is_nohost = false;
	private static string next_scene = "Title";
	public static bool bStaticMstDelete = false;

	/// <summary>
	/// Seconds passed to login and create requests. addTimeout grows it and Reboot does not reset
	/// it, so retries after a reload keep the longer wait.
	/// </summary>
	private static int timeout = 15;
	/// <summary>
	/// done_init means Init has issued its login or create request, or taken the no-host path, not
	/// that login finished. done_login is set only by a successful LoginCb.
	/// </summary>
	private static bool done_init = false;
	private static bool done_login = false;
	/// <summary>
	/// Guards Init so it runs once until Reboot clears it.
	/// </summary>
	private static bool is_init = false;
	private static bool is_debugboot = false;
	private static bool is_cache = false;
	private static readonly string UUIDPrefKey = "GaiaUserUUID";

	/// <summary>
	/// Static, so the conversion in Awake is sent once per process even when the Boot scene is
	/// loaded again.
	/// </summary>
	static private bool m_bIsCallFox = false;
    /// <summary>
    /// Read from PlayerPrefs in Start. When it is non-empty, failed logins fall back to
    /// testCreateUser with it.
    /// </summary>
    public static string uuid = string.Empty;
    private static bool push_start = false;
	private static bool is_tutorialSkip = false;

	/// <summary>
	/// Holds all eleven server types, with Local first and Final last.
	/// </summary>
	public static IPADDR[] select_ip_type = {
        IPADDR.Local,
		IPADDR.Intra2,
		IPADDR.Intra3,
		IPADDR.Intra4,
		IPADDR.Staging2,
		IPADDR.Staging3,
		IPADDR.Staging4,
		IPADDR.Intra,
		IPADDR.Staging,
        IPADDR.QA,
        IPADDR.Final
    };

    public static string GetBaseUrl(string protcol, string _ip)
    {
        return (protcol + "://" + _ip + "/symfony/web/");
    }

    public static string GetAdxUrl(string protcol, string _ip)
    {
        return (protcol + "://" + _ip + "/contents/asset/");
    }

    public static string GetAssetBundleUrl(string protcol, string _ip)
    {
        return (protcol + "://" + _ip + "/contents/asset/AssetBundles/");
    }

	public static void DebugInit(bool isLocalHost = false)
	{

	}

	public static void InitByIP(string protocol, string url)
	{
		Init(GetBaseUrl(protocol, url),
			GetAdxUrl(protocol,url),
			GetAssetBundleUrl(protocol,url));
	}

	public static void InitByDomain(string domain)
	{
		// Only the local test address gets plain http; any other domain gets https.
		string protocol = (test_ip_addr.Equals(domain) == true) ? "http" : "https";


		string url = protocol + "://" + domain + "/symfony/web/";
		// These locals shadow the static adx_url and assetbundle_url, so the static fields are
		// left unchanged here.
		string adx_url = protocol + "://" + domain + "/contents/asset/";
		string assetbundle_url = protocol + "://" + domain + "/contents/asset/AssetBundles/";
		Init(url, adx_url, assetbundle_url);
	}


	public static void Init(string url, string adx_url, string assetbundle_url, bool is_debug = false)
	{
		// A second call before Reboot only logs a warning, and the URLs given to it are ignored.
		if (is_init)
		{
			Dorbetor.Log.w("already call Boot.Init");
			return;
		}

		is_debugboot = is_debug;
		is_init = true;
		Dorbetor.Log.level(Dorbetor.Log.LEVEL.VERBOSE);
		Dorbetor.Scene.Init();	// singletonを初期化する
		BackgroundSystem.Init();	// バックグラウンド移動
		AllBtnControllSystem.Init();	// スクリプト制御
		Dorbetor.Http.base_url = url;	// urlパスを指定

		// The connector is rebuilt after base_url is set, the same order ServerConnection uses.
		Dorbetor.Http.Destroy();
		Dorbetor.Http.Init(Dorbetor.UniWebConnector.Factory);



        AdxFileManager.GetInstance(true).SetupIP(adx_url);

		// bStaticMstDelete comes from the inspector's deleteClientMaster, which Awake copies.
		if (bStaticMstDelete == true) {
			MonoSingleton<MasterManager>.GetInstance().DeleteMasterRecode();
		}

		
		Ralnezo.CmnAccount acc = new Ralnezo.CmnAccount();
		// With a host, a stored UUID means an existing user logs in; otherwise a new user is
		// created. With no host, empty keys are stored and RequestManager is told to run without
		// one.
		if (!is_nohost)
		{
			if (PlayerPrefs.HasKey(UUIDPrefKey))
			{
				acc.login_key.uuid = PlayerPrefs.GetString(UUIDPrefKey);
				Dorbetor.Log.i("ログイン開始");
				acc.login(Boot.LoginCb, timeout);
			}
			else
			{
				Dorbetor.Log.i("ユーザーを新規作成");
				acc.create(Boot.CreateCb, timeout);
			}
	    }
		else
		{
			Singleton<UserStatus>.GetInstance().lKey = new Ralnezo.CmnAccount.LoginKey();
			Singleton<UserStatus>.GetInstance().sKey = new Ralnezo.CmnAccount.SessionKey();
			MonoSingleton<RequestManager>.GetInstance().isNoHost = true;
		}
		// Set as soon as the login or create request has been issued, without waiting for its
		// callback.
		done_init = true;
    }

	/*!     ホストマシンを使用するかどうかの切り替え
	 * @param	is_enable	不使用の場合はfalse
	 */ 
	public static void enableHost(bool is_enable = false)
	{
		// Stored inverted: enableHost(true) clears is_nohost, while the default false makes Init
		// skip login.
		is_nohost = !is_enable;
	}

	public static bool isDoneInit()
	{
		return done_init;
	}

	public static bool isDoneLogin()
	{
		return done_login;
	}
	public static bool isCache
	{
		get
		{
			return is_cache;
		}
		set
		{
			is_cache = value;
		}
	}

	public static void Reboot()	// 再起動（再ログインできる状態にする）
	{
		// Clears the flags that gate Init and Update so the next Boot scene runs the whole
		// sequence again; is_debugboot and timeout keep their values.
		done_init = false;
		done_login = false;
		is_init = false;
		is_nohost = false;	// as at start (a debug scene's connection runs without the host)
		push_start = false;
		Dorbetor.Http.Destroy();
		// ユーザ情報を初期化
		Singleton<UserStatus>.GetInstance().sKey = null;
	}

	private static void addTimeout()
	{
		// Example: starting at 15, each failure adds 10 (25, 35, up to 115), and the next step is
		// clamped from 125 to 120.
		timeout += 10;
		if (timeout > 120)
		{
			timeout = 120;
		}
	}

	// ログイン失敗（リトライ）
	private static void LoginCb(Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc,int net_err_code)
	{
		// SUCCESS sets done_login, and FAILED and SVERROR retry in different ways. Any other
		// result, INVALID among them, is ignored here.
		switch (mes)
		{
			case Ralnezo.CmnAccount.RetMes.SUCCESS:		// ログイン成功
				Dorbetor.Log.i("ログイン成功");
				SmartBeat.SmartBeat.addExtraData("uuid", acc.login_key.uuid);
				// In a debug boot, the keys reach UserStatus only after player_basic answers in
				// RequestDebugBasic; done_login is set either way.
				if (is_debugboot)
				{
					RequestDebugBasic(acc.session_key);	// デバックメニュー用
				}
				else
				{
				    Singleton<UserStatus>.GetInstance().lKey = acc.login_key;
				    Singleton<UserStatus>.GetInstance().sKey = acc.session_key;
				}
			    done_login = true;
				break;
			case Ralnezo.CmnAccount.RetMes.FAILED:		//ログイン出来ませんでした
				Dorbetor.Log.w("ログイン出来ませんでした");
				addTimeout();
				// This uuid is the one Start read from PlayerPrefs. With it, pressing the dialog
				// button starts over through testCreateUser under the same UUID.
				if (Boot.uuid.Length > 0)
				{
					string header = "引き継ぎ完了";
					string message = "データ引き継ぎが完了しました。\n引き継ぎ先の端末をご確認下さい。";
					
					SystemDialogController.GetInstance().Open(header, message);
					SystemDialogController.GetInstance().SetBtn("新規で開始する", () =>  {
						Boot.testCreateUser(Boot.uuid, acc, Boot.TestCreateUserCb, Boot.timeout);	// サーバ生成
					});
				}
				else
				{
					Reboot();
					Dorbetor.Scene.LoadLevel("Boot", false);	// 先頭に戻ってリトライ
				}
				break;
			case Ralnezo.CmnAccount.RetMes.SVERROR:	// ネットワーク障害
				Dorbetor.Log.w("ログイン　ネットワークエラー -> 再接続");
				addTimeout();
				// Codes 0 and 200 get a retry dialog, 1003 and 503 switch the title to maintenance
				// mode, and any other code goes straight to testCreateUser or a full reboot.
				if (net_err_code == 0 || net_err_code == 200)
				{
					string header = "通信エラー";
					string message = "通信エラーです。\n通信状況をご確認ください。";
					
					SystemDialogController.GetInstance().Open(header, message);
					SystemDialogController.GetInstance().SetBtn("リトライ", () =>  {
						acc.login(Boot.LoginCb, Boot.timeout);
					});
				}
				else if (net_err_code == 1003 || net_err_code == 503)
				{
					TitleController.SetMentenanceMode();
				}
				else
				{
					if (Boot.uuid.Length > 0)
					{
						Boot.testCreateUser(Boot.uuid, acc, Boot.TestCreateUserCb, Boot.timeout);	// サーバ生成
					}
					else
					{
						Reboot();
						Dorbetor.Scene.LoadLevel("Boot", false);	// 先頭に戻ってリトライ
					}
				}
				break;
		}
	}
	
	/*!     生成失敗（リトライ）
	 */ 
	private static void CreateCb(Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc,int net_err_code)
	{
		switch (mes)
		{
			case Ralnezo.CmnAccount.RetMes.SUCCESS:		// 生成成功
				Dorbetor.Log.i("ユーザー生成成功");
				// Saving the new UUID makes the next Init take the login branch instead of
				// creating a user again.
				PlayerPrefs.SetString(UUIDPrefKey, acc.login_key.uuid);
				SmartBeat.SmartBeat.addExtraData("uuid", acc.login_key.uuid);
				if (is_debugboot)
				{
					RequestDebugBasic(acc.session_key);	// デバックメニュー用
				}
				else
				{
				    Singleton<UserStatus>.GetInstance().lKey = acc.login_key;
				    Singleton<UserStatus>.GetInstance().sKey = acc.session_key;
				}
				// Runs after the keys are stored in UserStatus, or in a debug boot after
				// player_basic has been requested.
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerCreate(1,false,false,true,false);
				break;
			case Ralnezo.CmnAccount.RetMes.INVALID:
			case Ralnezo.CmnAccount.RetMes.FAILED:		//生成出来ませんでした
				Dorbetor.Log.e("ユーザー生成出来ませんでした");
				Reboot();
				Dorbetor.Scene.LoadLevel("Boot", false);	// 先頭に戻ってリトライ
				break;
			case Ralnezo.CmnAccount.RetMes.SVERROR:	// ネットワーク障害
				Dorbetor.Log.w("ユーザー生成　ネットワークエラー -> 再接続");
				addTimeout();
				if (net_err_code == 0 || net_err_code == 200)
				{
					string header = "通信エラー";
					string message = "通信エラーです。\n通信状況をご確認ください。";
					
					SystemDialogController.GetInstance().Open(header, message);
					SystemDialogController.GetInstance().SetBtn("リトライ", () =>  {
						acc.create(Boot.CreateCb, Boot.timeout);
					});
				}
				else if (net_err_code == 1003 || net_err_code == 503)
				{
					TitleController.SetMentenanceMode();
				}
				else
				{
					// Codes other than 0, 200, 1003 and 503 retry creation at once with the grown
					// timeout, without a dialog.
					acc.create(Boot.CreateCb, Boot.timeout);
				}
				break;
		}
	}

	/*!     デバック用レスポンスしたい場合はここに書く
	 */ 
	private static void RequestDebugBasic(Ralnezo.CmnAccount.SessionKey skey)
	{
		// Taken when the request is sent and truncated to whole seconds, then stored as the
		// player's localTime.
		int sendTime = (int)Time.realtimeSinceStartup;
		MonoSingleton<RequestManager>.GetInstance().connectStd<PlayerData.Basic>(
			"player_basic",
			skey,
			false,
			(PlayerData.Basic dat, RequestManager.ErrorResponse err,int httpcode, RequestManager.Reconnector recon) => {
				// A positive httpcode and an app error both retry through the reconnector; success
				// stores the keys and the basic data.
				if (httpcode > 0)
				{
					Dorbetor.Log.w("network error:" + httpcode);
					recon.Invoke();
				}
				else if (err != null)
				{
					Dorbetor.Log.w("app error:" + err);
					recon.Invoke();
				}
				else
				{
					dat.localTime = sendTime;
					Ralnezo.CmnAccount.LoginKey login_key = new Ralnezo.CmnAccount.LoginKey();
					// The login key is rebuilt from Boot.uuid rather than from the account's own
					// key.
					login_key.uuid = Boot.uuid;
					Singleton<UserStatus>.GetInstance().lKey = new Ralnezo.CmnAccount.LoginKey(login_key);
					Singleton<UserStatus>.GetInstance().sKey = skey;   // サーバアクセス
					Singleton<UserStatus>.GetInstance().playerBasic = dat;
				}
			},
			15
		);
	}

	void Awake() {
        QualitySettings.SetQualityLevel(-1, true);
	    Application.targetFrameRate = 60;
	    Dorbetor.Log.level(Dorbetor.Log.LEVEL.VERBOSE);
		Dorbetor.Scene.Init();	// singletonを初期化する
		BackgroundSystem.Init();	// バックグラウンド移動
		AllBtnControllSystem.Init();	// スクリプト制御
		MonoSingleton<RequestManager>.GetInstance().NowRebootSeq(false);	// 再起動処理かどうかのフラグ
		// Copied here so the static Init, which has no instance, can see the inspector setting.
		bStaticMstDelete = deleteClientMaster;

		// 設定項目初期化
		Singleton<OptionMenuData>.GetInstance().InitData();

		if (!m_bIsCallFox)
		{
			// Runs only the first time any Boot awakes in this process.
			FoxPlugin.sendConversion("com.example.game.fox://");
			m_bIsCallFox = true;
		}
	}

	void Start()
	{
		// Read before ServerConnection so the login callbacks find Boot.uuid filled.
		if (PlayerPrefs.HasKey(UUIDPrefKey))
		{
			Boot.uuid = PlayerPrefs.GetString(UUIDPrefKey);
		}
		ServerConnection();
		Transform maskTransform = AdxSoundManager.GetInstance().transform.FindChild("MaskCamera");
		if (maskTransform != null)
		{
			maskTransform.gameObject.GetSafeComponent<LetterBoxMask>().SetClearFlagColor();
		}
	}

	void Update()
	{
		// Checked every frame. Once Init has run and the sound manager is ready, it loads
		// next_scene (Title) or the tutorial-skip scene.
		if (isDoneInit() && AdxSoundManager.GetInstance().IsReady)
		{
			//	次のシーンに移動
				if (is_tutorialSkip == false)
				{
					Dorbetor.Scene.LoadLevel(next_scene, false);
				}
				else
				{
					Dorbetor.Scene.LoadLevel("TutorialSkip", false);
				}
		}
	}

	public static void DebugServerConnection(IPADDR _ip_type)
	{
		// A debug scene played without the Boot scene connects as a Boot set to that server does, without the host (no
		// login): the scene enables it where it logs in (RhythmTestController.RequestMaster).
		enableHost(false);
		new Boot { IPAddrType = _ip_type }.ServerConnection();
	}

	void ServerConnection()
	{
		// Example: IPAddrType Local (10) gives test_ip_addr over http, and Final (0) gives
		// final_ip_addr over https.
		ip_addr = ip_addr_tbl[(int)IPAddrType];
		protocol_header = protocol_tbl[(int)IPAddrType];
		
		Dorbetor.Http.base_url = protocol_header + "://"+ ip_addr + "/symfony/web/";
		
		Dorbetor.Http.Destroy();
		Dorbetor.Http.Init(Dorbetor.UniWebConnector.Factory);
		
		Ralnezo.ServerConnector acc = new Ralnezo.ServerConnector();
		// The answer arrives in ConnectCallBack, which calls Init.
		acc.connections(this.ConnectCallBack, -1);
	}

	///	接続結果
	void ConnectCallBack( Ralnezo.ServerConnector.RetMes mes, Ralnezo.ServerConnector scon, int net_err_code)
	{
		Debug.Log(mes);
		switch (mes)
		{
		case Ralnezo.ServerConnector.RetMes.SUCCESS:
		{
			// Cleared first so no URL from an earlier connection survives. mt_url is not cleared
			// and keeps its old value when the reply lacks it.
			base_url = null;
			assetbundle_url = null;
			adx_url = null;
			if(!string.IsNullOrEmpty(scon.ResultBaseUrl))
			{
				base_url = scon.ResultBaseUrl;
				System.Collections.Hashtable hash = scon.ReturnHash;
				// host, assetbundle_url and adx_url must be in the reply; the Hashtable indexer
				// returns null for a missing key, and ToString on it throws.
				ip_addr = hash["host"].ToString();
				assetbundle_url = hash["assetbundle_url"].ToString();
				adx_url = hash["adx_url"].ToString();
				if (hash.ContainsKey("mt_url"))
				{
					mt_url = hash["mt_url"].ToString();
				}
				if (hash.ContainsKey("webview_url"))
				{
					webview_url = hash["webview_url"].ToString();
				}
				else
				{
					webview_url = base_url;
				}
				
				Dorbetor.Log.d("接続先:" + scon.ResultBaseUrl);
				Dorbetor.Log.d("adx:" + adx_url);
				Dorbetor.Log.d("assetbundle:" + assetbundle_url);
				Dorbetor.Log.d("webview_url:" + webview_url);
				Dorbetor.Log.d("mt_url:" + mt_url);
				Dorbetor.Log.d("ip_adress:" + ip_addr);
			}
			else
			{
				// Without a base URL in the reply, every URL is built from the same table entries
				// ServerConnection used.
				ip_addr = ip_addr_tbl[(int)IPAddrType];
				protocol_header = protocol_tbl[(int)IPAddrType];
				base_url = Boot.GetBaseUrl(protocol_header, ip_addr);
				assetbundle_url = Boot.GetAssetBundleUrl(protocol_header, ip_addr);
				adx_url = Boot.GetAdxUrl(protocol_header,ip_addr);
				webview_url = base_url;
			}
		
			Boot.Init(base_url, adx_url, assetbundle_url, false);
			break;
		}
		case Ralnezo.ServerConnector.RetMes.SVERROR:	// ネットワーク障害
			// Both error branches still load next_scene, with the title set to maintenance or
			// connection-error mode, and Init is not run.
			if (net_err_code == 1003 || net_err_code == 503)
			{
				TitleController.SetMentenanceMode();
				Dorbetor.Scene.LoadLevel(next_scene, false);
			}
			else
			{
				TitleController.SetConnectError();
				Dorbetor.Scene.LoadLevel(next_scene, false);
			}
			break;
		}
	}

	public static void testCreateUser(string _uuid, Ralnezo.CmnAccount acc, Ralnezo.CmnAccount.ConnectCallBack cb, int timeout = -1)
	{
		System.Collections.Hashtable param = new System.Collections.Hashtable();

		// info ends up as "operatingSystem:deviceModel:processorType".
		string info = SystemInfo.operatingSystem;
		info += ":" + SystemInfo.deviceModel;
		info += ":" + SystemInfo.processorType;

		param.Add("type", "2");
		param.Add("info", info);
		param.Add("uuid", _uuid);

		Dorbetor.HttpHandler handler = new Dorbetor.HttpHandler();
		// The parameters are JSON-encoded, encrypted in X_OR mode and sent as the last path
		// segment of the URL.
		handler.url = "test/test_create_user/"
			+ Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, Dorbetor.NewJSON.JsonEncode(param));
		handler.timeout = timeout;
		Dorbetor.Log.i("Connecting URL: test/test_create_user/");
		handler.loaded = (byte[] data) =>
		{
			string json = System.Text.Encoding.UTF8.GetString(data);
			// The reply is read into a Boot, whose mL and mS fields carry the new keys.
			Ralnezo.Rpc<Boot,int> rpc = new Ralnezo.Rpc<Boot,int>(Ralnezo.Security.Mode.X_OR, json);
			// err 1 maps to FAILED, 2 to SVERROR and any other positive value to INVALID, each
			// reported with code 500.
			if(rpc.err > 0)
			{
				if(rpc.err == 1)
				{
					cb(Ralnezo.CmnAccount.RetMes.FAILED, acc, 500);
				}
				else if(rpc.err == 2)
				{
					cb(Ralnezo.CmnAccount.RetMes.SVERROR, acc, 500);
				}
				else
				{
					cb(Ralnezo.CmnAccount.RetMes.INVALID, acc, 500);
				}
				return;
			}
			
			// 成功
			if (rpc.data.mL != null && rpc.data.mS != null)
			{
				// リクエストで使えるように保存
				acc.login_key = new Ralnezo.CmnAccount.LoginKey(rpc.data.mL);
				acc.session_key = new Ralnezo.CmnAccount.SessionKey(rpc.data.mS);
				cb(Ralnezo.CmnAccount.RetMes.SUCCESS, acc, 200);
			}
			else
			{
				cb(Ralnezo.CmnAccount.RetMes.INVALID, acc, 500);
			}
		};
		handler.error = (int error_code, Dorbetor.HttpHandler handle) =>
		{
			Dorbetor.Log.w("CmnAccount.create connection error : code " + error_code);
			// 503 only switches to maintenance mode and cb is not called; other errors report
			// SVERROR with 500.
			if (error_code == 503)
			{
				TitleController.SetMentenanceMode();
			}
			else
			{
				cb(Ralnezo.CmnAccount.RetMes.SVERROR, acc, 500);
			}
		};

		Dorbetor.Http.connect(handler);
	}

	private static void TestCreateUserCb(Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc,int net_err_code)
	{
		// Handles results the same way as CreateCb, except that retries call testCreateUser with
		// Boot.uuid.
		switch (mes)
		{
			case Ralnezo.CmnAccount.RetMes.SUCCESS:
				PlayerPrefs.SetString(UUIDPrefKey, acc.login_key.uuid);
				Dorbetor.Log.i("ユーザー生成成功");
				if (is_debugboot)
				{
					RequestDebugBasic(acc.session_key);	// デバックメニュー用
				}
				else
				{
					Singleton<UserStatus>.GetInstance().lKey = acc.login_key;
					Singleton<UserStatus>.GetInstance().sKey = acc.session_key;
				}
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerCreate(1,false,false,true,false);
				break;
			case Ralnezo.CmnAccount.RetMes.INVALID:
			case Ralnezo.CmnAccount.RetMes.FAILED:
				Dorbetor.Log.e("ユーザー生成出来ませんでした");
				Reboot();
				Dorbetor.Scene.LoadLevel("Boot", false);	// 先頭に戻ってリトライ
				break;
			case Ralnezo.CmnAccount.RetMes.SVERROR:	// ネットワーク障害
				Dorbetor.Log.w("ユーザー生成　ネットワークエラー -> 再接続");
				addTimeout();
				// 500 is included because testCreateUser reports every SVERROR with 500, so those
				// retries go through the dialog.
				if (net_err_code == 0 || net_err_code == 200 || net_err_code == 500 )
				{
					string header = "通信エラー";
					string message = "通信エラーです。\n通信状況をご確認ください。";
					
					SystemDialogController.GetInstance().Open(header, message);
					SystemDialogController.GetInstance().SetBtn("リトライ", () =>  {
						Boot.testCreateUser(Boot.uuid, acc, Boot.TestCreateUserCb, Boot.timeout);
					});
				}
				else if (net_err_code == 1003 || net_err_code == 503)
				{
					TitleController.SetMentenanceMode();
				}
				else
				{

					Boot.testCreateUser(Boot.uuid, acc, Boot.TestCreateUserCb, Boot.timeout);
				}
				break;
		}
	}
}
