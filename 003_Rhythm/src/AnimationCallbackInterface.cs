/// <summary>
/// Told by AnimationCallback when a clip has ended, with the AnimId of the object that played it.
/// </summary>
public interface AnimationCallbackInterface
{
	void OnAnimationClipFinish(int _animId);
}
