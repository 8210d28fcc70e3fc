/*
 * Builds one bingo card panel from a card's master info. CreatePanel stores the info and the
 * parent, looks up the player's progress data by manager_mst_id, has the child BingoCard build
 * itself, then sets whether the banner can be pressed and fills the page counter. The button
 * handlers pass presses on to the parent object through SendMessage, so CreatePanel must run
 * before any press arrives.
 */
using UnityEngine;

public class BingoCardPanel : MonoBehaviour
{
	[SerializeField]
	public GameObject parentObject;

	[Header("[共通]")]
	[SerializeField]
	public UITexture bannerTexture;
	[SerializeField]
	public UISprite infoBase;
	[SerializeField]
	public UISprite completeBase;
	[SerializeField, Tooltip("報酬倍率")]
	public Transform rewardMultiSprite;
	[SerializeField, Tooltip("報酬 載せる画像")]
	public Transform rewardTexture;
	[SerializeField, Tooltip("詳細ボタン")]
	public Transform detailBtn;

	[Header("[複数報酬アリ]")]
	[SerializeField, Tooltip("報酬名")]
	public Transform rewardName;

	[Header("[複数報酬ナシ]")]
	[SerializeField]
	public Transform clearPlate;
	[SerializeField]
	public GameObject pageInfoObject;
	[SerializeField]
	public UISprite pageInfoBallon;
	[SerializeField]
	public UILabel pageNowText;
	[SerializeField]
	public UILabel pageMaxText;

	[SerializeField]
	public UIButtonCustom bannerButtonCustom;

	public BingoCard bingoCard;

	//開催期間のフォーマット文字
	private const string END_TERM_FORMAT_STR = "開催期間：MM/dd HH:mmまで";

	//バナー画像のアセットパス
	private const string BANNER_ASSET_NAME = "bingocard_banner_";

	//マルチ倍率のデフォルト画像名
	private const string DEFAULT_REWARD_MULTIPLE_SPRITE_NAME = "bingo_common_reward_multiple";
	//マルチ倍率の解放済み画像名
	private const string OPEN_REWARD_MULTIPLE_SPRITE_NAME = "bingo_common_reward_multiple_open";

	private BingoCardInfo bingoCardInfo;
	private BingoCardData bingoCardData;

	//---------------------------------------------------------------------

	public static string GetBingoTypeStr(int _type)
	{
		// Maps a card type to its string; any unknown type falls back to "nomal", the same as
		// NOMAL.
		switch(_type)
		{
			case (int)BingoCardManager.TYPE.NOMAL:
				return ("nomal");
			case (int)BingoCardManager.TYPE.EVENT:
				return ("event");
			default:
				return ("nomal");
		}
	}

	public void CreatePanel(BingoCardInfo _bingoCardInfo, GameObject _parent)
	{
		bingoCardInfo = _bingoCardInfo;
		parentObject = _parent;

		// The lookup matches on manager_mst_id; with no match the result is null, which
		// SetPageInfo checks for.
		bingoCardData = Singleton<UserStatus>.GetInstance().BingoCardManager.bingoCardData.Find(data => data.manager_mst_id == bingoCardInfo.manager_mst_id);

		//カードの生成
		bingoCard.CreateCard(bingoCardInfo, bingoCardData, this.gameObject);

		//バナーの押せる有無
		bannerButtonCustom.isEnabled = bingoCardData.hasInfo();

		//情報をセット
		SetInfo();

		//ページ数
		SetPageInfo();
	}

	//情報を描画
	private void SetInfo()
	{
		//情報下地色の設定
		Color infoBaseColor;
		// Any type other than EVENT gets the NOMAL pink (236, 85, 156).
		switch(bingoCardInfo.type)
		{
			case (int)BingoCardManager.TYPE.NOMAL:
				infoBaseColor = new Color(236f / 255f, 85f / 255f, 156f / 255f, 1f);
				break;
			case (int)BingoCardManager.TYPE.EVENT:
				infoBaseColor = new Color(87f / 255f, 171f / 255f, 0f, 1f);
				break;
			default:
				infoBaseColor = new Color(236f / 255f, 85f / 255f, 156f / 255f, 1f);
				break;
		}
	}

	//ページ数表示
	private void SetPageInfo()
	{
		bool objFlag = false;

		if(bingoCardData != null)
		{
			int pageNow = bingoCardData.PageNow;
			int pageMax = bingoCardData.PageMax;

			//ビンゴカードのタイプ別でページ数表示を変更
			switch(bingoCardInfo.type)
			{
				case (int)BingoCardManager.TYPE.NOMAL:
					pageInfoBallon.spriteName = "bingo_nomal_numberbg";
					pageNowText.text = string.Format("[EC559C]{0}", pageNow);
					break;
				case (int)BingoCardManager.TYPE.EVENT:
					pageInfoBallon.spriteName = "bingo_event_numberbg";
					pageNowText.text = string.Format("[4FBA00]{0}", pageNow);
					break;
			}
			pageMaxText.text = string.Format("[6D6A6C]/{0}", pageMax);

			//もし２個以上あったら表示
			if(pageMax >= 2)
			{
				objFlag = true;
			}
		}

		pageInfoObject.SetActive(objFlag);
	}

	//---------------------------------------------------------------------
	//ビンゴ達成状況ウィンドウ
	private void OnPressBingoCardButton(BingoCardData.BingoCardStatus _bingoCardStatus)
	{
		// SendMessage calls the method of this name on each component of the parent, so
		// parentObject must already be set by CreatePanel.
		parentObject.SendMessage("OnPressBingoCardButton", _bingoCardStatus);
	}
	//カード報酬
	private void OnPressLineRewardButton(BingoCardData.RewardBingoCardLine _lineReward)
	{
		parentObject.SendMessage("OnPressLineRewardButton", _lineReward);
	}
	//コンプリート報酬
	public void OnPressCompleteRewardButton()
	{
		// Unlike the other handlers, this one passes the BingoCard component rather than card
		// data.
		parentObject.SendMessage("OnPressCompleteRewardButton", bingoCard);
	}
	//該当シーンへ遷移
	private void OnPressMoveSceneButton(BingoCardData.SCENE_ID _sceneId)
	{
		parentObject.SendMessage("OnPressMoveSceneButton", _sceneId);
	}
	//バナーからページ遷移
	public void OnPressBannerButton()
	{
		// Checks again so that a press reaches BingoCardTop only when there is info to open.
		if(bingoCardData.hasInfo())
		{
			parentObject.GetSafeComponent<BingoCardTop>().OnPressBanner(bingoCardData);
		}
	}
}
