using UnityEngine;

/// <summary>
/// 子のパーティクルが全て止まったらオブジェクトを消す（ループしないエフェクト用）。
/// </summary>
public class ParticleAutodestruct : MonoBehaviour
{
	private bool m_isFirstFrame = true;

	void LateUpdate()
	{
		// The first frame is let pass so that particles starting when the object wakes are playing.
		if (m_isFirstFrame)
		{
			m_isFirstFrame = false;
			return;
		}
		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
		{
			if (particle.isPlaying)
			{
				return;
			}
		}
		Destroy(gameObject);
	}
}
