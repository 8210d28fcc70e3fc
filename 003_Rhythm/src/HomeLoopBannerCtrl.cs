/*
 * Drives the home screen's banner area: it sorts the server banner list into fixed event, treasure
 * and beginner-quest slots plus a looping carousel, runs the carousel, and routes taps to screens,
 * web views or the browser. Setting must run first; it builds m_infoList and wires the fixed
 * banners. Only when the carousel has entries does it find the error dialog, build the first page
 * and register the auto-scroll task. Each scroll clones a new board beside the visible one and
 * tweens every board by one banner width, and UpdateScrollCheck destroys the oldest board once all
 * tweens stop. m_pageNo, m_containtsTweenList and m_scrollTime are shared by the manual scroll
 * buttons, the auto-scroll task and the banner click handler, which all refuse to act while a
 * tween is running.
 */
using UnityEngine;
using System.Collections.Generic;
public class HomeLoopBannerCtrl : SystemCtrlBase
{
	/// <summary>
	/// Only the x component is used: it is the distance one scroll moves every board and the offset
	/// at which a new board is placed beside the current one.
	/// </summary>
	public Vector2							bannerSize;
	public BannerPosMarkBaseMain			bannerPosMark;
	/// <summary>
	/// Seconds the carousel rests between automatic scrolls; adjustScrollTime compares the
	/// accumulated m_scrollTime against it, so with 2.0 the next ScrollL starts about two seconds
	/// after the previous scroll's tweens stop.
	/// </summary>
	public float							bannerScrollTime	= 2.0f;
	/// <summary>
	/// Gates UpdateAutoScrollCheck; Setting sets it true at its end, and SetupUpdateAutoScrollCheck
	/// switches it, which both manual scroll buttons call with true.
	/// </summary>
	private bool	autoScrollEnabled;
	
	private	MenuCommonDisp					m_menuCommonDisp;
	/// <summary>
	/// Carousel banners in server order, followed by any appended Noah entries; an index into this
	/// list is at once a page number, a board name and the value OnClickBanner parses back.
	/// </summary>
	private	List<PlayerData.BannerInfo>		m_infoList;
	//----- バナー情報 -----
	private PlayerData.BannerInfo			m_beginnerInfo;
	/// <summary>
	/// The fixed-slot banners taken out of the carousel each stay null when the server list has
	/// none of their kind, and the setup methods and click handlers test for that.
	/// </summary>
	private PlayerData.BannerInfo			m_eventInfo;
	private PlayerData.BannerInfo			m_tresureInfo;
	/// <summary>
	/// Index into m_infoList of the page shown or being scrolled to; ScrollL and ScrollR wrap it at
	/// both ends.
	/// </summary>
	private int 							m_pageNo;
	//----- 初心者クエストボタン -----
	private	UILabel							m_beginnerQuestBadgeLabel;
	//----- 外装のデータ -----
	private	GameObject						m_bannerFrameBase;
	/// <summary>
	/// This field and m_bannerFrameBase are template objects found in SettingLoopBanner and cloned
	/// once per page by CreateBannerContaints.
	/// </summary>
	private	GameObject						m_containtsBase;
	/// <summary>
	/// One TweenPosition per board on screen, oldest first: a scroll appends a board and
	/// UpdateScrollCheck removes index 0, so the list holds one entry at rest and two during a
	/// scroll. Any enabled tween in it means a scroll is in progress.
	/// </summary>
	private	List<TweenPosition>				m_containtsTweenList;
	private List<GameObject>				m_bannerObjList;
	/// <summary>
	/// Taps on carousel banners are ignored while this is false; Setting clears it, and only the
	/// isButtonEnable setter raises it.
	/// </summary>
	private	bool							m_isButtonEnable;
	/// <summary>
	/// Seconds accumulated while the carousel is at rest; reset to zero whenever a manual scroll
	/// starts or the automatic wait ends.
	/// </summary>
	public	float							m_scrollTime;
	//----- bannerの内部接続エラー -----
	private	CommonDialogCtrl				m_errorDlg;

	public	bool							isButtonEnable		{
		get{ return m_isButtonEnable; }
		set{ m_isButtonEnable = value; }}

