namespace Rhythm
{
	// ノーツの判定進行状態
	public enum ChipResultState
	{
		CRS_NONE,		// 未判定
		CRS_HOLD,		// 長押し中
		CRS_SLIDE,		// スライド中
		CRS_FINISH,		// 判定確定
	}
}
