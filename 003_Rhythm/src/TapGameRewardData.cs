/// <summary>
/// Holds three combo reward slots and one solo reward slot.
/// </summary>
public class TapGameRewardData
{
	public Combo combo_1;

	public Combo combo_2;

	public Combo combo_3;

	public Combo solo;
}