    	////////////////////////////////////////////////////////////////////////////////////////////////////
    	//	バナーの初期化
    	////////////////////////////////////////////////////////////////////////////////////////////////////
	public	void	Setting( MenuCommonDisp menuCommonDisp_ )
	{
	    	//----- バナーデータが正常に受信できていた時のみ初期化 -----
		if ( Singleton<UserStatus>.GetInstance().bannerList == null ||
			 Singleton<UserStatus>.GetInstance().bannerList.Count <= 0 )
		{
			// With no banner data nothing is stored or enabled: the fixed slots stay as the scene
			// has them and no update task is registered.
			return;
		}
	    	//----- 親クラスデータ設定 -----
		m_menuCommonDisp				= menuCommonDisp_;
		// A fresh list on each call, so running Setting again rebuilds the carousel contents
		// instead of appending to them.
		m_infoList						= new List<PlayerData.BannerInfo>();
	    	//---- バナー情報を一通りチェック -----
		foreach ( var banner in Singleton<UserStatus>.GetInstance().bannerList )
		{
		    	//----- 特殊バナーは個別に保持、他はループバナーリストで保持 -----
			switch ( (PlayerData.BannerInfo.SCENE_ID)banner.scene_id )
			{
			// All three event phases share one fixed slot; the scene id stays on the banner so
			// SettingEventBanner and OnClickFixEventBanner can tell the phase apart. If the list
			// holds several, the last one read wins.
			case PlayerData.BannerInfo.SCENE_ID.EVENT_BEFORE:
			case PlayerData.BannerInfo.SCENE_ID.EVENT_AFTER:
			case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:
				m_eventInfo		= banner;
				break;
			case PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST:
				m_beginnerInfo	= banner;
				break;
			case PlayerData.BannerInfo.SCENE_ID.TRESURE:
				m_tresureInfo	= banner;
				break;
			// This scene id is dropped: it goes neither into a fixed slot nor into the carousel.
			case PlayerData.BannerInfo.SCENE_ID.CAMPAIGN_BOOST_REVOL:
				break;
			// Every other scene id becomes a carousel page, including ids that OnClickBanner has
			// no case for; tapping those does nothing beyond the sound.
			default:
				m_infoList.Add( banner );
				break;
			}
		}
		
		//	ノアの広告が再生できる場合、NOAH用のバナーを表示
		bool flgDispNoah = CheckDispNoah();
			// Noah entries are appended after the server banners, so they take the last pages;
			// when both are added, the widget entry comes before the offer-wall entry.
			if(flgDispNoah){
			bool widgetFlg = Singleton<UserStatus>.GetInstance().playerBasic.usedWidgetFlg;
			if(widgetFlg){
				// A locally built banner with no web url and an info id of 0; its fixed assetName
				// selects the texture that CreateBannerContaints requests.
				PlayerData.BannerInfo noahWidgetInfo = new PlayerData.BannerInfo();
				noahWidgetInfo.scene_id=18;
				noahWidgetInfo.info_mst_id=0;
				noahWidgetInfo.weburl=string.Empty;
				noahWidgetInfo.assetName = "banner_widget";
				m_infoList.Add(noahWidgetInfo);				
			}
			
			// The offer-wall page is added only while the Noah SDK reports an offer flag,
			// independent of the widget flag checked above.
			if(NoahUnity.Noah.Instance.GetOfferFlag()){
				
				PlayerData.BannerInfo noahInfo = new PlayerData.BannerInfo();
				noahInfo.scene_id=17;
				noahInfo.info_mst_id=0;
				noahInfo.weburl=string.Empty;
				noahInfo.assetName = "banner_noah";
				m_infoList.Add(noahInfo);
			}
		}
	    	//---- 初心者クエストバナーのセットアップ -----
		if ( m_beginnerInfo != null )
		{
			// The fixed slots are set up before the carousel count check below, so they still
			// appear when the carousel itself is hidden.
			SettingRewardQuestBanner();
		}
		if ( m_eventInfo != null )
		{
			SettingEventBanner();
		}
		if ( m_tresureInfo != null )
		{
			// When both banners exist this runs after SettingEventBanner, and both write into the
			// same fixed frame and texture.
			SettingTresureBanner();
		}
	    	//----- バナーが0枚のときは何もしない -----
		if ( m_infoList.Count <= 0 )
		{
			//	ループ対象が無い場合はディスポジションを行わない
			transform.parent.gameObject.SetActive( false );
			// Hiding the parent takes the whole carousel area out of view along with this object.
			gameObject.SetActive( false );
			// Giving the parent's TweenPositionDisp equal from and to values makes it move nothing
			// if it is played later.
			transform.parent.GetSafeComponent<TweenPositionDisp>().from = transform.parent.localPosition;
			transform.parent.GetSafeComponent<TweenPositionDisp>().to = transform.parent.localPosition;
			// Leaving here skips the error dialog lookup and the scroll setup, so m_errorDlg stays
			// null and no scroll task is added.
			return;
		}
	    	//----- バナー押下時のエラーダイアログ -----
		m_errorDlg					= transform.parent.parent.SafeFind( "BannerErrorDialog" ).GetSafeComponent<CommonDialogCtrl>();
	    	//----- ループバナーのセットアップ -----
		SettingLoopBanner();
		//----- バナーマークセットアップ -----
		bannerPosMark.Setting( m_infoList.Count );
	    	//----- 更新クラスに登録 -----
		enabled						= true;
	    	//----- バナー押下フラグ -----
		m_isButtonEnable			= false;
		//----- Scroll設定 -----
		autoScrollEnabled = true;
	}

