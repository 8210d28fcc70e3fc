/*
 * Holds the state the gacha screens share: the main-screen interface, the dialog controller, the
 * selected gacha and button data, and the draw count. Subclasses fill the data fields in their own
 * setup, and the two setters must run before a subclass opens a dialog.
 */
#region namespace
using UnityEngine;
#endregion



/// <summary>
/// Gacha Status GUIの基底
/// </summary>
public class GachaBase
	: MonoBehaviour
{
	#region variable
	protected GachaMainInterface	mGachaMainInterface;
	protected SimpleDialogCtrl	mDialogCtrl;

	// グローバル扱いの選択中ガチャ
	protected GachaData	mGachaData;
	protected GachaData.GachaButtonData	mGachaButtonData;

	// ガチャ何連
	protected int kDrawCount;
	#endregion
	#region function
	public void SetGachaMainInterface( GachaMainInterface _interface )
	{
		mGachaMainInterface	= _interface;
	}

	public void SetDialogCtrl( SimpleDialogCtrl _dialog )
	{
		mDialogCtrl	= _dialog;
	}

	public GachaData GachaSelected {
		get {
			return mGachaData;
		}
	}

	public GachaData.GachaButtonData GachaButtonSelected
	{
		get
		{
			return mGachaButtonData;
		}
	}

	/// <summary>
	/// Sets the sprite by name, then resizes the widget to that atlas entry's own pixel size, so a
	/// swapped sprite is not stretched to the old one's dimensions.
	/// </summary>
	protected void ChangeSprite(UISprite spr_, string name_)
	{
		spr_.spriteName = name_;
		UISpriteData s = spr_.GetAtlasSprite();
		spr_.width = s.width;
		spr_.height = s.height;
	}
	#endregion
}
