/*
 * Debug screen that loads six card images for one card ID as asset bundles and shows each on its
 * own UITexture. Start connects to the debug server chosen in PlayerPrefs, and waitInitDone sets
 * isInitDone once Boot has finished, which is what lets OnGUI draw. START builds one URL per image
 * variant and runs six loadAssetbundle coroutines at the same time. Each coroutine writes only its
 * own texture but shares the loading and err_msg fields with the others.
 */
using UnityEngine;
using System.Collections;

public class CardTest : MonoBehaviour
{
	public UITexture cardTexture1;
	public UITexture cardTexture2;
	public UITexture cardTexture3;
	public UITexture cardTexture4;
	public UITexture cardTexture5;
	public UITexture cardTexture6;

	// Shader Type
	private string target = "Android";
	private string[] shaders = new string[]{"Unlit/ChromaPack Opaque","Unlit/Transparent Colored","Unlit/ChromaPack Transparent 18bpp","Unlit/ChromaPack Perfect"};
	private int shader_type = 0;
	private string fullurl = string.Empty;
	private string cardId = string.Empty;
	private bool isInitDone = false;
	
	private bool loading = false;
	private bool sprite_mode = false;
	private UIAtlas loadAtlas = null;
	
	private float tex_scale = 1.0f;
	private int sprite_count = 0;
	private string err_msg = null;
	
	#region UITEXTFIELD PASTE
	
