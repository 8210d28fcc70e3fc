using UnityEngine;

/// <summary>
/// バインド済みCPK内の画像ファイルをパスで読み込んで UITexture に貼り、コールバックを呼ぶ。
/// </summary>
public class TextureAdxCallBack
{
	public delegate void CallBack(UITexture _tex);

	private UITexture m_tex;
	private CallBack m_extCallBack;
	private string m_assetName;
	private bool m_isReady = false;

	/// <param name="_name">アセット名</param>
	/// <param name="_path">CPK内のパス（例 "drama/BG/xxx.jpg"）</param>
	public TextureAdxCallBack(ref UITexture _tex, string _name, string _path, CallBack _extCb)
	{
		m_tex = _tex;
		m_assetName = _name;
		m_extCallBack = _extCb;
		AdxFileManager.GetInstance(true).LoadTextureFile(_path, BaseCallBack);
	}

	/// <summary>
	/// Becomes true only after the load callback has run, and is never reset.
	/// </summary>
	public bool IsReady
	{
		get { return m_isReady; }
	}

	public string AssetName
	{
		get { return m_assetName; }
	}

	public UITexture GetUITexture()
	{
		return m_tex;
	}

	private void BaseCallBack(Texture _tex)
	{
		// The loaded texture is renamed to the asset name, not its path.
		_tex.name = m_assetName;
		// If there is no target, the request is still marked ready and the callback gets null.
		if (m_tex != null)
		{
			m_tex.mainTexture = _tex;
		}
		m_isReady = true;
		if (m_extCallBack != null)
		{
			m_extCallBack(m_tex);
		}
	}
}
