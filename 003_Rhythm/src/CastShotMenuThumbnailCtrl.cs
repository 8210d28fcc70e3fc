/*
 * Holds one thumbnail slot: the card it shows, its texture and a loading indicator. SetData
 * assigns the card, SetLoading marks the slot unloaded and clears the texture, LoadTex starts a
 * load of the card's fileIconS into the texture, and OnFinishedLoadTex marks the slot loaded
 * again. Taps reach CastShotMenuListMain only while the slot is loaded, and drags on the texture's
 * collider go to the page-turn callback.
 */
using UnityEngine;

public class CastShotMenuThumbnailCtrl : MonoBehaviour
{
	bool	is_loaded;
	public bool IsLoaded
	{
		get { return is_loaded; }
	}

	//表示テクスチャ
	UITexture	m_tex;
	Transform	m_load_tex;
	UIButton	m_button;
	CastShotMenuCollider	m_colliderMain;
	CastShotMenuListMain	m_listMain;


	CardData	m_card_data;
	public CardData CardData
	{
		get { return m_card_data; }
	}

	//初期化
	public void Setting( CastShotMenuCollider.DragCallback cb_, CastShotMenuListMain listMain_ )
	{
		m_load_tex = transform.SafeFind( "Loading" );
		m_tex = transform.GetSafeComponent<UITexture>();
		m_button = transform.GetSafeComponent<UIButton>();
		m_colliderMain = m_tex.transform.GetSafeComponent<CastShotMenuCollider>();
		m_colliderMain.SetCallback( cb_ );
		m_listMain = listMain_;

		// A fresh slot counts as loaded, so an unused slot does not hold up CheckFinishLoaded.
		is_loaded = true;
		m_card_data = null;
	}

	//ローディングセット
	public void SetLoading()
	{
		is_loaded = false;
		m_load_tex.gameObject.SetActive( true );
		m_tex.mainTexture = null;
	}

	//対象来訪者データセット
	public void SetData( CardData data_ )
	{
		m_card_data = data_;
	}

	//テクスチャロード
	public void LoadTex()
	{
		// Puts the slot into the loading state even if SetLoading was not called first, so only
		// the completion callback sets is_loaded back to true.
		if( is_loaded == true )
		{
			SetLoading();
		}
		new TextureAssetCallBack( ref m_tex, m_card_data.fileIconS, OnFinishedLoadTex );
	}

	//ボタンスプライトロード終了
	public void OnFinishedLoadTex( UITexture tex_ )
	{
		is_loaded = true;

		m_load_tex.gameObject.SetActive( false );
	}


	//サムネイルタップアクション
	public void OnClickThumnail()
	{
		if( is_loaded == false )
		{
			return;
		}

		m_listMain.OnClickThumbnail( m_card_data );
	}
}
