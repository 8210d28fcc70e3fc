using UnityEngine;

/// <summary>
/// Scene controller of the theatre tutorial. The tour on the scene main (TutorialMenuBaseMain)
/// runs it: it lets the audience come out, has the stars collected by dragging, and when the tour
/// sets FINISH the theatre mini tutorial is recorded as done and the theatre itself is loaded.
/// </summary>
public class TutorialTheatreController : SceneCtrlBase
{
	public enum SCENE_MODE
	{
		MAIN,
		FINISH,
	}

	private SCENE_MODE m_sceneMode = SCENE_MODE.MAIN;
	private DragHitFruit m_dragHitFruit;
	private TheaterMain m_theaterMain;
	private bool m_isAllowBaseShow;
	private bool m_isFinishRequested;

	/// <summary>
	/// Setting FINISH sends the mini tutorial's end; the theatre loads once it is answered.
	/// </summary>
	public SCENE_MODE SceneMode
	{
		get { return m_sceneMode; }
		set { m_sceneMode = value; }
	}

	protected override void OnInitScene()
	{
		Singleton<TheaterComponent>.GetInstance().Init();
		Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl = this;
		m_theaterMain = sceneMain.SafeFind("MenuPanel/TheaterMain").GetSafeComponent<TheaterMain>();
		m_dragHitFruit = m_theaterMain.transform.GetSafeComponent<DragHitFruit>();
		m_dragHitFruit.SetEnable(false);
		Singleton<TheaterComponent>.GetInstance().theaterTheatreCtrl = m_theaterMain;
		// The stars the tour has the user collect fly off with the theatre's own pickup effect.
		Singleton<TheaterComponent>.GetInstance().effectFruitStarCtrl = m_theaterMain.transform.SafeFind("FloorObjects/EffectFruitStar").GetSafeComponent<EffectFruitStarCtrl>();
	}

	protected override void OnRequestScene()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreSceneData(0);
	}

	protected override void OnFinishedRequestScene()
	{
		StartSceneMain();
	}

	protected override bool OnUpdateScene()
	{
		if (m_sceneMode != SCENE_MODE.FINISH)
		{
			return false;
		}
		if (!m_isFinishRequested)
		{
			m_isFinishRequested = true;
			MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMini((PlayerData.TutorialMiniID)MiniTutorialCtrl.TYPE.THEATRE, false, true);
			return false;
		}
		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
		{
			return false;
		}
		Application.LoadLevel("Theatre");
		return true;
	}

	/// <summary>
	/// Lets the visitors of the theatre show, with the stars they bear.
	/// </summary>
	public void SetAllowBaseShow(bool _flag)
	{
		m_isAllowBaseShow = _flag;
		m_theaterMain.SetDispAllName(_flag);
		m_theaterMain.SetDispVisitarFruit(_flag);
	}

	public DragHitFruit GetDragHitFruitCtrl()
	{
		return m_dragHitFruit;
	}

	/// <summary>
	/// True once the visitors are shown and no star is left on them.
	/// </summary>
	public bool IsTutorialPlay()
	{
		if (!m_isAllowBaseShow)
		{
			return false;
		}
		foreach (FruitMain fruit in m_theaterMain.GetComponentsInChildren<FruitMain>())
		{
			if (fruit.gameObject.activeInHierarchy)
			{
				return false;
			}
		}
		return true;
	}
}
