/*
 * Forwards user status to a MenuCommonUserStatus panel under Camera/SystemPanel and survives scene
 * loads; SetData needs the lookup in Awake to have run first.
 */
using UnityEngine;

public class CommonUserStatus : MonoSingleton<CommonUserStatus>
{
    private static MenuCommonUserStatus mMenuCommonUserStatus = null;
    private void Awake()
    {
        base.Awake();
        Dorbetor.Scene.DontDestroyOnLoad(gameObject.transform.gameObject);
		// The field is static, so the search runs once, and Camera/SystemPanel must exist at that
		// moment.
		if (mMenuCommonUserStatus == null)
		{
			GameObject soubi = GameObject.Find("Camera/SystemPanel");
			mMenuCommonUserStatus = soubi.transform.Find("MenuCommonUserStatus").GetComponent<MenuCommonUserStatus>();
		}
    }

    public void SetData(UserStatus status)
    {
        mMenuCommonUserStatus.SetData(status);
    }
}
