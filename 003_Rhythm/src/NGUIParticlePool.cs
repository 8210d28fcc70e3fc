/*
 * Shows pooled effect objects found through their NGUIParticleCtrl children, all deactivated at
 * setup. Each Disp call takes the first inactive object, places and scales it, activates it,
 * restarts its alpha and scale tweens and optionally sets its depth. Objects become free again
 * once something deactivates them.
 */
using UnityEngine;

public class NGUIParticlePool : MonoBehaviour
{
	public GameObject[] pool;
	
	public bool isAutoPoolSet = false;
	UIWidget[] widget;
	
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
		pool = new GameObject[poolObj.Length];
		widget = new UIWidget[poolObj.Length];
		for(int i = 0; i < pool.Length; ++i)
		{
			pool[i] = poolObj[i].gameObject;
			pool[i].SetActive(false);
		}
	}
	
	//pos_ : 発生場所
	//scale_ : 発生場所ｘスケール
	//duration_ : エフェクト継続時間
	//depth_ : 表示depth値
	//default_ : デフォルトエフェクト
	public bool Disp(Vector3 pos_ , float scale_ , float duration_ , int depth_ = -1, bool default_ = false)
	{
		GameObject go = null;
		
		foreach(GameObject obj in pool)
		{
			if(!obj.activeSelf)
			{
				go = obj;
				break;
			}
		}
		
		// When every object is active the pool is exhausted, nothing is shown and Disp returns
		// false.
		if(go == null)
		{
			return false;
		}
		
		// Default mode ignores the position, scale and duration arguments and keeps the prefab's
		// tween durations.
		if(!default_)
		{
			go.transform.localPosition = pos_;
			go.transform.localScale = new Vector3(scale_ , scale_ , 1.0f);
		}
		else
		{
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
		go.SetActive(true);

		TweenAlpha tAlpha= go.GetComponent<TweenAlpha>();
		if (tAlpha)
		{
			tAlpha.ResetToBeginning();
			if(!default_) tAlpha.duration = duration_;
			tAlpha.PlayForward();
		}
		TweenScale tScale = go.GetComponent<TweenScale>();
		if(tScale)
		{
			tScale.ResetToBeginning();
			// from is assigned after the scale change, so the scale tween starts at the requested
			// size.
			tScale.from = go.transform.localScale;
			if(!default_) tScale.duration = duration_;
			tScale.PlayForward();
		}
		
		if(depth_!= -1)
		{
			UIWidget go_uiWidget = go.transform.GetSafeComponent<UIWidget>();
			go_uiWidget.depth = depth_;
		}
		
		return true;
	}
	
	public void DispDefault()
	{
		
		Disp(Vector3.zero , 0.0f , 0.0f , -1 ,true);
	}
	
	public void DispPos(Vector3 pos_)
	{
		Disp(pos_ , 1.0f , 0.5f ,-1 ,false);
	}
	
	public void OnFinishedCallDisp()
	{
		Disp(Vector3.zero , 0.0f ,0.0f ,-1, true);
	}
	
}
