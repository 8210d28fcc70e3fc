/*
 * Runs the paged card list: it shows the card data held by CastShotMenuBaseMain, pageThumbnailNum
 * cards per page. Two page controllers are double-buffered: on a turn, the current page slides
 * out, the index flips so the other page becomes current, and that page is refilled and slides in
 * from the opposite side, with textures loaded only after it arrives. Turns come from drags on the
 * collider plane or on thumbnails and from the arrow buttons, and a guard mask blocks input while
 * a turn runs. Tapping a loaded thumbnail checks camera permission, then fades to the AR view for
 * that card.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CastShotMenuListMain : SystemCtrlBase
{

	public int	pageThumbnailNum = 8;

	CastShotMenuController	m_controller;
	CastShotMenuBaseMain	m_baseMain;
	/// <summary>
	/// Always two entries; m_pageListCurrentIdx picks the page on screen and PageListCacheIdx picks
	/// the other.
	/// </summary>
	CastShotMenuCardListCtrl[]	m_pageListCtrlList;
	int		m_pageListCurrentIdx;
	int		m_pageNo;
	int		m_prev_pageNo;
	/// <summary>
	/// Zero-based index of the last page.
	/// </summary>
	int		m_pageMax;
	TweenAlpha	m_tweenAlpha;
	/// <summary>
	/// Set only when the open fade finishes, not when it starts.
	/// </summary>
	bool	m_isOpen;
	CastShotMenuCollider	m_colliderMain;
	UILabel	m_pageLabel;
	Transform	m_allowLTr;
	Transform	m_allowRTr;


	//キャッシュ用インデックス
	int PageListCacheIdx
	{
		get	{
			return ( m_pageListCurrentIdx == 0 ? 1 : 0 );
		}
	}

	//現在ページ
	CastShotMenuCardListCtrl CurrentPageCtrlList
	{
		get
		{
			return m_pageListCtrlList[m_pageListCurrentIdx];
		}
		set
		{
			m_pageListCtrlList[m_pageListCurrentIdx] = value;
		}
	}

	//キャッシュページ
	CastShotMenuCardListCtrl CachePageCtrlList
	{
		get
		{
			return m_pageListCtrlList[PageListCacheIdx];
		}
		set
		{
			m_pageListCtrlList[PageListCacheIdx] = value;
		}
	}


	//初期化
	public void Setting()
	{
		m_controller = this.Controller<CastShotMenuController>();
		m_baseMain = this.SceneMainComponent<CastShotMenuBaseMain>();

		m_pageListCtrlList = new CastShotMenuCardListCtrl[2];
		m_pageListCurrentIdx = 0;
		CurrentPageCtrlList = transform.SafeFind( "CardPageListBase_0" ).GetSafeComponent<CastShotMenuCardListCtrl>();
		CurrentPageCtrlList.Setting( this, pageThumbnailNum );
		CachePageCtrlList = transform.SafeFind( "CardPageListBase_1" ).GetSafeComponent<CastShotMenuCardListCtrl>();
		CachePageCtrlList.Setting( this, pageThumbnailNum );

		m_pageLabel = transform.SafeFind( "UIBase/PageNoLabel" ).GetSafeComponent<UILabel>();
		m_pageNo = 0;
		m_prev_pageNo = 0;

		m_allowLTr = transform.SafeFind( "UIBase/AllowLBtn" );
		m_allowLTr.gameObject.SetActive( false );
		m_allowRTr = transform.SafeFind( "UIBase/AllowRBtn" );
		m_allowRTr.gameObject.SetActive( false );

		m_colliderMain = transform.SafeFind( "ColliderPlane" ).GetSafeComponent<CastShotMenuCollider>();
		m_colliderMain.SetCallback( ChangePage );

		// Integer division of the last card index: 17 cards at 8 per page gives 16 / 8 = 2, so
		// pages 0 to 2 and the label reads 1/3. With no cards, -1 / 8 truncates to 0, giving a
		// single page.
		m_pageMax = (m_baseMain.DataList.Count - 1) / pageThumbnailNum;
		m_pageLabel.text = string.Empty + (m_pageNo+1) + "/" + (m_pageMax+1);
		// The left arrow stays hidden on the first page; the right arrow is shown only if a later
		// page exists.
		if( m_pageNo == m_pageMax )
		{
			m_allowRTr.gameObject.SetActive( false );
		}
		else
		{
			m_allowRTr.gameObject.SetActive( true );
		}

		m_tweenAlpha = transform.GetSafeComponent<TweenAlpha>();
	}

	//入場アクション
	public void Open( float dulation_=0.3f )
	{
		// Ignored once the fade has completed; while the fade is still running, m_isOpen is false.
		if( m_isOpen == true ) return;

		this.gameObject.SetActive( true );

		m_tweenAlpha.duration = dulation_;
		m_tweenAlpha.from = 0f;
		m_tweenAlpha.to = 1f;
		m_tweenAlpha.SetOnFinished( OnFinishedOpenTweener );
		m_tweenAlpha.ResetToBeginning();
		m_tweenAlpha.PlayForward();
	}

	//入場アクション終了
	void OnFinishedOpenTweener()
	{
		m_isOpen = true;

		SettingList();
	}


	//入場アクション終了後レジストセットアップ
	void SettingList()
	{
		//データが0枚だったらダイアログ表示で終了
		if( m_baseMain.DataList.Count <= 0 )
		{
			// With no cards, no page is built; a dialog is shown instead, and both of its buttons
			// leave the scene through OnClickBtnToMoveFront.
			this.DialogBuilder().PartsAllActive( false )
				.PartsActive<UISprite>( "DialogBaseSpr", true ).ChangeSpriteSize( "DialogBaseSpr", new Vector2( 680f, 320f ) ) 
				.PartsActive<UILabel>( "TitleBaseLabel", true ).ChangeLabel( "TitleBaseLabel", "キャスト不在" ).ChangePos<UILabel>( "TitleBaseLabel", new Vector3( 0f, 150f, 0f ) )
				.PartsActive<UILabel>( "MessageBaseLabel", true ).ChangeLabel( "MessageBaseLabel", "設定できるキャストを所持していません" ).ChangePos<UILabel>( "MessageBaseLabel", new Vector3( 0f, 25f, 0f ) )
				// OKボタンは専用の関数でクローズ
				.PartsActive<UIButtonCustom>( "DecideBtn", true ).ChangePos<UIButtonCustom>( "DecideBtn", new Vector3( 0f, -110f, 0f ) )
				// CloseBtnはすでにあるのを利用
				.PartsActive<UIButtonCustom>( "CloseBtn", true ).ChangePos<UIButtonCustom>( "CloseBtn", new Vector3( 327f, 144f, 0f ) )
				.Open( 0f );

			EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>( "DecideBtn" ).onClick, OnClickBtnToMoveFront );
			EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>( "CloseBtn" ).onClick, OnClickBtnToMoveFront );

			return;
		}

		// The first page is placed at the origin without a slide, and its textures start loading
		// right away.
		CreatePageList( false );

		CurrentPageCtrlList.gameObject.SetActive( true );
	}

	//戻りボタンアクション
	void OnClickBtnToMoveFront()
	{
		m_controller.OnClickReturn();
		this.DialogBuilder().Close();
	}


	//ページリスト生成
	public void CreatePageList( bool isPageIn=false, CastShotMenuCardListCtrl.MOVE_DIRECTION dire_=CastShotMenuCardListCtrl.MOVE_DIRECTION.LEFT )
	{
		// Always works on the current page, so ChangePage flips the buffers before calling this.
		GameObject tgtObj = CurrentPageCtrlList.gameObject;
		if( isPageIn == false )
		{
			tgtObj.transform.localPosition = Vector3.zero;
		}
		else
		{
			if( dire_ == CastShotMenuCardListCtrl.MOVE_DIRECTION.LEFT )
			{
				// A LEFT turn brings the new page in from +1136, and the LEFT PageIn tween moves
				// it back to 0; RIGHT mirrors this from -1136.
				tgtObj.transform.localPosition = new Vector3( 1136f, 0f, 0f );
			}
			else if( dire_ == CastShotMenuCardListCtrl.MOVE_DIRECTION.RIGHT )
			{
				tgtObj.transform.localPosition = new Vector3( -1136f, 0f, 0f );
			}
		}

		if( isPageIn == false )
		{
			CurrentPageCtrlList.SettingThumbnail( m_baseMain.DataList, m_pageNo );
			CurrentPageCtrlList.ThumbnailTexLoad();
		}
		else
		{
			// A sliding page does not load textures here; OnFinishedPageInReset loads them after
			// the slide ends.
			CurrentPageCtrlList.SettingThumbnail( m_baseMain.DataList, m_pageNo );
			if( dire_ == CastShotMenuCardListCtrl.MOVE_DIRECTION.LEFT )
			{
				CurrentPageCtrlList.PageIn( CastShotMenuCardListCtrl.MOVE_DIRECTION.LEFT, OnFinishedPageInReset );
			}
			else if( dire_ == CastShotMenuCardListCtrl.MOVE_DIRECTION.RIGHT )
			{
				CurrentPageCtrlList.PageIn( CastShotMenuCardListCtrl.MOVE_DIRECTION.RIGHT, OnFinishedPageInReset );
			}
		}
	}


	//ページ遷移
	public void ChangePage( CastShotMenuCardListCtrl.MOVE_DIRECTION dire_ )
	{
		// LEFT means the next page and RIGHT the previous one, matching a leftward or rightward
		// drag; turns past either end return before the guard mask is shown.
		if( dire_ == CastShotMenuCardListCtrl.MOVE_DIRECTION.LEFT && m_pageNo >= m_pageMax )
		{
			return;
		}
		else if( dire_ == CastShotMenuCardListCtrl.MOVE_DIRECTION.RIGHT && m_pageNo == 0 )
		{
			return;
		}

		// Blocks input during the turn; OnFinishedPageIn removes the mask under the same
		// ChangePage tag.
		DispGuardMaskLayer( true, 1f/255f, "ChangePage" );


		if( dire_ == CastShotMenuCardListCtrl.MOVE_DIRECTION.LEFT )
		{
			// Example: on page 0 of 0 to 2, LEFT gives page 1, the label reads 2/3, and both
			// arrows are shown.
			m_pageNo ++;
			m_prev_pageNo = m_pageNo - 1;
		}
		else if( dire_ == CastShotMenuCardListCtrl.MOVE_DIRECTION.RIGHT )
		{
			m_pageNo --;
			m_prev_pageNo = m_pageNo + 1;
		}
		m_pageLabel.text = string.Empty + (m_pageNo+1) + "/" + (m_pageMax+1);
		if( m_pageNo == 0 )
		{
			m_allowLTr.gameObject.SetActive( false );
		}
		else
		{
			m_allowLTr.gameObject.SetActive( true );
		}
		if( m_pageNo == m_pageMax )
		{
			m_allowRTr.gameObject.SetActive( false );
		}
		else
		{
			m_allowRTr.gameObject.SetActive( true );
		}

		//退場アクション
		CurrentPageCtrlList.PageOut( dire_, OnFinishedPageOut );
		// PageOut has already started on the outgoing page, so after the flip it is the cache
		// page, and CreatePageList fills and slides in the other page.
		FlipPageCtrlList();
		CreatePageList( true, dire_ );
		CurrentPageCtrlList.gameObject.SetActive( true );
		// Both pages stay active while one slides out and the other slides in; OnFinishedPageOut
		// hides the cache page afterwards.
		CachePageCtrlList.gameObject.SetActive( true );

	}

	//ページ遷移入場終了
	void OnFinishedPageIn()
	{
		DispGuardMaskLayer( false, 0.5f, "ChangePage" );
	}

	//ページ遷移入場終了
	void OnFinishedPageInReset()
	{
		CurrentPageCtrlList.ThumbnailTexLoad();
		OnFinishedPageIn();
	}

	//ページ遷移退場終了
	void OnFinishedPageOut()
	{
		// At this point the cache page is the one that just slid out, because the flip happened
		// right after PageOut began.
		CachePageCtrlList.gameObject.SetActive( false );
	}

	//ページリストのフリップ処理
	void FlipPageCtrlList()
	{
		m_pageListCurrentIdx = ( m_pageListCurrentIdx == 0 ? 1 : 0 );
		return;
	}



	//来訪者ローディングチェック
	public bool CheckFinishLoaded()
	{
		// True only when both pages, the cached one included, report that all their slots are
		// loaded.
		foreach( CastShotMenuCardListCtrl ctrl_ in m_pageListCtrlList )
		{
			if( ctrl_.CheckFinishLoaded() == false )
			{
				return false;
			}
		}
		return true;
	}



	//サムネイルクリック
	public void OnClickThumbnail( CardData data_ )
	{
		// Without camera permission, a tap only re-runs the check, which refreshes the
		// controller's cached flag and prompts if needed.
		if (!m_controller.HasCameraPermission)
		{
			//パーミッションダイアログを開く
			m_controller.PermissionCheck();
			return;
		}

		//描画時にカメラの挙動が変になるので、描画終了を待ってAR表示基底を開く
		m_baseMain.BeginGuardFadeOut( 0.5f, Color.white, delegate() { m_baseMain.ARbase.Open(); StartCoroutine( "FadeIn" ); } );
		// The card is handed to the AR view at once, before the fade-out callback opens that view.
		m_baseMain.ARbase.SetCardData( data_ );
	}
	/// <summary>
	/// Started by name from the fade-out callback, so that string must match this method; it waits
	/// 0.16 seconds, then fades back in.
	/// </summary>
	private IEnumerator FadeIn()
	{
		yield return new WaitForSeconds( 0.16f );
		m_baseMain.BeginGuardFadeIn( 0.5f, Color.white, null );
	}

	//左ボタン
	public void OnClickBtnAllowL()
	{
		// The left arrow goes to the previous page, which ChangePage calls RIGHT.
		ChangePage( CastShotMenuCardListCtrl.MOVE_DIRECTION.RIGHT );
	}
	//右ボタン
	public void OnClickBtnAllowR()
	{
		ChangePage( CastShotMenuCardListCtrl.MOVE_DIRECTION.LEFT );
	}
}
