using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// サーバーから受け取ったマスタの置き場。MasterManager が Set* で一件ずつ入れ、各画面が Get* で引く。
/// 期間つきのマスタは now（サーバー時刻の UNIX 秒）で有効なものを返す。見つからなければ null
/// </summary>
public class MasterStatus : Singleton<MasterStatus>
{
	// バージョンマスタ（id の10進文字列がキー）
	public Hashtable versionMasterList = new Hashtable();
	public int CurrentVersionMstRevision;

	private List<MasterData.NgWord> ngWordList = new List<MasterData.NgWord>();
	private Hashtable seriesMstList = new Hashtable();
	private Hashtable cardMstList = new Hashtable();
	private Dictionary<int, List<int>> cardCombineGroupCardIdList = new Dictionary<int, List<int>>();
	private List<MasterData.CardGrowType> cardGrowTypeList = new List<MasterData.CardGrowType>();
	private List<MasterData.CardFusionSystem> cardFusionSystemList = new List<MasterData.CardFusionSystem>();
	private Hashtable cardCombineGroupList = new Hashtable();
	private Hashtable cardCopyrightGroupList = new Hashtable();
	private Hashtable cardRevolMstList = new Hashtable();
	private List<MasterData.CardSkillMst> cardSkillMstList = new List<MasterData.CardSkillMst>();
	private Hashtable cardSkillDetailList = new Hashtable();
	private List<MasterData.CardSkillGrowType> cardSkillGrowTypeList = new List<MasterData.CardSkillGrowType>();
	private List<MasterData.CardLeaderSkillMst> cardLeaderSkillMstList = new List<MasterData.CardLeaderSkillMst>();
	private Hashtable cardLeaderSkillDetailList = new Hashtable();
	private List<MasterData.CardCommonSystemMst> cardCommonSystemMstList = new List<MasterData.CardCommonSystemMst>();
	private Hashtable theatreAvatarMstList = new Hashtable();
	private Hashtable theatreAvatarTermsList = new Hashtable();
	private Dictionary<int, List<MusicalData.TheaterAvatarInfo>> theatreAvatarMstListByMusical = new Dictionary<int, List<MusicalData.TheaterAvatarInfo>>();
	private Hashtable backstagePresentMstList = new Hashtable();
	private List<MasterData.UserDataSystem> userDataSystemList = new List<MasterData.UserDataSystem>();
	private Hashtable userDataLvList = new Hashtable();
	private Hashtable performMstList = new Hashtable();
	private List<MasterData.PerformSystem> performSystemList = new List<MasterData.PerformSystem>();
	private Hashtable performMusicalGroupList = new Hashtable();
	private List<MasterData.PerformDressBonus> performDressBonusList = new List<MasterData.PerformDressBonus>();
	private List<MasterData.PerformPubliclyMcCard> performPubliclyMcCardList = new List<MasterData.PerformPubliclyMcCard>();
	private List<MasterData.PerformTensionBonus> performTensionBonusList = new List<MasterData.PerformTensionBonus>();
	private List<MasterData.PerformPubliclyComboRewardBoost> performPubliclyComboRewardBoostList = new List<MasterData.PerformPubliclyComboRewardBoost>();
	private List<MasterData.PerformPubliclyComboRewardRate> performPubliclyComboRewardRateList = new List<MasterData.PerformPubliclyComboRewardRate>();
	private Hashtable storyNewbieList = new Hashtable();
	private Hashtable storyMemberList = new Hashtable();
	private Hashtable storyLovelyList = new Hashtable();
	private Hashtable storyEventList = new Hashtable();
	private Hashtable storyClearRewardList = new Hashtable();
	private Hashtable skillContinueTermsList = new Hashtable();
	private Hashtable skillProcTermsList = new Hashtable();
	private Hashtable skillTargetTermsList = new Hashtable();
	private List<MasterData.CharacterLovely> characterLovelyList = new List<MasterData.CharacterLovely>();
	private Hashtable cpkFileVersionList = new Hashtable();
	private Dictionary<string, Hashtable> eventMasterInternalList = new Dictionary<string, Hashtable>();
	private Hashtable userAgreeList = new Hashtable();
	private Hashtable assetMstList = new Hashtable();
	/// <summary>
	/// These two are null until their Set method is called.
	/// </summary>
	public List<MasterData.CollectionTreeMst> CollectionTreeMstList;
	public List<MasterData.CollectionTreeAssetMst> CollectionTreeAssetMst;
	private List<MasterData.CommonSdCommercialScriptMst> commonSdCommercialScriptMstList = new List<MasterData.CommonSdCommercialScriptMst>();
	private Hashtable socialConnectorTextList = new Hashtable();
	private Hashtable homeFrameList = new Hashtable();
	private Hashtable tapGameList = new Hashtable();
	private TouringTheaterMst touringTheaterMst;

