/*
 * Shows or hides this component's GameObject, or its parent's, by calling SetActive on it.
 */
using UnityEngine;

public class ActiveCtrl : Base {

	public void SetEnable()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 異なる画面間で呼び出し制御したいときは
	/// 必ず明示的にこちらを使用すること
	/// </summary>
	public void SetDisable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Changes only the immediate parent; ancestors above it keep their own state.
	/// </summary>
	public void SetParentEnable()
	{
		transform.parent.gameObject.SetActive(true);
	}

	public void SetParentDisable()
	{
		transform.parent.gameObject.SetActive(false);
	}
}
