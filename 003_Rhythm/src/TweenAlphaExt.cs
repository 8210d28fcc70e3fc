using UnityEngine;

/// <summary>
/// アルファのトゥイーン（演出スクリプト用）。終わったら DestroyComponent で自身を外せる。
/// </summary>
public class TweenAlphaExt : TweenAlpha
{
	public static TweenAlphaExt Begin(GameObject go, float duration, float alphaFrom, float alphaTo)
	{
		TweenAlphaExt comp = UITweener.Begin<TweenAlphaExt>(go, duration);
		comp.from = alphaFrom;
		comp.to = alphaTo;
		return comp;
	}

	public void DestroyComponent()
	{
		// Removes only this component; the GameObject stays.
		Destroy(this);
	}
}
