using UnityEngine;

/// <summary>
/// アルバム画面。カード詳細のドラマをこの画面のストーリーシーンで再生する(CardDetailDrama)
/// </summary>
public class AlbumController : MonoBehaviour
{
	public StorySceneMain m_storySceneMain;
	public Transform m_albumBase;

	private FadeCtrl m_fadeFillter;

	private void Awake()
	{
		// GameObject.Find only finds active objects, so the fade panel must be active in the scene
		// at Awake.
		m_fadeFillter = GameObject.Find("FadeFillterPanel").GetSafeComponent<FadeCtrl>();
	}

	public FadeCtrl GetFadeCtrl()
	{
		return m_fadeFillter;
	}
}
