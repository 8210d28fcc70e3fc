/*
 * On Awake, loads the "my_base_button" texture into the Bg UITexture under RightAnchor/BoxBtnBase,
 * passing no completion callback.
 */
using UnityEngine;

public class TutorialMenuHomeMain : MenuBase 
{

	private void Awake()
	{
        Setting();
    }

    private void Setting()
    {
        //右端の[戻る]をメニューアイテムテクスチャから設定
        var boxBtnBase = Extensions.SafeFind(transform, "RightAnchor/BoxBtnBase");
        var bg = Extensions.SafeFind(boxBtnBase, "Bg").GetSafeComponent<UITexture>();
        // The created object is not stored; only the texture request for bg is needed.
        new TextureAssetCallBack( ref bg, "my_base_button", null );
    }
 }
