/*
 * Drives the friend-pick step of song selection and supplies the data it shows.
 * SelRhythmFriendContoroller advances one step per frame. It asks RequestManager for the friend
 * list, filters the shared UserStatus list once the request ends, waits until TextureLoderWrapper
 * reports nothing pending, then hands the song data and the loader to the list view.
 * TextureLoderWrapper queues texture names and loads them through AssetbundleLoader in batches of
 * up to ten, driven by reads of IsLoading. SelectorMusicalData keeps one entry per segment, picked
 * by the segment set in RhythmTestData, and can build fake entries.
 */
using UnityEngine;
using System.Collections.Generic;
using Rhythm;
using System;

/// <summary>
/// Caches textures by the file name they were requested under. While a load is in flight its
/// dictionary entry is a null placeholder, so GetTexture returns null until the callback replaces
/// it.
/// </summary>
public class TextureLoderWrapper
{

    Dictionary<string, Texture> m_textureList = new Dictionary<string, Texture>();
    /// <summary>
    /// Requested textures not yet arrived: RequestLoad raises it, AddDictionary lowers it, and
    /// IsLoading is true while it is above zero.
    /// </summary>
    private int m_textureMakeCount = 0;
    private List<string> m_requestList = new List<string>();
    /// <summary>
    /// Loads still in flight from the current batch; a new batch starts only once this is back to
    /// zero.
    /// </summary>
    private int m_requestCount = 0;

    public void Clear()
    {
        m_textureList.Clear();
        m_textureMakeCount = 0;
        m_requestList.Clear();
        m_requestCount = 0;
    }

    public void RequestLoad(string fileName)
    {
        string key = fileName;
        if (fileName == string.Empty)
        {
            return;
        }
        // A name already queued, or already in the dictionary as loaded or loading, is ignored.
        // This also keeps IsLoading from adding the same key twice, which Dictionary.Add would
        // reject with an exception.
        if (!(m_requestList.Contains(fileName) || m_textureList.ContainsKey(key)))
        {
            m_requestList.Add(fileName);
            m_textureMakeCount++;
        }
    }

    public Texture GetTexture(string fileName)
    {
        string key = fileName;
        if (m_textureList.ContainsKey(key))
        {
            return m_textureList[key];
        }
        return null;
    }
    /// <summary>
    /// AssetbundleLoader callback. The texture's name is the lookup key, so it must match the
    /// requested file name. A texture with no null placeholder, or one that already arrived,
    /// changes nothing.
    /// </summary>
    private void AddDictionary(UnityEngine.Object _obj)
    {
        Texture texture = (Texture)_obj;
        if (m_textureList.ContainsKey(texture.name) && m_textureList[texture.name] == null)
        {
            m_textureList[texture.name] = texture;
            m_textureMakeCount--;
            m_requestCount--;
        }
    }

    /// <summary>
    /// Reading this has side effects. When no batch is in flight, it moves up to ten queued names
    /// into the dictionary as null placeholders and starts their loads, so callers must poll it to
    /// make progress. Example: 25 requests load as 10, 10, then 5, each batch starting on the first
    /// read after the previous one has fully arrived. It stays true until all 25 have come back.
    /// </summary>
    public bool IsLoading
    {
        get
        {
            if (m_requestCount == 0)
            {
                int count = 0;
                for (int i = 0; i < 10 && i < m_requestList.Count; i++)
                {
                    count++;
                    m_requestCount++;
                    m_textureList.Add(m_requestList[i], null);
                    AssetbundleLoader.getInstance().Load(m_requestList[i], new AssetbundleLoader.CallBack(AddDictionary));
                }
                // Started names leave the queue, so the next batch begins after them.
                m_requestList.RemoveRange(0, count);
            }
            return m_textureMakeCount > 0;
        }
    }

    public void UnloadAllTexture()
    {
        // The IsLoading read here can itself start the next queued batch before refusing.
        if (IsLoading)
        {
            Debug.LogError("Error:TextureLoderWrapper.UnloadAllTexture");
            return;
        }
        foreach (string pid in m_textureList.Keys)
        {
            AssetbundleLoader.UnloadUnusedAsset(pid);
        }
        m_textureList.Clear();
    }
}

