using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Body of the bingo screen: builds a panel for each active card of the shown type, claims a line
/// reward when its cleared line is pressed, and queues the rewards the server gave so the
/// controller can show them one by one.
/// </summary>
public class BingoCardMain : MonoBehaviour
{
	public BingoCardMainController m_Controller;
	public GameObject bingoCardPanelPrefab;
	public UITable bingoCardPanelTable;

	public BingoCardInfo.BINGO_CARD_TYPE InitBingoCardType = BingoCardInfo.BINGO_CARD_TYPE.NORMAL;
	public int CurrentBingoCardMstId;

	/// <summary>
	/// Lines to claim with the next MISSION_CLEAR request, each as index_type and index.
	/// </summary>
	public ArrayList lineRewardIndexData = new ArrayList();

	/// <summary>
	/// The line reward shown last.
	/// </summary>
	public BingoCardData.RewardBingoCardLine lineRewardData;

	private List<BingoCardPanel> m_panelList = new List<BingoCardPanel>();
	private Queue<BingoCardData.RewardBingoCardLine> m_lineRewardQueue = new Queue<BingoCardData.RewardBingoCardLine>();
	private int m_completeRewardMstId;

	public int CurrentBingoCardLoopCount
	{
		get
		{
			BingoCardData data = FindBingoCardData(CurrentBingoCardMstId);
			return (data == null) ? 0 : data.loop_count;
		}
	}

