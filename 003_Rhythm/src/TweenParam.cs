using UnityEngine;

/// <summary>
/// 値だけをトゥイーンする（何にも適用しない）。呼び出し側が value を読んで使う。
/// </summary>
public class TweenParam : UITweener
{
	public Vector3 from;
	public Vector3 to;

	private Vector3 m_value;

	public Vector3 value
	{
		get { return m_value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// Linear mix. For example, factor 0.25 gives from*0.75 + to*0.25.
		m_value = from * (1f - factor) + to * factor;
	}

	public override void SetStartToCurrentValue()
	{
		// Restarts from the last computed value.
		from = m_value;
	}
}
