using UnityEngine;

/// <summary>
/// Pickup of a theatre star: from the tap it rises and shrinks for DURATION seconds, then hides.
/// IsWorking is true from Begin until then.
/// </summary>
public class FruitGetAction : MonoBehaviour
{
	private const float DURATION = 0.5f;

	private const float RISE = 120f;

	private bool m_isWorking;

	private float m_time;

	private Vector3 m_startPos;

	private Vector3 m_startScale;

	public bool IsWorking()
	{
		return m_isWorking;
	}

	public void Begin(Vector2 _tap)
	{
		m_isWorking = true;
		m_time = 0f;
		m_startPos = transform.localPosition;
		m_startScale = transform.localScale;
	}

	private void Update()
	{
		if (!m_isWorking)
		{
			return;
		}
		m_time += Time.deltaTime;
		float rate = Mathf.Clamp01(m_time / DURATION);
		transform.localPosition = m_startPos + new Vector3(0f, RISE * rate, 0f);
		transform.localScale = m_startScale * (1f - rate);
		if (rate >= 1f)
		{
			m_isWorking = false;
			transform.localPosition = m_startPos;
			transform.localScale = m_startScale;
			gameObject.SetActive(false);
		}
	}
}
