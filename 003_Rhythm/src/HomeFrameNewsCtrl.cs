/*
 * Runs a modal for one home information entry. Open fills the title, message, banner and checkbox
 * from the data, and two TweenScale groups, 0 and 1, animate it in and out in sequence. The
 * background texture load starts the opening; after both tweens finish and a 0.1 s delay passes,
 * m_isWorking clears and clicks are accepted. Closing reverses group 1, then group 0, waits 0.1 s,
 * calls the caller's callback and deactivates the object. Static helpers store dates in
 * PlayerPrefs to decide whether an entry or the information display is shown again.
 */
using UnityEngine;

public class HomeFrameNewsCtrl : SystemCtrlBase
{
	/// <summary>
	/// Prefix for the per-entry keys built by MakePrefsKey; the stored value is the date the entry
	/// was closed with the checkbox on.
	/// </summary>
	const string PREFS_KEY_HOME_NEWS_NO_DISP = "prefs_key_home_news_no_disp";
	/// <summary>
	/// Prefixed with the player ID to form a per-player key holding the date
	/// SaveIsDispHomeInfomation last ran.
	/// </summary>
	const string PREFS_KEY_IS_DISP_HOME_INFOMATION = "prefs_key_is_disp_home_infomation";

	EventDelegate.Callback	m_callback;
	HashGeneric				m_tweenerList;
	/// <summary>
	/// True while an animation or the delay after it is running; OnClickClose ignores clicks during
	/// that time.
	/// </summary>
	bool					m_isWorking;
	/// <summary>
	/// Shared by both delay tasks and reset to 0 when each one finishes.
	/// </summary>
	float					m_time;
	int						m_tgtId;
	bool					m_isCheckBox;

	/// <summary>
	/// 表示
	/// </summary>
	public void Open( HomeInfomationData tgtData_, EventDelegate.Callback cb_ )
	{
		this.gameObject.SetActive( true );

		m_callback		= cb_;
		m_tweenerList	= new HashGeneric();

		//--- Tweener
		TweenScale[] tweeners = this.transform.GetComponentsInChildren<TweenScale>();
		foreach( var t in tweeners )
		{
			// Tweeners are keyed by tweenGroup, and the code below expects groups 0 and 1 to
			// exist.
			m_tweenerList.Add( t.tweenGroup, t );
		}

		//--- データセット
		this.transform.SafeFind( "Base/TitleLabel" ).GetSafeComponent<UILabel>().text = tgtData_.title;
		
		// A null or empty message hides the message back panel.
		if( tgtData_.message != null && tgtData_.message.Length > 0 ){
			this.transform.SafeFind( "Base/MsgBack" ).gameObject.SetActive( true );
			this.transform.SafeFind( "Base/MsgBack/MsgLabel" ).GetSafeComponent<UILabel>().text = tgtData_.message;
		}
		else
		{
			this.transform.SafeFind( "Base/MsgBack" ).gameObject.SetActive( false );
		}

		if( tgtData_.banner != null && tgtData_.banner.Length > 0 ) {
			// The banner stays hidden until its texture has loaded; OnFinishedLoadTexBanner then
			// shows it.
			this.transform.SafeFind( "Base/BannerTex" ).gameObject.SetActive( false );

			UITexture tex = this.transform.SafeFind( "Base/BannerTex" ).GetSafeComponent<UITexture>();

			new TextureAssetCallBack( ref tex, tgtData_.banner, OnFinishedLoadTexBanner );
		}
		else
		{
			this.transform.SafeFind( "Base/BannerTex" ).gameObject.SetActive( false );
		}

		this.transform.SafeFind( "Base/CheckBox/ButtonImage" ).GetSafeComponent<UISprite>().color = new Color32(200,200,200,255);

		// Only entries with force 0 offer the do-not-show checkbox.
		if (tgtData_.force == 0)
		{
			this.transform.SafeFind ("Base/CheckBox").gameObject.SetActive (true);
		}
		else
		{
			this.transform.SafeFind ("Base/CheckBox").gameObject.SetActive (false);
		}
			
		UITexture t2 = this.transform.SafeFind( "Base/BgTex" ).GetSafeComponent<UITexture>();
		// Set before the background load so clicks are ignored until the opening sequence and its
		// delay have finished.
		m_isWorking = true;
		new TextureAssetCallBack( ref t2, tgtData_.bgImage, OnFinishedLoadTexBg );
		
		EventDelegate.Set( m_tweenerList.Get<TweenScale>( 0 ).onFinished, OnFinishedOpenStep0 );

		m_tgtId = tgtData_.id;

		// The checkbox state is reset on each open, matching the grey colour set above.
		m_isCheckBox = false;
	}

