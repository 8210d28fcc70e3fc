/*
 * Fills a reward dialog. ChangeInfo sets the title from the InfoState, hides every reward slot,
 * and then shows one icon and one label per asset. It shifts both slot rows so the shown set stays
 * centered. SetTexture loads each icon and shows the NEW mark only for InfoState.Get, and SetLabel
 * writes the asset's name and count.
 */
using UnityEngine;
using System.Collections.Generic;

public class BingoCardRewardInfo : MonoBehaviour
{
	private const string TITLE_DETAIL = "報酬詳細";
	private const string TITLE_GET = "報酬GET！";
	private const string TITLE_CLEAR = "獲得済み";

	/// <summary>
	/// This is the offset added per extra reward: one reward leaves both rows at x = 0, and three
	/// rewards move both to x = 2 × -95 = -190.
	/// </summary>
	private const float POSITION_ADJUST_VALUE = -95;		/* 報酬数に合わせた場所調整値 */

	public enum RewardType
	{
		None,
		Line,
		Complete,

		Max,
	}

	public enum InfoState
	{
		None,
		Detail,			// 詳細表示.
		Get,			// 取得時の表示.
		Clear,			// クリア報酬表示.
	}

	/** パラメータ */
	public BingoCardMainController m_Controller	= null;

	public UILabel titleName;
	public UILabel termText;

	public Transform rewardTextureParent;
	public Transform rewardLabelParent;

	// 報酬の個数.
	public List<Transform> rewardTexList;
	public List<UILabel> rewardLabelList;

	/************************************************************/

	List<AssetData.Asset> assets = null;
	InfoState infoState = InfoState.None;

	/// 報酬ダイアログ
	public void ChangeInfo(RewardType _type, List<AssetData.Asset> _assets, InfoState _infoState)
	{
		assets = _assets;
		infoState = _infoState;

		if (titleName != null)
		{
			// The title depends only on the state; None keeps whatever title is already shown.
			switch (infoState)
			{
				case InfoState.Detail :		titleName.text = TITLE_DETAIL;		break;
				case InfoState.Get :		titleName.text = TITLE_GET;			break;
				case InfoState.Clear :		titleName.text = TITLE_CLEAR;		break;
				default :
					break;
			}
		}

		//============================================================
		// 中央寄せになるように初期化.
		//============================================================
		if (assets != null)
		{
			// A null list skips this and leaves the earlier slots as they were. Every slot is
			// hidden first so slots from a longer earlier list do not stay visible. Slot i is then
			// taken by index, so assets.Count must not exceed the count of either list.
			ResetUI();

			rewardTextureParent.localPosition = new Vector3((assets.Count - 1) * POSITION_ADJUST_VALUE,
				rewardTextureParent.localPosition.y, rewardTextureParent.localPosition.z);
			rewardLabelParent.localPosition = new Vector3((assets.Count - 1) * POSITION_ADJUST_VALUE,
				rewardLabelParent.localPosition.y, rewardLabelParent.localPosition.z);
			for (int i = 0; i < assets.Count; i++)
			{
				AssetData.Asset asset = assets[i];
				SetTexture(i, asset);
				SetLabel(i, asset);
			}
		}
	}// ChangeInfo()

	// 報酬の初期化(この初期化で中央尺の見た目が崩れないようにする)
	private void ResetUI()
	{
		foreach (Transform t in rewardTexList)
		{
			t.gameObject.SetActive(false);
		}

		foreach (UILabel label in rewardLabelList)
		{
			label.gameObject.SetActive(false);
		}
	}

	private void SetTexture(int _index, AssetData.Asset _asset)
	{
		Transform t = rewardTexList[_index];
		t.gameObject.SetActive(true);

		// NEW表記は報酬取得時に限定表示する.
		if (infoState != InfoState.Get)
		{
			// The NEW mark is shown only for InfoState.Get and hidden for every other state.
			t.SafeFind("NewSpr").gameObject.SetActive(false);
		}
		else
		{
			t.SafeFind("NewSpr").gameObject.SetActive(true);
		}

		UITexture texture = t.SafeFind("RewardTex").GetComponent<UITexture>();
		new TextureAssetCallBack(ref texture, _asset.fileIconS, null);
	}

	private void SetLabel(int _index, AssetData.Asset _asset)
	{
		UILabel label = rewardLabelList[_index];
		label.gameObject.SetActive(true);

		string labelText;
		if (_asset.assetType == (int)AssetData.TYPE.CARD)
		{
			labelText = "キャスト(" + Singleton<ValreTo>.GetInstance().GetCardRarityString(_asset) + ")";
		}
		else
		{
			labelText = Singleton<ValreTo>.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)_asset.assetType, _asset.assetId, false);
		}

		// Example: three of a non-card asset shows its master name followed by ×3, while a card
		// shows its rarity inside キャスト( ) instead of a name.
		label.text = labelText + "×" + _asset.assetNum.ToString();
	}
}
