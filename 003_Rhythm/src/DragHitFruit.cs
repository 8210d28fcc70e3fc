using UnityEngine;

/// <summary>
/// Collects theatre stars by dragging over them: while enabled and the pointer is held down, the
/// star under it is hit each frame, through the camera that draws this object's layer.
/// </summary>
public class DragHitFruit : MonoBehaviour
{
	private Camera m_uiCam;

	private bool m_isEnable;

	private bool m_isDrag;

	public void SetEnable(bool _flag)
	{
		m_isEnable = _flag;
		m_isDrag = false;
	}

	private void Awake()
	{
		m_uiCam = NGUITools.FindCameraForLayer(gameObject.layer);
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			m_isDrag = true;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			m_isDrag = false;
		}
		if (!m_isEnable || !m_isDrag || m_uiCam == null)
		{
			return;
		}
		Vector2 tap = (Vector2)m_uiCam.ScreenToWorldPoint(Input.mousePosition);
		Collider2D hitObject = Physics2D.OverlapPoint(tap);
		if (!hitObject)
		{
			return;
		}
		FruitMain fruit = hitObject.gameObject.GetComponent<FruitMain>();
		// A star already flying off is not hit again.
		if (fruit != null && !fruit.IsExecGetAction())
		{
			fruit.CallHit(tap);
		}
	}
}
