/*
 * Reads a stored URL-scheme string from PlayerPrefs, parses it into scheme name, campaign ID and
 * serial code, and sends these with the session ID to the server. The outcome goes to one static
 * callback. All state is static, so the process shares one session ID, one callback, one request
 * flag and one scheme allow-list. Init registers the callback and creates the persistent
 * GameObject. SetSessionID and SetValidSchemeList feed GetUrlSchemeInfo and SendServer. SendServer
 * returns at once, and a response handler reports later.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Dorbetor;
using Ralnezo;

public class AtomLib : MonoBehaviour
{
    /// <summary>
    /// Shared by the setter, reader and clearer below; GetUrlSchemeInfo finds nothing until a value
    /// has been stored under it.
    /// </summary>
    const string PLAYER_PREFS_KEY = "URLScheme";

    //instance
    private static AtomLib instance;
    /// <summary>
    /// Destroy removes this object but leaves mInitialized true, so a later Init still returns
    /// early.
    /// </summary>
    private static GameObject mGameObject;
    private static bool mInitialized = false;    //初期化済みフラグ
    private static string mSessionId = string.Empty;    //セッションID
    /// <summary>
    /// Set only by the first Init; each SendServer handler checks it for null, so a request sent
    /// before Init reports to no one.
    /// </summary>
    private static AtomDelegateInterface callback;
    //リクエスト中フラグ
    private static Boolean mIsRequesting = false;
    //有効なスキームのリスト（空または未定義の場合は制限は行われない）
    private static string[] mValidSchemeList = new string[0];

    //======================================================
    //getter/setter
    //======================================================
    public static Boolean IsRequesting()
    {
        // Set by SendServer after it hands the request to Http, and cleared at the start of either
        // response handler.
        return mIsRequesting;
    }

    //======================================================
    //MonoBehaviour method
    //======================================================
    public void start()
    {
        if (null == instance)
        {
            instance = this;
        }
    }

    public static void Destroy()
    {
        Debug.Log("AtomLib::Destroy");
        // Only the GameObject goes; the callback, session ID and flags keep their values.
        Destroy(mGameObject);
    }

    /// <summary>
    /// Runs once per process: later calls return before touching the callback, so the first
    /// callback stays registered.
    /// </summary>
    public static void Init(AtomDelegateInterface _callback)
    {
        //既に初期化済みであったら弾く
        if (mInitialized)
        {
            return;
        }

        if (mGameObject == null)
        {
            mGameObject = new GameObject("AtomLib");
            mGameObject.AddComponent<AtomLib>();
            //シーン切り替えで自動的に削除されないようにする
            DontDestroyOnLoad(mGameObject);
        }

        callback = _callback;

        mInitialized = true;
    }

    //======================================================
    //セッションID設定
    //======================================================
    public static void SetSessionID(String sid)
    {
        mSessionId = sid;
    }
    
    /// <summary>
    /// PlayerPrefsに保存していたURLScheme情報を取得する.
    /// デバイス側で有効なスキーム名のリストを保存しておき、
    /// それに含まれていない場合は無効と判断してnullを返す
    /// </summary>
    /// <returns></returns>
	public static AtomData GetUrlSchemeInfo()
	{
		if (!PlayerPrefs.HasKey(PLAYER_PREFS_KEY))
		{
			Debug.Log("[AtomLib] Not Found URLscheme");
            return null;
		}
		
		string scheme = PlayerPrefs.GetString(PLAYER_PREFS_KEY);
	
		Debug.Log("[AtomLib] URLscheme: " + scheme);
		
		// The constructor parses the string; when nothing matches, all three fields stay empty and
		// the next check returns null.
		AtomData info = new AtomData(scheme);
		
		// An empty scheme means the pattern did not match, for example a value without '://' or
		// without a later '?'.
		if (info.urlScheme == string.Empty)
		{
            Debug.Log("[AtomLib] Invalid Format");
			return null;
		}

		// Both cid and serial need non-empty values; a query holding only tid fills both.
		if (info.campaignID == string.Empty || info.serialCode == string.Empty)
		{
            Debug.Log("[AtomLib] Invalid Paramas");
			return null;
		}

        //有効なスキーム名かをチェックする
        if (!IsValidSchemeList(info.urlScheme))
        {
            Debug.Log("[AtomLib] Invalid Scheme Name");
            return null;
        }

		return info;
	}

    //======================================================
    //サーバに送信する
    //======================================================
    public static void SendServer(AtomData atomData)
    {
        Debug.Log("AtomLib::SendServer!!!");

        // The whole payload travels in the URL: the Hashtable becomes JSON, passes through
        // Security.encrypt in X_OR mode, and is appended to this prefix for a GET request.
        string cls = "atom/auth/";
        Hashtable src = new Hashtable();
        src.Add("sid", mSessionId);
        src.Add("schm", atomData.urlScheme);
        src.Add("cid", atomData.campaignID);
        src.Add("serial", atomData.serialCode);

        string json = NewJSON.JsonEncode(src);
        string xored = Security.encrypt(Security.Mode.X_OR, json);
        HttpHandler handle = new HttpHandler(cls + xored, HttpHandler.Method.GET);
        handle.loaded = delegate(byte[] data)
        {
	        Debug.Log("calback loaded");

            // Any delivered response clears the stored scheme, even one carrying an error code, so
            // GetUrlSchemeInfo then returns null; the error handler below keeps it, so the same
            // data can be sent again.
            mIsRequesting = false;

	        //PlayerPrefsのURLScheme情報を削除
	        ClearPlayerPrefs();

	        String str = Encoding.UTF8.GetString(data);
            Rpc<AtomServerResponse, int> rpc = new Rpc<AtomServerResponse, int>(Security.Mode.X_OR, str);

	        // A positive err gives the callback RESULT_ERROR and an empty response, and rpc.data
	        // is ignored.
	        int result = (int)rpc.err;
            if (result > 0)
	        {
		        Debug.Log("callback response err: " + rpc.err);
		        if(null != callback)
		        {
			        callback.OnFinishSendServer(AtomServerResultStatus.RESULT_ERROR, new AtomServerResponse());
		        }
		        return;
	        }

            // A missing payload becomes a default response whose resultStatus 0 casts to
            // RESULT_NULL.
            if (null == rpc.data)
            {
                rpc.data = new AtomServerResponse();
            }

	        if(null != callback)
	        {
		        // The integer is cast without a range check: 2 gives RESULT_CODE_USED, and a value
		        // outside the enum passes through unnamed.
		        AtomServerResultStatus resultStatus = (AtomServerResultStatus)rpc.data.resultStatus;
		        callback.OnFinishSendServer(resultStatus, rpc.data);
	        }
	        return;
        };

        // The callback gets RESULT_NETWORK_ERROR whatever error_code is.
        handle.error = delegate(int error_code, HttpHandler _catch)
        {
            Debug.Log("calback http error: " + error_code);

            mIsRequesting = false;

	        if(null != callback)
	        {
                callback.OnFinishSendServer(AtomServerResultStatus.RESULT_NETWORK_ERROR, new AtomServerResponse());
            }
            return;
        };


        HttpConnect(handle);

        mIsRequesting = true;

        return ;
    }

    /// <summary>
    /// 保存領域からURLSchemeを削除する
    /// </summary>
    private static void ClearPlayerPrefs()
    {
        if (PlayerPrefs.HasKey(PLAYER_PREFS_KEY))
        {
	        PlayerPrefs.DeleteKey(PLAYER_PREFS_KEY);
		}
    }

    /// <summary>
    /// /PlayerPrefsに保存していたURLScheme情報を設定する.
    /// SDKのiOS4.3以下の起動対応で、早い段階で正式なスキームを保存するために使用する
    /// </summary>
    /// <param name="scheme">スキーム名</param>
    public static void SetUrlSchemeInfoAtPlayerPrefs(String scheme)
    {
        PlayerPrefs.SetString(PLAYER_PREFS_KEY, scheme);
    }

    /// <summary>
    /// 許可するスキーム名のリストを設定する
    /// </summary>
    /// <param name="schemeList"></param>
    public static void SetValidSchemeList(string[] schemeList)
    {
        // Stores the caller's array reference, so later changes to that array affect validation;
        // an empty array lifts the restriction.
        mValidSchemeList = schemeList;
    }

    /// <summary>
    /// 引数のスキーム名が有効かを検証する
    /// スキーム名リストが空の場合は制限なしで常に有効
    /// </summary>
    /// <param name="scheme"></param>
    /// <returns></returns>
    private static bool IsValidSchemeList(string scheme)
    {
        int listLen = mValidSchemeList.Length;

        //リストが空の場合は常に有効
        if (listLen == 0)
        {
            return true;
        }

        // Exact, case-sensitive comparison: with the list {"app"}, the scheme "APP" is rejected.
        for (int i = 0; i < listLen; ++i)
        {
            if (mValidSchemeList[i] == scheme)
            {
                return true;
            }
        }

        //どれにも一致しなかったので無効
        return false;
    }

    //======================================================
    //HTTP接続
    //======================================================
    private static void HttpConnect(HttpHandler hdl)
    {
        Http.connect(hdl);
    }

    //======================================================
    //URLScheme情報
    //======================================================
	public class AtomData
	{
		public string urlScheme = string.Empty; //スキーム名
		public string campaignID = string.Empty;//キャンペーンID
		public string serialCode = string.Empty;//シリアルコード

		public AtomData()
		{
		}

		public AtomData(string schemeFormat)
		{
			// Unset fields of the parsed copy are string.Empty, so none of the three fields ends
			// up null.
			AtomData atomData = ParseSchemeFormat(schemeFormat);
			urlScheme = atomData.urlScheme;
			campaignID = atomData.campaignID;
			serialCode = atomData.serialCode;
		}

		AtomData ParseSchemeFormat(string schemeFormat)
		{
			AtomData atomData = new AtomData();
			
			Regex rg = new Regex(@"^(.+)://.*?\?(.*)$", RegexOptions.IgnoreCase);
			Match mt = rg.Match(schemeFormat);
			
			if (mt.Success)
			{
				atomData.urlScheme = mt.Groups[1].Value; 
			
				foreach (string s in mt.Groups[2].Value.Split('&'))
				{
					string[] paramSet = s.Split('=');
				
					// Pieces without '=' and unknown keys are skipped. For a=b=c only b is kept,
					// and a key that repeats keeps its last value.
					if (paramSet.Length >= 2)
					{
						if (paramSet[0] == "cid")
						{
							atomData.campaignID = paramSet[1];
						}
						else if (paramSet[0] == "serial")
						{
							atomData.serialCode = paramSet[1];
						}
				
						//テスト用のcid、serialキー
						else if (paramSet[0] == "tid")
						{
							// A later cid or serial in the query still overrides its own half of
							// this value.
							atomData.campaignID = atomData.serialCode = paramSet[1];
						}
					}
				}
			}
		
			return atomData;
		}
	}

    //======================================================
    //サーバレスポンス
    //======================================================
    public enum AtomServerResultStatus
    {
        /// <summary>
        /// The entries below count up from 1, so RESULT_SUCCESS is 1 and
        /// RESULT_ALREADY_PRESENT_RECIVED is 8; the server's resultStatus is cast onto these
        /// numbers.
        /// </summary>
        RESULT_NULL = 0, // 不正な結果
        //コード使用・シリアルの結果
        RESULT_SUCCESS, //成功
        RESULT_CODE_USED,   //すでに使用済み
        RESULT_INVALID_PARAM,   //パラメータエラー
        RESULT_ERROR,   //システムエラー（基本的に呼出してはいけない。)
        //招待コード入力で使用
        RESULT_ALREADY_ACCEPTED_INVITE_CODE,    //すでに登録済み（インストールキャンペーン）
        RESULT_MYSELF_INVITE_CODE,              //自分のコードは使用不可
        RESULT_NOT_EXIST_INVITE_CAMPAIGN,       //このキャンペーンは既に終了（アプリ未インストール）
        RESULT_ALREADY_PRESENT_RECIVED,         //このキャンペーンは既に終了（アプリインストール済み）

        /// <summary>
        /// SendServer's error handler reports this value without any server reply.
        /// </summary>
        RESULT_NETWORK_ERROR = 99,       //ネットワークエラーで接続に失敗

        /**** Playbit結果 */
        PLAYBIT_RESULT_METHOD_ERROR = 100,   //メソッドエラー
        PLAYBIT_RESULT_DATABASE_ERROR,  //DBの処理に失敗しました。
        PLAYBIT_RESULT_ACCESSKEY_ERROR, //不正なアクセスです。
        PLAYBIT_RESULT_INVALID_PARAM,   //パラメーターが不正です。
        PLAYBIT_RESULT_ORDER_CANCEL,    //処理がキャンセルされています。
        PLAYBIT_RESULT_CODE_USED_SERVER, //すでにコードは使用されています。
        PLAYBIT_RESULT_ERROR = 190,          //PlayBitServerのエラー
        PLAYBIT_RESULT_CODE_USED = 198,      //コードは使用済み
        PLAYBIT_RESULT_SUCCESS = 199,        //プレイビットサーバでのコード使用成功
    };

    public interface AtomDelegateInterface
    {
        /// <summary>
        /// Called once per request by whichever handler runs; r is never null, because an empty
        /// response is substituted when there is an error or no data.
        /// </summary>
        void OnFinishSendServer(AtomServerResultStatus status, AtomServerResponse r);
    }

    // サーバレスポンス
    public class AtomServerResponse
    {
        public int resultStatus = 0;    //結果
        public string campaignName = string.Empty;    //キャンペーン名
        public string acceptanceMessage = string.Empty; //コード入力のメッセージ
    }
}
