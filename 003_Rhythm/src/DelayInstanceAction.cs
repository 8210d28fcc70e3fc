/*
 * Spawns one copy of prefab a set time after each enable, under tgtParent or else this object's
 * parent, at this object's local position; 10000 in m_delay marks "nothing pending".
 */
using UnityEngine;

public class DelayInstanceAction : MonoBehaviour
{
	//設定
	public GameObject prefab;
	public Transform tgtParent;
	public float delayTime;
	public float targetFps;
	public Vector3 scale = Vector3.one;
	
	//ディレイカウントで使う再生フレームレート
	private float m_delay = 10000f;

	private void OnEnable()
	{
		m_delay = targetFps * delayTime;
	}

	// Update is called once per frame
	void Update()
	{
		if (m_delay != 10000f)
		{
			// Subtracting targetFps per second makes the wait last delayTime seconds; for example,
			// targetFps 30 and delayTime 2 give 60, used up after 2 s.
			m_delay -= Time.deltaTime * targetFps;
		}
		if (m_delay <= 0f)
		{
			GameObject instance = (GameObject)Instantiate(prefab);
			if (tgtParent == null) instance.transform.parent = gameObject.transform.parent;
			else instance.transform.parent = tgtParent;
			instance.transform.localScale = scale;
			instance.transform.localPosition = gameObject.transform.localPosition;
			instance.gameObject.SetActive(true);
			m_delay = 10000f;
		}
	}
}
