/*
 * Debug screen that downloads an asset bundle from a typed or pasted URL and shows its main asset,
 * either as a texture on dispTexture or as an atlas sprite on dispSprite. OnGUI draws the controls
 * and starts the loadAssetbundle coroutine, which fills the widgets and clears the loading flag
 * when it ends, whether it succeeded or not. The shader, sprite index and scale controls then work
 * on whatever is currently shown. "Clean Cache" resets both widgets and empties Unity's bundle
 * cache. Without that, the version-1 cache lookup keeps returning the first download of a URL.
 */
using UnityEngine;
using System.Collections;

public class AssetbundleTest : MonoBehaviour
{
	public UITexture dispTexture;
	public UISprite dispSprite;
	/// <summary>
	/// Scale applied to both widgets on every OnGUI pass, set by the slider in the range 0 to 5.
	/// </summary>
	private float tex_scale = 1.0f;
	
	// Shader Type
	private string[] shaders = new string[]{"Unlit/Transparent Colored","Unlit/ChromaPack Opaque","Unlit/ChromaPack Transparent 18bpp","Unlit/ChromaPack Perfect"};
	private int shader_type = 0;
	private string loadurl = string.Empty;
	
	/// <summary>
	/// True while a loadAssetbundle coroutine runs; both LOAD buttons are hidden until it ends, so
	/// only one load runs at a time.
	/// </summary>
	private bool loading = false;
	/// <summary>
	/// Chooses which widget the bottom controls act on: false means the texture and shader
	/// controls, true means the sprite controls.
	/// </summary>
	private bool sprite_mode = false;
	private UIAtlas loadAtlas = null;

	private int sprite_count = 0;
	/// <summary>
	/// Last download or load error, drawn in red by OnGUI; it is kept across failed retries and
	/// cleared only after a successful load.
	/// </summary>
	private string err_msg = null;
	
	#region UITEXTFIELD PASTE
	
	/// <summary>
	/// Cached result of the reflection lookup, so GUIUtility is searched once per process rather
	/// than on every access.
	/// </summary>
	private static System.Reflection.PropertyInfo m_systemCopyBufferProperty = null;
	/// <summary>
	/// Finds the non-public static GUIUtility.systemCopyBuffer property and throws if this Unity
	/// build does not have it.
	/// </summary>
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
	
	/// <summary>
	/// Reads or writes the system clipboard through the reflected property; the Paste button uses
	/// it to fill the URL field.
	/// </summary>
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
		string[] arrayCmdArgs = System.Environment.GetCommandLineArgs();
		
