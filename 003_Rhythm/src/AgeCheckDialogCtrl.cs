/*
 * Steps a birth year, month and day with up and down buttons and shows them in three labels. Month
 * and day are kept zero-based and shown plus one. Every change goes through RenewBirthDayLabel,
 * which first clamps the day to the current month's length. Decide and cancel set m_isAgeSet and
 * reverse the scale tween; OnFinishedScale hides the object only when the scale has reached zero,
 * so the same callback ignores the end of the opening tween.
 */
using UnityEngine;
using ValraLix;

public class AgeCheckDialogCtrl : MonoBehaviour
{
	#region variable
	public bool m_isAgeSet;

	private TweenScale m_scale;
	private int m_birthYear;
	private int m_birthMonth;
	private int m_birthDay;

	private UILabel m_birthYearLabel;
	private UILabel m_birthMonthLabel;
	private UILabel m_birthDayLabel;

	/// <summary>
	/// Per month, January first, the last valid zero-based day index (days in month minus one);
	/// February gains one index in leap years through IsLeapYearAddDay.
	/// </summary>
	private int[] _dayRimit = {30,27,30,29,30,29,30,30,29,30,29,30};
	#endregion

	#region property
	public int BirthYear { get { return m_birthYear; } }
	public int BirthMonth { get { return m_birthMonth; } }
	#endregion

	#region public
	void OnEnable()
	{
		if(m_scale == null)
		{
			m_scale = Extensions.GetSafeComponent<TweenScale>(this.transform);
		}

		if(m_birthYearLabel == null)
		{
			m_birthYearLabel = Extensions.GetSafeComponent<UILabel>(
				Extensions.SafeFind(this.transform, "BirthDayBase/YearBase/NumLabel"));
		}

		if(m_birthMonthLabel == null)
		{
			m_birthMonthLabel = Extensions.GetSafeComponent<UILabel>(
				Extensions.SafeFind(this.transform, "BirthDayBase/MonthBase/NumLabel"));
		}

		if(m_birthDayLabel == null)
		{
			m_birthDayLabel = Extensions.GetSafeComponent<UILabel>(
				Extensions.SafeFind(this.transform, "BirthDayBase/DayBase/NumLabel"));
		}

		// 設定
		m_isAgeSet = false;
		m_birthYear = 1980;
		m_birthMonth = 0;
		m_birthDay = 0;

		RenewBirthDayLabel();
		m_scale.PlayForward();
	}

	private void DayRimitCut()
	{
		// Changing month can leave the day out of range; day index 30 moved to April (index 3,
		// limit 29) clamps to 29, shown as 30.
		int dayAll = _dayRimit[m_birthMonth];
		if(IsLeapYearAddDay()) dayAll += 1;
		m_birthDay = Mathf.Clamp(m_birthDay, 0, dayAll);
	}

	private void RenewBirthDayLabel()
	{
		DayRimitCut();
		m_birthYearLabel.text = m_birthYear.ToString();
		m_birthMonthLabel.text = (m_birthMonth+1).ToString();
		m_birthDayLabel.text = (m_birthDay+1).ToString();
	}

	private bool IsLeapYearAddDay()
	{
		// Only February (index 1) gains a day; a century year needs divisibility by 400, so 2000
		// counts, 1900 does not, and 1996 does.
		if(this.m_birthMonth != 1) return false;
		if(m_birthYear % 100 == 0 && m_birthYear % 400 == 0) return true;
		if(m_birthYear % 100 != 0 && m_birthYear % 4 == 0) return true;	
		return false;
	}

	/// <summary>
	/// ダイアログ破棄
	/// </summary>
	private void dlgTerm()
	{
	}

	public void OnFinishedScale()
	{
		// The callback fires at both ends of the tween; only a fully shrunk dialog is torn down.
		if(this.transform.localScale == Vector3.zero)
		{
			dlgTerm();
			m_scale.enabled = false;
			this.gameObject.SetActive(false);
		}
	}

	public void OnClickBtnDecide()
	{
		m_isAgeSet = true;
		m_scale.PlayReverse();
	}

	public void OnClickBtnCancel()
	{
		m_isAgeSet = false;
		m_scale.PlayReverse();
	}

	public void OnClickUpYear()
	{
		// Year steps stop at 1900 and 2015 instead of wrapping.
		m_birthYear = Mathf.Clamp(m_birthYear + 1, 1900, 2015);
		RenewBirthDayLabel();
	}

	public void OnClickDownYear()
	{
		m_birthYear = Mathf.Clamp(m_birthYear - 1, 1900, 2015);
		RenewBirthDayLabel();
	}

	public void OnClickUpMonth()
	{
		// Months wrap both ways: 11 goes to 0 here, and 0 goes to 11 below.
		m_birthMonth = (m_birthMonth + 1) % 12;
		RenewBirthDayLabel();
	}

	public void OnClickDownMonth()
	{
		m_birthMonth = (m_birthMonth-1 < 0 ? 11 : m_birthMonth-1);
		RenewBirthDayLabel();
	}

	public void OnClickUpDay()
	{
		int dayAll = _dayRimit[m_birthMonth];
		if(IsLeapYearAddDay()) dayAll += 1;

		// Modulo dayAll+1 wraps the last day back to index 0; in a leap February dayAll is 28, so
		// index 28 becomes 0.
		m_birthDay = (m_birthDay + 1) % (dayAll + 1);
		RenewBirthDayLabel();
	}

	public void OnClickDownDay()
	{
		int dayAll = _dayRimit[m_birthMonth];
		if(IsLeapYearAddDay()) dayAll += 1;

		// Stepping down from index 0 wraps to the month's last day index.
		m_birthDay = (m_birthDay-1 < 0 ? dayAll : m_birthDay-1);
		RenewBirthDayLabel();
	}
	#endregion

	#region private
	#endregion
}
