/// <summary>
/// Static helpers for card screens. They compute preview figures for feeding material cards into a
/// base card, build card data at a chosen level, find a story title and style limit-break and level
/// widgets. GetMergLevelAndPercent adds material exp onto the base card's exp and walks grow-type
/// rows one level at a time. GetMergSkill sums the skill gain from each material per base skill and
/// keeps the best. GetMaxParamCardData reuses MergGrowCardData at the master max level. Master and
/// player data come from the MasterStatus and UserStatus singletons, and nothing is kept between
/// calls apart from the static colours.
/// </summary>
public class CardMainCalcUtil
{
	private static readonly UnityEngine.Color DefaultLevelLabelColor = UnityEngine.Color.white;

	private static readonly UnityEngine.Color DefaultLevelLabelEffectColor = new UnityEngine.Color32(81, 81, 81, byte.MaxValue);

	private static readonly UnityEngine.Color OverLimitLevelLabelColor = new UnityEngine.Color32(byte.MaxValue, byte.MaxValue, 0, byte.MaxValue);

	private static readonly UnityEngine.Color OverLimitLevelLabelEffectColor = new UnityEngine.Color32(152, 35, 75, byte.MaxValue);

	/// <summary>
	/// Holds the two label styles that SetLevelLabelColor chooses between by isLimitOver. A new
	/// instance takes the static colours above with a 1,1 outline, and callers can change fields
	/// before passing it in.
	/// </summary>
	public class LevelLabelColorSetting
	{
		public UnityEngine.Color defaultColor;

		public UILabel.Effect defaultEffectStyle;

		public UnityEngine.Color defaultEffectColor;

		public UnityEngine.Vector2 defaultEffectDistance;

		public UnityEngine.Color overLimitColor;

		public UILabel.Effect overLimitEffectStyle;

		public UnityEngine.Color overLimitEffectColor;

		public UnityEngine.Vector2 overLimitEffectDistance;

		public LevelLabelColorSetting()
		{
			defaultColor = CardMainCalcUtil.DefaultLevelLabelColor;
			defaultEffectColor = CardMainCalcUtil.DefaultLevelLabelEffectColor;
			defaultEffectStyle = UILabel.Effect.Outline;
			defaultEffectDistance = new UnityEngine.Vector2(1f, 1f);
			overLimitColor = CardMainCalcUtil.OverLimitLevelLabelColor;
			overLimitEffectColor = CardMainCalcUtil.OverLimitLevelLabelEffectColor;
			overLimitEffectStyle = UILabel.Effect.Outline;
			overLimitEffectDistance = new UnityEngine.Vector2(1f, 1f);
		}
	}