namespace Rhythm
{
	// SelectGUI選択肢に表示する譜面データ
	public class SelectorMusicalData
	{
		public MasterData.SeriesMst			m_mstSeries;
		public MasterData.PerformMusicalGroup	m_mstGroup;
		/// <summary>
		/// Indexed by the int value of the segment. UnionData and UnionMstData read the slot for
		/// the segment set in RhythmTestData, so that value must stay within the six slots.
		/// </summary>
		public MusicalGameData[]				m_mgdBySegment = new MusicalGameData[6];
		public MasterData.PerformMst[]			m_mstBySegment = new MasterData.PerformMst[6];
		public bool							m_isNeedDownload = false;		// ダウンロードが必要かどうか（リストを表示するときはfalse）

		public SelectorMusicalData(bool isNeedDownload = false)
		{
			this.m_isNeedDownload = isNeedDownload;
		}

		public MusicalGameData UnionData { get { return m_mgdBySegment[(int)Singleton<RhythmTestData>.GetInstance().seggment]; } }
		public MasterData.PerformMst UnionMstData { get { return m_mstBySegment[(int)Singleton<RhythmTestData>.GetInstance().seggment]; } }
		public string MusicalTitleByInformation { get { return m_mstSeries == null ? string.Empty : m_mstSeries.name; } }

