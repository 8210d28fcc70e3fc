using UnityEngine;

/// <summary>
/// Scene controller of the "etc" menu: it opens the screen EtcMenuData asks for, the options or
/// the friends, under the scene main.
/// </summary>
public class EtcMenuMainController : SceneCtrlBase
{
	public enum MODE_TYPE
	{
		OPTION,
		FRIEND,
	}

	/// <summary>
	/// Child of the scene main shown for each MODE_TYPE, in its order.
	/// </summary>
	private static readonly string[] MODE_OBJECT_NAME = { "OptionMenu", "FriendMenu" };

	/// <summary>
	/// The screen's own controller on that child, in the same order; an unwritten scene's blank child gets it here.
	/// </summary>
	private static readonly System.Type[] MODE_CONTROLLER = { typeof(OptionMenuController), typeof(FriendMainController) };

	protected override void OnFinishedRequestScene()
	{
		MODE_TYPE mode = Singleton<EtcMenuData>.GetInstance().currentModeType;
		for (int i = 0; i < MODE_OBJECT_NAME.Length; i++)
		{
			Transform child = sceneMain.FindChild(MODE_OBJECT_NAME[i]);
			if (child != null)
			{
				child.gameObject.SetActive(i == (int)mode);
				if (i == (int)mode)
				{
					child.gameObject.GetComponent(MODE_CONTROLLER[i]);
				}
			}
		}
		StartSceneMain();
	}
}
