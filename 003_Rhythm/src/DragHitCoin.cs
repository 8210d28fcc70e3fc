/*
 * While the left mouse button is held, each frame converts the pointer to world space through the
 * camera on this object's grandparent. It then calls CallHit on the CoinMain of the 2D collider
 * found there, so dragging across coins hits every coin passed over.
 */
using UnityEngine;

public class DragHitCoin : MonoBehaviour
{
	//---------------------------------------
	//  private変数
	//---------------------------------------
	
	//メインカメラ
	private Camera m_uiCam;
	
	//ドラッグ中かどうか
	private bool m_isDrag;
	
	//当たり判定を取る対象のコイン
	private CoinMain m_coin;
	
	//タッチと判定する擬似マウスクリック
	private bool GetMouseButtonDown()
	{
		return Input.GetMouseButtonDown(0);
	}
	
	//タッチを疎外する擬似マウスクリック
	private bool GetMouseButtonUp()
	{
		return Input.GetMouseButtonUp(0);
	}
	
	//マウス位置座標取得
	private Vector3 GetMousePosition()
	{
		Vector3 pos = Input.mousePosition;
		return pos;
	}


	private void Awake()
	{
		// Requires a Camera on the grandparent transform; Update uses it on every dragging frame.
		m_uiCam = transform.parent.parent.GetComponent<Camera>();
	}


	private void Start()
	{
		m_isDrag = false;
	}

	private void Update()
	{
		//マウスボタンが押された
		if (GetMouseButtonDown())
		{
			// The press is checked before the release, so a press and release in the same frame
			// leave dragging on until a later release.
			m_isDrag = true;
		}
		else if (GetMouseButtonUp())
		{
			m_isDrag = false;
		}


		//ドラッグ中でなければ処理を飛ばす
		if (m_isDrag == false){
			return;
		}

		//マウスで指定している座標を画面座標化する
		var mousePosition = (Vector2)m_uiCam.ScreenToWorldPoint(GetMousePosition());
		
		//指定座標上にオブジェクトがいるか判定
		Collider2D hitObject = Physics2D.OverlapPoint(mousePosition);
        if (!hitObject) {
			return;
		}
		
		//座標から放射する
		var hitInfo = Physics2D.Raycast(mousePosition, -Vector2.up);
		if (!hitInfo){
			return;
		}

		GameObject coinObj = hitInfo.collider.gameObject;
        CoinMain coin = coinObj.GetComponent<CoinMain>();
		
		coin.CallHit();
	}
}