	#region 期間
	/// <summary>
	/// 有効で、開始日時 &lt;= now &lt; 終了日時
	/// </summary>
	public static bool IsActive(MasterBase.ActiveTime mst, int now)
	{
		// The start is included and the end is not. With a start of 1000 and an end of 2000, now =
		// 1999 is active and now = 2000 is not.
		return mst != null && mst.active_flg && UnixTime(mst.start_date_utc) <= now && now < UnixTime(mst.end_date_utc);
	}

	/// <summary>
	/// 有効で、開始日時 &lt;= now &lt; 追従期間の終わり（終了後もしばらく結果などを見せる期間）
	/// </summary>
	public static bool IsActiveEventFollow(MasterBase.ActiveTime mst, int now)
	{
		return mst != null && mst.active_flg && UnixTime(mst.start_date_utc) <= now && now < UnixTime(mst.follow_date_utc);
	}

	private static int UnixTime(DateTime utc)
	{
		// DateTime subtraction ignores Kind, so the value is treated as UTC. 1970-01-02 00:00
		// gives 86400. Fractions of a second are cut off.
		return (int)(utc - new DateTime(1970, 1, 1)).TotalSeconds;
	}

	// id が一致し now に有効な行（id 0 は now に有効な行のどれか：RequestOrderAddCardHavingShopItem）
	private static T FindSystem<T>(List<T> list, int now, int id) where T : MasterBase.System
	{
		// With several matches, the first one in Add order is returned.
		return list.Find(m => (id == 0 || m.id == id) && IsActive(m, now));
	}
	#endregion

	public void SetVersionMaster(MasterData.VersionMaster data)
	{
		// The key is a string, so lookups must use id.ToString(); an int key will not match.
		versionMasterList[data.id.ToString()] = data;
	}

	/// <summary>
	/// first が true のとき（一件目）はリストを作り直す
	/// </summary>
	public void SetNgWord(MasterData.NgWord data, bool first)
	{
		// Rows are only appended, so the first row of each load must pass first = true, or the old
		// list stays.
		if (first) ngWordList = new List<MasterData.NgWord>();
		ngWordList.Add(data);
	}

	#region シリーズ・カード
	public void SetSeriesMst(MasterData.SeriesMst data) { seriesMstList[data.series_mst_id] = data; }
	/// <summary>
	/// A missing ID gives null, because the Hashtable indexer returns null for an unknown key.
	/// </summary>
	public MasterData.SeriesMst GetSeriesMst(int id) { return (MasterData.SeriesMst)seriesMstList[id]; }

	public void SetCardMst(MasterData.CardMst data) { cardMstList[data.card_mst_id] = data; }
	public MasterData.CardMst GetCardMst(int id) { return (MasterData.CardMst)cardMstList[id]; }
	public Hashtable GetCardMstList
	{
		get { return cardMstList; }
	}

	// コンバイングループごとのカードID
	public void SetCardCombineGroupCardIdList(MasterData.CardMst data)
	{
		List<int> ids;
		if (!cardCombineGroupCardIdList.TryGetValue(data.combine_group_mst_id, out ids))
		{
			// Creates the group's list on first use and stores it in the same step.
			ids = cardCombineGroupCardIdList[data.combine_group_mst_id] = new List<int>();
		}
		// A card already in the group is skipped, so loading the same card twice does not add it
		// twice.
		if (!ids.Contains(data.card_mst_id)) ids.Add(data.card_mst_id);
	}
	public List<int> GetCardCombineGroupCardIdList(int groupMstId)
	{
		List<int> ids;
		return cardCombineGroupCardIdList.TryGetValue(groupMstId, out ids) ? ids : null;
	}

