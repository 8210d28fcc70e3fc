/*
 * Shows a level and gauge from love points: each 100 points is one level and the remainder fills
 * the gauge. Each child widget is found on first use through its property.
 */
using UnityEngine;

public class HeartGageCtrl : MonoBehaviour
{
	private GageUVAction m_gage;

	private UILabel m_lvLabel;

	private UILabel m_shadowLabel;

	private int m_level;

	private UILabel m_titleLabel;

	public GageUVAction GageCtrl
	{
		get
		{
			if (m_gage == null)
			{
				m_gage = base.transform.SafeFind("Graph/Gage").GetSafeComponent<GageUVAction>();
			}
			return m_gage;
		}
	}

	public UILabel LabelLv
	{
		get
		{
			if (m_lvLabel == null)
			{
				m_lvLabel = base.transform.SafeFind("LabelLvNum").GetSafeComponent<UILabel>();
			}
			return m_lvLabel;
		}
	}

	public UILabel ShadowLabel
	{
		get
		{
			if (m_shadowLabel == null)
			{
				m_shadowLabel = base.transform.SafeFind("LabelLvNum/Shadow").GetSafeComponent<UILabel>();
			}
			return m_shadowLabel;
		}
	}

	public int Level
	{
		get
		{
			return m_level;
		}
	}

	public UILabel TitleLabel
	{
		get
		{
			if (m_titleLabel == null)
			{
				m_titleLabel = base.transform.SafeFind("LabelLv").GetSafeComponent<UILabel>();
			}
			return m_titleLabel;
		}
	}

	public void Set(int lovePt_)
	{
		// 250 points gives level 3 and a gauge of 0.5; the level is clamped to 1 through 999, but
		// the gauge always uses the remainder.
		m_level = Mathf.Clamp(lovePt_ / 100 + 1, 1, 999);
		int num = lovePt_ % 100;
		LabelLv.text = m_level.ToString();
		ShadowLabel.text = LabelLv.text;
		GageCtrl.Set((float)num / 100f);
		LabelLv.AssumeNaturalSize();
		// After the level label is resized to its text, the title moves left by half the label's
		// width.
		TitleLabel.transform.localPosition = new Vector3((float)(-LabelLv.width / 2), 4f, 0f);
	}
}
