/*
 * Shows a dialog that lists the active tension-bonus master entries as cards and lets the player
 * pick one, cancel, or go backstage. Open caches child objects, resets state and orders a request
 * through RequestCtrl. RequestCallback then builds ContentsData from master data, instantiates one
 * card per entry and opens the dialog. Each button stores its result in State and plays the scale
 * tween in reverse. When that tween ends at scale x 0, the cards are destroyed and OnCloseDialog
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class TensionSelectDialogCtrl : CommonDialogCtrl
{
	/// <summary>
	/// Outcome the caller reads after the dialog closes; contentsData is set only for DECIDE.
	/// </summary>
	public class ResultState
	{
		public enum Result
		{
			CANCEL,
			DECIDE,
			BACKSTAGE,
		}
		public Result result;
		public ContentsData contentsData;
	}

	public class ContentsData
	{
		public int mstId;
		public string text;
		public MusicalData.TensionBonusResult.EffectType effectType;
		public int effectValue;

		public int usePt;
		public string assetName;
	}

	// 終了時のコールバック
	EventDelegate.Callback m_finishCallback = null;
	TweenScale m_dialogScale;
	GameObject m_contentsBase;
	List<GameObject> m_contentsList;
	RequestCtrl m_requestCtrl;
	bool m_isBtnClick = false;
	public ResultState State = null;

	private List<ContentsData> m_contentsDataList;
	/// <summary>
	/// Multiplier on each entry's cost in SetupParam, e.g. cost 30 with apMagni 2 gives usePt 60.
	/// </summary>
	int m_apMagni;
	/// <summary>
	/// Tension points the player has; entries costing more are drawn in red and cannot be decided.
	/// </summary>
	int m_tensionNum;
	
	//--------------------------------------------------
	#region 初期化
	//--------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	public void Open(EventDelegate.Callback cb_ = null, int apMagni_ = 1, int tensionNum_ = 0)
	{
		// m_requestCtrl doubles as the first-open flag, so the child lookups happen once and are
		// reused on later opens.
		if (m_requestCtrl == null)
		{
			m_dialogScale = transform.SafeFind("DialogPanel/InfoDialogBase").GetSafeComponent<TweenScale>();
			m_requestCtrl = transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();
			m_contentsBase = transform.SafeFind("DialogPanel/InfoDialogBase/ScrollPanel/ContentsBase").gameObject;
		}
		m_apMagni = apMagni_;
		m_tensionNum = tensionNum_;

		// A fresh State on each open, so a result from an earlier open is not kept.
		State = new ResultState();

		m_finishCallback = cb_;
		m_contentsList = new List<GameObject>();
		m_contentsDataList = new List<ContentsData>();

		m_requestCtrl.OrderRequest(RequestOrder, RequestCallback);

		// 連打防止リセット
		m_isBtnClick = false;
		// アニメーション終了時のコールバックを登録
		EventDelegate.Set(m_dialogScale.onFinished, OnFinishedCloseTween);
		// ダイアログのオープン
		transform.gameObject.SetActive(true);
	}
	#endregion

	//--------------------------------------------------
	#region リクエスト
	//--------------------------------------------------
	/// <summary>
	/// リクエスト注文
	/// </summary>
	public void RequestOrder()
	{
	}

	/// <summary>
	/// リクエスト終了時のコールバック
	/// </summary>
	public void RequestCallback()
	{
		// データ取得
		SetupParam();
		// オブジェクトの生成
		SetupList();
		// スケールが0でないときはTweenを再生して開く
		base.Open(m_finishCallback);
	}
	#endregion

	//--------------------------------------------------
	#region 表示
	//--------------------------------------------------
	/// <summary>
	/// パータンの取得
	/// </summary>
	private void SetupParam()
	{
		List<MasterData.PerformTensionBonus> lst = MasterStatus.GetInstance().GetPerformTensionBonusList();
		foreach(MasterData.PerformTensionBonus data in lst)
		{
			// Inactive entries are skipped, so list indices count only active entries.
			if(!data.active_flg) continue;

			ContentsData contentData = new ContentsData();
			contentData.mstId = data.perform_publicly_tension_bonus_mst_id;
			contentData.text = data.effect_text;
			contentData.effectType = (MusicalData.TensionBonusResult.EffectType)data.effect_type;
			contentData.effectValue = data.effect_value;
			contentData.usePt = data.cost * m_apMagni;
			contentData.assetName = data.image_name;
			m_contentsDataList.Add(contentData);
		}
	}

	/// <summary>
	/// 表示設定
	/// </summary>
	private void SetupList()
	{

		int count = 0;
		foreach(ContentsData contentsData in m_contentsDataList)
		{
			GameObject obj = (GameObject)Object.Instantiate(m_contentsBase);
			obj.transform.parent = m_contentsBase.transform.parent;
			// Cards sit in one row 220 apart from x -356: index 0 at -356, index 1 at -136, index
			// 2 at 84.
			obj.transform.localPosition = new Vector3(-356 + (220 * count), 140, 0);
			obj.transform.localScale = Vector3.one;
			// The name holds the list index; OnClickDecide parses it back to index
			// m_contentsDataList, so both lists must keep the same order.
			obj.name = count.ToString();
			obj.SetActive(true);

			// 説明文
			obj.transform.SafeFind("FlavorLabel").GetSafeComponent<UILabel>().text = MusicalData.TensionBonusResult.GetTensionBonusText(contentsData.mstId);
			// アイコン
			UITexture texIcon = obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref texIcon,MusicalGameUtill.GetTexNameTensionBonusIcon(contentsData.mstId));
			//pt
			obj.transform.SafeFind("TensionPointBase/NumLabel").GetSafeComponent<UILabel>().text = string.Empty + contentsData.usePt;
			// Red marks an entry the player can't afford, e.g. usePt 60 with m_tensionNum 50.
			if (contentsData.usePt > m_tensionNum) {
				obj.transform.SafeFind("TensionPointBase/NumLabel").GetSafeComponent<UILabel>().color = Color.red;
			}

			m_contentsList.Add(obj);
			count++;
		}
	}
	#endregion

	//--------------------------------------------------
	#region 終了
	//--------------------------------------------------
	/// <summary>
	/// 終了
	/// </summary>
	private void Term()
	{
		foreach (GameObject obj in m_contentsList) {
			GameObject.Destroy(obj);
		}

		Debug.Log("Term TensionSelectDialog");
	}

	/// <summary>
	/// アニメーション終了時のコールバック
	/// </summary>
	public void OnFinishedCloseTween()
	{
		// onFinished fires after the opening tween too; only a close ending at scale x 0 tears the
		// dialog down.
		if(m_dialogScale.value.x == 0.0f)
		{
			// 終了
			Term(); 
			// コールバック
			OnCloseDialog();
		}
	}

	/// <summary>
	/// 閉じるボタンが押されたとき
	/// </summary>
	public void OnClickCancel()
	{
		// 連打されてるときは何もしない
		if(m_isBtnClick) return;

		// Tweenを逆再生し、終了処理へ
		m_dialogScale.PlayReverse();
		State.result = ResultState.Result.CANCEL;
		m_isBtnClick = true;
	}

	/// <summary>
	/// 決定ボタンが押されたとき
	/// </summary>
	public void OnClickDecide()
	{
		// 連打されてるときは何もしない
		if(m_isBtnClick) return;

		// The clicked button's GameObject name is the card index assigned in SetupList.
		int no = int.Parse(UIButtonCustom.current.gameObject.name);

		//テンション足りない場合処理しない
		if (m_contentsDataList[no].usePt > m_tensionNum) {
			// Returns before m_isBtnClick is set, so the player can still choose another card.
			return;
		}

		// Tweenを逆再生し、終了処理へ
		m_dialogScale.PlayReverse();
		State.result = ResultState.Result.DECIDE;
		// The chosen entry is handed to the caller through State.
		State.contentsData = m_contentsDataList[no];
		m_isBtnClick = true;
	}

	/// <summary>
	/// 袖へ戻るボタンが押されたとき
	/// </summary>
	public void OnClickBackstage()
	{
		// 連打されてるときは何もしない
		if(m_isBtnClick) return;

		// Tweenを逆再生し、終了処理へ
		m_dialogScale.PlayReverse();
		State.result = ResultState.Result.BACKSTAGE;
		m_isBtnClick = true;
	}
	#endregion
}
