using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アセットバンドルの読み込みを予約しておき、まとめて開始する。全部終わると完了コールバックを呼ぶ。
/// </summary>
public class ReserveLoadAssetBundleManager
{
	public delegate void OnFinishedLoadTexCallback(UITexture tex_);

	public enum TYPE
	{
		TEXTURE,		// UITexture へのテクスチャ
		VISITOR_ATLAS,	// スプライト群へのアトラス
	}

	public class LoadAssetInfo
	{
		public TYPE type;
		public string assetName;
		public UITexture texture;
		public OnFinishedLoadTexCallback loadTexCb;
		public ArrayList spriteList;
	}

	private List<LoadAssetInfo> m_reserveList = new List<LoadAssetInfo>();
	private int m_loadingCount = 0;
	private EventDelegate.Callback m_allFinishedCb = null;

	public void ReserveLoadTex(ref UITexture tex_, string assetName_, OnFinishedLoadTexCallback cb_ = null)
	{
		LoadAssetInfo info = new LoadAssetInfo();
		info.type = TYPE.TEXTURE;
		info.assetName = assetName_;
		info.texture = tex_;
		info.loadTexCb = cb_;
		m_reserveList.Add(info);
	}

	/// <summary>
	/// The atlas in the bundle goes to every UISprite in the list.
	/// </summary>
	public void ReserveLoadVisitorAtlas(ref ArrayList spriteList_, string assetName_)
	{
		LoadAssetInfo info = new LoadAssetInfo();
		info.type = TYPE.VISITOR_ATLAS;
		info.assetName = assetName_;
		info.spriteList = spriteList_;
		m_reserveList.Add(info);
	}

	public void SetCallbackAllFinished(EventDelegate.Callback cb_)
	{
		m_allFinishedCb = cb_;
	}

	/// <summary>
	/// Starts every reserved load and empties the reservations; with none reserved the finished
	/// callback runs at once.
	/// </summary>
	public void StartLoad()
	{
		List<LoadAssetInfo> list = m_reserveList;
		m_reserveList = new List<LoadAssetInfo>();
		// Counted before any load starts, as an asset loaded before comes back within the call.
		m_loadingCount += list.Count;
		foreach (LoadAssetInfo info in list)
		{
			LoadAssetInfo target = info;
			switch (target.type)
			{
			case TYPE.TEXTURE:
				new TextureAssetCallBack(ref target.texture, target.assetName, tex_ => {
					if (target.loadTexCb != null)
					{
						target.loadTexCb(tex_);
					}
					OnFinishedLoad();
				});
				break;
			case TYPE.VISITOR_ATLAS:
				AssetbundleLoader.getInstance().Load(target.assetName, obj_ => {
					GameObject atlasObj = obj_ as GameObject;
					UIAtlas atlas = atlasObj == null ? null : atlasObj.GetComponent<UIAtlas>();
					if (atlas != null)
					{
						foreach (UISprite sprite in target.spriteList)
						{
							sprite.atlas = atlas;
						}
					}
					OnFinishedLoad();
				});
				break;
			}
		}
		if (list.Count == 0)
		{
			OnFinishedLoad();
		}
	}

	private void OnFinishedLoad()
	{
		if (m_loadingCount > 0)
		{
			m_loadingCount--;
		}
		if (m_loadingCount == 0 && m_allFinishedCb != null)
		{
			m_allFinishedCb();
		}
	}
}
