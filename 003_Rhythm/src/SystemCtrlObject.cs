using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 子階層の部品（コンポーネント）をオブジェクト名で引いて操作する。
/// 検索は基本部品（ラベル・スプライト・テクスチャ・パネル・ボタン・スクロールビュー・検索目印）の型ごとに行い、
/// AppendComponent で型を追加できる。値（GetValue/SetValue）を１つ持たせられる。
/// </summary>
public class SystemCtrlObject : MonoBehaviour
{
	private static readonly Type[] BASIC_COMPONENTS =
	{
		typeof(UILabel),
		typeof(UISprite),
		typeof(UITexture),
		typeof(UIPanel),
		typeof(UIButton),
		typeof(UIScrollView),
		typeof(SystemSearchObject),
	};

	/// 型ごとの「オブジェクト名→部品」
	protected Dictionary<Type, Dictionary<string, Component>> m_componentTable;

	private object m_value;

	/// <summary>
	/// Registers the basic parts under this object, inactive ones included (many parts start
	/// hidden and are switched on by name). With isClear false, types appended before are kept.
	/// </summary>
	public void SearchBasicComponent(bool isClear = true)
	{
		if (isClear || m_componentTable == null)
		{
			m_componentTable = new Dictionary<Type, Dictionary<string, Component>>();
		}
		foreach (Type type in BASIC_COMPONENTS)
		{
			SearchComponent(type);
		}
	}

	public void AppendComponent<T>() where T : Component
	{
		if (m_componentTable == null)
		{
			SearchBasicComponent();
		}
		SearchComponent(typeof(T));
	}

	/// <summary>
	/// On a name used twice, the first object in hierarchy order is kept.
	/// </summary>
	private Dictionary<string, Component> SearchComponent(Type type)
	{
		Dictionary<string, Component> table = new Dictionary<string, Component>();
		foreach (Component component in GetComponentsInChildren(type, true))
		{
			if (!table.ContainsKey(component.name))
			{
				table.Add(component.name, component);
			}
		}
		m_componentTable[type] = table;
		return table;
	}

	/// <summary>
	/// A type not registered yet is searched on first access; a missing name is logged and gives
	/// null (on a placeholder object, a blank part).
	/// </summary>
	public T AccessComponent<T>(string name) where T : Component
	{
		if (m_componentTable == null)
		{
			SearchBasicComponent();
		}
		Dictionary<string, Component> table;
		if (!m_componentTable.TryGetValue(typeof(T), out table))
		{
			table = SearchComponent(typeof(T));
		}
		Component component;
		if (!table.TryGetValue(name, out component) || component == null)
		{
			// In an unwritten scene the part is a blank placeholder child (stubs/UnityEngine/Placeholders.cs); elsewhere Find gives null.
			Transform child = transform.Find(name);
			component = table[name] = child == null ? null : child.GetComponent<T>();
		}
		if (component == null)
		{
			Debug.LogError("AccessComponent: " + typeof(T).Name + " [" + name + "] not found in " + this.name);
			return null;
		}
		return (T)component;
	}

	public void SetActiveObject<T>(string name, bool isActive) where T : Component
	{
		T component = AccessComponent<T>(name);
		if (component != null)
		{
			component.gameObject.SetActive(isActive);
		}
	}

	public void ChangeLabel(string name, string text)
	{
		UILabel label = AccessComponent<UILabel>(name);
		if (label != null)
		{
			label.text = text;
		}
	}

	public void ChangeLabel(string name, string text, Color color, Color effectColor)
	{
		UILabel label = AccessComponent<UILabel>(name);
		if (label != null)
		{
			label.text = text;
			label.color = color;
			label.effectColor = effectColor;
		}
	}

	public void ChangeSprite(string name, string spriteName)
	{
		UISprite sprite = AccessComponent<UISprite>(name);
		if (sprite != null)
		{
			sprite.spriteName = spriteName;
		}
	}

	/// <summary>
	/// The texture arrives from the asset bundle later; the callback runs once it is set.
	/// </summary>
	public void ChangeTexture(string name, string assetName, TextureAssetCallBack.CallBack cb = null)
	{
		UITexture texture = AccessComponent<UITexture>(name);
		if (texture != null)
		{
			new TextureAssetCallBack(ref texture, assetName, cb);
		}
	}

	public object GetValue()
	{
		return m_value;
	}

	public void SetValue(object value)
	{
		m_value = value;
	}
}
