/*
 * Animates one particle for NGUIParticle. Setting stores its life (energy, in frames at 60 FPS),
 * its start delay and its per-frame movement, and copies the emitter's template tweens onto this
 * object. UpdateState, called each frame by the emitter in pool mode, counts down the delay and
 * then the energy, moving the object on each step. When the energy runs out, the object is hidden,
 * this component is disabled and its tweens are destroyed. The emitter reads the disabled
 * component as a finished particle.
 */
using UnityEngine;
using System.Collections;

//nguiのアルファ、カラー、回転、スケール を使ったアニメーションスプライト
public class NGUIParticleSprite : MonoBehaviour
{
	/// <summary>
	/// Converts between frame units and seconds; energy, delay and movement are all counted in 1/60
	/// second frames.
	/// </summary>
	private const float FPS = 60.0f;
	
	private float mEnergy;
	
	private Vector2 mRandomForce;
	
	private Vector3 mMoveVec;
	
	private ArrayList m_actionList;
	
	private float m_delayTime;
	
	//最初の大きさを記録する
	private Vector3 m_scale;

	
	private float m_deltaTime;
	
	
	//from , toをエフェクト時間から出ないようにする
	private void CopyTween(UITweener dest_ , UITweener org_)
	{
		dest_.animationCurve = org_.animationCurve;
		dest_.callWhenFinished = org_.callWhenFinished;
		dest_.delay = org_.delay;
		// Tweens last as long as the particle lives: energy 30 gives 0.5 seconds, and PingPong
		// halves that to 0.25 so one round trip fits.
		dest_.duration = mEnergy / FPS;
		dest_.eventReceiver = org_.eventReceiver;
		dest_.ignoreTimeScale = org_.ignoreTimeScale;
		dest_.method = org_.method;
		dest_.onFinished = org_.onFinished;
		dest_.steeperCurves = org_.steeperCurves;
		dest_.style = org_.style;
		if(dest_.style == UITweener.Style.PingPong )
		{
			dest_.duration /= 2.0f;
		}
		else if(dest_.style  == UITweener.Style.Loop)
		{
			//※ループのエフェクトは使わないでおこう。
			dest_.duration = org_.duration;
		}
		
		dest_.tweenGroup = org_.tweenGroup;
	}
	
	private void CopyTweenAlpha(TweenAlpha dest_ , TweenAlpha org_)
	{
		CopyTween(dest_ , org_);
		
		dest_.from = org_.from;
		dest_.to = org_.to;
	}
	
	private void CopyTweenColor(TweenColor dest_ , TweenColor org_)
	{
		CopyTween(dest_ , org_);
		
		dest_.from = org_.from;
		dest_.to = org_.to;
	}
	
	private void CopyTweenRotate(TweenRotation dest_ , TweenRotation org_)
	{
		CopyTween(dest_ , org_);
		
		dest_.from = org_.from;
		dest_.to = org_.to;
	}
	
	private void CopyTweenScale(TweenScale dest_ , TweenScale org_)
	{
		CopyTween(dest_ , org_);
		
		// Scale tweens start at the particle's randomised scale. A nonzero template to is added to
		// that scale as an offset and keeps the template's duration; otherwise the tween shrinks
		// the particle to zero.
		dest_.from = transform.localScale;
		if(org_.to != Vector3.zero)
		{
			dest_.to = transform.localScale + org_.to;
			dest_.duration = org_.duration;
		}
		else
		{
			dest_.to = org_.to;
		}
	}
	
