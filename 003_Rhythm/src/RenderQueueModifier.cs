using UnityEngine;

/// <summary>
/// 子のレンダラー（エフェクト等）の描画順を、目標のウィジェット（m_target）より手前にする。
/// Clear で目標を外し、Reset で今の子に描画順を付け直す。
/// </summary>
public class RenderQueueModifier : MonoBehaviour
{
	/// NGUIのウィジェットの描画順の始まり
	private const int WIDGET_RENDER_QUEUE = 3000;

	public UIWidget m_target = null;

	public void Clear()
	{
		m_target = null;
	}

	/// <summary>
	/// Each renderer below is drawn just after the target widget (or after every widget when
	/// there is no target).
	/// </summary>
	public void Reset()
	{
		int queue = WIDGET_RENDER_QUEUE + ((m_target != null) ? m_target.depth + 1 : 1000);
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
		{
			if (renderer.material != null)
			{
				renderer.material.renderQueue = queue;
			}
		}
	}
}