	public void SetCardGrowType(MasterData.CardGrowType data) { cardGrowTypeList.Add(data); }
	public MasterData.CardGrowType GetCardGrowType(int growType, int level)
	{
		// Rows are appended on every load, and the first match wins, so a later duplicate is never
		// returned.
		return cardGrowTypeList.Find(m => m.grow_type == growType && m.level == level);
	}

	public void SetCardFusionSystem(MasterData.CardFusionSystem data) { cardFusionSystemList.Add(data); }
	public MasterData.CardFusionSystem GetCardFusionSystem(int now, int id) { return FindSystem(cardFusionSystemList, now, id); }

	public void SetCardCombineGroup(MasterData.CardCombineGroup data) { cardCombineGroupList[data.group_mst_id] = data; }
	public void SetCardCopyrightGroup(MasterData.CardCopyrightGroup data) { cardCopyrightGroupList[data.group_mst_id] = data; }
	public MasterData.CardCopyrightGroup GetCardCopyrightGroup(int id) { return (MasterData.CardCopyrightGroup)cardCopyrightGroupList[id]; }

	public void SetCardRevolMst(MasterData.CardRevolMst data) { cardRevolMstList[data.awaking_original_id] = data; }
	public MasterData.CardRevolMst GetCardRevolMst(int awakingOriginalId) { return (MasterData.CardRevolMst)cardRevolMstList[awakingOriginalId]; }
	public bool IsCardRevol(int awakingOriginalId) { return cardRevolMstList.ContainsKey(awakingOriginalId); }
	// 絆上限のあるカードが一枚でもあれば絆上限の機能が開く
	public bool IsOpenRevol() { return cardRevolMstList.Count > 0; }

	/// <summary>
	/// Set only appends, so call this before loading again to avoid duplicate skills.
	/// </summary>
	public void CleanCardSkillMstList() { cardSkillMstList.Clear(); }
	public void SetCardSkillMst(MasterData.CardSkillMst data) { cardSkillMstList.Add(data); }
	/// <summary>
	/// カードのスキルを補正計算順に。now が 0 なら期間を問わない
	/// </summary>
	public List<MasterData.CardSkillMst> GetCardSkillMst(int cardMstId, int now)
	{
		// now = 0 turns off the period check; any other value keeps only rows active at that time.
		List<MasterData.CardSkillMst> list = cardSkillMstList.FindAll(m => m.card_mst_id == cardMstId && (now == 0 || IsActive(m, now)));
		// List.Sort is not stable, so skills with the same priority can come back in any order.
		list.Sort((a, b) => a.priority.CompareTo(b.priority));
		return list;
	}
	public void SetCardSkillDetail(MasterData.CardSkillDetail data) { cardSkillDetailList[data.card_skill_detail_mst_id] = data; }
	public MasterData.CardSkillDetail GetCardSkillDetail(int id) { return (MasterData.CardSkillDetail)cardSkillDetailList[id]; }
	public void SetCardSkillGrowType(MasterData.CardSkillGrowType data) { cardSkillGrowTypeList.Add(data); }
	public MasterData.CardSkillGrowType GetCardSkillGrowType(int cardType, int rarity, int level)
	{
		return cardSkillGrowTypeList.Find(m => m.card_type == cardType && m.rarity == rarity && m.level == level);
	}

	public void CleanCardLeaderSkillMstList() { cardLeaderSkillMstList.Clear(); }
	public void SetCardLeaderSkillMst(MasterData.CardLeaderSkillMst data) { cardLeaderSkillMstList.Add(data); }
	/// <summary>
	/// now が 0 なら期間を問わない
	/// </summary>
	public List<MasterData.CardLeaderSkillMst> GetCardLeaderSkillMst(int cardMstId, int now)
	{
		// Not sorted; rows come back in the order they were added.
		return cardLeaderSkillMstList.FindAll(m => m.card_mst_id == cardMstId && (now == 0 || IsActive(m, now)));
	}
	public void SetCardLeaderSkillDetail(MasterData.CardLeaderSkillDetail data) { cardLeaderSkillDetailList[data.leader_skill_detail_mst_id] = data; }
	public MasterData.CardLeaderSkillDetail GetCardLeaderSkillDetail(int id) { return (MasterData.CardLeaderSkillDetail)cardLeaderSkillDetailList[id]; }

