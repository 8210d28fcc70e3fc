/*
 * AlbumThumbnailLoader.cs アルバム画面サムネイル読み込み用
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// アルバム画面サムネイルのフレーム
/// </summary>
public class ThumbnailFrameMain : MonoBehaviour
{
//-------------------------------------------------------
// パブリック変数.
	// なし
	
//-------------------------------------------------------
// プライベート変数.
	/// <summary>
	/// テクスチャ読み込み済み
	/// </summary>
	private bool isLoadTex;
	
//-------------------------------------------------------
// スプライトインスペクタ設定.
	// なし
	
//-------------------------------------------------------
// パブリック関数.
	/// <summary>
	/// テクスチャ読み込み
	/// </summary>
	/// <param name='list_'>リストデータ</param>
	/// <param name='idxTop_'>表示位置情報</param>
	/// <returns>フラグを返します</returns>
	public bool LoadTex(List<ThumbnailBaseMain.AlbumThumbnailData> list_, int idxTop_)
	{
		// 未ロード.
		if (isLoadTex == false) {
			// ループ.
			for (int idx = 0; idx < 3; ++idx) {
				// 表示情報.
				Transform trans;
				// Each frame shows one row of three thumbnails, so row 2 covers list entries 6, 7
				// and 8.
				int idxNow = (idxTop_ * 3) + idx;
				// 非表示.
				if (idxNow >= list_.Count) {
					// Slots past the end of the list hide their back plate, so a short last row
					// shows empty space.
					trans = transform.SafeFind("ThumbnailBack_" + idx);
					trans.gameObject.SetActive(false);
					continue;
				}
				ThumbnailBaseMain.AlbumThumbnailData thumData = list_[idxNow];
				// 未開放.
				if (thumData.isOpen == false) {
					// Locked entries keep the back plate visible and load no texture.
					continue;
				}
				// アイコン情報.
				UITexture texNow;
				trans = transform.SafeFind("Thumbnail_" + idx);
				texNow = trans.GetSafeComponent<UITexture>();
				// テクスチャ読み込み.
				new TextureAssetCallBack(ref texNow, thumData.assetName, OnFinishedLoadTex);
				
				// 設定.
				trans.gameObject.SetActive(true);

				// 秘密設定.
				trans = transform.SafeFind("ThumbnailBack_" + idx);
				// The back plate is hidden only once the thumbnail itself has been activated.
				trans.gameObject.SetActive(false);
			}
			
			// 設定.
			isLoadTex = true;
			
			// True only on the first call; later calls return false until the flag is cleared,
			// which nothing here does.
			return true;
		}
		return false;
	}

	/// <summary>
	/// テクスチャ読み込み終了
	/// </summary>
	/// <param name='tex_'>テクスチャ情報</param>
	public void OnFinishedLoadTex(UITexture tex_)
	{
		// 読み込み中非表示.
		tex_.transform.SafeFind("Loading").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// テクスチャ非表示
	/// </summary>
	public void HideTex()
	{
		// ループ.
		for (int idx = 0; idx < 3; ++idx) {
			// 表示情報.
			Transform trans = transform.SafeFind("ThumbnailBack_" + idx);
			// Acts on the back plates, not the thumbnails, and sets the same flag so a later
			// LoadTex does nothing.
			UITexture tex = trans.GetSafeComponent<UITexture>();
			
			tex.mainTexture = (Texture)Resources.Load("ARPG/Menu/card_blank_transparency");
		}
		
		// 設定.
		isLoadTex = true;
	}
}
