/*
 * Holds a master id and a script list, both also exposed through read-only properties.
 */
using System.Collections.Generic;

public class SdCommercialData
{
	public long masterId
	{
		get
		{
			return this.master_id;
		}
	}

	private List<string> textList
	{
		get
		{
			return this.script_list;
		}
	}

	public long master_id;

	public List<string> script_list = new List<string>();
}
