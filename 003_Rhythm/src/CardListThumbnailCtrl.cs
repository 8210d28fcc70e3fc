/*
 * Drives one thumbnail slot in the paged cast list. Setting looks up the child widgets once and
 * wires the drag callback, Clear blanks the slot and shows the loading icon, and SettingTex starts
 * the icon texture load that OnFinishedLoadTexCard later reveals. SettingValue fills the level
 * label and the gauge. Setting must run before Clear and the other setters, since they use the
 * references it caches; CardPageListCtrl calls Setting then Clear on each new copy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャストページリストのサムネイル表示用の動的生成テンプレート管理クラス
/// </summary>
public class CardListThumbnailCtrl : MonoBehaviour
{
	private class KizunaParam
	{
		public int halfIndex;
		public List<int> kizunaList;
	}

	/** 表示内容. */
	public enum VALUE_TYPE
	{
		PRIVATE		//! プライベート.
	}

	public Transform	loadingIcon;
	public Material		revolMaterial;		//ユニークマテリアル
	private UITexture	m_tex;				//サムネイルテクスチャ

	//	情報系
	private UILabel		m_lvLabel;			//レベルラベル

	//	プライベート関連
	private Transform	m_privateBaseTr;	//プライベートベース
	private UISprite	m_privateGageSpr;	//絆ゲージ
	private Transform	m_privateGageLockTr;//ハートマークロック
	private PrivateTopColliderMain	m_colliderMain;	//コライダーメイン

	private GameObject	m_cursorObj;		//! カーソル.
	private GameObject	m_setObj;			//! セット中.

	private Shader		m_defaultShader;	//	シェーダーキャッシュ用

	private KizunaParam	m_kizunaParam;
	public void SetDispActive(bool isDisp_)
	{
		gameObject.SetActive(isDisp_);
	}

	/// <summary>
	/// Needs Setting to have run first, because m_privateBaseTr is only assigned there; the texture
	/// stays hidden until OnFinishedLoadTexCard enables it again.
	/// </summary>
	public void Clear()
	{
		//	表示内容をクリアする
		var idTex = this.transform.SafeFind("CardTex").GetSafeComponent<UITexture>();

		idTex.enabled = false;

		m_privateBaseTr.gameObject.SetActive( false );

		if (loadingIcon != null)
		{
			var idLoadingIcon = loadingIcon.gameObject;
			idLoadingIcon.SetActive(true);
		}
	}

	/// <summary>
	/// Runs only once per instance: once m_tex is cached, later calls return without finding
	/// children again or replacing the drag callback. m_defaultShader is taken here so SettingTex
	/// can restore it after a REVOL material was used.
	/// </summary>
	public void Setting( PrivateTopColliderMain.DragCallback cb_ )
	{
		if( m_tex != null )
			return;

 		m_tex = this.transform.SafeFind("CardTex").GetSafeComponent<UITexture>();
		m_defaultShader = m_tex.shader;

		m_lvLabel = this.transform.SafeFind("CardInfoBase/LvNumLabel").GetSafeComponent<UILabel>();
		m_privateBaseTr = this.transform.SafeFind( "ValueBase/PrivateBase" );
		m_privateGageSpr = m_privateBaseTr.SafeFind( "GageBackSpr/GageSpr" ).GetSafeComponent<UISprite>();
		m_privateGageLockTr = m_privateBaseTr.SafeFind( "GageBackSpr/GageLockSpr" );
		m_colliderMain = (m_tex.transform).GetSafeComponent<PrivateTopColliderMain>();
		m_colliderMain.SetCallback( cb_ );

		m_cursorObj = this.transform.SafeFind( "CursorSpr" ).gameObject;
		m_setObj = this.transform.SafeFind( "SetSpr" ).gameObject;
	}

	/** 画像設定. */
	public void SettingTex(CardData card_)
	{
		// A null card leaves the slot as Clear left it, with the loading icon still shown.
		if( card_ == null )
		{
			return;
		}

		//	Rev覚醒カードかどうかを調べる
		if (card_.AwakeState == CardData.AWAKE_STATE.REVOL)
		{	//	ユニークマテリアルを使用する
			m_tex.material = revolMaterial;
		}
		else
		{	//	通常アイコンの表示
			//	シェーダーをキャッシュしていたものに戻す(Rev覚醒カード対応)
			m_tex.material = null;
			m_tex.shader = m_defaultShader;
		}
		// The texture is loaded into m_tex with OnFinishedLoadTexCard passed as the callback,
		// which hides the loading icon and enables the texture.
		new TextureAssetCallBack(ref m_tex, card_.fileIconM, OnFinishedLoadTexCard);
	}

	public void SettingValue(VALUE_TYPE type_, CardData card_)
	{
		if( card_ == null )
		{
			return;
		}

		m_lvLabel.text = card_.levelNum.ToString ();

		switch( type_ )
		{
		case VALUE_TYPE.PRIVATE:
			SetValuePrivate( card_ );
			break;
		}
	}

	//==----------------------------------------------------==//
	#region プライベート関連
	//==----------------------------------------------------==//
	private void SetValuePrivate(CardData card_)
	{
		m_privateBaseTr.gameObject.SetActive( true );

		// An awake value of 0 or below shows the lock over the gauge; 1 or more hides it.
		if( card_.awake < 1 )
		{	//	LOCKアイコン表示
			m_privateGageLockTr.gameObject.SetActive( true );
		}
		else
		{	//	LOCKアイコン非表示
			m_privateGageLockTr.gameObject.SetActive( false );
		}

		//	絆ゲージの設定
		float scale = Singleton<ValreTo>.GetInstance().GetKizunaGageScale(card_);
		// Only x is scaled, so a scale of 0.5 draws the gauge at half its full width while y and z
		// stay at 1.
		m_privateGageSpr.transform.localScale = new Vector3( scale, 1.0f, 1.0f );
	}
	//==----------------------------------------------------==//
	#endregion
	//==----------------------------------------------------==//


	private void OnFinishedLoadTexCard(UITexture tex_)
	{
		if( loadingIcon != null )
		{
			loadingIcon.gameObject.SetActive( false );
		}

		//	表示
		tex_.enabled = true;
	}

	/// <summary>
	/// SetDispCursor and SetDispSetMark toggle overlay objects cached in Setting; CardPageListCtrl
	/// switches them per slot index.
	/// </summary>
	public void SetDispCursor( bool isDisp_ )
	{
		m_cursorObj.SetActive( isDisp_ );
	}

	public void SetDispSetMark( bool isDisp_ )
	{
		m_setObj.SetActive( isDisp_ );
	}
}
