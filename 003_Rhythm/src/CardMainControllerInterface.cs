/// <summary>
/// Screen side of CardMainController: told when a mode change starts, when its requests are done,
/// when the new step is set, and when return was pressed.
/// </summary>
public interface CardMainControllerInterface
{
	void onRequestAdvanced(CardMainController.MODE requestMode, CardMainController.MODE mode);
	void onRequestCompleted(CardMainController.MODE mode);
	void onRequestFinished(CardMainController.MODE mode);
	void onRequestReturn(CardMainController.MODE requestMode, CardMainController.MODE mode);
}
