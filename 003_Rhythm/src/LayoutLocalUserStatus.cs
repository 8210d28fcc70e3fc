using System.Collections.Generic;

/// <summary>
/// What the layout works on: the theatre deck and the avatar lists of the user, or of the visited
/// friend. The lists are the user status's own, so counts changed here are seen everywhere.
/// </summary>
public class LayoutLocalUserStatus
{
	public LayoutTheatreDeckData theatreDeck;
	public List<AvatarData> interiorList;
	public List<AvatarData> chairList;
	public List<AvatarData> stageList;
	public List<AvatarData> wallList;
	public List<AvatarData> floorList;

	public void Load(bool _isFriend)
	{
		UserStatus status = Singleton<UserStatus>.GetInstance();
		interiorList = _isFriend ? status.friendInteriorList : status.interiorList;
		chairList = _isFriend ? status.friendChairList : status.chairList;
		stageList = _isFriend ? status.friendStageList : status.stageList;
		wallList = _isFriend ? status.friendWallList : status.wallList;
		floorList = _isFriend ? status.friendFloorList : status.floorList;
		theatreDeck = new LayoutTheatreDeckData();
		theatreDeck.Setting(status.theatreDeck, _isFriend);
	}
}
