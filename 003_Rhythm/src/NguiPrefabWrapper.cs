/*
 * Instantiates a serialized prefab as a child of this object and merges it into the host NGUI draw
 * order. Every UIPanel and UIWidget inside the copy, inactive ones included, has its depth raised
 * by the depth of the assigned or own panel and widget. The whole copy is then moved to this
 * object's layer.
 */
using UnityEngine;

public class NguiPrefabWrapper : MonoBehaviour
{
	[SerializeField]
	private GameObject prefabObj;

	private GameObject instanceObj;
	
	public UIPanel parentPanel = null;
	public UIWidget parentWidget = null;
	
	protected void Awake()
	{
		Create();
	}
	
	public void Create()
	{
		// Awake calls Create; later calls do nothing while the instance exists.
		if (instanceObj == null)
		{		
			instanceObj = (GameObject)Instantiate(prefabObj);
			instanceObj.transform.parent = this.transform;
			instanceObj.transform.localScale = Vector3.one;
			instanceObj.transform.localPosition = Vector3.zero;
			instanceObj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

			UIPanel panel = parentPanel != null ? parentPanel : transform.GetComponent<UIPanel>();
			if (panel != null)
			{
				int tgtDepth = panel.depth;
				foreach (UIPanel child in instanceObj.transform.GetComponentsInChildren<UIPanel>(true))
				{
					// The offset is added. For example, a host panel at depth 5 turns a child
					// panel at depth 2 into depth 7.
					child.depth += tgtDepth;
				}
			}
			
			UIWidget widget = parentWidget != null ? parentWidget : transform.GetComponent<UIWidget>();
			if (widget != null)
			{
				int tgtDepth = widget.depth;
				foreach (UIWidget child in instanceObj.transform.GetComponentsInChildren<UIWidget>(true))
				{
					child.depth += tgtDepth;
				}
			}

			SetLayerByRecursive(instanceObj, gameObject.layer);
		}
	}

	/// <summary>
	/// Sets the layer on the object and on every descendant, depth first.
	/// </summary>
	private static void SetLayerByRecursive(GameObject go, int layer)
	{
		go.layer = layer;
		for (int i = 0; i < go.transform.childCount; i++)
		{
			SetLayerByRecursive(go.transform.GetChild(i).gameObject, layer);
		}
	}
}
