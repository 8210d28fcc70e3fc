/*
 * Holds one mission tab's quest lists and works out each quest's display status. After the list
 * fields are filled, InitParam must be called. It runs each quest's own InitParam, which clamps
 * progress and maps is_clear/is_get to a status, then counts quests in the Clear state across both
 * lists. RewardRemainCount returns that count, so it reads zero until InitParam has run.
 */
using System.Collections.Generic;

public class MissionQuestData {
	public int group_type;
	public string group_name;
	public List<MissionQuestData.MissionQuestStatus> quest_clear_reward_list;
	public List<MissionQuestData.MissionQuestStatus> status_list;
	
	/// <summary>
	/// Number of quests cleared but with rewards not yet collected; reset to zero and rebuilt on
	/// each InitParam call.
	/// </summary>
	private int clearCount;
	
	public MissionQuestData() {
	}
	
	public MissionQuestData.TabType GetTabType {
		get
		{
			// Plain cast: a group_type with no matching member still yields a TabType value.
			return (MissionQuestData.TabType)group_type;
		}
	}
	
	public string GetTabName {
		get
		{
			return group_name;
		}
	}
	
	public int RewardRemainCount {
		get
		{
			return clearCount;
		}
	}
	
	public void InitParam()
	{
		clearCount = 0;

		if(quest_clear_reward_list != null)
		{
			for(int i = 0, count = quest_clear_reward_list.Count; i < count; i++)
			{
				MissionQuestData.MissionQuestStatus missionStatus = quest_clear_reward_list[i];

				missionStatus.InitParam();

				quest_clear_reward_list[i] = missionStatus;

				if(missionStatus.GetStatus == MissionQuestData.StatusType.Clear)
				{
					clearCount++;
				}
			}
		}

		if(status_list != null)
		{
			for(int i = 0, count = status_list.Count; i < count; i++)
			{
				MissionQuestData.MissionQuestStatus missionStatus = status_list[i];

				missionStatus.InitParam();

				status_list[i] = missionStatus;

				if(missionStatus.GetStatus == MissionQuestData.StatusType.Clear)
				{
					clearCount++;
				}
			}
		}
	}

	public class MissionQuestStatus
	{
		public int mst_id;
		
		public string title;
		
		public string target;
		
		public int now_value;
		
		public int max_value;
		
		public int scene_id;
		
		public int musical_id;
		
		public bool is_clear;
		
		public bool is_get;
		
		public AssetData.Asset reward;
		
		public ulong end_time;
		
		public int manager_mst_id;

		private MissionQuestData.StatusType statusType;
		
		public MissionQuestStatus()
		{
		}

		public int ManagerMstId
		{
			get
			{
				return manager_mst_id;
			}
		}

		public MissionQuestData.StatusType GetStatus
		{
			get
			{
				return statusType;
			}
		}

		public float GaugeScale
		{
			get
			{
				float scale = 0.0f;	
				// Guards against dividing by zero. For example, now_value 3 and max_value 4 give
				// 0.75; a max_value of 0 or less gives 0.
				if (max_value > 0)
				{
					scale = ((float)now_value / (float)max_value);
				}
				return scale;
			}
		}

		public void InitParam()
		{
			// Clamping keeps the gauge from going past full, e.g. 7 of 5 becomes 5 of 5.
			if(now_value > max_value)
			{
				now_value = max_value;
			}

			// Cleared and collected gives Complete, cleared only gives Clear, and not cleared
			// gives None whatever is_get holds.
			if(is_clear)
			{
				if(is_get)
				{
					statusType = MissionQuestData.StatusType.Complete;
				}
				else
				{
					statusType = MissionQuestData.StatusType.Clear;
				}
			}
			else
			{
				statusType = MissionQuestData.StatusType.None;
			}
		}
	}
	
	public enum SceneID
	{
		None,
		Theatre,
		Backstage,
		Musical,
		Story,
		Cast,
		Gacha,
		Shop,
		Home,
		PrivateTop,
		Max
	}

	public enum StatusType
	{
		None,
		Clear,
		Complete,
	}

	public enum TabType
	{
		None,
		Unused,
		Start,
		/// <summary>
		/// Beginner shares the value 2 with Start.
		/// </summary>
		Beginner = Start,
		Normal,
		Expansion1,
		Expansion2,
		Max,
	}
}
