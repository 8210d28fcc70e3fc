/*
 * Runs a birth year and month picker built from two scroll panels. On enable it clones template
 * cells for each year from 1900 to the previous calendar year and for months 1 to 12, shifts both
 * panels so the default year 1980 and month index 0 line up, then plays a scale-in tween. When
 * either scroll view stops, that panel's clip offset is turned back into a row index to update
 * birthYear or birthMonth. Decide or cancel sets isAgeSet, attaches the close handler to the
 * tween's finish and reverses it; the handler destroys the clones and hides the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using ValraLix;

public class AgeCheckDialog2Ctrl : MonoBehaviour
{
	#region variable
	/// <summary>
	/// Row height in panel units; cell placement, panel shifts and the index read back from a clip
	/// offset all divide or multiply by it, so they must agree.
	/// </summary>
	const float CELL_H = 43.0f;

	public bool isAgeSet;
	public int birthYear;
	/// <summary>
	/// Zero-based: 0 is the first month row, labelled 1.
	/// </summary>
	public int birthMonth;

	private TweenScale m_scale;

	private UIPanel m_yearPanel;
	private UIScrollView m_yearScrollView;
	private GameObject m_yearFrameBase;

	private UIPanel m_monthPanel;
	private UIScrollView m_monthScrollView;
	private GameObject m_monthFrameBase;

	/// <summary>
	/// Holds both year and month clones, so one pass in dlgTerm destroys them all.
	/// </summary>
	private List<GameObject> m_cellList;

	/// <summary>
	/// Set by the first decide or cancel press and cleared in OnFinishedClose, so only one press
	/// counts per opening.
	/// </summary>
	private bool m_isBtnCancel;
	#endregion


	#region property
	#endregion property

	#region public
	public void OnEnable()
	{
		#region animation
		this.gameObject.SetActive(true);
		if(m_scale == null)
		{
			m_scale = ValraLix.Extensions.GetSafeComponent<TweenScale>(this.transform);
		}

		// panel
		if(m_yearPanel == null)
		{
			// year
			m_yearPanel = ValraLix.Extensions.GetSafeComponent<UIPanel>(
				Extensions.SafeFind(this.transform, "BirthDayBase/YearPanel"));
			m_yearScrollView = ValraLix.Extensions.GetSafeComponent<UIScrollView>(m_yearPanel.transform);
			// Scroll-stop callbacks are wired inside the null check, so enabling the dialog again
			// does not register them a second time.
			m_yearScrollView.onStoppedMoving = this.OnStoppedMovingYear;
			m_yearFrameBase = Extensions.SafeFind(m_yearPanel.transform, "FrameBase").gameObject;

			// month
			m_monthPanel = ValraLix.Extensions.GetSafeComponent<UIPanel>(
				Extensions.SafeFind(this.transform, "BirthDayBase/MonthPanel"));
			m_monthScrollView = ValraLix.Extensions.GetSafeComponent<UIScrollView>(m_monthPanel.transform);
			m_monthScrollView.onStoppedMoving = this.OnStoppedMovingMonth;
			m_monthFrameBase = Extensions.SafeFind(m_monthPanel.transform, "FrameBase").gameObject;
		}
		#endregion Animation

		// 設定
		isAgeSet = false;
		birthYear = 1980;
		birthMonth = 0;

		System.DateTime today = new System.DateTime();
		today = System.DateTime.Today;

		// 前年を最深部に、最浅を1900年の設定にする
		int bottom = today.Year - 1;

		m_cellList = new List<GameObject>();
		// スクロールビュー設定
		for(int i = 0; i <= (bottom - 1900); i++)
		{
			GameObject cell = GameObject.Instantiate(m_yearFrameBase) as GameObject;
			cell.transform.parent = m_yearPanel.transform;
			cell.transform.localScale = Vector3.one;
			cell.transform.localPosition = new Vector3(0f, 0f - i * CELL_H, 0f);
			// The object name holds the bare number; the label adds the year suffix.
			cell.transform.name = (1900 + i).ToString();

			UILabel label = cell.transform.GetSafeComponent<UILabel>();
			label.text = cell.transform.name + "年";

			cell.SetActive(true);
			m_cellList.Add(cell);
		}

		// スクロールビュー設定
		for(int i = 0; i < 12; i++)
		{
			GameObject cell = GameObject.Instantiate(m_monthFrameBase) as GameObject;
			cell.transform.parent = m_monthPanel.transform;
			cell.transform.localScale = Vector3.one;
			cell.transform.localPosition = new Vector3(0f, 0f - i * CELL_H, 0f);
			cell.transform.name = (i + 1).ToString();

			UILabel label = cell.transform.GetSafeComponent<UILabel>();
			label.text = cell.transform.name + "月";

			cell.SetActive(true);
			m_cellList.Add(cell);
		}


		// ずれていたら修正する
		int yearH = birthYear - 1900;
		// Moving the panel up by index × CELL_H while moving its clip offset down by the same
		// amount keeps the clip window on screen but brings row yearH into it; for 1980, yearH is
		// 80 and both shifts are 3440.
		m_yearPanel.transform.localPosition = new Vector3(-72.5f, 78f + (yearH * CELL_H), 0f);
		m_yearPanel.clipOffset = new Vector2(0f, -(yearH * CELL_H));

		m_monthPanel.transform.localPosition = new Vector3(52f, 78f + (birthMonth * CELL_H), 0f);
		m_monthPanel.clipOffset = new Vector2(0f, -(birthMonth * CELL_H));

		// アニメーション
		EventDelegate.Remove(m_scale.onFinished, OnFinishedClose);
		m_scale.PlayForward();
	}

	/// <summary>
	/// 年 スクロールビューストップ
	/// </summary>
	public void OnStoppedMovingYear()
	{
		//なるべく座標が乱数にならないように
		float offset_y = Mathf.Round(m_yearPanel.clipOffset.y);
		// The row index is the absolute offset divided by CELL_H, truncated; a clip offset of
		// -3440 gives 80, so 1980. Rounding first removes small float drift.
		int num = (int)Mathf.Abs(offset_y / CELL_H);
		birthYear = 1900 + num;
	}

	/// <summary>
	/// 月 スクロールビューストップ
	/// </summary>
	public void OnStoppedMovingMonth()
	{
		float offset_y = Mathf.Round(m_monthPanel.clipOffset.y);
		int num = (int)Mathf.Abs(offset_y / CELL_H);
		birthMonth = num;
	}

	/// <summary>
	/// ダイアログ破棄
	/// </summary>
	private void dlgTerm()
	{
		// Destroys every clone from both panels, leaving the templates in place for the next
		// opening.
		foreach(GameObject cell in m_cellList)
		{
			GameObject.Destroy(cell);
		}
		m_cellList.Clear ();
	}

	public void OnFinishedScale()
	{
	}

	public void OnClickBtnDecide()
	{
		if(m_isBtnCancel) return;

		isAgeSet = true;
		// The handler is attached only here, so only the closing (reverse) tween triggers
		// teardown.
		EventDelegate.Add(m_scale.onFinished, OnFinishedClose);
		m_scale.PlayReverse();
		
		m_isBtnCancel = true;
	}

	public void OnClickBtnCancel()
	{
		if(m_isBtnCancel) return;

		isAgeSet = false;
		EventDelegate.Add(m_scale.onFinished, OnFinishedClose);
		m_scale.PlayReverse();

		m_isBtnCancel = true;
	}


	/// <summary>
	/// アニメーション終了後、破棄する
	/// </summary>
	private void OnFinishedClose()
	{
		dlgTerm();
		m_scale.enabled = false;
		this.gameObject.SetActive(false);

		// Re-arms the buttons for the next time the dialog is enabled.
		m_isBtnCancel = false;
	}
	#endregion


	#region private
	#endregion
}