	/// <summary>
	/// Returns levels gained plus a fraction toward the next level, so 1.25 means one level gained
	/// and a quarter of the next. With no materials it returns only the base card's expNum/expMax
	/// ratio.
	/// </summary>
	public static float GetMergLevelAndPercent(CardData _baseCardData, System.Collections.Generic.List<CardData> _matCardDataList)
	{
		if (_baseCardData == null)
		{
			return 0f;
		}
		if (_matCardDataList == null || _matCardDataList.Count == 0)
		{
			return (_baseCardData.expMax <= 0) ? 0f : ((float)_baseCardData.expNum / (float)_baseCardData.expMax);
		}
		int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
		int systemMstId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM);
		// The fusion row is chosen by the current time and the player's system id. Its bonus
		// multiplies exp from materials that share the base card's attribute.
		MasterData.CardFusionSystem cardFusionSystem = Singleton<MasterStatus>.GetInstance().GetCardFusionSystem(now, systemMstId);
		float merg_attribute_exp_bonus = cardFusionSystem.merg_attribute_exp_bonus;
		int totalExp = _baseCardData.expNum;
		foreach (CardData matCardData in _matCardDataList)
		{
			// Each material gives its mergExp plus half its expTotal, rounded down by integer
			// division. For example mergExp 100 and expTotal 50 give 125, and a bonus of 1.5 then
			// adds (int)187.5 = 187.
			int materialExp = matCardData.mergExp + matCardData.expTotal / 2;
			float attributeRate = 1f;
			// Materials of attribute ALL get the bonus whatever the base attribute is.
			if (_baseCardData.attribute == matCardData.attribute || matCardData.attribute == CardData.ATTRIBUTE.ALL)
			{
				attributeRate = merg_attribute_exp_bonus;
			}
			totalExp += (int)((float)materialExp * attributeRate);
		}
		int levelsGained = 0;
		int levelExp = 0;
		do
		{
			// Each pass subtracts the requirement of the next level not yet reached. A level
			// counts only if exp is still non-negative after the subtraction.
			int nextLevel = _baseCardData.levelNum + 1 + levelsGained;
			if (nextLevel > _baseCardData.levelMax)
			{
				// Reaching levelMax ignores any leftover exp. For example a level 48 card with max
				// 50 that gains two levels reaches nextLevel 51 and returns 2.999.
				return (float)levelsGained + 0.999f;
			}
			MasterData.CardGrowType cardGrowType = Singleton<MasterStatus>.GetInstance().GetCardGrowType(_baseCardData.growType, nextLevel);
			if (cardGrowType == null)
			{
				// A missing grow entry stops the loop. levelExp then keeps the previous level's
				// requirement, so the fraction is computed against that requirement.
				break;
			}
			levelExp = cardGrowType.exp;
			totalExp -= levelExp;
			if (totalExp >= 0)
			{
				levelsGained++;
			}
		}
		while (totalExp >= 0);
		// Adding back the last requirement turns the negative remainder into exp inside the level
		// that could not be finished. Trace: base 30 plus material 100 is 130, a 100 requirement
		// leaves 30 (one level), a 120 requirement leaves -90, adding 120 back gives 30, 30/120 =
		// 0.25, result 1.25.
		totalExp += levelExp;
		// When levelExp is still 0, because no grow row existed for the first level tried, the
		// fraction is 0 instead of a division by zero.
		float nextLevelFraction = (levelExp <= 0) ? 0f : ((float)totalExp / (float)levelExp);
		return (float)levelsGained + nextLevelFraction;
	}

	/// <summary>
	/// Returns 0 when the base card, the materials or the base skills are missing or empty.
	/// Otherwise each base skill's total gain is summed, and the largest total is rounded up to one
	/// decimal.
	/// </summary>
	public static float GetMergSkill(CardData _baseCardData, System.Collections.Generic.List<CardData> _matCardDataList)
	{
		if (_baseCardData == null)
		{
			return 0f;
		}
		if (_matCardDataList == null || _matCardDataList.Count == 0)
		{
			return 0f;
		}
		if (_baseCardData.skill == null || _baseCardData.skill.Count == 0)
		{
			return 0f;
		}
		float bestSkillUp = 0f;
		foreach (CardData.Skill baseSkill in _baseCardData.skill)
		{
			float skillUpSum = 0f;
			foreach (CardData matCard in _matCardDataList)
			{
				// Only materials rarer than R count, and only while the base skill is below
				// max_lv. The grow row is keyed by the material's card type, the material's rarity
				// and the base skill's current level.
				if (matCard.rarity > CardData.RARITY.R)
				{
					if (baseSkill.level < baseSkill.max_lv)
					{
						MasterData.CardSkillGrowType cardSkillGrowType = Singleton<MasterStatus>.GetInstance().GetCardSkillGrowType((int)matCard.cardType, (int)matCard.rarity, baseSkill.level);
						if (cardSkillGrowType != null)
						{
							float materialSkillUp = 0f;
							// A non-NORMAL material gives the row's grow value. A NORMAL material
							// gives it only if it has skills of its own, and gives 100 if one of
							// them has the base skill's card_skill_detail_mst_id.
							if (matCard.cardType != CardData.CARD_TYPE.NORMAL)
							{
								materialSkillUp = cardSkillGrowType.grow;
							}
							else
							{
								if (matCard.skill != null && matCard.skill.Count != 0)
								{
									materialSkillUp = cardSkillGrowType.grow;
									foreach (CardData.Skill matCardSkill in matCard.skill)
									{
										if (baseSkill.card_skill_detail_mst_id == matCardSkill.card_skill_detail_mst_id)
										{
											materialSkillUp = 100f;
											break;
										}
									}
								}
							}
							// The sum is not capped, so two matching NORMAL materials add up to
							// 200.
							skillUpSum += materialSkillUp;
						}
					}
				}
			}
			if (skillUpSum > bestSkillUp)
			{
				bestSkillUp = skillUpSum;
			}
		}
		if (bestSkillUp > 0f)
		{
			// For example 12.31 becomes ceil(123.1)/10 = 12.4.
			return CardMainCalcUtil.ToRoundUp(bestSkillUp, 1);
		}
		return 0f;
	}

	/// <summary>
	/// Builds a CardData with only id, rarity, level, level cap, the two stats and the limit count
	/// set. The level is first lowered to the cap allowed by _limitBreakNum.
	/// </summary>
	public static CardData MergGrowCardData(int _cardMstId, int _level, int _limitBreakNum = 0)
	{
		MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(_cardMstId);
		CardData cardData = new CardData();
		cardData.mstId = _cardMstId;
		cardData.rarity = (CardData.RARITY)cardMst.rarity;
		int maxLvFromLimitBreakNum = cardData.GetMaxLvFromLimitBreakNum(_limitBreakNum);
		// Only levels above the cap change. Lower values, zero included, pass through as given.
		_level = ((_level <= maxLvFromLimitBreakNum) ? _level : maxLvFromLimitBreakNum);
		MasterData.CardGrowType cardGrowType = Singleton<MasterStatus>.GetInstance().GetCardGrowType(cardMst.grow_type, _level);
		int grownPerformance = 0;
		int grownToughness = 0;
		if (cardGrowType != null)
		{
			// Each stat is default + (max - default) * grow percent / 100, truncated. For example
			// default 100, max 300 and percent 50 give 200. Without a grow row both stats stay 0.
			grownPerformance = cardMst.def_performance + (int)((float)(cardMst.max_performance - cardMst.def_performance) * cardGrowType.performance / 100f);
			grownToughness = cardMst.def_toughness + (int)((float)(cardMst.max_toughness - cardMst.def_toughness) * cardGrowType.toughness / 100f);
		}
		cardData.levelNum = _level;
		cardData.levelMax = maxLvFromLimitBreakNum;
		cardData.performance = grownPerformance;
		cardData.toughness = grownToughness;
		cardData.limitNum = _limitBreakNum;
		return cardData;
	}

	/// <summary>
	/// Starts from the master row with every skill set to its max_lv. Level and stats come from
	/// MergGrowCardData at the master max_level with zero limit breaks, so the level is also held
	/// to that zero-break cap. levelMax and limitNum are not copied across.
	/// </summary>
	public static CardData GetMaxParamCardData(int _cardMstId)
	{
		MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(_cardMstId);
		CardData grownCardData = CardMainCalcUtil.MergGrowCardData(_cardMstId, cardMst.max_level, 0);
		CardData maxCardData = new CardData(cardMst, null, null);
		if (maxCardData.skill != null)
		{
			for (int i = 0; i < maxCardData.skill.Count; i++)
			{
				maxCardData.skill[i].level = maxCardData.skill[i].max_lv;
			}
		}
		maxCardData.levelNum = grownCardData.levelNum;
		maxCardData.performance = grownCardData.performance;
		maxCardData.toughness = grownCardData.toughness;
		return maxCardData;
	}

	/// <summary>
	/// Scales by 10^_iDigits, then takes the ceiling for positive values and the floor for zero or
	/// negative ones, so results move away from zero. For example -2.01 with one digit gives
	/// floor(-20.1)/10 = -2.1.
	/// </summary>
	private static float ToRoundUp(float _fValue, int _iDigits)
	{
		float scale = UnityEngine.Mathf.Pow(10f, (float)_iDigits);
		return (_fValue <= 0f) ? (UnityEngine.Mathf.Floor(_fValue * scale) / scale) : (UnityEngine.Mathf.Ceil(_fValue * scale) / scale);
	}

	/// <summary>
	/// A master row with awake 0 is swapped for the row at awaking_id before anything else. A
	/// non-zero card_group_mst_id returns the formatted profile title only for characters that pass
	/// IsDreamCompanyCharacterID, and otherwise returns empty without trying the story member.
	/// Missing rows give an empty string.
	/// </summary>
	public static string GetStoryMemberTitle(int _cardMstId)
	{
		MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(_cardMstId);
		if (cardMst != null && cardMst.awake == 0)
		{
			cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(cardMst.awaking_id);
		}
		if (cardMst != null)
		{
			if (cardMst.card_group_mst_id != 0)
			{
				if (CardData.IsDreamCompanyCharacterID(cardMst.character_mst_id))
				{
					CharacterDataProfileTable.CharacterDataMainProfile mainProfile = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)cardMst.character_mst_id);
					if (mainProfile != null)
					{
						return string.Format("{0}の日常シリーズ", mainProfile.name);
					}
				}
			}
			else if (cardMst.story_member_mst_id != 0)
			{
				MasterData.StoryMember storyMember = Singleton<MasterStatus>.GetInstance().GetStoryMember(cardMst.story_member_mst_id);
				if (storyMember != null)
				{
					return storyMember.flavor_text;
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// The frame is shown only for NORMAL cards with awake above 0. Child "Step{i}" gets
	/// prefix+(i+1) for reached steps and prefix+"0" otherwise. For example limitNum 2 with four
	/// steps shows _1, _2, _0, _0.
	/// </summary>
	public static void ShowLimitBreakStatus(CardData _dat, UnityEngine.Transform _limitBreakFrame, bool isLarge)
	{
		string text = (!isLarge) ? "cast_gentotsu_s_" : "cast_gentotsu_l_";
		if (_dat.awake > 0 && _dat.cardType == CardData.CARD_TYPE.NORMAL)
		{
			_limitBreakFrame.gameObject.SetActive(true);
			for (int i = 0; i < CardData.GetMaxLimitBreakNum(); i++)
			{
				UISprite component = _limitBreakFrame.SafeFind("Step" + i.ToString()).GetComponent<UISprite>();
				if (_dat.limitNum > i)
				{
					string spriteName = text + (i + 1).ToString();
					component.spriteName = spriteName;
				}
				else
				{
					component.spriteName = text + "0";
				}
			}
		}
		else
		{
			_limitBreakFrame.gameObject.SetActive(false);
		}
	}

	public static void SetLevelLabelColor(UILabel _label, bool isLimitOver, CardMainCalcUtil.LevelLabelColorSetting _setting = null)
	{
		// A null setting falls back to a fresh default instance, and the chosen branch sets all
		// four label properties.
		CardMainCalcUtil.LevelLabelColorSetting levelLabelColorSetting = (_setting == null) ? new CardMainCalcUtil.LevelLabelColorSetting() : _setting;
		if (isLimitOver)
		{
			_label.color = levelLabelColorSetting.overLimitColor;
			_label.effectStyle = levelLabelColorSetting.overLimitEffectStyle;
			_label.effectColor = levelLabelColorSetting.overLimitEffectColor;
			_label.effectDistance = levelLabelColorSetting.overLimitEffectDistance;
		}
		else
		{
			_label.color = levelLabelColorSetting.defaultColor;
			_label.effectStyle = levelLabelColorSetting.defaultEffectStyle;
			_label.effectColor = levelLabelColorSetting.defaultEffectColor;
			_label.effectDistance = levelLabelColorSetting.defaultEffectDistance;
		}
	}
}
