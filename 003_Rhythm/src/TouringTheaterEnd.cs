/// <summary>
/// Carries a single touring record in toruing_user_data.
/// </summary>
public class TouringTheaterEnd
{
	public TouringTheaterUserData toruing_user_data;
}
