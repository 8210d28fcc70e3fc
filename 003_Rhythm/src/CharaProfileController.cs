using UnityEngine;

/// <summary>
/// キャラプロフィールのシーン(CharaProfile)
/// </summary>
public class CharaProfileController : MonoBehaviour
{
	private FadeCtrl m_fadeFillter;

	private void Awake()
	{
		// GameObject.Find only finds active objects, so the panel must be active at Awake.
		m_fadeFillter = GameObject.Find("FadeFillterPanel").GetSafeComponent<FadeCtrl>();
	}

	public FadeCtrl GetFadeCtrl()
	{
		return m_fadeFillter;
	}
}
