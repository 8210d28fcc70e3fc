/*
 * Runs a dialog whose title, message, numbered buttons and close button come from one Open call.
 * Open fills the labels, optionally recolours the message and resizes the base sprite, and enables
 * or disables the BoxCollider. It then binds each used button to OnClickButton with its position
 * in the list. OnClickButton hides the dialog and hands the stored callback that index once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// タイトル・メッセージと、並べたボタン（Btn0, Btn1, ...）のダイアログ。
/// ボタンを押すと閉じて、押したボタンの番号（並べた順、閉じるボタンは CLOSE_BTN_IDX）でコールバックを呼ぶ。
/// </summary>
public class SimpleDialogCtrl : MonoBehaviour
{
	/// ボタンの種類（見た目）
	public enum BTN_TYPE
	{
		POSITIVE,		// 決定
		NEGATIVE,		// キャンセル
		MOVE_SCENE,		// 画面移動
		PURCHASE,		// 購入
	}

	/// よく使うボタンの並び
	public enum PresetType
	{
		OK,				// ＯＫ
		CANCEL_OK,		// キャンセル・ＯＫ
	}

	public delegate void Callback(int idx);

	/// 閉じるボタン（×）の番号
	public const int CLOSE_BTN_IDX = -1;

	private const string BTN_NAME = "Btn";

	private Callback m_callback = null;

	/// <summary>
	/// CANCEL_OK puts cancel first, so cancel reports 0 and OK reports 1; OK alone reports 0.
	/// </summary>
	public static List<KeyValuePair<BTN_TYPE, string>> GetButtonPreset(PresetType type)
	{
		List<KeyValuePair<BTN_TYPE, string>> list = new List<KeyValuePair<BTN_TYPE, string>>();
		if (type == PresetType.CANCEL_OK)
		{
			list.Add(new KeyValuePair<BTN_TYPE, string>(BTN_TYPE.NEGATIVE, "キャンセル"));
		}
		list.Add(new KeyValuePair<BTN_TYPE, string>(BTN_TYPE.POSITIVE, "ＯＫ"));
		return list;
	}

	/// <param name="useBoxCollider">ダイアログの後ろの入力を止めるか</param>
	/// <param name="msgColor">メッセージの色（省略時はそのまま）</param>
	/// <param name="size">ダイアログの大きさ（省略時はそのまま）</param>
	public void Open(string title, string msg, List<KeyValuePair<BTN_TYPE, string>> buttons, bool useBoxCollider, Callback cb = null, Color? msgColor = null, Vector2? size = null)
	{
		m_callback = cb;
		SetLabel("TitleLabel", title, null);
		SetLabel("MsgLabel", msg, msgColor);
		if (size.HasValue)
		{
			UISprite baseSprite = GetPart<UISprite>("DialogBaseSpr");
			if (baseSprite != null)
			{
				// The cast truncates, so a width of 300.7 becomes 300.
				baseSprite.width = (int)size.Value.x;
				baseSprite.height = (int)size.Value.y;
			}
		}
		BoxCollider guard = GetComponent<BoxCollider>();
		if (guard != null)
		{
			guard.enabled = useBoxCollider;
		}
		UIButtonCustom closeBtn = GetPart<UIButtonCustom>("CloseBtn");
		if (closeBtn != null)
		{
			// EventDelegate.Set replaces earlier handlers, so reopening the dialog does not stack
			// calls.
			EventDelegate.Set(closeBtn.onClick, () => OnClickButton(CLOSE_BTN_IDX));
		}
		// Buttons beyond the list are hidden.
		// Up to the items, and past them the scene's own numbered objects (a placeholder scene has none of its own).
		for (int i = 0; i < buttons.Count || transform.Cast<Transform>().Any(c => c.name == BTN_NAME + i); i++)
		{
			Transform btn = transform.Find(BTN_NAME + i);
			bool isUse = i < buttons.Count;
			btn.gameObject.SetActive(isUse);
			UIButtonCustom button = btn.GetComponent<UIButtonCustom>();
			if (isUse && button != null)
			{
				// Each lambda needs its own copy of the index; capturing i directly would give
				// every button the loop's final value.
				int idx = i;
				UILabel label = btn.GetComponentInChildren<UILabel>(true);
				if (label != null)
				{
					label.text = buttons[i].Value;
				}
				EventDelegate.Set(button.onClick, () => OnClickButton(idx));
			}
		}
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Closes the dialog, then calls back with the button's number.
	/// </summary>
	public void OnClickButton(int idx)
	{
		gameObject.SetActive(false);
		// The field is cleared before the call, so a callback that reopens the dialog keeps the
		// callback it passes.
		Callback callback = m_callback;
		m_callback = null;
		if (callback != null)
		{
			callback(idx);
		}
	}

	private T GetPart<T>(string name) where T : Component
	{
		Transform part = transform.Find(name);
		return part == null ? null : part.GetComponent<T>();
	}

	private void SetLabel(string name, string text, Color? color)
	{
		UILabel label = GetPart<UILabel>(name);
		if (label == null)
		{
			return;
		}
		label.text = text;
		if (color.HasValue)
		{
			label.color = color.Value;
		}
	}
}
