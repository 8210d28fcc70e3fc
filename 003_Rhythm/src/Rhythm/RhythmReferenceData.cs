using UnityEngine;

namespace Rhythm
{
	// リズムゲームで使う画像の参照(シーンで設定)
	public class RhythmReferenceData : MonoBehaviour
	{
		public enum ConnectLineType
		{
			NORMAL,
			HOLD,
		}

		// ラブLvの数字 0-9 (the scene's art: sized here by these comments, each a blank placeholder where no scene sets it)
		public Sprite[] m_spriteLoveNum = new Sprite[10];
		// 連結ラインの 始点・終点・中間 の3つ
		public Sprite[] m_spriteConnectLineNormal = new Sprite[3];
		public Sprite[] m_spriteConnectLineHold = new Sprite[3];

		public Sprite GetSpriteConnectLine(ConnectLineType type, int index)
		{
			return type == ConnectLineType.HOLD ? m_spriteConnectLineHold[index] : m_spriteConnectLineNormal[index];
		}
	}
}
