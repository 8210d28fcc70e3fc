/*
 * Builds a horizontal row of campaign boost buttons, one for each entry in the user's campaign
 * boost list. Clicking a button opens a web view for that boost. Setting() clears the old buttons
 * and rebuilds the row. Each button's name holds its list index, and OnClickButton() reads that
 * name back to find the matching boost entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampaignBoostController : MonoBehaviour {
	
	// 概要
	// キャンペーンブーストを動的追加させる
	
	// パブリック変数
	public GameObject	[] m_boostBtnPrefab;	// キャンペーンブーストのプレハブ
    public MenuCommonDisp m_menuCommonDisp;		// ニュース詳細表示

	// プライベート変数
	private List<Vector2> iconPos;		// ブースト設置座標

	// 初期化
	public void Setting() {
		// The list is rebuilt on every call, so iconPos[i] always matches the i-th button created
		// below.
		iconPos = new List<Vector2>();
		
		// 追加済みボタンを削除
		foreach( Transform trans in this.transform ) {
			// Removes buttons from an earlier Setting() call so that repeated calls do not stack
			// duplicate rows.
			Destroy( trans.gameObject ); 
		}
		
		// ブースト登録が無いならここで終了
		if( Singleton<UserStatus>.GetInstance().campaignBoostData == null ) {
			return;
		}
		
		// ブーストアイコン追加
		for( int i = 0; i < Singleton<UserStatus>.GetInstance().campaignBoostData.Count; i++ ) {
			
			// ブーストアイコン追加
			iconPos.Add( new Vector2( 47.5f + ( 95 * i ), -17.0f ) );
			
			PlayerData.CampaignBoostData bd = Singleton<UserStatus>.GetInstance().campaignBoostData[ i ];
			
			// Buttons are spaced 95 units apart, starting at x=47.5. For example, i=0 sits at 47.5
			// and i=2 at 237.5. The prefab is picked by bd.type - 1, so type 1 uses the first
			// prefab, and type must stay within 1..m_boostBtnPrefab.Length.
			GameObject boostBtn = (GameObject)Instantiate( m_boostBtnPrefab[ bd.type - 1 ] );
			boostBtn.transform.parent = this.transform;
			boostBtn.transform.localPosition = iconPos[ i ];
			boostBtn.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			// The index is stored as the object name because OnClickButton parses it back to look
			// up the boost entry.
			boostBtn.name = i.ToString();
			
			// クリック処理を追加( 画像クリックにより画像非表示になってしまうため、非表示の上位のNullを使用する )
			UIButtonCustom obj = boostBtn.transform.SafeFind( "Null" ).GetSafeComponent<UIButtonCustom>();
			// Clears any handlers that came with the prefab, so each click calls OnClickButton
			// exactly once.
			obj.onClick.Clear();
			EventDelegate.Add(obj.onClick, OnClickButton);
		}
		
		this.gameObject.SetActive( true );
	}
	
	// ブーストボタンクリック
	public void OnClickButton() {
		// ニュース表示
		int megaphoneIdx = int.Parse( UIButtonCustom.current.transform.parent.name );
	    // The clicked component sits on the child "Null", so its parent is the button root, whose
	    // name is the boost index.
	    OpenNews( null, Singleton<UserStatus>.GetInstance().campaignBoostData[megaphoneIdx]);
	}
	
    /// <summary>
    /// With no boost data, opens the news index. Otherwise it prefers the boost's own info page. If
    /// that is empty, it uses the detail page for url_info when url_info &gt; 0, or else falls back
    /// to the index.
    /// </summary>
    private void OpenNews(EventDelegate cb = null, PlayerData.CampaignBoostData campaignBoostData = null)
    {
        bool isExternal = false;
        string url;

        if (campaignBoostData == null)
        {
            url = WebViewWindow.CreateAccessURL("news_info/index/");
        }
        else
        {
            url = WebViewWindow.CreateMtInfoURL(campaignBoostData.info_mt_html);
            if (string.IsNullOrEmpty(url))
            {
                url = campaignBoostData.url_info > 0
                    ? WebViewWindow.CreateAccessURL( "news_info/detail_single/", "info_mst_id=" + campaignBoostData.url_info)
                    : WebViewWindow.CreateAccessURL("news_info/index/");
            }
            else
            {
                // Only the URL built from info_mt_html is opened as external. Both news_info
                // fallbacks stay internal.
                isExternal = true;
            }
        }

		// When cb is null, as it is from OnClickButton, any earlier close callback is cleared.
		m_menuCommonDisp.WebView.closeCallback = cb;
		m_menuCommonDisp.WebView.OpenURL( url, isExternal );
    }
}
