/// <summary>
/// Screen side of GachaMainController: told when a mode change starts, when its requests are done
/// and when the new step is set.
/// </summary>
public interface GachaMainControllerInterface
{
	void onRequestAdvanced(GachaMainController.MODE preMode, GachaMainController.MODE mode);
	void onRequestCompleted(GachaMainController.MODE mode);
	void onRequestFinished(GachaMainController.MODE mode);
}
