// スキルの効果継続条件の種類(マスターのtypeの値)。条件が無いスキルは曲の間ずっと有効
public enum SkillContinueType
{
	SCT_001 = 1,	// 開始秒
	SCT_002 = 2,	// 継続秒数
}
