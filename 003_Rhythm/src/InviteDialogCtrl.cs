/*
 * Drives an invite dialog whose buttons open external invite pages in the system browser. One
 * AtomInviteManager is shared by all instances through a static field and is re-initialised in
 * every Awake. Open looks up this object's dialog and, lazily, an error dialog on a sibling named
 * ErrorDialogBase. OnClickInviteFriend uses that error dialog, so Open must run before it.
 * OnClickInviteFriend ignores taps until the code is obtained and shows the error dialog when
 * loading failed, while OnClickInviteCode just returns in that case.
 */
using UnityEngine;

public class InviteDialogCtrl : MonoBehaviour
{
    private CommonDialogCtrl  m_dialogCtrl;
    private CommonDialogCtrl  m_errorDlgCtrl;

    // APIリクエスト担当クラス.
    private static AtomInviteManager m_atomInviteMng = null;

    //! Awake.
    void Awake()
    {
        // The manager lives in a static field and is created only once, but Init still runs each
        // time an instance wakes.
        if( m_atomInviteMng == null )
        {
            m_atomInviteMng = new AtomInviteManager();
        }
        m_atomInviteMng.Init();
    }

    public void Open()
    {
        if( null == m_dialogCtrl )
        {
            m_dialogCtrl =this.transform.GetSafeComponent<CommonDialogCtrl>();
        }

        if( null == m_errorDlgCtrl )
        {
            // The error dialog is found through the parent, so this object must sit next to an
            // ErrorDialogBase child.
            m_errorDlgCtrl = this.transform.parent.SafeFind("ErrorDialogBase").GetSafeComponent<CommonDialogCtrl>();
        }
       
        this.transform.gameObject.SetActive( true );
        m_dialogCtrl.Open( null );
    }

    public void OnClickInviteFriend()
    {
        //コード取得中のまま招待した場合は何もしない
        if( false == m_atomInviteMng.isObtainedCode() )
        {
            return;
        }

        // ネットワークの状態を確認して未接続ならエラーを出す.
        if (!m_atomInviteMng.isLoadDataSuccess())
        {
            // The error dialog is opened before this dialog closes; m_errorDlgCtrl is assigned
            // only in Open.
            m_errorDlgCtrl.Open(null);
            m_dialogCtrl.Close();
            return;
        }
        string inviteCode = m_atomInviteMng.serverResponse.inviteCode;
        string cid = m_atomInviteMng.serverResponse.campaignCode;
        string invite_data = m_atomInviteMng.serverResponse.invite_data;

        // Builds the invite-creation page address from the server's invite_data and asks for HTML
        // output.
        string url = "https://invite.portal.example/external/inviteCreate?data=" + invite_data + "&f=html";
        Application.OpenURL( url );

        // ログ
        Debug.Log( "OnClickInviteFriend" );
    }

    public void OnClickInviteCode()
    {
        // ネットワークの状態を確認して未接続ならエラーを出す.
        if (!m_atomInviteMng.isLoadDataSuccess())
        {
            return;
        }
        string cid = m_atomInviteMng.serverResponse.campaignCode;

        // Only the campaign code goes into this address; the code parameter is left empty and the
        // language is fixed to ja.
        string url = "https://invite.portal.example/invite/inputcode?cid=" + cid + "&code=&lang=ja";
        Application.OpenURL( url );

        // ログ
        Debug.Log( "OnClickInviteCode" );
    }
}
