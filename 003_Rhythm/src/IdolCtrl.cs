using UnityEngine;

/// <summary>
/// SDキャラ(シアター・楽屋・タップゲーム)。キャラIDと表情を持つ
/// 表情は子の UISprite "Face" を face_番号 の画像に替える
/// </summary>
public class IdolCtrl : MonoBehaviour
{
	public enum FACE_TYPE
	{
		NORMAL,
		SMILE,
	}

	// キャラIDごとのSDキャラのリソース(3つ目の区切りがオブジェクト名になる)
	public static readonly string[] idolResourcePath = MakeResourcePath();

	private int m_charaId;
	private UISprite m_face;

	private static string[] MakeResourcePath()
	{
		// The index is the character ID. Index 0 stays null, so IDs start at 1; ID 3 gives
		// ".../sd_chara_03".
		string[] path = new string[(int)CharacterData.ID.MAINCAST_MAX];
		for (int i = 1; i < path.Length; i++)
		{
			path[i] = "DORVELIO/SDChara/sd_chara_" + i.ToString("00");
		}
		return path;
	}

	// キャラIDを返す。ChangeIdolModel 前はオブジェクト名(リソース名)から引く
	public int GetSdCharaId()
	{
		// 0 means not known yet.
		if (m_charaId == 0)
		{
			// If no path matches, FindIndex gives -1, and that value is kept because only 0 starts
			// a new lookup.
			m_charaId = System.Array.FindIndex(idolResourcePath, path => path != null && path.EndsWith("/" + gameObject.name));
		}
		return m_charaId;
	}

	// 別のキャラに着せ替える
	public void ChangeIdolModel(int charaId, bool isAwake, string costume)
	{
		m_charaId = charaId;
		// The third part of the path, e.g. "sd_chara_03", becomes the object name, so GetSdCharaId
		// can find the ID from the name.
		gameObject.name = idolResourcePath[charaId].Split('/')[2];
		transform.GetSafeComponent<SDCharaAtlasSetting>().SettingAtlas(charaId, costume);
		ChangeFace(FACE_TYPE.NORMAL);
	}

	public void ChangeFace(FACE_TYPE type)
	{
		if (m_face == null)
		{
			m_face = Utility.FindChild(transform, "Face").GetComponent<UISprite>();
		}
		// The sprite name comes from the enum's number: NORMAL gives "face_0", SMILE gives
		// "face_1".
		m_face.spriteName = "face_" + (int)type;
	}
}
