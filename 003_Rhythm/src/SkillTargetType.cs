// スキルの効果対象条件の種類(マスターのtypeの値)
public enum SkillTargetType
{
	STT_NONE = 0,	// 全員
	STT_01 = 1,		// 属性(ビット)
	STT_03 = 3,		// キャラ(ビット)
	STT_04 = 4,		// レアリティ(ビット)
	STT_13 = 13,	// スキル種類
	STT_14 = 14,	// シリーズ
}
