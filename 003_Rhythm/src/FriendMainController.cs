using UnityEngine;

/// <summary>
/// Friend screen of the "etc" menu.
/// </summary>
public class FriendMainController : MonoBehaviour
{
	/// <summary>
	/// Which friend list the screen opens on.
	/// </summary>
	public enum INFO_MODE
	{
		HAVE,
	}
}
