/*
 * Keeps a push-notification state in PlayerPrefs under one key and drives the pNote singleton
 * through approval, device-token registration or unregistration, and tag registration. Success
 * callbacks write the new state back. pNotePushAprove sets a static flag, and after that each
 * resume from pause re-runs unregistration, registration or approval, depending on the stored
 * state and the user's loaded data. Local notifications are passed to the Ralnezo plugin,
 * including one scheduled for when AP refills.
 */
using UnityEngine;

public class pNoteSupport : MonoBehaviour
{
	/// ----------------------------------------
	/// @brief ユーザーステータス定義
	/// ----------------------------------------
	public enum STATUS
	{
		INVALID			= 0,	// 無効
		REGIST			= 1,	// 受信登録
		UNREGIST			,	// 受信拒否

	}

	/// <summary>
	/// PlayerPrefs key for the state; while it is unset, every read here falls back to INVALID (0).
	/// </summary>
	private const string	PNOTE_STATUS =	"pNoteStatus";

	/// <summary>
	/// True when the stored state equals _stat; a key that was never written compares as INVALID.
	/// </summary>
	public static	bool	CheckPushStatus( STATUS _stat)
	{
		return PlayerPrefs.GetInt( PNOTE_STATUS, (int) STATUS.INVALID) == (int) _stat;
	}

	// Use this for initialization
	void Awake ()
	{
		Debug.Log("unity pNoteSupport awake call"   );
		// Cleared on each Awake, so resume handling stays off until pNotePushAprove is called
		// again.
		prease_call = false;
		
		int stat = PlayerPrefs.GetInt( pNoteSupport.PNOTE_STATUS, (int) pNoteSupport.STATUS.INVALID);	
	}

	public static void pNotePushAprove( string publicId = null)
	{
		if( publicId == null)
		{
			Debug.Log("pNoteSupport::id error");
			return;
		}
		Debug.Log("pNoteSupport::start pushAprove");
		Debug.Log("pNoteSupport::guid : "+publicId);
		Debug.Log("pNoteSupport::pNote Status :"+UnityEngine.PlayerPrefs.GetInt(PNOTE_STATUS,(int) STATUS.INVALID).ToString());

		pNote instance = pNote.GetInstance();
		instance.pushAprove(publicId,pushAprove_SuccessCb,pushAprove_ErrorCb);
		prease_call = true;
	}
	
	///successCb 仮
	private static void pushAprove_SuccessCb( pNote.STATUS status)
	{
		Debug.Log("pNoteSupport::success pushAprove");
		// A stored UNREGIST takes priority over the approval, so the token is removed instead; any
		// other state is overwritten with REGIST before registering.
		if( UnityEngine.PlayerPrefs.GetInt(PNOTE_STATUS,(int) STATUS.INVALID) == (int) STATUS.UNREGIST)
		{
			pNoteUnRegistDeviceToken();
		}
		else
		{
			UnityEngine.PlayerPrefs.SetInt(PNOTE_STATUS,(int) STATUS.REGIST);
			pNoteRegistDeviceToken();
		}
	}
	// errorCb 仮
	private static void pushAprove_ErrorCb( pNote.STATUS state,string error_message)
	{
		Debug.Log("pNoteSupport::faild pushAprove -"+error_message);
	}


	/// Dev tokenDevice登録
	public static void pNoteRegistDeviceToken()
	{
		int		st	= UnityEngine.PlayerPrefs.GetInt(PNOTE_STATUS, (int) pNoteSupport.STATUS.INVALID);
		
		// Every STATUS value is at least INVALID (0), so this check passes for each state this
		// class writes.
		if( st >= (int) STATUS.INVALID)
		{
			Debug.Log("start registDeviceToken");
			pNote instance = pNote.GetInstance();
			instance.registDeviceToken(registDeviceToken_SuccessCb,registDeviceToken_ErrorCb);
		}
	}
	///success仮
	private static void registDeviceToken_SuccessCb( pNote.STATUS status)
	{
		Debug.Log("pNoteSupport::success registToken");
		UnityEngine.PlayerPrefs.SetInt(PNOTE_STATUS, (int) STATUS.REGIST );
	}
	// error仮
	private static void registDeviceToken_ErrorCb( pNote.STATUS state,string error_message)
	{
		Debug.Log("pNoteSupport::faild registToken -"+error_message);
	}
	
