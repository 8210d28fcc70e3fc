/*
 * Resets the object's rotation to the set Euler angles each time it is enabled.
 */
using UnityEngine;

public class EnableRotate : MonoBehaviour {
	public Vector3 rotation;

	private void OnEnable()
	{
		transform.eulerAngles = rotation;
	}
}
