/*
 * Sends a purchase receipt, or for verifyFree only a payment id, to the server for verification
 * and reports the outcome to one static listener. verifyData and verifyFree each RSA-encrypt a
 * JSON object holding the sid into the URL path and a second JSON object into a "receiptData"
 * header, POST it, and decode the reply in X_OR mode into PaymentVerifyTypeData. The decoded reply
 * is mapped to a STATUS_CODE, and every outcome goes through callbackStatus together with a
 * Reconnector that resends the same handler. All state is static, so the latest init or
 * setCallback decides who gets results. A separate countdown in Update fires a stored callback
 * once when its time runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Purchase payload the server returns after verification, filled in by Ralnezo.Rpc. When
/// already_inserted is 1 the result is reported as ALREADY instead of SUCCESS, though the data is
/// still passed on.
/// </summary>
public class PaymentVerifyTypeData
{
	public int 	purchase_item_data_id;
	public string	 name;
	public float	 price;
	public int asset_type_id;
	public int asset_id;
	public int 	asset_count;
	public long 	purchase_date_ms;
	public string		product_id;
	public long 	transaction_id;
	/// <summary>
	/// Each entry is one extra asset granted with the purchase.
	/// </summary>
	public System.Collections.Generic.List<PaymentDiscountData> discount_assets;
	/// <summary>
	/// Only the value 1 is reported as ALREADY; any other value, including 0, is reported as
	/// SUCCESS.
	/// </summary>
	public int already_inserted;
}

public class PaymentDiscountData
{
	public int purchase_discount_id;
	public int asset_type_id;
	public int asset_id;
	public int asset_count;
	
}

public class PaymentVerify : MonoBehaviour {

	/// <summary>
	/// SUCCESS and ALREADY carry data; FAILED means server error 1; INVALID covers null input, any
	/// other server error, or a reply with no error and no data; SVERROR covers transport errors
	/// and the timeout.
	/// </summary>
	public enum STATUS_CODE
	{
		NONE = 0,
		SUCCESS,
		FAILED,
		ALREADY,
		SVERROR,
		INVALID
	}
	
	/// <summary>
	/// Host object for the component, kept static so destroy can remove it without holding an
	/// instance.
	/// </summary>
	static GameObject 	mGameObject 	= null;
	
	/// <summary>
	/// The single listener; each init or setCallback replaces it, and null sends results to
	/// finishPaymentVerify instead.
	/// </summary>
	static PaymentVerifyInterface callback = null;
	/// <summary>
	/// Seconds left on the countdown; exactly 0 means no countdown is running.
	/// </summary>
	static float mTime = 0.0f;
	
	static EventDelegate.Callback mCallback = null;
	
	public delegate void Reconnector();

    /// <summary>
    /// Registers this object as host; because it passes null, it also clears any listener set
    /// before Start runs.
    /// </summary>
    public void Start()
	{
		PaymentVerify.init(this.gameObject, null);
	}

    static public void destroy()
    {
        if( mGameObject != null )
        {
            Object.Destroy( mGameObject );
        }
        callback = null;
    }

	/// <summary>
	/// With a null gameObj a new host object with this component is created; otherwise the given
	/// object is stored as is.
	/// </summary>
	static public void init(GameObject gameObj, PaymentVerifyInterface _callback)
	{
        if (gameObj != null)
        {
            mGameObject = gameObj;
        }
        else
        {
            mGameObject = new GameObject("PaymentVerifyPref");
            mGameObject.AddComponent<PaymentVerify>();
        }
		
		setCallback(_callback);
	}
	
	static public void setCallback(PaymentVerifyInterface _callback){
		callback = _callback;
	}
	
	/// <summary>
	/// payment_id is not checked, only sid, receipt and signature; a null among those reports
	/// INVALID with no Reconnector, so nothing can be resent.
	/// </summary>
	static public void verifyData(string sid, string receipt, string signature, string payment_id)
	{
		if(sid == null || receipt == null || signature == null)
		{
			Dorbetor.Log.e("sid:"+(sid == null ? "null" : "***")+"   receipt:"+Dorbetor.NewJSON.JsonEncode(receipt)+"   signature:"+Dorbetor.NewJSON.JsonEncode(signature));
			callbackStatus(STATUS_CODE.INVALID, null, -1, null);
			return;
		}
		
		string PaymunetURL = null;
        Hashtable sid_hash = new Hashtable();
		Hashtable addUrl = new Hashtable();
		sid_hash.Add("sid", sid);
		string jsonSid = Dorbetor.NewJSON.JsonEncode(sid_hash);
		// The encrypted sid becomes part of the URL path, not the body.
		string encSid = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.RSA, jsonSid);
		addUrl.Add("signedData", receipt);
		addUrl.Add("signature", signature);
		addUrl.Add("payment_id", payment_id);
		PaymunetURL = "purchase/receive_android/";
		string jsonValue = Dorbetor.NewJSON.JsonEncode(addUrl);
		string encValue = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.RSA,jsonValue);
		
		Debug.Log("[Server]PaymentVerify - verifyData(Json): (sid omitted)");
		Debug.Log("[Server]PaymentVerify - verifyData(URL): "+PaymunetURL+encSid);
		
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
		// The encrypted receipt, signature and payment_id travel in this header.
		headers.Add("receiptData", encValue);
        Dorbetor.HttpHandler hdl = new Dorbetor.HttpHandler(
            PaymunetURL + encSid,
			Dorbetor.HttpHandler.Method.POST,
            headers,
            -1,
            null,
            null,
            null
            );

		// Captures hdl, so a resend reuses the same URL, header and handlers instead of building a
		// new request.
		Reconnector recon = ()=>{
			httpConnect(hdl);
		};

		Dorbetor.Log.d(hdl.url);
		
		hdl.loaded = delegate(byte[] data){
			string src = Encoding.UTF8.GetString(data);
			Debug.Log("[s_d]PaymentVerify - verifyData(Response): "+src);
			hdl.loaded = null;//load完了はセットしない
			
			// The reply text is decoded in X_OR mode, unlike the RSA mode used for sending.
			Ralnezo.Rpc<PaymentVerifyTypeData, int> response = new Ralnezo.Rpc<PaymentVerifyTypeData, int>(Ralnezo.Security.Mode.X_OR, src );
			
			// Server error 1 gives FAILED, any other nonzero code gives INVALID; both pass recon
			// so the listener may retry.
			if (response.err != 0)
			{
				Dorbetor.Log.e("error verify code :"+response.err.ToString());
				switch (response.err)
				{
					case 1://failed verify 課金失敗
						callbackStatus(STATUS_CODE.FAILED, null, -1, recon);
						break;
					default:
						Dorbetor.Log.e("Has Error Data : "+response.err);
						callbackStatus(STATUS_CODE.INVALID, null, -1, recon);
						break;
				}
				return;
			}
			
			// With err 0, data decides the result: present gives ALREADY or SUCCESS, absent gives
			// INVALID.
			if (response.data != null)
			{
				if (response.data.already_inserted == 1)
				{
					Dorbetor.Log.e("already_inserted");
					callbackStatus(STATUS_CODE.ALREADY, response.data, -1, recon);
				} else {
					Dorbetor.Log.d("success verify");
					callbackStatus(STATUS_CODE.SUCCESS, response.data, -1, recon);
				}
			} else {
				Dorbetor.Log.e("Dont Has Error Data : "+Dorbetor.NewJSON.JsonEncode(response));
				callbackStatus(STATUS_CODE.INVALID, null, -1, recon);
			}
		};
		
		// Transport failures pass the handler's error code; server-side results always pass -1
		// instead.
		hdl.error = delegate(int error_code, Dorbetor.HttpHandler handle){
			callbackStatus(STATUS_CODE.SVERROR, null, error_code, recon);
		};
		
		httpConnect(hdl);
	}
	
	/// <summary>
	/// Reports SVERROR with code 0 and no Reconnector.
	/// </summary>
	static private void OnTimeOut(){
		
		
		Dorbetor.Log.i("OnTimeOut");
		callbackStatus(STATUS_CODE.SVERROR, null, 0, null);
		return;
		
	}
	
	/// <summary>
	/// Calling again restarts the countdown and replaces its callback; a sec_ of 0 leaves it idle.
	/// </summary>
	static private void StartTimeOutCheck(float sec_,EventDelegate.Callback cb_)
	{
		Dorbetor.Log.d("StartTimeOutCheck");
		PaymentVerify.mTime = sec_;
		PaymentVerify.mCallback = cb_;
		return;
		
	}
	
	/// <summary>
	/// Every active PaymentVerify instance subtracts deltaTime from the shared static timer, so two
	/// instances halve the wait. Example: mTime 5 at 0.02 s per frame fires after 250 frames.
	/// </summary>
	void Update()
	{
		if( PaymentVerify.mTime == 0.0f )
		{
			return;
		}
		
		PaymentVerify.mTime -= Time.deltaTime;
		Dorbetor.Log.d("mTime:"+ PaymentVerify.mTime);
		if( PaymentVerify.mTime > 0.0f )
		{
			return;
		}
		Dorbetor.Log.i("Time Out.");
		
		// The timer is zeroed before the callback runs so the countdown stops even if the callback
		// throws.
		PaymentVerify.mTime = 0.0f;
		if( PaymentVerify.mCallback != null )
		{
			PaymentVerify.mCallback();
			PaymentVerify.mCallback = null;
		}
		return;
	}

	/// <summary>
	/// neterr_code is -1 unless the failure came from the transport layer or the timeout.
	/// </summary>
	static public void callbackStatus(STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, Reconnector recon)
	{
		if (callback != null)
		{
			callback.OnPaymentVerify(status, data, neterr_code, recon);
		} else {
			finishPaymentVerify();
		}
	}

	static public void finishPaymentVerify()
	{

	}

	/// <summary>
	/// Both the first send and any Reconnector resend go through here.
	/// </summary>
	static private void httpConnect(Dorbetor.HttpHandler hdl){
		Dorbetor.Http.connect(hdl);
	}
	
	
	//無料ガチャ用通信
	static public void verifyFree(string sid, string payment_id)
	{
		// Same flow as verifyData but posts to a separate path with only payment_id, and performs
		// no null check on its arguments.
		Dorbetor.Log.i("verifyFree");
		string PaymunetURL = null;
		Hashtable sid_hash = new Hashtable();
		Hashtable addUrl = new Hashtable();
		sid_hash.Add("sid", sid);
		string jsonSid = Dorbetor.NewJSON.JsonEncode(sid_hash);
		string encSid = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.RSA, jsonSid);

		PaymunetURL = "purchase/receive_android_free/";

			PaymunetURL = "purchase/receive_android_free/";
		addUrl.Add("payment_id", payment_id);
		string jsonValue = Dorbetor.NewJSON.JsonEncode(addUrl);
		string encValue = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.RSA,jsonValue);
		
		Debug.Log("[Server]PaymentVerify - verifyData(Json): (sid omitted)");
		Debug.Log("[Server]PaymentVerify - verifyData(URL): "+PaymunetURL+encSid);
		
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("receiptData", encValue);
		Dorbetor.HttpHandler hdl = new Dorbetor.HttpHandler(
			PaymunetURL + encSid, 
			Dorbetor.HttpHandler.Method.POST, 
			headers, 
			-1, 
			null, 
			null, 
			null
			);
		
		Reconnector recon = ()=>{
			httpConnect(hdl);
		};
		
		Dorbetor.Log.d(hdl.url);
		
		hdl.loaded = delegate(byte[] data){
			string src = Encoding.UTF8.GetString(data);
			Debug.Log("[s_d]PaymentVerify - verifyData(Response): "+src);
			hdl.loaded = null;//load完了はセットしない
			
			Ralnezo.Rpc<PaymentVerifyTypeData, int> response = new Ralnezo.Rpc<PaymentVerifyTypeData, int>(Ralnezo.Security.Mode.X_OR, src );
			
			if (response.err != 0)
			{
				Dorbetor.Log.e("error verify code :"+response.err.ToString());
				switch (response.err)
				{
				case 1://failed verify 課金失敗
					callbackStatus(STATUS_CODE.FAILED, null, -1, recon);
					break;
				default:
					Dorbetor.Log.e("Has Error Data : "+response.err);
					callbackStatus(STATUS_CODE.INVALID, null, -1, recon);
					break;
				}
				return;
			}
			
			if (response.data != null)
			{
				if (response.data.already_inserted == 1)
				{
					Dorbetor.Log.e("already_inserted");
					callbackStatus(STATUS_CODE.ALREADY, response.data, -1, recon);
				} else {
					Dorbetor.Log.d("success verify");
					callbackStatus(STATUS_CODE.SUCCESS, response.data, -1, recon);
				}
			} else {
				Dorbetor.Log.e("Dont Has Error Data : "+Dorbetor.NewJSON.JsonEncode(response));
				callbackStatus(STATUS_CODE.INVALID, null, -1, recon);
			}
		};
		
		hdl.error = delegate(int error_code, Dorbetor.HttpHandler handle){
			callbackStatus(STATUS_CODE.SVERROR, null, error_code, recon);
		};
		
		httpConnect(hdl);
	}
}
