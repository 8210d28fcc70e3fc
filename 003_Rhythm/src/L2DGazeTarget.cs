using UnityEngine;

/// <summary>
/// A point the story script places (and moves) for a Live2D character to look at. While enabled,
/// the target model looks toward this object; disabling it turns the gaze back to the front.
/// </summary>
public class L2DGazeTarget : MonoBehaviour
{
	// Distance from the model, in the panel's local units, that turns the gaze fully to one side.
	private const float GAZE_RANGE = 500.0f;

	public LAppModelTheatreBase	target	= null;
	public bool					enable	= false;
	private bool				m_isLooking	= false;

	void Update()
	{
		if (target == null || target.GetModel() == null)
		{
			return;
		}
		if (enable)
		{
			Vector3 diff = transform.localPosition - target.transform.localPosition;
			target.GetModel().SetLookAt(diff.x / GAZE_RANGE, diff.y / GAZE_RANGE);
			m_isLooking = true;
		}
		else if (m_isLooking)
		{
			target.GetModel().SetLookAt(0.0f, 0.0f);
			m_isLooking = false;
		}
	}
}
