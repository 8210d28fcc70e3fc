using UnityEngine;

/// <summary>
/// フッターの機能ボタン（子のオブジェクト名が SCENE_ID の名前）。今の画面のボタンを選択中（子の Select）にし、
/// ボタンごとのバッジ（子の Badge）を切り替える。
/// </summary>
public class MenuFunctionBtnCtrl : MonoBehaviour
{
	public enum SCENE_ID
	{
		HOME,
		THEATRE,
		MUSICAL,
		DRAMA,
		CAST,
		GACHA,
		MENU,
	}

	/// バッジのチェックをしない（チュートリアル中）
	public bool isNoBadgeCheck = false;

	private SCENE_ID m_currentId = SCENE_ID.HOME;
	private SCENE_ID m_prevId = SCENE_ID.HOME;

	private Transform Button(SCENE_ID id_)
	{
		return transform.Find(id_.ToString());
	}

	private void SetChildActive(SCENE_ID id_, string child_, bool active_)
	{
		Transform button = Button(id_);
		Transform child = button == null ? null : button.Find(child_);
		if (child != null)
		{
			child.gameObject.SetActive(active_);
		}
	}

	/// <summary>
	/// Marks the button of the scene shown now; the one before is kept for PreviewSet.
	/// </summary>
	public void Change(SCENE_ID id_)
	{
		m_prevId = m_currentId;
		m_currentId = id_;
		foreach (SCENE_ID id in System.Enum.GetValues(typeof(SCENE_ID)))
		{
			SetChildActive(id, "Select", id == id_);
		}
	}

	/// <summary>
	/// Goes back to the button marked before the last Change (as when the menu closes).
	/// </summary>
	public void PreviewSet()
	{
		Change(m_prevId);
	}

	public void DispBadge(SCENE_ID id_, bool active)
	{
		if (isNoBadgeCheck)
		{
			return;
		}
		SetChildActive(id_, "Badge", active);
	}

	/// <summary>
	/// Turns the menu badge on while a collection reward is waiting.
	/// </summary>
	public void CheckBadgeDCTCollection()
	{
		if (CastTreeMenuBaseMain.CheckBadgeDCTCollection())
		{
			DispBadge(SCENE_ID.MENU, true);
		}
	}

	/// <summary>
	/// The cast badge shows while some owned cast can be awakened.
	/// </summary>
	public void CheckBadgeCastAwake()
	{
		DispBadge(SCENE_ID.CAST, CardMain.GetAwakeBaseCardByUserStatus().Count > 0);
	}
}
