/// <summary>
/// Plain data entry with date, official and url strings plus two flags.
/// </summary>
public class ScheduleData
{
	public string date;
	public string official;
	public string url;
	public bool isShow;
	public bool isNotification;
}
