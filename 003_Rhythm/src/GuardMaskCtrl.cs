using UnityEngine;

/// <summary>
/// 画面全体の入力を止めるガードマスク。Create で作り（表示状態）、On / Off で切り替え、Erase で消す。
/// </summary>
public class GuardMaskCtrl : MonoBehaviour
{
	private GameObject m_mask = null;

	/// <param name="depth">パネルの深度（手前ほど大きい）</param>
	/// <param name="isDisp">暗く見せるか（false は見えないまま入力だけ止める）</param>
	public void Create(int depth, bool isDisp = true)
	{
		// Calling Create again replaces the earlier mask instead of stacking a second one.
		Erase();
		m_mask = new GameObject("GuardMask");
		m_mask.transform.parent = transform;
		m_mask.layer = gameObject.layer;
		m_mask.AddComponent<UIPanel>().depth = depth;
		UITexture cover = m_mask.AddComponent<UITexture>();
		// When not shown, the alpha is 1/255, not 0.
		cover.color = isDisp ? new Color(0f, 0f, 0f, 0.5f) : new Color(0f, 0f, 0f, 1f / 255f);
		// The collider takes the touches, so input is blocked whether the mask is shown dark or
		// not.
		m_mask.AddComponent<BoxCollider>();
	}

	public void On()
	{
		if (m_mask != null)
		{
			m_mask.SetActive(true);
		}
	}

	public void Off()
	{
		if (m_mask != null)
		{
			m_mask.SetActive(false);
		}
	}

	public void Erase()
	{
		if (m_mask != null)
		{
			Destroy(m_mask);
		}
		// Cleared even when already null, so On and Off do nothing until Create is called again.
		m_mask = null;
	}
}
