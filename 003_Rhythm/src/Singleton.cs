/// <summary>
/// インスタンスを一つだけ持つクラスの基底。最初の GetInstance で作り、Destroy で捨てる（次の GetInstance で作り直す）
/// </summary>
public class Singleton<T> where T : class, new()
{
	private static T instance;

	public static T GetInstance()
	{
		if (instance == null)
		{
			instance = new T();
		}
		return instance;
	}

	public static T Instance
	{
		get { return GetInstance(); }
	}

	public static void Destroy()
	{
		instance = null;
	}
}
