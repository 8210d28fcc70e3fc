using UnityEngine;

/// <summary>
/// SDキャラの画像をキャラ(と衣装)のアトラスに替える
/// </summary>
public class SDCharaAtlasSetting : MonoBehaviour
{
	public void SettingAtlas(int charaId, string costume)
	{
		// Worked example: charaId 7 with costume "_a" loads "sd_chara_07_a". The true argument
		// also covers inactive sprites.
		UIAtlas atlas = Resources.Load<GameObject>("DORVELIO/SDChara/Atlas/sd_chara_" + charaId.ToString("00") + costume).GetComponent<UIAtlas>();
		foreach (UISprite sprite in GetComponentsInChildren<UISprite>(true))
		{
			sprite.atlas = atlas;
		}
	}
}
