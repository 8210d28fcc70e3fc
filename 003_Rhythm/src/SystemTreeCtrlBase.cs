using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 子オブジェクトをノードとして名前で切り替える画面部品の基底クラス。
/// ルートが SettingTree で直下の子をノードに登録し、ノード側は OrderActiveNode でルートに切り替えを頼む。
/// </summary>
public class SystemTreeCtrlBase : SystemCtrlBase
{
	private Dictionary<string, Transform> m_nodeTable = null;

	public void SettingTree()
	{
		m_nodeTable = new Dictionary<string, Transform>();
		foreach (Transform child in transform)
		{
			m_nodeTable[child.name] = child;
		}
	}

	/// <summary>
	/// Shows or hides the node and returns its controller (null when the node has none).
	/// </summary>
	public virtual SystemTreeCtrlBase ActiveNode(string key_, bool isActive_, object value_ = null)
	{
		ActiveNodeObject(key_, isActive_);
		return AccessNode(key_);
	}

	public void ActiveNodeObject(string key_, bool isActive_ = true)
	{
		Transform node = FindNode(key_);
		if (node != null)
		{
			node.gameObject.SetActive(isActive_);
		}
	}

	public SystemTreeCtrlBase AccessNode(string key_)
	{
		Transform node = FindNode(key_);
		return node == null ? null : node.GetComponent<SystemTreeCtrlBase>();
	}

	/// <summary>
	/// Asks the nearest tree above this node to switch.
	/// </summary>
	public SystemTreeCtrlBase OrderActiveNode(string key_, bool isActive_, object value_ = null)
	{
		SystemTreeCtrlBase root = transform.parent == null ? null : transform.parent.GetComponentInParent<SystemTreeCtrlBase>();
		if (root == null)
		{
			Debug.LogError("OrderActiveNode: no tree above " + name + " [" + key_ + "]");
			return null;
		}
		return root.ActiveNode(key_, isActive_, value_);
	}

	private Transform FindNode(string key_)
	{
		if (m_nodeTable == null)
		{
			SettingTree();
		}
		Transform node;
		// In an unwritten scene the node is a blank placeholder child (stubs/UnityEngine/Placeholders.cs); elsewhere Find gives null.
		if (!m_nodeTable.TryGetValue(key_, out node) && (m_nodeTable[key_] = node = transform.Find(key_)) == null)
		{
			Debug.LogError("SystemTreeCtrlBase: node not found. [" + key_ + "]");
		}
		return node;
	}
}
