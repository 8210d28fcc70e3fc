/// <summary>
/// Plain record of a series name with its effect id, bonus value and a count.
/// </summary>
public class AvatarSeriesData
{
	public string name;

	public AvatarData.EFFECT_ID effectId;

	public float bonus;

	public int num;

	public AvatarSeriesData()
	{
	}

	public AvatarSeriesData(string name_, AvatarData.EFFECT_ID effectId_, float bonus_, int num_)
	{
		name = name_;
		effectId = effectId_;
		bonus = bonus_;
		num = num_;
	}
}