		//debug
		public static SelectorMusicalData GetDummyData(int i, MusicalData.Rank _rank, int type, bool isComboSet = false)
		{
			// Fills every segment slot with values derived from i, the rank and the slot index, so
			// that entries differ from each other.
			SelectorMusicalData data = new SelectorMusicalData();
			// The rank is shifted to zero-based here: a Rank whose int value is 2 gives rank 1 for
			// the level, AP and play-count formulas, while mm_rank and the mst id keep the
			// unshifted value.
			int rank = (int)_rank - 1;
			for (int segin = 0; segin < data.m_mgdBySegment.Length; segin++)
			{
				MusicalGameData mgData = new MusicalGameData();
				mgData.mm_title = "dummy of musical" + i;
				// For a non-negative sum this wraps into 1..MAX_MUSICAL_LEVEL_NUM. Example: rank 1
				// and i 3 give (5 + 3) % MAX + 1, which is 9 when MAX is above 8.
				mgData.mm_level = (rank * 5 + i) % MusicalData.MAX_MUSICAL_LEVEL_NUM + 1;
				mgData.mm_level = mgData.mm_level > MusicalData.MAX_MUSICAL_LEVEL_NUM ?  MusicalData.MAX_MUSICAL_LEVEL_NUM : mgData.mm_level;
				mgData.mm_attribute = (CardData.ATTRIBUTE)(i % 4 + 1);
				mgData.mm_segment = (MusicalData.Segment)segin;
				mgData.mm_rank = _rank;
				// Eight groups per thousand: i values 0..7 give 1001..1008, i 8 gives 2001 and i
				// 10 gives 2003.
				mgData.mm_groupID = i % 8 + 1001 + (i / 8 * 1000);
				mgData.mm_type = (MusicalData.Type)type;
				// With rank 1, the FULL segment costs 198 and every other segment costs 8.
				mgData.mm_needAP = ((int)segin == (int)MusicalData.Segment.FULL) ? 99 * (rank + 1) : 4 * (rank + 1);
				mgData.mm_rankBorderList = new int[]{1000, 2000, 3000, 4000};
				mgData.mm_damageList = new int[]{0, 51,51, 0, 0, 0};
				for (int rankIdx = 0; rankIdx < mgData.mm_rankRewardList.Length; rankIdx++)
				{
					MusicalData.RewardData rewardData = new MusicalData.RewardData();
					rewardData.rarity = (MusicalData.RewardData.RARITY)((rankIdx + (int)segin * i) % 3 + 1);
					rewardData.name = "カード";
					rewardData.type = AssetData.TYPE.CARD;
					rewardData.num = rankIdx + 1;
					rewardData.mstId = 20001 + rankIdx;
					mgData.mm_rankRewardList[rankIdx] = rewardData;
				}

				if (isComboSet)
				{
					mgData.mm_comboBorderList = Singleton<RhythmTestData>.GetInstance().comboBorder;
				}
				else
				{
					mgData.mm_comboBorderList = new int[]{ 5, 6, 7 ,8 };
				}

				for (int comboIdx = 0; comboIdx < mgData.mm_comboRewardList.Length; comboIdx++)
				{
					MusicalData.RewardData rewardData = new MusicalData.RewardData();
					rewardData.rarity = (MusicalData.RewardData.RARITY)(comboIdx % 3 + 1);
					rewardData.name = comboIdx % 2 == 0 ? "ガチャpt" : "恋愛度";
					rewardData.type = comboIdx % 2 == 0 ? AssetData.TYPE.GACHA : AssetData.TYPE.LOVELY;
					rewardData.num = comboIdx + 1;
					mgData.mm_comboRewardList[comboIdx] = rewardData;
				}
				mgData.mm_allComboRewardList = new MusicalData.RewardData[5];
				for (int i2 = 0; i2 < mgData.mm_allComboRewardList.Length; i2++)
				{
					MusicalData.RewardData rewardData = new MusicalData.RewardData();
					rewardData.rarity = (MusicalData.RewardData.RARITY)(i2 % 3 + 1);
					rewardData.name = i2 % 2 == 0 ? "ガチャpt" : "恋愛度";
					rewardData.type = i2 % 2 == 0 ? AssetData.TYPE.GACHA : AssetData.TYPE.LOVELY;
					rewardData.num = i2 + 1;
					mgData.mm_allComboRewardList[i2] = rewardData;
				}
				mgData.mm_tapGameRewardList = new MusicalData.RewardData[5];
				for (int i3 = 0; i3 < mgData.mm_tapGameRewardList.Length; i3++)
				{
					MusicalData.RewardData rewardData = new MusicalData.RewardData();
					rewardData.rarity = (MusicalData.RewardData.RARITY)(i3 % 3 + 1);
					rewardData.name = i3 % 2 == 0 ? "ガチャpt" : "恋愛度";
					rewardData.type = i3 % 2 == 0 ? AssetData.TYPE.GACHA : AssetData.TYPE.LOVELY;
					rewardData.num = i3 + 1;
					mgData.mm_tapGameRewardList[i3] = rewardData;
				}
				MusicalData.RewardData full_reward = new MusicalData.RewardData();
				full_reward.rarity = MusicalData.RewardData.RARITY.NORMAL;
				full_reward.type = AssetData.TYPE.CARD;
				full_reward.num = 1;
				full_reward.mstId = 10001;
				mgData.mm_fullComboReward = full_reward;
				// Both fields point at the same RewardData instance.
				mgData.mm_perfectComboReward = full_reward;
				mgData.mm_playNumBorderList = new int[]{1, 11, 15, 20};
				mgData.mm_playNumRewardList = new MusicalData.RewardData[mgData.mm_playNumBorderList.Length];
				for (int l = 0; l < mgData.mm_playNumRewardList.Length; l++)
				{
					MusicalData.RewardData rewardData = new MusicalData.RewardData();
					rewardData.rarity = (MusicalData.RewardData.RARITY)(l % 3 + 1);
					rewardData.name = l % 2 == 0 ? "親密度" : "恋愛度";
					rewardData.type = l % 2 == 0 ? AssetData.TYPE.FRIENDLY : AssetData.TYPE.GACHA;
					rewardData.num = l + 1;
					mgData.mm_playNumRewardList[l] = rewardData;
				}
				mgData.mm_mcReward = new MusicalData.RewardData();
				mgData.mm_mcReward.rarity = MusicalData.RewardData.RARITY.RARE;
				mgData.md_playStatus = MusicalData.PlayStatus.NO_PLAY;
				mgData.md_clearRank = MusicalData.ClearType.B;
				mgData.md_comboStatus = segin == (int)MusicalData.Segment.TAPGAME ? MusicalData.ComboStatus.NO : MusicalData.ComboStatus.ACHIEVED_FULL;
				mgData.mm_mstID = 0;
				// Packs group, rank and segment into one id. Group 2003, rank value 2 and segment
				// 3 give 200323. The same id becomes the mst's unityasset and
				// perform_publicly_mst_id below.
				mgData.mm_mstID += mgData.mm_groupID * 100;
				mgData.mm_mstID += ((int)mgData.mm_rank * 10);
				mgData.mm_mstID += (int)mgData.mm_segment;
				mgData.mm_addExp = 100;
				for (int lp = 0; lp < mgData.mm_lovePointList.Length; lp++)
				{
					mgData.mm_lovePointList[lp] = 50 + 10 * lp;
				}
				for (int fp = 0; fp < mgData.mm_friendPointList.Length; fp++)
				{
					mgData.mm_friendPointList[fp] = 20 + 10 * fp;
				}
				mgData.md_highScore = i * segin + 100;
				mgData.md_totalPlayNum = i + segin;
				if (mgData.mm_segment == MusicalData.Segment.FULL)
				{
					// The compound assignment multiplies by the whole of 19 + rank.
					mgData.md_totalPlayNum *= 19 + rank;
				}
				
				mgData.md_tensionBonusResult = new MusicalData.TensionBonusResult();
				mgData.md_tensionBonusResult.lotteryEffect = new System.Collections.Generic.List<MusicalData.TensionBonusResult.Effect>(); 
				for ( int j = 0 ; j < 5 ; ++j )
				{
					MusicalData.TensionBonusResult.Effect effect = new MusicalData.TensionBonusResult.Effect();
					effect.type = (MusicalData.TensionBonusResult.EffectType)(j+1);
					effect.value = j+1;
					mgData.md_tensionBonusResult.lotteryEffect.Add(effect);
				}

				data.m_mgdBySegment[segin] = mgData;

				data.m_mstBySegment[segin] = new MasterData.PerformMst();
				data.m_mstBySegment[segin].unityasset = mgData.mm_mstID.ToString();
				data.m_mstBySegment[segin].active_flg = true;
				data.m_mstBySegment[segin].start_date = "1970-01-01 00:00:00";
				data.m_mstBySegment[segin].end_date = "2036-01-01 00:00:00";
				data.m_mstBySegment[segin].perform_publicly_mst_id = mgData.mm_mstID;
				data.m_mstBySegment[segin].perform_publicly_musical_group_mst_id = mgData.mm_groupID;
				data.m_mstBySegment[segin].type = (int)mgData.mm_type;
				data.m_mstBySegment[segin].rank = (int)mgData.mm_rank;
				data.m_mstBySegment[segin].attribute = (int)mgData.mm_attribute;
			}
			data.m_mstGroup = new MasterData.PerformMusicalGroup();
			// Read after the loop through UnionData, so the segment in RhythmTestData must select
			// a filled slot. Every slot shares the same group id and title, so which slot is
			// chosen does not change these values.
			data.m_mstGroup.group_mst_id = data.UnionData.mm_groupID;
			data.m_mstGroup.name = data.UnionData.mm_title;
			data.m_mstGroup.rome_name = "ABCDEFG";
			data.m_mstGroup.flavor_text = "あいうえおかきくけこ";
			data.m_mstGroup.composer = "作曲：〇〇〇　○○○　編曲：〇〇〇　○○○";
			data.m_mstGroup.writer = "〇〇〇　○○○";
			data.m_mstGroup.index_priority = i;

			data.m_mstSeries = new MasterData.SeriesMst();
			data.m_mstSeries.name = "dummy of musical" + i;

			data.m_mstGroup.sound_cpk = Singleton<RhythmTestData>.GetInstance().soundCpk;
			data.m_mstGroup.note_cpk = Singleton<RhythmTestData>.GetInstance().noteCpk;

			return data;
		}
		public static SelectorMusicalData GetDummyData(int i, MusicalData.Rank _rank, bool isComboSet = false)
		{
			// The type cycles through 1..3: i 4 gives type 2.
			int type = i % 3 + 1;
			return GetDummyData(i, _rank, type, isComboSet);
		}
	}



