/// <summary>
/// Test-side friend theatre entries kept by UserStatus.
/// </summary>
public class TestTheaterData
{
	public class Data
	{
	}
}
