/*
 * Collects every UITweener under this object once, then resets each one and plays it forward
 * whenever the object is enabled or Play is called. Play runs Awake itself if the list is still
 * missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuTweenRestarter : Base {
	// シーンに配置されているUITweenerの全リスト
	private List<UITweener> m_twList;

	private void Awake() {
		if (m_twList != null)return;

		m_twList = new List<UITweener>();
		UITweener[] twList_ = gameObject.GetComponentsInChildren<UITweener>();
		foreach(var tw in twList_)m_twList.Add(tw);
	}

	private void OnEnable() {
		Play();
	}

	/// <summary>
    /// 再生
    /// </summary>
	public void Play() {
		gameObject.SetActive(true);
		if (m_twList == null)Awake();

		for(int i = 0; i < m_twList.Count; i++) {
			m_twList[i].ResetToBeginning();
			m_twList[i].Play(true);
		}
	}
}
