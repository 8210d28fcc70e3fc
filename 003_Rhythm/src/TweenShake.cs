using UnityEngine;

/// <summary>
/// 揺れのトゥイーン（演出スクリプト用）。元の位置を中心に、振れ幅を from から to へ変えながら揺らし、
/// 終わると元の位置に戻す。RANDOM は振れ幅の中でばらばらに、WAVE は１秒に speed 回の波で揺れる。
/// </summary>
public class TweenShake : UITweener
{
	public enum SHAKE_TYPE
	{
		RANDOM,
		WAVE,
	}

	/// 始めの振れ幅
	public Vector3 from;
	/// 終わりの振れ幅
	public Vector3 to;
	/// 揺れの速さ（１秒あたりの回数）
	public float speed = 1f;
	public SHAKE_TYPE shakeType = SHAKE_TYPE.RANDOM;

	private Vector3 m_origin;
	private float m_time;

	public static TweenShake Begin(GameObject go, float duration, float speed, Vector3 from, Vector3 to, SHAKE_TYPE type)
	{
		TweenShake comp = go.GetComponent<TweenShake>();
		// A shake still running is stopped at its centre, so a new one starts from rest.
		Vector3 origin = (comp != null && comp.enabled) ? comp.m_origin : go.transform.localPosition;
		comp = UITweener.Begin<TweenShake>(go, duration);
		comp.m_origin = origin;
		comp.m_time = 0f;
		comp.speed = speed;
		comp.from = from;
		comp.to = to;
		comp.shakeType = type;
		return comp;
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (isFinished)
		{
			transform.localPosition = m_origin;
			return;
		}
		m_time += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		Vector3 amp = Vector3.Lerp(from, to, factor);
		Vector3 offset;
		if (shakeType == SHAKE_TYPE.WAVE)
		{
			offset = amp * Mathf.Sin(m_time * speed * Mathf.PI * 2f);
		}
		else
		{
			offset = new Vector3(Random.Range(-amp.x, amp.x), Random.Range(-amp.y, amp.y), Random.Range(-amp.z, amp.z));
		}
		transform.localPosition = m_origin + offset;
	}

	public void DestroyComponent()
	{
		Destroy(this);
	}
}