	public void MakeBingoList()
	{
		foreach (BingoCardPanel panel in m_panelList)
		{
			Destroy(panel.gameObject);
		}
		m_panelList.Clear();
		List<BingoCardInfo> infoList = Singleton<UserStatus>.GetInstance().bingoCardInfoList;
		if (infoList == null)
		{
			return;
		}
		foreach (BingoCardInfo info in infoList)
		{
			if (info.type != (int)InitBingoCardType || FindBingoCardData(info.manager_mst_id) == null)
			{
				continue;
			}
			GameObject obj = (GameObject)Instantiate(bingoCardPanelPrefab);
			obj.transform.parent = bingoCardPanelTable.transform;
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);
			BingoCardPanel panel = obj.GetSafeComponent<BingoCardPanel>();
			panel.CreatePanel(info, gameObject);
			m_panelList.Add(panel);
		}
		bingoCardPanelTable.repositionNow = true;
	}

	/// <summary>
	/// Takes the next line reward to show; false when none is left.
	/// </summary>
	public bool GetLineRewardQueue(ref BingoCardData.RewardBingoCardLine _lineReward)
	{
		if (m_lineRewardQueue.Count == 0)
		{
			return false;
		}
		lineRewardData = m_lineRewardQueue.Dequeue();
		_lineReward = lineRewardData;
		return true;
	}

	/// <summary>
	/// The card whose complete reward was just given, once.
	/// </summary>
	public bool GetCompleteBingoCardData(ref BingoCardData _bingoCardData)
	{
		if (m_completeRewardMstId == 0)
		{
			return false;
		}
		_bingoCardData = FindBingoCardData(m_completeRewardMstId);
		m_completeRewardMstId = 0;
		return _bingoCardData != null;
	}

	public void onRequestAdvanced(BingoCardMainController.MODE _requestMode, BingoCardMainController.MODE _mode)
	{
	}

	/// <summary>
	/// After the card data or a claim has arrived, the rewards it gave are queued.
	/// </summary>
	public void onRequestCompleted(BingoCardMainController.MODE _mode)
	{
		if (_mode != BingoCardMainController.MODE.WAIT && _mode != BingoCardMainController.MODE.MISSION_CLEAR)
		{
			return;
		}
		BingoCardManager manager = Singleton<UserStatus>.GetInstance().BingoCardManager;
		if (manager == null)
		{
			return;
		}
		if (manager.rewardLine != null)
		{
			foreach (BingoCardData.RewardBingoCardLine line in manager.rewardLine)
			{
				m_lineRewardQueue.Enqueue(line);
			}
		}
		if (manager.rewardComplete != null && manager.rewardComplete.reward != null && manager.rewardComplete.reward.Count > 0)
		{
			m_completeRewardMstId = manager.rewardComplete.manager_mst_id;
		}
		lineRewardIndexData = new ArrayList();
	}

	/// <summary>
	/// Rewards waiting when the screen settles are shown at once; after a claim the cards are
	/// rebuilt from the new data first.
	/// </summary>
	public void onRequestFinished(BingoCardMainController.MODE _step)
	{
		switch (_step)
		{
		case BingoCardMainController.MODE.MAIN:
			if (m_lineRewardQueue.Count > 0 || m_completeRewardMstId != 0)
			{
				m_Controller.Mode = BingoCardMainController.MODE.RESULT;
			}
			break;
		case BingoCardMainController.MODE.ANIME:
			MakeBingoList();
			m_Controller.Mode = BingoCardMainController.MODE.RESULT;
			break;
		}
	}

	public void bingoRewardClose()
	{
		m_Controller.Mode = BingoCardMainController.MODE.RESULT;
	}

	public void completeRewardClose()
	{
		m_Controller.ShowNextBingoCardDialog();
		m_Controller.Mode = BingoCardMainController.MODE.MAIN;
	}

	private BingoCardData FindBingoCardData(int _managerMstId)
	{
		BingoCardManager manager = Singleton<UserStatus>.GetInstance().BingoCardManager;
		if (manager == null || manager.bingoCardData == null)
		{
			return null;
		}
		return manager.bingoCardData.Find(data => data.manager_mst_id == _managerMstId);
	}

	//---------------------------------------------------------------------
	// Handlers reached by SendMessage from the cards and panels.

	private void OnPressBingoCardButton(BingoCardData.BingoCardStatus _status)
	{
		m_Controller.ShowDetailDialog(_status);
	}

	/// <summary>
	/// A cleared line whose reward is not taken yet is claimed; any other line shows its reward.
	/// </summary>
	private void OnPressLineRewardButton(BingoCardData.RewardBingoCardLine _lineReward)
	{
		if (_lineReward.is_clear == 1 && _lineReward.is_receive == 0)
		{
			Hashtable index = new Hashtable();
			index.Add("index_type", _lineReward.index_type);
			index.Add("index", _lineReward.index);
			lineRewardIndexData = new ArrayList();
			lineRewardIndexData.Add(index);
			CurrentBingoCardMstId = _lineReward.manager_mst_id;
			m_Controller.Mode = BingoCardMainController.MODE.MISSION_CLEAR;
		}
		else
		{
			m_Controller.ShowLineRewardDialog(BingoCardRewardInfo.RewardType.Line, _lineReward.reward,
				(_lineReward.is_receive == 1) ? BingoCardRewardInfo.InfoState.Clear : BingoCardRewardInfo.InfoState.Detail);
		}
	}

	private void OnPressCompleteRewardButton(BingoCard _bingoCard)
	{
		m_Controller.ShowLineRewardDialog(BingoCardRewardInfo.RewardType.Complete, _bingoCard.GetCompleteRewards(),
			_bingoCard.IsComplete ? BingoCardRewardInfo.InfoState.Clear : BingoCardRewardInfo.InfoState.Detail);
	}

	private void OnPressMoveSceneButton(BingoCardData.SCENE_ID _sceneId)
	{
		switch (_sceneId)
		{
		case BingoCardData.SCENE_ID.SELRHYTHM: m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.SELRHTHM); break;
		case BingoCardData.SCENE_ID.STORY: m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.STORY_MAIN); break;
		case BingoCardData.SCENE_ID.CARD: m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.DECK_MENU); break;
		case BingoCardData.SCENE_ID.GACHA: m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GACHA); break;
		case BingoCardData.SCENE_ID.THEATRE: m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.THEATRE); break;
		}
	}
}
