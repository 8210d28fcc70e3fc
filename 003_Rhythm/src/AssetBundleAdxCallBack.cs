using UnityEngine;

/// <summary>
/// バインド済みCPK内のアセットバンドルをパスで読み込み、コールバックを呼ぶ。
/// </summary>
public class AssetBundleAdxCallBack
{
	public delegate void CallBack(AssetBundle _bundle);

	private AssetBundle m_bundle;
	private CallBack m_extCallBack;
	private string m_assetName;
	private bool m_isReady = false;

	/// <param name="_name">アセット名</param>
	/// <param name="_path">CPK内のパス（例 "drama/effect/Android/xxx.unity3d"）</param>
	public AssetBundleAdxCallBack(ref AssetBundle _bundle, string _name, string _path, CallBack _extCb)
	{
		m_bundle = _bundle;
		m_assetName = _name;
		// The callback is stored before loading starts, so a load that calls back before the
		// constructor returns still reaches it.
		m_extCallBack = _extCb;
		AdxFileManager.GetInstance(true).LoadAssetBundleFile(_path, BaseCallBack);
	}

	public bool IsReady
	{
		get { return m_isReady; }
	}

	public string AssetName
	{
		get { return m_assetName; }
	}

	public AssetBundle GetAssetBundle()
	{
		return m_bundle;
	}

	private void BaseCallBack(AssetBundle _bundle)
	{
		// The loaded bundle replaces the one passed to the constructor. Until then GetAssetBundle
		// returns that one.
		m_bundle = _bundle;
		m_isReady = true;
		if (m_extCallBack != null)
		{
			m_extCallBack(m_bundle);
		}
	}
}
