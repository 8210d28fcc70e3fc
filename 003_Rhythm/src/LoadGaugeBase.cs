using UnityEngine;

/// <summary>
/// 読み込みの進み具合のゲージ（同じオブジェクトのプログレスバーに反映する）。
/// </summary>
public class LoadGaugeBase : MonoBehaviour
{
	private float m_value = 0f;

	/// 0 ～ 1
	public float value
	{
		get { return m_value; }
		set
		{
			m_value = Mathf.Clamp01(value);
			// Looked up on every set. Without a progress bar, only the stored value changes.
			UIProgressBar bar = GetComponent<UIProgressBar>();
			if (bar != null)
			{
				bar.value = m_value;
			}
		}
	}
}
