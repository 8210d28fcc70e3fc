using UnityEngine;

/// <summary>
/// Layout button of the theatre footer. It stays off until the curtain has opened, and its badge
/// shows while any owned avatar is still marked new.
/// </summary>
public class BtnLayoutMain : MonoBehaviour
{
	public void SetActive(bool _flag)
	{
		gameObject.SetActive(_flag);
		if (_flag)
		{
			RenewBadge();
		}
	}

	public void RenewBadge()
	{
		bool isNew = false;
		foreach (AvatarData data in Singleton<UserStatus>.GetInstance().allAvatarList)
		{
			if (data.isNew)
			{
				isNew = true;
				break;
			}
		}
		transform.SafeFind("Badge").gameObject.SetActive(isNew);
	}
}