		Debug.Log("GetCommandLineArgs: {0}" + string.Join(", ", arrayCmdArgs));
	}
	
	//----------------
	// GUI処理
	//----------------
	private void OnGUI ()
	{
		// Scales the fixed rectangles below to the current screen, so every position is in one
		// design resolution.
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

		if(GUI.Button(new Rect(10,70,180,50),"Paste",btnstyle)){
			// Replaces the URL with the clipboard text; the text field below then shows and edits
			// that value.
			loadurl = clipBoard;
		}
		GUI.Label(new Rect(10,20,50,30),"url:", lblstyle);
		loadurl = GUI.TextField(new Rect(50,20,1050,30),loadurl,txtstyle);
		
		// Each LOAD button shows the widget for its mode and hides the other one before the
		// coroutine starts.
		if(!loading && GUI.Button(new Rect(10,150,180,60),"LOAD TEXTURE",btnstyle)){
			loading = true;
			sprite_mode = false;
			dispTexture.gameObject.SetActive(true);
			dispSprite.gameObject.SetActive(false);
			StartCoroutine(loadAssetbundle(loadurl));
		}
		if(!loading && GUI.Button(new Rect(940,150,180,60),"LOAD SPRITE",btnstyle)){
			loading = true;
			sprite_mode = true;
			dispTexture.gameObject.SetActive(false);
			dispSprite.gameObject.SetActive(true);
			StartCoroutine(loadAssetbundle(loadurl,true));
		}

		// Created Cacheclean
		if(GUI.Button(new Rect(940,70,180,50),"Clean Cache",btnstyle)){
			
			// Puts a placeholder texture back at 100x100 at the origin, drops the sprite atlas and
			// resets the scale. UnloadUnusedAssets can then free the old assets before CleanCache
			// empties the bundle cache.
			dispTexture.mainTexture = Resources.Load("DORVELIO/Common/Effect/dot_black") as Texture;
			dispTexture.width  = 100;
			dispTexture.height = 100;
			dispTexture.gameObject.transform.localPosition = Vector3.zero;
			dispSprite.atlas = null;
			dispSprite.spriteName = string.Empty;
			loadAtlas = null;
			tex_scale = 1.0f;
			Resources.UnloadUnusedAssets();
			Caching.CleanCache();
		}
		
		// Texture mode
		if(!sprite_mode){
			if(GUI.Button(new Rect(10,540,180,60),"Shader Change",btnstyle)) {
				shader_type++;
				// Wraps the index around, so with four shaders, pressing at index 3 gives 4 % 4 =
				// 0.
				shader_type %= shaders.Length;
				dispTexture.shader = Shader.Find(shaders[shader_type]);
				if(dispTexture.mainTexture != null) {
					// A mipMapBias above 1 sets the width from its integer part, for example 300.7
					// gives 300; otherwise the texture's own width is used.
					if(dispTexture.mainTexture.mipMapBias>1.0f) {
						dispTexture.width=(int)dispTexture.mainTexture.mipMapBias;
					} else {
						dispTexture.width=dispTexture.mainTexture.width;
					}
				}
			}
			GUI.Label(new Rect(10,600,500,40),"shader:"+shaders[shader_type], lblstyle);
			if(dispTexture.mainTexture != null) {
				GUI.Label(new Rect(980,600,150,40),"h:"+dispTexture.height+"  w:"+dispTexture.width, lblstyle);
			}
		// Sprite mode
		}else{
			if(dispSprite.atlas != null) {
				if(GUI.Button(new Rect(10,540,180,60),"Next Sprite",btnstyle)) {
					sprite_count++;
					// Wraps to the first sprite after the last; with 3 sprites, index 2 goes to 0.
					sprite_count %= dispSprite.atlas.spriteList.Count;
					dispSprite.spriteName = dispSprite.atlas.spriteList[sprite_count].name;
					dispSprite.MakePixelPerfect();
				}
				GUI.Label(new Rect(10,600,500,40),"sprite["+(sprite_count+1)+"/"+dispSprite.atlas.spriteList.Count+"]:"+dispSprite.spriteName, lblstyle);
				GUI.Label(new Rect(980,600,150,40),"h:"+dispSprite.height+"  w:"+dispSprite.width, lblstyle);
			}
		}
		// The maximum is given first, so 5 sits at the top of the slider and 0 at the bottom.
		tex_scale = GUI.VerticalSlider(new Rect(20,250,50,250),tex_scale,5.0f,0.0f);
		GUI.Label(new Rect(10,350,250,40),"scale:"+tex_scale, lblstyle);

		dispTexture.gameObject.transform.localScale = new Vector3(tex_scale,tex_scale,1);
		dispSprite.gameObject.transform.localScale = new Vector3(tex_scale,tex_scale,1);
		
		if(err_msg != null) {
			GUI.Label(new Rect(0,300,1136,40),"err:"+err_msg, errstyle);
		}
	}

	//----------------
	// Assetbundle取得処理
	//---------------- 
	private IEnumerator loadAssetbundle(string url, bool _sprite = false)
	{
		LogDebug (string.Format ("AssetBundle Load Start. [{0}]", url));
		LogDebug (url);
		
		{
			int cnt = 0;
			bool loaded = false;
			// Tries up to five times; cnt is pre-incremented, so the trials are numbered 1 to 5.
			while(++cnt <= 5)
			{
				LogDebug (string.Format ("Trial {0}", cnt));
				
				// Version 1 is fixed, so once a URL is cached, later loads of it come from the
				// cache until Clean Cache is pressed.
				using(WWW w = WWW.LoadFromCacheOrDownload(url, 1)) 
				{
					yield return w;
					if(w.error != null)
					{
						LogError(string.Format ("{0} [{1}]", w.error,url));
						err_msg = w.error;
						loaded = false;
						// Tries the next attempt; leaving the using block disposes this request
						// first.
						continue;
					}
					else
					{
						try
						{
							if(w.assetBundle.mainAsset != null) {
								if(_sprite) {
									// Sprite mode expects the main asset to be a GameObject
									// carrying a UIAtlas. The first sprite in the atlas is shown
									// at its pixel size; an empty sprite list throws here and is
									// handled by the catch below.
									GameObject _obj = (GameObject)w.assetBundle.mainAsset;
									loadAtlas = _obj.GetComponent<UIAtlas>();
									dispSprite.atlas = loadAtlas;
									sprite_count=0;
									if(loadAtlas!=null) {
										dispSprite.spriteName = dispSprite.atlas.spriteList[sprite_count].name;
										dispSprite.MakePixelPerfect();
									}
								// Texture mode
								} else {
									Texture _tex = (Texture)(w.assetBundle.mainAsset);
									dispTexture.mainTexture = _tex;
									if(_tex!=null) {
										if(_tex.mipMapBias>1.0f) {
											dispTexture.width=(int)_tex.mipMapBias;
										} else {
											dispTexture.width=_tex.width;
										}
										dispTexture.height=_tex.height;
									}
								}
							}
							
							// Unload(false) frees the bundle but keeps the assets already loaded
							// from it, so the shown texture or atlas stays valid.
							w.assetBundle.Unload(false);
							w.Dispose ();
							loaded = true;
						}
						catch(System.Exception e)
						{
							// A failed load is logged and recorded, but loaded stays false, so the
							// loop tries again.
							LogError(string.Format ("{0} [{1}]", e.Message,url));
							w.assetBundle.Unload(false);
							w.Dispose ();
							err_msg = e.Message;
						}
					}
				
					if (loaded)
					{
						LogDebug (string.Format ("AssetBundle Load Success. [{0}]", url));
						break;
					}
				}
			}
			
			// Both outcomes clear loading so the LOAD buttons come back; only success clears the
			// error text.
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
