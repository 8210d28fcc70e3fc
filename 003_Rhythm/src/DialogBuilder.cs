using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シーン共通のダイアログ。部品（枠・タイトル・メッセージ・ボタン等）を名前で表示／非表示・変更して
/// 組み立て、Open で開く。設定用の関数は自身を返すので続けて書ける。
/// Close で閉じた後に、SetCloseCallback のコールバックを一度だけ呼ぶ。
/// </summary>
public class DialogBuilder : SystemCtrlObject
{
	private EventDelegate.Callback m_closeCallback = null;

	/// <summary>
	/// Registers the parts and leaves the dialog closed.
	/// </summary>
	public void Setting()
	{
		SearchBasicComponent();
		gameObject.SetActive(false);
	}

	public DialogBuilder PartsAllActive(bool isActive)
	{
		if (m_componentTable == null)
		{
			SearchBasicComponent();
		}
		foreach (Dictionary<string, Component> table in m_componentTable.Values)
		{
			foreach (Component component in table.Values)
			{
				if (component != null)
				{
					component.gameObject.SetActive(isActive);
				}
			}
		}
		return this;
	}

	public DialogBuilder PartsActive<T>(string name, bool isActive = true) where T : Component
	{
		SetActiveObject<T>(name, isActive);
		return this;
	}

	public new DialogBuilder ChangeLabel(string name, string text)
	{
		base.ChangeLabel(name, text);
		return this;
	}

	public new DialogBuilder ChangeTexture(string name, string assetName, TextureAssetCallBack.CallBack cb = null)
	{
		base.ChangeTexture(name, assetName, cb);
		return this;
	}

	public DialogBuilder ChangeSpriteSize(string name, Vector2 size)
	{
		UISprite sprite = AccessComponent<UISprite>(name);
		if (sprite != null)
		{
			sprite.width = (int)size.x;
			sprite.height = (int)size.y;
		}
		return this;
	}

	public DialogBuilder ChangePos<T>(string name, Vector3 pos) where T : Component
	{
		T component = AccessComponent<T>(name);
		if (component != null)
		{
			component.transform.localPosition = pos;
		}
		return this;
	}

	public DialogBuilder SetCloseCallback(EventDelegate.Callback callback)
	{
		m_closeCallback = callback;
		return this;
	}

	/// <summary>
	/// Opens the dialog, scaling it in over time seconds.
	/// </summary>
	public DialogBuilder Open(float time = 0f)
	{
		gameObject.SetActive(true);
		TweenScale tween = UITweener.Begin<TweenScale>(gameObject, time);
		tween.from = Vector3.one * 0.01f;
		tween.to = Vector3.one;
		return this;
	}

	/// <summary>
	/// The close callback is taken off before it runs, so it may set up and open the dialog again.
	/// </summary>
	public DialogBuilder Close()
	{
		EventDelegate.Callback callback = m_closeCallback;
		m_closeCallback = null;
		gameObject.SetActive(false);
		if (callback != null)
		{
			callback();
		}
		return this;
	}
}
