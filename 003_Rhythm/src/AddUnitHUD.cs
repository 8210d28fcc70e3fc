using UnityEngine;

/// <summary>
/// This script shows how to spawn a simple healthbar over each active character in the scene.
/// </summary>

[AddComponentMenu("NGUI/Examples/Add Unit HUD")]
public class AddUnitHUD : MonoBehaviour
{
	/// <summary>
	/// Prefab object used for the healthbar.
	/// </summary>

	public GameObject prefab;

	void Start ()
	{
		if (prefab != null)
		{
			UICamera cam = UICamera.FindCameraForLayer(prefab.layer);

			if (cam != null)
			{
				GameObject go = cam.gameObject;

				// Instantiate the healthbar prefab
				GameObject hb = Object.Instantiate(prefab) as GameObject;

				// Set it as a child of the UI camera
				Transform t = hb.transform;
				// Parenting keeps the world position, so the local position, rotation and scale
				// are reset to sit at the camera origin.
				t.parent = go.transform;
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
				UnitHUD unitHUD = hb.GetComponent<UnitHUD>();

				if (unitHUD != null)
				{
					// Set the reference
					unitHUD.target = transform;
				}
			}
			else Debug.LogWarning("No camera found for layer " + LayerMask.LayerToName(prefab.layer), gameObject);
		}
		// Removes only this component, on every path, so the spawn runs once.
		Destroy(this);
	}
}
