/// <summary>
/// Told when the newbie card story scene starts and when it has finished or was skipped.
/// </summary>
public interface CardNewbieSceneInterface
{
	void OnStorySceneStart();
	void OnStorySceneFinish();
}
