/*
 * Static wrapper around AtomLib for URL-scheme requests. Init registers AtomSchemeManagerDelegate
 * to handle results and sets the two accepted scheme prefixes. SendUrlScheme forwards pending
 * scheme data along with the session ID, and IsWaiting reports whether that request is still
 * running. The close callback is stored here until the delegate opens its dialog.
 */
using UnityEngine;

using System;

public class AtomSchemeManager
{
	/// <summary>
	/// Matched as substrings, so "ycast.atom" accepts any stored URL that contains it.
	/// </summary>
	private static string[] schemeList = new string[] {
		"ycast.atom",
		"ycast.playbit",
	};
 
	private static SystemDialogController.CallBack m_closeCallBack = null;
	
	public static void Init()
	{
		AtomLib.Init( new AtomSchemeManagerDelegate() );
		AtomLib.SetValidSchemeList( schemeList );
	}

	public static void SetCloseCallback( SystemDialogController.CallBack cb_ )
	{
		m_closeCallBack = cb_;
	}

	public static SystemDialogController.CallBack GetCloseCallback()
	{
		return m_closeCallBack;
	}

	public static bool SendUrlScheme()
	{
		AtomLib.AtomData data = AtomLib.GetUrlSchemeInfo ();
		// Returns false when there is no pending scheme data, and nothing is sent.
		if( data == null )
		{
			return false;
		}

		string sessionID = Singleton<UserStatus>.GetInstance().sKey.sid;
		// No session means no send.
		if( sessionID == null )
		{
			return false;
		}
		
		AtomLib.SetSessionID( sessionID );

		Debug.Log("AtomManager::SendUrlScheme  > SendServer");
		AtomLib.SendServer ( data );
		return true;
	}

	public static bool IsWaiting()
	{
		if( AtomLib.IsRequesting() == true )
		{
			return true;
		}
		return false;
	}

	public static void Destroy()
	{
		AtomLib.Destroy();
	}

	public static bool isValidScheme()
	{
		if( PlayerPrefs.HasKey("UrlScheme") )
		{
			string str1 = PlayerPrefs.GetString("UrlScheme");

			foreach( string scheme in schemeList )
			{
				if( str1.Contains(scheme) )
				{
					return true;
				}
			}
		}

		return false;
	}
}
