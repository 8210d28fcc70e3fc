/*
 * Fills one mission list cell from a MissionQuestStatus and forwards its button and stamp events
 * to a parent object. Initialize stores the parent and the completion-reward flag, then calls
 * ChangeText. ChangeText sets the reward icon, the reward and progress texts and the gauge, and
 * uses the quest's status to choose which of the detail button, reward button or cleared overlay
 * is shown. Cleared quests get a stamp without animation through SetStamp(false), while
 * SetStamp(true) plays the stamp effect and reports its end to the parent. The parent receives
 * OnClickDetailBtn, OnClickGetBtn and OnFinishedStamp by SendMessage, so it needs methods with
 * those names.
 */
using UnityEngine;

public class MissionQuestCellData : MonoBehaviour
{
	public UILabel questTitle;				// 任務項目
	public UITexture rewardTex;				// 獎勵代表圖像
	public UILabel rewardText;				// 獎勵內容
	public UILabel ratioText;				// 任務進度率文字
	public Transform ratioGauge;			// 任務進度率條
	public GameObject buttonDetailRoot;		// [任務明細]按鈕根
	public UIButtonCustom buttonDetail;		// [任務明細]按鈕
	public GameObject buttonRewardRoot;		// [任務獎勵]按鈕根
	public UIButtonCustom buttonReward;		// [任務獎勵]按鈕
	public GameObject clearRoot;			// 已完成任務根
	public GameObject clearCoverBase;		// 任務完成時的完成欄
	public GameObject stampRoot;			// 印章圖案根
	public GameObject stampEffect;			// 印章圖案用特效
	public UISprite stampSpr;				// 印章圖案
	public BoxCollider boxCollider;			// Scroll無効用

	/// <summary>
	/// Set in Initialize; when true, ChangeText leaves questTitle untouched and uses a different
	/// reward prefix.
	/// </summary>
	private bool isCompleteInfo;	// true:mission completion reward
	private GameObject parentObject;
	private MissionQuestData.MissionQuestStatus missionQuestStatus;

	// accessor
	public MissionQuestData.MissionQuestStatus GetMissionQuestStatus { get { return missionQuestStatus; } }


	// Initialize
	public void Initialize(MissionQuestData.MissionQuestStatus _status, GameObject _parent, bool _isCompleteInfo)
	{
		this.isCompleteInfo = _isCompleteInfo;
		this.parentObject = _parent;
		ChangeText(_status);
	}


	// Scroll無効設定
	public void DisableScroll()
	{
		boxCollider.enabled = false;
	}


	// ChangeText
	public void ChangeText(MissionQuestData.MissionQuestStatus _status)
	{
		this.missionQuestStatus = _status;

		// A null status is stored, but every widget is left as it was.
		if (missionQuestStatus != null) {
			// 報酬のテクスチャをロードする
			if (rewardTex != null) {
				new TextureAssetCallBack(ref rewardTex, missionQuestStatus.reward.fileIconS);
			}

			string rewardName = string.Empty;

			if (isCompleteInfo) {
				rewardName = "クリア数報酬：";
			}
			else {
				// When this returns an empty string, the title gets no deadline suffix.
				string remainTimeText = Utility.GetRemainTimeText(missionQuestStatus.end_time);
				questTitle.text = missionQuestStatus.title + (remainTimeText != string.Empty ? "　　　　　※期限：" + remainTimeText : string.Empty);
				rewardName = "報酬：";
			}

			// Cards show a fixed label with the card's rarity in parentheses, instead of a name
			// looked up by asset type and id.
			if (missionQuestStatus.reward.assetType != (int)AssetData.TYPE.CARD) {
				// 報酬名(報酬レアリティは除く)
				rewardName += ValreTo.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)missionQuestStatus.reward.assetType, missionQuestStatus.reward.assetId);
			}
			else {
				rewardName = rewardName + "キャスト（" + ValreTo.GetInstance().GetCardRarityString(missionQuestStatus.reward) + "）";
			}
			// For example, an assetNum of 3 makes the text end in " x3", and progress of 2 out of
			// 5 below shows "2/5".
			rewardText.text = string.Format("{0} x{1}", rewardName, missionQuestStatus.reward.assetNum.ToString());
			ratioText.text = string.Format("{0}/{1}", missionQuestStatus.now_value, missionQuestStatus.max_value);
			ratioGauge.localScale = new Vector3(missionQuestStatus.GaugeScale, 1f, 1f);

			bool setButtonRoot = false;
			bool setRewardRoot = false;
			bool setClearRoot = false;

			// Exactly one of the three roots is switched on, and any status other than None or
			// Clear is handled like Complete.
			switch (missionQuestStatus.GetStatus)
			{
			case MissionQuestData.StatusType.None:
				setButtonRoot = true;
				setRewardRoot = false;
				setClearRoot = false;
				break;
			case MissionQuestData.StatusType.Clear:
				setButtonRoot = false;
				setRewardRoot = true;
				setClearRoot = false;
				break;
			case MissionQuestData.StatusType.Complete:
				setButtonRoot = false;
				setRewardRoot = false;
				setClearRoot = true;
				break;
			default:
				setButtonRoot = false;
				setRewardRoot = false;
				setClearRoot = true;
				break;
			}

			if (buttonDetailRoot != null) {
				buttonDetailRoot.SetActive(setButtonRoot);
			}
			if (buttonRewardRoot != null) {
				buttonRewardRoot.SetActive(setRewardRoot);
			}
			if (clearRoot != null) {
				clearRoot.SetActive(setClearRoot);
			}

			// 完了後の場合はクリアしたときの印を表示する
			if (setClearRoot) {
				// Cleared cells show the stamp sprite at once, without the effect.
				SetStamp(false);
			}
			else {
				// Other states hide the cover and the stamp root so they don't stay on from an
				// earlier ChangeText call.
				if (clearCoverBase != null) {
					clearCoverBase.SetActive(false);
				}
				if (stampRoot != null) {
					stampRoot.SetActive(false);
				}
			}
		}
	}


	/// <summary>
	/// 任務クリア時の印の演出処理
	/// </summary>
	/// <param name="_useFinishedStampCallback">印の演出処理後にOnFinishedStampをコールするかどうか</param>
	public void SetStamp(bool _useFinishedStampCallback)
	{
		if (clearCoverBase != null) {
			clearCoverBase.SetActive(true);
		}
		// With the callback, stampRoot is shown and OnFinishedStamp becomes the onFinished handler
		// of the stamp effect's TweenScale; EventDelegate.Set replaces any handlers set before.
		if (_useFinishedStampCallback) {
			// 印の演出の動作終了後にOnFinishedStampをコールする場合はここで処理する
			if (stampRoot != null) {
				stampRoot.SetActive(true);
			}
			EventDelegate.Set(stampEffect.GetSafeComponent<TweenScale>().onFinished, OnFinishedStamp);
		}
		else {
			// 演出無しで印を表示する場合はここで処理する
			stampSpr.gameObject.SetActive(true);
		}
	}


	// OnFinishedStamp
	public void OnFinishedStamp()
	{
		if (parentObject != null) {
			parentObject.SendMessage("OnFinishedStamp");
		}
	}


	// OnClickDetailBtn
	public void OnClickDetailBtn()
	{
		if (parentObject != null) {
			parentObject.SendMessage("OnClickDetailBtn", this);
		}
	}


	// OnClickGetBtn
	public void OnClickGetBtn()
	{
		if (parentObject != null) {
			parentObject.SendMessage("OnClickGetBtn", this);
		}
	}
}
