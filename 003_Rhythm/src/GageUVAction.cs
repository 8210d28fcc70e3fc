using UnityEngine;

/// <summary>
/// UVをずらして量を見せるゲージ。テクスチャの左半分が満ちた部分、右半分が空の部分で、
/// 表示する範囲（幅半分）を割合に応じてずらす。
/// </summary>
public class GageUVAction : MonoBehaviour
{
	private UITexture m_texture;

	/// <param name="rate">0 (空) ～ 1 (満)</param>
	public void Set(float rate)
	{
		if (m_texture == null)
		{
			// Looked up on first use, so Set can be called before any other setup.
			m_texture = GetComponent<UITexture>();
		}
		rate = Mathf.Clamp01(rate);
		Rect uv = m_texture.uvRect;
		// The window is always half the texture wide. Rate 1 gives x = 0 (all filled), rate 0.25
		// gives x = 0.375, and rate 0 gives x = 0.5 (all empty).
		m_texture.uvRect = new Rect((1f - rate) * 0.5f, uv.y, 0.5f, uv.height);
	}
}
