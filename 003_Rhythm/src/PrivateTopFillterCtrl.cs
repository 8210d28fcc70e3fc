/*
 * Keeps twelve filter toggle buttons, seven CHARA, three TYPE and two STAR. The on or off state of
 * each button lives only in its label color: black means on and grey (189, 189, 189) means off.
 * Setting must run first, because it finds the child buttons by name in BTN_ID order and applies
 * any saved state from PlayerPrefs, whose keys are those same child names. Clicks toggle one
 * button or set them all. SavePrefsSetting writes the states back as 1 or 0, while SaveFillter and
 * RestoreFillter keep an in-memory copy so the states can be put back later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrivateTopFillterCtrl : SystemCtrlObject
{
	//--------------------------------------------------------
	const string KEY_CHARA_0   = "CharaBtn_0";
	const string KEY_CHARA_1   = "CharaBtn_1";
	const string KEY_CHARA_2   = "CharaBtn_2";
	const string KEY_CHARA_3   = "CharaBtn_3";
	const string KEY_CHARA_4   = "CharaBtn_4";
	const string KEY_CHARA_5   = "CharaBtn_5";
	const string KEY_CHARA_6   = "CharaBtn_6";
	const string KEY_TYPE_7    = "TypeBtn_7";
	const string KEY_TYPE_8    = "TypeBtn_8";
	const string KEY_TYPE_9    = "TypeBtn_9";
	const string KEY_STAR_OK_10 = "StarOKBtn_10";
	const string KEY_STAR_NG_11 = "StarNGBtn_11";

	/// <summary>
	/// Each value equals both the position in m_btnList and the number after the underscore in the
	/// matching button name, which OnClickBtn and the index loops rely on; a new button needs its
	/// key, list entry, enum value and save and load lines added in the same order.
	/// </summary>
	public enum BTN_ID
	{
		CHARA_0,	//0
		CHARA_1,	//1
		CHARA_2,	//2
		CHARA_3,	//3
		CHARA_4,	//4
		CHARA_5,	//5
		CHARA_6,	//6
		TYPE_7,		//7
		TYPE_8,		//8
		TYPE_9,		//9
		STAR_OK_10, //10
		STAR_NG_11, //11
	}

	//--------------------------------------------------------
	private List<Transform> m_btnList;
	/// <summary>
	/// Snapshot filled by SaveFillter and null until then; RestoreFillter reads it by index.
	/// </summary>
	private List<bool>      m_activeList;	//退避用

	//--------------------------------------------------------
	public PrivateTopFillterCtrl() { }

	/// <summary>
	/// Builds the list in BTN_ID order from the named children before loading prefs, because
	/// loading needs the list to exist.
	/// </summary>
	public void Setting()
	{
		m_btnList = new List<Transform>();
		m_btnList.Add(base.transform.SafeFind(KEY_CHARA_0));
		m_btnList.Add(base.transform.SafeFind(KEY_CHARA_1));
		m_btnList.Add(base.transform.SafeFind(KEY_CHARA_2));
		m_btnList.Add(base.transform.SafeFind(KEY_CHARA_3));
		m_btnList.Add(base.transform.SafeFind(KEY_CHARA_4));
		m_btnList.Add(base.transform.SafeFind(KEY_CHARA_5));
		m_btnList.Add(base.transform.SafeFind(KEY_CHARA_6));
		m_btnList.Add(base.transform.SafeFind(KEY_TYPE_7));
		m_btnList.Add(base.transform.SafeFind(KEY_TYPE_8));
		m_btnList.Add(base.transform.SafeFind(KEY_TYPE_9));
		m_btnList.Add(base.transform.SafeFind(KEY_STAR_OK_10));
		m_btnList.Add(base.transform.SafeFind(KEY_STAR_NG_11));

		LoadPrefsSetting();
	}

	//--------------------------------------------------------
	public void SavePrefsSetting()
	{
		// Each state is read back from the label color and stored as 1 for on and 0 for off.
		PlayerPrefs.SetInt(KEY_CHARA_0, IsBtnActive(BTN_ID.CHARA_0) ? 1 : 0);
		PlayerPrefs.SetInt(KEY_CHARA_1, IsBtnActive(BTN_ID.CHARA_1) ? 1 : 0);
		PlayerPrefs.SetInt(KEY_CHARA_2, IsBtnActive(BTN_ID.CHARA_2) ? 1 : 0);
		PlayerPrefs.SetInt(KEY_CHARA_3, IsBtnActive(BTN_ID.CHARA_3) ? 1 : 0);
		PlayerPrefs.SetInt(KEY_CHARA_4, IsBtnActive(BTN_ID.CHARA_4) ? 1 : 0);
		PlayerPrefs.SetInt(KEY_CHARA_5, IsBtnActive(BTN_ID.CHARA_5) ? 1 : 0);
		PlayerPrefs.SetInt(KEY_CHARA_6, IsBtnActive(BTN_ID.CHARA_6) ? 1 : 0);
		PlayerPrefs.SetInt(KEY_TYPE_7, IsBtnActive(BTN_ID.TYPE_7) ? 1 : 0);
		PlayerPrefs.SetInt(KEY_TYPE_8, IsBtnActive(BTN_ID.TYPE_8) ? 1 : 0);
		PlayerPrefs.SetInt(KEY_TYPE_9, IsBtnActive(BTN_ID.TYPE_9) ? 1 : 0);
		PlayerPrefs.SetInt(KEY_STAR_OK_10, IsBtnActive(BTN_ID.STAR_OK_10) ? 1 : 0);
		PlayerPrefs.SetInt(KEY_STAR_NG_11, IsBtnActive(BTN_ID.STAR_NG_11) ? 1 : 0);
	}

	//--------------------------------------------------------
	private void LoadPrefsSetting()
	{
		// A key missing from PlayerPrefs leaves that button as the prefab set it; any nonzero
		// stored value turns the button on.
		if (PlayerPrefs.HasKey(KEY_CHARA_0))
		{
			ActiveBtn(BTN_ID.CHARA_0, PlayerPrefs.GetInt(KEY_CHARA_0) != 0 ? true : false);
		}
		if (PlayerPrefs.HasKey(KEY_CHARA_1))
		{
			ActiveBtn(BTN_ID.CHARA_1, PlayerPrefs.GetInt(KEY_CHARA_1) != 0 ? true : false);
		}
		if (PlayerPrefs.HasKey(KEY_CHARA_2))
		{
			ActiveBtn(BTN_ID.CHARA_2, PlayerPrefs.GetInt(KEY_CHARA_2) != 0 ? true : false);
		}
		if (PlayerPrefs.HasKey(KEY_CHARA_3))
		{
			ActiveBtn(BTN_ID.CHARA_3, PlayerPrefs.GetInt(KEY_CHARA_3) != 0 ? true : false);
		}
		if (PlayerPrefs.HasKey(KEY_CHARA_4))
		{
			ActiveBtn(BTN_ID.CHARA_4, PlayerPrefs.GetInt(KEY_CHARA_4) != 0 ? true : false);
		}
		if (PlayerPrefs.HasKey(KEY_CHARA_5))
		{
			ActiveBtn(BTN_ID.CHARA_5, PlayerPrefs.GetInt(KEY_CHARA_5) != 0 ? true : false);
		}
		if (PlayerPrefs.HasKey(KEY_CHARA_6))
		{
			ActiveBtn(BTN_ID.CHARA_6, PlayerPrefs.GetInt(KEY_CHARA_6) != 0 ? true : false);
		}
		if (PlayerPrefs.HasKey(KEY_TYPE_7))
		{
			ActiveBtn(BTN_ID.TYPE_7, PlayerPrefs.GetInt(KEY_TYPE_7) != 0 ? true : false);
		}
		if (PlayerPrefs.HasKey(KEY_TYPE_8))
		{
			ActiveBtn(BTN_ID.TYPE_8, PlayerPrefs.GetInt(KEY_TYPE_8) != 0 ? true : false);
		}
		if (PlayerPrefs.HasKey(KEY_TYPE_9))
		{
			ActiveBtn(BTN_ID.TYPE_9, PlayerPrefs.GetInt(KEY_TYPE_9) != 0 ? true : false);
		}
		if (PlayerPrefs.HasKey(KEY_STAR_OK_10))
		{
			ActiveBtn(BTN_ID.STAR_OK_10, PlayerPrefs.GetInt(KEY_STAR_OK_10) != 0 ? true : false);
		}
		if (PlayerPrefs.HasKey(KEY_STAR_NG_11))
		{
			ActiveBtn(BTN_ID.STAR_NG_11, PlayerPrefs.GetInt(KEY_STAR_NG_11) != 0 ? true : false);
		}
	}

	//--------------------------------------------------------
	public void OnClickBtn()
	{
		// Splits the clicked object's name on the underscore and parses the second piece, so
		// StarOKBtn_10 gives 10, which is BTN_ID.STAR_OK_10; a name with no underscore or a
		// non-numeric suffix throws.
		int btnId = int.Parse(UIButtonCustom.current.transform.name.Split("_"[0])[1]);
		ActiveBtn((BTN_ID)btnId, !IsBtnActive((BTN_ID)btnId));
	}

	public void OnClickAllEnable()
	{
		// Casts each list index to BTN_ID, so the list and the enum must keep the same length and
		// order.
		for (int i = 0; i < m_btnList.Count; i++)
		{
			ActiveBtn((BTN_ID)i, true);
		}
	}

	public void OnClickAllDisable()
	{
		for (int i = 0; i < m_btnList.Count; i++)
		{
			ActiveBtn((BTN_ID)i, false);
		}
	}

	//--------------------------------------------------------
	private void ActiveBtn(BTN_ID btnId_, bool isActive_)
	{
		// Both the sprite and the label color change, but IsBtnActive reads back only the color.
		if (isActive_)
		{
			Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(m_btnList[(int)btnId_].SafeFind("ButtonImage").GetSafeComponent<UISprite>(), "cmn_win_button_white");
			m_btnList[(int)btnId_].SafeFind("ButtonImage/ButtonLabel").GetSafeComponent<UILabel>().color = Color.black;
		}
		else
		{
			Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(m_btnList[(int)btnId_].SafeFind("ButtonImage").GetSafeComponent<UISprite>(), "layout_button_black");
			m_btnList[(int)btnId_].SafeFind("ButtonImage/ButtonLabel").GetSafeComponent<UILabel>().color = new Color32(189, 189, 189, 255);
		}
	}

	public bool IsBtnActive(BTN_ID btnId_)
	{
		// Equality with Color.black is the only test, so a label tinted any other color counts as
		// off.
		return m_btnList[(int)btnId_].SafeFind("ButtonImage/ButtonLabel").GetSafeComponent<UILabel>().color == Color.black ? true : false;
	}

	//--------------------------------------------------------
	public void SaveFillter()
	{
		// Replaces any earlier snapshot.
		m_activeList = new List<bool>();
		for (int i = 0; i < m_btnList.Count; i++)
		{
			m_activeList.Add(IsBtnActive((BTN_ID)i));
		}
	}

	public void RestoreFillter()
	{
		// Reads the snapshot from SaveFillter, so SaveFillter must have run at least once before
		// this is called.
		for (int i = 0; i < m_btnList.Count; i++)
		{
			ActiveBtn((BTN_ID)i, m_activeList[i]);
		}
	}
}
