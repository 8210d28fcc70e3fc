/*
 * Forwards card data to a MenuCommonMiscStatus panel under Camera/SystemPanel and survives scene
 * loads; SetData needs the lookup in Awake to have run first.
 */
using UnityEngine;

public class CommonMiscStatus : MonoSingleton<CommonMiscStatus>
{
    private static MenuCommonMiscStatus mMenuCommonMiscStatus = null;
    private void Awake()
    {
        base.Awake();
        Dorbetor.Scene.DontDestroyOnLoad(gameObject.transform.gameObject);
		// The field is static, so the search runs once, and Camera/SystemPanel must exist at that
		// moment.
		if (mMenuCommonMiscStatus == null)
		{
			GameObject soubi = GameObject.Find("Camera/SystemPanel");
			mMenuCommonMiscStatus = soubi.transform.Find("MenuCommonMiscStatus").GetComponent<MenuCommonMiscStatus>();
		}
    }

    public void SetData(CardData cardData)
    {
        mMenuCommonMiscStatus.SetData(cardData);
    }
}
