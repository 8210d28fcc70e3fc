using UnityEngine;

/// <summary>
/// 楽屋のSDキャラの表情。子の UISprite "Face" を face_番号 の画像に替える
/// </summary>
public class IdolFaceCtrl : MonoBehaviour
{
	public enum FACE_TYPE
	{
		NORMAL,
		SMILE,
	}

	private UISprite m_face;

	public void ChangeFace(FACE_TYPE type)
	{
		if (m_face == null)
		{
			m_face = Utility.FindChild(transform, "Face").GetComponent<UISprite>();
		}
		m_face.spriteName = "face_" + (int)type;
	}
}
