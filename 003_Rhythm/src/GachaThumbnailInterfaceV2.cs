/// <summary>
/// Receives the button presses of a gacha thumbnail.
/// </summary>
public interface GachaThumbnailInterfaceV2
{
	void OnPressGachaThumbnailDetail(int _index);
	void OnPressGachaThumbnailRate(GachaData gachaData);
	void OnPressGachaThumbnailStepupInfoWeb(GachaData gachaData);
	void OnPressGachaThumbnailBoxCheck(int _index);
	void OnPressGachaThumbnailBoxReset(int _index);
}
