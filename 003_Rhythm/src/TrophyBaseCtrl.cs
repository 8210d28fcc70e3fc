/*
 * Prepares the eight trophy plates of the reward screen. On Awake it looks up each plate under
 * MainBase/PlateBase_0 to PlateBase_7 and adds its reward number, stone texture, current-count
 * label and target label to four parallel lists at the same index. It then resets every plate to
 * reward number 1, current "0" and target "1".
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// キャストツリー報酬画面のトロフィー台座情報
/// </summary>

public class TrophyBaseCtrl : MonoBehaviour
{

//-------------------------------------------------------
// パブリック変数.
    // なし
	
//-------------------------------------------------------
// プライベート変数.
	/// <summary>
	/// 報酬の数リスト
	/// </summary>
	private List<TrophyRewardNumCtrl> m_rewardNumList;
	
	/// <summary>
	/// 現在の数リスト
	/// </summary>
	private List<UILabel> m_nowNumLabel;
	
	/// <summary>
	/// クリア数リスト
	/// </summary>
	private List<UILabel> m_clearNumLabel;

	private List<UITexture> m_iconList;
	
//-------------------------------------------------------
// スプライトインスペクタ設定.
    // なし
	
//-------------------------------------------------------
// プライベート関数.
	private void Awake()
	{
		// アロケーション.
		if (m_rewardNumList == null) {
			// アロケーション.
			m_rewardNumList = new List<TrophyRewardNumCtrl>();
			m_nowNumLabel = new List<UILabel>();
			m_clearNumLabel = new List<UILabel>();
			m_iconList = new List<UITexture>();
			
			// Eight matches the reset loop below; a missing plate path would break both loops.
			for(int platexIdx=0; platexIdx<8; ++platexIdx)
			{
				// 報酬数設定.
				Transform baseTrans = transform.SafeFind("MainBase/PlateBase_"+platexIdx);
				m_rewardNumList.Add(baseTrans.SafeFind("InfoBase/NumBase").GetSafeComponent<TrophyRewardNumCtrl>());
				m_iconList.Add(baseTrans.SafeFind("InfoBase/StoneTex").GetSafeComponent<UITexture>());
				m_nowNumLabel.Add(baseTrans.SafeFind("TargetBase/NowLabel").GetSafeComponent<UILabel>());
				m_clearNumLabel.Add(baseTrans.SafeFind("TargetBase/TargetLabel").GetSafeComponent<UILabel>());
			}
		}

		// Runs on every Awake, even when the lists already exist, so the plates are always reset
		// to their default values.
		for(int idx=0; idx<8; ++idx) {
			m_rewardNumList[idx].Setting(1);
			m_nowNumLabel[idx].text = "0";
			m_clearNumLabel[idx].text = "1";
		}
	}
	
//-------------------------------------------------------
// パブリック関数.
    // なし
}