	private static System.Reflection.PropertyInfo m_systemCopyBufferProperty = null;
	private static System.Reflection.PropertyInfo GetSystemCopyBufferProperty()
	{
		if (m_systemCopyBufferProperty == null)
		{
			System.Type T = typeof(GUIUtility);
			m_systemCopyBufferProperty = T.GetProperty( "systemCopyBuffer", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
			if (m_systemCopyBufferProperty == null)
				throw new System.Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
		}
		
		return m_systemCopyBufferProperty;
	}
	
	static public string clipBoard
	{
		get
		{
			System.Reflection.PropertyInfo P = GetSystemCopyBufferProperty();
			return (string)P.GetValue(null, null);
		}
		set
		{
			System.Reflection.PropertyInfo P = GetSystemCopyBufferProperty();
			P.SetValue(null, value, null);
		}
	}
	#endregion

	//----------------
	// 有効時に呼ばれる
	//----------------
	private void OnEnable ()
	{
	}
	
	//----------------
	// 開始時に呼ばれる
	//----------------
	private void Start ()
	{
		// The saved "DebugSelectIPCount" index, 0 by default, picks the server that both Start and
		// the URL template in OnGUI use.
		Boot.DebugServerConnection(Boot.select_ip_type[PlayerPrefs.GetInt("DebugSelectIPCount", 0)]);
		StartCoroutine(waitInitDone());
		
		string[] arrayCmdArgs = System.Environment.GetCommandLineArgs();
		
		Debug.Log("GetCommandLineArgs: {0}" + string.Join(", ", arrayCmdArgs));
	}
	
	//----------------
	// GUI処理
	//----------------
	private void OnGUI ()
	{
		// Nothing is drawn until waitInitDone has seen Boot finish initializing.
		if(!isInitDone) {
			return;
		}
		GUI.matrix = DevGUI.GetScreenFitGUIMatrix();
		
		GUIStyle btnstyle = new GUIStyle(GUI.skin.button);
		btnstyle.fontSize = 20;
		
		GUIStyle txtstyle = new GUIStyle(GUI.skin.textField);
		txtstyle.fontSize = 20;
		
		GUIStyle areastyle = new GUIStyle(GUI.skin.textArea);
		areastyle.fontSize = 20;
		
		GUIStyle lblstyle = new GUIStyle(GUI.skin.label);
		lblstyle.fontSize = 20;
		
		GUIStyle errstyle = new GUIStyle(GUI.skin.label);
		GUIStyleState state = new GUIStyleState();
		state.textColor = Color.red;
		errstyle.fontSize = 30;
		errstyle.alignment = TextAnchor.LowerCenter;
		errstyle.normal = state;

		if(GUI.Button(new Rect(380,20,100,50),"Paste",btnstyle)){
			cardId = clipBoard;
		}
		GUI.Label(new Rect(10,30,100,50),"Card ID:", lblstyle);
		cardId = GUI.TextField(new Rect(110,20,200,50), cardId, txtstyle);
		
		// Rebuilt on every OnGUI pass: {0} is the bundle name and {1} is the platform folder. A
		// non-empty Boot.assetbundle_url replaces the server part. With that base set and card ID
		// 1001, the first image loads base + "Android/card_l_1001.unity3d".
		fullurl = "http://"+Boot.ip_addr_tbl[(int)Boot.select_ip_type[PlayerPrefs.GetInt("DebugSelectIPCount", 0)]]+"/contents/asset/AssetBundles/{1}/{0}.unity3d";
		if(!string.IsNullOrEmpty(Boot.assetbundle_url)){
			fullurl = Boot.assetbundle_url + "{1}/{0}.unity3d";
		}
		
		// All six loads share the one loading flag, so the first coroutine to finish brings START
		// back while the others may still be running.
		if(!loading && GUI.Button(new Rect(500,20,100,50),"START",btnstyle)){
			loading = true;
			sprite_mode = false;
			cardTexture1.gameObject.SetActive(true);
			StartCoroutine(loadAssetbundle(string.Format (fullurl, "card_l_" + cardId, target), cardTexture1));
			StartCoroutine(loadAssetbundle(string.Format (fullurl, "card_m_" + cardId, target), cardTexture2));
			StartCoroutine(loadAssetbundle(string.Format (fullurl, "card_s_" + cardId, target), cardTexture3));
			StartCoroutine(loadAssetbundle(string.Format (fullurl, "card_c_" + cardId, target), cardTexture4));
			StartCoroutine(loadAssetbundle(string.Format (fullurl, "card_bg_" + cardId, target), cardTexture5));
			StartCoroutine(loadAssetbundle(string.Format (fullurl, "card_bgcpp_" + cardId, target), cardTexture6));
		}

		// Shaders are set again on every OnGUI pass for textures 1, 4, 5 and 6; textures 2 and 3
		// keep the shader they already have.
		cardTexture1.shader = Shader.Find(shaders[0]);
		cardTexture4.shader = Shader.Find(shaders[2]);
		cardTexture5.shader = Shader.Find(shaders[0]);
		cardTexture6.shader = Shader.Find(shaders[3]);

		if(err_msg != null) {
			GUI.Label(new Rect(0,300,1136,40),"err:"+err_msg, errstyle);
		}
	}
	
	/// <summary>
	/// Polls Boot once per frame and opens the GUI when initialization is done.
	/// </summary>
	private IEnumerator waitInitDone()
	{
		while(!Boot.isDoneInit()) 
		{
			yield return null;
		}
		
		isInitDone = true;
	}

	//----------------
	// Assetbundle取得処理
	//---------------- 
	private IEnumerator loadAssetbundle(string url, UITexture texture)
	{
		LogDebug (string.Format ("AssetBundle Load Start. [{0}]", url));
		
		// The target is shown before downloading; it is hidden again only if loading its asset
		// throws.
		texture.gameObject.SetActive(true);
		
		LogDebug (url);
		
		{
			int cnt = 0;
			bool loaded = false;
			// Up to five attempts per URL, numbered 1 to 5 in the log.
			while(++cnt <= 5)
			{
				LogDebug (string.Format ("Trial {0}", cnt));
				
				using(WWW w = WWW.LoadFromCacheOrDownload(url, 1)) 
				{
					yield return w;
					if(w.error != null)
					{
						LogError(string.Format ("{0} [{1}]", w.error,url));
						err_msg = w.error;
						loading = false;
						continue;
					}
					try
					{
						if(w.assetBundle.mainAsset != null) {
							// Texture mode
								Texture _tex = (Texture)(w.assetBundle.mainAsset);
								texture.mainTexture = _tex;
								if(_tex!=null) {
									if(_tex.mipMapBias>1.0f) {
										// A mipMapBias above 1 gives the width from its integer
										// part, for example 512.0 gives 512; otherwise the texture
										// width is used. The height always comes from the texture.
										texture.width=(int)_tex.mipMapBias;
									} else {
										texture.width=_tex.width;
									}
									texture.height=_tex.height;
								}
						}
						
						// Unload(false) frees the bundle but keeps the loaded texture, which the
						// UITexture goes on showing.
						w.assetBundle.Unload(false);
						w.Dispose ();
						loaded = true;
					}
					catch(System.Exception e)
					{
						// A thrown load hides this card's widget, records the error and leaves
						// loaded false, so another attempt follows.
						texture.gameObject.SetActive(false);
						loading = false;
						
						LogError(string.Format ("{0} [{1}]", e.Message,url));
						w.assetBundle.Unload(false);
						w.Dispose ();
						err_msg = e.Message;
					}
				
					if (loaded)
					{
						LogDebug (string.Format ("AssetBundle Load Success. [{0}]", url));
						break;
					}
				}
			}
			
			if (!loaded)
			{
				LogDebug (string.Format ("AssetBundle Load Error. [{0}]", url));
				loading = false;
			}
			// 読み込み成功
			else
			{
				err_msg = null;
				loading = false;
			}
		}
	}

    private void LogDebug(string str)
    {
        Dorbetor.Log.d(str);
    }

    private void LogError(string str)
    {
        Dorbetor.Log.e(str);
    }
}
