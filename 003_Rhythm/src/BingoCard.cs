/*
 * Builds and updates one bingo card view from its card info and card data. CreateCard styles the
 * banner, binds every status entry to a pre-placed cell button named by line and column, and binds
 * every line reward to a child named by type and index. It also opens the center cell's details.
 * UpdateButton takes fresh card data and refreshes mission and all-complete cells through
 * UpdateBingoButton. Reward and scene-move presses are forwarded to parentObject by SendMessage,
 * and OnDestroy destroys the bound button objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class BingoCard : MonoBehaviour {

	private const int LAYOUT_LINE_MAX = 3;
	private const int LAYOUT_COLUMN_MAX = 3;

	/// <summary>
	/// CreateCard overwrites this field. It receives the forwarded press messages.
	/// </summary>
	public GameObject parentObject;
	public UILabel titleName;
	public UITable bingoButtonTable;
	public UITable bingoLineRewardTable;
	public UITable bingoColumnRewardTable;

	public GameObject prefabButton;
	public GameObject prefabLineReward;
	public GameObject prefabColumnReward;

	private BingoCardInfo bingoCardInfo;
	private BingoCardData bingoCardData;

	private string bingo_type_str;
	private UISprite bgSprite;

	/// <summary>
	/// Entries are added in the same order as buttonList in CreateCard. UpdateButton replaces
	/// entries in place.
	/// </summary>
	private List<BingoCardData.BingoCardStatus> statusList = new List<BingoCardData.BingoCardStatus>();
	private List<BingoCardButton> buttonList = new List<BingoCardButton>();
	private List<BingoCardLineRewardButton> rewardList = new List<BingoCardLineRewardButton>();

	public string BingoTypeStr {
		get { return bingo_type_str; }
	}

	public bool IsComplete {
		// Only the value 1 counts as complete; every other value reads as not complete.
		get{ return bingoCardData.is_clear == 1 ? true : false; }
	}

	public int ManagerMstId {
		get {
			return bingoCardInfo.manager_mst_id;
		}
	}

	public void CreateCard(BingoCardInfo _bingoCardInfo, BingoCardData _bingoCardData, GameObject _parent) {
		bingoCardInfo = _bingoCardInfo;
		bingoCardData = _bingoCardData;
		parentObject = _parent;

		// The type string builds asset names, for example the background "bingo_" + string +
		// "_bingocard_bg".
		bingo_type_str = BingoCardPanel.GetBingoTypeStr(bingoCardInfo.type);
			
		bgSprite = base.gameObject.GetComponent<UISprite>();
		if (bgSprite != null) {
			// The background is renamed only when a UISprite sits on this same object.
			bgSprite.spriteName = "bingo_" + BingoTypeStr + "_bingocard_bg";
		}

		GameObject infoBanner = this.gameObject.transform.FindChild ("BannerBase").gameObject;

		UITexture texBannerBase = infoBanner.transform.FindChild ("BannerButton/BannerTex").GetComponent<UITexture> ();
		// The banner texture loads with no callback, so the card is built without waiting for it.
		new TextureAssetCallBack (ref texBannerBase, bingoCardData.banner_name, null);

		UILabel periodTarget = infoBanner.transform.FindChild ("PeriodText").FindChild ("PeriodLabel").GetComponent<UILabel> ();
		System.DateTime dateValue = bingoCardInfo.GetDateTime (bingoCardInfo.terms_end);
		// Shows the end of the term as month/day hour:minute followed by the literal suffix in the
		// format string.
		periodTarget.text = dateValue.ToString ("MM/dd HH:mmまで");

		if (bingoCardData.is_clear == 1) {
			infoBanner.transform.FindChild ("CompleteText").FindChild ("CompleteLabel").GetComponent<UILabel> ().text = "獲得済み";
		} else {
			string completeRewardText = string.Empty;
			// Each reward appends its name, "×" and its count, plus a trailing space. An empty
			// reward list leaves the label empty.
			_bingoCardData.complete_reward.ForEach(data => {
				completeRewardText += data.assetName + "×" + data.assetNum + " ";
			});	
			infoBanner.transform.FindChild ("CompleteText").FindChild ("CompleteLabel").GetComponent<UILabel> ().text = completeRewardText;
		}

		// Banner colors and text sprites are chosen by the data's type. Any type other than NOMAL
		// or EVENT keeps the prefab's look.
		switch (bingoCardData.type) {
		case (int)BingoCardInfo.BINGO_CARD_TYPE.NOMAL:
			infoBanner.transform.FindChild ("Grid").gameObject.GetComponent<UISprite> ().color = new Color (0.929f, 0.365f, 0.576f);
			infoBanner.transform.FindChild ("Grid_Line").gameObject.GetComponent<UISprite> ().color = new Color (0.929f, 0.365f, 0.576f);
			infoBanner.transform.FindChild ("PeriodText").FindChild ("PeriodLabel").GetComponent<UILabel> ().color = new Color (0.929f, 0.365f, 0.576f);
			infoBanner.transform.FindChild ("CompleteText").FindChild ("CompleteLabel").GetComponent<UILabel> ().color = new Color (0.929f, 0.365f, 0.576f);
			infoBanner.transform.FindChild ("PeriodText").GetComponent<UISprite> ().spriteName = "bingo_nomal_text_period";
			infoBanner.transform.FindChild ("CompleteText").GetComponent<UISprite> ().spriteName = "bingo_nomal_text_reward";
			break;
		case (int)BingoCardInfo.BINGO_CARD_TYPE.EVENT:
			infoBanner.transform.FindChild ("Grid").gameObject.GetComponent<UISprite> ().color = new Color (0.31f, 0.671f, 0);
			infoBanner.transform.FindChild ("Grid_Line").gameObject.GetComponent<UISprite> ().color = new Color (0.31f, 0.671f, 0);
			infoBanner.transform.FindChild ("PeriodText").FindChild ("PeriodLabel").GetComponent<UILabel> ().color = new Color (0.31f, 0.671f, 0);
			infoBanner.transform.FindChild ("CompleteText").FindChild ("CompleteLabel").GetComponent<UILabel> ().color = new Color (0.31f, 0.671f, 0);
			infoBanner.transform.FindChild ("PeriodText").GetComponent<UISprite> ().spriteName = "bingo_event_text_period";
			infoBanner.transform.FindChild ("CompleteText").GetComponent<UISprite> ().spriteName = "bingo_event_text_reward";
			break;
		}

		GameObject bingoButtonTableObj = this.gameObject.transform.FindChild ("BingoButtonTable").gameObject;
		bingoCardData.status_list.ForEach (data => {
			GameObject bingoButonObj = bingoButtonTableObj.transform.FindChild ("Line" + data.index_line + "_Index" + data.index_column).gameObject;
			BingoCardButton button = bingoButonObj.GetComponent<BingoCardButton>();
			button.Initialize(data, this, bingoCardData);
			statusList.Add(data);
			buttonList.Add(button);

			//最初の中身揃った状態で表示する。
			if (data.index_line == 1 && data.index_column == 1) {
				GameObject infoBase = this.gameObject.transform.FindChild ("InfoBase").gameObject;
				infoBase.GetComponent<BingoCardDetailInfo>().Initialize (data, this, _bingoCardData);
				button.OnPressButton ();
			}
		});

		GameObject lineRewardTableObj = this.gameObject.transform.FindChild ("LineRewardTable").gameObject;
		bingoCardData.line_data_list.ForEach (data => {
			// The reward name joins type then index, for example type 1, index 0 gives
			// "LineType1_Index0".
			GameObject bingoLineRewardObj = lineRewardTableObj.transform.FindChild ("LineType" + data.index_type + "_Index" + data.index).gameObject;
			BingoCardLineRewardButton reward = bingoLineRewardObj.GetComponent<BingoCardLineRewardButton>();
			reward.Initialize(data, this, bingoCardData);
			rewardList.Add(reward);
		});

	}

	public List<AssetData.Asset> GetCompleteRewards() {
		return bingoCardData.complete_reward;
	}

	/// <summary>
	/// The search is linear and returns the first line/column match. On a miss, _button is left
	/// unchanged.
	/// </summary>
	public bool GetBingoCardButton(int _index_line, int _index_column, ref BingoCardButton _button) {
		foreach (BingoCardButton data in buttonList) {
			if (data.bingoCardStatus.index_line == _index_line && data.bingoCardStatus.index_column == _index_column) {
				_button = data;
				return true;
			}
		}
		return false;
	}

	public bool GetBingoCardLineRewardButton(int _index_type, int _index, ref BingoCardLineRewardButton _reward) {
		foreach (BingoCardLineRewardButton data in rewardList) {
			if (data.lineReward.index_type == _index_type && data.lineReward.index == _index) {
				_reward = data;
				return true;
			}
		}
		return false;
	}
		
	private void DeleteObjectAll() {
		int Loop_Cnt = buttonList.Count;
		if (0 < Loop_Cnt) {
			// All bound button and reward objects are destroyed before their lists are cleared.
			// Unity carries out Destroy at the end of the frame.
			for (int i = Loop_Cnt - 1; i >= 0; --i) {
				BingoCardButton button = buttonList[i];
				Destroy (button.gameObject);
			}
			buttonList.Clear ();
		}

		Loop_Cnt = rewardList.Count;
		if (0 < Loop_Cnt) {
			for (int i = Loop_Cnt - 1; i >= 0; --i) {
				BingoCardLineRewardButton reward = rewardList [i];
				Destroy (reward.gameObject);
			}
			rewardList.Clear ();
		}
	}

	private void OnDestroy() {
		DeleteObjectAll ();
	}

	public void UpdateButton(BingoCardData _bingoCardData) {
		bingoCardData = _bingoCardData;

		// Title cells are skipped and null entries are ignored. An entry is replaced only when its
		// lookup in the new data returns true.
		int count = statusList.Count;
		for (int i = 0; i < count; ++i) {
			BingoCardData.BingoCardStatus status = statusList [i];

			if (status != null) {
				switch (status.ButtonType) {
				case BingoCardButton.ButtonType.Title:
					break;
				case BingoCardButton.ButtonType.Mission:
					if (bingoCardData.GetBingoCardStatus (status.index_column, status.index_line, ref status)) {
						UpdateBingoButton (status);
						statusList [i] = status;
					}
					break;
				case BingoCardButton.ButtonType.AllComplete:
					if (bingoCardData.GetBingoCardStatusFromCompleteReward (ref status)) {
						UpdateBingoButton (status);
						statusList [i] = status;
					}
					break;
				}
			}
		}
	}

	private void UpdateBingoButton(BingoCardData.BingoCardStatus _bingoCardStatus) {
		// The button is matched by the status's line and column. If no button matches, nothing
		// changes.
		BingoCardButton button = buttonList.Find (data => data.bingoCardStatus.index_line == _bingoCardStatus.index_line && data.bingoCardStatus.index_column == _bingoCardStatus.index_column);
		if (button != null) {
			BingoCardButton.InfoState preInfoState = _bingoCardStatus.InfoState;
			button.ChangeInfoState (_bingoCardStatus);
		}
	}

	private void OnPressBingoCardButton(BingoCardData.BingoCardStatus _bingoCardStatus) {
		GameObject infoBase = this.gameObject.transform.FindChild ("InfoBase").gameObject;
		// The pressed cell's status is shown in the shared InfoBase detail panel.
		infoBase.GetComponent<BingoCardDetailInfo> ().ChangeInfo (_bingoCardStatus);
	}

	private void OnPressLineRewardButton(BingoCardData.RewardBingoCardLine _lineReward){
		// SendMessage calls the method of this name on the components of parentObject, so a
		// receiver with that name must exist there.
		parentObject.SendMessage ("OnPressLineRewardButton", _lineReward);
	}

	private void OnPressMoveSceneButton(BingoCardData.SCENE_ID _sceneId){
		parentObject.SendMessage ("OnPressMoveSceneButton", _sceneId);
	}

}
