namespace ItemSelectMain
{
	/// <summary>
	/// One selectable item: its name and master id.
	/// </summary>
	public class ITEM_INFO
	{
		public string name;
		public int id;
	}
}
