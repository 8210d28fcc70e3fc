using System.Collections;
using UnityEngine;

/// <summary>
/// Loads a chair atlas by name from its asset bundle and gives it to every UISprite of the visitor
/// pool, then calls the callback.
/// </summary>
public class VisitorAtlasAssetCallback
{
	private ArrayList m_spriteList;
	private EventDelegate.Callback m_callback;

	public VisitorAtlasAssetCallback(ref ArrayList _spriteList, string _assetName, EventDelegate.Callback _callback)
	{
		m_spriteList = _spriteList;
		m_callback = _callback;
		AssetbundleLoader.getInstance().Load(_assetName, OnLoaded);
	}

	private void OnLoaded(Object _obj)
	{
		GameObject atlasObj = _obj as GameObject;
		UIAtlas atlas = (atlasObj == null) ? null : atlasObj.GetComponent<UIAtlas>();
		if (atlas != null && m_spriteList != null)
		{
			foreach (UISprite sprite in m_spriteList)
			{
				sprite.atlas = atlas;
			}
		}
		if (m_callback != null)
		{
			m_callback();
		}
	}
}