    	////////////////////////////////////////////////////////////////////////////////////////////////////
    	//	NOAH機能チェック
    	////////////////////////////////////////////////////////////////////////////////////////////////////

    private bool CheckDispNoah(){
		// Noah banners and actions require a SUCCESS connection result from GaiaNoahHandler; any
		// other state hides them.
		if(GaiaNoahHandler.instance.mConnectResult != NoahUnity.Noah.ResultState.SUCCESS){
			return false;
		}
		return true;
	}

    	////////////////////////////////////////////////////////////////////////////////////////////////////
    	//	初心者クエストバナースキーム
    	////////////////////////////////////////////////////////////////////////////////////////////////////
	private	void	SettingRewardQuestBanner()
	{
	    	//----- 初心者クエストボタンをアクティブ -----
		GameObject gObj				= transform.parent.parent.SafeFind("BeginnerBtnBase").gameObject;
		// The beginner quest button is activated only when a reward quest banner exists; otherwise
		// its state is left as the scene has it.
		gObj.SetActive( true );
	    //----- バッジ情報のテキスト -----
		m_beginnerQuestBadgeLabel	= gObj.transform.SafeFind( "BannerFrameBase/BeginnerBtnSpr/Badge/Label" ).GetSafeComponent<UILabel>();
		// The badge is filled right away; RenewRewardQuestBadge is public so the count can be
		// refreshed later without repeating this lookup.
		RenewRewardQuestBadge();
	}
	public	void	RenewRewardQuestBadge()
	{
		// Returns when there is no reward quest banner, since m_beginnerQuestBadgeLabel is only
		// assigned in SettingRewardQuestBanner.
		if(m_beginnerInfo == null){
			return;
		}
		int num = Singleton<UserStatus>.GetInstance().GetRewardQuestBadge();
		// The badge is hidden first and shown again only for a non-zero count: -1 shows "!", 0
		// leaves it hidden, and 3 shows "3".
		m_beginnerQuestBadgeLabel.transform.parent.gameObject.SetActive( false );
		if ( num < 0 )
		{
			m_beginnerQuestBadgeLabel.text	= "!";
		}
		else
		{
			m_beginnerQuestBadgeLabel.text	= num.ToString();
		}
		if ( num != 0 )
		{
			m_beginnerQuestBadgeLabel.transform.parent.gameObject.SetActive( true );
		}
	}

    	////////////////////////////////////////////////////////////////////////////////////////////////////
    	//	期間限定バナーのセットアップ
    	////////////////////////////////////////////////////////////////////////////////////////////////////
	private	void	SettingEventBanner()
	{
	    	//----- 外装を有効化 -----
		GameObject bannerBaseObj	= transform.parent.parent.SafeFind("FixEventBannerBase/BannerFrameBase").gameObject;
	    	//----- バナーサムネをダウンロードしてセットアップ -----
		UITexture thumbTex			= bannerBaseObj.transform.SafeFind( "TexPanel/EventBannerFix/Banner" ).GetSafeComponent<UITexture>();
		// The local is not read afterwards; constructing it with thumbTex and the asset name is
		// the whole thumbnail request.
		TextureAssetCallBack		callback = new TextureAssetCallBack( ref thumbTex, m_eventInfo.assetName );
	    	//----- ステータスラベル -----
		bannerBaseObj.SetActive( true );
		UILabel						stateLabel = bannerBaseObj.transform.SafeFind( "TexPanel/EventBannerFix/StateLabel" ).GetSafeComponent<UILabel>();
		// Only the three event phases reach this method, and each gets a white thumbnail tint plus
		// its own label text and top and bottom gradient colours.
		switch ( (PlayerData.BannerInfo.SCENE_ID)m_eventInfo.scene_id )
		{
		case PlayerData.BannerInfo.SCENE_ID.EVENT_BEFORE:
			thumbTex.color					= Color.white;
			stateLabel.text						= "予告";
			stateLabel.gradientBottom			= new Color32(245,206,70,255);
			stateLabel.gradientTop				= new Color32(255,243,16,255);
 			break;
		case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:
			thumbTex.color					= Color.white;
			stateLabel.text						= "開催中";
			stateLabel.gradientBottom			= new Color32(76,214,80,255);
			stateLabel.gradientTop				= new Color32(204,255,190,255);
 			break;
		case PlayerData.BannerInfo.SCENE_ID.EVENT_AFTER:
			thumbTex.color					= Color.white;
			stateLabel.text						= "結果発表";
			stateLabel.gradientBottom			= new Color32(76,229,239,255);
			stateLabel.gradientTop				= new Color32(211,245,255,255);
			break;
		}
	}

