/*
 * Holds a singleton bag of settings and result counters for test runs of rhythm play, plus a plain
 * holder for per-chart counts and times. All instance fields are public and mutable, so a change
 * made through the singleton is seen by every caller that reads it; the three CountDown methods
 * are the only code here that changes state itself.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Rhythm
{
    public class RhythmTestData : Singleton<RhythmTestData>
    {
        /// <summary>
        /// Static and shared; it lists six SkillEffectType values in this fixed order rather than
        /// enum order, so index 1 yields SET_03 and index 2 yields SET_02.
        /// </summary>
        public static readonly List<SkillEffectType> SkillEffectTypeTable = new List<SkillEffectType>
        {
            SkillEffectType.SET_01,
            SkillEffectType.SET_03,
            SkillEffectType.SET_02,
            SkillEffectType.SET_06,
            SkillEffectType.SET_08,
            SkillEffectType.SET_09
        };

        public bool                               isEnable            = false;
        public long                               startTime           = 0;
        public int                                randomSeed          = 0;
        public bool                               noDead              = false;
        public bool                               noSolo              = false;
        public bool                               autoPlay            = false;
        public bool                               quickPlay           = false;
        public SelMusicalManager.SimulateType     simulatePlayType;
        public bool                               dispInfo            = false;
        public bool                               isDebugDisp         = false;
        public bool                               cloudFlag           = false;
        public OptionMenuData.RhythmQuality       rhythmQuality;
        public SelMusicalManager.DebugClearType   resultClearType;
        public SelMusicalManager.DebugComboStatus resultComboStatus;
        public int                                resultBadNum        = 0;
        public int                                resultSafeNum       = 0;
        public int                                resultGreatNum      = 0;
        public int                                skillVoiceId        = 0;
        public int                                skillVoiceCpkId     = 0;
        public bool                               isDummyJacketAndBg  = false;

        /// <summary>
        /// Starts as three empty strings; its length stays three unless the whole array is
        /// replaced.
        /// </summary>
        public string[]                           popupVal            = new string[]
        {
            string.Empty,
            string.Empty,
            string.Empty
        };

        public string                                playSoundName      = "m_101001";
        public string                                playFileName       = "m_101111.json";
        public int                                   musicalGroupId     = 1001;
        public MusicalData.Rank                      playMusicalRankByTestMode = MusicalData.Rank.EASY;

        public bool                                  noSkill            = true;
        public int                                   simulatePlayNum    = 10;
        public int                                   seggment           = 1;
        public bool                                  newmode            = true;
        /// <summary>
        /// comboBorder holds four values and damageList six, so reads by index must stay within
        /// those lengths unless the arrays are replaced.
        /// </summary>
        public int[]                                 comboBorder        = new int[]{ 5, 6, 7, 8 };
        public int[]                                 damageList         = new int[]{ 0, 51, 51, 0, 0, 0 };
        public int                                   mainCharaId        = 1;
        public int                                   soloVoiceId        = 601;
        public int                                   soloVoiceNum       = 1;
        public SkillEffectType                       skillEffectType    = SkillEffectType.SET_01;
        public int                                   skillPlayCount     = -1;
        public int                                   dummyTotalPerformance = 1000;

        public string                                soundCpk           = "RhythmDL_sound_1000";
        public string                                noteCpk            = "RhythmDL_note_1001";

        /// <summary>
        /// Returns the counter's value from before the decrement, and works on the singleton
        /// instance rather than on this, so calling it through another RhythmTestData object still
        /// changes the shared one. Nothing stops it at zero: with resultBadNum = 2, successive
        /// calls return 2, 1, 0, -1 and so on.
        /// </summary>
        public int CountDownBadNum()
        {
            RhythmTestData instance = Singleton<RhythmTestData>.GetInstance();
            int retval = instance.resultBadNum;
            instance.resultBadNum--;
            return retval;
        }

        /// <summary>
        /// Same post-decrement pattern as CountDownBadNum, applied to resultSafeNum on the
        /// singleton.
        /// </summary>
        public int CountDownSafeNum()
        {
            RhythmTestData instance = Singleton<RhythmTestData>.GetInstance();
            int retval = instance.resultSafeNum;
            instance.resultSafeNum--;
            return retval;
        }

        /// <summary>
        /// Same pattern again, for resultGreatNum.
        /// </summary>
        public int CountDownGreatNum()
        {
            RhythmTestData instance = Singleton<RhythmTestData>.GetInstance();
            int retval = instance.resultGreatNum;
            instance.resultGreatNum--;
            return retval;
        }
    }

    /// <summary>
    /// Has no access modifier, so it is internal to its assembly; every numeric field starts at
    /// zero, and nothing here keeps the fields consistent with each other.
    /// </summary>
    class CurrentInfo
    {
        public int    m_maxChipNum            = 0;
        public int    m_mcMaxChipNum          = 0;
        public long   m_mcStartTime           = 0;
        public long   m_mcEndTime             = 0;
        public long   m_mcVoiceTime           = 0;
        /// <summary>
        /// Allocated with two zeroed entries, so indexes 0 and 1 are valid from construction.
        /// </summary>
        public long[] m_partBorder            = new long[2];
    }
}
