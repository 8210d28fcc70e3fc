/*
 * Builds a panel that lists the mini-drama rewards of the collection trees, shows the unlock
 * conditions of the selected one and plays it. Awake groups all mini-drama script lines by
 * schedule id, gathers the reward cells whose type is 5 from each tree into m_assetDataList sorted
 * by asset id, then selects row 0 and clones one list row per entry. Each row's GameObject name is
 * its list index, which OnClickCell parses back into a SetShowInfo call that fills the info panel.
 * OnClickShowMiniDrama passes that entry's scripts to MiniDramaBaseMain and fades it in under a
 * guard mask, and when playback ends HideMiniDrama fades it out the same way.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// おまけミニドラマ表示UI
/// </summary>
public class RewardMiniDramaBasePanelMain : SystemCtrlBase
{
	private CastTreeRewardController m_controller = null;								// コントローラ
	/// <summary>
	/// Key is sd_commercial_schedule_id; value is every text of that schedule in master-list order,
	/// looked up by SetShowMiniDrama through the entry's asset_name.
	/// </summary>
	private Dictionary<long, List<string>> m_scriptDict = null;							// ミニドラマのスクリプト格納用
	/// <summary>
	/// After sorting, position in this list equals the list row's index and name, so row N,
	/// m_currentId N and entry N all mean the same drama.
	/// </summary>
	private List<CastTreeRewardController.ListInfo> m_assetDataList = null;				// リスト格納用(CastTreeRewardに記載のあるTextAssetのうち、ミニドラマのみを取り出たもの)
	private CastTreeUserData m_userData = null;											// コレクションツリーユーザデータ
	private List<CollectionTreeData> m_colliectionTreeData = null;						// コレクションツリーデータ

	#region UI用変数
	private UILabel m_infoLabel = null;			// 表示情報
	/// <summary>
	/// Despite the name, this holds an index into m_assetDataList set by SetShowInfo, not a drama
	/// id; OnClickShowMiniDrama reads it.
	/// </summary>
	private int m_currentId = 0;				// 現在表示中のドラマID
	private UIPanel m_scrollPanel = null;		// スクロールパネル情報格納用
	/// <summary>
	/// The same tween is reused for fade-in and fade-out, with from/to rewritten before each play.
	/// </summary>
	private TweenAlpha m_showTween = null;				// ミニドラマ(MiniDramaBase)を表示用のTween
	private MiniDramaBaseMain m_miniDramaBase = null;                       // MiniDramaBase
	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// コントローラ取得
		m_controller = Controller<CastTreeRewardController>();
		// User data supplies medalNum, the owned counts compared with medal requirements in
		// SetShowRewardInfo.
		m_userData = SceneMainComponent<CastTreeRewardBaseMain>().UserData;

		// ドラマ表示用情報
		m_infoLabel = transform.SafeFind("InfoPanel/InfoBaseSpr/InfoLabel").GetSafeComponent<UILabel>();

		// スクロールパネル
		m_scrollPanel = transform.SafeFind("ListBase/ListPanel").GetSafeComponent<UIPanel>();

		// ミニドラマ表示用Tween
		m_showTween = transform.SafeFind("MiniDramaBase").GetSafeComponent<TweenAlpha>();
		m_miniDramaBase = transform.SafeFind("MiniDramaBase/MiniDramaBase").GetSafeComponent<MiniDramaBaseMain>();

		// ミニドラマのスクリプトをすべて取得
		var drama = Singleton<MasterStatus>.GetInstance().GetCommonSdCommercialScriptMstList();
		// Groups script rows: rows (10,"a"), (10,"b"), (11,"c") become {10: [a, b], 11: [c]}.
		m_scriptDict = new Dictionary<long, List<string>>();
		foreach (var script in drama)
		{
			// The first row of a schedule creates its list, so the Add below always finds a key.
			if (m_scriptDict.ContainsKey(script.sd_commercial_schedule_id) == false)
			{
				var scriptList = new List<string>();
				m_scriptDict.Add(script.sd_commercial_schedule_id, scriptList);
			}
			m_scriptDict[script.sd_commercial_schedule_id].Add(script.text);
		}

		// リスト情報を設定
		CreateAssetDataList();

		// リストが生成できなかった場合は何もしない
		if (m_assetDataList.Count <= 0) return;

		// ドラマ情報表示系を設定
		SetShowInfo(0);

		// リストを生成
		CreateList();

		// スクロールパネルの高さ調整
		m_scrollPanel.transform.localPosition = new Vector3(0f, 170f, 0f);
		// Position and clip offset are shifted by opposite amounts, the way an NGUI scroll view
		// moves its content, so the clip window stays in place while the list content moves by
		// 170.
		m_scrollPanel.clipOffset = new Vector2(0f, -170f);
	}

	/// <summary>
	/// リストに表示に使用するアセットリストを生成
	/// </summary>
	private void CreateAssetDataList()
	{
		// CastTreeRewardControllerから情報を取得し、必要な情報(ミニドラマ{type=5})のみまとめる
		m_colliectionTreeData = CollectionTreeData.GetCollectionTreeDataList();
		// Rebuilt from scratch on each call; treeCnt below is the tree's index in the collection
		// tree list, later cast to TREE_INDEX to pick the character icon.
		m_assetDataList = new List<CastTreeRewardController.ListInfo>();
		for (int treeCnt = 0; treeCnt < m_colliectionTreeData.Count; treeCnt++)
		{
			var data = m_colliectionTreeData[treeCnt];
			// Null trees are skipped without a gap in treeCnt, so treeId still matches the tree's
			// index.
			if (data == null) continue;

			// 報酬の情報を確認
			foreach (var hashKey in data.folderTreeCellStateGroupHash.Keys)
			{
				int hash = (int)hashKey;
				var valueList = data.folderTreeCellStateGroupHash[hash];
				foreach (var value in valueList)
				{
					if (value.reward == null) continue;

					// ミニドラマのみ格納
					if (value.reward.type != 5) continue;

					// 必要な情報をまとめる
					var setData = new CastTreeRewardController.ListInfo();
					// Each cell remembers its tree index and the group hash key it came from
					// alongside the cell state itself.
					setData.treeId = treeCnt;
					setData.treeGroupHashKey = hash;
					setData.cellState = value;

					// リストに格納
					m_assetDataList.Add(setData);
				}
			}
		}

		// ドラマIDの小さい順にならびかえ (here, before Awake shows entry 0, so the info, the show button and row 0 of CreateList mean one drama)
		m_assetDataList = m_assetDataList.OrderBy(data => data.AssetData.collection_asset_mst_id).ToList();
	}

	/// <summary>
	/// リスト生成処理
	/// </summary>
	private void CreateList()
	{
		// The frame in the scene is a template; each entry gets a clone under the same parent.
		GameObject originOfList = transform.SafeFind("ListBase/ListPanel/FrameBase").gameObject;

		// 表示位置計算用
		int cnt = 0;

		foreach (var value in m_assetDataList)
		{
			// リストアイテム生成
			GameObject newListItem = GameObject.Instantiate(originOfList) as GameObject;
			newListItem.transform.parent = originOfList.transform.parent;
			// Rows stack downward 66 units apart: row 0 at y 0, row 3 at y -198.
			newListItem.transform.localPosition = new Vector3(0f, (float)(cnt) * -66f, 0f);
			newListItem.transform.localScale = Vector3.one;
			// The name carries the list index, which OnClickCell parses with int.Parse, so it must
			// stay a plain integer.
			newListItem.name = cnt.ToString();

			// 情報の設定
			newListItem.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>().text = "[000000]ちびキャス劇場 No." + (cnt + 1);

			// 鍵マークの表示
			if (value.AssetData.user_data == null)
			{
				// An entry without user data is not yet obtained and gets the lock sprite;
				// obtained entries leave it as the template has it.
				newListItem.transform.SafeFind("HideSpr").gameObject.SetActive(true);
			}

			newListItem.SetActive(true);
			cnt++;
		}
	}

	/// <summary>
	/// 表示リストのセルを選択
	/// </summary>
	public void OnClickCell()
	{
		// The clicked button's GameObject name is the row index set in CreateList.
		int id = int.Parse(UIButtonCustom.current.gameObject.name);
		SetShowInfo(id);
	}

	/// <summary>
	/// 表示情報の更新
	/// </summary>
	private void SetShowInfo(int id_)
	{
		// 題名設定
		var data = m_assetDataList[id_];
		// id_ must be a valid index into m_assetDataList; the title comes from the entry's asset
		// data.
		m_infoLabel.text = data.AssetData.title;

		// Obtained entries get an active, enabled button and the got stamp; otherwise the button
		// is greyed and its collider turned off so it cannot be clicked. CurrentListInfo is
		// assigned before SetShowRewardInfo because that method reads its treeId.
		if (data.AssetData.user_data != null)
		{
			// 見るボタンを表示
			var buttonSpr = transform.SafeFind("InfoPanel/ShowButton/ButtonImage").GetSafeComponent<UISprite>();
			DorviTra.GetInstance().ChangeSpriteNGUINoFit(buttonSpr, "cmn_win_button_blue");
			buttonSpr.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = DorviTra.GetInstance().Color(255,255,255,255);
			transform.SafeFind("InfoPanel/ShowButton").GetComponent<BoxCollider>().enabled = true;

			// 取得済みスタンプ
			transform.SafeFind("InfoPanel/RewardInfoBase/GetSpr").gameObject.SetActive(true);
		}
		else
		{
			// 見るボタンを無効表示
			var buttonSpr = transform.SafeFind("InfoPanel/ShowButton/ButtonImage").GetSafeComponent<UISprite>();
			DorviTra.GetInstance().ChangeSpriteNGUINoFit(buttonSpr, "layout_button_black");
			buttonSpr.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = DorviTra.GetInstance().Color(197, 197, 197, 255);
			// Disabling the collider is what blocks OnClickShowMiniDrama for locked entries; the
			// sprite and colour only change the look.
			transform.SafeFind("InfoPanel/ShowButton").GetComponent<BoxCollider>().enabled = false;

			// 取得済みスタンプ
			transform.SafeFind("InfoPanel/RewardInfoBase/GetSpr").gameObject.SetActive(false);
		}
	
		// 指定したIDを格納
		m_currentId = id_;

		// ドラマ情報を保持
		m_controller.CurrentListInfo = data;

		// 解放条件を表示
		SetShowRewardInfo(data.cellState);
	}

	/// <summary>
	/// 報酬情報表示処理
	/// </summary>
	private void SetShowRewardInfo(FolderTreeCellState info_)
	{
		// 表示済みフラグ
		bool hasDisplayed = false;

		// 親情報を取得
		var setInfoBase = transform.SafeFind("InfoPanel/RewardInfoBase");

		// 一旦リセット
		setInfoBase.SafeFind("TgtRankBaseSpr/RankIconSpr").gameObject.SetActive(false);
		// Every indicator is hidden first because the same panel is reused for each selection and
		// a previous entry's icons would otherwise stay visible.
		setInfoBase.SafeFind("TgtRankBaseSpr/LoveLvIconSpr").gameObject.SetActive(false);
		setInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr").gameObject.SetActive(false);
		for (int i = 0; i < 3; i++)
		{
			setInfoBase.SafeFind("TgtMedalBaseSpr/MedalBase_" + i).gameObject.SetActive(false);
		}
		setInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/CharaSpr").gameObject.SetActive(false);

		// ランクでの解放指定
		if (info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL)
		{
			// LEVEL and LOVELY_LEVEL test the same lock_type, so at most one of these two blocks
			// shows; a drama prerequisite can show alongside either.
			setInfoBase.SafeFind("TgtRankBaseSpr/RankIconSpr").gameObject.SetActive(true);
			setInfoBase.SafeFind("TgtRankBaseSpr/RankIconSpr/TgtRankLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();
			hasDisplayed = true;
		}

		// 好感度レベルでの解放指定
		if (info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LOVELY_LEVEL)
		{
			setInfoBase.SafeFind("TgtRankBaseSpr/LoveLvIconSpr").gameObject.SetActive(true);
			setInfoBase.SafeFind("TgtRankBaseSpr/LoveLvIconSpr/TgtLoveLvLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();
			hasDisplayed = true;
		}

		// 前提ドラマ指定があるとき
		if (info_.lock_drama_type != FolderTreeCellState.DRAMA_LOCK_TYPE.NONE)
		{
			// NEWBIE and CAST set the type label; only CAST also sets and shows the character
			// icon.
			setInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr").gameObject.SetActive(true);

			// 前提ドラマの種類
			if (info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.NEWBIE)
			{
				// 新人アイドル
				setInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel").GetSafeComponent<UILabel>().text = "お披露目";
			}
			else if (info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.CAST)
			{
				// キャスト固有
				setInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel").GetSafeComponent<UILabel>().text = "キャスト";

				// アイコンを変更
				var downloadImage = setInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/CharaSpr").GetSafeComponent<UISprite>();
				// The tree index from CreateAssetDataList picks the icon: CHARA_0 uses
				// icon_favorite_1, up to CHARA_6 with icon_favorite_7.
				switch ((CollectionTreeData.TREE_INDEX)m_controller.CurrentListInfo.treeId)
				{
					case CollectionTreeData.TREE_INDEX.MAIN:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "");
						break;

					case CollectionTreeData.TREE_INDEX.CHARA_0:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "icon_favorite_1");
						break;

					case CollectionTreeData.TREE_INDEX.CHARA_1:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "icon_favorite_2");
						break;

					case CollectionTreeData.TREE_INDEX.CHARA_2:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "icon_favorite_3");
						break;

					case CollectionTreeData.TREE_INDEX.CHARA_3:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "icon_favorite_4");
						break;

					case CollectionTreeData.TREE_INDEX.CHARA_4:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "icon_favorite_5");
						break;

					case CollectionTreeData.TREE_INDEX.CHARA_5:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "icon_favorite_6");
						break;

					case CollectionTreeData.TREE_INDEX.CHARA_6:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "icon_favorite_7");
						break;
				}
				downloadImage.gameObject.SetActive(true);
			}

			// ドラマIDを表示
			setInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaLabel").GetSafeComponent<UILabel>().text = info_.lock_drama_value.ToString();
			hasDisplayed = true;
		}

		// もし表示したものがなければここで処理を抜ける。
		if (hasDisplayed == false)
		{
			// With no rank, love-level or drama condition shown, the medal slots and reward
			// texture are left as the reset above left them or as before.
			return;
		}

		// 解放アイテム情報の格納
		if (info_.lock_key_asset != null && info_.lock_key_asset.Count > 0)
		{
			// displayCount picks the slot MedalBase_N for the Nth key; colorCheckCnt is the index
			// into medalNum for that key's medal.
			int displayCount = 0;
			int colorCheckCnt = 0;
			foreach(var val in info_.lock_key_asset)
			{
				// 情報初期化用
				UISprite downloadImage = setInfoBase.SafeFind("TgtMedalBaseSpr/MedalBase_" + displayCount + "/MedalSpr_" + displayCount).GetSafeComponent<UISprite>();

				bool compareNum = true;
				// Each key id sets the medal sprite and maps to a medalNum index: CHARA_1 to
				// CHARA_7 use 0 to 6, COMMON_1 to COMMON_3 use 7 to 9.
				switch ((ItemData.TREE_KEY_ID)val.assetId)
				{
					// キャラ1(カスタネットメダル)
					case ItemData.TREE_KEY_ID.CHARA_1:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "collectiontree_meadl_chr0");
						colorCheckCnt = 0;
						if (m_userData.medalNum[0] < val.assetNum) compareNum = false;
						break;

					// キャラ2(ベルメダル)
					case ItemData.TREE_KEY_ID.CHARA_2:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "collectiontree_meadl_chr1");
						colorCheckCnt = 1;
						if (m_userData.medalNum[1] < val.assetNum) compareNum = false;
						break;

					// キャラ3(笛メダル)
					case ItemData.TREE_KEY_ID.CHARA_3:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "collectiontree_meadl_chr2");
						colorCheckCnt = 2;
						if (m_userData.medalNum[2] < val.assetNum) compareNum = false;
						break;

					// キャラ4(ハートメダル)
					case ItemData.TREE_KEY_ID.CHARA_4:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "collectiontree_meadl_chr3");
						colorCheckCnt = 3;
						if (m_userData.medalNum[3] < val.assetNum) compareNum = false;
						break;

					// キャラ5(フラグメダル)
					case ItemData.TREE_KEY_ID.CHARA_5:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "collectiontree_meadl_chr4");
						colorCheckCnt = 4;
						if (m_userData.medalNum[4] < val.assetNum) compareNum = false;
						break;

					// キャラ6(アロメダル)
					case ItemData.TREE_KEY_ID.CHARA_6:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "collectiontree_meadl_chr5");
						colorCheckCnt = 5;
						if (m_userData.medalNum[5] < val.assetNum) compareNum = false;
						break;

					// キャラ7(ジンギスカンメダル)
					case ItemData.TREE_KEY_ID.CHARA_7:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "collectiontree_meadl_chr6");
						colorCheckCnt = 6;
						if (m_userData.medalNum[6] < val.assetNum) compareNum = false;
						break;

					// ブロンズメダル
					case ItemData.TREE_KEY_ID.COMMON_1:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "collectiontree_meadl_copper");
						colorCheckCnt = 7;
						if (m_userData.medalNum[7] < val.assetNum) compareNum = false;
						break;

					// シルバーメダル
					case ItemData.TREE_KEY_ID.COMMON_2:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "collectiontree_medal_silver");
						colorCheckCnt = 8;
						if (m_userData.medalNum[8] < val.assetNum) compareNum = false;
						break;

					// ゴールドメダル
					case ItemData.TREE_KEY_ID.COMMON_3:
						DorviTra.GetInstance().ChangeSpriteNGUINoFit(downloadImage, "collectiontree_medal_gold");
						colorCheckCnt = 9;
						if (m_userData.medalNum[9] < val.assetNum) compareNum = false;
						break;
				}

				// 鍵情報を表示
				setInfoBase.SafeFind("TgtMedalBaseSpr/MedalBase_" + displayCount).gameObject.SetActive(true);

				// 表示内容
				string textColor = "[000000]";
				// The owned count turns red when it is below the requirement: owned 2 of 5 gives
				// "[FF0000]2[000000]/5", while owned 5 of 5 stays black.
				if (val.assetNum > m_userData.medalNum[colorCheckCnt]) textColor = "[FF0000]";
				setInfoBase.SafeFind("TgtMedalBaseSpr/MedalBase_" + displayCount + "/MedalLabel_" + displayCount).GetSafeComponent<UILabel>().text = textColor + m_userData.medalNum[colorCheckCnt] + "[000000]/" + val.assetNum;

				displayCount++;
			}
		}

		// 報酬画像
		if (info_.reward != null)
		{
			// The reward icon is loaded by asset name into the RewardTex texture, which is then
			// shown.
			UITexture downloadImage = setInfoBase.SafeFind("RewardTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref downloadImage, info_.reward.IconAssetName, null);
			downloadImage.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// ドラマ情報の設定
	/// </summary>
	private void SetShowMiniDrama(int id_)
	{
		// IDから情報を取得
		var data = m_assetDataList[id_];

		// アセット名 = ミニドラマスクリプトのID
		int scriptAssetName = int.Parse(data.AssetData.asset_name);

		// 情報差し込み
		m_miniDramaBase.Setting(0, m_scriptDict[scriptAssetName], OnFinishedMiniDrama);
	}

	/// <summary>
	/// 【Callback】ドラマ再生終了時のイベント
	/// </summary>
	private void OnFinishedMiniDrama()
	{
		// 非表示処理
		HideMiniDrama();
	}

	/// <summary>
	/// ドラマ表示
	/// </summary>
	public void OnClickShowMiniDrama()
	{
		// ガードマスクを表示
		DispGuardMaskLayer(true, 0.003921569f, null);

		// 情報を設定
		SetShowMiniDrama(m_currentId);

		// 表示領域をフェードイン＆ミニドラマのPlayの設定
		m_showTween.ResetToBeginning();
		// Fade-in runs alpha 0 to 1; HideMiniDrama swaps these on the same tween.
		m_showTween.from = 0;
		m_showTween.to = 1f;
		// EventDelegate.Set replaces any earlier onFinished handler, so only the fade-in callback
		// fires here.
		EventDelegate.Set(m_showTween.onFinished, OnFinishedFadeInShowTween);
		// The object is activated before playing so the fade-in is visible; the guard mask already
		// set above blocks input during it.
		m_showTween.gameObject.SetActive(true);
		m_showTween.PlayForward();
	}

	/// <summary>
	/// 【Callback】フェードインTween後のイベント
	/// </summary>
	private void OnFinishedFadeInShowTween()
	{
		// The handler is cleared so it does not run when the tween is next played.
		m_showTween.onFinished.Clear();

		// ガードマスク解除
		DispGuardMaskLayer(false, 0.5f, null);
	}

	/// <summary>
	/// ドラマ非表示
	/// </summary>
	public void HideMiniDrama()
	{
		// ガードマスクを表示
		DispGuardMaskLayer(true, 0.003921569f, null);

		// フェードアウト
		m_showTween.ResetToBeginning();
		// Called from the mini-drama finished callback; the tween fades from 1 to 0 and the object
		// is left active.
		m_showTween.from = 1f;
		m_showTween.to = 0f;
		// The guard mask stays up until the fade-out finishes and this handler removes it.
		EventDelegate.Set(m_showTween.onFinished, OnFinishedFadeOutShowTween);
		m_showTween.PlayForward();
	}

	/// <summary>
	/// 【Callback】フェードアウトTween後のイベント
	/// </summary>
	private void OnFinishedFadeOutShowTween()
	{
		// Clearing here mirrors the fade-in callback, leaving no handler attached between plays.
		m_showTween.onFinished.Clear();

		// ガードマスク解除
		DispGuardMaskLayer(false, 0.5f, null);
	}
}
