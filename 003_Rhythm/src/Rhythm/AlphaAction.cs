using UnityEngine;

namespace Rhythm
{
	// SpriteRenderer のアルファを曲の再生時間(ms)に合わせて変える
	public class AlphaAction
	{
		/// <summary>
		/// Alpha is applied to the sprite whenever it changes, so the sprite must be non-null from
		/// construction on.
		/// </summary>
		private SpriteRenderer m_sprite;
		// 0から最大まで変わるのにかかる時間(ms)
		private long m_fadeTime;
		private float m_maxAlpha;
		private float m_startAlpha;
		private float m_alpha;
		private long m_oldTime = -1;
		private bool m_isPingPongUp = true;

		public AlphaAction(SpriteRenderer sprite, int fadeTime, float maxAlpha = 1f, float startAlpha = 0f)
		{
			m_sprite = sprite;
			m_fadeTime = fadeTime;
			m_maxAlpha = maxAlpha;
			m_startAlpha = startAlpha;
			UpdateActionForce(startAlpha);
		}

		// 前回からの経過時間ぶん進む量
		private float Step(long playTime)
		{
			// The first call after construction or Reset has no previous time, so it moves nothing
			// instead of jumping by the whole play time.
			long dt = m_oldTime < 0 ? 0 : playTime - m_oldTime;
			m_oldTime = playTime;
			// A backwards time gives no step. With maxAlpha 1 and fadeTime 500, 100 ms gives a
			// step of 0.2.
			return m_maxAlpha * Mathf.Max(dt, 0) / m_fadeTime;
		}

		// isOn の間は最大へ、そうでなければ0へ近づける。maxAlpha が0より大きければ最大をそれに変える
		public void UpdateAction(bool isOn, long playTime, float maxAlpha)
		{
			if (maxAlpha > 0f)
			{
				m_maxAlpha = maxAlpha;
			}
			SetAlpha(Mathf.MoveTowards(m_alpha, isOn ? m_maxAlpha : 0f, Step(playTime)));
		}

		// isOn の間は0と最大の間を往復し、そうでなければ0へ近づける
		public void UpdatePingPongAction(bool isOn, long playTime, float maxAlpha)
		{
			if (maxAlpha > 0f)
			{
				m_maxAlpha = maxAlpha;
			}
			float step = Step(playTime);
			if (!isOn)
			{
				// Turning off resets the direction, so the next on-phase always starts by rising.
				m_isPingPongUp = true;
				SetAlpha(Mathf.MoveTowards(m_alpha, 0f, step));
				return;
			}
			float target = m_isPingPongUp ? m_maxAlpha : 0f;
			SetAlpha(Mathf.MoveTowards(m_alpha, target, step));
			// MoveTowards lands exactly on the target once within one step, so the exact compare
			// reliably flips direction.
			if (m_alpha == target)
			{
				m_isPingPongUp = !m_isPingPongUp;
			}
		}

		public void UpdateActionForce(float alpha)
		{
			SetAlpha(alpha);
		}

		public void Reset()
		{
			m_oldTime = -1;
			m_isPingPongUp = true;
			SetAlpha(m_startAlpha);
		}

		private void SetAlpha(float alpha)
		{
			m_alpha = alpha;
			Color c = m_sprite.color;
			c.a = alpha;
			m_sprite.color = c;
		}
	}
}
