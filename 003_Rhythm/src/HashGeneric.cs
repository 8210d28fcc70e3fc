using System.Collections;

/// <summary>
/// キーで引ける型付きの入れ物（トゥイーンをグループ番号で引く等）
/// </summary>
public class HashGeneric
{
	private Hashtable m_table = new Hashtable();

	/// <summary>
	/// A second object under the same key replaces the first.
	/// </summary>
	public void Add(object key, object obj)
	{
		m_table[key] = obj;
	}

	/// <summary>
	/// Returns null when the key is missing or holds an object of another type.
	/// </summary>
	public T Get<T>(object key) where T : class
	{
		return m_table[key] as T;
	}
}
