/*
 * Runs the home scene's startup and per-frame work. On scene init it starts the home BGM,
 * registers itself as controller, adds UIButtonCustom to the dialog builder and hides its parts,
 * clears MenuCommonDisp's temporary data and finds the scene's MenuCommonDisp panel. Once the
 * scene request finishes, a coroutine waits until RequestManager has no request in progress. Each
 * frame, OnUpdateScene updates DorviTra.
 */
using System.Collections;
using UnityEngine;

public class TemplateController : SceneCtrlBase
{
	public AdxSoundManager AdxSoundMngr = null;
	private MenuCommonDisp _menuCommonDisp = null;
	#region Initialize
	protected override void OnInitBoot ()
	{}
	
	protected override void OnRequestBoot ()
	{}

	protected override void OnFinishedRequestBoot ()
	{}

	protected override void OnInitScene ()
	{
		ValreTo.GetInstance().PlayBGMStrong("bgm_home01");
		SetController(this);
		DialogBuilder().AppendComponent<UIButtonCustom>();
		DialogBuilder().PartsAllActive(false);
		MenuCommonDisp.ClearTempolary ();
		_menuCommonDisp = sceneMain.SafeFind ("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp> ();
		SetGuardFadeOut(Color.white);
	}

	protected override void OnRequestScene ()
	{

	}

	protected override void OnFinishedRequestScene ()
	{
		// Runs CoroutineSetWaitRequest, then OnFinishedCoroutineSetWaitRequest, which has an empty
		// body.
		Coroutine (CoroutineSetWaitRequest, OnFinishedCoroutineSetWaitRequest);
	}
	private IEnumerator CoroutineSetWaitRequest(object value){
		RequestManager requestManager = RequestManager.GetInstance ();

		yield return StartCoroutine ("CoroutineWaitRequest");

	}

	private IEnumerator CoroutineWaitRequest(){
		Debug.LogError ("CoroutineWaitRequest");
		while (true) {
			// Polls once per frame and returns on the first frame where GetIsRequesting is false,
			// so it ends at once if nothing is pending.
			if (!RequestManager.GetInstance ().GetIsRequesting () ) {
				yield break;	
			}
			else{
				yield return null;
			}
		}

	}

	private void OnFinishedCoroutineSetWaitRequest(){
	}

	private IEnumerator CoroutineBindCPK(object value){
		
		//cpkFileTable更新
		MasterManager.GetInstance ().RequestMasterRecode (
			MasterManager.MASTER_TYPE.CPK_FILE_VERSION); 
		
		AdxFileManager.GetInstance (true).UpdateStageTable ();
		//BindCPK
		AdxFileManager.GetInstance (true).BindCpkListMaster (AdxFileManager.STAGE.COMMON);

		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		// Waits one frame at a time until AdxFileManager reports every CPK file bound; voice data
		// is refreshed only after that.
		while (!AdxFileManager.GetInstance(true).IsBindCpkFileAll()) {
			yield return wait;
		}
		AdxSoundMngr.UpdateVoiceData();
		Debug.Log ("CPK Bind Finished.");

	

	
	}


	#endregion

	#region Update
	protected override bool OnUpdateScene ()
	{
		DorviTra.GetInstance ().Update ();		
		return false;
	}
	#endregion
}
