using UnityEngine;

/// <summary>
/// 表示・非表示を位置のトゥイーンで行う（from が隠れた位置、to が表示位置）。
/// </summary>
public class TweenPositionDisp : TweenPosition
{
	private bool m_isDisp = false;

	/// 表示中（表示へ向かっている）か
	public bool IsDisp
	{
		get { return m_isDisp; }
	}

	public void Show()
	{
		Disp(true);
	}

	public void Hide()
	{
		Disp(false);
	}

	public void Disp(bool isDisp)
	{
		m_isDisp = isDisp;
		// Activated even for Hide, so a hidden object stays active at its from position.
		gameObject.SetActive(true);
		Play(isDisp);
	}
}
