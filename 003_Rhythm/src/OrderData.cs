/*
 * Plain data holders grouped under OrderData for action results and requests. They cover friend
 * request outcomes, awakening and merge results with rewards, gacha draws, theatre cheer, drama
 * reading, box gacha resets, take-over credentials and bingo card rewards. Awake and Merg extend
 * ResultDataBase, which carries the updated card, money, story unlock data and reward lists.
 */
using System.Collections.Generic;

public class OrderData : Base
{
    public enum FRIEND_RESULT
    {
        NO,
        OVER_BY_SELF,
        OVER_BY_FRIEND,
        REQUESTED,
        ALREADY,
        SUCCESS,
        ERROR,
        DELETE_OVER
    }

    /// <summary>
    /// Adds an AWAKE_MODE value and a mission-clear flag to the shared base fields.
    /// </summary>
    public class Awake : OrderData.ResultDataBase
    {
        public OrderData.Awake.AWAKE_MODE mode;
        public bool isMissionClear;

        public enum AWAKE_MODE
        {
            NONE,
            AWAKE,
            LIMIT
        }
    }

    public class GachaResultData
    {
        public List<GetBox> getBox;
        public List<AssetData.Asset> usedAssets;
        public GachaData afterData;
        public GachaData beforeData;
        public string message;
        public int buttonID;
        public int canPlayCount;
        public int gacha_kind;
        public int type_v2;
        public int usedGachaPt;

        /// <summary>
        /// Holds one drawn card, its index in the draw and a new-card flag.
        /// </summary>
        public class GetBox
        {
            public CardData card;
            public int index;
            public bool isNew;

            /// <summary>
            /// True only when a card is present and its dataId is 0; a null card gives false.
            /// </summary>
            public bool isGotoPresentBox
            {
                get
                {
                    if (this.card != null)
                    {
                        return (this.card.dataId == 0L);
                    }
                    return false;
                }
            }
        }
    }

    public class GachaResultRequestParam
    {
        public int buttonID;
        public int gachaID;
        public int isLevelMax;
        public int isSale;
        public int selectCharaId;

        /// <summary>
        /// selectCharaId starts at -1, while every other field starts at 0.
        /// </summary>
        public GachaResultRequestParam()
        {
            this.gachaID = 0;
            this.buttonID = 0;
            this.isSale = 0;
            this.selectCharaId = -1;
            this.isLevelMax = 0;
        }
    }

    /// <summary>
    /// Merg declares its own isStoryOpen and storyMemberMstId, which hide the base-class fields of
    /// the same names. Code that reads through a ResultDataBase reference sees the base copies, not
    /// these.
    /// </summary>
    public class Merg : OrderData.ResultDataBase
    {
        public int exp;
        public bool isMissionClear;
        public bool isStoryOpen;
        public OrderData.TRAIN_RESULT result;
        public int storyMemberMstId;
    }

    public class ResultDataBase
    {
        public CardData afterCard;
        public bool isStoryOpen;
        public int money;
        public int storyMemberMstId;
        public List<OrderData.ResultRewardData> rewardList;
    }

    public class ResultRewardData
    {
        public List<AssetData.Asset> assetList;
        public string message;
    }

    /// <summary>
    /// Ordered from NO (0) to MAX (4).
    /// </summary>
    public enum TRAIN_RESULT
    {
        NO,
        SUCCESS,
        GREAT,
        PERFECT,
        MAX
    }

    public class Try
    {
        private bool isSuccess;
        private string strError;
    }

    public class TheatreCheerRewardData
    {
        public List<AssetData.Asset> assets;
        public int friendlyLevel;
        public string talkText;
        public string voice;
    }

    public class DramaStartData
    {
        public AssetData.Asset asset;
        public bool isFirst;
        public int readNum;
    }

    public class DramaFinishData
    {
        public int readNum;
    }

    public class BoxGachaResetData
    {
        public GachaData afterData;
        public GachaData beforeData;
    }

    public class TakeOverPassword
    {
        public string takeOverId;
        public string password;
        public ulong validTime;
    }

    /// <summary>
    /// Bingo rewards for one card: the full-completion assets, the card's status and the per-line
    /// rewards.
    /// </summary>
    public class BingoCardRewardData {

        public int manager_mst_id;
        public List<AssetData.Asset> complete_reward;
        public BingoCardData.BingoCardStatus content_reward;
        public List<BingoCardData.RewardBingoCardLine> line_reward_list;
    }

}
