using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the cheer stamps friends left in the theatre. Check clones the child "StampBase" once for
/// each stamp in the user's list that is not shown yet, at the stamp's position and with the
/// stamp's asset.
/// </summary>
public class StampGeneratorMain : MonoBehaviour
{
	private List<CheerStampData> m_placedList = new List<CheerStampData>();

	public void Check()
	{
		List<CheerStampData> stampList = Singleton<UserStatus>.GetInstance().cheerStampList;
		List<CheerStampAssetData> assetList = Singleton<UserStatus>.GetInstance().cheerStampAssetList;
		if (stampList == null)
		{
			return;
		}
		Transform stampBase = transform.SafeFind("StampBase");
		foreach (CheerStampData stamp in stampList)
		{
			if (m_placedList.Contains(stamp))
			{
				continue;
			}
			m_placedList.Add(stamp);
			CheerStampAssetData asset = (assetList == null) ? null : assetList.Find(data => data.mst_id == stamp.stamp_mst_id);
			GameObject obj = (GameObject)Object.Instantiate(stampBase.gameObject);
			obj.transform.parent = transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(stamp.stamp_pos_x, stamp.stamp_pos_y, 0f);
			obj.SetActive(true);
			if (asset != null)
			{
				UITexture tex = obj.GetSafeComponent<UITexture>();
				new TextureAssetCallBack(ref tex, asset.asset_name);
			}
		}
	}
}
