namespace Rhythm
{
	// RhythmTextureController.type の値(0:ボーカル用 1:観客用)
	public static class TextureType
	{
		public const int RT_1_1 = 1;
	}
}
