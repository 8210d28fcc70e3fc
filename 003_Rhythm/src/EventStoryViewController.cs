using UnityEngine;

/// <summary>
/// ドラマ1話だけを見るシーン(EventStoryView)。見るドラマは遷移前に static で指定する
/// ドラマが終わる(SceneMode が FINISH になる)と前の画面に戻る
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
	private bool m_isReturn;

	private void Awake()
	{
		m_fadeFillter = GameObject.Find("FadeFillterPanel").GetSafeComponent<FadeCtrl>();
	}

	private void Start()
	{
		m_fadeFillter.In();
	}

	private void Update()
	{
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