	public void Setting( float energy_ , int delay_, Vector3 force_  , TweenAlpha alpha_ ,
						TweenColor color_ , TweenRotation rotate_ ,TweenScale scale_ )
	{
	
		mEnergy = energy_;
		
		mMoveVec = force_;
		
		m_delayTime = 	delay_;
		
		// Recorded before a delay zeroes the scale, so the size can be restored when the delay
		// ends.
		m_scale = transform.localScale; 
		
		m_actionList = new ArrayList();
		
		if(alpha_)
		{
			TweenAlpha alphaCom = gameObject.GetComponent<TweenAlpha>();
			if(!alphaCom)
			{
				alphaCom = gameObject.AddComponent<TweenAlpha>();
			}
			CopyTweenAlpha(alphaCom , alpha_);
			alphaCom.ResetToBeginning();
			alphaCom.PlayForward();
			
			m_actionList.Add(alphaCom);
			// Delayed tweens are reset and started but held disabled until the delay countdown
			// re-enables them.
			if(m_delayTime > 0.0f)
			{
				alphaCom.enabled = false;
			}
		}
		if(color_)
		{
			TweenColor colorCom = gameObject.GetComponent<TweenColor>();
			if(!colorCom)
			{
				colorCom = gameObject.AddComponent<TweenColor>();
			}
			CopyTweenColor(colorCom , color_);
			colorCom.ResetToBeginning();
			colorCom.PlayForward();
			
			m_actionList.Add(colorCom);
			if(m_delayTime > 0.0f)
			{
				colorCom.enabled = false;
			}
		}
		if(rotate_)
		{
			TweenRotation rotateCom = gameObject.GetComponent<TweenRotation>();
			if(!rotateCom)
			{
				rotateCom = gameObject.AddComponent<TweenRotation>();
			}
			CopyTweenRotate(rotateCom , rotate_);
			rotateCom.ResetToBeginning();
			rotateCom.PlayForward();
			
			m_actionList.Add(rotateCom);
			if(m_delayTime > 0.0f)
			{
				rotateCom.enabled = false;
			}
		}
		if(scale_)
		{
			TweenScale scaleCom = gameObject.GetComponent<TweenScale>();
			if(!scaleCom)
			{
				scaleCom = gameObject.AddComponent<TweenScale>();
			}
			CopyTweenScale(scaleCom , scale_);
			scaleCom.ResetToBeginning();
			scaleCom.PlayForward();
			
			m_actionList.Add(scaleCom);
			if(m_delayTime > 0.0f)
			{
				scaleCom.enabled = false;
			}
		}
		if(m_delayTime > 0.0f)
		{
			transform.localScale = Vector3.zero;
		}
	}
	
	void Start()
	{
		
	}
	
	public float GetEnergy()
	{
		return mEnergy;
	}
	
	//引数無しの場合、ディレイ処理のみの更新とする。
	//この場合、0が返ってくるとき、遅延処理が終了していることを返す。
	//戻り値無しはいままでと同じ
	private bool DelayTimeUpdate()
	{
		// Returns true while the delay is still running, and false once it has ended or when there
		// was none.
		if(m_delayTime > 0.0f)
		{
			m_delayTime -= Time.deltaTime * FPS;
			if(m_delayTime <= 0.0f)
			{
				transform.localScale = m_scale;
				foreach(UITweener tween in m_actionList)
				{
					tween.enabled = true;
				}
			}
			else
			{
				return true;
			}
		}
		return false;
	}
	
	public void UpdateState()
	{
		
		// par is the elapsed time in 60 FPS frames. At 30 FPS deltaTime is 1/30, so par is 2 and
		// delay, energy and movement each advance two frames.
		float par = Time.deltaTime * FPS;
		
		if(m_delayTime > 0.0f)
		{
			m_delayTime -= par;
			if(m_delayTime <= 0.0f)
			{
				transform.localScale = m_scale;
				foreach(UITweener tween in m_actionList)
				{
					tween.enabled = true;
				}
			}
			else
			{
				return;
			}
		}
		
		// Negative energy means the particle has already expired, so the teardown below does not
		// repeat.
		if(mEnergy < 0) return;
		
		mEnergy -= par;
		if(mEnergy < 0.0f) 
		{
			gameObject.SetActive(false);
			this.enabled = false;
			//消える前にスケールを０にする
			transform.localScale = Vector3.zero;
			foreach( UITweener tween in m_actionList)
			{
				// The tweens are destroyed here, so the next Setting on a pooled object adds fresh
				// components.
				Destroy(tween);
			}
			return;
		}
		
		if(mMoveVec != Vector3.zero)
		{
			// mMoveVec is a local-space step per frame unit, scaled by par.
			transform.localPosition =  transform.localPosition + (mMoveVec  * par);
		}
	}
	
}
