using UnityEngine;

/// <summary>
/// アセットバンドルのテクスチャを名前で読み込み、Sprite にしてコールバックに渡す。
/// </summary>
public class SpriteAssetCallBack
{
	public delegate void CallBack(Sprite _sprite);

	private Sprite m_sprite;
	private CallBack m_extCallBack;

	/// <param name="_sprite">今の Sprite（大きさの中心を引き継ぐ。無い時は中央）</param>
	public SpriteAssetCallBack(ref Sprite _sprite, string _name, CallBack _extCb = null)
	{
		// Only the value is kept; the caller's variable passed by ref is never reassigned.
		m_sprite = _sprite;
		m_extCallBack = _extCb;
		AssetbundleLoader.getInstance().Load(_name, BaseCallBack);
	}

	private void BaseCallBack(Object _obj)
	{
		Texture2D tex = _obj as Texture2D;
		if (tex != null)
		{
			Vector2 pivot = (m_sprite != null) ? m_sprite.pivot : new Vector2(0.5f, 0.5f);
			m_sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), pivot);
			m_sprite.name = tex.name;
		}
		// This also runs when the asset is not a texture, and then passes the old sprite, which
		// may be null.
		if (m_extCallBack != null)
		{
			m_extCallBack(m_sprite);
		}
	}
}
