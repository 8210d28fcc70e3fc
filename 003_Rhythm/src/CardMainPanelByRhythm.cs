/// <summary>
/// The cast menu's controller as the song's cast selection uses it; deck frames lay themselves out
/// for it.
/// </summary>
public class CardMainPanelByRhythm : CardMainController
{
}
