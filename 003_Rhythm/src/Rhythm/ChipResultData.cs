namespace Rhythm
{
	// ノーツ1つの判定結果
	public class ChipResultData
	{
		/// <summary>
		/// The defaults give a result with no state, no lag and NoteResult.NO.
		/// </summary>
		public ChipResultState state = ChipResultState.CRS_NONE;
		public long timeLag;
		public MusicalData.NoteResult noteResult = MusicalData.NoteResult.NO;

		public ChipResultData()
		{
		}

		public ChipResultData(ChipResultState state_, long timeLag_, MusicalData.NoteResult noteResult_)
		{
			state = state_;
			timeLag = timeLag_;
			noteResult = noteResult_;
		}
	}
}
