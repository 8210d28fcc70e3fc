/*
 * Wraps a particle prefab as an EffectWrapper. Awake instantiates the prefab under this object,
 * finds its main ParticleSystem, applies front render settings when m_type is FRONT, copies this
 * object's layer and hides the copy. Play shows and starts the effect and plays an optional sound
 * cue. Update hides the copy again once the system has stopped by itself.
 */
using UnityEngine;

/// <summary>
/// パーティクル（「exParticlePrefab」装備）
/// </summary>
public class ParticleWrapper : EffectWrapper
{
	[SerializeField]
	private GameObject prefabParticle;

	private GameObject instanceParticle;
	private ParticleSystem mainParticle;

	public enum RenderType
	{
		/// <summary>
		/// より手前面
		/// </summary>
		FRONT,

		/// <summary>
		/// より後面
		/// </summary>
		BACK
	}

	/// <summary>
	/// Only FRONT changes rendering; BACK keeps the prefab's own render queue.
	/// </summary>
	public RenderType m_type;

	[SerializeField]
	private string m_onSoundCueName = string.Empty;

	public bool m_PlayOnEnable = false;

	public int m_OrderInLayer = 0; 

	public ParticleSystem ParticleData
	{
		get { return mainParticle; }
	}
	
	void Awake()
	{
		instanceParticle = (GameObject)Instantiate(prefabParticle);
		instanceParticle.transform.parent = this.transform;
		instanceParticle.transform.localScale = Vector3.one;
		instanceParticle.transform.localPosition = Vector3.zero;
		mainParticle = instanceParticle.GetComponent<ParticleSystem>();
		if (mainParticle == null)
		{
			// Falls back to the first system among the children. If there is none, Play and Update
			// do nothing and isPlaying reports false.
			mainParticle = instanceParticle.GetComponentInChildren<ParticleSystem>();
		}

		if (m_type == RenderType.FRONT)
		{
			// Starting from this component covers this object and every descendant, including the
			// new copy: each renderer gets queue 4000 and m_OrderInLayer as its sorting order.
			SetRenderQueueByRecursive(this, 4000, m_OrderInLayer);
		}

		SetLayerByRecursive(instanceParticle, gameObject.layer);
		
		// The copy stays hidden until Play.
		instanceParticle.SetActive(false);
	}
	
	private static void SetRenderQueueByRecursive(Component comp, int rq, int so)
	{
		if (comp.renderer != null)
		{
			comp.renderer.material.renderQueue = rq;
			comp.renderer.sortingOrder = so;
		}
		Transform t = comp.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			SetRenderQueueByRecursive(t.GetChild(i), rq, so);
		}
	}

	private static void SetLayerByRecursive(GameObject go, int layer)
	{
		go.layer = layer;
		for (int i = 0; i < go.transform.childCount; i++)
		{
			SetLayerByRecursive(go.transform.GetChild(i).gameObject, layer);
		}
	}
	
	void Update()
	{
		if (mainParticle == null)
		{
			return;
		}
		// Paused systems are excluded, so a paused effect stays visible.
		if (instanceParticle.activeSelf && !mainParticle.isPlaying && !mainParticle.isPaused)
		{
			instanceParticle.SetActive(false);
		}
	}

	void OnEnable()
	{
		if (m_PlayOnEnable)
		{
			Play();
		}
	}
	
	public override void Play(bool isRefresh = false)
	{
		if (mainParticle == null)
		{
			return;
		}

		// With isRefresh, a running effect is stopped and its particles cleared so the effect
		// restarts from empty. Without it, a running effect simply continues.
		if (isRefresh && mainParticle.isPlaying)
		{
			mainParticle.Stop();
			mainParticle.Clear();
		}

		instanceParticle.SetActive(true);
		// The true argument also plays child particle systems.
		mainParticle.Play(true);

		// An empty cue name means no sound.
		if (m_onSoundCueName == string.Empty)
		{
			return;
		}

		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, m_onSoundCueName, false);
	}

	public override bool isPlaying
	{
		get
		{
			if (mainParticle == null)
			{
				return false;
			}
			return mainParticle.isPlaying;
		}
	}
}
