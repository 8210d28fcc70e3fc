/*
 * Pools MonoBehaviours: Get takes from the front and Return writes at the tail, and both indices
 * wrap around the array. Get returns null when the indices meet, so with three items two Gets
 * succeed before a Return is needed.
 */
using UnityEngine;

public class RingBuffer {
	UnityEngine.MonoBehaviour[] m_list;
	int m_topIdx;
	int m_tailIdx;

	public RingBuffer(UnityEngine.MonoBehaviour[] list_) {
		this.m_list    = list_;
		this.m_topIdx  = 0;
		this.m_tailIdx = list_.Length - 1;
	}

	public T Get<T>() where T : UnityEngine.MonoBehaviour {
		if(this.m_topIdx == this.m_tailIdx) {
			return null;
		}

		System.Object obj = this.m_list[this.m_topIdx];
		this.m_topIdx = (this.m_topIdx + 1) % this.m_list.Length;

		return (T)obj;
	}

	public void Return(MonoBehaviour ret_) {

		this.m_list[this.m_tailIdx] = ret_;
		this.m_tailIdx              = (this.m_tailIdx + 1) % this.m_list.Length;
	}
	
}
