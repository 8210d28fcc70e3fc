using UnityEngine;

/// <summary>
/// 拡大縮小のトゥイーン（演出スクリプト用）。終わったら DestroyComponent で自身を外せる。
/// </summary>
public class TweenScaleExt : TweenScale
{
	/// <summary>
	/// Scales the object from its scale now to scale over duration seconds.
	/// </summary>
	public static TweenScaleExt Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScaleExt comp = UITweener.Begin<TweenScaleExt>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		return comp;
	}

	public void DestroyComponent()
	{
		Destroy(this);
	}
}