	public void SetCardCommonSystemMst(MasterData.CardCommonSystemMst data) { cardCommonSystemMstList.Add(data); }
	/// <summary>
	/// The first row active at now, in Add order.
	/// </summary>
	public MasterData.CardCommonSystemMst GetCardCommonSystemMst(int now) { return cardCommonSystemMstList.Find(m => IsActive(m, now)); }
	#endregion

	#region シアター・バックステージ
	public void SetTheatreAvatarMst(MasterData.TheatreAvatarMst data) { theatreAvatarMstList[data.theatre_avatar_mst_id] = data; }
	public MasterData.TheatreAvatarMst GetTheatreAvatarMst(int id) { return (MasterData.TheatreAvatarMst)theatreAvatarMstList[id]; }
	/// <summary>
	/// Returns the live table, so changes made by the caller show up here too.
	/// </summary>
	public Hashtable GetTheatreAvatarMstList() { return theatreAvatarMstList; }
	public void SetTheatreAvatarTerms(MasterBase.Terms data) { theatreAvatarTermsList[data.terms_mst_id] = data; }

	/// <summary>
	/// 公演ごとの、クリアで手に入るアバターの一覧を作り直す。
	/// アバターの解放条件に「公演 (4001)」があればその公演のもの。「フルコンボ (4003)」「S ランククリア (4002)」で種類が決まる
	/// </summary>
	public void UpdateTheatreAvatarMstListByMusical()
	{
		// Rebuilt from scratch, so call it after both the avatars and their terms are set.
		theatreAvatarMstListByMusical = new Dictionary<int, List<MusicalData.TheaterAvatarInfo>>();
		foreach (MasterData.TheatreAvatarMst avatar in theatreAvatarMstList.Values)
		{
			MasterBase.Terms terms = (MasterBase.Terms)theatreAvatarTermsList[avatar.main_terms_mst_id];
			// An avatar whose main terms are not loaded is left out.
			if (terms == null) continue;
			int musicalId = 0;
			MusicalData.TheaterAvatarInfo.UNLOCK_TYPE type = MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.NONE;
			// Terms positions are numbered from 1 to length.
			for (int i = 1; i <= terms.length; i++)
			{
				switch ((MasterBase.Terms.Type)terms.getType(i))
				{
				case MasterBase.Terms.Type.PERFORM_PUBLICLY_MUSICAL:
					musicalId = terms.getValue(i);
					break;
				case MasterBase.Terms.Type.PERFORM_PUBLICLY_FULL:
					type = MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO;
					break;
				case MasterBase.Terms.Type.PERFORM_PUBLICLY_CLEAR:
					// A clear condition other than S rank leaves the type as it was.
					if (terms.getValue(i) == (int)MasterBase.Terms.Value.CLEAR_RANK_S) type = MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.S_RANK_CLEAR;
					break;
				}
			}
			// Avatars without a musical condition are not listed under any musical.
			if (musicalId == 0) continue;
			if (!theatreAvatarMstListByMusical.ContainsKey(musicalId))
			{
				theatreAvatarMstListByMusical[musicalId] = new List<MusicalData.TheaterAvatarInfo>();
			}
			// If a terms row has both a full combo and an S rank condition, the one found later
			// sets the type.
			theatreAvatarMstListByMusical[musicalId].Add(new MusicalData.TheaterAvatarInfo(avatar.theatre_avatar_mst_id, type));
		}
	}

	public List<MusicalData.TheaterAvatarInfo> GetTheatreAvatarMstListByMusical(int musicalMstId)
	{
		List<MusicalData.TheaterAvatarInfo> list;
		// Null, not an empty list, when the musical has no avatars.
		return theatreAvatarMstListByMusical.TryGetValue(musicalMstId, out list) ? list : null;
	}

	public void SetBackstagePresentMst(MasterData.BackstagePresentMst data) { backstagePresentMstList[data.backstage_present_mst_id] = data; }
	public MasterData.BackstagePresentMst GetBackstagePresentMst(int id) { return (MasterData.BackstagePresentMst)backstagePresentMstList[id]; }

