using UnityEngine;

namespace Rhythm
{
	// リザルト演出のスキップ・送りに使う画面のどこかのタップ
	public static class TapFallThrough
	{
		public static bool IsMouseButtonDown
		{
			// True only in the frame the primary button, or by default the first touch, goes down.
			get { return Input.GetMouseButtonDown(0); }
		}
	}
}
