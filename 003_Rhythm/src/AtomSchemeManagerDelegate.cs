/*
 * Turns an AtomLib send result into a system dialog. The title defaults to the campaign name, each
 * status picks a message, and invite and network cases also replace the title. Unknown statuses
 * leave the message empty, so no dialog is shown.
 */
using UnityEngine;


public class AtomSchemeManagerDelegate : AtomLib.AtomDelegateInterface
{
	public void OnFinishSendServer( AtomLib.AtomServerResultStatus status, AtomLib.AtomServerResponse r )
	{
		// Debug
		Debug.Log("OnFinishSendServer: " + status );

		// r can be null, for example on a network error, so every read of r is guarded.
		string title = ( r != null ) ? r.campaignName : string.Empty;
		string msg = string.Empty;


		switch( status )
		{
		case AtomLib.AtomServerResultStatus.RESULT_SUCCESS :
		{
			// A single space rather than empty, so a success with no response still opens a
			// dialog.
			msg = ( r != null ) ? r.acceptanceMessage : " ";
		}
			break;
			
		case AtomLib.AtomServerResultStatus.RESULT_CODE_USED :
		{
			msg = "既に使用されたキャンペーンコードです。";
		}
			break;
			
		case AtomLib.AtomServerResultStatus.RESULT_ALREADY_PRESENT_RECIVED :
		{
			msg = "既にプレゼントを受け取り済みです。";
		}
			break;

		case AtomLib.AtomServerResultStatus.RESULT_INVALID_PARAM :
		{
			msg = "認証に失敗しました。";
		}
			break;

		case AtomLib.AtomServerResultStatus.RESULT_ALREADY_ACCEPTED_INVITE_CODE :
		{
			title = "友達招待";
			msg = "既に招待コードを入力済みです。";
		}
			break;
			
		case AtomLib.AtomServerResultStatus.RESULT_MYSELF_INVITE_CODE :
		{
			title = "友達招待";
			msg = "自分の招待コードは利用できません。";
		}
			break;
			
		case AtomLib.AtomServerResultStatus.RESULT_NOT_EXIST_INVITE_CAMPAIGN :
		{
			title = "友達招待";
			msg = "現在招待キャンペーンを実施していません。 ";
		}
			break;
			
		case AtomLib.AtomServerResultStatus.RESULT_NETWORK_ERROR :
		{
			title = "ネットワークエラー";
			msg = "通信が良いところで再度お試しください。";
		}
			break;

		case AtomLib.AtomServerResultStatus.PLAYBIT_RESULT_SUCCESS:
			title = "Playbit Mart";
			msg = (r != null) ? r.acceptanceMessage : "アイテムを受け取りました。";
			break;
			
		// The server's own message is used when one is present; otherwise a fixed text is shown.
		case AtomLib.AtomServerResultStatus.PLAYBIT_RESULT_CODE_USED_SERVER:
		case AtomLib.AtomServerResultStatus.PLAYBIT_RESULT_CODE_USED:
		{
			title = "Playbit Mart";
			msg = "既に受け取り済みのコードです";
			if( r != null && !string.IsNullOrEmpty( r.acceptanceMessage ) )
			{
				msg = r.acceptanceMessage;
			}
		}
			break;
			
		case AtomLib.AtomServerResultStatus.PLAYBIT_RESULT_METHOD_ERROR:
		case AtomLib.AtomServerResultStatus.PLAYBIT_RESULT_DATABASE_ERROR:
		case AtomLib.AtomServerResultStatus.PLAYBIT_RESULT_ACCESSKEY_ERROR:
		case AtomLib.AtomServerResultStatus.PLAYBIT_RESULT_INVALID_PARAM:
		case AtomLib.AtomServerResultStatus.PLAYBIT_RESULT_ORDER_CANCEL:
		case AtomLib.AtomServerResultStatus.PLAYBIT_RESULT_ERROR:
		{
			title = "Playbit Mart";
			msg = "受け取りエラー";
			if( r != null && !string.IsNullOrEmpty( r.acceptanceMessage ) )
			{
				msg = r.acceptanceMessage;
			}
		}
			break;

		// Includes statuses not listed above; an empty message shows no dialog.
		default :
			msg = string.Empty;
			break;
		}


		if( msg != string.Empty )
		{
			// If a dialog is already open, the message is dropped and the stored close callback is
			// kept for later.
			if( SystemDialogController.GetInstance().IsActiveDialog() == false )
			{
				SystemDialogController.GetInstance().Open( title, msg );
				SystemDialogController.GetInstance().SetBtn( "OK", AtomSchemeManager.GetCloseCallback (), null, null );
				// The callback is used once: it is given to the OK button and then cleared.
				AtomSchemeManager.SetCloseCallback( null );
			}
		}
	}
}
