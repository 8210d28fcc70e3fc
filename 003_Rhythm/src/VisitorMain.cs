using UnityEngine;

/// <summary>
/// One visitor seat of the theatre: shows the visitor's name and, once its harvest time has come,
/// the star it bears.
/// </summary>
public class VisitorMain : MonoBehaviour
{
	private VisitorData m_data;

	public VisitorData Data
	{
		get { return m_data; }
	}

	public void Setting(VisitorData _data)
	{
		m_data = _data;
		Transform nameTrans = transform.FindChild("Name");
		if (nameTrans != null)
		{
			nameTrans.GetSafeComponent<UILabel>().text = _data.name;
		}
		CheckBearFruit();
	}

	/// <summary>
	/// A visitor whose next harvest time has passed bears a star of its drop rarity.
	/// </summary>
	public void CheckBearFruit()
	{
		if (m_data == null || m_data.visitorType == VisitorData.VISITOR_TYPE.NONE)
		{
			return;
		}
		Transform fruitTrans = transform.FindChild("Fruit");
		if (fruitTrans == null)
		{
			return;
		}
		bool bear = m_data.status == VisitorData.UNIT_STATUS.CAN_DO
			|| m_data.nextHarvestDate <= Singleton<UserStatus>.GetInstance().playerBasic.now();
		fruitTrans.gameObject.SetActive(bear);
		if (bear)
		{
			fruitTrans.GetSafeComponent<FruitMain>().Setting(Rarity2FruitType(m_data.rarity));
		}
	}

	public void SetDispName(bool _flag)
	{
		Transform nameTrans = transform.FindChild("Name");
		if (nameTrans != null)
		{
			nameTrans.gameObject.SetActive(_flag && m_data != null);
		}
	}

	public void SetDispFruit(bool _flag)
	{
		Transform fruitTrans = transform.FindChild("Fruit");
		if (fruitTrans != null && fruitTrans.gameObject.activeSelf)
		{
			fruitTrans.GetSafeComponent<FruitMain>().DispSprite(_flag);
		}
	}

	private static FruitMain.FRUIT_TYPE Rarity2FruitType(VisitorData.DROP_RARITY _rarity)
	{
		switch (_rarity)
		{
		case VisitorData.DROP_RARITY.RARE: return FruitMain.FRUIT_TYPE.TYPE_RARE;
		case VisitorData.DROP_RARITY.HIGH_RARE: return FruitMain.FRUIT_TYPE.TYPE_HIGH_RARE;
		case VisitorData.DROP_RARITY.AP: return FruitMain.FRUIT_TYPE.TYPE_AP;
		case VisitorData.DROP_RARITY.EVENT: return FruitMain.FRUIT_TYPE.TYPE_EVENT;
		case VisitorData.DROP_RARITY.KIZUNA: return FruitMain.FRUIT_TYPE.TYPE_KIZUNA;
		default: return FruitMain.FRUIT_TYPE.TYPE_CMN;
		}
	}
}
