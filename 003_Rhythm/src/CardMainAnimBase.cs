using UnityEngine;

/// <summary>
/// Lesson and special lesson animations: once the clip has played, or on a tap, the controller is
/// asked for the result.
/// </summary>
public abstract class CardMainAnimBase : MonoBehaviour
{
	public CardMainController Controller;

	private bool m_isPlaying;

	protected abstract CardMainController.MODE ResultMode { get; }

	protected void Play(string _clip)
	{
		Animation anim = GetComponent<Animation>();
		if (anim != null)
		{
			anim.Play(_clip);
		}
		m_isPlaying = true;
	}

	private void Update()
	{
		Animation anim = GetComponent<Animation>();
		if (m_isPlaying && (anim == null || !anim.isPlaying))
		{
			Finish();
		}
	}

	public void OnClickSkip()
	{
		if (m_isPlaying)
		{
			Finish();
		}
	}

	private void Finish()
	{
		m_isPlaying = false;
		Controller.Mode = ResultMode;
	}
}
