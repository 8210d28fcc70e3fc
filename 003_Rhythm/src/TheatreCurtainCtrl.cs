using UnityEngine;

/// <summary>
/// Drop curtain of the theatre. Play shows the curtain and plays its opening animation; the
/// callback given to Setting runs once the animation has ended, then the curtain is hidden.
/// </summary>
public class TheatreCurtainCtrl : MonoBehaviour
{
	private EventDelegate.Callback m_finishCallback;

	private Animation m_animation;

	private bool m_isPlaying;

	public void Setting(EventDelegate.Callback _callback)
	{
		m_finishCallback = _callback;
	}

	public void Play()
	{
		gameObject.SetActive(true);
		m_animation = GetComponent<Animation>();
		if (m_animation != null)
		{
			m_animation.Play();
		}
		m_isPlaying = true;
	}

	private void Update()
	{
		if (!m_isPlaying || (m_animation != null && m_animation.isPlaying))
		{
			return;
		}
		m_isPlaying = false;
		gameObject.SetActive(false);
		if (m_finishCallback != null)
		{
			m_finishCallback();
		}
	}
}
