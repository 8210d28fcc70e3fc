/*
 * One tab of the rate screen's tab row. ChangeButtonSelected sets the colour, background sprite
 * and clickability for the selected, unselected or disabled state, and plays the select tween or
 * its reverse when the selection flips. The first call, from Initialize, always records the tab as
 * unselected, so the next real selection counts as a change. A press either cuts a running select
 * tween short or reports the tab type to the parent through SendMessage.
 */
using UnityEngine;

public class GachaLineupRateTabButton : MonoBehaviour
{
	public GachaRateData.TabType tabType;
	public UIButtonCustom buttonCustom;
	public UISprite tabTag;
	public UILabel gachaName;


	/// <summary>
	/// The values index bgSpriteName; Max is only the count.
	/// </summary>
	private enum ButtonState
	{
		NotSelect,
		Selected,
		Disable,

		Max
	}

	private static readonly string[] bgSpriteName = new string[]
	{
		"cmn_tab_off", "cmn_tab_on", "cmn_tab_disenable",
	};

	private GameObject parentObject;
	private bool isSelected;
	private bool isTweenAnime;
	private bool isTweenAnimeEnd;

	public void Initialize(GachaRateData.TabType _tabType, GachaRateData _gachaRateData, GameObject _parent, bool _isSelected = false)
	{
		tabType = _tabType;
		parentObject = _parent;
		gachaName.text = _gachaRateData.GetTabName(_tabType);
		ChangeButtonSelected(_isSelected, false, true);
	}

	public void ChangeButtonSelected(bool _isSelected, bool _isDisable, bool _init = false)
	{
		// Only an unselected, enabled tab can be pressed.
		buttonCustom.isEnabled = (!_isSelected) && (!_isDisable);
		if (_isDisable)
		{
			gachaName.color = new Color(0.8235294f, 0.8235294f, 0.8235294f, 1f);
			tabTag.spriteName = bgSpriteName[2];
		}
		else
		{
			if (_isSelected)
			{
                gachaName.color = new Color(0.9607843f, 0.68235296f, 0.20784314f);
				tabTag.spriteName = bgSpriteName[(int)ButtonState.Selected];
			}
			else
			{
				gachaName.color = new Color(1f, 0.654902f, 0.8156863f);
				tabTag.spriteName = bgSpriteName[(int)ButtonState.NotSelect];
			}
			if (isSelected != _isSelected)
			{
				if (_isSelected)
				{
					// No tween runs on the initial call. None runs either once a press has set
					// isTweenAnimeEnd, which this class never clears.
					if ((!_init) && (!isTweenAnimeEnd))
					{
						ChangeSelected();
					}
				}
				else
				{
					ChangeNotSelect();
				}
			}
		}
		if (_init)
		{
			// Kept false on init even for a selected tab, so a later ChangeButtonSelected(true)
			// counts as a change and starts the tween.
			isSelected = false;
		}
		else
		{
			isSelected = _isSelected;
		}
	}

    /// <summary>
    /// A press during the select tween ends it instead of switching tabs. The tween is removed
    /// only once the tab has reached y &lt;= 0.
    /// </summary>
    public void OnPressButton()
    {
		isTweenAnimeEnd = true;
		if (isTweenAnime)
		{
			isTweenAnime = false;
			TweenPosition tweenPosition = buttonCustom.gameObject.GetComponent<TweenPosition>();
			if (tweenPosition != null)
			{
				if (tabTag.transform.localPosition.y <= 0.0f)
				{
					Destroy(tweenPosition);
				}
			}
		}
		else
		{
			if (parentObject != null)
			{
		        // The tab root passes its own object as parent, so this lands in its
		        // OnPressTabButton.
		        parentObject.SendMessage("OnPressTabButton", tabType);
			}
		}
    }

	public void ChangeSelected()
	{
		if (buttonCustom != null)
		{
			isTweenAnime = true;
			buttonCustom.InitAnimation();
			Debug.Log("ChangeSelectet = " + tabType);
		}
	}

	private void ChangeNotSelect()
	{
		if (buttonCustom != null)
		{
			TweenPosition tweenPosition = buttonCustom.gameObject.GetComponent<TweenPosition>();
			if (tweenPosition != null)
			{
				isTweenAnime = false;
				// Rewinds and plays the position tween backwards; without a TweenPosition nothing
				// happens and isTweenAnime keeps its value.
				tweenPosition.ResetToBeginning();
				tweenPosition.PlayReverse();
				Debug.Log("ChangeNotSelect = " + tabType);
			}
		}
	}
}
