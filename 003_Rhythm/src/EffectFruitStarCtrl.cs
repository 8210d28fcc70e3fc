using UnityEngine;

/// <summary>
/// Sparkle shown where a theatre star is collected: Create clones the child Effect_type at the
/// star's place. An auto-destroyed effect is removed once its time has run.
/// </summary>
public class EffectFruitStarCtrl : MonoBehaviour
{
	private const float LIFE_TIME = 1.0f;

	public void Create(Transform _parent, int _type, Vector3 _localPosition, bool _isAutoDestroy)
	{
		Transform template = transform.FindChild("Effect_" + _type);
		if (template == null)
		{
			return;
		}
		GameObject obj = (GameObject)Instantiate(template.gameObject);
		obj.transform.parent = _parent;
		obj.transform.localPosition = _localPosition;
		obj.transform.localScale = Vector3.one;
		obj.SetActive(true);
		if (_isAutoDestroy)
		{
			Destroy(obj, LIFE_TIME);
		}
	}
}
