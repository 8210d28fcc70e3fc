/// <summary>
/// 進み具合（tweenFactor）だけを進めるトゥイーン。呼び出し側が tweenFactor を読んで使う。
/// </summary>
public class TweenBase : UITweener
{
	protected override void OnUpdate(float factor, bool isFinished)
	{
	}
}