	/// <summary>
	/// バナーテクスチャ読み込み完了コールバック
	/// </summary>
	private void OnFinishedLoadTexBanner( UITexture tex_ )
	{
		tex_.gameObject.SetActive( true );
	}

	/// <summary>
	/// 背景テクスチャ読み込み完了コールバック
	/// </summary>
	private void OnFinishedLoadTexBg( UITexture tex_ )
	{
		// The opening animation starts only after the background texture has loaded.
		m_tweenerList.Get<TweenScale>( 0 ).PlayForward();

		m_isWorking = true;
	}

	/// <summary>
	/// ホーム画面情報：表示した日時を保存する
	/// </summary>
	public static void SaveIsDispHomeInfomation()
	{
		// Year, month and day are joined by underscores without zero padding;
		// CheckIsDispHomeInfomation splits the value back on '_'.
		string PrefsDate = "" + UserStatus.GetInstance ().playerBasic.Now.Year 
							+ "_" + UserStatus.GetInstance ().playerBasic.Now.Month 
							+ "_" + UserStatus.GetInstance ().playerBasic.Now.Day;

		//ホーム画面情報が表示される日時を保存
		string isDispHomeInformation = UserStatus.GetInstance().playerBasic.id + PREFS_KEY_IS_DISP_HOME_INFOMATION;
		PlayerPrefs.SetString(isDispHomeInformation, PrefsDate);

		UserStatus.GetInstance().isDispHomeInfomation = false;
	}

	/// <summary>
	/// ホーム画面情報：表示するかどうかを判定する
	/// </summary>
	public static bool CheckIsDispHomeInfomation()
	{
		string isDispHomeInformation = UserStatus.GetInstance().playerBasic.id + PREFS_KEY_IS_DISP_HOME_INFOMATION;
		// With no saved date, the current flag is returned unchanged.
		if (PlayerPrefs.HasKey(isDispHomeInformation))
		{
			// 保存した日時を取り出す
			string IsDispHomeInfoDate = PlayerPrefs.GetString(isDispHomeInformation);

			// 保存した文字列を区切り文字で分割して各数値に戻す
			int year = int.Parse(IsDispHomeInfoDate.Split('_')[0]); // 年を取得 
			int month = int.Parse(IsDispHomeInfoDate.Split('_')[1]); // 月を取得
			int day = int.Parse(IsDispHomeInfoDate.Split('_')[2]); // 日を取得

			// Each part is compared on its own against playerBasic.Now; when none is smaller, the
			// flag keeps its current value.
			if ( year < UserStatus.GetInstance ().playerBasic.Now.Year 
				||  month < UserStatus.GetInstance ().playerBasic.Now.Month 
				|| day < UserStatus.GetInstance ().playerBasic.Now.Day )
			{
				// 保存した日時の日付が、現在の日時の日付以前の場合は表示フラグをtrue
				UserStatus.GetInstance().isDispHomeInfomation = true;
			}
		}
		return UserStatus.GetInstance().isDispHomeInfomation;
	}

	/// <summary>
	/// 展開完了コールバック.
	/// </summary>
	private void OnFinishedOpenStep0()
	{
		EventDelegate.Set( m_tweenerList.Get<TweenScale>( 1 ).onFinished, OnFinishedOpenStep1 );
		m_tweenerList.Get<TweenScale>( 1 ).PlayForward();
	}

	/// <summary>
	/// 展開完了コールバック.
	/// </summary>
	private void OnFinishedOpenStep1()
	{
		// Clears the opening handlers on both groups once the opening sequence is done.
		m_tweenerList.Get<TweenScale>( 0 ).onFinished.Clear();
		m_tweenerList.Get<TweenScale>( 1 ).onFinished.Clear();


		AddTask( UpdateClearDelay );
	}

