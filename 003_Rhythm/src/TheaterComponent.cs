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
	/// The menu controller of a friend's theatre (TheaterMenuFriendMain's), registered by its scene's controller.
	/// </summary>
	public FriendTheatreController menuCtrl;

	public void Init()
	{
		theatreCtrl = null;
		tutorialTheatreCtrl = null;
		theaterTheatreCtrl = null;
		menuCommonDisp = null;
		effectFruitStarCtrl = null;
		menuCtrl = null;
	}
}
