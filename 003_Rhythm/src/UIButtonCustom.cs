using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲーム用ボタン。クリックで効果音（adxCueNameByOnClick）を鳴らして onClick を実行し、
/// 押し続けると onLongPress を実行する（長押しの後のクリックは実行しない）。
/// 押している間は少し縮む。
/// </summary>
public class UIButtonCustom : UIButton
{
	/// 長押しと見なす時間（秒）
	private const float LONG_PRESS_TIME = 0.5f;
	/// 押下中の縮小率
	private const float PRESS_SCALE = 0.95f;

	/// 実行中のボタン
	public static new UIButtonCustom current;

	public List<EventDelegate> onLongPress = new List<EventDelegate>();

	/// クリック時の効果音（COMMON_SE のキュー名。空なら鳴らさない）
	public string adxCueNameByOnClick = string.Empty;

	private Vector3 m_defaultScale = Vector3.one;
	private bool m_isPress = false;
	private bool m_isLongPressed = false;
	private float m_pressTime = 0f;

	void Awake()
	{
		// The scale at Awake is the base for press scaling. Later scale changes are overwritten on
		// press.
		m_defaultScale = transform.localScale;
	}

	public override void OnClick()
	{
		// current is set while any UIButtonCustom handler runs, so a click arriving during that
		// handler is dropped.
		if (current != null || !isEnabled)
		{
			return;
		}
		// The click that ends a long press is swallowed, once.
		if (m_isLongPressed)
		{
			m_isLongPressed = false;
			return;
		}
		if (!string.IsNullOrEmpty(adxCueNameByOnClick))
		{
			AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, adxCueNameByOnClick, false);
		}
		current = this;
		base.OnClick();
		current = null;
	}

	void OnPress(bool isPressed)
	{
		if (!isEnabled)
		{
			return;
		}
		m_isPress = isPressed;
		// Both press and release restart the timer.
		m_pressTime = 0f;
		if (isPressed)
		{
			m_isLongPressed = false;
		}
		transform.localScale = isPressed ? m_defaultScale * PRESS_SCALE : m_defaultScale;
	}

	void Update()
	{
		// With no long-press handlers nothing is timed, so clicks are never swallowed.
		if (!m_isPress || m_isLongPressed || onLongPress.Count == 0)
		{
			return;
		}
		m_pressTime += Time.deltaTime;
		if (m_pressTime >= LONG_PRESS_TIME)
		{
			// Fires once per press. The flag blocks repeats until the next press.
			m_isLongPressed = true;
			current = this;
			EventDelegate.Execute(onLongPress);
			current = null;
		}
	}

	/// <summary>
	/// Puts the button back to its normal look and forgets a press in progress.
	/// </summary>
	public void InitAnimation()
	{
		m_isPress = false;
		m_isLongPressed = false;
		transform.localScale = m_defaultScale;
	}
}
