using UnityEngine;

/// <summary>
/// Opens the premium dialog as soon as the scene loads, for testing it alone.
/// </summary>
public class PremiumDlgTestBase : SystemCtrlBase {

    public PremiumDlgCtrl m_premiumDlg;

	// Use this for initialization
	void Awake () {
        m_premiumDlg.Open();
	}
}
