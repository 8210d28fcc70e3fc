/*
 * Shows a web page in a framed popup over a guard mask. OpenURL, OpenMt and OpenUrlFromBannerInfo
 * store the target, block taps and play the frame's open tween, and the tween's finish callback
 * starts a coroutine that builds the final URL and creates the WebGUI view. Update then polls
 * WebGUI each frame to switch between the loading label, an error title and no title. Close
 * removes the view and plays the tween in reverse, and CloseEnd hides everything, restores taps
 * and runs closeCallback. isOpenWindow and isOpenWebGUI track these two phases and gate Close,
 * SetScroll and the polling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// WebGUIをビューワーとして表示。
/// </summary>
public class WebViewWindow : MonoBehaviour
{
	//WebGUIレクト
	public Rect WebGUIRect ;

	//オブジェクトたち
	private GameObject	m_Frame;
	private GameObject	m_Mask;
	private GameObject	m_Title;

	private GameObject	m_Loading;

	/// <summary>
	/// When fullpath is true the stored URL goes to WebGUI unchanged; otherwise filepath chooses
	/// between a server-relative path and a local file.
	/// </summary>
	public bool fullpath = false ;
	public bool filepath = false ;

	/// <summary>
	/// Kept across opens: OpenURL with a null URL reuses the last value.
	/// </summary>
	public string open_url = string.Empty;

	public bool enableScroll = true;

	/// <summary>
	/// Run by CloseEnd after the close tween; OpenURL clears it when called with a null URL.
	/// </summary>
	public EventDelegate closeCallback = null;

	#region [メソッド]WebGUIを表示しているかどうか取得
	public bool IsActive()
	{
		return gameObject.activeSelf;
	}
	#endregion

	#region [メソッド]初期化
	/// <summary>
	/// Child lookups are cached after the first call, but both flags are reset on every open so
	/// each open starts with no view and no open window.
	/// </summary>
	private void Init()
	{
		//トランジション用
		if( m_Frame == null) m_Frame = transform.FindChild("WebViewFrame").gameObject;
		if( m_Mask == null) m_Mask = transform.FindChild("GuardMask").gameObject;
		//タイトル
		if( m_Title == null) m_Title = m_Frame.transform.FindChild("TitleLabel").gameObject;

		//ローディング中
		if( m_Loading == null ) m_Loading = m_Frame.transform.FindChild("LoadingLabel").gameObject;

		isOpenWebGUI = false ;
		isOpenWindow = false ;
	}
	#endregion

	/// <summary>
	/// isOpenWindow turns true when the open tween ends and gates Close; isOpenWebGUI turns true
	/// once WebGUI.Init has run and enables polling in Update.
	/// </summary>
	private bool isOpenWebGUI = false ;
	private bool isOpenWindow = false ;

	#region [MonoBehaviour]
	private void Update()
	{
		// Nothing is polled before the coroutine has created the view.
		if (isOpenWebGUI == true)
		{
			// Error is checked before ready: the title shows the network state and the loading
			// label is hidden.
			if (WebGUI.isError() == true)
			{
				SetTitle("通信エラー " + WebGUI.getNetState());

				if (m_Loading.activeSelf == true)
				{
					m_Loading.SetActive(false);
				}

			}
			else if (WebGUI.isReady() == true)
			{
				SetTitle(string.Empty);

				if (m_Loading.activeSelf == true)
				{
					m_Loading.SetActive(false);
				}
			}
			else
			{
				// Still loading: no title, loading label visible.
				SetTitle(string.Empty);

				if (m_Loading.activeSelf == false)
				{
					m_Loading.SetActive(true);
				}
			}


		}
	}
	#endregion

    // ウェブビューにスクロール機能を付けるかどうか（falseにすると静的なウィンドウになります）
    public void SetScroll(bool _flag) {
        enableScroll = _flag;

        // Before the view exists the flag is only stored; both open coroutines apply it right
        // after WebGUI.Init.
        if (isOpenWebGUI == true) {
            WebGUI.setScroll(enableScroll);
        }
    }

	public static bool isValidURL(string url)
	{
		Uri result;
		// Only absolute URLs with the http scheme pass, so an https or relative string returns
		// false.
		return Uri.TryCreate(url, UriKind.Absolute, out result) && result.Scheme == Uri.UriSchemeHttp;
	}

    public static string CreateAccessURL(string _url, string option = null)
    {
        const string Cmd = "a?sid=";

        // With _url "news_info/index/", sid "X1" and option "info_mst_id=5" the result is
        // "news_info/index/a?sid=X1&info_mst_id=5"; with no session key the sid value stays empty.
        string op = Cmd;
        var sKey = Singleton<UserStatus>.GetInstance().sKey;
        if (sKey != null)
        {
            op += sKey.sid;
        }
        if (option != null)
        {
            op += '&' + option;
        }

        return _url + op;
    }

    public static string CreateMtInfoURL(string info_mt_url)
    {
        if (string.IsNullOrEmpty(info_mt_url) || string.IsNullOrEmpty(Boot.mt_url))
        {
            Debug.Log("info_mt_url or mt_url is null.");
            return null;
        }
        // For example mt_url "M/" and info_mt_url "p.html" give "M/detail02/p.html".
        return string.Format("{0}detail02/{1}", Boot.mt_url, info_mt_url);
    }

    public void OpenUrlFromBannerInfo(PlayerData.BannerInfo bannerInfo, EventDelegate callback = null)
    {
        // Stored before any branch, so every path, including the null-banner fallback, runs it on
        // close.
        closeCallback = callback;

        if (bannerInfo == null)
        {
            Debug.LogWarning("BannerInfo is null.");
            OpenURL(CreateAccessURL("news_info/index/"), false, false, "OpenWebGUIDelegate");
            return;
        }

        // An MT page URL is already complete and opens with fullpath true; otherwise a
        // server-relative news page opens, a single entry when info_mst_id is positive and the
        // index otherwise.
        string url = CreateMtInfoURL(bannerInfo.info_mt_html);
        if (string.IsNullOrEmpty(url))
        {
            if (bannerInfo.info_mst_id > 0)
            {
                url = CreateAccessURL("news_info/detail_single/",
                                      string.Format("info_mst_id={0}", bannerInfo.info_mst_id));
            }
            else
            {
                url = CreateAccessURL("news_info/index/");
            }
            OpenURL(url, false, false, "OpenWebGUIDelegate");
        }
        else
        {
            OpenURL(url, true, false, "OpenWebGUIDelegate");
        }
    }

    public void OpenMt(string _url)
    {
        OpenURL(_url, false, false, "OpenMtWebGUIDelegate");
    }

    //URLを開いて表示する
    public void OpenURL(string _url, bool _fullpath = false, bool _filepath = false, string delegateFunc = "OpenWebGUIDelegate" )
    {
        // The object must be active before Init looks up its children and before the tween can
        // run.
        gameObject.SetActive(true);

        Init();

        // A null URL keeps the previous open_url and drops any close callback.
        if (_url != null)
        {
            open_url = _url;
        }
        else
        {
            closeCallback = null;
        }

        fullpath = _fullpath;
        filepath = _filepath;

        // Taps stay blocked until CloseEnd releases them.
        Singleton<DorviTra>.GetInstance().SetTapInvalid(true);

        m_Mask.SetActive(true);
        m_Frame.SetActive(true);

        UITweener tweener = Extensions.GetSafeComponent<UITweener>(m_Frame);
        
        // delegateFunc names the method the tween calls when it finishes; it is added as one-shot,
        // so it is removed after firing and does not run again on the close tween.
        EventDelegate ed = new EventDelegate();
        ed.Set(this, delegateFunc);
        EventDelegate.Add(tweener.onFinished, ed, true);

        // Play, rewind, play restarts the tween from its first frame even if it was midway or
        // already finished.
        tweener.PlayForward();
        tweener.ResetToBeginning();
        tweener.PlayForward();

    }

    //URLを開いて表示する
    public void Open()
    {
        gameObject.SetActive(true);

        Init();

        // Reopens the last open_url through the default delegate.
        OpenURL(null);
    }

    //タイトルをセットする
    public void SetTitle( string _str )
    {
        // Null or empty hides the title label instead of showing blank text.
        if( _str != null && _str != string.Empty )
        {
            m_Title.SetActive(true);
            Extensions.GetSafeComponent<UILabel>(m_Title).text = _str ;
        }
        else
        {
            m_Title.SetActive(false);
        }
    }

    public void SetCloseCallback( EventDelegate.Callback cb_ )
    {
        closeCallback = new EventDelegate();
        // EventDelegate.Set takes a target and a method name, so the callback is rebound from its
        // target cast to MonoBehaviour and its method's name.
        closeCallback.Set( cb_.Target as MonoBehaviour , cb_.Method.Name );
    }

	//ウインドウを閉じる
    public void Close( )
    {
    	// Ignored until the open tween has finished, so a close during the opening animation does
    	// nothing.
    	if( isOpenWindow == false )return ;
        if( isOpenWebGUI == false )
        {
            // The window is open but the view is not created yet, so the pending coroutine is
            // stopped by name before it reaches WebGUI.Init.
            StopCoroutine("OpenWebGUI");
        }

        WebGUI.Destroy();
        isOpenWebGUI = false ;

        UITweener tweener = Extensions.GetSafeComponent<UITweener>(m_Frame);
        
        EventDelegate ed = new EventDelegate();
        ed.Set(this, "CloseEnd");
        EventDelegate.Add(tweener.onFinished, ed, true);

        tweener.PlayReverse();
        tweener.ResetToBeginning();
        tweener.PlayReverse();

        isOpenWindow = false ;
    }

    //閉じたときの演出が終了するたびに呼ばれる
    public void CloseEnd()
    {
        // Runs when the reversed tween finishes; taps are released before the close callback runs.
        m_Frame.SetActive(false);
        m_Mask.SetActive(false);

        gameObject.SetActive(false);
        Singleton<DorviTra>.GetInstance().SetTapInvalid(false);
        if( closeCallback != null )
        {
            closeCallback.Execute();
        }
    }

    //Tween終了時のデリゲートメソッド
    private void OpenMtWebGUIDelegate()
    {
        // Marked open only here, after the tween, which is what lets Close act.
        isOpenWindow = true;
    	StartCoroutine("OpenMtWebGUI");
    }

    //Tween終了時のデリゲートメソッド
    private void OpenWebGUIDelegate()
    {
        isOpenWindow = true;
    	StartCoroutine("OpenWebGUI");
    }

    //WebGUIを開く
    private IEnumerator OpenWebGUI()
    {
        string _url = string.Empty;
		
		// Three sources: fullpath uses open_url as is; a relative path is joined to webview_url
		// or, when that is empty, to a server path on Boot.ip_addr; filepath opens a file under
		// persistentDataPath.
		if( fullpath )
		{
            _url = open_url;
		}
		else if( filepath == false )
		{
            // smaartphone_windowが開く情報サイトのURLを設定
            if (string.IsNullOrEmpty(Boot.webview_url))
            {
                _url = "http://" + Boot.ip_addr + "/symfony/web/" + open_url;
            }
            else
            {
                _url = Boot.webview_url + open_url;
            }
        }
		else
		{
			//パス
			_url ="file:" + Application.persistentDataPath + "/"+ open_url;

			//全てのファイルを持っているか
			string filePath = Application.persistentDataPath + "/" +open_url ;

			// A missing local file is first read from StreamingAssets with WWW, its directory
			// created and the bytes written; an IOException is only logged and the view still
			// opens on the file URL.
			if( File.Exists( filePath ) == false )
			{
				string src = Application.streamingAssetsPath + "/" + open_url ;
				
				WWW www = new WWW( src );
				yield return www ;
				
				FileInfo file = new FileInfo( filePath );
				file.Directory.Create();

				try	{
		      		System.IO.File.WriteAllBytes( filePath , www.bytes );
				} catch( IOException e  ) {
					Debug.Log( e.Message ) ;
				}
			}
		}

        // The cache is cleared and a 30 second timeout set before Init, scroll is applied after
        // it, and only then does the flag let Update poll the state.
        Rect _rect = GetScreenRect( WebGUIRect );
        WebGUI.removeURLCache();
        WebGUI.setSelfTimeout(30.0f);
        WebGUI.Init(_url, _rect);
        WebGUI.setScroll(enableScroll);

        isOpenWebGUI = true;
    }

    //WebGUIを開く
    private IEnumerator OpenMtWebGUI()
    {
        string _url = string.Empty;

        // smaartphone_windowが開く情報サイトのURLを設定
        if (!string.IsNullOrEmpty(Boot.mt_url))
        {
            _url = Boot.mt_url + open_url;
        }
        // A valid absolute http URL in open_url overrides the mt_url prefix; if neither applies,
        // the URL stays empty.
        if (isValidURL(open_url))
        {
            _url = open_url;
        }

        // Waits until the next frame before creating the view.
        yield return new WaitForSeconds(0.0f);
        Rect _rect = GetScreenRect(WebGUIRect);
        WebGUI.removeURLCache();
        WebGUI.setSelfTimeout(30.0f);
        WebGUI.Init(_url, _rect);
        WebGUI.setScroll(enableScroll);

        isOpenWebGUI = true;
    }

    private Rect GetScreenRect(Rect _rect)
    {
    	Rect _out ;
		int nbW = 640;
		int nbH = 1136;
		// The rect is measured around the point (568, 320) and scaled by pix_r around the screen
		// centre. On a 640x1136 screen newHeight is 1136*1136/(640*640) ≈ 3.15, size ≈ 2016 and
		// pix_r ≈ 0.563, so layout point (568, 320) lands at screen point (320, 568).
		float newHeight = (float)(Screen.height*nbH) / (float)(Screen.width*nbW);
		
		float size = 0.0f;
		// When newHeight is 1 or less, size stays at 640.
		if(newHeight > 1.0f ) {
			size = nbW * newHeight;
		}else {
			size = nbW;
		}
		
		float pix_r = (float)Screen.height / (float)size;
		_out = Rect.MinMaxRect( (_rect.xMin - nbH*0.5f)*pix_r + Screen.width*0.5f,
    							(_rect.yMin - nbW*0.5f)*pix_r + Screen.height*0.5f,     	
                                (_rect.xMax - nbH*0.5f)*pix_r + Screen.width*0.5f,
    							(_rect.yMax - nbW*0.5f)*pix_r + Screen.height*0.5f );

    	return _out ;
    }
}
