/*
 * Drives one frame-icon slot on a member card page. Setting finds the slot's texture, loading
 * icon, cursor sprite and collider. It then either requests the icon for the given FRAME_INFO or,
 * when the info is null, shows an empty slot that cannot be clicked. When the request calls back,
 * the loading icon hides and clicks are enabled. The owning dialog reuses slots across pages
 * through ClearTex and ChangeInfo.
 */
using UnityEngine;

public class PremiumIconThumbnailCtrl : SystemCtrlBase {

    private PremiumMemberCardDlgCtrl m_baseCtrl;
    private PremiumMemberCardDlgCtrl.FRAME_INFO m_info;

    private UITexture m_tex;
    private GameObject m_loadingIcon;
    private GameObject m_cursor;
    private BoxCollider m_collider;

    public void Setting(PremiumMemberCardDlgCtrl baseCtrl_, PremiumMemberCardDlgCtrl.FRAME_INFO info_) {
        m_info = info_;
        m_baseCtrl = baseCtrl_;

        m_tex = transform.SafeFind("ButtonImage").GetSafeComponent<UITexture>();
        m_loadingIcon = m_tex.transform.SafeFind("LoadingIcon").gameObject;
        m_collider = transform.GetComponent<BoxCollider>();
        if (m_info != null) {
            new TextureAssetCallBack(ref m_tex, m_info.iconAssetName, OnFinishedIconLoad);
        } else {
            m_loadingIcon.SetActive(false);
            m_collider.enabled = false;
        }

        m_cursor = transform.SafeFind("CursorSpr").gameObject;
    }

    private void OnFinishedIconLoad(UITexture tex_) {
        m_loadingIcon.SetActive(false);
        m_collider.enabled = true;
    }

    public void ClearTex() {
        m_tex.mainTexture = null;
        m_collider.enabled = false;
        m_loadingIcon.SetActive(false);
        m_cursor.SetActive(false);
    }

    /// <summary>
    /// info_ must not be null. The collider is left as it is, so a slot emptied by ClearTex stays
    /// unclickable until OnFinishedIconLoad runs.
    /// </summary>
    public void ChangeInfo(PremiumMemberCardDlgCtrl.FRAME_INFO info_) {
        m_info = info_;
        m_loadingIcon.SetActive(true);
        new TextureAssetCallBack(ref m_tex, m_info.iconAssetName, OnFinishedIconLoad);
    }

    public void ClearCursor() {
        m_cursor.SetActive(false);
    }

    public void SetCursor() {
        m_cursor.SetActive(true);
    }

    public PremiumMemberCardDlgCtrl.FRAME_INFO GetFrameInfo() {
        return m_info;
    }

}
