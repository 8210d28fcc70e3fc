/*
 * Static helpers for the rhythm game's screens. One checks whether a performance master row is
 * playable at the player's current time and builds its remaining-time label. The rest map enums,
 * ranks, scores and master ids to display names, label colours and sprite names. IsEnableByTime
 * reads the clock from UserStatus and the time rules from MasterBase, and it reports through both
 * its return value and the ref string. The two-argument TensionBonusType2SprName resolves ids
 * through MasterStatus and hands leader skills to LeaderSkillType2SprName. No state is kept
 * between calls besides the constant limit.
 */
using static MasterData;
using System;

public class MusicalGameUtill
{
    /// <summary>
    /// Remaining times at or above this many seconds (365 × 24 × 3600, so 365 days) give an empty
    /// label in IsEnableByTime instead of a countdown.
    /// </summary>
    public static readonly int DispLimitTimeBorder = 31536000;

    /// <summary>
    /// Returns whether the performance can be played now and writes the label to show into
    /// limitString. The label is the 期間終了 text outside the window, a countdown prefixed with あと
    /// when under DispLimitTimeBorder, or an empty string otherwise. All times are Unix seconds
    /// taken from the player's clock.
    /// </summary>
    public static bool IsEnableByTime(PerformMst performMst, ref string limitString)
    {
        RequestManager manager = MonoSingleton<RequestManager>.GetInstance();
        // With no host and no master row the method returns true at once and leaves limitString
        // untouched; in every other case performMst is read below.
        if (manager.isNoHost && (performMst == null))
        {
            return true;
        }
        PlayerData.Basic playerBasic = Singleton<UserStatus>.GetInstance().playerBasic;
        int num = playerBasic.now();
        int num2 = Utility.DateTime2UnixTime(performMst.start_date_utc);
        int num3 = Utility.DateTime2UnixTime(performMst.end_date_utc);
        // Outside the inclusive start..end window the performance is closed, whatever the terms
        // type.
        if ((num2 > num) || (num > num3))
        {
            limitString = "期間終了";
            return false;
        }
        // num4 is the cutoff used for the countdown; it starts at the end date and is only pulled
        // earlier by the weekday or hourly terms below.
        int num4 = num3;
        // Weekday terms (type 0x7d5): today in master time must be enabled. The cutoff becomes
        // midnight master time of the first disabled day within the next six days.
        if (performMst.origin_terms_type == 0x7d5)
        {
            DateTime time = MasterBase.ActiveTime.UtcTime2MasterTime(Utility.UnixTime2DateTime(num));
            if (!MasterBase.Terms.IsEnableByTermsWeek(time.DayOfWeek, performMst.origin_terms_value))
            {
                limitString = "期間終了";
                return false;
            }
            // Example: today is Wednesday and enabled, but Thursday is not, so at i = 1 the cutoff
            // becomes Thursday 00:00 master time, converted back to UTC seconds. If all six
            // following days are enabled, the loop ends without changing num4.
            for (int i = 1; i < 7; i++)
            {
                if (!MasterBase.Terms.IsEnableByTermsWeek(time.DayOfWeek + i, performMst.origin_terms_value))
                {
                    DateTime time2 = time.AddDays((double) i);
                    // Dropping the time of day makes the cutoff the start of that day.
                    time2 = new DateTime(time2.Year, time2.Month, time2.Day);
                    num4 = Utility.DateTime2UnixTime(MasterBase.ActiveTime.MasterTime2UtcTime(time2));
                    break;
                }
            }
        }
        else if (performMst.origin_terms_type == 0x7d6)
        {
            // Hourly terms (type 0x7d6) follow the same pattern per hour: the current master-time
            // hour must be enabled, and the cutoff is the start of the first disabled hour within
            // the next 23.
            DateTime time3 = MasterBase.ActiveTime.UtcTime2MasterTime(Utility.UnixTime2DateTime(num));
            if (!MasterBase.Terms.IsEnableByTermsHour(time3.Hour, performMst.origin_terms_value))
            {
                limitString = "期間終了";
                return false;
            }
            for (int j = 1; j < 0x18; j++)
            {
                if (!MasterBase.Terms.IsEnableByTermsHour(time3.Hour + j, performMst.origin_terms_value))
                {
                    DateTime time4 = time3.AddHours((double) j);
                    // Minutes and seconds are zeroed so the cutoff lands on the hour boundary.
                    time4 = new DateTime(time4.Year, time4.Month, time4.Day, time4.Hour, 0, 0);
                    num4 = Utility.DateTime2UnixTime(MasterBase.ActiveTime.MasterTime2UtcTime(time4));
                    break;
                }
            }
        }
        // Takes the earlier of the terms cutoff and the end date, then subtracts now to get the
        // seconds remaining. For example, an end date 3 days away with the next disabled hour 2
        // hours away gives 7200.
        int num6 = (num4 >= num3) ? num3 : num4;
        num6 -= num;
        if (DispLimitTimeBorder > num6)
        {
            limitString = Utility.MakeLimitTimeString((long) num6);
            // A remaining time formatted as zero seconds shows the period-ended text but still
            // returns true, since the window checks above passed.
            if (limitString == "0秒")
            {
                limitString = "期間終了";
                return true;
            }
            limitString = "あと" + limitString;
            return true;
        }
        // A remaining time of a year or more shows no countdown at all.
        limitString = string.Empty;
        return true;
    }

