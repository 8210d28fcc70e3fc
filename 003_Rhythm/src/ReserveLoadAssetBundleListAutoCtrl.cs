/*
 * Queues texture loads and runs them one at a time from Update. Reserving an entry enables the
 * component. On each idle frame it starts the entry at the head and removes it from the queue, and
 * the load's completion callback sets the state back to idle so the next entry can start. The
 * component disables itself once the queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReserveLoadAssetBundleListAutoCtrl : MonoBehaviour {

	private 	List<ReserveLoadAssetBundleManager.LoadAssetInfo>	m_loadList;
	private		ReserveLoadAssetBundleManager.LoadAssetInfo			m_currentInfo;
	private 	STATE 												m_state;

	private enum STATE {
		IDLE,
		LOADING,
	}

	/// <summary>
	/// Must run before ReserveLoadTexAuto, which adds to the list created here.
	/// </summary>
	public void Setting() {
		this.m_loadList = new List<ReserveLoadAssetBundleManager.LoadAssetInfo>();
		this.m_state    = STATE.IDLE;
		base.enabled    = false;
	}

	public void ReserveLoadTexAuto(ref UITexture tex_, string assetName_, ReserveLoadAssetBundleManager.OnFinishedLoadTexCallback cb_ = null) {
		ReserveLoadAssetBundleManager.LoadAssetInfo info = new ReserveLoadAssetBundleManager.LoadAssetInfo();
		info.type          = ReserveLoadAssetBundleManager.TYPE.TEXTURE;
		info.assetName     = assetName_;
		info.texture       = tex_;
		info.loadTexCb     = cb_;
		this.m_loadList.Add(info);
		base.enabled = true;
	}

	private void LoadTexture(ReserveLoadAssetBundleManager.LoadAssetInfo info_) {
		this.m_state       = STATE.LOADING;
		this.m_currentInfo = info_;
		new TextureAssetCallBack(ref info_.texture, info_.assetName, new TextureAssetCallBack.CallBack(OnFinishedLoadTex));
	}

	private void OnFinishedLoadTex(UITexture tex_) {
		// The callback defaults to null in ReserveLoadTexAuto, so it is invoked here only when set.
		if(this.m_currentInfo.loadTexCb != null) {
			this.m_currentInfo.loadTexCb.Invoke(tex_);
		}
		this.m_currentInfo = null;
		this.m_state       = STATE.IDLE;
	}

	private void Update() {
		if(this.m_loadList == null || this.m_loadList.Count <= 0) {
			base.enabled = false;
			return;
		}

		if(this.m_state != STATE.IDLE) {
			return;
		}

		// Only texture entries start a load. An entry of any other type is removed without
		// loading, and the state stays idle.
		switch(this.m_loadList[0].type) {
			case ReserveLoadAssetBundleManager.TYPE.TEXTURE:
				this.LoadTexture(this.m_loadList[0]);
				break;
		}



		this.m_loadList.RemoveAt(0);

	}
	
}
