/// <summary>
/// バナーのページ位置マーク。
/// </summary>
public class BannerPosMarkBaseMain : PagePositionFrameCtrl
{
	private int m_pageNum = 0;

	/// <summary>
	/// This hides the base method. A call through a PagePositionFrameCtrl reference skips recording
	/// m_pageNum.
	/// </summary>
	public new void Setting(int num)
	{
		m_pageNum = num;
		base.Setting(num);
	}

	public int getPageNum()
	{
		return m_pageNum;
	}

	public void SetActiveMark(int idx)
	{
		SetActivePoint(idx);
	}
}
