using UnityEngine;

/// <summary>
/// その場で一回跳ねる（上がって元の高さに戻る）。
/// </summary>
public class JumpAction : MonoBehaviour
{
	/// 跳ねる高さ
	public float jumpHeight = 20f;
	/// 跳ねている時間（秒）
	public float jumpTime = 0.3f;

	private Vector3 m_basePos;
	private float m_time = -1f;

	public void CallJump()
	{
		// The base is saved only when not already jumping. Calling again mid-jump restarts from
		// the original height, not from the raised one.
		if (m_time < 0f)
		{
			m_basePos = transform.localPosition;
		}
		m_time = 0f;
	}

	void Update()
	{
		if (m_time < 0f)
		{
			return;
		}
		m_time += Time.deltaTime;
		if (m_time >= jumpTime)
		{
			// Snaps back exactly to the base, so the last frame leaves no leftover height.
			transform.localPosition = m_basePos;
			m_time = -1f;
			return;
		}
		// Half a sine wave: with the defaults, at 0.15 s the object is at the full 20 units.
		transform.localPosition = m_basePos + Vector3.up * jumpHeight * Mathf.Sin(Mathf.PI * m_time / jumpTime);
	}
}
