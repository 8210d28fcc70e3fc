/*
 * At start, sets the render queue (4000 by default) on this object's renderer and on its direct
 * children's renderers, one level deep only.
 */
using UnityEngine;

public class RenderFrontThanNGUI : MonoBehaviour {	
	[SerializeField]
	private int _RenderQueue = 4000;

	// Use this for initialization
	void Start () {
		if (renderer != null)
		{
			renderer.material.renderQueue = _RenderQueue;
		}
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			t.GetChild(i).gameObject.renderer.material.renderQueue = _RenderQueue;
		}
	}
}
