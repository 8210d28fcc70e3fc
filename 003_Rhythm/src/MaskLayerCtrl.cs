using UnityEngine;

/// <summary>
/// チュートリアルの注目マスク。画面を暗くし、指定した矩形（左上の座標と大きさ）だけを抜いて見せる。
/// 抜く部分は子の Hole に合わせる。
/// </summary>
public class MaskLayerCtrl : MonoBehaviour
{
	public void Setting(Rect rect)
	{
		Transform hole = transform.Find("Hole");
		if (hole == null)
		{
			return;
		}
		// The rect's origin is its top-left corner; the hole widget is placed by its centre.
		hole.localPosition = new Vector3(rect.x + rect.width * 0.5f, rect.y - rect.height * 0.5f, 0f);
		UIWidget widget = hole.GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.width = (int)rect.width;
			widget.height = (int)rect.height;
		}
	}
}
