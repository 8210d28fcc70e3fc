/*
 * Emits a random number of sprite particles inside an elliptical ring around this object. Each
 * particle is either a fresh copy of sprite or an inactive pooled object that is reactivated.
 * Every particle gets an NGUIParticleSprite, set up with a lifetime, delay, movement and the tween
 * components found on this emitter as templates. Update watches the emitted list. In non-pool mode
 * it waits until no sprite is enabled, then destroys the emitter or emits again. In pool mode it
 * drives each live sprite itself and, once none remain, sends the callback message or draws again
 * from the pool.
 */
using UnityEngine;
using System.Collections;


public class NGUIParticle : MonoBehaviour
{
	public bool autoDestruct = true;
	
	public GameObject sprite;
	
	/// <summary>
	/// Filled by GetParticlePool or in the inspector; a non-empty pool switches Start to pool mode.
	/// </summary>
	public GameObject[] spritePool;
	
	public bool isAutoPoolSet = false;
	
	public int depth;
	
	public float minSize;
	
	public float maxSize;
	
	public float minEnergy;
	
	public float maxEnergy;
	
	public int minEmission;
	
	public int maxEmission;
	
	public bool startEmission;
	
	public bool delayEmission;
	
	public int delayRange;
	
	public bool oneshot;
	
	public Vector2 ellipsoidOut;
	
	/// <summary>
	/// Paired with ellipsoidOut as the inner and outer radius, per axis, of the ring particles
	/// spawn in.
	/// </summary>
	public Vector2 ellipsoid;
	
	public float force;
	
	public bool isRandomForce;
	
	/// <summary>
	/// Added to each pooled sprite's local y once per Update call, so its effect depends on frame
	/// rate.
	/// </summary>
	public float gravity;
	
	private int mNum = 0; 
	
	private ArrayList mSprList;
	
	private bool m_isUsePool = false;
	
	private string m_Callback = null;
	private Transform m_CallbackTgt = null;

	
	void Awake()
	{
		if(isAutoPoolSet)
		{
			GetParticlePool();
		}
	}
	
	public void GetParticlePool()
	{
		NGUIParticleCtrl[] poolObj = transform.GetComponentsInChildren<NGUIParticleCtrl>();
		spritePool = new GameObject[poolObj.Length];
		for(int i = 0; i < spritePool.Length; ++i)
		{
			if(poolObj[i] == this.transform)
			{
				continue;
			}
			spritePool[i] = poolObj[i].gameObject;
			spritePool[i].SetActive(false);
		}
		
	}
	//pos_はがどんな位置から来てもスポーンする位置のワールド座標
	private Vector3 MakeOutMoveVec(float force_, Vector3 pos_)
	{
		// Points from the emitter toward the particle's world position, so particles fly outward
		// from the centre at magnitude force_.
		Vector3 ret = (pos_ - transform.position).normalized;
		ret *= force_;
		
		return ret;
	}
	
	private Vector3 MakeRandomMoveVec(float force_)
	{
		Vector3 vec = Vector3.zero;
		
		float deg = Random.Range(0.0f , 360);
		vec.x = force_ * Mathf.Cos(deg);
		vec.y = force_ * Mathf.Sin(deg);
		
		return vec;
	}
	
	private void Create(GameObject base_)
	{
		
		// The emitter's own tweens act as templates; a missing one is passed as null and that
		// effect is skipped in Setting.
		TweenAlpha alpha = GetComponent<TweenAlpha>();
		TweenColor color = GetComponent<TweenColor>();
		TweenRotation rotate = GetComponent<TweenRotation>();
		TweenScale scale = GetComponent<TweenScale>();
		
		GameObject spr = null;
		if(base_ == null)
		{
			// Without a pooled object, a new copy of sprite is made and parented to the emitter.
			spr = (GameObject)Object.Instantiate(sprite);
			spr.transform.parent = transform;
		}
		else
		{
			spr = base_;
		}
		
		UISprite uiSpr = spr.GetComponent<UISprite>();
		
		// A depth of -1 keeps the prefab's own depth.
		if(depth != -1)
		{
			if(uiSpr)
			{
				uiSpr.depth = depth;
			}
			UITexture uiTex  = spr.GetComponent<UITexture>();
			if(uiTex)
			{
				uiTex.depth = depth;
			}
		}
		
		//出現位置をランダムで設定する
		Vector3 spawnPos = Vector3.zero;
		// With ellipsoidOut (10,5) and ellipsoid (20,10), the x radius falls in 10..20 and the y
		// radius in 5..10, both at the same random angle.
		float deg = Random.Range(0.0f , 360);
		float rangeX = Random.Range(ellipsoidOut.x , ellipsoid.x);
		float rangeY = Random.Range(ellipsoidOut.y , ellipsoid.y);
		spawnPos.x = rangeX * Mathf.Cos(deg);
		spawnPos.y = rangeY * Mathf.Sin(deg);
		spr.transform.localPosition = spawnPos;
		
		// Only x and y get the random factor; z keeps the emitter's scale.
		Vector3 wk = transform.localScale;
		float scaleRandom = Random.Range(minSize , maxSize);
		wk.x *= scaleRandom;
		wk.y *= scaleRandom;
		spr.transform.localScale = wk;
		
		NGUIParticleSprite nglSpr = spr.GetComponent<NGUIParticleSprite>();
		if(nglSpr == null)
		{
			nglSpr = (NGUIParticleSprite)spr.AddComponent(typeof(NGUIParticleSprite));
		}
		nglSpr.enabled = true;

		float energy = Random.Range(minEnergy , maxEnergy);

		Vector3 move = Vector3.zero;
		if(isRandomForce)
		{
			
			move = MakeRandomMoveVec(force);
			
		}
		else
		{
			move = MakeOutMoveVec(force,spr.transform.position);
			
		}
		int delay = 0;
		if(delayEmission) 
		{
			// The int overload of Random.Range excludes its max, so the delay is 1 to delayRange-1
			// frame units.
			delay = Random.Range(1 , delayRange);
		}
		
		nglSpr.Setting (energy , delay ,move ,alpha ,color ,rotate ,scale);
		
		mSprList.Add(nglSpr);
		
		
	}
	
	
	public void Emission()
	{
		// The int range excludes maxEmission: minEmission 3 and maxEmission 6 give 3, 4 or 5
		// particles.
		mNum  = Random.Range(minEmission , maxEmission);
		if(mNum <= 0)
		{
			Destroy(this.gameObject);
		}
		
		mSprList = new ArrayList();
		
		for(int i = 0 ; i < mNum ; ++i)
		{
			Create(null);
		}
		
	}
	
