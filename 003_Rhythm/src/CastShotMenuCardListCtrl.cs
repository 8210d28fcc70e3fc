/*
 * Manages one page of card thumbnails: it clones a template thumbnail into a fixed grid, fills the
 * slots from a slice of the card list, starts their texture loads and slides the whole page
 * horizontally with a position tween. CastShotMenuListMain owns two of these pages, calls Setting
 * once on each, then SettingThumbnail, ThumbnailTexLoad and PageIn or PageOut on every page turn.
 * A count of texture loads persists across page turns, and once it is large enough, unused assets
 * are unloaded after a page has slid out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CastShotMenuCardListCtrl : SystemCtrlBase
{

    public enum MOVE_DIRECTION : int
	{	//移動方向
		LEFT = 0,
		RIGHT,
	}

	public CastShotMenuThumbnailCtrl	thumbnailBase;

	public Vector3	topOffset = Vector3.zero;
	public Vector2	cellSize = Vector2.zero;
	public int thumbailLineNum = 1;
	/// <summary>
	/// Position tween shared by PageIn and PageOut; each call overwrites its endpoints and finish
	/// callback, so only the latest slide reports completion.
	/// </summary>
	TweenPosition m_tweenPos;

	/// <summary>
	/// One-shot completion callbacks, cleared after they fire so a later tween finish does not call
	/// them again.
	/// </summary>
	EventDelegate.Callback	m_pageOutCallback = null;
	EventDelegate.Callback	m_pageInCallback = null;

	int	m_pageThumbnailNum;
	List<CastShotMenuThumbnailCtrl>	m_thumbnailCtrlList;
	int	m_loadTexCount;


	//初期化
	public void Setting( CastShotMenuListMain listMain_, int pageThumbnailNum_ )
	{
		m_tweenPos = this.transform.GetSafeComponent<TweenPosition>();
		m_pageThumbnailNum = pageThumbnailNum_;
		m_thumbnailCtrlList = new List<CastShotMenuThumbnailCtrl>();
		for( int i=0; i<m_pageThumbnailNum; i++ )
		{
			GameObject dupThumbnailObj = (GameObject)Instantiate( thumbnailBase.gameObject );
			dupThumbnailObj.transform.parent = thumbnailBase.transform.parent;
			// Slots are laid out column by column: i / thumbailLineNum is the column and i %
			// thumbailLineNum the row, going downward. With 2 rows and a cell of (200, 250), slot
			// 3 sits at topOffset + (200, -250).
			dupThumbnailObj.transform.localPosition = topOffset + new Vector3( (i / thumbailLineNum) * cellSize.x, -((i % thumbailLineNum) * cellSize.y), 0f );
			dupThumbnailObj.transform.localScale = Vector3.one;
			dupThumbnailObj.transform.name = "Thumbnail_" + i;
			CastShotMenuThumbnailCtrl thumbnailCtrl = dupThumbnailObj.transform.GetComponent<CastShotMenuThumbnailCtrl>();
			// Each thumbnail's drag collider is wired to listMain_.ChangePage, so dragging on a
			// thumbnail turns the page.
			thumbnailCtrl.Setting( listMain_.ChangePage, listMain_ );
			m_thumbnailCtrlList.Add( thumbnailCtrl );

			dupThumbnailObj.gameObject.SetActive( true );
		}

		m_loadTexCount = 0;	//テクスチャロード回数カウンタ
	}

	//サムネイルセッティング
	public void SettingThumbnail( List<CardData> tgtDataList_, int pageNum_ )
	{
		// First card index for the page: page 2 with 8 slots starts at card 16, and with 20 cards,
		// slots 4 to 7 find no data and are hidden.
		int idx = (pageNum_ * m_pageThumbnailNum);

		m_tweenPos = this.transform.GetSafeComponent<TweenPosition>();
		for( int i=0; i<m_pageThumbnailNum; i++ )
		{
			int tgtIdx = idx + i;
			CastShotMenuThumbnailCtrl thumbnailCtrl = m_thumbnailCtrlList[i];
			thumbnailCtrl.transform.name = "Thumbnail_" + idx + "_" + i;
			if( tgtIdx >= tgtDataList_.Count )
			{	//指定ページにデータが無ければ非表示
				thumbnailCtrl.SetData( null );
				thumbnailCtrl.gameObject.SetActive( false );
				continue;
			}
			thumbnailCtrl.gameObject.SetActive( true );

			//すでにセットした情報だったらスルー
			if( thumbnailCtrl.CardData == tgtDataList_[tgtIdx] )
			{
				continue;
			}
			thumbnailCtrl.SetData( tgtDataList_[tgtIdx] );
			thumbnailCtrl.SetLoading();

		}
	}

	//サムネイルテクスチャロード
	public void ThumbnailTexLoad()
	{
		for( int i=0; i<m_pageThumbnailNum; i++ )
		{
			CastShotMenuThumbnailCtrl thumbnailCtrl = m_thumbnailCtrlList[i];
			// Skips empty slots and slots already loaded, so only slots that SettingThumbnail put
			// into the loading state start a load.
			if( thumbnailCtrl.CardData == null || thumbnailCtrl.IsLoaded == true )
			{
				continue;
			}
			thumbnailCtrl.LoadTex();
			m_loadTexCount ++;
		}
	}


	//退場アクション
	public void PageOut( MOVE_DIRECTION dire_, EventDelegate.Callback onFinished_ )
	{
		m_pageOutCallback = onFinished_;

		// The slide starts from the current position and moves 1136 units along x, toward the
		// given direction.
		m_tweenPos.from = this.transform.localPosition;
		if( dire_ == MOVE_DIRECTION.LEFT )
		{
			m_tweenPos.to = this.transform.localPosition + new Vector3( -1136f, 0f, 0f );
		}
		else if( dire_ == MOVE_DIRECTION.RIGHT )
		{
			m_tweenPos.to = this.transform.localPosition + new Vector3( 1136f, 0f, 0f );
		}

		m_tweenPos.SetOnFinished( OnFinishedPageOut );
		m_tweenPos.ResetToBeginning();
		m_tweenPos.PlayForward();

	}

	//退場アクション終了
	void OnFinishedPageOut()
	{
		//assetbundle解放チェック
		CheckClearAssetBundle();

		if( m_pageOutCallback != null )
		{
			m_pageOutCallback();
			m_pageOutCallback = null;
		}
	}


	//入場アクション
	public void PageIn( MOVE_DIRECTION dire_, EventDelegate.Callback onFinished_ )
	{
		m_pageInCallback = onFinished_;

		m_tweenPos.from = this.transform.localPosition;
		if( dire_ == MOVE_DIRECTION.LEFT )
		{
			m_tweenPos.to = this.transform.localPosition + new Vector3( -1136f, 0f, 0f );
		}
		else if( dire_ == MOVE_DIRECTION.RIGHT )
		{
			m_tweenPos.to = this.transform.localPosition + new Vector3( 1136f, 0f, 0f );
		}

		m_tweenPos.SetOnFinished( OnFinishedPageIn );
		m_tweenPos.ResetToBeginning();
		m_tweenPos.PlayForward();
	}

	//入場アクション終了
	void OnFinishedPageIn()
	{
		if( m_pageInCallback != null )
		{
			m_pageInCallback();
			m_pageInCallback = null;
		}
	}


	//来訪者ローディングチェック
	public bool CheckFinishLoaded()
	{
		// True only when every slot reports loaded, including hidden slots, which keep whatever
		// state they last had.
		foreach( CastShotMenuThumbnailCtrl thumbnailCtrl in m_thumbnailCtrlList )
		{
			if( thumbnailCtrl.IsLoaded == false )
			{
				return false;
			}
		}
		return true;
	}

	//表示終了後に定期的にAssetBundle解放処理
	void CheckClearAssetBundle()
	{
		//必要回数分テクスチャをロードしていなければ解放しない
		if( m_loadTexCount < 100 )
		{
			return;
		}
		// Unloading runs only after at least 100 loads have been counted since the last unload;
		// the counter then restarts at zero.
		AssetbundleLoader.UnloadUnusedAssets();
		m_loadTexCount = 0;
	}
	
}
