using UnityEngine;

/// <summary>
/// The interior avatars of the theatre. ExecColorDarkGrpC darkens them while a star is being
/// collected, so the star stands out, and gives them back their own colour afterwards.
/// </summary>
public class AvatorEffectMain : MonoBehaviour
{
	private static readonly Color DARK_COLOR = new Color(0.5f, 0.5f, 0.5f, 1f);

	public void ExecColorDarkGrpC(bool _isDark)
	{
		UITexture[] avators = GetComponentsInChildren<UITexture>(true);
		for (int i = 0; i < avators.Length; i++)
		{
			avators[i].color = _isDark ? DARK_COLOR : Color.white;
		}
	}
}
