/// <summary>
/// One active bingo card as bingocard/get_active_bingo_card_list lists it: its manager, type,
/// deadline and badge state.
/// </summary>
public class BingoCardInfo
{
	/// <summary>
	/// Card types as the server numbers them. ALL is only a filter for the entry buttons; NORMAL
	/// is another spelling of NOMAL.
	/// </summary>
	public enum BINGO_CARD_TYPE
	{
		ALL = 0,
		NOMAL = 1,
		EVENT = 2,
		NORMAL = NOMAL,
	}

	public int manager_mst_id;
	public int type;
	/// <summary>
	/// End of the card's term, as a unix time.
	/// </summary>
	public int terms_end;
	public int badge_num;
	public int is_new;

	public System.DateTime GetDateTime(int _unixTime)
	{
		return Utility.UnixTime2LocalDateTime(_unixTime);
	}
}
