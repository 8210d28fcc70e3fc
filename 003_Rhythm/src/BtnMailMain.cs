/*
 * Plays the common click sound, clears the shared web view's close callback, then calls OpenMt on
 * it with an empty string.
 */
using UnityEngine;

/// <summary>
/// メールボタン管理クラス.
/// </summary>
public class BtnMailMain : MonoBehaviour {

  public MenuCommonDisp menuCommonDisp;								///< メニューの共通情報用.

	//! ボタン処理.
	public void OnClickButton()
	{
		ValreTo.GetInstance().PlaySE( "yt_03", AdxSoundManager.CueSheetType.COMMON_SE );
		menuCommonDisp.WebView.closeCallback = null;
		menuCommonDisp.WebView.OpenMt( string.Empty );
	}
}
