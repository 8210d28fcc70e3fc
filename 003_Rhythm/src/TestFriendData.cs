/// <summary>
/// Test-side friend list entries kept by UserStatus.
/// </summary>
public class TestFriendData
{
	public class FriendData
	{
	}
}