	//--------------------------------------------------------------------------------//
	//選曲画面のフレンド選択画面を操作
	public class SelRhythmFriendContoroller : MonoBehaviour
	{
		public delegate void FinishDelegate();
		/// <summary>
		/// The value 2 sends Update through the tutorial message path and makes MakeDictionary keep
		/// only the first friend.
		/// </summary>
		public int m_tutorialMode = 0;

		private MenuCommonDisp m_menuDisp;
		private TextureLoderWrapper m_textureLoderWrapper = new TextureLoderWrapper();

		private MusicalTitle m_MusicalTitle;
		private SelFriendListController m_SelFriendListController;
		MusicalGameData m_musicalGameData;

		/// <summary>
		/// Called by ButtonDecideFriend without a null check, so it must be assigned before a
		/// friend button can be pressed.
		/// </summary>
		public FinishDelegate m_selectFinishDelegate;
		SelRhythmTutorialContoroller m_selRhythmTutorial;

		ulong m_currentFriendId;
		public ulong currentFriendId { get { return m_currentFriendId; } }



		/// <summary>
		/// Looks up scene objects by fixed names, so they must exist when this component wakes.
		/// OnEnable, which Unity runs after Awake, depends on the tutorial controller found here.
		/// </summary>
		private void Awake()
		{
			m_menuDisp = GameObject.Find("MenuCommonDisp").GetComponent<MenuCommonDisp>();
			m_MusicalTitle = new MusicalTitle(transform.FindChild("SpriteMusicalTitle"));
			m_SelFriendListController = transform.FindChild("SelFriendList").GetComponent<SelFriendListController>();
			m_selRhythmTutorial = GameObject.Find("TutorialGui").GetComponent<SelRhythmTutorialContoroller>();
			m_step = 0;
		}
		void Start()
		{
		}

