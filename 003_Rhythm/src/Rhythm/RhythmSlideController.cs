using UnityEngine;

namespace Rhythm
{
	// パネルのスライドライン(判定位置からスライド先のパネルまで)
	public class RhythmSlideController
	{
		public GameObject m_baseObject;
		public Vector3 m_startPos;
		public Vector3 m_endPos;

		public RhythmSlideController(Transform baseTransform)
		{
			m_baseObject = baseTransform.gameObject;
		}

		// 線を startPos から slidePos まで伸ばして出す(線の画像は幅0.01の横向き)
		public void Setup(Vector3 corePos, Vector3 slidePos, int panelIndex, PutChipData data)
		{
			m_startPos = corePos;
			m_endPos = slidePos;
			// Converting to Vector2 drops z, so the angle and length are taken on the XY plane
			// only.
			Vector2 vec = slidePos - corePos;
			Transform tr = m_baseObject.transform;
			// Centred at the midpoint and placed at z -1.
			tr.localPosition = RhythmController.SetVectorZ((corePos + slidePos) / 2f, -1f);
			tr.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg);
			// The image is 0.01 wide, so scaling by length × 100 matches the length; for example,
			// a length of 2 gives a scale of 200.
			tr.localScale = new Vector3(vec.magnitude * 100f, 1f, 1f);
			m_baseObject.SetActive(true);
		}
	}
}
