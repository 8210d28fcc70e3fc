/*
 * Runs a twelve-button character picker dialog. Setting resets the cursors, the price display and
 * the result, then starts loading the twelve icon textures. Once the twelfth load callback
 * arrives, the scale tween plays forward to open the dialog. Deciding or cancelling records the
 * result, attaches close callbacks and plays the tween in reverse; the dialog then hides itself
 * and notifies the base dialog controller.
 */
using UnityEngine;

public class PremiumCharaSelectDlgCtrl : SystemCtrlBase
{
	public enum RESULT
	{
		NONE,
		SELECT,
		CANCEL
	}

	[HideInInspector]
	public RESULT result;

	[HideInInspector]
	public int resultCharaId;

	private PremiumDlgCtrl m_baseDlgCtrl;

	private MenuCommonDisp m_menuCommonDisp;

	private TweenScale m_scale;

	private GameObject[] m_cursorList;

	private int m_texLoadCount;

	public void Setting(PremiumDlgCtrl baseDlgCtrl_, int price_)
	{
		if (m_baseDlgCtrl == null)
		{
			m_baseDlgCtrl = baseDlgCtrl_;
		}
		if (m_menuCommonDisp == null)
		{
			m_menuCommonDisp = baseDlgCtrl_.menuCommonDisp;
			m_scale = base.transform.GetSafeComponent<TweenScale>();
		}
		base.transform.gameObject.SetActive(value: true);
		int num = 12;
		m_cursorList = new GameObject[num];
		UITexture[] array = new UITexture[num];
		for (int i = 0; i < num; i++)
		{
			UITexture safeComponent = base.transform.SafeFind($"CharaBtnBase/CharaBtn_{i}/ButtonImage").GetSafeComponent<UITexture>();
			m_cursorList[i] = safeComponent.transform.parent.SafeFind("CursorSpr").gameObject;
			m_cursorList[i].SetActive(value: false);
			array[i] = safeComponent;
		}
		resultCharaId = 0;
		// The selection defaults to the first button, so deciding without clicking a character
		// yields id 0.
		m_cursorList[resultCharaId].SetActive(value: true);
		result = RESULT.NONE;
		// A price of zero or below shows the free label and hides the yen and price labels.
		if (price_ <= 0)
		{
			base.transform.SafeFind("PriceBaseSpr/YenLabel").gameObject.SetActive(value: false);
			base.transform.SafeFind("PriceBaseSpr/PriceLabel").gameObject.SetActive(value: false);
			base.transform.SafeFind("PriceBaseSpr/FreeLabel").gameObject.SetActive(value: true);
		}
		else
		{
			base.transform.SafeFind("PriceBaseSpr/PriceLabel").GetSafeComponent<UILabel>().text = price_.ToString();
		}
		m_texLoadCount = 0;
		for (int j = 0; j < num; j++)
		{
			UITexture tex_ = array[j];
			// The icon number is one-based and padded to two digits, so j = 0 loads "mchara_s_01".
			string path = $"mchara_s_{j + 1:D2}";
			new TextureAssetCallBack(ref tex_, path, OnFinishedIconLoad);
		}
	}

	private void OnFinishedIconLoad(UITexture tex_)
	{
		m_texLoadCount++;
		if (m_texLoadCount >= 12)
		{
			// This removes the close callbacks left from a previous closing, so the opening tween
			// does not hide the dialog again.
			m_scale.onFinished.Clear();
			m_scale.PlayForward();
		}
	}

	private void SetCloseCallback()
	{
		// Set replaces the existing callbacks and Add appends to them, so OnFinishedScale runs
		// before the base controller is notified.
		EventDelegate.Set(m_scale.onFinished, OnFinishedScale);
		EventDelegate.Add(m_scale.onFinished, m_baseDlgCtrl.OnFinishedCharaSelect);
	}

	private void dlgTerm()
	{
	}

	public void OnFinishedScale()
	{
		dlgTerm();
		m_scale.enabled = false;
		base.transform.gameObject.SetActive(value: false);
	}

	public void OnClickDecide()
	{
		if (result == RESULT.NONE)
		{
			result = RESULT.SELECT;
			SetCloseCallback();
			m_scale.PlayReverse();
		}
	}

	public void OnClickCancel()
	{
		if (result == RESULT.NONE)
		{
			result = RESULT.CANCEL;
			SetCloseCallback();
			m_scale.PlayReverse();
		}
	}

	public void OnClickChara()
	{
		if (result == RESULT.NONE)
		{
			// The id is the suffix after the underscore in the button name, so "CharaBtn_7"
			// selects index 7.
			int num = int.Parse(UIButtonCustom.current.name.Split('_')[1]);
			resultCharaId = num;
			for (int i = 0; i < m_cursorList.Length; i++)
			{
				m_cursorList[i].SetActive(value: false);
			}
			m_cursorList[resultCharaId].SetActive(value: true);
		}
	}

	public void OnClickDetail()
	{
	}
}
