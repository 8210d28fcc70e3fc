/*
 * Hides the background texture until its asset load completes, then the callback enables it.
 */
using UnityEngine;

public class HomeBgTexMain : SystemCtrlBase
{
	private void Awake()
	{
		UITexture component = base.transform.GetSafeComponent<UITexture>();
		component.enabled = false;
		new TextureAssetCallBack(ref component, "cmn_bg_musical", OnFinishedLoadTex);
	}

	private void OnFinishedLoadTex(UITexture tex_)
	{
		tex_.enabled = true;
	}
}