	public void SetTouringTheaterMst(TouringTheaterMst data) { touringTheaterMst = data; }
	public List<TouringTheaterMenu> GetTouringTheaterMstAll()
	{
		List<TouringTheaterMenu> list = new List<TouringTheaterMenu>();
		// Before the data is set, an empty list is returned instead of null.
		if (touringTheaterMst == null) return list;
		foreach (TouringTheaterMst.TouringTheaterMstData mst in touringTheaterMst.touring_list)
		{
			TouringTheaterMenu menu = new TouringTheaterMenu();
			menu.SetMst(mst, touringTheaterMst.reward_groupe_list, touringTheaterMst.reward_list);
			list.Add(menu);
		}
		return list;
	}
	#endregion

	#region ユーザー
	public void SetUserDataSystem(MasterData.UserDataSystem data) { userDataSystemList.Add(data); }
	public MasterData.UserDataSystem GetUserDataSystem(int now, int id) { return FindSystem(userDataSystemList, now, id); }
	public void SetUserDataLv(MasterData.UserDataLv data) { userDataLvList[data.lv] = data; }
	public MasterData.UserDataLv GetUserDataLv(int lv) { return (MasterData.UserDataLv)userDataLvList[lv]; }
	public void SetUserAgree(MasterData.UserAgree data) { userAgreeList[data.id] = data; }
	public MasterData.UserAgree GetUserAgree(int id) { return (MasterData.UserAgree)userAgreeList[id]; }
	#endregion

	#region 公演
	public void SetPerformMst(MasterData.PerformMst data) { performMstList[data.perform_publicly_mst_id] = data; }
	public MasterData.PerformMst GetPerformMst(int id) { return (MasterData.PerformMst)performMstList[id]; }
	public Hashtable GetPerformMstList() { return performMstList; }
	public void SetPerformSystem(MasterData.PerformSystem data) { performSystemList.Add(data); }
	public MasterData.PerformSystem GetPerformSystem(int now, int id) { return FindSystem(performSystemList, now, id); }
	public void SetPerformMusicalGroup(MasterData.PerformMusicalGroup data) { performMusicalGroupList[data.group_mst_id] = data; }
	public MasterData.PerformMusicalGroup GetPerformMusicalGroup(int id) { return (MasterData.PerformMusicalGroup)performMusicalGroupList[id]; }
	public Hashtable GetPerformMusicalGroupList() { return performMusicalGroupList; }
	public void SetPerformDressBonusMst(MasterData.PerformDressBonus data) { performDressBonusList.Add(data); }
	// 同じシリーズの衣装の枚数で引く
	public MasterData.PerformDressBonus GetPerformDressBonusMst(int num) { return performDressBonusList.Find(m => m.num == num); }
	public void SePerformPubliclyMcCardMst(MasterData.PerformPubliclyMcCard data) { performPubliclyMcCardList.Add(data); }
	public MasterData.PerformPubliclyMcCard GetPerformPubliclyMcCardMst(int cardMstId, string soundCpk)
	{
		return performPubliclyMcCardList.Find(m => m.card_mst_id == cardMstId && m.sound_cpk == soundCpk);
	}
	public void SetPerformTensionBonusMst(MasterData.PerformTensionBonus data) { performTensionBonusList.Add(data); }
	public MasterData.PerformTensionBonus GetPerformTensionBonusMst(int id) { return performTensionBonusList.Find(m => m.perform_publicly_tension_bonus_mst_id == id); }
	public List<MasterData.PerformTensionBonus> GetPerformTensionBonusList() { return performTensionBonusList; }
	public void SetPerformPubliclyComboRewardBoostMst(MasterData.PerformPubliclyComboRewardBoost data) { performPubliclyComboRewardBoostList.Add(data); }
	public List<MasterData.PerformPubliclyComboRewardBoost> GetPerformPubliclyComboRewardBoostMst(int performPubliclyGroupMstId, int now)
	{
		// now is always checked here. Unlike the skill getters, 0 does not mean "any period".
		return performPubliclyComboRewardBoostList.FindAll(m => m.perform_publicly_group_mst_id == performPubliclyGroupMstId && IsActive(m, now));
	}
	public void SetPerformPubliclyComboRewardRateMst(MasterData.PerformPubliclyComboRewardRate data) { performPubliclyComboRewardRateList.Add(data); }
	// ブーストの group_id に紐づくカードごとの倍率
	public List<MasterData.PerformPubliclyComboRewardRate> GetPerformPubliclyComboRewardRateMst(int groupId, int now)
	{
		return performPubliclyComboRewardRateList.FindAll(m => m.combo_reward_boost_id == groupId && IsActive(m, now));
	}
	public void SetTapGame(MasterData.TapGameMst data) { tapGameList[data.id] = data; }
	public MasterData.TapGameMst GetTapGame(int id) { return (MasterData.TapGameMst)tapGameList[id]; }
	#endregion