    	////////////////////////////////////////////////////////////////////////////////////////////////////
    	//	真プロポ限定バナーのセットアップ
    	////////////////////////////////////////////////////////////////////////////////////////////////////
	private	void	SettingTresureBanner()
	{
	    	//----- 外装を有効化 -----
		GameObject bannerBaseObj	= transform.parent.parent.SafeFind("FixEventBannerBase/BannerFrameBase").gameObject;
	    	//----- バナーサムネをダウンロードしてセットアップ -----
		UITexture thumbTex			= bannerBaseObj.transform.SafeFind( "TexPanel/EventBannerFix/Banner" ).GetSafeComponent<UITexture>();
		// Same frame and texture path as SettingEventBanner, so with both banners present this
		// asks for the texture the event banner already requested; the state label is left
		// untouched.
		TextureAssetCallBack		callback = new TextureAssetCallBack( ref thumbTex, m_tresureInfo.assetName );
		bannerBaseObj.SetActive( true );
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////
	//	ループバナーのセットアップ
	////////////////////////////////////////////////////////////////////////////////////////////////////
	private	void	SettingLoopBanner()
	{
	    	//----- 外装ベース -----
		m_bannerFrameBase		= transform.SafeFind( "BannerFrameBase" ).gameObject;
		// Both templates sit under this object; their clones are parented to ContaintsBase's
		// parent, beside the template.
		m_containtsBase			= transform.SafeFind( "ContaintsBase" ).gameObject;
	    	//----- バナーオブジェリストを作成 -----
		m_bannerObjList			= new List<GameObject>();
		m_containtsTweenList	= new List<TweenPosition>();
	    	//----- 番号クリア -----
		m_pageNo				= 0;
	    	//----- 先頭のリスト生成 -----
		CreateBannerContaints( m_pageNo, Vector3.zero );
		//	バナーアニメ用の変数を用意
		m_scrollTime			= 0;
	    	//----- 更新クラスに登録 -----
		AddTask( UpdateAutoScrollCheck );
	}
	/// <summary>
	/// Builds one page: it clones the board template at pos_, places a clone of the frame template
	/// inside it at the board's origin, requests the thumbnail for m_infoList[infoIdx_] and appends
	/// the board's tween. infoIdx_ must be a valid index into m_infoList.
	/// </summary>
	private	void	CreateBannerContaints( int infoIdx_, Vector3 pos_ )
	{
	    	//----- 外装ベース -----
		GameObject boardObj		= (GameObject)Instantiate( m_containtsBase );
		boardObj.transform.parent		= m_containtsBase.transform.parent;
		boardObj.transform.localPosition= pos_;
		boardObj.transform.localScale	= Vector3.one;
		// adjustScrollTime's GameObject.Find path relies on this index name to locate the current
		// page.
		boardObj.name				= infoIdx_.ToString();
	    	//----- コンテンツベース -----
		GameObject boardBaseObj	= (GameObject)Instantiate( m_bannerFrameBase );
		boardBaseObj.transform.parent	= boardObj.transform;
		boardBaseObj.transform.localPosition	= Vector3.zero;
		boardBaseObj.transform.localScale		= Vector3.one;
		PlayerData.BannerInfo	info	= m_infoList[ infoIdx_ ];
	    	//----- バナーサムネをダウンロードしてセットアップ -----
		UITexture				thumbTex= boardBaseObj.transform.SafeFind( "TexPanel/BannerTex" ).GetSafeComponent<UITexture>();
		TextureAssetCallBack	callback= new TextureAssetCallBack( ref thumbTex, info.assetName );
	    	//----- 外装の名称を変更 -----
		boardBaseObj.name		= infoIdx_.ToString();
	    	//----- 表示を開始 -----
		boardObj.SetActive( true );
		boardBaseObj.SetActive( true );
		//----- リストに追加 -----
		m_containtsTweenList.Add( boardObj.transform.GetSafeComponent<TweenPosition>() );
		m_bannerObjList.Add( boardBaseObj );
	}
	/// <summary>
	/// Reads a gacha id from the asset name of carousel entry idx by splitting it on underscores
	/// and parsing the first four characters of the third segment; for example, "a_b_1234x" gives
	/// 1234. An index past the end, an empty name or fewer than three segments return 0, and a
	/// third segment shorter than four characters or not numeric makes Substring or int.Parse
	/// throw.
	/// </summary>
	public	int		GetGachaIdByIdx( int idx )
	{
		string		assetName = string.Empty;

		if(m_infoList != null && m_infoList.Count > idx){
			assetName = m_infoList[idx].assetName;
		}

		if ( string.IsNullOrEmpty( assetName ) == true )
		{
			return 0;
		}
		
		string[] splitName = assetName.Split( '_' );
		if ( splitName.Length > 2 )
		{
			return int.Parse(splitName[2].Substring(0,4));
		}
		return 0;
	}

	/// <summary>
	/// Shows the previous page: the page number steps back and wraps, the new board is placed one
	/// banner width to the left, and every board tweens right by that width. With three pages, page
	/// 0 goes to page 2.
	/// </summary>
	private	void	ScrollR()
	{
	    	//----- 背景を置く -----
		if ( m_pageNo - 1 < 0 )
		{
			m_pageNo			= bannerPosMark.getPageNum() - 1;
		}
		else
		{
			--m_pageNo;
		}
		CreateBannerContaints( m_pageNo, new Vector3( -bannerSize.x, 0, 0 ) );
	    	//---- 全体をスクロール -----
		foreach( var tween in m_containtsTweenList )
		{
			tween.from		= tween.transform.localPosition;
			// Each tween starts from where its board is now, so boards move relative to their
			// current position, not to fixed slots.
			tween.to		= new Vector3( tween.transform.localPosition.x + bannerSize.x, tween.transform.localPosition.y, 0 );
	    		//----- tweenを再生 -----
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	    	//----- スクロール終了チェックを登録 -----
		AddTask( UpdateScrollCheck );
	}
	/// <summary>
	/// Mirror of ScrollR: the page number advances and wraps to 0 after the last page, the new
	/// board enters from the right and all boards tween left. With three pages, page 2 goes to page
	/// 0; with one page, the same page is rebuilt beside itself.
	/// </summary>
	private void ScrollL()
	{
	    	//----- 背景を置く -----
		if ( m_pageNo + 1 >= bannerPosMark.getPageNum() )
		{
			m_pageNo			= 0;
		}
		else
		{
			++m_pageNo;
		}
		CreateBannerContaints( m_pageNo, new Vector3( bannerSize.x, 0, 0 ) );
	    	//---- 全体をスクロール -----
		foreach( var tween in m_containtsTweenList )
		{
			tween.from		= tween.transform.localPosition;
			tween.to		= new Vector3( tween.transform.localPosition.x - bannerSize.x, tween.transform.localPosition.y, 0 );
	    		//----- tweenを再生 -----
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	    	//----- スクロール終了チェックを登録 -----
		AddTask( UpdateScrollCheck );
	}
	
	/// <summary>
	/// Per-frame task added by each scroll. It returns false and stays registered while any tween
	/// is enabled; once all have stopped it destroys the oldest board, moves the page mark and
	/// returns true to drop itself.
	/// </summary>
	private bool UpdateScrollCheck( object value_ )
	{
		//	スクロール中なら何もしない
		foreach( var tween in m_containtsTweenList ){
			if( tween.enabled ){ return false; }
		}
		
		//----- スクロールが終わったらリストから削除 -----
		Destroy( m_containtsTweenList[0].gameObject );
		// Removing index 0 leaves the board just scrolled in as the only entry, which becomes the
		// starting point of the next scroll.
		m_containtsTweenList.Remove( m_containtsTweenList[0] );
		
		//----- バナーマークセットアップ -----
		bannerPosMark.SetActiveMark( m_pageNo );
		
		//----- 更新クラスから除外 -----
		return true;
	}

	/// <summary>
	/// True when no board tween is enabled, meaning the carousel is at rest; the click handlers run
	/// the same test inline.
	/// </summary>
	private bool stopScroll(){
		foreach(var tween in m_containtsTweenList){
			if(tween.enabled){
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Adds the frame time to m_scrollTime and returns true once bannerScrollTime is reached,
	/// resetting the time to 0. While waiting, it scales the current board's x by 0.8 each frame,
	/// pulling an off-centre board toward 0: x of 10 becomes 8, then 6.4, and so on.
	/// </summary>
	private bool adjustScrollTime(){
		m_scrollTime = m_scrollTime + Time.deltaTime;
		if(m_scrollTime < bannerScrollTime){
			// Finds the board by the index name CreateBannerContaints gave it under a fixed scene
			// path, so renaming boards or moving the carousel in the hierarchy breaks this lookup.
			GameObject o = GameObject.Find("UIPanel/BannerBase/LoopBannerPosBase/LoopBannerBase/"+m_pageNo);
			o.transform.localPosition = new Vector3(0.8f*o.transform.localPosition.x, 0, 0);
			return false;
		} else {
			m_scrollTime = 0;
			return true;
		}
	}

	/// <summary>
	/// Registered once in SettingLoopBanner and returns false on every path, so it stays
	/// registered; autoScrollEnabled only decides whether it acts. When enabled, it waits for the
	/// tweens to stop, then for bannerScrollTime seconds, and then starts ScrollL.
	/// </summary>
	private bool UpdateAutoScrollCheck( object value_ ){

		if(autoScrollEnabled){
			if(!(stopScroll())){
				return false;
			}
			if(!(adjustScrollTime())){
				return false;
			}
			//----- スクロールが終わってるので次の画像を初期表示 -----
			ScrollL();
		}	
		return false;
	}
	
	/// <summary>
	/// Switches auto-scroll and restarts the wait, so turning it on always gives a full
	/// bannerScrollTime pause before the next automatic scroll.
	/// </summary>
	public void SetupUpdateAutoScrollCheck(bool flg){
		autoScrollEnabled = flg;
		m_scrollTime = 0;
	}
	
	public int getCurrentPage(){
		return m_pageNo;
	}

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    //	ボタンイベント
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    //----- 左スクロールボタン -----
	public	void	OnClickScrollL()
	{
	    //----- スクロール中は押下を無効化する -----
		foreach( var tween in m_containtsTweenList )
		{
			// Taps during a running scroll are dropped, so this button cannot start a second
			// scroll while another is in flight.
			if ( tween.enabled == true )
			{
				return;
			}
		}
		m_scrollTime = 0;
		ScrollL();
		// A manual scroll also switches auto-scroll back on and resets its timer, so the automatic
		// wait restarts from this tap.
		SetupUpdateAutoScrollCheck(true);
	}
    //----- 右スクロールボタン -----
	public	void	OnClickScrollR()
	{
    	//----- スクロール中は押下を無効化する -----
		foreach( var tween in m_containtsTweenList )
		{
			if ( tween.enabled == true )
			{
				return;
			}
		}
		m_scrollTime = 0;
		ScrollR();
		SetupUpdateAutoScrollCheck(true);
	}
    //----- ループバナー押下 -----
	public	void	OnClickBanner()
	{
	    	//----- 押下が無効な場合は反応しない -----
		if ( m_isButtonEnable == false )
		{
			return;
		}
	    	//----- スクロール中は押下を無効化する -----
		foreach( var tween in m_containtsTweenList )
		{
			if ( tween.enabled == true )
			{
				return;
			}
		}
	    	//----- 押下したオブジェ情報取得 -----
		int		infoIdx		= int.Parse( UIButton.current.transform.name );
		//----- 選択ファイル -----
		Singleton<ValreTo>.GetInstance().PlaySE( "yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false );
	    	//----- 画面タイプ -----
		switch ( (PlayerData.BannerInfo.SCENE_ID)m_infoList[infoIdx].scene_id )
		{
	    	//----- 特別企画 -----
		case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:
			// Opens the event screen for the configured type when the event is running or in its
			// follow-up period; a config type outside the five listed does nothing. Otherwise the
			// error dialog opens, and closing it loads the Title scene.
			if(EventDataAccessor.Common.isEventEnable || (!EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isFollowTime)){
				switch(EventDataAccessor.Common.configType)
				{
				case EventDataAccessor.ConfigType.SCORE:
					m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_SCORE );
					break;
				case EventDataAccessor.ConfigType.DRAMA:
					m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_DRAMA );
					break;
				case EventDataAccessor.ConfigType.THEATER:
					m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_SNS );
					break;
				case EventDataAccessor.ConfigType.POINT:
					m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_POINT );
					break;
				case EventDataAccessor.ConfigType.COOP:
					m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_COOP );
					break;
				}
			} else {
				// m_errorDlg is set on this path, because Setting looks it up before building any
				// carousel page.
				m_errorDlg.Open( OnClosedBannerErrorDialog );
			}
			break;
	    	//----- ガチャ -----
		case PlayerData.BannerInfo.SCENE_ID.GACHA:
			//	ガチャpickupIdを渡す
			MenuCommonDisp.GachaIdFromBanner = GetGachaIdByIdx( infoIdx );
			// GachaIdFromBanner is a static value read by the gacha screen; it is 0 when the asset
			// name carries no id.
			m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.GACHA );
			break;
	    	//----- NEWS画面 -----
		case PlayerData.BannerInfo.SCENE_ID.NEWS:
			// A null or empty url opens the banner in the in-app web view; any other url goes to
			// the external browser.
			if(m_infoList[infoIdx].weburl == null || m_infoList[infoIdx].weburl == string.Empty){
				OpenNews(null, m_infoList[infoIdx]);
			}
			else{
				OpenBrowser(m_infoList[infoIdx].weburl);
			}
			break;
			
	    	//----- 新規イベントお知らせ画面 -----
		case PlayerData.BannerInfo.SCENE_ID.EVENT_NOTIFICATION:
			if(m_infoList[infoIdx].weburl == null || m_infoList[infoIdx].weburl == string.Empty){
				OpenEventNotification(null, m_infoList[infoIdx]);
			}
			else{
				OpenBrowser(m_infoList[infoIdx].weburl);
			}
			break;
		// The url is passed to the browser as it is, without the empty check the NEWS case makes.
		case PlayerData.BannerInfo.SCENE_ID.BROWSER:
			OpenBrowser( m_infoList[infoIdx].weburl );
			break;
		// Campaign boost banners follow the same web view or browser rule as NEWS.
		case PlayerData.BannerInfo.SCENE_ID.CAMPAIGN_BOOST_ALL:
		case PlayerData.BannerInfo.SCENE_ID.CAMPAIGN_BOOST_EXP:
		case PlayerData.BannerInfo.SCENE_ID.CAMPAIGN_BOOST_LOVELY:
			if(m_infoList[infoIdx].weburl == null || m_infoList[infoIdx].weburl == string.Empty){
				OpenNews(null, m_infoList[infoIdx]);
			}
			else{
				OpenBrowser(m_infoList[infoIdx].weburl);
			}
			break;
		case PlayerData.BannerInfo.SCENE_ID.DRAMA:
			m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.STORY_MAIN );
			break;
		case PlayerData.BannerInfo.SCENE_ID.NOAH_WALL:
			// OpenNoahWall checks the connection and the offer flag again at tap time and does
			// nothing if either fails.
			OpenNoahWall();
			break;
		case PlayerData.BannerInfo.SCENE_ID.NOAH_WIDGET:
			OpenNoahWidget();
			break;
		case PlayerData.BannerInfo.SCENE_ID.BACKSTAGE:
			m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.BACKSTAGE );
			break;
		case PlayerData.BannerInfo.SCENE_ID.SHOP_ALL_TOP:
			m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.SHOP_ALL_TOP );
			break;
		case PlayerData.BannerInfo.SCENE_ID.MT:
			if(m_infoList[infoIdx].weburl != null || m_infoList[infoIdx].weburl == string.Empty){
				OpenMt(null, m_infoList[infoIdx].weburl);
			}
			break;
		case PlayerData.BannerInfo.SCENE_ID.JEWEL_SHOP:
			m_menuCommonDisp.OpenJewelShopDialog();
			break;
		case PlayerData.BannerInfo.SCENE_ID.ITEM_SHOP:
			m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.ITEM_SHOP );
			break;
		case PlayerData.BannerInfo.SCENE_ID.QUESTIONNARIE:
			OpenQuestinnarie(m_infoList[infoIdx]);
			break;

		case PlayerData.BannerInfo.SCENE_ID.RHYTHM_SELECT:;
			Rhythm.RhythmRamData ram = Singleton<Rhythm.RhythmRamData>.GetInstance();
			// The banner's info_mst_id reaches the rhythm select screen through the RhythmRamData
			// singleton, set before the scene change.
			ram.playMusicalId = m_infoList[infoIdx].info_mst_id;
			m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.SELRHTHM );
			break;
			
		case PlayerData.BannerInfo.SCENE_ID.DREAM_BADGE:
			m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.BADGE_SHOP );
			break;
		}
	}

	private void OpenNoahWall(){
		if(GaiaNoahHandler.instance.mConnectResult != NoahUnity.Noah.ResultState.SUCCESS ) { return ; }
		if ( NoahUnity.Noah.Instance.GetOfferFlag() == false ) { return; }
		Singleton<AppLog>.GetInstance().Log( "OnClick Noah Wall", AppLog.TYPE.INFO );

		string publicId = Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString();
		GaiaNoahHandler.instance.Offer(publicId, NoahUnity.Noah.Orientation.Both);
	}
	/// <summary>
	/// Unlike OpenNoahWall, this checks only the connection result and not the offer flag, and it
	/// opens in landscape.
	/// </summary>
	private void OpenNoahWidget(){
		
		if(GaiaNoahHandler.instance.mConnectResult != NoahUnity.Noah.ResultState.SUCCESS ) { return; }
		
		Singleton<AppLog>.GetInstance().Log( "OnClick Noah Widget", AppLog.TYPE.INFO );
		
		string publicId = Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString();
		GaiaNoahHandler.instance.Widget(publicId, NoahUnity.Noah.Orientation.Landscape);		
		
	}

    	////////////////////////////////////////////////////////////////////////////////////////////////////
    	//	ニュース画面を開く
    	//		
    	//	cb 			= 閉じる時のコールバック
    	////////////////////////////////////////////////////////////////////////////////////////////////////
	private void OpenNews( EventDelegate cb = null, PlayerData.BannerInfo bannerInfo = null )
	{
		m_menuCommonDisp.WebView.OpenUrlFromBannerInfo(bannerInfo, cb);
	}
	
    	////////////////////////////////////////////////////////////////////////////////////////////////////
    	//	広告画面を開く
    	//		
    	//	cb_ 			= 閉じる時のコールバック
    	////////////////////////////////////////////////////////////////////////////////////////////////////
	private void OpenMt( EventDelegate cb_ = null, string url = "" )
	{
		// The close callback is stored on the shared web view before opening, so it replaces
		// whatever callback an earlier opener left there.
		m_menuCommonDisp.WebView.closeCallback	= cb_;
		m_menuCommonDisp.WebView.OpenMt( url );
	}

    	////////////////////////////////////////////////////////////////////////////////////////////////////
    	//	アンケートを開く
    	////////////////////////////////////////////////////////////////////////////////////////////////////
	private void OpenQuestinnarie( PlayerData.BannerInfo bannerInfo )
	{
		// With Noah connected and offering, a questionnaire banner opens the offer wall instead of
		// its web page; otherwise it falls back to the banner's web view.
		bool flgDispNoah = GaiaNoahHandler.instance.mConnectResult == NoahUnity.Noah.ResultState.SUCCESS && NoahUnity.Noah.Instance.GetOfferFlag();
		if (!flgDispNoah) {
			m_menuCommonDisp.WebView.OpenUrlFromBannerInfo(bannerInfo, null);
			return;
		}
		string publicId = Singleton<UserStatus>.GetInstance().playerBasic.publicId;
		GaiaNoahHandler.instance.Offer(publicId, NoahUnity.Noah.Orientation.Both);
	}
	
	
    	////////////////////////////////////////////////////////////////////////////////////////////////////
    	//	イベント情報のお知らせ画面を開く
    	//		
    	//	cb 			= 閉じる時のコールバック
    	////////////////////////////////////////////////////////////////////////////////////////////////////
	private void OpenEventNotification( EventDelegate cb = null, PlayerData.BannerInfo bannerInfo = null )
	{
		m_menuCommonDisp.WebView.OpenUrlFromBannerInfo(bannerInfo, cb);
	}
	
    	////////////////////////////////////////////////////////////////////////////////////////////////////
    	//	URLを選択してブラウザを開く
    	////////////////////////////////////////////////////////////////////////////////////////////////////
	private void OpenBrowser( string url_ )
	{
		Application.OpenURL( url_ );
	}
	
    	////////////////////////////////////////////////////////////////////////////////////////////////////
    	//	エラーダイアログが閉じる時に呼び出す
    	//	※内部接続エラーなのでタイトルへ戻す
    	////////////////////////////////////////////////////////////////////////////////////////////////////
	private void OnClosedBannerErrorDialog()
	{
		// Loads the Title scene by name, leaving the home screen entirely.
		Application.LoadLevel( "Title" );
	}

    //----- 初心者クエストボタン押下 -----
    public void OnClickBeginnerBtn()
    {
        Singleton<ValreTo>.GetInstance().PlaySE( "yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false );
        // The tab type is stored before the fade, so the mission quest screen opens with
        // TabType.Start.
        Singleton<UserStatus>.GetInstance().missionQuestTabType     = MissionQuestData.TabType.Start;
        m_menuCommonDisp.FadeToLoadLevel(  MenuCommonDisp.LEVEL_ID.MISSION_QUEST );
    }
    //----- 期間限定ボタン押下 -----
    public void OnClickFixEventBanner()
    {
        Singleton<ValreTo>.GetInstance().PlaySE( "yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false );
        // The treasure banner takes priority over the event banner; both share one fixed frame.
        if ( m_tresureInfo != null )
		{
			OpenNews(null, m_tresureInfo);
			return;
		}
        //----- 画面タイプ -----
        switch ( (PlayerData.BannerInfo.SCENE_ID)m_eventInfo.scene_id )
        {
        //----- 情報ページ -----
        case PlayerData.BannerInfo.SCENE_ID.EVENT_BEFORE:
            if ( m_eventInfo != null )
            {
                OpenNews(null, m_eventInfo);
            }
            break;
        //----- イベント画面 -----
        case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:
            // Unlike OnClickBanner, this case opens the event screen only while the event itself
            // is enabled; the follow-up period is handled by the EVENT_AFTER case.
            if ( EventDataAccessor.Common.isEventEnable == true )
            {
            	switch(EventDataAccessor.Common.configType)
            	{
            	case EventDataAccessor.ConfigType.SCORE:
	                m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_SCORE );
	                break;
            	case EventDataAccessor.ConfigType.DRAMA:
	                m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_DRAMA );
	                break;
            	case EventDataAccessor.ConfigType.THEATER:
	                m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_SNS );
	                break;
            	case EventDataAccessor.ConfigType.POINT:
	                m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_POINT );
	                break;
            	case EventDataAccessor.ConfigType.COOP:
	                m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_COOP );
	                break;
				default:
					break;
				}
            }
            else if ( m_errorDlg != null )
            {
                // The null check covers a hidden carousel, where Setting never looked the dialog
                // up.
                m_errorDlg.Open( OnClosedBannerErrorDialog );
            }
            break;
        //----- 結果発表ページ -----
        case PlayerData.BannerInfo.SCENE_ID.EVENT_AFTER:
            // Results open the same event screens, but only after the event is disabled and while
            // the follow-up period is on.
            if ( EventDataAccessor.Common.isEventEnable == false && EventDataAccessor.Common.isFollowTime == true )
            {
            	switch(EventDataAccessor.Common.configType)
            	{
            	case EventDataAccessor.ConfigType.SCORE:
	                m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_SCORE );
	                break;
            	case EventDataAccessor.ConfigType.DRAMA:
	                m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_DRAMA );
	                break;
            	case EventDataAccessor.ConfigType.THEATER:
	                m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_SNS );
	                break;
            	case EventDataAccessor.ConfigType.POINT:
	                m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_POINT );
	                break;
            	case EventDataAccessor.ConfigType.COOP:
	                m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_COOP );
	                break;
				default:
					break;
				}
            }
            else if ( m_errorDlg != null )
            {
                m_errorDlg.Open( OnClosedBannerErrorDialog );
            }
            break;
        }
    }
}
