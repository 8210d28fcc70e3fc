/*
 * Plays one event story script chosen by EventStoryViewController's static StoryType and StoryID.
 * Awake loads the script and attaches reward data only when a drama start order exists with
 * readNum below 1. When the scene ends, it requests finishing the story and fades out. After the
 * fade it hides the story scene and sets the controller's mode to FINISH.
 */
using UnityEngine;

public class EventStoryView : MonoBehaviour
{
	public EventStoryViewController m_controller;
	private FadeCtrl m_fadeFillter;
	private StorySceneMain m_storySceneMain;

	private void Awake()
	{
		// m_controller must already be assigned when Awake runs, because the fade control comes
		// from it.
		this.m_fadeFillter = this.m_controller.GetFadeCtrl();
		this.m_storySceneMain = base.transform.SafeFind("StoryScenePrefab").GetSafeComponent<StorySceneMain>();
		this.m_storySceneMain.AwakeStoryScene();
		this.m_storySceneMain.EnableMenuBtn(true);
		this.m_storySceneMain.SetSceneEndCallback(new StorySceneMain.SceneEndCallback(this.OnFinishedFirstDrama));
		this.m_storySceneMain.LoadScript(DramaData.GetScriptFileName(EventStoryViewController.StoryType, EventStoryViewController.StoryID));
		if ((Singleton<UserStatus>.GetInstance().orderDramaStart != null) && (Singleton<UserStatus>.GetInstance().orderDramaStart.readNum < 1))
		{
			this.m_storySceneMain.SetRewardData(Singleton<UserStatus>.GetInstance().orderDramaStart.asset);
		}
	}

	public void OnFinishedFirstDrama()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishStory(EventStoryViewController.StoryType, EventStoryViewController.StoryID, false, true, false, true);
		this.m_fadeFillter.Out(new EventDelegate.Callback(this.OnFinishedFadeOutEndDrama), 0f);
	}

	public void OnFinishedFadeOutEndDrama()
	{
		this.m_storySceneMain.gameObject.SetActive(false);
		this.m_controller.SceneMode = EventStoryViewController.SCENE_MODE.FINISH;
	}

	private void Update()
	{
	}
}
