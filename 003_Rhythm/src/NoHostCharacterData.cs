using System.Collections.Generic;

/// <summary>
/// サーバー無しで動かすとき（isNoHost）のキャラクター一覧。プロフィール表の全キャストを、初期状態で返す
/// </summary>
public class NoHostCharacterData : Singleton<NoHostCharacterData>
{
	public List<CharacterData> GetDataTableList()
	{
		List<CharacterData> list = new List<CharacterData>();
		// IDs run from 1 up to MAINCAST_NUM inclusive.
		for (int id = 1; id <= (int)CharacterData.ID.MAINCAST_NUM; id++)
		{
			CharacterDataProfileTable.CharacterDataMainProfile profile = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)id);
			// Name and cv come from the profile; the other strings stay empty and the counts start
			// at 0, 1, 1.
			list.Add(new CharacterData(id, profile.name, string.Empty, string.Empty, profile.cv, 0, 1, 1, GetTalkList()));
		}
		return list;
	}

	// シアターの会話はサーバーからしか来ないので無し
	public List<CharacterData.TheatreTalkInfo> GetTalkList()
	{
		return new List<CharacterData.TheatreTalkInfo>();
	}
}
