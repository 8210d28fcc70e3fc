using UnityEngine;

/// <summary>
/// Reward count shown on a trophy plate.
/// </summary>
public class TrophyRewardNumCtrl : MonoBehaviour
{
	public void Setting(int _num)
	{
		transform.SafeFind("NumLabel").GetSafeComponent<UILabel>().text = "×" + _num.ToString();
	}
}
