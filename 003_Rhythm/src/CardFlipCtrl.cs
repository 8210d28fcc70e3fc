using UnityEngine;

/// <summary>
/// Shows one card of the children Card_0, Card_1, ... at a time. Change flips the shown card edge
/// on and the new one back out; ChangeNoEffect switches at once.
/// </summary>
public class CardFlipCtrl : MonoBehaviour
{
	private const float FLIP_TIME = 0.15f;

	private int m_page = -1;

	public void Change(int _page)
	{
		Transform before = (m_page < 0) ? null : transform.FindChild("Card_" + m_page);
		if (before == null || m_page == _page)
		{
			ChangeNoEffect(_page);
			return;
		}
		m_page = _page;
		TweenScale flipOut = UITweener.Begin<TweenScale>(before.gameObject, FLIP_TIME);
		flipOut.from = Vector3.one;
		flipOut.to = new Vector3(0f, 1f, 1f);
		EventDelegate.Add(flipOut.onFinished, OnFinishedFlipOut, true);
	}

	private void OnFinishedFlipOut()
	{
		ChangeNoEffect(m_page);
		Transform after = transform.FindChild("Card_" + m_page);
		if (after != null)
		{
			TweenScale flipIn = UITweener.Begin<TweenScale>(after.gameObject, FLIP_TIME);
			flipIn.from = new Vector3(0f, 1f, 1f);
			flipIn.to = Vector3.one;
		}
	}

	public void ChangeNoEffect(int _page)
	{
		m_page = _page;
		for (int i = 0; ; i++)
		{
			Transform card = transform.FindChild("Card_" + i);
			if (card == null)
			{
				break;
			}
			card.localScale = Vector3.one;
			card.gameObject.SetActive(i == _page);
		}
	}
}
