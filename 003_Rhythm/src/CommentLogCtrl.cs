/*
 * Shows queued comment lines one at a time on a panel that slides in and out. Update, in MAIN
 * theater mode, first slides the panel in, then clones the template label for the next line. Tween
 * callbacks drive the flow: OnFinishedDisp tracks whether the panel is shown, and
 * OnFinishedCommentDisp removes the shown line and either allows the next or slides the panel out.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommentLogCtrl : MonoBehaviour
{
	public GameObject commentDispBase;
	public Transform footer;

	List<string> m_commentList = new List<string>();
	bool m_isWait;
	GameObject m_currentObj;
	bool m_isDisp;
	TweenPosition m_tweenPos;

	void Awake()
	{
		
	}

	public void AddComment(string comment_)
	{
		// Lines offered while the object is inactive are dropped.
		if(!gameObject.activeSelf)
		{
			return;
		}
		
		m_commentList.Add(comment_);
	}

	public void OnFinishedCommentDisp()
	{
		Destroy(m_currentObj);

		if(m_commentList.Count > 0)
		{
			m_isWait = false;
		}
		else
		{
			// An empty queue slides the panel back out; OnFinishedDisp then clears the wait.
			m_tweenPos.PlayReverse();
		}
	}

	public void OnFinishedDisp()
	{
		// Flips on each finished slide, so it is true after sliding in and false after sliding
		// out.
		m_isDisp = !m_isDisp;

		if(m_commentList.Count == 0 || !m_isDisp)
		{
			m_isWait = false;
		}
	}

	void Update()
	{
		if(Singleton<TheaterComponent>.GetInstance().theatreCtrl.TheaterMode != TheatreController.THEATER_MODE.MAIN)
		{
			return;
		}

		if(m_commentList.Count <= 0 || m_isWait)
		{
			return;
		}

		if(!m_isDisp)
		{
			// Starts the slide only when the tween isn't already running, so it is not restarted
			// every frame.
			if(!m_tweenPos.enabled)
			{
				m_tweenPos.PlayForward();
			}
			return;
		}

		GameObject baseObj = GameObject.Instantiate(commentDispBase) as GameObject;

		baseObj.transform.parent = commentDispBase.transform.parent;
		baseObj.transform.localScale = Vector3.one;
		baseObj.transform.localPosition = commentDispBase.transform.localPosition;

		baseObj.transform.GetSafeComponent<UILabel>().text = m_commentList[0];
		// The first line is taken out of the queue here, so it is shown only once.
		m_commentList.RemoveAt(0);

		m_currentObj = baseObj;
		
		baseObj.SetActive(true);
		
		m_isWait = true;
	}
}
