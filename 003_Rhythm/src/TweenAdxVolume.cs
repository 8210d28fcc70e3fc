using UnityEngine;

/// <summary>
/// CriAtomSource の音量をトゥイーンする。
/// </summary>
public class TweenAdxVolume : UITweener
{
	public float from = 1f;
	public float to = 1f;
	public CriAtomSource audioSource;

	public float value
	{
		get { return audioSource != null ? audioSource.volume : 0f; }
		set
		{
			if (audioSource != null)
			{
				audioSource.volume = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public override void SetStartToCurrentValue()
	{
		from = value;
	}

	/// <summary>
	/// For onFinished: stops the source once the fade has ended.
	/// </summary>
	public void StopAudioSource()
	{
		if (audioSource != null)
		{
			audioSource.Stop();
		}
	}
}
