/*
 * Runs every client-to-server request as a scene-persistent singleton and routes all failures into
 * a shared dialog-and-navigation policy. A request method flags its key in m_isRequest, then calls
 * connectStd. connectStd adds the common parameters, encodes them into the URL and sends through
 * an HttpHandler whose callbacks pass (data, error, HTTP code, reconnector) back to the caller.
 * Each caller first passes the result to GetErrorResponce and stores data and clears its flag only
 * when that returns false. Errors leave the flag set until a retry succeeds or a scene reset
 * clears every flag. When isNoHost is set, most request methods skip the network and fill
 * UserStatus with fixed local data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dorbetor;

public partial class RequestManager : MonoSingleton<RequestManager>
{
    /// <summary>
    /// When true, each request method below skips connectStd; RequestLoginCheck,
    /// RequestPlayerCreate and RequestPlayerBasicServerTime only clear their flag, and
    /// RequestPlayerBasic, RequestPlayerState, RequestPlayerBadgeState and RequestPlayerDetail also
    /// fill UserStatus with fixed local values.
    /// </summary>
    private bool bNoHost;
    /// <summary>
    /// Set by GetErrorResponce for error code 1004 and cleared only by SetSceneBoot.
    /// </summary>
    private bool bVersionUpMode;
    /// <summary>
    /// Reset to false when a login check starts and set true only after it succeeds without error,
    /// so callers can poll it to see that the check finished.
    /// </summary>
    private bool titleVersionCheckRequestEnd;
    
    RequestManager.onRequestCompletedCallback mRequestCompletedCallback;
    RequestManager.onRequestFailedCallback mRequestFailedCallback;

    /// <summary>
    /// Maps a request key to whether that request is in flight; GetIsRequesting treats any true
    /// value as busy.
    /// </summary>
    private Dictionary<string, bool> m_isRequest = new Dictionary<string, bool>();
    /// <summary>
    /// Set by SetSceneBoot, so GetIsRequesting keeps reporting busy during the reboot even after
    /// ClearAllRequesting has emptied the key map.
    /// </summary>
    private bool m_bNowRebootSeq;
    /// <summary>
    /// Counted as busy by GetIsRequesting unless the caller passes forMasterUpdate = true.
    /// </summary>
    private bool m_bNowMasterUpdate;

    /// <summary>
    /// Holds the server message from the last version-up error, so openVersionUpWindow can show it
    /// later.
    /// </summary>
    private string verup_err_str = string.Empty;

    /// <summary>
    /// Lower bound, in seconds, for the adaptive timeout in connectStd: successes shrink a
    /// request's timeout toward this value but never below it.
    /// </summary>
    int mConnectTimeout = 15;

    public bool isNoHost
    {
        get { return bNoHost; }
        set { bNoHost = value; }
    }

    public bool isVersionUpMode
    {
        get { return bVersionUpMode; }
    }

    public bool isTitleVersionCheckRequestEnd
    {
        get { return titleVersionCheckRequestEnd; }
    }

    /// <summary>
    /// Calls the base Awake first so the singleton base can register this instance, then keeps the
    /// object alive across scene loads; SetSceneBoot and SetSceneMenuTop load new scenes while this
    /// manager and its pending callbacks must survive.
    /// </summary>
    void Awake()
    {
        base.Awake();

        Dorbetor.Scene.DontDestroyOnLoad(this.transform.gameObject);
    }

	void Start () {
	
	}
	
	void Update () {
	
	}

    /// <summary>
    /// Shows the version-up dialog built from verup_err_str. The first button calls ReOpen on the
    /// dialog controller and then opens the store page; the second button reboots to the Boot
    /// scene.
    /// </summary>
    public void openVersionUpWindow()
    {
        StartCoroutine(this.waitSystemDialog(
            "夢色キャスト",
            verup_err_str,
            "更新する",
            () =>
            {
                SystemDialogController.GetInstance().ReOpen();
                OpenAppStore();
            },
            "タイトルへ",
            () =>
            {
                SetSceneBoot();
            }
        ));
    }

    #region Requesting

    /// <summary>
    /// Reading an unknown key inserts it as false, so every key queried here appears in m_isRequest
    /// afterwards.
    /// </summary>
    public bool isRequest(string _key)
    {
        bool _val;
        if (m_isRequest.TryGetValue(_key, out _val))
        {
            return _val;
        }
        m_isRequest[_key] = false;
        return false;
    }
    public void setRequest(string _key, bool _val)
    {
        m_isRequest[_key] = _val;
    }
    /// <summary>
    /// Returns true when any request key is in flight, a reboot is running, or a master update is
    /// running. Passing forMasterUpdate = true ignores only the master-update flag, so
    /// master-update code can wait for other traffic without waiting on itself.
    /// </summary>
    public bool GetIsRequesting(bool forMasterUpdate = false)
    {
        foreach (bool _r in m_isRequest.Values)
        {
            if (_r) return true;
        }
        if (m_bNowRebootSeq) return true;
        if (!forMasterUpdate && NowMasterUpdate) return true;
        return false;
    }

    /// <summary>
    /// Runs the polling loop on the caller's MonoBehaviour rather than on this manager, so
    /// StopAllCoroutines here (as in SetSceneBoot) does not cancel the wait; the returned
    /// instruction can be yielded to block until GetIsRequesting turns false.
    /// </summary>
    public YieldInstruction WaitForRequesting(MonoBehaviour mb)
    {
        return mb.StartCoroutine(CheckIsRequesting());
    }

    /// <summary>
    /// Checks GetIsRequesting once per frame, with the default forMasterUpdate = false, so a
    /// running master update also keeps the loop waiting.
    /// </summary>
    IEnumerator CheckIsRequesting()
    {
        while (GetIsRequesting()) yield return null;
    }

    /// <summary>
    /// Drops every key, which makes GetIsRequesting false unless a reboot or master update is
    /// flagged; the error paths and scene resets use this to release callers stuck waiting on
    /// failed requests.
    /// </summary>
    public void ClearAllRequesting()
    {
        m_isRequest.Clear();
    }

    //レスポンス成功時コールバック
    public void SetRequestCompletedCallback(onRequestCompletedCallback _callback)
    {
        mRequestCompletedCallback = _callback;
    }

    //レスポンス失敗時コールバック
    public void SetRequestFailedCallback(onRequestFailedCallback _callback)
    {
        mRequestFailedCallback = _callback;
    }

    #endregion

    #region Response Base
    /// <summary>
    /// Responceで制御する通信関数
    /// </summary>
    ///
    /// <param name="method_name">通信先URL</param>
    /// <param name="send_data">送信するデータ</param>
    /// <param name="_isLogin">ログイン中かどうか</param>
    /// <param name="cb">Responce受け取り時にUIを表示するコールバック</param>
    /// 
    public void connectStd<DataType>(
        string method_name,
        object send_data,
        bool _isLogin,
        RequestManager.StdCallback<DataType> cb,
        int time_out = 15 // as seconds
    )
    {
        // ハンドラ生成
        HttpHandler hdl = new HttpHandler();

        // The per-request delay comes from the player's basic data once it has been fetched;
        // before that it is zero.
        hdl.delayTime = 0;
        if (Singleton<UserStatus>.GetInstance().playerBasic != null)
        {
            hdl.delayTime = Singleton<UserStatus>.GetInstance().playerBasic.delayTime;
        }

        // send_data must be a Hashtable. The fixed keys below are added with Hashtable.Add, which
        // throws on a duplicate key, so callers must not pre-fill them; only event_id is checked
        // first and may be supplied by the caller.
        Hashtable ht = (Hashtable)send_data;

        // 必須パラメータ
        // sessition key
        Ralnezo.CmnAccount.SessionKey sKey = Singleton<UserStatus>.GetInstance().sKey;
        if (sKey == null) Debug.LogError("skey null");
        ht.Add("sid", sKey.sid);

        // ゲームのバージョン
        ht.Add("version", Ralnezo.ServerConnector.GetGameVersion());

        // プラットフォーム
        ht.Add("platform", 2);

        // ランダム文字列
        DateTime date = new DateTime(2015, 1, 1);
        // rnd is the tick count elapsed since a fixed reference date, clamped to 0 when the device
        // clock is earlier than that date.
        DateTime now = DateTime.Now;
        Int64 tick_interval = now.Ticks - date.Ticks;
        if (0 > tick_interval)
        {
            tick_interval = 0;
        }
        ht.Add("rnd", tick_interval);

        // ログイン中か
        ht.Add("login", _isLogin ? 1 : 0); //C#ではBoolはintに変換不可

        // マスタリビジョン
        ht.Add("version_mst_revision", _isLogin ? Singleton<MasterStatus>.GetInstance().CurrentVersionMstRevision : 0);

        // event_id falls back to 0 and event_flg to false when no player state has been loaded
        // yet, for example before login.
        if (!ht.ContainsKey("event_id"))
        {
            ht.Add("event_id", Singleton<UserStatus>.GetInstance().playerState != null ? Singleton<UserStatus>.GetInstance().playerState.eventMangerMstId : 0);
        }
        if (Singleton<UserStatus>.GetInstance().playerState != null) ht.Add("event_flg", Singleton<UserStatus>.GetInstance().playerState.eventEnableFlag);
        else ht.Add("event_flg", false);

        // The reconnector resends the same handler, so a retry reuses the URL built below,
        // including its rnd and sid values. It also reuses the handler's current timeout, which
        // the callbacks adjust.
        Reconnector recon = delegate
        {
            Dorbetor.Log.i("reconnect : " + method_name);
            Singleton<LogCatcher>.GetInstance().Log("reconnect : " + method_name);
            Dorbetor.Http.connect(hdl);
        };

        // Urlの作成
        hdl.url = method_name + "/" + Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, NewJSON.JsonEncode(ht));

        // The whole parameter table is JSON-encoded, XOR-encrypted and appended as the last URL
        // path segment after method_name.
        Singleton<LogCatcher>.GetInstance().Log("Connecting method: " + method_name);
        // timeout
        hdl.timeout = time_out;

        // 成功時処理
        hdl.loaded = delegate(byte[] in_data)
        {
            // CW成功時なので徐々にhttp timeoutは縮める
            time_out -= 2;
            // time_out is captured by both callbacks and the reconnector, so its changes carry
            // over between retries of this request. With the default 15 and mConnectTimeout 15, a
            // success computes 13 and is raised back to 15; after two 200 errors (15 to 25 to 35),
            // a success gives 33.
            if (time_out < mConnectTimeout)
            {
                time_out = mConnectTimeout;
            }
            hdl.timeout = time_out;
            // The response bytes are decrypted with the same XOR mode and split into a typed data
            // object and an ErrorResponse.
            Ralnezo.Rpc<DataType /* Response*/, ErrorResponse /* ErrorResponse */> resp = 
                    new Ralnezo.Rpc<DataType,ErrorResponse>(
                            Ralnezo.Security.Mode.X_OR /*Security Mode */, 
                            in_data /* レスポンスデータ*/, 
                            null /* Publickey */);

            // An HTTP code of -1 marks a transport success. GetErrorResponce checks only codes of
            // 0 and above as HTTP errors, so this path is judged only by resp.err.
            cb(resp.data, resp.err, -1, recon);
        };

        // 失敗時処理
        hdl.error = delegate(int error_code, HttpHandler handle)
        {
            // Only error code 200 grows the timeout, by 10 seconds per failure up to 90. For
            // example, 15 becomes 25, 35 and so on, and stays at 90 from the eighth such failure.
            // Other codes leave the timeout unchanged.
            if (error_code == 200)
            {
                // CWエラーは徐々にhttp timeoutを伸ばす
                time_out += 10;
                if (time_out > 90)
                {
                    time_out = 90;
                }
                hdl.timeout = time_out;
            }

            // A transport failure passes default data and a null error, so GetErrorResponce
            // decides from the HTTP code alone.
            cb(default(DataType), null, error_code, recon); // HttpErrCode送信
            
        };

        // 接続
        Http.connect(hdl);
    }
        
    /// <summary>
    /// Runs on this manager, so StopAllCoroutines (in SetSceneBoot, SetSceneMenuTop or the
    /// maintenance branches) cancels a pending retry before it fires.
    /// </summary>
    IEnumerator delayReconnect(float sec, Reconnector _recon)
    {
        yield return new WaitForSeconds(sec);
        _recon();
    }

    #endregion

    #region System Dialog, Error Handling

    //システムダイアログの表示終了待ち
    IEnumerator waitSystemDialog(
        string _title = "",
        string _msg = "",
        string _btn1Name = null,
        SystemDialogController.CallBack _btn1CallBack = null,
        string _btn2Name = null,
        SystemDialogController.CallBack _btn2CallBack = null
        )
    {
        // When the title scene's controller exists and its maintenance web view is open, the
        // dialog is skipped entirely and its buttons never appear.
        GameObject _obj = GameObject.Find("TitleController");
        if (_obj != null)
        {
            TitleController _tc = _obj.GetSafeComponent<TitleController>();

            if (_tc.IsOpenMentenanceWeb())
                yield break;
        }

        //表示終了待ち
        if (SystemDialogController.GetInstance().IsActiveDialog())
        {
            // Waits for an already open dialog to close before opening a new one, so back-to-back
            // errors queue instead of overwriting each other's text and buttons.
            yield return SystemDialogController.GetInstance().WaitForActive(this);
        }

        //開く
        SystemDialogController.GetInstance().Open(_title, _msg);
        // A null second button name is passed straight through for one-button dialogs.
        SystemDialogController.GetInstance().SetBtn(_btn1Name, _btn1CallBack, _btn2Name, _btn2CallBack);

    }

    //コード返却エラー判定
    public bool GetErrorResponce(RequestManager.ErrorResponse _err, int _httpcode, Reconnector _recon, bool _isUseCw, string _methodName)
    {
        // A returned true means the error was handled and the caller must not use the data. A code
        // of 0 or above is a transport error, because successful callbacks pass -1; in that case
        // the method returns true whatever _err holds. Code 200 is retried silently after 2
        // seconds in both modes.
        if (_httpcode >= 0)
        {
            //通信エラー
            if (_httpcode == 200) //コネケンエラーは200で帰ってくる
            {
                Singleton<LogCatcher>.GetInstance().LogWarning("network error: " + _httpcode + " method: " + _methodName);
                StartCoroutine(delayReconnect(2, _recon));
            }

            else if (_isUseCw)
            {
                // In dialog mode, 503 behaves like the server maintenance errors further down: the
                // title scene switches to its maintenance mode, and any other scene shows a
                // one-button dialog that returns to Boot.
                if (_httpcode == 503)
                {
                    GameObject _obj = GameObject.Find("TitleController");
                    if (_obj != null)
                    {
                        // The order matters: a showing dialog is cancelled, then every coroutine
                        // of this manager is stopped (pending retries and dialog waits), then all
                        // request flags are dropped so nothing stays blocked.
                        if (SystemDialogController.GetInstance().IsActiveDialog())
                            SystemDialogController.GetInstance().CancelClose();

                        StopAllCoroutines();
                        ClearAllRequesting();

                        TitleController _tc = _obj.GetSafeComponent<TitleController>();
                        _tc.ChangeMentenanceMode();

                    }
                    else
                    {
                        string _title = "メンテナンス";
                        string _msg = "ただ今メンテナンス中です。\n詳細は公式サイトをご覧ください。";

                        StartCoroutine(this.waitSystemDialog(
                            _title,
                            _msg,
                            "タイトルへ",
                            () =>
                            {
                                SetSceneBoot();
                            },
                            null,
                            null
                            ));

                        string _logMsg = "network error: " + _httpcode + " method: " + _methodName;
                        Dorbetor.Log.e(_logMsg);
                        Singleton<LogCatcher>.GetInstance().LogError(_logMsg);
                    }
                }
                else
                {
                    //CW利用時は共通で処理
                    string _title = "通信エラー";
                    // Any other HTTP code in dialog mode offers a retry through the same
                    // reconnector, or a return to Boot.
                    string _msg = "通信エラーです。\n通信状況をご確認ください。";

                    StartCoroutine(this.waitSystemDialog(
                        _title,
                        _msg,
                        "リトライ",
                        () =>
                        {
                            _recon();
                        },
                        "タイトルへ",
                        () =>
                        {
                            SetSceneBoot();
                        }
                        ));

                    string _logMsg = "network error: " + _httpcode + " method: " + _methodName;
                    Dorbetor.Log.e(_logMsg);
                    Singleton<LogCatcher>.GetInstance().LogError(_logMsg);
                }
            }
            else
            {
                //CW利用時以外
                string _logMsg = "network error: " + _httpcode + " method: " + _methodName;
                Dorbetor.Log.e(_logMsg);
                Singleton<LogCatcher>.GetInstance().LogError(_logMsg);

                // Without dialog mode, every transport error is logged and retried after 2 seconds
                // with no limit on attempts.
                StartCoroutine(delayReconnect(2, _recon));
            }

            return true;
        }

        //以下CW通信専用
        if (_err != null)
        {
            // The branches below run only when the transport succeeded and the server returned an
            // error object; each one returns true. When _isUseCw is true, each error shows a
            // dialog (or switches the title to maintenance); otherwise only type 2 and type 3 act.
            if (_isUseCw)
            {
                //共通で使う可能性のあるエラーは個数少ないのでここに記述

                //メンテナンスエラー
                if (_err.code == 1003 || _err.code == 503)
                {
                    // Same teardown as the 503 transport branch, except that outside the title the
                    // dialog shows the server's own title and message.
                    GameObject _obj = GameObject.Find("TitleController");
                    if (_obj != null)
                    {
                        if (SystemDialogController.GetInstance().IsActiveDialog())
                            SystemDialogController.GetInstance().CancelClose();

                        StopAllCoroutines();
                        ClearAllRequesting();

                        TitleController _tc = _obj.GetSafeComponent<TitleController>();
                        _tc.ChangeMentenanceMode();
                    }
                    else
                    {
                        StartCoroutine(this.waitSystemDialog(
                                    _err.title,
                                    _err.msg,
                                    "タイトルへ",
                                    () =>
                                    {
                                        SetSceneBoot();
                                    },
                                    null,
                                    null
                                    ));
                    }

                    string _logMsg = _err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Dorbetor.Log.e(_logMsg);
                    Singleton<LogCatcher>.GetInstance().LogError(_logMsg);
                }
                //バージョンアップエラー
                else if (_err.code == 1004)
                {
                    GameObject _obj = GameObject.Find("TitleController");
                    // The message is stored for openVersionUpWindow. The window opens here only
                    // when no TitleController exists; in the title scene only the message and
                    // isVersionUpMode are set. All flags are then cleared so waiting code is
                    // released.
                    verup_err_str = _err.msg;

                    if (_obj == null)
                    {
                        openVersionUpWindow();
                    }
                    

                    string _logMsg = _err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Dorbetor.Log.e(_logMsg);
                    Singleton<LogCatcher>.GetInstance().LogError(_logMsg);

                    bVersionUpMode = true;
                    ClearAllRequesting();
                }
                else if (_err.code == 1101)
                {
                    // Both buttons call TitleController.SetTakeOverError; re-entry then only drops
                    // the request flags and stays in the scene, while the other button reboots.
                    StartCoroutine(this.waitSystemDialog(
                                    _err.title,
                                    _err.msg,
                                    "再入力",
                                    () =>
                                    {
                                        TitleController.SetTakeOverError();
                                        ClearAllRequesting();
                                    },
                                    "タイトルへ",
                                    () =>
                                    {
                                        TitleController.SetTakeOverError();
                                        SetSceneBoot();
                                    }
                                    ));

                    string _logMsg = _err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Dorbetor.Log.e(_logMsg);
                    Singleton<LogCatcher>.GetInstance().LogError(_logMsg);
                }
                else if (_err.code == 1102)
                {
                    // The target depends on which controller is present: in the title scene and in
                    // scenes with neither controller the button reboots to Boot; in the Home scene
                    // it reloads Home through SetSceneMenuTop. All three use the same fixed
                    // message instead of _err.msg.
                    GameObject _obj = GameObject.Find("TitleController");
                    if (_obj != null)
                    {
                        string _msg = "日付が更新されました。\n再接続します。";
                        StartCoroutine(this.waitSystemDialog(
                                        _err.title,
                                        _msg,
                                        "再接続",
                                        () =>
                                        {
                                            SetSceneBoot();
                                        },
                                        null,
                                        null
                                        ));
                    }
                    else
                    {
                        _obj = GameObject.Find("HomeController");
                        if (_obj != null)
                        {
                            string _msg = "日付が更新されました。\n再接続します。";
                            StartCoroutine(this.waitSystemDialog(
                                        _err.title,
                                        _msg,
                                        "HOMEへ",
                                        () =>
                                        {
                                            SetSceneMenuTop();
                                        },
                                        null,
                                        null
                                        ));
                        }
                        else
                        {
                            string _msg = "日付が更新されました。\n再接続します。";
                            StartCoroutine(this.waitSystemDialog(
                                        _err.title,
                                        _msg,
                                        "再接続",
                                        () =>
                                        {
                                            SetSceneBoot();
                                        },
                                        null,
                                        null
                                        ));
                        }
                    }
                    string _logMsg = _err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Dorbetor.Log.e(_logMsg);
                    Singleton<LogCatcher>.GetInstance().LogError(_logMsg);
                }
                else if (_err.code == 1103)
                {
                    // Shows and logs a fixed local message instead of the server's text, and only
                    // offers a return to Boot.
                    string _msg = "新しいデータがあります。\nタイトルへ戻ります。";
                    StartCoroutine(this.waitSystemDialog(
                                    _err.title,
                                    _msg,
                                    "タイトルへ",
                                    () =>
                                    {
                                        SetSceneBoot();
                                    },
                                    null,
                                    null
                                    ));

                    string _logMsg = _err.title + "[br][br]msg: " + _msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Dorbetor.Log.e(_logMsg);
                    Singleton<LogCatcher>.GetInstance().LogError(_logMsg);
                }

                //通常リトライ
                else if (_err.type == 2)
                {
                    // Type 2 offers a retry through the reconnector or a return to Boot. The
                    // request flag stays set while the dialog is open.
                    StartCoroutine(this.waitSystemDialog(
                                    _err.title,
                                    _err.msg,
                                    "リトライ",
                                    () =>
                                    {
                                        _recon();
                                    },
                                    "タイトルへ",
                                    () =>
                                    {
                                        SetSceneBoot();
                                    }
                                    ));

                    string _logMsg = _err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Dorbetor.Log.e(_logMsg);
                    Singleton<LogCatcher>.GetInstance().LogError(_logMsg);
                }

                //タイトルへ戻る
                else if (_err.type == 3)
                {
                    StartCoroutine(this.waitSystemDialog(
                                            _err.title,
                                            _err.msg,
                                            "タイトルへ",
                                            () =>
                                            {
                                                SetSceneBoot();
                                            },
                                            null,
                                            null
                                            ));

                    string _logMsg = _err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Dorbetor.Log.e(_logMsg);
                    Singleton<LogCatcher>.GetInstance().LogError(_logMsg);
                }
                else if (_err.type == 4)
                {
                    // Type 4 only acknowledges: its button clears every request flag and stays in
                    // the current scene, so the failed call is not retried.
                    StartCoroutine(this.waitSystemDialog(
                                            _err.title,
                                            _err.msg,
                                            "OK",
                                            () =>
                                            {
                                                ClearAllRequesting();
                                            },
                                            null,
                                            null
                                            ));

                    string _logMsg = _err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Dorbetor.Log.e(_logMsg);
                    Singleton<LogCatcher>.GetInstance().LogError(_logMsg);

                }
                else
                {
                    ///他はトップへ戻る
                    StartCoroutine(this.waitSystemDialog(
                                    _err.title,
                                    _err.msg,
                                    "HOMEへ",
                                    () =>
                                    {
                                        // Any code and type not matched above falls back to
                                        // reloading Home.
                                        SetSceneMenuTop();
                                    },
                                    null,
                                    null
                                    ));

                    string _logMsg = _err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code + "[br]method: " + _methodName;
                    Dorbetor.Log.e(_logMsg);
                    Singleton<LogCatcher>.GetInstance().LogError(_logMsg);
                }
            }
            else
            {
                //その他
                Dorbetor.Log.e("server error: " + _err.code);
                // Without dialog mode, type 2 retries at once, with no delay, and type 3 reboots.
                // Other types are only logged, and the caller's request flag stays set.
                Singleton<LogCatcher>.GetInstance().LogError("server error: " + _err.code);

                // 再試行
                if (_err.type == 2)
                {
                    _recon();
                }
                    // 戻る
                else if (_err.type == 3)
                {
                    SetSceneBoot();
                }
            }

            return true;
        }

        // Returning false is the success case: no transport error and no server error object.
        return false;
    }
    #endregion


    #region For Scene Transition
    public void SetApplicationExit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Also flips GetIsRequesting: while true, it reports busy whatever the request keys hold.
    /// </summary>
    public void NowRebootSeq(bool _flag)
    {
        m_bNowRebootSeq = _flag;
    }

    public bool NowMasterUpdate
    {
        get
        {
            return m_bNowMasterUpdate;
        }
        set
        {
            m_bNowMasterUpdate = value;
        }
    }

    /// <summary>
    /// Fully resets the client and loads the Boot scene: the rhythm sound is disposed, asset
    /// loading, the master update, both sound managers and the UserStatus singleton are torn down,
    /// and the version-up flag is cleared.
    /// </summary>
    public void SetSceneBoot()
    {
        GameObject _obj = GameObject.Find("SelRhythmSoundContoroller");
        if (_obj != null)
        {
            _obj.GetComponent<Rhythm.SelRhythmSoundContoroller>().DisposeSound();
        }

        // The reboot flag is raised before StopAllCoroutines and ClearAllRequesting, so
        // GetIsRequesting never reports idle while teardown is running.
        NowRebootSeq(true);
        StopAllCoroutines();
        AssetbundleLoader.Finish();
        Boot.Reboot();
        ClearAllRequesting();
        bVersionUpMode = false;
        MasterManager.GetInstance().CancelUpdate();
        Singleton<UserStatus>.Destroy();
        AdxSoundManager.Finish();
        AdxFileManager.Finish();
        Application.LoadLevel("Boot");
    }

    /// <summary>
    /// Returns to Home without a reboot. Coroutines, asset loading and request flags are reset, and
    /// only the listed UserStatus caches are nulled; the player's basic data and state are kept.
    /// </summary>
    public void SetSceneMenuTop()
    {
        StopAllCoroutines();
        AssetbundleLoader.Finish();
        ClearAllRequesting();

        Singleton<UserStatus>.GetInstance().loginBonus = null;
        Singleton<UserStatus>.GetInstance().playerFriends = null;
        Singleton<UserStatus>.GetInstance().giftCharList = null;

        Singleton<UserStatus>.GetInstance().presentBoxList = null;
        Singleton<UserStatus>.GetInstance().presentBoxLog = null;

        Singleton<UserStatus>.GetInstance().orderCheer = null;

        Singleton<UserStatus>.GetInstance().goodsShopItemList = null;
        Singleton<UserStatus>.GetInstance().goodsShopCMList = null;
        Singleton<UserStatus>.GetInstance().limitedOfferData = null;

        Application.LoadLevel("Home");
    }


    /// <summary>
    /// Opens the store page for the app in the platform's browser or store handler.
    /// </summary>
    public void OpenAppStore()
    {
        string _url = "https://play.google.com/store/apps/details?id=com.dorbetor.ycast";
        Application.OpenURL(_url);
    }

    #endregion

    #region Request Functions

    /// <summary>
    /// Guarded by isRequest, so a second call while a check is running does nothing. Unlike the
    /// other request methods, it never sends twice concurrently.
    /// </summary>
    public void RequestLoginCheck(bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
    {
        if (isRequest("CommonLoginCheck")) return;
        setRequest("CommonLoginCheck", true);
        Hashtable _ht = new Hashtable();

        string strMethod = "common/login_check";

        titleVersionCheckRequestEnd = false;

        if (!isNoHost)
        {
            // On an error the key stays set and titleVersionCheckRequestEnd stays false until a
            // retry succeeds or the flags are cleared.
            connectStd<bool>(strMethod, _ht, _isLogin, (_dat, _err, _httpcode, _recon) =>
            {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    titleVersionCheckRequestEnd = true;
                    setRequest("CommonLoginCheck", false);
                }

            });
        }
        else
        {
            setRequest("CommonLoginCheck", false);
        }
    }

    /// <summary>
    /// Sent with login = 0 by default and a 60-second initial timeout. On success it can chain
    /// straight into a forced basic-data fetch.
    /// </summary>
    public void RequestPlayerCreate(int _num = 1, bool _isContinuous = true, bool _isForce = false, bool _isUseCw = true, bool _isLogin = false)
    {
        setRequest("PlayerCreate", true);
		Dorbetor.Log.i( this.name + ": Request PlayerCreate" );

        Hashtable _ht;

        _ht = new Hashtable();
        _ht.Add("idx", _num);

        string strMethod = "user_data/create_user";

        if (!isNoHost)
        {
            connectStd<bool>(strMethod, _ht, _isLogin, (_dat, _err, _httpcode, _recon) =>
            {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    setRequest("PlayerCreate", false);
                    // The chained call forces a refresh even when basic data is cached, forwards
                    // the dialog mode and uses the default login flag of true.
                    if (_isContinuous)RequestPlayerBasic(true, _isUseCw);
                }
            }, 60);
        }
        else
        {
            setRequest("PlayerCreate", false);
        }
    }

    /// <summary>
    /// Returns at once, without touching any flag, when basic data is cached and not forced.
    /// </summary>
    public void RequestPlayerBasic(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce && Singleton<UserStatus>.GetInstance().playerBasic != null)
        {
            return;
        }
        else
        {
            setRequest("PlayerBasic", true);
			Dorbetor.Log.i( this.name + ": Request PlayerBasic" );
            Hashtable _ht = new Hashtable();
            string strMethod = "user_data/get_basic";

            // The send moment in whole seconds since startup; it is stored as localTime next to
            // the server's time so the two clocks can be compared later.
            int sendTime = (int)Time.realtimeSinceStartup;

            if (!isNoHost)
            {
                this.connectStd<PlayerData.Basic>(strMethod, _ht, _isLogin, (_dat, _err, _httpcode, _recon) =>
                {
                    if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                    {
                        // Received data replaces the cached basic record as a whole. The player id
                        // is also passed to the crash-reporting library as its user id.
                        _dat.localTime = sendTime;
                        Singleton<UserStatus>.GetInstance().playerBasic = _dat;

                        SmartBeat.SmartBeat.setUserId(_dat.id.ToString());

                        setRequest("PlayerBasic", false);
                        Debug.Log("Renew Player Basic : serverTime = " + Singleton<UserStatus>.GetInstance().playerBasic.serverTimeNow);
                        Debug.Log("Renew Player Basic : localTime = " + Singleton<UserStatus>.GetInstance().playerBasic.localTime);

                    }
                });
            }
            else
            {
                // Local placeholder record with both the server and local times set to the send
                // moment.
                PlayerData.Basic _dat = new PlayerData.Basic();

                _dat.id = 0;
                _dat.name = "ローカルテストさん";
                _dat.localTime = sendTime;
                _dat.serverTimeNow = sendTime;
                _dat.publicId = "123456789";

                Singleton<UserStatus>.GetInstance().playerBasic = _dat;

                setRequest("PlayerBasic", false);
            }
        }
    }

    /// <summary>
    /// The data type parameter is unused by this callback, which only clears the flag on success;
    /// the initial timeout is 30 seconds.
    /// </summary>
    public void RequestUpdateAgreeNewService(bool isUseCw = true, bool isLogin = true)
    {
        setRequest("RequestUpdateAgreeNewService", true);
		Dorbetor.Log.i( this.name + ": Request UpdateAgreeNewService" );
        Hashtable ht = new Hashtable();

        string strMethod = "user_data/update_agree_new_service";

        if (!isNoHost)
        {
            connectStd<UserStatus>(strMethod, ht, isLogin, (dat, err, httpcode, recon) =>
            {
                if (!GetErrorResponce(err, httpcode, recon, isUseCw, strMethod))
                {
                    setRequest("RequestUpdateAgreeNewService", false);
                }
            }, 30);
        }

    }

    /// <summary>
    /// Refreshes only the time fields of the cached basic data and does not replace the record. It
    /// needs playerBasic to be set already, because updateBasicServerTime writes into it.
    /// </summary>
    public void RequestPlayerBasicServerTime(bool _isForce = false, bool _isUseCw = true, bool _isLogin = false)
    {
        setRequest("PlayerBasicServerTime", true);
		Dorbetor.Log.i( this.name + ": Request PlayerBasicServerTime" );
        Hashtable _ht = new Hashtable();

        string strMethod = "user_data/get_basic_server_time";

        int sendTime = (int)Time.realtimeSinceStartup;

        if (!isNoHost)
        {
            connectStd<PlayerData.Basic>(strMethod, _ht, _isLogin, (_dat, _err, _httpcode, _recon) =>
                {
                    if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                    {
                        updateBasicServerTime(sendTime, _dat);
                        setRequest("PlayerBasicServerTime", false);
                        Debug.Log("PlayerBasicServerTime : serverTime = " + Singleton<UserStatus>.GetInstance().playerBasic.serverTimeNow);
                        Debug.Log("PlayerBasicServerTime : localTime = " + Singleton<UserStatus>.GetInstance().playerBasic.localTime);
                    }
                });
        }
        else
        {
            setRequest("PlayerBasicServerTime", false);
        }
    }

    /// <summary>
    /// Copies only serverTimeNow and serverTimeDiff from the response and stamps localTime with the
    /// send moment; every other field of the cached basic record is kept.
    /// </summary>
    protected void updateBasicServerTime(int sendTime, PlayerData.Basic _dat)
    {
        Singleton<UserStatus>.GetInstance().playerBasic.localTime = sendTime;
        Singleton<UserStatus>.GetInstance().playerBasic.serverTimeNow = _dat.serverTimeNow;
        Singleton<UserStatus>.GetInstance().playerBasic.serverTimeDiff = _dat.serverTimeDiff;
    }

    /// <summary>
    /// プレイヤー状態取得
    /// </summary>
    public void RequestPlayerState(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true, bool _isBadgeUpdate = true)
    {
        // Returns without a request when state is cached and not forced, so any badge refresh
        // chained from here is skipped as well.
        if (!_isForce && Singleton<UserStatus>.GetInstance().playerState != null)
        {
            return;
        }
        else
        {
            setRequest("PlayerState", true);
			Dorbetor.Log.i( this.name + ": Request PlayerState" );
            Hashtable _ht = new Hashtable();
            string strMethod = "user_data/get_state";

            if (!isNoHost)
            {
                this.connectStd<PlayerData.State>(strMethod, _ht, _isLogin, (_dat, _err, _httpcode, _recon) =>
                {
                    if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                    {
                        Singleton<UserStatus>.GetInstance().playerState = null;
                        Singleton<UserStatus>.GetInstance().playerState = _dat;

                        // Each menu entry from the response is handed to UserStatus one by one; a
                        // null list is skipped.
                        if (_dat.menuInfoList != null)
                        {
                            foreach (MenuSdInfoCtrl.MenuSdInfo _info in _dat.menuInfoList)
                            {
                                Singleton<UserStatus>.GetInstance().SetMenuSdInfo(_info);
                            }
                        }

                        // The badge request sets its own flag synchronously, and only then is
                        // PlayerState cleared, so GetIsRequesting does not go idle between the two
                        // requests.
                        if (_isBadgeUpdate)
                        {
                            RequestPlayerBadgeState();
                        }
                        
                        setRequest("PlayerState", false);
                    }
                });
            }
            else
            {
                // Local placeholder state. SpHealSec is SpMax * 60, giving 9999 * 60 = 599940.
                PlayerData.State _dat = new PlayerData.State();

                _dat.level = 1;
                _dat.friendMax = 20;
                _dat.friendNum = 0;
                _dat.exp = 50;
                _dat.expMax = 100;
                _dat.Sp = 9999;
                _dat.SpMax = 9999;
                _dat.SpHealSec = _dat.SpMax * 60;
                _dat.SpTime = (int)Time.realtimeSinceStartup;
                _dat.jewel = 999;
                _dat.money = 10000;
                _dat.emotional = 5000;
                _dat.tension = 5;
                _dat.ticket = 100;
                _dat.tensionUsed = 1;

                Singleton<UserStatus>.GetInstance().playerState = _dat;

                setRequest("PlayerState", false);
            }
        }
    }

    /// <summary>
    /// Does nothing without cached player state, so it must follow RequestPlayerState; the flag is
    /// set only after that check.
    /// </summary>
    public void RequestPlayerBadgeState(bool _isForce = false, bool _isUseCw = true, bool _isLogin = false)
    {
        if (Singleton<UserStatus>.GetInstance().playerState == null)
            return;

        setRequest("PlayerBadgeState", true);

        // The current badge info is captured before the request so that the new object's update
        // method receives the previous values.
        PlayerData.BadgeInfo _hold_badge = null;

        if (Singleton<UserStatus>.GetInstance().badgeInfo != null)
        {
            _hold_badge = Singleton<UserStatus>.GetInstance().badgeInfo;

            Debug.Log("hold order badge state : " + _hold_badge.backstage + " : " + _hold_badge.musical + " : " + _hold_badge.story + " : " + _hold_badge.friend + " : " + _hold_badge.avatar + " : "
                      + _hold_badge.collection_tree + " : " + _hold_badge.present + " : " + _hold_badge.awake + " : " + _hold_badge.force_news + " : "
                      + _hold_badge.mission_quest + " : " + _hold_badge.mission_quest_new + " : " + _hold_badge.mission_quest_beginner);
        }

		Dorbetor.Log.i( this.name + ": Request PlayerBadgeState" );
        Hashtable _ht = new Hashtable();
        string strMethod = "user_data/get_badge_state";

        if (!isNoHost)
        {
            this.connectStd<PlayerData.BadgeInfo>(strMethod, _ht, _isLogin, (_dat, _err, _httpcode, _recon) =>
                {
                    if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                    {
                        Debug.Log("dat badge check : backstage " + _dat.backstage);
                        Debug.Log("dat badge check : musical " + _dat.musical);
                        Debug.Log("dat badge check : story " + _dat.story);
                        Debug.Log("dat badge check : friend " + _dat.friend);
                        Debug.Log("dat badge check : avatar " + _dat.avatar);
                        Debug.Log("dat badge check : collection_tree " + _dat.collection_tree);
                        Debug.Log("dat badge check : present " + _dat.present);
                        Debug.Log("dat badge check : awake " + _dat.awake);
                        Debug.Log("dat badge check : force_news " + _dat.force_news);
                        Debug.Log("dat badge check : mission_quest " + _dat.mission_quest);
                        Debug.Log("dat badge check : mission_quest_new " + _dat.mission_quest_new);
                        Debug.Log("dat badge check : mission_quest_beginner " + _dat.mission_quest_beginner);

                        Singleton<UserStatus>.GetInstance().badgeInfo = _dat;
                        Singleton<UserStatus>.GetInstance().badgeInfo.update(_hold_badge);

                        setRequest("PlayerBadgeState", false);

                    }
                });
        }
        else
        {
            // Only five badge fields are set explicitly in the local placeholder; the rest keep
            // their defaults.
            PlayerData.BadgeInfo _dat = new PlayerData.BadgeInfo();

            _dat.backstage = false;
            _dat.friend = false;
            _dat.musical = false;
            _dat.story = false;
            _dat.collection_tree = false;

            Singleton<UserStatus>.GetInstance().badgeInfo = _dat;

            setRequest("PlayerBadgeState", false);
        }
    }

    /// <summary>
    /// ホームでの値保持に必要な詳細プレイヤー情報
    /// </summary>
    public void RequestPlayerDetail(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // Only the lovelyRanking list is taken from the response and written into the cached
        // player state. playerDetail is set to an empty Detail object that only marks the fetch as
        // done.
        if (!_isForce && Singleton<UserStatus>.GetInstance().playerDetail != null)
        {
            return;
        }
        else
        {
            setRequest("PlayerDetail", true);
			Dorbetor.Log.i( this.name + ": Request PlayerDetail" );
            Hashtable _ht = new Hashtable();
            string strMethod = "user_data/get_detail";

            if (!isNoHost)
            {
                this.connectStd<PlayerData.State>(strMethod, _ht, _isLogin, (_dat, _err, _httpcode, _recon) =>
                    {
                        if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                        {
                            // Without cached player state there is nowhere to store the ranking,
                            // so the same request is resent after 3 seconds and the PlayerDetail
                            // flag stays set until it succeeds.
                            if (Singleton<UserStatus>.GetInstance().playerState != null)
                            {
                                Singleton<UserStatus>.GetInstance().playerState.lovelyRanking = _dat.lovelyRanking;
                                setRequest("PlayerDetail", false);
                                Singleton<UserStatus>.GetInstance().playerDetail = new PlayerData.Detail();
                            }
                            else //Player State取れてないとエラー
                            {
                                StartCoroutine(delayReconnect(3.0f, _recon));
                            }
                        }
                    });
            }
            else
            {
                // In local mode this call fills playerState first when it is missing, because the
                // local branch of RequestPlayerState runs synchronously; the assignment further
                // down needs that state to exist.
                RequestPlayerState(false, true, true, true); //ホスト無しでlovelyRankingは使えないので

                List<CharacterData> _crDataList = new List<CharacterData>();
                List<CharacterData.TheatreTalkInfo> _ttList = new List<CharacterData.TheatreTalkInfo>();
                CharacterData.TheatreTalkInfo _tt = new CharacterData.TheatreTalkInfo();
                _tt.talkText = "テストトーク";
                _tt.voice = "sv_01101";
                _tt.faceType = 1;
                _ttList.Add(_tt);

                // Builds three placeholder characters with ids 1 to 3 and the numeric arguments
                // 100 + i and 5 - i, giving 100/5, 101/4 and 102/3; all three share one talk entry
                // list.
                for (int i = 0; i < 3; i++)
                {
                    CharacterData _crData = new CharacterData(i + 1, "テスト" + i,
                                                             "テストテキスト", "テストイラストレータ",
                                                             "test_vc", (100 + i), (5 - i),
                                                             10, _ttList);

                    _crDataList.Add(_crData);
                }

                Singleton<UserStatus>.GetInstance().playerState.lovelyRanking = _crDataList;

                setRequest("PlayerDetail", false);
                Singleton<UserStatus>.GetInstance().playerDetail = new PlayerData.Detail();
            }
        }
    }
    #endregion
}
