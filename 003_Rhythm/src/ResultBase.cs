using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Result of a lesson: the card before and after, the rewards given, and whether a story was
/// opened. Its OK button goes back to the lesson the result came from.
/// </summary>
public class ResultBase : MonoBehaviour
{
	public enum MODE
	{
		MERG,
		AWAKE,
	}

	public CardMainController Controller;

	private MODE m_mode;
	private UILabel m_beforeLvLabel;
	private UILabel m_afterLvLabel;
	private UILabel m_nameLabel;
	private UILabel m_rewardLabel;
	private UITexture m_cardTex;
	private GameObject m_storyOpen;

	public void Init()
	{
		m_beforeLvLabel = transform.SafeFind("BeforeLvLabel").GetSafeComponent<UILabel>();
		m_afterLvLabel = transform.SafeFind("AfterLvLabel").GetSafeComponent<UILabel>();
		m_nameLabel = transform.SafeFind("NameLabel").GetSafeComponent<UILabel>();
		m_rewardLabel = transform.SafeFind("RewardLabel").GetSafeComponent<UILabel>();
		m_cardTex = transform.SafeFind("CardTex").GetSafeComponent<UITexture>();
		m_storyOpen = transform.SafeFind("StoryOpen").gameObject;
	}

	/// <summary>
	/// Each reward message goes on its own line. A story member id above 0 names the member whose
	/// story was opened.
	/// </summary>
	public void Setting(MODE _mode, CardData _before, CardData _after, List<OrderData.ResultRewardData> _rewardList, bool _isStoryOpen, int _storyMemberMstId)
	{
		m_mode = _mode;
		m_beforeLvLabel.text = "Lv" + _before.levelNum + "/" + _before.levelMax;
		m_afterLvLabel.text = "Lv" + _after.levelNum + "/" + _after.levelMax;
		m_nameLabel.text = _after.nameMain + " " + _after.nameSub;
		new TextureAssetCallBack(ref m_cardTex, _after.fileIconL);
		string rewardText = string.Empty;
		if (_rewardList != null)
		{
			foreach (OrderData.ResultRewardData reward in _rewardList)
			{
				rewardText += (rewardText.Length > 0 ? "\n" : string.Empty) + reward.message;
			}
		}
		m_rewardLabel.text = rewardText;
		m_storyOpen.SetActive(_isStoryOpen || _storyMemberMstId > 0);
	}

	public void OnClickOk()
	{
		Controller.Mode = (m_mode == MODE.MERG) ? CardMainController.MODE.MERG_MAIN : CardMainController.MODE.AWAKE_MAIN;
	}
}