		void OnEnable()
		{
			m_selRhythmTutorial.SetSkipBgActive(true);
		}

		/// <summary>
		/// Steps of the per-frame sequence: 0 requests friends, 1 waits for the request, 2 waits
		/// for textures, and 3 is idle. The tutorial path waits for the message window at 100 and
		/// idles at 101. UpdateParameter resets it to 0.
		/// </summary>
		private int m_step;
		void Update()
		{
			switch (m_step)
			{
			case 0:
				MonoSingleton<RequestManager>.GetInstance().RequestFindFriendActorList();
				++m_step;
				break;
			case 1:
				if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
				{
					MakeDictionary();
					++m_step;
				}
				break;
			case 2:
				// Polling IsLoading also starts any pending texture batches. Right after
				// MakeDictionary has cleared the loader, nothing is queued, so this passes on the
				// first check.
				if (!m_textureLoderWrapper.IsLoading)
				{
					m_SelFriendListController.gameObject.SetActive(true);
					m_SelFriendListController.UpdateParameter(m_musicalGameData, m_textureLoderWrapper);
					++m_step;

					if (m_tutorialMode == 2)
					{
						m_selRhythmTutorial.RequestMeaage(1);
						m_step = 100;
					}
				}
				break;
			case 100:
				// Waits until the tutorial message is closed, then highlights the sprite that
				// ButtonDecideFriend later hides.
				if(!m_selRhythmTutorial.isMsgWindowActive)
				{
					m_selRhythmTutorial.m_emphasisSprite[1].SetActive(true);
					++m_step;
				}
				break;
			}
		}

		/// <summary>
		/// Restarting at step 0 hides the list and fetches the friend list again over the next
		/// frames.
		/// </summary>
		public void UpdateParameter(MusicalGameData mdata)
		{
			m_musicalGameData = mdata;

			m_step  = 0;
			m_SelFriendListController.gameObject.SetActive(false);
			if (m_MusicalTitle != null)
			{
				m_MusicalTitle.m_LabelMusicTitle.text = mdata.mm_title;
				MusicalGameUtill.SetupUILabelByRank( m_MusicalTitle.m_LabelMusicDiffculty , mdata.mm_rank );
				m_MusicalTitle.m_SpriteElementType.spriteName = SelRhythmMusicalController.AttributeType2SprName(mdata.mm_attribute);
				m_MusicalTitle.m_LabelPart.text = MusicalGameUtill.Segment2Name(mdata.mm_segment);
			}
		}