	/// <summary>
	/// 操作不可タイムアウトタスク.
	/// </summary>
	private bool UpdateClearDelay( object value_ )
	{
		m_time += Time.deltaTime;

		// Frame times must add up to 0.1 s, about six or seven frames at 60 fps, before input is
		// accepted and the method returns true.
		if( m_time < 0.1f ){
			return false;
		}
		m_time		= 0f;
		m_isWorking = false;

		return true;
	}

	static	string	MakePrefsKey( int id_ )
	{
		return PREFS_KEY_HOME_NEWS_NO_DISP + "_" + id_;
	}

	/// <summary>
	/// 閉じるボタンクリック時のコールバック.
	/// </summary>
	public void	OnClickClose()
	{
		if( m_isWorking )
		{
			return;
		}

		m_isWorking = true;

		// Stores today's date under this entry's key so that IsDispCancel returns true for the
		// rest of the same day.
		if( m_isCheckBox )
		{
			System.DateTime	date = UserStatus.GetInstance().playerBasic.Now;
			string today = string.Empty + date.Year + "_" + date.Month + "_" + date.Day;

			PlayerPrefs.SetString( MakePrefsKey( m_tgtId ), today );
		}

		EventDelegate.Set( m_tweenerList.Get<TweenScale>( 1 ).onFinished, OnFinishedCloseStep0 );
		m_tweenerList.Get<TweenScale>( 1 ).PlayReverse();
	}

	/// <summary>
	/// Returns true only when this entry's stored date matches playerBasic.Now's year, month and
	/// day; a missing key or any other day gives false.
	/// </summary>
	public static bool	IsDispCancel( HomeInfomationData data_ )
	{
		string key = MakePrefsKey( data_.id );

		if( !PlayerPrefs.HasKey( key ) )
		{
			return false;
		}

		string	today = PlayerPrefs.GetString( key );

		System.DateTime	date	= UserStatus.GetInstance().playerBasic.Now;

		string[]		words	= today.Split('_');
		int				year	= int.Parse( words[0] );
		int				month	= int.Parse( words[1] );
		int				day		= int.Parse( words[2] );

		if( date.Year == year && date.Month == month && date.Day == day ){
			return true;
		}

		return false;

	}


	/// <summary>
	/// モーダル完了コールバック.
	/// </summary>
	private void OnFinishedCloseStep0()
	{
		EventDelegate.Set( m_tweenerList.Get<TweenScale>( 0 ).onFinished, OnFinishedCloseStep1 );
		m_tweenerList.Get<TweenScale>( 0 ).PlayReverse();
	}

	/// <summary>
	/// モーダル完了コールバック.
	/// </summary>
	private void OnFinishedCloseStep1()
	{
		AddTask( UpdateClearDelayFinish );
	}

	/// <summary>
	/// 押下可能 有効化.
	/// </summary>
	public void OnClickCheckBox()
	{
		//アクティブ状態
		m_isCheckBox = !m_isCheckBox;

		if(m_isCheckBox ){
			//チェックボックスの色
			this.transform.SafeFind( "Base/CheckBox/ButtonImage" ).GetSafeComponent<UISprite>().color = new Color32(235,85,155,255);

		}else{
			this.transform.SafeFind( "Base/CheckBox/ButtonImage" ).GetSafeComponent<UISprite>().color = new Color32(200,200,200,255);
		}

		// Every toggle also tries to close. The date is saved only if the box is now checked, and
		// while m_isWorking is set the close is ignored but the toggle and colour change remain.
		this.OnClickClose();
	}

	/// <summary>
	/// 操作不可タイムアウトタスク.
	/// </summary>
	private bool UpdateClearDelayFinish( object value_ )
	{
		m_time += Time.deltaTime;

		if( m_time < 0.1f ){
			return false;
		}
		m_time = 0f;

		m_isWorking = false;
		// m_callback is invoked without a null check, so Open must be given a callback.
		m_callback();
		this.gameObject.SetActive( false );

		return true;
	}

}
