#region namespace
using UnityEngine;
#endregion


/// <summary>
/// animation callback
/// </summary>
public class AnimationCallback
	: MonoBehaviour
{
	#region variable

	private AnimationCallbackInterface mInterface;

	public int AnimId;

	#endregion
	#region function
	public void SetAnimationCallbackInterface( AnimationCallbackInterface _interface )
	{
		mInterface	= _interface;
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// With isAddCallBack false, the current clip plays with no end event added here.
	/// </summary>
	public void PlayAnim(string _animName = null, bool isAddCallBack = true)
	{
		if (isAddCallBack)
		{
			SetAnimClip(_animName);
		}
		gameObject.SetActive(true);
		gameObject.animation.Play(PlayMode.StopAll);
	}

	/// <summary>
	/// Adds an event at the clip's end that calls OnEndAnimation, unless the clip already has one,
	/// so repeated calls on one clip fire the callback once per play.
	/// </summary>
	public void SetAnimClip(string _animName = null)
	{
		Animation anim	= gameObject.animation;
		AnimationClip _clip	= _animName == null ? gameObject.animation.clip : gameObject.animation[_animName].clip;
		AnimationEvent _event	= new AnimationEvent();
		_event.time				= _clip.length;
		_event.intParameter		= 0;
		_event.functionName		= "OnEndAnimation";
		bool _hasEvent	= false;
		foreach( AnimationEvent _e in _clip.events ) {
			if( _e.functionName == "OnEndAnimation" ) { _hasEvent = true; break; }
		}
		if( !_hasEvent ) {
			_clip.AddEvent(_event);
		}
		anim.clip				= _clip;
	}
	
	#region callback
	public void OnEndAnimation( int intParam )
	{
		if( mInterface != null ) {
			// Reports AnimId, not the event's int parameter, so listeners can tell which object's
			// clip ended.
			mInterface.OnAnimationClipFinish( AnimId );
		}
	}
	#endregion
	#endregion
}
