/*
 * Deactivates its GameObject, which the particle pools treat as returning it to the free set.
 */
using UnityEngine;

public class NGUIParticleCtrl : MonoBehaviour
{
	public void OnTweenFinish()
	{
		transform.gameObject.SetActive(false);
	}
}
