/// <summary>
/// AdxSoundManager.CueSheetName の添字（CueSheetType と同じ並び）
/// </summary>
public enum ADX_SOUND
{
	COMMON_SE = 0,
	VOICE,
	BGM,
	NOTE,
	COLLABO_VOICE,
}
