/*
 * Polls every frame until a session key exists and a Noah ID is available, then sends that ID with
 * the session ID and game version once. The returned public ID is passed to GaiaNoahHandler.
 * sendFlag stops further sends, and resume_count caps retries.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class GaiaNoahClient : MonoBehaviour {

	bool sendFlag;
	int resume_count;
	void Start () {
		sendFlag = false;
		resume_count = 0;
	}

	// Update is called once per frame
	void Update () {
		string noahId = NoahUnity.Noah.Instance.GetNoahID();
		// An ID that is null or "0" counts as not yet available, so polling goes on.
		if(! sendFlag && isLogin() && noahId != null && ! noahId.Equals("0")){
			string sid = Singleton<UserStatus>.GetInstance().sKey.sid;
			Hashtable param = new Hashtable();
			param.Add("app_ver",Ralnezo.ServerConnector.GetGameVersion());
			param.Add("sid",sid);
			param.Add("noah_id",noahId);
			string cls = "ralnezo_noah";
			string action = "set_noah_id";
			Dorbetor.HttpHandler hdl = new Dorbetor.HttpHandler();
			hdl.url = cls + "/" + action + "/" + Ralnezo.Security.encrypt(Ralnezo.Security.Mode.RSA, Dorbetor.NewJSON.JsonEncode(param));
			hdl.timeout = -1;
			hdl.error = delegate(int error_code, Dorbetor.HttpHandler handle)
			{
				Debug.Log("request error:" + error_code + " " + cls + ":" + action );
                // Retries the same handler at most twice over the component's lifetime, and stops
                // at once on a 404.
                if (error_code != 404 && resume_count < 2)
				{
					Dorbetor.Http.connect(hdl);
					resume_count++;
				}
			};

			hdl.loaded = delegate(byte[] data){
				string str = Encoding.UTF8.GetString(data);
				Debug.Log("noah responce");
				Debug.Log(str);
				Ralnezo.Rpc resp = new Ralnezo.Rpc(Ralnezo.Security.Mode.X_OR, str);
				param = resp.data as Hashtable;
				// A reply that is not a Hashtable is logged and dropped, and no GUID is set.
				if(param == null){
					Debug.LogError("noah responce is null");
					return;
				}
				try{
					GaiaNoahHandler.instance.SetGUID(param["public_id"].ToString()); 
					Debug.Log("set noah guid");
				}catch{
					// Reached when public_id is missing or reading it throws; the player's own
					// publicId is used instead.
					GaiaNoahHandler.instance.SetGUID(Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString());
					Debug.LogError("noah Error");
				}
			};
			Dorbetor.Http.connect(hdl);
			sendFlag = true;
		}
	}

	bool isLogin(){
		// Also requires RequestManager's GetIsRequesting(false) to return true.
		if(Singleton<UserStatus>.GetInstance().sKey != null 
		   && Singleton<UserStatus>.GetInstance().playerState != null
		   && MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) == true ){
			return true;
		}else{
			return false;
		}

	}
}
