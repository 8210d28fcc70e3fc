using UnityEngine;

/// <summary>
/// パネルのアルファを時間で変えるフェード。有効になると覆った状態から消えていき（フェードイン）、
/// SetCallback のコールバックを呼ぶ。Begin で任意のフェードをする。
/// 覆っている間は子の WhiteTex を表示する。
/// </summary>
public class PanelFadeAction : MonoBehaviour
{
	/// 有効時のフェードインの時間（秒）
	private const float FADE_IN_TIME = 0.2f;

	private UIRect m_rect;
	private Transform m_whiteTex;
	private float m_from;
	private float m_to;
	private float m_time;
	private float m_timer;
	private bool m_isWorking = false;
	private EventDelegate.Callback m_callback;

	void Awake()
	{
		m_rect = GetComponent<UIRect>();
		m_whiteTex = transform.Find("WhiteTex");
	}

	void OnEnable()
	{
		// Each enable fades from fully covered to clear and keeps the callback set by SetCallback.
		Begin(1f, 0f, FADE_IN_TIME, m_callback);
	}

	public void SetCallback(EventDelegate.Callback cb)
	{
		m_callback = cb;
	}

	/// <summary>
	/// Fades the alpha from from to to over time seconds and then calls cb once.
	/// </summary>
	public void Begin(float from, float to, float time, EventDelegate.Callback cb)
	{
		m_from = from;
		m_to = to;
		m_time = time;
		m_timer = 0f;
		m_callback = cb;
		m_isWorking = true;
		SetAlpha(from);
	}

	void Update()
	{
		if (!m_isWorking)
		{
			return;
		}
		m_timer += Time.deltaTime;
		// A time of zero or less jumps to the end value on the first Update.
		float rate = (m_time <= 0f) ? 1f : Mathf.Clamp01(m_timer / m_time);
		SetAlpha(Mathf.Lerp(m_from, m_to, rate));
		if (rate < 1f)
		{
			return;
		}
		m_isWorking = false;
		// The callback is cleared before it is called, so a callback that calls Begin keeps its
		// new callback.
		EventDelegate.Callback cb = m_callback;
		m_callback = null;
		if (cb != null)
		{
			cb();
		}
	}

	private void SetAlpha(float alpha)
	{
		if (m_rect != null)
		{
			m_rect.alpha = alpha;
		}
		if (m_whiteTex != null)
		{
			// The white texture shows while any alpha remains.
			m_whiteTex.gameObject.SetActive(alpha > 0f);
		}
	}
}
