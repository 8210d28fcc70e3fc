using System.Collections.Generic;

/// <summary>
/// Theatre deck as the layout edits it: stage, wall, floor and chair are positions in the user's
/// (or the friend's) avatar lists, and each interior slot holds a position in the interior list, or
/// -1 when the slot is empty.
/// </summary>
public class LayoutTheatreDeckData
{
	/// <summary>
	/// Names of AvatarData.EFFECT_ID, in its order.
	/// </summary>
	private static readonly string[] EFFECT_NAME = { "☆獲得量", "来場スピード", "レア観客の出現率" };

	public int stageId;
	public int wallId;
	public int floorId;
	public int chairId;
	public int[] interiorId;

	private bool m_isFriend;

	public void Setting(TheatreDeckData _data, bool _isFriend)
	{
		m_isFriend = _isFriend;
		stageId = _isFriend ? _data.friendStageIdx : _data.stageIdx;
		wallId = _isFriend ? _data.friendWallIdx : _data.wallIdx;
		floorId = _isFriend ? _data.friendFloorIdx : _data.floorIdx;
		chairId = _isFriend ? _data.friendChairIdx : _data.chairIdx;
		interiorId = _isFriend ? _data.friendInteriorIdx : _data.interiorIdx;
	}

	public LayoutTheatreDeckData Clone()
	{
		LayoutTheatreDeckData data = new LayoutTheatreDeckData();
		data.Copy(this);
		return data;
	}

	/// <summary>
	/// Overwrites this deck with a copy of _data; the interior array is not shared.
	/// </summary>
	public void Copy(LayoutTheatreDeckData _data)
	{
		m_isFriend = _data.m_isFriend;
		stageId = _data.stageId;
		wallId = _data.wallId;
		floorId = _data.floorId;
		chairId = _data.chairId;
		interiorId = (int[])_data.interiorId.Clone();
	}

	/// <summary>
	/// Sums the effect bonus of every placed avatar per effect, e.g. "☆獲得量+10%".
	/// </summary>
	public string GetSkillBonusText()
	{
		UserStatus status = Singleton<UserStatus>.GetInstance();
		List<AvatarData> placed = new List<AvatarData>();
		AddPlaced(placed, m_isFriend ? status.friendStageList : status.stageList, stageId);
		AddPlaced(placed, m_isFriend ? status.friendWallList : status.wallList, wallId);
		AddPlaced(placed, m_isFriend ? status.friendFloorList : status.floorList, floorId);
		AddPlaced(placed, m_isFriend ? status.friendChairList : status.chairList, chairId);
		for (int i = 0; i < interiorId.Length; i++)
		{
			AddPlaced(placed, m_isFriend ? status.friendInteriorList : status.interiorList, interiorId[i]);
		}
		float[] bonus = new float[(int)AvatarData.EFFECT_ID.MAX];
		foreach (AvatarData data in placed)
		{
			if (data.effectId < AvatarData.EFFECT_ID.MAX)
			{
				bonus[(int)data.effectId] += data.effectBonus;
			}
		}
		string text = string.Empty;
		for (int i = 0; i < bonus.Length; i++)
		{
			if (bonus[i] > 0f)
			{
				text += (text.Length > 0 ? "　" : string.Empty) + EFFECT_NAME[i] + "+" + bonus[i] + "%";
			}
		}
		return text;
	}

	private static void AddPlaced(List<AvatarData> _placed, List<AvatarData> _list, int _idx)
	{
		if (_list != null && _idx >= 0 && _idx < _list.Count)
		{
			_placed.Add(_list[_idx]);
		}
	}
}
