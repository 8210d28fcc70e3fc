/*
 * Holds one character's display and progress values and offers static helpers for integer
 * character ids. IsMaincast and GetCompanyType classify an id purely from the ID enum's numbers.
 * Id2Name searches the character list held by the UserStatus singleton, so it only finds names
 * once that list is filled. The icon properties build asset names from characterId alone.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterData {
    public enum COMPANY_TYPE
    {
        NONE = 0,
        DORVANIX,
        GENESIS,
        MAX
    }
    /// <summary>
    /// Values are counted from 1. MAIN_0..MAIN_6 are 1..7, DORVANIX_MAX is 8 and DORVANIX_NUM is 7.
    /// GENESIS_0 reuses 8, GENESIS_1..GENESIS_4 are 9..12, GENESIS_MAX is 13 and GENESIS_NUM is 5.
    /// The named aliases below overlap these same numbers 1..12.
    /// </summary>
    public enum ID {
        NONE = 0,
        MAIN_0,
        MAIN_1,
        MAIN_2,
        MAIN_3,
        MAIN_4,
        MAIN_5,
        MAIN_6,
        DORVANIX_MAX = MAIN_6 + 1,

        DORVANIX_NUM = (DORVANIX_MAX - 1),
        GENESIS_0 = DORVANIX_MAX,

        // 響也
        HIBIKI = 1,
        // 伊織
        IORI = 2,
        // 蒼星
        SOUSEI = 3,
        // 陽向
        HINATA = 4,
        // カイト
        TAKURO = 5,
        // 仁
        AMANE = 6,
        // 昴
        SUBARU = 7,
        // 崚介
        RYOSUKE = 8,
        // 拓真
        TAKUMA = 9,
        // 湧太郎
        YUTAROU = 10,
        // れい
        REI = 11,
        // 岳
        GAKU = 12,

        /// <summary>
        /// These are built by adding MAIN_0..MAIN_3 to DORVANIX_MAX, so renumbering the MAIN
        /// members also shifts these values.
        /// </summary>
        GENESIS_1 = DORVANIX_MAX + MAIN_0,
        GENESIS_2 = DORVANIX_MAX + MAIN_1,
        GENESIS_3 = DORVANIX_MAX + MAIN_2,
        GENESIS_4 = DORVANIX_MAX + MAIN_3,
        GENESIS_MAX,

        GENESIS_NUM = (GENESIS_MAX - GENESIS_0),


        /// <summary>
        /// MAINCAST_NUM (7 + 5 = 12) is the highest id GetMainProfile accepts, and MAINCAST_MAX (8
        /// + 5 = 13) is the exclusive upper bound used in IsMaincast.
        /// </summary>
        MAINCAST_NUM = DORVANIX_NUM + GENESIS_NUM,
        MAINCAST_MAX = DORVANIX_MAX + GENESIS_NUM,
    }

    public class TheatreTalkInfo
    {
        public string talkText;
        public string voice;
        public int faceType;
    }

    public int characterId;
	public string name;
	public string flavorText;
	public string illustratorName;
	public string cvName;
	public int lovelyExp;
    public int lovelyExpMax;
    public int lovelyExpTotal;
    public int lovelyLvNum;
	public int lovelyLvMax;
	public int presentNum;
	
	public int eventPoint;
	public int eventRank;
	public List<TheatreTalkInfo> theatreTalk;

    public CharacterData()
	{
	}

    /// <summary>
    /// lovelyExpMax, lovelyExpTotal, presentNum, eventPoint and eventRank are not set here and stay
    /// 0 until assigned separately.
    /// </summary>
    public CharacterData(int characterId_, string name_, string flavorText_, string illustratorName_, string cvName_, int lovelyExp_, int lovelyLvNum_, int lovelyLvMax_, List<TheatreTalkInfo> theatreTalk_)
	{
        characterId     = characterId_;
        name            = name_;
		flavorText		= flavorText_;
		illustratorName	= illustratorName_;
		cvName			= cvName_;
		lovelyExp		= lovelyExp_;
		lovelyLvMax		= lovelyLvMax_;
		lovelyLvNum		= lovelyLvNum_;
		theatreTalk		= theatreTalk_;
	}

    public string fileIconS
    {
        get
        {
            // ToString("00") pads to at least two digits, so id 3 gives "pchara_s_03".
            // fileRhythmNameIcon pads the same way.
            return "pchara_s_" + characterId.ToString("00");
        }
    }

    public string fileRhythmNameIcon
    {
        get
        {
            return "pchara_name_" + characterId.ToString("00");
        }
    }

    /// <summary>
    /// Returns the name of the first character-list entry with a matching characterId. A null list
    /// or no match yields the placeholder instead of an exception.
    /// </summary>
    public static string Id2Name(int id)
    {
        if (Singleton<UserStatus>.GetInstance().characterList != null)
        {
            var character = Singleton<UserStatus>.GetInstance().characterList.Find(item => item.characterId == id);
            if (character != null)
            {
                return Singleton<UserStatus>.GetInstance().characterList.Find(item => item.characterId == id).name;
            }
        }
        return "？？？？";
        
    }


    /// <summary>
    /// True only for 1 through 12, since 13 is MAINCAST_MAX and excluded: 12 passes, while 0 and 13
    /// fail.
    /// </summary>
    static public bool IsMaincast(int _characterId)
    {
        if ((_characterId >= (int)ID.MAIN_0) && (_characterId < (int)ID.MAINCAST_MAX))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ids 1..7 map to DORVANIX and 8..12 to GENESIS. The DORVANIX_MAX case is value 8, the first
    /// GENESIS member. Any other id yields NONE.
    /// </summary>
    static public COMPANY_TYPE GetCompanyType(int _characterId)
    {
        COMPANY_TYPE company = COMPANY_TYPE.NONE;
        // Casting an int to ID never throws, so 0, 13 or negative ids fall through to default and
        // leave NONE.
        switch ((ID)_characterId)
        {
            // Aliases such as HIBIKI share these values and cannot be added as further cases,
            // because C# rejects duplicate case labels.
            case ID.MAIN_0:
            case ID.MAIN_1:
            case ID.MAIN_2:
            case ID.MAIN_3:
            case ID.MAIN_4:
            case ID.MAIN_5:
            case ID.MAIN_6:
                company = COMPANY_TYPE.DORVANIX;
                break;
            case ID.DORVANIX_MAX:
            case ID.GENESIS_1:
            case ID.GENESIS_2:
            case ID.GENESIS_3:
            case ID.GENESIS_4:
                company = COMPANY_TYPE.GENESIS;
                break;
            default:
                break;
        }
        return company;
    }
}
