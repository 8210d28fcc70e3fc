using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A single reward entry. Enumerating a Combo yields the entry itself.
/// </summary>
public class Combo : IEnumerable
{
	public int asset_type;
	public int asset_id;
	public int asset_num;
	public int rarity;
	public bool boostFlg;

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public IEnumerator<Combo> GetEnumerator()
	{
		yield return this;
	}
}