	public static void pNoteUnRegistDeviceToken()
	{
		int		st	= UnityEngine.PlayerPrefs.GetInt(PNOTE_STATUS, (int) pNoteSupport.STATUS.INVALID);
		if( st >= (int) STATUS.INVALID)
		{
			Debug.Log("start unRegistDeviceToken");
			pNote instance = pNote.GetInstance();
			instance.unRegistDeviceToken(unRegistDeviceToken_SuccessCb,unRegistDeviceToken_ErrorCb);
		}
	}
	private static void unRegistDeviceToken_SuccessCb( pNote.STATUS status)
	{
		Debug.Log("pNoteSupport::success unRegistToken");
		// Once UNREGIST is stored, later approvals and resumes unregister rather than register.
		UnityEngine.PlayerPrefs.SetInt(PNOTE_STATUS,(int) STATUS.UNREGIST);
	}
	private static void unRegistDeviceToken_ErrorCb( pNote.STATUS state,string error_message)
	{
		Debug.Log("pNoteSupport::faild unRegistToken");
	}
	
	/// Tag登録
	public static void pNoteRegistTag( int index,int value)
	{
		int		st	= UnityEngine.PlayerPrefs.GetInt(PNOTE_STATUS, (int) pNoteSupport.STATUS.INVALID);
		
		if( st >= (int) STATUS.INVALID)
		{
			Debug.Log("start RegistTag");
			pNote instance = pNote.GetInstance();
			instance.RegistTag(index,value,registTag_SuccessCb,registTag_ErrorCb);
		}
	}
	private static void registTag_SuccessCb(pNote.STATUS status)
	{
	}
	private static void registTag_ErrorCb( pNote.STATUS state,string error_message)
	{
	}


	// Localpush登録
	public static void localSetMessage( int id,System.DateTime date,string title, string message)
	{
		Ralnezo.RalnezoLocalNotification.SetMessage(id, date, title, message);
	}
	public static void localSetMessageTheatreAP( int _time)
	{
		// The clear runs before the time check, so it happens even when nothing is scheduled
		// below.
		localClearSetting();
		// The negated result is used as seconds ahead: a result of -600 gives sec = 600,
		// scheduling ten minutes from now, and 1 or less schedules nothing.
		int sec = Utility.GetElapSec( _time ) * -1;
		if( sec > 1 ) {
			System.DateTime date1 = System.DateTime.Now;
			date1 = date1.AddSeconds( sec );
			Ralnezo.RalnezoLocalNotification.SetMessage( 7, date1, "夢色キャスト", "AP全回復!ミュージカルをプレイしよう!");
		}
	}
	// localPushクリア
	public static void localClearSetting()
	{
		Ralnezo.RalnezoLocalNotification.ClearSetting();
	}
	
	private static void pNoteReceiveRemoteNotificationCallBack()
	{
		Debug.Log("ReceiveRemoteNotification");
	}

	/// <summary>
	/// Static, so every instance shares it; it is set once approval has been requested.
	/// </summary>
	static bool		prease_call = false;

	public	void	OnApplicationPause( bool _isPause)
	{
		// 復帰したら
		if( !_isPause && prease_call )
		{
			int		stat = PlayerPrefs.GetInt(PNOTE_STATUS, (int) STATUS.INVALID);

			if( stat == (int) STATUS.UNREGIST)
			{
				pNoteUnRegistDeviceToken();
			}
			else
			if( stat == (int) STATUS.REGIST)
			{
				pNoteRegistDeviceToken();
			}
			else
			if( Singleton<UserStatus>.GetInstance().playerBasic != null
				 && Singleton<UserStatus>.GetInstance().playerBasic.publicId != null
				 && Singleton<UserStatus>.GetInstance().lKey != null )
			{
				pNotePushAprove( Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString());
			}
		}
	}
}
