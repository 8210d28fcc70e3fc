/// <summary>
/// Holds the parts of the theatre scene that other objects need to reach. The scene controllers
/// register themselves on entering; Init clears what an earlier scene left.
/// </summary>
public class TheaterComponent : Singleton<TheaterComponent>
{
	public TheatreController theatreCtrl;
	public TutorialTheatreController tutorialTheatreCtrl;
	public TheaterMain theaterTheatreCtrl;
	public MenuCommonDisp menuCommonDisp;
	public EffectFruitStarCtrl effectFruitStarCtrl;

	/// <summary>
	/// The theatre menu is run by the theatre controller.
	/// </summary>
	public TheatreController menuCtrl
	{
		get { return theatreCtrl; }
	}

	public void Init()
	{
		theatreCtrl = null;
		tutorialTheatreCtrl = null;
		theaterTheatreCtrl = null;
		menuCommonDisp = null;
		effectFruitStarCtrl = null;
	}
}
