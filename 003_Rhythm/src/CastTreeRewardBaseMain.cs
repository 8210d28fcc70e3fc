using UnityEngine;

/// <summary>
/// Scene root of the collection tree reward gallery. Its user data is counted from the item stock
/// when first asked for.
/// </summary>
public class CastTreeRewardBaseMain : SystemCtrlBase
{
	private CastTreeUserData m_userData;

	public CastTreeUserData UserData
	{
		get
		{
			if (m_userData == null)
			{
				m_userData = new CastTreeUserData();
				m_userData.Setting();
			}
			return m_userData;
		}
	}
}
