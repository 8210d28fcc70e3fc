/// <summary>
/// The gacha screen as its parts (GachaBase) hold it.
/// </summary>
public interface GachaMainInterface
{
}
