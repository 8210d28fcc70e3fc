/*
 * Test harness that plays one story script (LoadAsset) through the StorySceneMain found in the
 * scene and can save the screen as a PNG. Awake hides the scene and restores the saved capture
 * folder. DebugConnect connects to the server, binds the common CPK files and registers two voice
 * cue sheets; the start buttons wait for all of this. OnGUI drives a three-step capture state: a
 * press moves it to WORKING, the next OnGUI call moves it to FINISH, and the call after that takes
 * the screenshot. An optional debug bind overlays files from a folder under StreamingAssets.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public class StorySceneTest : MenuBase
{
	/// <summary>
	/// Capture steps: USUAL draws the controls, WORKING waits one OnGUI call, and FINISH takes the
	/// shot and returns to USUAL.
	/// </summary>
	private enum CAPTURE_FRAME_TIMING {
		USUAL,//通常
		WORKING,
		FINISH
	}
	public UnityEngine.TextAsset LoadAsset;
	
	/// <summary>
	/// プロキシを使用するか
	/// </summary>
	public bool m_isUseProxy = false;
	
	public Boot.IPADDR IPAddrType = Boot.IPADDR.Intra;
	
	private StorySceneMain m_StorySceneMain;
	private bool useCapture = false;
	private bool initText = true;
	private bool confirmVisible = false;
	private CAPTURE_FRAME_TIMING captureState = CAPTURE_FRAME_TIMING.USUAL;
	/// <summary>
	/// Folder for PNG captures; it is saved to PlayerPrefs when capture is requested and restored
	/// in Awake.
	/// </summary>
	public string captureFileDirectory = string.Empty;

	private static readonly string SystemVoiceCpkName = "SystemVoice000";
	private static readonly string CollaboVoiceCpkName = "CollaboVoice";

	//----------------
	// 初回フレーム前処理
	//----------------
	private void Awake ()
	{
		m_StorySceneMain = GameObject.Find("StoryScene").GetComponent<StorySceneMain>();
        m_StorySceneMain.gameObject.SetActive(false);
		m_StorySceneMain.SetSceneEndCallback(this.StorySceneEnd);
		// Sets a windowed 640x960 resolution, which is also the size of the captured image.
		Screen.SetResolution(640, 960, false);
		// キャプチャ正式
		captureState = CAPTURE_FRAME_TIMING.USUAL;
		useCapture = false;
		initText = true;
		confirmVisible = false;
		// キャプチャファイル指定
		captureFileDirectory = PlayerPrefs.GetString("bkup_storyscenetest_capturedir");
	}

	//----------------
	// 開始時に呼び出し
	//----------------
	private void Start()
	{
		StartCoroutine(DebugConnect());
		
		// メモリ表示がギガ -、-; になるので切っておく
		DevMemory.SetVisible(false);
	}

	private IEnumerator DebugConnect()
	{
		Boot.DebugServerConnection(IPAddrType);
		// Waits for Boot before any master or file request.
		while(!Boot.isDoneInit())
		{
			yield return null;
		}
		
		// マスターロード
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION);
		
		
		// VoiceDramaでのボイス再生に使用するボイスcueSheetを作成
		// CpkListMasterはstory_scene_testでロードしていない事になっているため、全てのCpkファイルパスが取得できない状態になっている
		// そのため、自分でバインドしてNG返す為ここで登録している

		// Story_Scene_Testでも使用するため、ここで登録を行う
		AdxFileManager.GetInstance().UpdateStageTable();
		// Binds the common-stage CPK list itself; the loop below holds the cue sheet setup until
		// every file is bound.
		AdxFileManager.GetInstance().BindCpkListMaster(AdxFileManager.STAGE.COMMON);

		while(!AdxFileManager.GetInstance().IsBindCpkFileAll())
		{
			yield return new WaitForEndOfFrame();
		}

		// Each cue sheet is removed before it is added, so repeated runs register the name only
		// once, using the shared binder.
		CriAtom.RemoveCueSheet(SystemVoiceCpkName);
		CriAtom.AddCueSheet(SystemVoiceCpkName, SystemVoiceCpkName + ".acb", SystemVoiceCpkName + ".awb", AdxFileManager.GetInstance().GetBinder());

		CriAtom.RemoveCueSheet(CollaboVoiceCpkName);
		CriAtom.AddCueSheet(CollaboVoiceCpkName, CollaboVoiceCpkName + ".acb", CollaboVoiceCpkName + ".awb", AdxFileManager.GetInstance().GetBinder());
	}

	/// <summary>
	/// End callback set in Awake: it finishes the scene and clears push_start so the start buttons
	/// show again.
	/// </summary>
	public void StorySceneEnd()
	{
		m_StorySceneMain.SetEnd();
		push_start = false;
	}

	//----------------------
	// GUIウィンドウ描画処理
	//----------------------
	private bool push_start = false;
	/// <summary>
	/// Set the first time DEBUG BIND is pressed and never reset, so that button is available only
	/// once.
	/// </summary>
	private bool debug_bind = false;
	/// <summary>
	/// True while BindDirectory runs; it holds back the start buttons.
	/// </summary>
	private bool binding_now = false;
	private void OnGUI()
	{
		// キャプチャ用
		if(captureState == CAPTURE_FRAME_TIMING.USUAL) {

			// 確認用画面が表示されている時は押させない
			if(confirmVisible == false)
			{
				// The start buttons appear only when Boot is ready, no debug bind is running, no
				// scene is playing and all CPK files are bound. Otherwise the capture control is
				// offered.
				if(Boot.isDoneInit() && !binding_now && !push_start && AdxFileManager.GetInstance().IsBindCpkFileAll()) {
					displayStartButton();
				} else {
					defineFunction();
				}
			}

			//-------------------------------------
			//押したらURL指定したらそれをロードするように。 ※デバッグ用
			if(Boot.isDoneInit() && !debug_bind && !push_start && AdxFileManager.GetInstance().IsBindCpkFileAll() && GUI.Button(new Rect(20,500,210,80), "DEBUG BIND"))
			{
				debug_bind = true;
				string dataURL = CriWare.streamingAssetsPath + "/DramaDebug";
				StartCoroutine(BindDirectory(dataURL));
			}
			//-------------------------------------
		}

		// 画面描画が一段落したら次のフレームでキャプチャ処理
		switch (captureState) {
			case CAPTURE_FRAME_TIMING.USUAL:
				break;
			case CAPTURE_FRAME_TIMING.WORKING:
				// Holding the state for one extra OnGUI call lets the scene draw before ReadPixels
				// reads the screen.
				captureState = CAPTURE_FRAME_TIMING.FINISH;
				break;
			case CAPTURE_FRAME_TIMING.FINISH:
				CaptureScreen();
				captureState = CAPTURE_FRAME_TIMING.USUAL;
				// The scene is hidden after capture; the OK button in the result dialog shows it
				// again.
				m_StorySceneMain.gameObject.SetActive(false);
				break;
			default:
				break;
		}

	}

	private void displayStartButton()
	{
		if(GUI.Button(new Rect(30,220,210,100), "START SCENE"))
		{
			useCapture = false;
			PlayLoadAsset();
		}
		// Both buttons play the same asset; this one also enables the capture button in
		// defineFunction.
		if(GUI.Button(new Rect(300,220,210,100), "START SCENE\nキャプチャあり"))
		{
			useCapture = true;
			PlayLoadAsset();
		}
	}

	private void defineFunction()
	{
		// キャプチャ有効処理
		if(useCapture && GUI.Button(new Rect(20,10,225,40), "CAPTURE (.png) \n画面比率を<16:9>に設定して下さい"))
		{
			PlayerPrefs.SetString("bkup_storyscenetest_capturedir", captureFileDirectory);
			m_StorySceneMain.IsDecide = true;
			// Moves from USUAL to WORKING, which starts the capture steps in OnGUI; IsDecide is
			// set on the scene until the dialog is closed.
			captureState++;
		}
	}
	private void CaptureScreen () //キャプチャ
	{
		if(Directory.Exists(captureFileDirectory)) {
			String captureFileName = string.Empty;
			// A "\" is added only when the folder does not already end with a separator, giving
			// <folder>\<asset name>_<yyyyMMdd_HHmmss>.png.
			if(captureFileDirectory.EndsWith("\\") || captureFileDirectory.EndsWith("/")) {
				captureFileName = captureFileDirectory + LoadAsset.name + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
			} else {
				captureFileName = captureFileDirectory + "\\" + LoadAsset.name + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
			}
			Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			// Copies the current screen into an RGB texture, encodes it as PNG and destroys the
			// texture before writing the file.
			tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
			tex.Apply();
			byte[] bytes = tex.EncodeToPNG();
			UnityEngine.Object.Destroy(tex);
			File.WriteAllBytes(captureFileName, bytes);

			Debug.Log ("Capture Success!");
			// confirmVisible hides the start and capture buttons until OK is pressed in either
			// dialog.
			this.confirmVisible = true;
			SystemDialogController.GetInstance().Open("キャプチャ", string.Format("画面のキャプチャが完了しました\n{0}", captureFileName));
			SystemDialogController.GetInstance().SetBtn("OK", () =>
			{
				this.confirmVisible = false;
				m_StorySceneMain.IsDecide = false;
				m_StorySceneMain.gameObject.SetActive(true);
			});
		} else {
			Debug.Log("Capture Failed...");
			this.confirmVisible = true;
			SystemDialogController.GetInstance().Open("キャプチャ", string.Format("保存ディレクトリが存在しません\n{0}", captureFileDirectory));
			SystemDialogController.GetInstance().SetBtn("OK", () =>
			{
				this.confirmVisible = false;
				m_StorySceneMain.IsDecide = false;
				m_StorySceneMain.gameObject.SetActive(true);
			});
		}
	}

	private void PlayLoadAsset()
	{
		// Set first so the start buttons disappear from the next OnGUI call onward.
		push_start = true;

		// ストーリーシーン初期化を行う
		m_StorySceneMain.AwakeStoryScene();
		// ボタン類を有効にしておく
		m_StorySceneMain.EnableMenuBtn(true);
		m_StorySceneMain.LoadFromTextAsset(LoadAsset);
	}

	// すでにあるものでもロードしたいケースがあるので、再度デバッグbindする
	// デバッグの時だけなので、override等はしない
	private IEnumerator BindDirectory(string path)
	{
		binding_now = true;
		CriFsBinder _binder = AdxFileManager.GetInstance().GetBinder();
		// Binds the folder onto the shared binder with no parent bind; binding_now hides the start
		// buttons until the request finishes.
		CriFsBindRequest request = CriFsUtility.BindDirectory(_binder, null, path);
		
		yield return request.WaitForDone(this);

		binding_now = false;
		if(request.error == null)
		{
			// The bind is given priority 9999 only on success; a failure just logs a warning.
			CriFsBinder.SetPriority(request.bindId, 9999);
			Debug.Log("Completed to bind Directory. (path=" + path + ")");
		}
		else
		{
			Debug.LogWarning("Failed to bind Directory. (path=" + path + ")");
		}
	}
	
	[Range(0, 500)]
	public int sceneNo = 0;

	/// <summary>
	/// Jumps the playing story view to sceneNo.
	/// </summary>
	public void MoveTo() {
		StorySceneView _storySceneView = m_StorySceneMain.m_StorySceneView;
		_storySceneView.SetScene(sceneNo);
	}
	
	private void OnValidate()
	{
		if (this.m_StorySceneMain == null) {
			return;
		}
		StorySceneView _storySceneView = m_StorySceneMain.m_StorySceneView;
		// Keeps sceneNo within the view's scene count, for example 35 becomes 19 when SceneNumMax
		// is 20. Nothing is clamped until Awake has found the scene object.
		this.sceneNo = Mathf.Clamp (this.sceneNo, 0, _storySceneView.SceneNumMax - 1);
	}
}
