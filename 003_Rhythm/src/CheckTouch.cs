using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 画面のタッチ（当たりへのクリック）を検出して、登録したデリゲートを実行する。無効の間は何もしない。
/// </summary>
public class CheckTouch : MonoBehaviour
{
	private List<EventDelegate> m_onTouch = new List<EventDelegate>();

	public List<EventDelegate> GetDelegate()
	{
		// The live list is returned, and callers add their delegates to it.
		return m_onTouch;
	}

	void OnClick()
	{
		// This check is needed because the click message still reaches a disabled component.
		if (!enabled)
		{
			return;
		}
		EventDelegate.Execute(m_onTouch);
	}
}
