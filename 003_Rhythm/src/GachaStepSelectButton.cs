/*
 * One numbered step button. Init sets its number, black label text, whether it is shown and its
 * selected look. A click forwards the step number to parentObject by SendMessage as
 * OnSelectButton.
 */
using UnityEngine;

public class GachaStepSelectButton : MonoBehaviour
{
	public int gachaStep = 0;
	public bool enableButton = false;

	public UILabel labelStep;
	public UISprite spriteButton;
	public UISprite spriteSelected;
	public UIButtonCustom buttonCustom;

	public GameObject parentObject;
	public GameObject childObject;

	public void Init( int _step, bool _disp, bool _bDefault, bool _bSelected)
	{
		//設定
		gachaStep = _step;
		labelStep.text = _step.ToString();
		Color col = labelStep.color;
		col.r = 0;
		col.g = 0;
		col.b = 0;
		labelStep.color = col;
		enableButton = _disp;

		//スプライトを選択状態にする
		ChangeButtonSelected(_bSelected);

		//表示
		childObject.SetActive( _disp );
	}

	/// <summary>
	/// A selected button is made non-clickable and shows the selected sprite; an unselected one is
	/// clickable and hides it.
	/// </summary>
	public void ChangeButtonSelected( bool _bSelected )
	{
		//ボタンを切り替える
		buttonCustom.isEnabled = !_bSelected;

		//スプライトを選択状態にする
		if ( _bSelected )
		{
			spriteSelected.enabled = true;
		}
		else
		{
			spriteSelected.enabled = false;
		}
	}

	public void OnSelectButton()
	{
		if ( parentObject != null )
		{
			parentObject.SendMessage( "OnSelectButton", gachaStep );
		}
	}
}
