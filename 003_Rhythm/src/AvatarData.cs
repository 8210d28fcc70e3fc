/// <summary>
/// Plain data for an avatar or interior piece: price, placement, unlock condition, effect bonus,
/// skill and series text, plus flags for ownership, newness and sale. Its enums give the codes
/// these fields take.
/// </summary>
public class AvatarData
{
	/// <summary>
	/// Several names share values (STAGE and INTERIOR_PLACE_0 are both 0, WALL and INTERIOR_PLACE_1
	/// are both 1), so ToString on such a value may print either name.
	/// </summary>
	public enum INTERIOR_PLACE
	{
		INTERIOR_PLACE_0 = 0,
		INTERIOR_PLACE_1 = 1,
		INTERIOR_PLACE_2 = 2,
		INTERIOR_PLACE_3 = 3,
		INTERIOR_PLACE_4 = 4,
		INTERIOR_PLACE_5 = 5,
		INTERIOR_PLACE_6 = 6,
		INTERIOR_PLACE_7 = 7,
		INTERIOR_PLACE_8 = 8,
		INTERIOR_PLACE_9 = 9,
		INTERIOR_PLACE_10 = 10,
		INTERIOR_PLACE_11 = 11,
		MAX = 12,
		STAGE = 0,
		WALL = 1,
		FLOOR = 2,
		CHAIR = 3,
		INTERIOR = 4,
		/// <summary>
		/// 15 has bits 0 to 3 set and 4080 has bits 4 to 11 set. The *_OW values 0, 4 and 8 step by
		/// 4, the value of the *_NUM entries.
		/// </summary>
		INTERIOR_WALL = 15,
		INTERIOR_FLOOR = 4080,
		WALL_NUM = 4,
		WALL_FLOOR_NUM = 4,
		FLOOR_NUM = 4,
		TYPE_NUM = 3,
		WALL_OW = 0,
		WALL_FLOOR_OW = 4,
		FLOOR_OW = 8
	}

	public enum UNLOCK_ID
	{
		NONE = 0,
		THEATER_LV = 1,
		OPEN_EPISODE_MAIN = 2,
		OPEN_EPISODE_MEMBER = 3,
		OPEN_EPISODE_EVENT = 4,
		OPEN_MUSIC = 5,
		OPEN_MUSIC_GROUP = 6,
		OPEN_MUSIC_RANK = 7,
		CLEAR_MUSIC_RANK = 8,
		CLEAR_MUSIC_FULLCOMBO = 9,
		CLEAR_MUSIC_PERFECT = 10,
		MAX = 11
	}

	public enum UNLOCK_VALUE_DIFF
	{
		EASY = 0,
		NORMAL = 1,
		HARD = 2,
		EXTREAM = 3,
		MAX = 4
	}

	public enum EFFECT_ID
	{
		EP_BONUS = 0,
		BORN_SPEED = 1,
		RARE_PER = 2,
		MAX = 3,
		/// <summary>
		/// NONE sits after MAX, so loops from 0 up to MAX never reach it. SERIES_NONE does the same
		/// in SERIES_ID.
		/// </summary>
		NONE = 4
	}

	public enum TARGET_ID
	{
		NONE = 0,
		MAIN_0 = 1,
		MAIN_1 = 2,
		MAIN_2 = 3,
		MAIN_3 = 4,
		MAIN_4 = 5,
		MAIN_5 = 6,
		MAIN_6 = 7
	}

	public enum SERIES_ID
	{
		SERIES_A = 0,
		SERIES_B = 1,
		SERIES_C = 2,
		SERIES_KOAKUMA = 3,
		MAX = 4,
		SERIES_NONE = 5
	}

	public int id;

	public string name;

	public int price;

	public string assetName;

	public INTERIOR_PLACE interiorPlace;

	public int num;

	public bool isOpen;

	public bool isNew;

	public bool isSale;

	public string unlockText;

	public UNLOCK_ID unlockId;

	public int unlockValue0;

	public int unlockValue1;

	public EFFECT_ID effectId;

	public TARGET_ID effectTarget;

	public float effectBonus;

	public string skillName;

	public string skillText;

	public int skillType;

	public int skillTarget;

	public int skillValue;

	public SERIES_ID seriesId;

	public string seriesName;

	public string seriesText;

	public int seriesType;

	public int seriesTarget;

	public int seriesValue;

	public int idx;

	public bool isBuy;

	public AvatarData()
	{
		// idx starts at -1 in both constructors.
		idx = -1;
	}

	/// <summary>
	/// Sets every field except effectTarget, the skill and series type, target and value fields,
	/// and isBuy. Those keep their defaults (NONE, 0, false).
	/// </summary>
	public AvatarData(int id_, string name_, int price_, string assetName_, INTERIOR_PLACE place_, int num_, bool isOpen_, bool isNew_, bool isSale_, string unlockText_, UNLOCK_ID unlockId_, int unlockValue0_, int unlockValue1_, EFFECT_ID effectId_, float effectBonus_, SERIES_ID seriesId_, string skillName_, string skillText_, string seriesName_, string seriesText_)
	{
		id = id_;
		name = name_;
		price = price_;
		assetName = assetName_;
		interiorPlace = place_;
		num = num_;
		isOpen = isOpen_;
		isNew = isNew_;
		isSale = isSale_;
		unlockText = unlockText_;
		unlockId = unlockId_;
		unlockValue0 = unlockValue0_;
		unlockValue1 = unlockValue1_;
		effectId = effectId_;
		effectBonus = effectBonus_;
		seriesId = seriesId_;
		skillName = skillName_;
		skillText = skillText_;
		seriesName = seriesName_;
		seriesText = seriesText_;
		idx = -1;
	}
}
