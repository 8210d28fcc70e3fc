using UnityEngine;

/// <summary>
/// ドラマ1話だけを見るシーン(EventStoryView)。見るドラマは遷移前に static で指定する
/// ドラマの開始を通信してから、再生する EventStoryView を起こす。ドラマが終わる(SceneMode が FINISH になる)と前の画面に戻る
/// </summary>
public class EventStoryViewController : MonoBehaviour
{
	public enum SCENE_MODE
	{
		PLAY,
		FINISH,
	}

	public static DramaData.STORY_TYPE StoryType;
	public static int StoryID;
	// イベントドラマのときtrue(戻り先のイベント画面は開催中か確かめて戻る)
	public static bool EventEnableCheck;

	public MenuCommonDisp m_menuDisp;
	public SCENE_MODE SceneMode = SCENE_MODE.PLAY;

	private FadeCtrl m_fadeFillter;
	private EventStoryView m_view;
	private bool m_isReturn;

	private void Awake()
	{
		m_fadeFillter = GameObject.Find("FadeFillterPanel").GetSafeComponent<FadeCtrl>();
	}

	private void Start()
	{
		m_fadeFillter.In();
		// The story is ordered first: the view reads the order (the first-read reward) when it wakes.
		MonoSingleton<RequestManager>.GetInstance().RequestOrderStartStory(StoryType, StoryID);
	}

	private void Update()
	{
		if (m_view == null && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
		{
			m_view = transform.SafeFind("EventStoryView").GetSafeComponent<EventStoryView>();
			m_view.gameObject.SetActive(true);
		}
		if (SceneMode == SCENE_MODE.FINISH && !m_isReturn)
		{
			m_isReturn = true;
			EventEnableCheck = false;
			m_menuDisp.FadeToLoadPrevLevel();
		}
	}

	public FadeCtrl GetFadeCtrl()
	{
		return m_fadeFillter;
	}
}
