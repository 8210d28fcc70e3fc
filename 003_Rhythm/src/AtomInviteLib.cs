/*
 * Asks the server for a session's invite data and hands the outcome to callbacks the caller sets.
 * RequestServer JSON-encodes a table holding the session id, passes it through Ralnezo.Security in
 * X_OR mode, appends the result to a relative path and sends it as a GET through Dorbetor.Http.
 * The reply bytes are read as UTF-8 and decoded into AtomInviteServerResponse. An HTTP error, a
 * positive err or missing data goes to the error callback; anything else passes the data to the
 * success callback.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class AtomInviteLib
{
	public delegate void SucceedDelegate(AtomInviteServerResponse r);
	public delegate void ErrorDelegate();

	/*
	 * サーバーからのレスポンス
		{
		    err: errcode, //エラー時<6101:パラメータ不正>または各メソッド毎
		    data: {
			inviteMessage: '',//キャンペーンメッセージ
			inviteCode: '',//招待コード
			invitedNum: 0,//招待した数
			invitedNumLimit: 0,//招待できる最大数
			invite_data: {},//外部入力データ
		    }
		}
	*/
	public class AtomInviteServerResponse
	{
		public string inviteCode = string.Empty;
		public string campaignCode = string.Empty;
		public string inviteMessage = string.Empty;
		public int invitedNum = 0;
		public int invitedNumLimit = 0;
		public string invite_data = string.Empty;
	};

	private SucceedDelegate mCallbackSucceed;
	private ErrorDelegate mCallbackError;



	public AtomInviteLib()
	{
	}

	/// <summary>
	/// The handlers read this field only when a reply arrives, so a callback set after
	/// RequestServer but before the reply still fires.
	/// </summary>
	public void SetSucceedCallback(SucceedDelegate callback)
	{
		mCallbackSucceed = callback;
	}

	public void SetErrorCallback(ErrorDelegate callback)
	{
		mCallbackError = callback;
	}


	public void RequestServer(string sessionId)
	{
		Debug.Log("AtomInviteLib::SendServer!!!");
		//送るURL
		string url = "atom/inviteCode/";

		Hashtable hash = new Hashtable();
		string rpcStr;
		hash.Add("sid", sessionId);
		rpcStr = Dorbetor.NewJSON.JsonEncode(hash);
		url = url + Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, rpcStr);

		Dorbetor.HttpHandler http = new Dorbetor.HttpHandler(url, Dorbetor.HttpHandler.Method.GET, null, -1,null, null, null);

		http.loaded = (byte[] data) =>
		{
			Debug.Log("calback loaded");
			string str;
			str = Encoding.UTF8.GetString(data);
			Ralnezo.Rpc<AtomInviteServerResponse , int> r = new Ralnezo.Rpc<AtomInviteServerResponse , int>(Ralnezo.Security.Mode.X_OR, str, null);//デコード
			// Success means err is zero or below and data is present. For example, err 6101, the
			// documented bad-parameter code, goes to the error callback even if data came back.
			if(r.err > 0 || r.data == null)
			{
				Debug.Log("callback response err: " + r.err);
				if(mCallbackError != null)
				{
					mCallbackError();
				}
				return;
			}
			else
			{
				if(mCallbackSucceed != null)
				{
					mCallbackSucceed(r.data);
				}
			}
		};
		http.error = (int error_code, Dorbetor.HttpHandler handle) =>
		{
			Debug.Log("calback http error: " + error_code);
			if(mCallbackError != null)
			{
				mCallbackError();
			}
		};
		HttpConnect(http);
	}
	
	private static void HttpConnect(Dorbetor.HttpHandler hdl)
	{
		Dorbetor.Http.connect(hdl);
	}
}
