using UnityEngine;

/// <summary>
/// 三角形の決定ボタン。押せるかどうかと、用途(開演/決定)で表示を変える
/// </summary>
public class TriangleDecideBtnController : MonoBehaviour
{
	public enum Type
	{
		MUSICAL,	// 開演
		CASTING,	// 決定
	}

	public BoxCollider m_collider;
	public UISprite m_spriteButton;
	// Typeごとのラベル画像
	public GameObject[] m_typeLabel;

	public void Setup(bool isEnable, Type type)
	{
		// Labels are indexed by Type value. An extra entry stays hidden, and a null entry throws.
		for (int i = 0; i < m_typeLabel.Length; i++)
		{
			m_typeLabel[i].SetActive(i == (int)type);
		}
		m_spriteButton.color = isEnable ? Color.white : Color.gray;
		SetEnableCollider(isEnable);
	}

	public void SetEnableCollider(bool isEnable)
	{
		m_collider.enabled = isEnable;
	}
}