	#region ストーリー
	public void SetStoryNewbie(MasterData.StoryNewbie data) { storyNewbieList[data.story_mst_id] = data; }
	public MasterData.StoryNewbie GetStoryNewbie(int id) { return (MasterData.StoryNewbie)storyNewbieList[id]; }
	public void SetStoryMember(MasterData.StoryMember data) { storyMemberList[data.story_mst_id] = data; }
	public MasterData.StoryMember GetStoryMember(int id) { return (MasterData.StoryMember)storyMemberList[id]; }
	public List<MasterData.StoryMember> GetStoryMemberCharacterList(int characterId) { return ByCharacter<MasterData.StoryMember>(storyMemberList, m => m.character_mst_id == characterId); }
	public void SetStoryLovely(MasterData.StoryLovely data) { storyLovelyList[data.story_mst_id] = data; }
	public List<MasterData.StoryLovely> GetStoryLovelyCharacterList(int characterId) { return ByCharacter<MasterData.StoryLovely>(storyLovelyList, m => m.character_mst_id == characterId); }
	public void SetStoryEvent(MasterData.StoryEvent data) { storyEventList[data.story_mst_id] = data; }
	public MasterData.StoryEvent GetStoryEvent(int id) { return (MasterData.StoryEvent)storyEventList[id]; }
	public void SetStoryClearReward(MasterData.StoryClearReward data) { storyClearRewardList[data.story_clear_reward_mst_id] = data; }

	// 話数順
	private static List<T> ByCharacter<T>(Hashtable table, Predicate<T> match) where T : MasterBase.DramaMst
	{
		List<T> list = new List<T>();
		foreach (T m in table.Values) if (match(m)) list.Add(m);
		// Sorted by index; List.Sort is not stable, so equal indexes can come back in any order.
		list.Sort((a, b) => a.index.CompareTo(b.index));
		return list;
	}

	public void SetCharacterLovely(MasterData.CharacterLovely data, bool first)
	{
		// Same rule as SetNgWord: the first row of each load resets the list.
		if (first) characterLovelyList = new List<MasterData.CharacterLovely>();
		characterLovelyList.Add(data);
	}
	public List<MasterData.CharacterLovely> GetCharacterLovely(int characterId) { return characterLovelyList.FindAll(m => m.character_mst_id == characterId); }
	public MasterData.CharacterLovely GetCharacterLovelyByStoryMstId(int characterId, int storyMstId)
	{
		return characterLovelyList.Find(m => m.character_mst_id == characterId && m.story_mst_id == storyMstId);
	}
	#endregion

	#region スキル条件
	public void SetSkillContinueTerms(MasterData.SkillContinueTerms data) { skillContinueTermsList[data.terms_mst_id] = data; }
	public MasterData.SkillContinueTerms GetSkillContinueTerms(int id) { return (MasterData.SkillContinueTerms)skillContinueTermsList[id]; }
	public void SetSkillProcTerms(MasterData.SkillProcTerms data) { skillProcTermsList[data.terms_mst_id] = data; }
	public MasterData.SkillProcTerms GetSkillProcTerms(int id) { return (MasterData.SkillProcTerms)skillProcTermsList[id]; }
	public void SetSkillTargetTerms(MasterData.SkillTargetTerms data) { skillTargetTermsList[data.terms_mst_id] = data; }
	public MasterData.SkillTargetTerms GetSkillTargetTerms(int id) { return (MasterData.SkillTargetTerms)skillTargetTermsList[id]; }
	#endregion

