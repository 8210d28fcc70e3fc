namespace Rhythm
{
	public partial class RhythmController
	{
		// RhythmRamData.tutorialType の値のうち楽曲選択から渡すもの
		public enum TutorialMode
		{
			/// <summary>
			/// RhythmRamData maps tutorialType 2, which is not listed here, to MAIN006.
			/// </summary>
			NONE = 0,
			LAST = 3,			// 最後のチュートリアル(本番前に練習を選べる)
			LAST_PLACTICE = 4,	// その練習(遊び方の後半)
		}
	}
}
