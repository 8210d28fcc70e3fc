/*
 * Gets the player's invite code from AtomInviteLib using the session ID and keeps it in static
 * fields, so later instances skip the request. Init starts LoadData; callers then poll
 * isObtainedCode until a reply arrives and read isLoadDataSuccess and serverResponse.
 */
using UnityEngine;

public class AtomInviteManager
{
	/// <summary>
	/// Shared by every instance; once it is non-null, no new server request is made.
	/// </summary>
	private static string mInviCode = null;
	/// <summary>
	/// Set only by a reply whose invite code is non-empty.
	/// </summary>
	private static AtomInviteLib.AtomInviteServerResponse mCachedResponse = null;

	private AtomInviteLib.AtomInviteServerResponse mServerResponse;
	private bool mObtainedCode;
	private bool mSuccessCode;

	public AtomInviteLib.AtomInviteServerResponse serverResponse
	{
		get
		{
			return mServerResponse;
		}
	}

	private static string inviCode
	{
		get
		{
			return mInviCode;
		}
	}

	public void Init()
	{
		LoadData();
	}

	//招待コードの取得
	//招待コードは基本Menuでしか取らないので、Assets内には保存しない
	private void LoadData()
	{
		// A stored code means a request already answered, so none is sent again.
		if( mInviCode == null )
		{
			mObtainedCode = false;
			mSuccessCode = false;

			AtomInviteLib lib = new AtomInviteLib();
			lib.SetErrorCallback( new AtomInviteLib.ErrorDelegate( Failed ) );
			lib.SetSucceedCallback ( new AtomInviteLib.SucceedDelegate( Success ) );
			lib.RequestServer( Singleton<UserStatus>.GetInstance().sKey.sid );
		}else{
			// With a cached code the request is skipped and the cached reply, if any, is reused.
			mServerResponse = mCachedResponse;
			// After a failure, mInviCode holds the failure text but no response is cached, so this
			// branch reports failure unless an earlier success cached one.
			mSuccessCode = mCachedResponse != null;
			mObtainedCode = true;
		}
	}

	public bool isLoadDataSuccess()
	{
		// Both flags must be true: the reply has arrived and it held a code.
		if( mSuccessCode == false || mObtainedCode == false )
		{
			return false;
		}
		return true;
	}

	public bool isObtainedCode()
	{
		return mObtainedCode;
	}

	private void Success( AtomInviteLib.AtomInviteServerResponse r )
	{
		mSuccessCode = true;
		mServerResponse = r;

		mInviCode = r.inviteCode;

		Debug.Log( 
             "AtomInviteServerResponse::Success\n"
			+"inviteCode      :: " + r.inviteCode + "\n"
			+"campaignCode    :: " + r.campaignCode + "\n"
			+"inviteMessage   :: " + r.inviteMessage + "\n"
			+"invitedNum      :: " + r.invitedNum + "\n"
			+"invitedNumLimit :: " + r.invitedNumLimit + "\n"
			+"inviteData      :: " + r.invite_data 
		);

		// A reply with a null or empty invite code counts as a failure and is not cached.
		if( string.IsNullOrEmpty( mInviCode ) )
		{
			Debug.Log( "inviteCode::Empty" );
			mSuccessCode = false;
		}

		if( mSuccessCode )
		{
			mCachedResponse = r;
		}

		mObtainedCode = true;
	}

	private void Failed()
	{
		// Makes mInviCode non-null, so later LoadData calls take the cached branch instead of
		// retrying.
		mInviCode = "取得できませんでした";
		mObtainedCode = true;
		mSuccessCode = false;
	}
}
