using UnityEngine;

/// <summary>
/// 位置のトゥイーン（演出スクリプト用）。終わったら DestroyComponent で自身を外せる。
/// </summary>
public class TweenPositionExt : TweenPosition
{
	/// <summary>
	/// Moves the object from where it is now to pos over duration seconds.
	/// </summary>
	public static TweenPositionExt Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPositionExt comp = UITweener.Begin<TweenPositionExt>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		return comp;
	}

	public void DestroyComponent()
	{
		Destroy(this);
	}
}
