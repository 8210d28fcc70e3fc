/*
 * Keeps a particle effect placed in an NGUI hierarchy drawn over the UI. At start it sets the
 * render queue on its own renderer and on every descendant. Whenever its transform changes, it
 * maps the parent's position from the UI camera's viewport into the main camera's world space and
 * then sets its local z from _posZ.
 */
using UnityEngine;

/// <summary>
/// パーティクル（旧エフェクトプレハブ)
/// </summary>
public class NguiOnParticle : MonoBehaviour
{
	[SerializeField]
	private int _RenderQueue = 4000;
	[SerializeField]
	private string _CameraPath = "UI Root/Camera";
	
	private ParticleSystem m_target;
	public float _posZ;

	private Camera uiCamera;

	public ParticleSystem particleSystem
	{
		get { return m_target; }
	}

	private void Awake()
	{
		m_target = GetComponent<ParticleSystem>();
		transform.hasChanged = false;
		uiCamera =  GameObject.Find(_CameraPath).GetComponent<Camera>();
	}

	private void Start()
	{
		SetRenderQueue(this, _RenderQueue);
	}

	private static void SetRenderQueue(Component comp, int rq)
	{
		if (comp.renderer != null)
		{
			comp.renderer.material.renderQueue = rq;
		}
		Transform t = comp.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			SetRenderQueue(t.GetChild(i), rq);
		}
	}

	private bool isFirst = true;

	// Update is called once per frame
	private void Update()
	{
		if (transform.hasChanged || isFirst)
		{
			// The local position is reset first so the projection starts from the parent's
			// position, not from the result of an earlier projection.
			transform.localPosition = new Vector3(0, 0, 0);
			Vector3 temp = Camera.main.ViewportToWorldPoint(uiCamera.WorldToViewportPoint(transform.position));
			transform.position = temp;


			//particleMaxSizeZは原点に移動しないので手動で
			temp = transform.localPosition;
			// Dividing by lossyScale.z makes the local z scale back to _posZ. For example, _posZ
			// 10 with scale 0.5 gives a local z of 20.
			temp.z = _posZ / transform.lossyScale.z;
			transform.localPosition = temp;

			isFirst = false;
			// Clearing the flag after these writes stops them from triggering the block again on
			// the next frame.
			transform.hasChanged = false;
		}
	}
}
