/*
 * Reacts once per drag on a collider, after the drag passes a minimum length.
 */
using UnityEngine;

public class HomeCheckColliderDrag : SystemCtrlBase
{
    private bool m_isDrag;

	private HomeBaseMain m_sceneMain;
	
	void Awake()
	{
		this.m_sceneMain = this.SceneMainComponent<HomeBaseMain>();
    }
    
    public void OnDrag(Vector2 delta_)
	{
		if(!this.enabled || this.m_isDrag)
		{
			return;
		}

		// A sqrMagnitude above 1024 means the delta is longer than 32 units.
		if(Mathf.Abs(delta_.sqrMagnitude) <= 1024f)
		{
			return;
		}

		// y is negated before the direction lookup; m_isDrag then stays set until OnDragOut.
		delta_.y *= -1f;
		var direction = DorviTra.Instance.GetVectorDirection(delta_);

        this.m_isDrag = true;
    }
	
	public void OnDragOut(GameObject draggedObject_)
	{
		this.m_isDrag = false;
	}
}