    /// <summary>
    /// Maps a segment enum to its display name; values without a case return an empty string.
    /// </summary>
    public static string Segment2Name(MusicalData.Segment s)
    {
        switch (s)
        {
            case MusicalData.Segment.PART_A:
                return "Part A";

            case MusicalData.Segment.PART_B:
                return "Part B";

            case MusicalData.Segment.PART_C:
                return "Part C";

            case MusicalData.Segment.FULL:
                return "Full";

            case MusicalData.Segment.TAPGAME:
                return "簡単プレイ";
        }
        return string.Empty;
    }

    /// <summary>
    /// Gives the same names as Segment2Name but is keyed by an integer from 1 to 5; any other
    /// index, including 0, returns an empty string.
    /// </summary>
    public static string SegmentName(int index)
    {
        switch (index)
        {
            case 1:
                return "Part A";

            case 2:
                return "Part B";

            case 3:
                return "Part C";

            case 4:
                return "Full";

            case 5:
                return "簡単プレイ";
        }
        return string.Empty;
    }

    /// <summary>
    /// Text and colour both come from the rank's own ToName and ToColor.
    /// </summary>
    public static void SetupUILabelByRank(UILabel ul, MusicalData.Rank r)
    {
        ul.text = r.ToName();
        ul.color = r.ToColor();
    }

    /// <summary>
    /// Walks the rank borders from the last entry downward and returns ClearType i + 1 for the
    /// first border the score reaches, so the result relies on borders rising with index. Example:
    /// borders {1000, 5000, 10000} with score 6000 skip index 2, match index 1 and return ClearType
    /// 2. No match, or an empty list, gives NO.
    /// </summary>
    public static MusicalData.ClearType Score2ClearType(MusicalGameData mgd, int score)
    {
        for (int i = mgd.mm_rankBorderList.Length - 1; i >= 0; i--)
        {
            if (score >= mgd.mm_rankBorderList[i])
            {
                return (MusicalData.ClearType) (i + 1);
            }
        }
        return MusicalData.ClearType.NO;
    }

    /// <summary>
    /// STORY and any unlisted attribute share the story sprite.
    /// </summary>
    public static string ElementType2FriendSprName(CardData.ATTRIBUTE type)
    {
        switch (type)
        {
            case CardData.ATTRIBUTE.MUSIC:
                return "common_music_friend_base";

            case CardData.ATTRIBUTE.DANCE:
                return "common_dance_friend_base";

            case CardData.ATTRIBUTE.STORY:
                break;
        }
        return "common_story_friend_base";
    }

    /// <summary>
    /// Returns the tension bonus row's image name, or an empty string when the row is not found or
    /// has no image name, so callers never receive null.
    /// </summary>
    public static string GetTexNameTensionBonusIcon(int tensionMstId_)
    {
        PerformTensionBonus performTensionBonusMst = Singleton<MasterStatus>.GetInstance().GetPerformTensionBonusMst(tensionMstId_);
        if (performTensionBonusMst == null)
        {
            return string.Empty;
        }
        if (performTensionBonusMst.image_name == null)
        {
            return string.Empty;
        }
        return performTensionBonusMst.image_name;
    }

    /// <summary>
    /// Toughness, performance and lottery leader skills each map to one icon; any other type falls
    /// back to the toughness icon.
    /// </summary>
    public static string LeaderSkillType2SprName(CardData.LeaderSkill.TYPE type)
    {
        switch (type)
        {
            case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_SINGLE:
            case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_ALL:
            case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_SINGLE:
            case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_ALL:
                return "musical_icon_leaderskill_toughup";

            case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_SINGLE:
            case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_ALL:
            case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_SINGLE:
            case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_ALL:
                return "musical_icon_leaderskill_performanceup";

            case CardData.LeaderSkill.TYPE.LOTTERY_UP_LOVELY_POINT:
            case CardData.LeaderSkill.TYPE.LOTTERY_UP_FRIEND_POINT:
            case CardData.LeaderSkill.TYPE.LOTTERY_UP_GACHA_POINT:
            case CardData.LeaderSkill.TYPE.LOTTERY_UP_RARE_ITEM:
            case CardData.LeaderSkill.TYPE.LOTTERY_UP_HIGH_RARE_ITEM:
                return "musical_icon_leaderskill_gradeup";
        }
        return "musical_icon_leaderskill_toughup";
    }

