/// <summary>
/// Loads a texture from an asset bundle by name into one UITexture and then runs an optional caller
/// callback. One instance tracks only the latest request.
/// </summary>
public class TextureAssetCallBackCustom
		{
			//CallBackの型
			public delegate void CallBack( UITexture _tex );

			UITexture m_tex;
			TextureAssetCallBackCustom.CallBack m_extCallBack;

			string m_reqestName;
			
			//コンストラクタ
			public TextureAssetCallBackCustom( )
			{
				
			}
			
			//UITexture情報を取得
			public UITexture GetUITexture()
			{
				return m_tex;	
			}
			
			//テクスチャ情報を取得
			public UnityEngine.Texture GetTexture( )
			{
				return m_tex.mainTexture;
			}
			
			//ロードリクエスト
			public void RequestLoad( ref UITexture _tex, string _name, TextureAssetCallBackCustom.CallBack _extCb = null)
			{
				m_tex = _tex;
				m_reqestName = _name;
				m_extCallBack = _extCb;
				// A texture asked for before this request that loads after it is not this request's (the check is for a misnamed bundle).
				AssetbundleLoader.getInstance().Load( _name, _obj => { if( _name == m_reqestName ) BaseCallBack( _obj ); } );
			}
			
			//ロード後にコールバックが呼ばれます
			public void BaseCallBack( UnityEngine.Object _obj )
			{
				if( _obj == null )
				{
					//エラー
					Dorbetor.Log.e( "Texture call back : null." );
				}
				
				UnityEngine.Texture tex = (UnityEngine.Texture)_obj;
				
				// The loaded texture's own name must equal the requested bundle name; on a
				// mismatch the target is left untouched and the callback never runs.
				if( tex != null && tex.name != m_reqestName )
				{
					DevTools.Assertion.StartShowDialog("filname not equal internal filename.\r\nplease rebuild assetbundle.\r\n" + m_reqestName);
					return;
				}
				
				// A null result gets past the error log and clears the texture, and the callback
				// still runs.
				m_tex.mainTexture = tex;
				
				if( m_extCallBack != null )
				{
					m_extCallBack(m_tex);		
				}
			}
		}