		public void OnLongPressFrientPanel()
		{
			// The bool cast uses Unity's object conversion, so a parent that is null or destroyed
			// fails the check. The panel controller sits on the hovered widget's parent.
			if (UICamera.hoveredObject != null && (bool)UICamera.hoveredObject.transform.parent)
			{
				SelFriendPanelController sfpc = UICamera.hoveredObject.transform.parent.GetComponent<SelFriendPanelController>();
				if (sfpc != null)
				{
					PlayerData.Friend findFriendData
						= Singleton<UserStatus>.GetInstance().musicalFriendActorList.Find(item => item.id == sfpc.friendId);
					if (findFriendData != null)
					{
						m_menuDisp.OpenProfileFriend(findFriendData);
					}
				}
			}
		}

		public void ButtonDecideFriend()
		{
			if (UIButtonCustom.current != null)
			{
				SelFriendPanelController sfpc = UIButtonCustom.current.transform.parent.GetComponent<SelFriendPanelController>();
				if (sfpc != null)
				{
					m_selRhythmTutorial.m_emphasisSprite[1].SetActive(false);
					m_currentFriendId = sfpc.friendId;
					m_selectFinishDelegate();
				}
			}
		}
		public void MakeDictionary()
		{
			// Drops the loader's textures and any queued names.
			m_textureLoderWrapper.Clear();
			List<PlayerData.Friend> musicalFriendList = Singleton<UserStatus>.GetInstance().musicalFriendActorList;
			if (musicalFriendList != null)
			{
				// Filters the shared UserStatus list in place, so the removals are seen by every
				// reader of it. Entries with id 0 or without a leader card are dropped.
				musicalFriendList.RemoveAll(item => item.id == 0);
				musicalFriendList.RemoveAll(item => item.leaderCardData == null);
			}
			// After this branch and the next, the stored list is never empty: an empty result is
			// replaced by one dummy friend from RequestManager.
			if (musicalFriendList == null || musicalFriendList.Count == 0)
			{
				musicalFriendList = new List<PlayerData.Friend>();
				musicalFriendList.Add(RequestManager.GetOutSideDummyFriend(Singleton<UserStatus>.GetInstance()));
				Singleton<UserStatus>.GetInstance().musicalFriendActorList = musicalFriendList;
			}
			else if(m_tutorialMode==2)
			{
				// Keeps only the first friend. The list is cleared and refilled in place, so the
				// assignment stores the same object back.
				PlayerData.Friend data = musicalFriendList[0];
				musicalFriendList.Clear();
				musicalFriendList.Add(data);
				Singleton<UserStatus>.GetInstance().musicalFriendActorList = musicalFriendList;
			}
		}
	}

	/// <summary>
	/// Caches the title widgets found by fixed child paths; a missing child makes the constructor
	/// throw.
	/// </summary>
	class MusicalTitle
	{
		public UILabel m_LabelMusicDiffculty;//難易度
		public UILabel m_LabelMusicTitle;//楽曲名ラベル
		public UILabel m_LabelPart;
		public UISprite m_SpriteElementType;//属性

		public MusicalTitle(Transform tr)
		{
			m_LabelMusicTitle = tr.FindChild("LabelMusicTitle").GetComponent<UILabel>();
			m_LabelMusicDiffculty = tr.FindChild("_SpriteBase/LabelMusicDiffculty").GetComponent<UILabel>();
			m_LabelPart = tr.FindChild("_SpriteBase/LabelPart").GetComponent<UILabel>();
			m_SpriteElementType = tr.FindChild("_SpriteBase/SpriteElementType").GetComponent<UISprite>();
		}
	}
}
