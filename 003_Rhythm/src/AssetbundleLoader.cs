using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アセットバンドルをサーバー（Boot.assetbundle_url）から名前で読み込み、メインアセットを返す。
/// 読み込んだアセットは名前で保持し、次からはそれを返す。
/// 読み込めないアセット（サーバーに無い・接続先が無い）は、アセット名を付けた空のテクスチャを返す。
/// </summary>
public class AssetbundleLoader : MonoBehaviour
{
	public delegate void CallBack(Object _obj);

	/// バンドルのプラットフォームフォルダ
	private const string TARGET = "Android";

	private static AssetbundleLoader s_instance = null;
	private static Dictionary<string, Object> s_assetTable = new Dictionary<string, Object>();

	public static AssetbundleLoader getInstance(bool isCreate = true)
	{
		// The one caller passing false (GachaAnimeBase) loads through the answer at once, so there is always one.
		if (s_instance == null)
		{
			GameObject obj = new GameObject("AssetbundleLoader");
			DontDestroyOnLoad(obj);
			s_instance = obj.AddComponent<AssetbundleLoader>();
		}
		return s_instance;
	}

	/// <summary>
	/// Stops every load in flight (their callbacks never run) and forgets what was loaded.
	/// </summary>
	public static void Finish()
	{
		if (s_instance != null)
		{
			Destroy(s_instance.gameObject);
		}
		s_instance = null;
		s_assetTable.Clear();
	}

	public static void UnloadUnusedAssets()
	{
		s_assetTable.Clear();
		Resources.UnloadUnusedAssets();
	}

	public static void UnloadUnusedAsset(string _name)
	{
		s_assetTable.Remove(_name);
	}

	/// <summary>
	/// An asset loaded before is handed back at once, within this call.
	/// </summary>
	public void Load(string _name, CallBack _cb)
	{
		Object asset;
		if (s_assetTable.TryGetValue(_name, out asset) && asset != null)
		{
			if (_cb != null)
			{
				_cb(asset);
			}
			return;
		}
		StartCoroutine(LoadInternal(_name, _cb));
	}

	private IEnumerator LoadInternal(string _name, CallBack _cb)
	{
		Object asset = null;
		if (!string.IsNullOrEmpty(Boot.assetbundle_url))
		{
			// e.g. "card_l_123" -> <assetbundle_url>Android/card_l_123.unity3d
			string url = Boot.assetbundle_url + TARGET + "/" + _name + ".unity3d";
			using (WWW w = WWW.LoadFromCacheOrDownload(url, 1))
			{
				yield return w;
				if (w.error != null)
				{
					Dorbetor.Log.w(string.Format("AssetBundle Load Error. {0} [{1}]", w.error, url));
				}
				else if (w.assetBundle != null)
				{
					asset = w.assetBundle.mainAsset;
					// Unload(false) frees the bundle but keeps the asset.
					w.assetBundle.Unload(false);
				}
			}
		}
		if (asset == null)
		{
			Texture2D blank = new Texture2D(2, 2);
			blank.name = _name;
			asset = blank;
		}
		s_assetTable[_name] = asset;
		if (_cb != null)
		{
			_cb(asset);
		}
	}
}
