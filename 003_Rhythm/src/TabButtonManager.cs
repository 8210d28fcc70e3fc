/*
 * Keeps one selected tab among the TabSwitchAction buttons in m_tabSwitchActionList. Start selects
 * m_firstSelectIndex unless it is -1 and attaches OnClickTab to each button's UIButton clicks.
 * SelectTab switches the old current button and the new one, recolours their Sprite child, records
 * the new one and optionally calls switchEvent with its index. SetCurrentTab records a button
 * without switching or recolouring it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// タブボタンの管理
/// </summary>
public class TabButtonManager : MonoBehaviour
{
	// タブ切り替えデリゲート
	public delegate void SwitchDelegate( int index );

	// アクティブ表示中のボタン
	private TabSwitchAction m_currrentButton;

	// タブ切り替えの際のコールバック関数
	public SwitchDelegate switchEvent;

	/// <summary>
	/// Set to -1 to start with no tab selected.
	/// </summary>
	public int m_firstSelectIndex = 0;

	/// <summary>
	/// TabSwitchActionのリスト
	/// </summary>
	public List<TabSwitchAction> m_tabSwitchActionList = new List<TabSwitchAction>();

	void Start()
	{
		if (m_firstSelectIndex != -1)
		{
			SelectTab(m_firstSelectIndex);
		}
		foreach (TabSwitchAction tabButton in m_tabSwitchActionList)
		{
			tabButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(new EventDelegate.Callback(OnClickTab)));
		}
	}

	/// <summary>
	/// フレーム更新
	/// </summary>
	void Update ()
	{
	}

	/// <summary>
	/// タブボタン押下時
	/// </summary>
	private void OnClickTab()
	{
		TabSwitchAction sa = UIButton.current.GetComponent<TabSwitchAction>();
		// A click on the current tab does nothing and raises no callback.
		if (m_currrentButton == UIButton.current.GetComponent<TabSwitchAction>())
		{
			return;
		}
		SelectTab(m_tabSwitchActionList.IndexOf(sa));
	}


	/// <summary>
	/// 現在のタブを設定する
	/// </summary>
	public void SetCurrentTab(int index)
	{
		if (m_tabSwitchActionList.Count > index)
		{
			m_currrentButton = m_tabSwitchActionList[index];
		}
	}

	/// <summary>
	/// 指定したタブが選択状態になるようにタブボタンを切り替え
	/// </summary>
	public void SelectTab(int index, bool isCallBackEnable = true)
	{
		// Indices at or beyond Count are ignored.
		if (m_tabSwitchActionList.Count > index)
		{
			if (m_currrentButton == m_tabSwitchActionList[index])
			{
				return;
			}
			if (m_currrentButton != null)
			{
				// SwitchTab runs once on the old button and once on the new one; each button's
				// colour then follows its own SwitchFlag.
				SwitchTab(m_currrentButton);
			}
			SwitchTab(m_tabSwitchActionList[index]);
			m_currrentButton = m_tabSwitchActionList[index];

			//コールバック関数が登録されていたら実行する
			if (switchEvent != null && isCallBackEnable)
			{
				switchEvent(index);
			}
		}
	}

	/// <summary>
	/// 指定したボタンの状態を切り替え
	/// </summary>
	/// <param name="target">切り替えるTabSwitchAction</param>
	private void SwitchTab(TabSwitchAction target)
	{
		target.Switch();
		Transform child = target.transform.FindChild("Sprite");
		if (child != null)
		{
			// activeLabelColor when SwitchFlag is set, normalLabelColor otherwise; a button
			// without a Sprite child is switched but not recoloured.
			child.GetComponent<UISprite>().color = target.SwitchFlag ? target.activeLabelColor : target.normalLabelColor;
		}
	}

	/// <summary>
	/// ラベル名を渡されたものに変更
	/// </summary>
	public void SetTabLable(int index, string name)
	{
		if (m_tabSwitchActionList.Count > index)
		{
			m_tabSwitchActionList[index].transform.FindChild("Label").GetComponent<UILabel>().text = name;
		}
	}

	public void SetTabActive(int index, bool isActive)
	{
		if (m_tabSwitchActionList.Count > index)
		{
			m_tabSwitchActionList[index].gameObject.SetActive(isActive);
		}
	}

	/// <summary>
	/// 現在アクティブになっているタブのindex番号
	/// </summary>
	public int GetCurrentTabIndex()
	{
		// Returns Count when no current button is in the list, e.g. 3 for a three-tab list before
		// any selection.
		int i = 0;
		for (i = 0; i < m_tabSwitchActionList.Count; i++)
		{
			if (m_currrentButton == m_tabSwitchActionList[i])
			{
				//アクティブなインデックスを抜けた時点でこのindexは正解
				break;
			}
		}
		return i;
	}
}