    /// <summary>
    /// Several effect types share an icon; unlisted types fall back to the score icon.
    /// </summary>
    public static string SkillType2SprName(SkillEffectType type)
    {
        switch (type)
        {
            case SkillEffectType.SET_01:
                return "musical_icon_skill_heal";

            case SkillEffectType.SET_02:
                return "musical_icon_skill_tap";

            case SkillEffectType.SET_03:
                return "musical_icon_skill_score";

            case SkillEffectType.SET_04:
                return "musical_icon_skill_toughness";

            case SkillEffectType.SET_05:
                return "musical_icon_skill_score";

            case SkillEffectType.SET_06:
                return "musical_icon_skill_toughness";

            case SkillEffectType.SET_07:
                return "musical_icon_skill_score";

            case SkillEffectType.SET_08:
                return "musical_icon_skill_combo";

            case SkillEffectType.SET_09:
                return "musical_icon_skill_hard";

            case SkillEffectType.SET_10:
                return "musical_icon_skill_tap";

            case SkillEffectType.SET_11:
                return "musical_icon_skill_heal";
        }
        return "musical_icon_skill_score";
    }

    /// <summary>
    /// For SKILL effects, effect.value is read directly as a SkillEffectType. Unlike
    /// SkillType2SprName, SET_05 maps to the guard sprite here. SET_04, SET_09, leader skills,
    /// unlisted types and a null effect all return an empty string.
    /// </summary>
    public static string TensionBonusType2SprName(MusicalData.TensionBonusResult.Effect effect)
    {
        if (effect == null)
        {
            return string.Empty;
        }
        switch (effect.type)
        {
            case MusicalData.TensionBonusResult.EffectType.EXP_BONUS:
                return "tension_exp";

            case MusicalData.TensionBonusResult.EffectType.FRIENDLY_BONUS:
                return "tension_partner";

            case MusicalData.TensionBonusResult.EffectType.GACHA_BONUS:
                return "tension_gachapt";

            case MusicalData.TensionBonusResult.EffectType.LOVELY_BONUS:
                return "tension_love";

            case MusicalData.TensionBonusResult.EffectType.EVENT_BONUS:
                return "tension_eventpt";

            case MusicalData.TensionBonusResult.EffectType.SKILL:
            {
                SkillEffectType type = (SkillEffectType) effect.value;
                switch (type)
                {
                    case SkillEffectType.SET_01:
                    case SkillEffectType.SET_11:
                        return "tension_skill_cure";

                    case SkillEffectType.SET_02:
                    case SkillEffectType.SET_10:
                        return "tension_skill_tap";

                    case SkillEffectType.SET_03:
                    case SkillEffectType.SET_07:
                        return "tension_skill_score";

                    case SkillEffectType.SET_05:
                    case SkillEffectType.SET_06:
                        return "tension_skill_guard";

                    case SkillEffectType.SET_08:
                        return "tension_skill_combo";
                }
                break;
            }
            case MusicalData.TensionBonusResult.EffectType.LEADER_SKILL:
                break;

            default:
                break;
        }
        return string.Empty;
    }

    /// <summary>
    /// For SKILL and LEADER_SKILL, value_ is a master id, and the detail row's type picks the
    /// sprite; skill types use the same grouping as the one-argument overload.
    /// </summary>
    public static string TensionBonusType2SprName(MusicalData.TensionBonusResult.EffectType type_, int value_)
    {
        switch (type_)
        {
            case MusicalData.TensionBonusResult.EffectType.EXP_BONUS:
                return "tension_exp";

            case MusicalData.TensionBonusResult.EffectType.FRIENDLY_BONUS:
                return "tension_partner";

            case MusicalData.TensionBonusResult.EffectType.GACHA_BONUS:
                return "tension_gachapt";

            case MusicalData.TensionBonusResult.EffectType.LOVELY_BONUS:
                return "tension_love";

            case MusicalData.TensionBonusResult.EffectType.EVENT_BONUS:
                return "tension_eventpt";

            case MusicalData.TensionBonusResult.EffectType.SKILL:
            {
                CardSkillDetail cardSkillDetail = Singleton<MasterStatus>.GetInstance().GetCardSkillDetail(value_);
                SkillEffectType type = (SkillEffectType) cardSkillDetail.type;
                switch (type)
                {
                    case SkillEffectType.SET_01:
                    case SkillEffectType.SET_11:
                        return "tension_skill_cure";

                    case SkillEffectType.SET_02:
                    case SkillEffectType.SET_10:
                        return "tension_skill_tap";

                    case SkillEffectType.SET_03:
                    case SkillEffectType.SET_07:
                        return "tension_skill_score";

                    case SkillEffectType.SET_05:
                    case SkillEffectType.SET_06:
                        return "tension_skill_guard";

                    case SkillEffectType.SET_08:
                        return "tension_skill_combo";
                }
                break;
            }
            case MusicalData.TensionBonusResult.EffectType.LEADER_SKILL:
            {
                CardLeaderSkillDetail cardLeaderSkillDetail = Singleton<MasterStatus>.GetInstance().GetCardLeaderSkillDetail(value_);
                // Leader skills reuse LeaderSkillType2SprName, which has a fallback icon, so this
                // branch never returns an empty string.
                return LeaderSkillType2SprName((CardData.LeaderSkill.TYPE) cardLeaderSkillDetail.type);
            }
        }
        return string.Empty;
    }
}
