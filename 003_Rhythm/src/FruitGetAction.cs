using UnityEngine;

/// <summary>
/// Pickup of a theatre star: from the tap it rises and shrinks for DURATION seconds, then hides.
/// IsWorking is true from Begin until then. In the theatre each pickup orders its seat's harvest.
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
		// In the theatre the star's seat is ordered for the harvest, which the pickups lead to.
		TheatreController theatre = Singleton<TheaterComponent>.GetInstance().theatreCtrl;
		VisitorMain visitor = transform.parent.GetComponent<VisitorMain>();
		if (theatre != null && visitor != null && visitor.Data != null)
		{
			theatre.OrderFruitGetIndexList(visitor.Data.index);
			theatre.TheaterMode = TheatreController.THEATER_MODE.GET_FRUIT;
		}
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
			// The last pickup sends the harvest (GET_EFFECT) and goes back to the theatre, which renews the spectators.
			TheatreController theatre = Singleton<TheaterComponent>.GetInstance().theatreCtrl;
			if (theatre != null && theatre.TheaterMode == TheatreController.THEATER_MODE.GET_FRUIT && !System.Array.Exists(FindObjectsOfType<FruitGetAction>(), a => a.IsWorking()))
			{
				theatre.TheaterMode = TheatreController.THEATER_MODE.GET_EFFECT;
				theatre.TheaterMode = TheatreController.THEATER_MODE.MAIN;
			}
		}
	}
}
