/*
 * Turns a slider into an on/off switch. Releasing without dragging turns the colliders off and
 * plays TweenParam toward the opposite state, while Update copies the tween's x into value.
 * Releasing after a drag snaps value to 0 or 1 instead. When the state has changed, either path
 * plays the on or off sound and runs m_onChangeValueSw.
 */
using UnityEngine;
using System.Linq;

public class ContainerSwitchCtrl : UISlider
{
	public EventDelegate	m_onChangeValueSw;

	/// <summary>
	/// On means value above 0.5, so 0.5 itself reads as off; setting writes exactly 1 or 0.
	/// </summary>
	public bool				valueSw		{get{return value > 0.5f;} set{this.value = value ? 1 : 0;}}

	public string m_onSeName = "yt_22";
	public string m_offSeName = "yt_22";

	private BoxCollider[]	m_collList;
	private bool			m_pressValueSw;
	/// <summary>
	/// The slider's onChange sets this between press and release, which tells a drag apart from a
	/// tap.
	/// </summary>
	private bool			m_isValChange;
	private TweenParam		m_tweenParam;

	public bool ColliderEnable
	{
		set
		{
			if(m_collList != null)
			{
				foreach(var col in m_collList)
					col.enabled = value;
			}
		}
	}
	
	public bool IsTweenEnable { get { return m_tweenParam != null && m_tweenParam.enabled; } }

	private void Awake()
	{
		m_collList		= transform.GetComponentsInChildren<BoxCollider>();
		m_tweenParam	= transform.GetComponent<TweenParam>();
	}

	private void Update()
	{
		if(m_tweenParam.enabled)
		{
			value = m_tweenParam.value.x;
		}
	}

	protected override void OnStart()
	{
		onChange.Add(new EventDelegate(OnValChange));
		m_tweenParam.onFinished.Add(new EventDelegate(OnFinishedTween));

		// Press and drag come from the background only when it has a collider; otherwise they come
		// from this object.
		GameObject bg = (mBG != null && (mBG.collider != null || mBG.GetComponent<Collider2D>() != null)) ? mBG.gameObject : gameObject;
		UIEventListener lbg = UIEventListener.Get(bg);
		lbg.onPress += OnPressObj;
		lbg.onDrag += OnDragBackground;

		if (thumb != null)
		{
			// NOTE: thumbにコリジョンがあり、mFgと別（でないとUIKEyNavigation時にpressが走ってしまう）はイベント設定
			if(thumb.collider != null || thumb.GetComponent<Collider2D>() != null)
			{
				if((mFG == null || thumb != mFG.cachedTransform))
				{
					UIEventListener ltfg = UIEventListener.Get(thumb.gameObject);
					ltfg.onPress += OnPressObj;
					ltfg.onDrag += OnDragForeground;
				}
			}
		}
	}

	private void OnValChange()
	{
		m_isValChange = true;
	}

	private void OnFinishedTween()
	{
		// NOTE: 演出終了時にＳＥを鳴らす
		AdxSoundManager.GetInstance().PlayAdx(
			AdxSoundManager.CueSheetType.COMMON_SE,
			valueSw ? m_onSeName : m_offSeName,
			false);
		
		ColliderEnable	= true;
		if(m_onChangeValueSw != null)
		{
			UIProgressBar.current = this;
			m_onChangeValueSw.Execute();
			UIProgressBar.current = null;
			value = valueSw ? 1 : 0;
		}
	}

	private void OnPressObj(GameObject go, bool isPressed)
	{
		// NOTE: コントローラー操作中はオンスケジュールされてる演出の更新を回さない
		if(UICamera.currentScheme == UICamera.ControlScheme.Controller) { return; }

		if(isPressed)
		{
			m_pressValueSw	= valueSw;
			m_isValChange	= false;
		}
		else
		{
			// NOTE: ドラッグ移動で切り替え
			if(m_isValChange)
			{
				// Example: released at 0.7, value becomes 1; the sound and callback follow only if
				// that differs from the state saved on press.
				value = (value > 0.5f) ? 1 : 0;

				if(m_pressValueSw != valueSw)
				{
					// NOTE: 切り替えた瞬間ＳＥを鳴らす
					AdxSoundManager.GetInstance().PlayAdx(
						AdxSoundManager.CueSheetType.COMMON_SE,
						valueSw ? m_onSeName : m_offSeName,
						false);
					if(m_onChangeValueSw != null)
					{
						// current is set around Execute so the handler can read which slider
						// changed.
						UIProgressBar.current = this;
						m_onChangeValueSw.Execute();
						UIProgressBar.current = null;
					}
				}
			}
			// NOTE: 演出
			else
			{
				ColliderEnable	= false;
				// The tween runs from the present state to the other one; for example, when on it
				// runs from 1 to 0.
				m_tweenParam.from.x = valueSw ? 1 : 0;
				m_tweenParam.to.x	= valueSw ? 0 : 1;
				m_tweenParam.ResetToBeginning();
				m_tweenParam.PlayForward();
			}
		}
	}

	private void OnDisable()
	{
		// NOTE: 演出中に遷移が起きてしまったら即スイッチを切り替えてしまう
		bool wasTweening		= m_tweenParam.enabled;
		m_tweenParam.enabled	= false;
		if(wasTweening)
		{
			// A tween cut short by disabling jumps to its end and finishes as if complete, sound
			// and callback included.
			value = m_tweenParam.to.x;
			OnFinishedTween();
		}
		// Reassigning snaps a part-way value; for example, 0.6 becomes 1.
		valueSw					= valueSw;
	}
}
