using UnityEngine;

/// <summary>
/// アセットバンドルのテクスチャを名前で読み込んで UITexture に貼り、コールバックを呼ぶ。
/// </summary>
public class TextureAssetCallBack
{
	//CallBackの型
	public delegate void CallBack(UITexture _tex);

	private UITexture m_tex;
	private CallBack m_extCallBack;
	private string m_requestName;
	private bool m_isReady = false;
	private bool m_isClear = false;

	//コンストラクタ（ロードリクエスト）
	public TextureAssetCallBack(ref UITexture _tex, string _name, CallBack _extCb = null)
	{
		m_tex = _tex;
		m_requestName = _name;
		m_extCallBack = _extCb;
		AssetbundleLoader.getInstance().Load(_name, BaseCallBack);
	}

	public static TextureAssetCallBack Create(ref UITexture _tex, string _name, CallBack _extCb = null)
	{
		return new TextureAssetCallBack(ref _tex, _name, _extCb);
	}

	//読み込み完了
	public bool IsReady
	{
		get { return m_isReady; }
	}

	public string AssetName
	{
		get { return m_requestName; }
	}

	//UITexture情報を取得
	public UITexture GetUITexture()
	{
		return m_tex;
	}

	/// <summary>
	/// Takes off the texture set by this load and keeps a load still in flight from setting it or
	/// calling back.
	/// </summary>
	public void ClearSetTexture()
	{
		m_isClear = true;
		if (m_tex != null)
		{
			m_tex.mainTexture = null;
		}
	}

	//ロード後にコールバックが呼ばれます
	private void BaseCallBack(Object _obj)
	{
		if (m_isClear)
		{
			return;
		}
		if (m_tex != null)
		{
			m_tex.mainTexture = _obj as Texture;
		}
		m_isReady = true;
		if (m_extCallBack != null)
		{
			m_extCallBack(m_tex);
		}
	}
}
