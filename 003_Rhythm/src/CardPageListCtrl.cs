/*
 * Owns one page of thumbnail slots for the cast list and slides it on and off screen.
 * CreateListBase clones thumbnailBase into a fixed grid of slots once. SettingThumbnail and
 * SettingTex then map a page number onto the shared data list, filling values and starting texture
 * loads. PageOut and PageIn tween the page 1136 units sideways and run the caller's callback when
 * the tween ends; PageOut also blanks the slots and unloads unused assets once enough textures
 * have been requested. Indices given to the cursor and set-mark methods are slot positions on the
 * page, not indices into the full list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardPageListCtrl : SystemCtrlBase
{
	public CardListThumbnailCtrl thumbnailBase;

	public Vector3 topOffset = new Vector3();
	public Vector2 cellSize = new Vector2();
	//サムネイの配置を行に対してしている行数
	public int thumbailLineNum = 1;

	private TweenPosition m_tweenPos;
	private EventDelegate.Callback		m_pageOutCallback;
	private EventDelegate.Callback		m_pageInCallback;

	public enum MOVE_DIRECTION
	{
		LEFT,
		RIGHT
	}

	/// <summary>
	/// Slots per page, fixed by CreateListBase and used as the page stride, so page p starts at
	/// data index p * m_pageThumbnailNum.
	/// </summary>
	private int													m_pageThumbnailNum;
	private List<CardListThumbnailCtrl>							m_thumbnailCtrlList;

	/// <summary>
	/// Counts texture loads started since the last unload; CheckClearAssetBundle resets it to 0.
	/// </summary>
	private	int													m_loadTexCount;

	/// <summary>
	/// Rebuilt by each SettingThumbnail call with only the entries shown on the current page, in
	/// slot order.
	/// </summary>
	private List<PrivateTopBaseMain.PRIVATE_CAST_DATA>			m_pageDataList;
	public List<PrivateTopBaseMain.PRIVATE_CAST_DATA> PageDataList{ get{ return m_pageDataList; } }

	private List<CardData>										m_pageCardList;
	public List<CardData> PageCardList{ get{ return m_pageCardList; } }

	public void CreateListBase( PrivateTopListMain listMain_, int pageThumbnailNum_ )
	{
		m_tweenPos = this.transform.GetSafeComponent<TweenPosition>();

		m_pageThumbnailNum = pageThumbnailNum_;
		m_thumbnailCtrlList = new List<CardListThumbnailCtrl>();
		for( int i = 0; i < m_pageThumbnailNum; ++i )
		{
			var idThumbnailObj = (GameObject)UnityEngine.Object.Instantiate(thumbnailBase.gameObject);
			idThumbnailObj.transform.parent = thumbnailBase.transform.parent;
			// Slots fill columns top to bottom: with thumbailLineNum 2, slot 0 sits at topOffset,
			// slot 1 one cell down, slot 2 one cell right, slot 3 right and down; negative y moves
			// down.
			idThumbnailObj.transform.localPosition = topOffset
			                                         + new Vector3( i / thumbailLineNum * cellSize.x, -( i % thumbailLineNum * cellSize.y ), 0 );
			idThumbnailObj.transform.localScale = Vector3.one;
			idThumbnailObj.transform.name = "Thumbnail_" + i;

			CardListThumbnailCtrl idThumbnailCtrl = idThumbnailObj.transform.GetComponent<CardListThumbnailCtrl>();
			// Setting must come before Clear, which uses references Setting caches; drags on every
			// slot are routed to listMain_.ChangePage.
			idThumbnailCtrl.Setting( listMain_.ChangePage );
			idThumbnailCtrl.Clear();
			m_thumbnailCtrlList.Add(idThumbnailCtrl);
			
			idThumbnailObj.gameObject.SetActive( true );
		}
		m_loadTexCount = 0;
	}

	public void ClearThumbnailAll()
	{
		foreach( CardListThumbnailCtrl thumb in m_thumbnailCtrlList )
		{
			thumb.Clear();
		}
	}

	public void ClearThumbnailActiveAll()
	{
		foreach( CardListThumbnailCtrl thumb in m_thumbnailCtrlList )
		{
			thumb.SetDispActive( false );
		}
	}

	public void SettingTex( List<PrivateTopBaseMain.PRIVATE_CAST_DATA> tgtDataList_, int pageNum_ )
	{
		// Example: with 8 slots per page, page 2 starts at index 16; with 20 entries only slots 0
		// to 3 get textures and the loop stops at slot 4.
		var idCardIndex = pageNum_ * m_pageThumbnailNum;

		for( int i=0; i<m_pageThumbnailNum; ++i )
		{
			if( idCardIndex + i >= tgtDataList_.Count )
			{	//	引用オーバー
				break;
			}

			CardListThumbnailCtrl idCtrl = m_thumbnailCtrlList[ i ];

			int idx = idCardIndex + i;

			//	引用オーバーしていない分だけ更新
			idCtrl.SettingTex( tgtDataList_[idx].cardData );
			m_loadTexCount++;
		}
	}

	public void SettingThumbnail(CardListThumbnailCtrl.VALUE_TYPE type_, List<PrivateTopBaseMain.PRIVATE_CAST_DATA> tgtDataList_, int pageNum_)
	{
		var idCardIndex = pageNum_ * m_pageThumbnailNum;

		m_tweenPos = this.transform.GetSafeComponent<TweenPosition>();

		m_pageDataList = new List<PrivateTopBaseMain.PRIVATE_CAST_DATA>();
		m_pageCardList = new List<CardData>();

		for( int i=0; i<m_pageThumbnailNum; ++i )
		{
			CardListThumbnailCtrl idCtrl = m_thumbnailCtrlList[ i ];
			// Once the page runs past the end of the list every later slot does too, so hidden
			// slots are always at the tail and an index into m_pageDataList equals the slot index.
			if( idCardIndex + i >= tgtDataList_.Count )
			{	//	引用オーバー
				idCtrl.SetDispActive( false );
				continue;
			}

			var idObj = m_thumbnailCtrlList[ i ].gameObject;
			// The name carries the page's first data index and the slot, for example
			// Thumbnail_16_3.
			idObj.transform.name = "Thumbnail_" + idCardIndex + "_" + i;

			int idx = idCardIndex + i;

			idCtrl.SetDispActive( true );
			idCtrl.SettingValue( type_, tgtDataList_[ idx ].cardData );
			m_pageDataList.Add( tgtDataList_[ idx ] );
			m_pageCardList.Add( tgtDataList_[ idx ].cardData );
			idObj.gameObject.SetActive( true );
		}

		gameObject.SetActive( true );
	}

	public void PageOut( MOVE_DIRECTION dire_, EventDelegate.Callback onFinished_ )
	{
		// The callback is kept until the tween finishes; OnFinishedPageOut runs it at most once
		// and then clears it.
		m_pageOutCallback = onFinished_;

		m_tweenPos.from = this.transform.localPosition;
		switch( dire_ )
		{
		case MOVE_DIRECTION.LEFT:
			// The target is relative to the current position, so each page-out moves the page a
			// further 1136 units from wherever it stands.
			m_tweenPos.to = this.transform.localPosition + new Vector3( -1136.0f, 0.0f, 0.0f );
			break;
			
		case MOVE_DIRECTION.RIGHT:
			m_tweenPos.to = this.transform.localPosition + new Vector3( 1136.0f, 0.0f, 0.0f );
			break;
		}

		m_tweenPos.SetOnFinished( OnFinishedPageOut );
		//TwwenPosition.Sample()を Play()より前で使うとFrom値を返すのでこの場合でも戻す
		m_tweenPos.ResetToBeginning();
		m_tweenPos.PlayForward();
	}

	private void OnFinishedPageOut()
	{
		// With no pending callback a finish event neither clears the slots nor touches assets.
		if( m_pageOutCallback != null )
		{
			// Slots are blanked, and assets possibly unloaded, before the caller's callback runs.
			ClearThumbnailAll();

			//	アセットバンドル削除
			CheckClearAssetBundle();

			m_pageOutCallback();
			m_pageOutCallback = null;
		}
	}

	public void PageIn( MOVE_DIRECTION dire_, EventDelegate.Callback onFinished_ )
	{
		// Uses its own callback field, so a pending page-out callback is not overwritten; only the
		// tween's finish handler is switched to OnFinishedPageIn.
		m_pageInCallback = onFinished_;
		
		m_tweenPos.from = this.transform.localPosition;
		switch( dire_ )
		{
		case MOVE_DIRECTION.LEFT:
			m_tweenPos.to = this.transform.localPosition + new Vector3( -1136.0f, 0.0f, 0.0f );
			break;
			
		case MOVE_DIRECTION.RIGHT:
			m_tweenPos.to = this.transform.localPosition + new Vector3( 1136.0f, 0.0f, 0.0f );
			break;
		}
		
		m_tweenPos.SetOnFinished( OnFinishedPageIn );
		//TwwenPosition.Sample()を Play()より前で使うとFrom値を返すのでこの場合でも戻す
		m_tweenPos.ResetToBeginning();
		m_tweenPos.PlayForward();
	}
	
	private void OnFinishedPageIn()
	{
		if( m_pageInCallback != null )
		{
			m_pageInCallback();
			m_pageInCallback = null;
		}
	}

	private void CheckClearAssetBundle()
	{
		//	規定数ロードしてたら削除処理を行う
		if( m_loadTexCount < 100 )
			return;

		AssetbundleLoader.UnloadUnusedAssets();
		m_loadTexCount = 0;
	}

	public void ClearSelectCursor()
	{
		foreach( CardListThumbnailCtrl thumb in m_thumbnailCtrlList )
		{
			thumb.SetDispCursor(false);
		}
	}

	public void ClearSetMark()
	{
		foreach( CardListThumbnailCtrl thumb in m_thumbnailCtrlList )
		{
			thumb.SetDispSetMark(false);
		}
	}

	/// <summary>
	/// idx_ is a slot index on this page; with isOtherClear_ every other cursor is hidden first, so
	/// only idx_ can remain shown.
	/// </summary>
	public void SetActiveSelectCursor( int idx_, bool isDisp_, bool isOtherClear_=false )
	{
		if( isOtherClear_ )
			ClearSelectCursor();

		m_thumbnailCtrlList[ idx_ ].SetDispCursor( isDisp_ );
	}

	public void SetActiveSetMark( int idx_, bool isDisp_, bool isOtherClear_=false )
	{
		if( isOtherClear_ )
			ClearSetMark();

		m_thumbnailCtrlList[ idx_ ].SetDispSetMark( isDisp_ );
	}
}
