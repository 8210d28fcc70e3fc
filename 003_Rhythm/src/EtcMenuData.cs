/// <summary>
/// What the "etc" menu scene opens on, set by whoever loads it: options or friends, and for friends
/// which list.
/// </summary>
public class EtcMenuData : Singleton<EtcMenuData>
{
	public EtcMenuMainController.MODE_TYPE currentModeType = EtcMenuMainController.MODE_TYPE.OPTION;
	public FriendMainController.INFO_MODE currentModeByFriend = FriendMainController.INFO_MODE.HAVE;
}
