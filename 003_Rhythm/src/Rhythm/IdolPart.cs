namespace Rhythm
{
	// 判定ごとのノーツの色(値は MusicalData.NoteResult の並び)
	public static class IdolPart
	{
		public enum Colors
		{
			PINK = 1,	// BOO
			BLUE,		// BAD
			YELLOW,		// SAFE
			PURPLE,		// GREAT
			GREEN,		// BRAVO
		}
	}
}
