/*
 * Shows a badge with the count of unclaimed presents on a menu button, and moves to the present
 * box screen when clicked. In Awake it gives RequestCtrl two callbacks. OnRequest masks input and
 * asks RequestManager for the present list and its count. OnFinishedRequest removes the mask, sets
 * IsRequestFinish and fills the badge from the data now held in UserStatus.
 */
using UnityEngine;

/// <summary>
/// プレゼントボタン管理クラス.
/// </summary>
public class BtnPresentMain : MonoBehaviour
{
	public	MenuCommonDisp				menuCommonDisp;								///< メニューの共通状態管理用.
	private	RequestCtrl						m_requestCtrl;								///< リクエスト制御.
	private	GuardMaskCtrl					m_guardMaskCtrl;							///< マスク管理制御.
	private UILabel m_badgePresentLabel; ///< 枚数表示用ラベル.

 /// <summary>
 /// Set true only in OnFinishedRequest, so callers can poll IsRequestFinish to learn when the
 /// present data is in UserStatus.
 /// </summary>
 private bool m_isRequestFinish = false; /// リクエスト完了してるか？


	//! リクエストが完了したか
	public bool IsRequestFinish
	{
		get{ return m_isRequestFinish; }
	}

	//! Awake.
	void Awake()
	{
		this.m_requestCtrl = this.transform.GetSafeComponent<RequestCtrl>();
		this.m_guardMaskCtrl = this.transform.GetSafeComponent<GuardMaskCtrl>();

		// 受信リクエスト.
		this.m_requestCtrl.OrderRequest( this.OnRequest, this.OnFinishedRequest, false );
	}

	// ローカルリクエスト発行.
	private void OnRequest()
	{
		// ガードマスク.
		this.m_guardMaskCtrl.Create( 9999, false );
		// Requests the present list with arguments 0 and 200, then the list count;
		// OnFinishedRequest reads both from UserStatus.
		MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxList( 0, 200 , true, true, true );
		MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum( true, true, true );
	}

	// リクエスト完了コールバック.
	private void OnFinishedRequest()
	{
		m_isRequestFinish = true;

		// ガード削除.
		this.m_guardMaskCtrl.Erase();
	
		int num = 0;
		// When the count is zero or less the badge is left as it is; otherwise only entries in
		// DEFAULT status are counted, e.g. 3 DEFAULT entries out of 5 shows "3".
		if( Singleton<UserStatus>.GetInstance().presentBoxListNum > 0 )
		{
			foreach( var info in Singleton<UserStatus>.GetInstance().presentBoxList )
			{
				// 未受け取りのみ.
				if( info.status == PresentBoxData.STATUS.DEFAULT )
				{
					num ++;
				}
			}

			// バッチ.
			this.transform.SafeFind( "Badge/Label" ).GetSafeComponent<UILabel>().text = num.ToString();
			this.transform.SafeFind( "Badge" ).gameObject.SetActive( true );
		}
	}

	//! ボタン処理.
	public void OnClickButton()
	{
		ValreTo.GetInstance().PlaySE( "yt_03", AdxSoundManager.CueSheetType.COMMON_SE );
		// 画面遷移.
		this.menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.PRESENT_BOX );
	}

}
