/*
 * Holds the result of starting a tour: terms, dates, used assets, updated user records and player
 * data.
 */
using System.Collections.Generic;

public class TouringTheaterStartResultData
{
	public long terms_id;
	public string start_date;
	public string return_date;
	public List<AssetData.Asset> usedAssets;
	public List<TouringTheaterUserData> toruing_user_data;
	public PlayerData.State playerState;
	public PlayerData.Basic playerBasic;
}
