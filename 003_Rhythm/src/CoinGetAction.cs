/*
 * Animates a collected coin: it spins in place while rising slightly, then flies toward tgtPoint
 * along a sine-eased path, and then hands off to a TweenScale component. Update drives a
 * string-keyed mode machine, SPIN_UP to MOVE_TGT to TERM, using a counter measured in 60 fps
 * frames. OnScaleFinished puts the start position and scale back, then deactivates the object.
 */
using System;
using UnityEngine;

public class CoinGetAction : MonoBehaviour
{   
	private const float FPS = 60.0f;

	//出台Swing演出の回転スピード
	public float rotateSpd;

	//移動先ドーラー
	public  Vector3 tgtPoint;

	//演出終了時に発生する演出
	public GameObject termEfct;

	//カウント用変数
	private float m_Count;

	//アクションモード
	private string m_Mode;

	//回転時のスケールベースデータ
	private Vector3 m_Scale;

	//開始時位置
	private Vector3 m_ResetPos;

	//目標移動距離
	private float m_MoveDist;

	//移動方向
	private Vector3 m_MoveVec;

	//飛翔アクション用移動の基準となる開始位置
	private Vector3 m_OrgPos;
	
	//飛翔アクション用のsin角度取得変数
	private float m_Rad;

	// Use this for initialization
	void Start() 
	{
		m_ResetPos = gameObject.transform.position;
		m_Scale = Vector3.one;

		m_Rad = 0.0f;
		m_Count = 0.0f;
		m_Mode = "SPIN_UP";
	}
	
	private void UpdateCount(float add_)
	{
		// Scaling by deltaTime times 60 counts in 60 fps frame units whatever the real frame rate,
		// so at 30 fps (deltaTime about 0.033) each call adds about 2.
		m_Count += add_ * Time.deltaTime * FPS;
	}

	private void UpdateSpin()
	{
		// Only the x scale follows the cosine, so the coin narrows to nothing and mirrors while
		// the cosine is negative, which reads as a spin about the vertical axis.
		m_Scale.x = Mathf.Cos(m_Rad);
		gameObject.transform.localScale = m_Scale;
		
		m_Rad = (m_Rad + rotateSpd) % 360;
	}

	public void OnScaleFinished()
	{
		gameObject.transform.position = m_ResetPos;
		gameObject.transform.localScale = Vector3.one;
		gameObject.SetActive(false);
		enabled = false;
	}

	// Update is called once per frame
	void Update() 
	{
		switch (m_Mode)
		{
		case "SPIN_UP":
			UpdateCount(1);
			UpdateSpin();

			Vector3 addpos = Vector3.up * 0.001f;
			gameObject.transform.position = gameObject.transform.position + addpos;
			// 45 counted frames is 0.75 s; direction and distance are captured here so the flight
			// starts from wherever the rise ended.
			if (m_Count >= 45.0f)
			{
				m_Count = 0.0f;
				m_OrgPos = gameObject.transform.position;
				
				m_MoveVec = tgtPoint - m_OrgPos;
				m_MoveDist = m_MoveVec.magnitude;
				
				m_MoveVec.Normalize();
				m_Mode = "MOVE_TGT";
			}
			break;
		case "MOVE_TGT":
			UpdateCount(1);
			UpdateSpin();
			
			// sin(0.08 × 20) = sin(1.6) ≈ 0.9996, so once the count passes 20 the coin sits at
			// essentially the full distance to tgtPoint.
			float ratio = m_MoveDist * Mathf.Sin(0.08f * m_Count);
			gameObject.transform.position = m_OrgPos + (m_MoveVec * ratio);
			
			if (m_Count > 20)
			{
				m_Count = 0.0f;
				gameObject.transform.localScale = Vector3.one;
				gameObject.GetComponent<TweenScale>().enabled = true;
				m_Mode = "TERM";
			}
			break;
		case "TERM":
			break;
		}
	}
}
