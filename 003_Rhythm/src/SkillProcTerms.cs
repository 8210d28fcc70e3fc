// スキル条件1件(種類と値)
public class SkillProcTerms
{
	public SkillProcType type;
	/// <summary>
	/// The meaning of value depends on type; nothing here checks its range.
	/// </summary>
	public int value;
}
