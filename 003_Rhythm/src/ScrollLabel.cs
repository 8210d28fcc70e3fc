using UnityEngine;

/// <summary>
/// 枠に収まらない長さの文字を横に流すラベル。文字が枠（ラベルの幅）より長い間、左へ流して一周したら始めに戻す。
/// </summary>
public class ScrollLabel : MonoBehaviour
{
	/// 流れる速さ（１秒あたり）
	private const float SCROLL_SPEED = 60f;

	private UILabel m_label;
	private Vector3 m_startPos;
	private float m_offset = 0f;
	private bool m_isSetup = false;

	public void Setup(string text)
	{
		if (!m_isSetup)
		{
			m_label = GetComponent<UILabel>();
			m_startPos = transform.localPosition;
			m_isSetup = true;
		}
		m_label.text = text;
		Reset();
	}

	/// <summary>
	/// Back to the start of the text.
	/// </summary>
	public void Reset()
	{
		m_offset = 0f;
		if (m_isSetup)
		{
			transform.localPosition = m_startPos;
		}
	}

	void Update()
	{
		if (!m_isSetup || string.IsNullOrEmpty(m_label.text))
		{
			return;
		}
		// Each character is taken as one font size wide.
		float textWidth = m_label.text.Length * m_label.fontSize;
		if (textWidth <= m_label.width)
		{
			return;
		}
		m_offset += SCROLL_SPEED * Time.deltaTime;
		if (m_offset > textWidth)
		{
			m_offset = 0f;
		}
		transform.localPosition = m_startPos - new Vector3(m_offset, 0f, 0f);
	}
}