	private GameObject GetPoolSprite()
	{
		foreach(GameObject obj in spritePool)
		{
			// Any inactive pool object counts as free; NGUIParticleCtrl deactivates its object to
			// return it.
			if(!obj.activeSelf)
			{
				return obj;
			}
		}
		return null;
	}
	
	public void EmissionUsePool()
	{
		
		if(spritePool.Length <= 0)
		{
			return;
		}
		
		mSprList = new ArrayList();
		m_isUsePool = true;
		
		mNum  = Random.Range(minEmission , maxEmission);
		
		if(mNum <= 0)
		{
			Destroy(this.gameObject);
		}
		
		for(int i = 0 ; i < mNum ; ++i)
		{
			GameObject pool = GetPoolSprite();
			// When the pool runs out, the loop stops, so fewer than mNum particles may appear.
			if(pool == null)
			{
				return;
			}
			pool.SetActive(true);
			Create(pool);
		}

	}
	
	//プールを使用し、終了後実行するコールバッグの登録
	public void SetCallback(Transform target_, string callbackMessage_)
	{
		m_CallbackTgt = target_;
		m_Callback = callbackMessage_;
	}
	

	void Start()
	{
		mSprList = new ArrayList();
		
		// Pool mode is picked from the pool size alone. With startEmission false, the emitter
		// stays idle until Emission or EmissionUsePool is called.
		if(spritePool.Length > 0)
		{
			m_isUsePool = true;
		}
		
		if(startEmission)
		{
			if(!m_isUsePool)
			{
				Emission();
			}
			else
			{
				EmissionUsePool();
			}
		}
	}
	

	
	void Update()
	{
		
		// An empty list means nothing has been emitted yet or a pooled oneshot has finished.
		if(mSprList.Count <= 0) 
		{
			return;
		}
		
		if(!m_isUsePool)
		{
			int i = 0 ; 
			// Non-pool mode only checks whether any sprite is still enabled; i becomes 1 at the
			// first live one.
			foreach(NGUIParticleSprite spr in mSprList)
			{
				if(spr.enabled)
				{
					i++;
					break;
				}
				
			}
			
			if(i == 0)
			{
				// Once all sprites have finished, a oneshot emitter destroys itself. Otherwise it
				// emits again, first destroying the old sprites when autoDestruct is set.
				if(oneshot)
				{
					Destroy(this.gameObject);
				}
				else
				{
					if(autoDestruct)
					{
						//消す
						foreach(NGUIParticleSprite ps in mSprList)
						{
							Destroy(ps.gameObject);
						}
						mSprList.Clear();
					}
					Emission();
				}
			}
		}
		else
		{
			//プールさせて使い回しするタイプ
			int r = 0;
			// Each live sprite gets gravity and then UpdateState, and r counts the live ones.
			foreach(NGUIParticleSprite spr in mSprList)
			{
				if(!spr.enabled)
				{
					continue;
				}
				
				if(gravity != 0.0f)
				{
					spr.transform.localPosition += new Vector3(0 , gravity , 0);
					
				}
				spr.UpdateState();
				r++;
				
				
			}
			
			if(m_CallbackTgt != null)
			{
				//コールバック指定された場合、指定メソッドを呼び出す
				if(r == 0)
				{
					m_CallbackTgt.SendMessage(m_Callback);
				}
				
			}
			else
			{
			//必要なくなったエフェクトは消す
				if(r == 0)
				{
					// Without a target, finished sprites are dropped and a looping emitter draws
					// again from the pool. A oneshot stops here with an empty list.
					mSprList.Clear();
					//レベルの時は壊れた時点で消すのでここは関係がない、ワンショットも動いたら消す
					if(!oneshot)
					{
						EmissionUsePool();
					}
				}
			}
		}
		
	}


}
