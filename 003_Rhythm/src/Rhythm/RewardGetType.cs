namespace Rhythm
{
	// ランク報酬の獲得状態
	public enum RewardGetType
	{
		RT_MISS,		// 取り逃し
		RT_NEW,			// 今回獲得
		RT_ALREADY,		// 獲得済み
		RT_NOT,			// 未獲得
	}
}
