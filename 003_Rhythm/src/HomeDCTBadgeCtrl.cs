/*
 * Shows the child "Badge" object at start when CastTreeMenuBaseMain.CheckBadgeDCTCollection
 * returns true; otherwise the badge is left as it is.
 */
using UnityEngine;

public class HomeDCTBadgeCtrl : MonoBehaviour
{
	Transform m_badge;

	private void Awake()
	{
		m_badge = transform.SafeFind( "Badge" );
	}

	void Start()
	{
		//未解放のDCTが無ければチェック処理を抜けます
		bool check = CastTreeMenuBaseMain.CheckBadgeDCTCollection();
		if( !check ){
			return;
		}

		m_badge.gameObject.SetActive( true );

	}
}
