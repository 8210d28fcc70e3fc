/*
 * Outer wrapper of the menu. Each enable activates the inner MenuDialogBase, and once that
 * dialog's scale has reached zero OnFinishedMenu runs OnFinished and deactivates this object.
 * DispBadge forwards to the inner controller, finding it first if needed, so it also works before
 * OnEnable has run.
 */
using UnityEngine;

public class MenuDialogCtrl : MonoBehaviour {
	public EventDelegate OnFinished;

	private MenuDialogBaseCtrl m_menuDialogBaseCtrl;
	private void OnEnable() {
		if (m_menuDialogBaseCtrl == null) {
			m_menuDialogBaseCtrl = this.transform.SafeFind("MenuDialogBase").GetSafeComponent<MenuDialogBaseCtrl>();
		}

		m_menuDialogBaseCtrl.gameObject.SetActive(true);
	}

	private void WorkFinish() {
		if (OnFinished != null) {
			OnFinished.Execute();
		}
		this.gameObject.SetActive(false);
	}

	public void OnFinishedMenu() {
		if (m_menuDialogBaseCtrl.transform.localScale == Vector3.zero) {
			WorkFinish();
		}
	}

	public void DispBadge(MenuDialogBaseCtrl.MENU_ID id_, bool flag_) {
		if (m_menuDialogBaseCtrl == null) {
			m_menuDialogBaseCtrl = this.transform.SafeFind("MenuDialogBase").GetSafeComponent<MenuDialogBaseCtrl>();
		}

		m_menuDialogBaseCtrl.DispBadge(id_, flag_);
	}
}
