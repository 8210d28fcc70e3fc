using UnityEngine;

/// <summary>
/// キャラプロフィールからキャストのLive2Dを大きく見る画面。戻るでプロフィールに戻る
/// </summary>
public class CharaProfileCastView : MonoBehaviour
{
	public CharaProfileController controller;
	public CharaProfileMainBaseMain profileBase;
	public LAppModelTheatreBase l2dBase;

	// 見るキャストのLive2D名(StorySceneView.GetCharaNameID)
	public string ViewCast { get; set; }

	void OnEnable()
	{
		// ViewCast is read each time the view opens, so it must be set before activating.
		l2dBase.SetModel(ViewCast);
		controller.GetFadeCtrl().In();
	}

	public void OnClickBack()
	{
		controller.GetFadeCtrl().Out(OnFinishedFadeOut, 0f);
	}

	private void OnFinishedFadeOut()
	{
		// The objects are swapped while the screen is faded out. Then the fade in tells the
		// profile it is back.
		gameObject.SetActive(false);
		profileBase.gameObject.SetActive(true);
		controller.GetFadeCtrl().In(profileBase.OnFinishedFadeInCastView);
	}
}