	#region CPK
	public void SetCpkFileVersion(MasterData.CpkVersion data) { cpkFileVersionList[data.id] = data; }
	public void CleanCpkFileVersion() { cpkFileVersionList.Clear(); }
	public Hashtable GetCPKFileVersionList() { return cpkFileVersionList; }
	/// <summary>
	/// No period check; files outside their period are included.
	/// </summary>
	public List<MasterData.CpkVersion> GetCpkFileVersionListByPrefixName(string prefix) { return FindCpk(m => m.cpk_file_name.StartsWith(prefix)); }
	public List<MasterData.CpkVersion> GetCpkFileVersionListByPrefixNameFast(string prefix, int now) { return FindCpk(m => m.cpk_file_name.StartsWith(prefix) && IsActive(m, now)); }
	// ダウンロードステージごとの、now に有効なファイル
	public List<MasterData.CpkVersion> GetCpkFileVersionByStageFast(int stage, int now) { return FindCpk(m => m.download_stage == stage && IsActive(m, now)); }

	// 優先度順
	private List<MasterData.CpkVersion> FindCpk(Predicate<MasterData.CpkVersion> match)
	{
		List<MasterData.CpkVersion> list = new List<MasterData.CpkVersion>();
		foreach (MasterData.CpkVersion m in cpkFileVersionList.Values) if (match(m)) list.Add(m);
		// Equal priorities are ordered by id, so the order is the same on every call. (priority 1,
		// id 5), (1, 3), (0, 9) come back as 9, 3, 5.
		list.Sort((a, b) => a.priority != b.priority ? a.priority.CompareTo(b.priority) : a.id.CompareTo(b.id));
		return list;
	}
	#endregion

	#region イベント
	/// <summary>
	/// イベント系マスタ。種別名（MASTER_TYPE の名前）ごとに、GetMasterKey() の10進文字列をキーにして持つ
	/// </summary>
	public void SetEventMasterInternal(MasterManager.MASTER_TYPE type, object data)
	{
		Hashtable table;
		// The table is keyed by the enum's name as a string, not by its number.
		if (!eventMasterInternalList.TryGetValue(type.ToString(), out table))
		{
			table = eventMasterInternalList[type.ToString()] = new Hashtable();
		}
		// Found by reflection. Data without a public, parameterless GetMasterKey gives null here,
		// and the next line then throws.
		MethodInfo key = data.GetType().GetMethod("GetMasterKey", Type.EmptyTypes);
		// An int key 12 is stored as "12". A row with the same key replaces the earlier one.
		table[key.Invoke(data, null).ToString()] = data;
	}
	public Dictionary<string, Hashtable> GetEventMasterInternalList() { return eventMasterInternalList; }
	#endregion

	#region アセット・その他
	public void SetAssetMst(MasterData.AssetMst data) { assetMstList[data.asset_id] = data; }
	public MasterData.AssetMst GetAssetMst(int id) { return (MasterData.AssetMst)assetMstList[id]; }
	public MasterData.AssetMst GetAssetMstByTypeValue(int type, int value)
	{
		// Hashtable order is not defined, so with several matches any one of them may come back.
		foreach (MasterData.AssetMst m in assetMstList.Values) if (m.type == type && m.value == value) return m;
		return null;
	}
	/// <summary>
	/// The list passed in is stored itself, so later changes to it by the caller show up here.
	/// </summary>
	public void SetCollectionTreeMst(List<MasterData.CollectionTreeMst> list) { CollectionTreeMstList = list; }
	public void SetCollectionTreeAssetMst(List<MasterData.CollectionTreeAssetMst> list) { CollectionTreeAssetMst = list; }
	public void SetCommonSdCommercialScriptMstList(List<MasterData.CommonSdCommercialScriptMst> list) { commonSdCommercialScriptMstList = list; }
	public List<MasterData.CommonSdCommercialScriptMst> GetCommonSdCommercialScriptMstList() { return commonSdCommercialScriptMstList; }
	public void SetSocialConnectorText(MasterData.SnsCommentMst data) { socialConnectorTextList[data.scene_id] = data; }
	public void SetHomeFrame(MasterData.HomeFrameMst data) { homeFrameList[data.id] = data; }
	public MasterData.HomeFrameMst GetHomeFrame(int id) { return (MasterData.HomeFrameMst)homeFrameList[id]; }
	#endregion
}
